using Microsoft.EntityFrameworkCore;
using SharedProjectWeighbridge;

namespace LibraryDbWeighbridg.Model
{
    /// <summary>
    /// Exam result row that links one exam form, one weighing record and the recording user, as
    /// wired in ModelDb.
    /// </summary>
    class TblExam : Exam
    {
        public virtual TblExamForm TblExamFormS { get; set; }
        public virtual TblWeighbridge TblWeighbridgeS { get; set; }
        public virtual TblUser TblUserS { get; set; }
    }
}
