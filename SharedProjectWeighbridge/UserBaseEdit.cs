/*
 * User edit model: UserBase plus the user's role as a UserRole.
 */
using LibCoreStandard.ObjHelper.AllUserInDb;
using System.ComponentModel.DataAnnotations;


namespace SharedProjectWeighbridge;

public class UserBaseEdit:UserBase
{
    public UserRole TypeUser { get; set; }
}
