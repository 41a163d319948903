/*
 * User-creation model: BaseOperatorUser typed by UserRole, adding no members.
 */
using LibCoreStandard.ObjHelper.AllUserInDb;
using System.ComponentModel.DataAnnotations;

namespace SharedProjectWeighbridge;

public class UserAdd:   BaseOperatorUser<UserRole>
{

}
