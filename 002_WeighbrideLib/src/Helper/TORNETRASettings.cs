namespace WeighbrideLib.Helper
{
    /// <summary>
    /// تنظیمات سراسری برنامه
    /// </summary>
    public static class TORNETRASettings
    {
        public static bool IsNetwork { get; set; }

        /// <summary>
        /// آدرس وب سرویس باسکول
        /// </summary>
        public static string WeighBridgeApiBaseUrl { get; set; } = string.Empty;

        /// <summary>
        /// توکن کاربر وارد شده در حالت شبکه
        /// </summary>
        public static string WeighbridgeToken { get; set; } = string.Empty;
    }
}
