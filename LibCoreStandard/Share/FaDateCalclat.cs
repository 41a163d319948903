/*
 * Extension methods that find Persian-calendar week and month bounds for a DateTime, sharing one
 * static PersianCalendar. Weeks start on Saturday, and a month's last moment is its first day plus
 * the day count from CountDayOfMontfFa, minus one millisecond.
 */
using LibCoreStandard.ObjHelper;
using System;
using System.Globalization;

namespace LibCoreStandard.Share
{
    public static class FaDateCalclat
    {
        private static PersianCalendar pc = new PersianCalendar();

        public static DateTime StartOfWeekFa(this DateTime dt)
        {
            // Adding 7 keeps the difference non-negative; for a Monday, (7 + (1 - 6)) % 7 = 2, so
            // the week starts two days earlier.
            int diff = (7 + (dt.DayOfWeek - DayOfWeek.Saturday)) % 7;
            return dt.AddDays(-diff).Date;
        }

        public static DateTime LastOfWeekFa(this DateTime dt)
        {
            DateTime startOfWeek = dt.StartOfWeekFa();
            startOfWeek = startOfWeek.AddDays(7);
            return startOfWeek.AddMilliseconds(-1);
        }


        public static DateTime StartOfMontFa(this DateTime dt)
        {
            var year = pc.GetYear(dt);
            var month = pc.GetMonth(dt);
            return pc.ToDateTime(year, month, 1, 0, 0, 0, 0);

        }
        public static DateTime LastOfMontFa(this DateTime dt)
        {
            DateTime startOfMonth = dt.StartOfMontFa();
            return startOfMonth.AddDays(CountDayOfMontfFa(dt)).AddMilliseconds(-1);

        }

        public static byte CountDayOfMontfFa(this DateTime dt)
        {
            int month = pc.GetMonth(dt);
            // Months 1 to 6 have 31 days and months 7 to 11 have 30; month 12 has 30 in a leap
            // year and 29 otherwise.
            if (month <= 6) return 31;
            if (month <= 11) return 30;
            return (byte)(dt.YearleapFa() ? 30 : 29);
        }

        public static bool YearleapFa(this DateTime dt)
        {
            var year = pc.GetYear(dt);
            return pc.IsLeapYear(year);
        }
    }
}
