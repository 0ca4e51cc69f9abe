using System;
using System.Globalization;

namespace DALTATO.Utilities
{
    public static class DateTimeUtilities
    {
        /// <summary>
        /// The Hijri date of a Gregorian date as yyyy/MM/dd (e.g. 1445/09/01); adjustment moves the
        /// Hijri calendar by -2 to 2 days, as the branch's moon sighting requires.
        /// </summary>
        public static string ConvertDateToHijri(DateTime date, int adjustment)
        {
            var calendar = new HijriCalendar { HijriAdjustment = adjustment };
            return string.Format(CultureInfo.InvariantCulture, "{0:0000}/{1:00}/{2:00}",
                calendar.GetYear(date), calendar.GetMonth(date), calendar.GetDayOfMonth(date));
        }
    }
}
