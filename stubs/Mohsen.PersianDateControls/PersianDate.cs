/*
 * Stand-in for the Persian date picker library's date type (the library is not served here).
 * One day in the Persian calendar, worked out with System.Globalization.PersianCalendar: today,
 * adding days, turning back into a DateTime, and the yyyy/MM/dd text the picker shows and reads.
 * Only what the program and the picker use.
 */
using System.Globalization;

namespace Mohsen
{
    public class PersianDate
    {
        private static readonly PersianCalendar pc = new PersianCalendar();

        private readonly int year;
        private readonly int month;
        private readonly int day;

        private PersianDate(DateTime date)
        {
            year = pc.GetYear(date);
            month = pc.GetMonth(date);
            day = pc.GetDayOfMonth(date);
        }

        public static PersianDate Today => new PersianDate(DateTime.Today);

        public PersianDate AddDays(int days) => new PersianDate(ToDateTime().AddDays(days));

        public DateTime ToDateTime() => pc.ToDateTime(year, month, day, 0, 0, 0, 0);

        public override string ToString() => $"{year:0000}/{month:00}/{day:00}";

        /// <summary>
        /// Reads year/month/day in the Persian calendar, with or without leading zeros
        /// (e.g. "1403/5/7"); false when the text is not such a day.
        /// </summary>
        internal static bool TryParse(string text, out PersianDate date)
        {
            date = null;
            var parts = (text ?? "").Trim().Split('/');
            if (parts.Length != 3
                || !int.TryParse(parts[0], NumberStyles.None, CultureInfo.InvariantCulture, out var y)
                || !int.TryParse(parts[1], NumberStyles.None, CultureInfo.InvariantCulture, out var m)
                || !int.TryParse(parts[2], NumberStyles.None, CultureInfo.InvariantCulture, out var d))
                return false;
            try
            {
                date = new PersianDate(pc.ToDateTime(y, m, d, 0, 0, 0, 0));
                return true;
            }
            catch (ArgumentOutOfRangeException)
            {
                return false;
            }
        }
    }
}
