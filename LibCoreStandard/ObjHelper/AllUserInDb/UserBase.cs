/*
 * BaseOperatorUser adds a password and a TypeUser of generic type T to the user name and family
 * name of UserBase.
 */
namespace LibCoreStandard.ObjHelper.AllUserInDb
{
    public class UserBase
    {
        public string UserName { get; set; }

        public string NameFamily { get; set; }
    }

    public class BaseOperatorUser<T> : UserBase
    {
        public string Password { get; set; }

        public T TypeUser { get; set; }
    }
}
