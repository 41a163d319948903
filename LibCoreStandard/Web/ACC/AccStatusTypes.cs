/*
 * Actions an access right can cover, numbered 0 to 3.
 */
namespace LibCoreStandard.Web.ACC
{
    public enum AccStatusTypes
    {
        view,
        create,
        edit,
        remove
    }
}
