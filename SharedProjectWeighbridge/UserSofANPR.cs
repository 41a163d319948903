/*
 * System user typed by UserRole, adding Persian labels for the Valid flag and, through
 * TranslateUserType, for the role.
 */
using LibCoreStandard.ObjHelper.AllUserInDb;

namespace SharedProjectWeighbridge;

/// <summary>
/// کاربر سیستم
/// </summary>
public class UserSofANPR: UserSoft<UserRole>
{
    public string ValidTranslate => (Valid)?"فعال":"غیرفعال";
    public string UserTypeTranslate => StaticHellper.TranslateUserType(TypeUser);

}
