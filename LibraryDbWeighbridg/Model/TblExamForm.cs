/*
 * Exam form table whose names are unique; each form collects the exam results recorded against it.
 */
using Microsoft.EntityFrameworkCore;
using SharedProjectWeighbridge;

namespace LibraryDbWeighbridg.Model
{
    /// <summary>
    /// Saving a second form with an existing NameExam fails on the unique index.
    /// </summary>
    [Index(nameof(NameExam), IsUnique = true)]
    class TblExamForm : ExamForme
    {
        public TblExamForm()
        {
            TblExamS = new HashSet<TblExam>();
        }

        public ICollection<TblExam> TblExamS { get; set; }
    }
}
