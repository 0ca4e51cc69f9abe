/*
 * Turns a year, month and day choice into a date range that spans either one month or one year.
 */
using System;

namespace Models.Dashboard
{
    public class DashboardChartDateRangeModel
    {
        /// <summary>
        /// Year 0 falls back to closingYear; month 0 takes closingMonth when year is also 0,
        /// otherwise month 1 with a year-long range; a day that does not fit the month makes the
        /// DateTime constructor throw.
        /// </summary>
        public DashboardChartDateRangeModel(int year, int month,int day, int closingYear, int closingMonth)
        {
            Year = year == 0 ? closingYear : year;
            Month = month == 0 ? year == 0 ? closingMonth : 1 : month;
            Day = day;
            StartDate = new DateTime(Year, Month, Day);
            EndDate = month == 0 && year != 0 ? StartDate.AddYears(1).AddDays(-1) : StartDate.AddMonths(1).AddDays(-1);

        }

        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public int Year { get; set; }
        public int Month { get; set; }
        public int Day { get; set; }
    }
}
