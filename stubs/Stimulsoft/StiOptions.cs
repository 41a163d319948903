/*
 * Stand-in for the report engine's global options (the engine can't be had here). MaxLevel is kept
 * as set and read by nothing; Localization.Load reads no file, as the stand-in shows no text.
 */
namespace Stimulsoft.Report
{
    public static class StiOptions
    {
        public static class Dictionary
        {
            public static class BusinessObjects
            {
                public static int MaxLevel { get; set; }
            }
        }

        public static class Localization
        {
            public static void Load(string path)
            {
            }
        }
    }
}
