/*
 * Adds to UserSoftBase<T> a short IdUser, marked as key by the Key attribute, and a Valid flag.
 */
using System.ComponentModel.DataAnnotations;

namespace LibCoreStandard.ObjHelper.AllUserInDb
{
    public class UserSoft<T> : UserSoftBase<T>
    {
        [Key]
        public short IdUser { get; set; }

        public bool Valid { get; set; }
    }
}
