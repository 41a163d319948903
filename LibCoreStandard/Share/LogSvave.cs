/*
 * Appends a line to Log.txt in the application base directory with timestamp, bracketed tag and
 * text. A shared lock stops concurrent writers in the process from interleaving.
 */
namespace LibCoreStandard.Share
{
    /// <summary>
    /// ثبت خطا ها در فایل لاگ کنار برنامه
    /// </summary>
    public static class LogSvave
    {
        private static readonly object _lock = new object();

        /// <summary>
        /// ex.ToString() includes type, message and stack trace.
        /// </summary>
        public static void WriteLog(string tag, Exception ex) => WriteLog(tag, ex.ToString());

        public static void WriteLog(string tag, string text)
        {
            lock (_lock)
            {
                File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log.txt"),
                    $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} [{tag}] {text}{Environment.NewLine}");
            }
        }
    }
}
