namespace LibCoreStandard.ObjHelper
{
    /// <summary>
    /// خطای قابل نمایش به کاربر؛ پیام آن همان متنی است که به کاربر نشان داده می شود
    /// </summary>
    public class TornetraException : Exception
    {
        public TornetraException(string message) : base(message)
        {
        }
    }
}
