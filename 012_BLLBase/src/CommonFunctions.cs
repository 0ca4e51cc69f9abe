using System;
using System.Configuration;
using System.Globalization;

namespace BLL.Base
{
    public static class CommonFunctions
    {
        /// <summary>
        /// The application's database: the DefaultConnection connection string of its config file.
        /// </summary>
        public static string GetConnectionStringByConfig()
        {
            var setting = ConfigurationManager.ConnectionStrings["DefaultConnection"];
            if (setting == null)
                throw new ConfigurationErrorsException("The config file has no DefaultConnection connection string.");
            return setting.ConnectionString;
        }

        /// <summary>
        /// Year and month of a date in the branch's calendar. For a Hijri branch they come from the
        /// Hijri text ("yyyy/MM/dd" or "dd/MM/yyyy", '/' or '-'), or from the Gregorian date
        /// converted to Hijri when the text is empty.
        /// </summary>
        public static void GetYearMonthFromDate(bool isHijri, DateTime date, string hijriDate, out int year, out int month)
        {
            if (!isHijri)
            {
                year = date.Year;
                month = date.Month;
                return;
            }
            if (string.IsNullOrWhiteSpace(hijriDate))
            {
                var calendar = new HijriCalendar();
                year = calendar.GetYear(date);
                month = calendar.GetMonth(date);
                return;
            }
            var parts = hijriDate.Trim().Split('/', '-', ' ');
            bool yearFirst = parts[0].Length == 4;
            year = int.Parse(yearFirst ? parts[0] : parts[2], CultureInfo.InvariantCulture);
            month = int.Parse(parts[1], CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Whether the application reads the payroll system's own database: the IsReadFromPayRoll
        /// app setting of the host's config file ("true"/"false"), false when missing.
        /// </summary>
        public static bool IsReadFromPayRoll()
        {
            bool value;
            return bool.TryParse(ConfigurationManager.AppSettings["IsReadFromPayRoll"], out value) && value;
        }

        /// <summary>
        /// The date a search text stands for (dd/MM/yyyy, d/M/yyyy, yyyy/MM/dd or yyyy-MM-dd), or
        /// null when the text is not a date.
        /// </summary>
        public static DateTime? TryParseStringToDate(string text)
        {
            DateTime date;
            var formats = new[] { "dd/MM/yyyy", "d/M/yyyy", "yyyy/MM/dd", "yyyy-MM-dd" };
            if (DateTime.TryParseExact(text?.Trim(), formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                return date;
            return null;
        }

        /// <summary>
        /// Days of the month in the current year; month 13 is the next January, as callers pass
        /// "month + 1" after December.
        /// </summary>
        public static int GetMonthDays(int month)
        {
            var first = new DateTime(DateTime.Now.Year, 1, 1).AddMonths(month - 1);
            return DateTime.DaysInMonth(first.Year, first.Month);
        }
    }
}
