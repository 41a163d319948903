/*
 * Message kinds Success through Information, numbered 0 to 3.
 */
namespace WeighbrideLib.Model
{
    public enum MessageTypeEnum
    {
        Success,
        Error,
        Warning,
        Information,
    }
}
