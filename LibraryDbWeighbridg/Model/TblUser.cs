/*
 * Operator table entity built on the shared user type with UserRole. It lists the weighing records
 * and exam results the user owns.
 */
using LibCoreStandard.ObjHelper.AllUserInDb;
using SharedProjectWeighbridge;

namespace LibraryDbWeighbridg.Model
{
    class TblUser :UserSoft<UserRole>
    {
        public TblUser()
        {
            // Both collections start empty, so rows can be added before anything is loaded.
            TblWeighbridgeS = new HashSet<TblWeighbridge>();
            TblExamS = new HashSet<TblExam>();
        }
        public ICollection<TblWeighbridge> TblWeighbridgeS { get; set; }
        public ICollection<TblExam> TblExamS { get; set; }
    }
}
