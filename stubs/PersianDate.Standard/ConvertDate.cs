/*
 * Stand-in for the PersianDate.Standard date library, which the package feed here does not serve:
 * ConvertDate.ToFa writes a DateTime as its day in the Persian calendar
 * (System.Globalization.PersianCalendar). The callers pass only the format "B" and print the
 * result as a date on a report; the stand-in writes it as yyyy/MM/dd with Latin digits whatever the
 * format.
 */
using System.Globalization;

namespace PersianDate.Standard
{
    public static class ConvertDate
    {
        private static readonly PersianCalendar pc = new PersianCalendar();

        public static string ToFa(this DateTime date, string format)
            => $"{pc.GetYear(date):0000}/{pc.GetMonth(date):00}/{pc.GetDayOfMonth(date):00}";
    }
}
