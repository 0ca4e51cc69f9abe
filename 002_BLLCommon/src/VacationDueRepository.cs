//Resharper disable All
using System;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using System.Linq.Expressions;
using System.Collections.Generic;

using Dapper;

using Models.WorkFlow;
using Models.Base;
using Models.Common;

using DAL.Common;
using BLL.Base;
using System.Data;
using Helper = DALTATOWeb.Helper;

namespace BLL.Common
{
    public class VacationDueRepository : BaseRepository, IDisposable
    {
        #region Dispose

        private bool disposed;

        readonly CommonEntities dbContext;
        public VacationDueRepository(string connectionString, Languages language) : base(connectionString, language)
        {
            dbContext = new CommonEntities(connectionString);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    dbContext.Dispose();
                }
            }
            this.disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        #endregion

        #region GetClosingMonth
        public int GetClosingMonth(int year)
        {
            try
            {
                using (IDbConnection cn = new SqlConnection(CommonFunctions.GetConnectionStringByConfig()))
                {
                    var sb = new StringBuilder();
                    sb.AppendLine("Select max(period) from Closing where PYear=@year ");


                    var lastClosedPeriod = cn.Query<byte?>(sb.ToString(),
                        new
                        {
                            year = year
                        }).FirstOrDefault();

                    if (!lastClosedPeriod.HasValue) return 1;
                    else
                        if (lastClosedPeriod == 12) return lastClosedPeriod.GetValueOrDefault();
                    return lastClosedPeriod.GetValueOrDefault() + 1;
                }
            }
            catch (Exception ex)
            {
                return 0;
            }

        }
        #endregion

        #region GetAnnualByMonth 

        /// <summary>
        /// Returns the AnnualBalance column for months 1 to 12, which is the annual-leave balance
        /// stored at the end of that month. A null column reads as 0, and any month outside 1 to
        /// 12, including 0, returns 0.
        /// </summary>
        public Double GetAnnualBalanceByMonth(int month, VacationDueModel vacationDue)
        {
            switch (month)
            {
                case 1:

                    return vacationDue.AnnualBalance01.GetValueOrDefault();
                case 2:

                    return vacationDue.AnnualBalance02.GetValueOrDefault();
                case 3:

                    return vacationDue.AnnualBalance03.GetValueOrDefault();
                case 4:

                    return vacationDue.AnnualBalance04.GetValueOrDefault();
                case 5:

                    return vacationDue.AnnualBalance05.GetValueOrDefault();
                case 6:

                    return vacationDue.AnnualBalance06.GetValueOrDefault();
                case 7:

                    return vacationDue.AnnualBalance07.GetValueOrDefault();
                case 8:

                    return vacationDue.AnnualBalance08.GetValueOrDefault();
                case 9:

                    return vacationDue.AnnualBalance09.GetValueOrDefault();
                case 10:

                    return vacationDue.AnnualBalance10.GetValueOrDefault();
                case 11:

                    return vacationDue.AnnualBalance11.GetValueOrDefault();
                case 12:

                    return vacationDue.AnnualBalance12.GetValueOrDefault();
                default: return 0;
            }
        }

        /// <summary>
        /// Returns the Annual allowance column for months 1 to 12. Callers pass currentMonth + 1,
        /// so currentMonth 12 asks for month 13 and gets 0, which means no allowance is pro-rated
        /// past the row's last month.
        /// </summary>
        public Double GetAnnualByMonth(int month, VacationDueModel vacationDue)
        {
            switch (month)
            {
                case 1:

                    return vacationDue.Annual01.GetValueOrDefault();
                case 2:

                    return vacationDue.Annual02.GetValueOrDefault();
                case 3:

                    return vacationDue.Annual03.GetValueOrDefault();
                case 4:

                    return vacationDue.Annual04.GetValueOrDefault();
                case 5:

                    return vacationDue.Annual05.GetValueOrDefault();
                case 6:

                    return vacationDue.Annual06.GetValueOrDefault();
                case 7:

                    return vacationDue.Annual07.GetValueOrDefault();
                case 8:

                    return vacationDue.Annual08.GetValueOrDefault();
                case 9:

                    return vacationDue.Annual09.GetValueOrDefault();
                case 10:

                    return vacationDue.Annual10.GetValueOrDefault();
                case 11:

                    return vacationDue.Annual11.GetValueOrDefault();
                case 12:

                    return vacationDue.Annual12.GetValueOrDefault();
                default: return 0;
            }
        }

        /// <summary>
        /// Returns the ConsumeAnnual column for months 1 to 12, which is subtracted whole after the
        /// allowance is pro-rated. Null reads as 0, and an out-of-range month gives 0.
        /// </summary>
        private Double GetConsumeAnnualByMonth(int month, VacationDueModel vacationDue)
        {
            switch (month)
            {
                case 1:

                    return vacationDue.ConsumeAnnual01.GetValueOrDefault();
                case 2:

                    return vacationDue.ConsumeAnnual02.GetValueOrDefault();
                case 3:

                    return vacationDue.ConsumeAnnual03.GetValueOrDefault();
                case 4:

                    return vacationDue.ConsumeAnnual04.GetValueOrDefault();
                case 5:

                    return vacationDue.ConsumeAnnual05.GetValueOrDefault();
                case 6:

                    return vacationDue.ConsumeAnnual06.GetValueOrDefault();
                case 7:

                    return vacationDue.ConsumeAnnual07.GetValueOrDefault();
                case 8:

                    return vacationDue.ConsumeAnnual08.GetValueOrDefault();
                case 9:

                    return vacationDue.ConsumeAnnual09.GetValueOrDefault();
                case 10:

                    return vacationDue.ConsumeAnnual10.GetValueOrDefault();
                case 11:

                    return vacationDue.ConsumeAnnual11.GetValueOrDefault();
                case 12:

                    return vacationDue.ConsumeAnnual12.GetValueOrDefault();
                default: return 0;
            }
        }

        /// <summary>
        /// Returns the DiscountAnnual column for months 1 to 12, which is subtracted alongside
        /// consumption. Null reads as 0, and an out-of-range month gives 0.
        /// </summary>
        private Double GetDiscountAnnualByMonth(int month, VacationDueModel vacationDue)
        {
            switch (month)
            {
                case 1:

                    return vacationDue.DiscountAnnual01.GetValueOrDefault();
                case 2:

                    return vacationDue.DiscountAnnual02.GetValueOrDefault();
                case 3:

                    return vacationDue.DiscountAnnual03.GetValueOrDefault();
                case 4:

                    return vacationDue.DiscountAnnual04.GetValueOrDefault();
                case 5:

                    return vacationDue.DiscountAnnual05.GetValueOrDefault();
                case 6:

                    return vacationDue.DiscountAnnual06.GetValueOrDefault();
                case 7:

                    return vacationDue.DiscountAnnual07.GetValueOrDefault();
                case 8:

                    return vacationDue.DiscountAnnual08.GetValueOrDefault();
                case 9:

                    return vacationDue.DiscountAnnual09.GetValueOrDefault();
                case 10:

                    return vacationDue.DiscountAnnual10.GetValueOrDefault();
                case 11:

                    return vacationDue.DiscountAnnual11.GetValueOrDefault();
                case 12:

                    return vacationDue.DiscountAnnual12.GetValueOrDefault();
                default: return 0;
            }
        }

        /// <summary>
        /// Returns the Dayoff allowance column for months 1 to 12. GetBalanceByVacationDue
        /// pro-rates it by month length rather than by 30. An out-of-range month gives 0.
        /// </summary>
        private Double GetDayoffByMonth(int month, VacationDueModel vacationDue)
        {
            switch (month)
            {
                case 1:

                    return vacationDue.Dayoff01.GetValueOrDefault();
                case 2:

                    return vacationDue.Dayoff02.GetValueOrDefault();
                case 3:

                    return vacationDue.Dayoff03.GetValueOrDefault();
                case 4:

                    return vacationDue.Dayoff04.GetValueOrDefault();
                case 5:

                    return vacationDue.Dayoff05.GetValueOrDefault();
                case 6:

                    return vacationDue.Dayoff06.GetValueOrDefault();
                case 7:

                    return vacationDue.Dayoff07.GetValueOrDefault();
                case 8:

                    return vacationDue.Dayoff08.GetValueOrDefault();
                case 9:

                    return vacationDue.Dayoff09.GetValueOrDefault();
                case 10:

                    return vacationDue.Dayoff10.GetValueOrDefault();
                case 11:

                    return vacationDue.Dayoff11.GetValueOrDefault();
                case 12:

                    return vacationDue.Dayoff12.GetValueOrDefault();
                default: return 0;
            }
        }

        /// <summary>
        /// Returns the ConsumeDayoff column for months 1 to 12. Null reads as 0, and an
        /// out-of-range month gives 0.
        /// </summary>
        private Double GetConsumeDayoffByMonth(int month, VacationDueModel vacationDue)
        {
            switch (month)
            {
                case 1:

                    return vacationDue.ConsumeDayoff01.GetValueOrDefault();
                case 2:

                    return vacationDue.ConsumeDayoff02.GetValueOrDefault();
                case 3:

                    return vacationDue.ConsumeDayoff03.GetValueOrDefault();
                case 4:

                    return vacationDue.ConsumeDayoff04.GetValueOrDefault();
                case 5:

                    return vacationDue.ConsumeDayoff05.GetValueOrDefault();
                case 6:

                    return vacationDue.ConsumeDayoff06.GetValueOrDefault();
                case 7:

                    return vacationDue.ConsumeDayoff07.GetValueOrDefault();
                case 8:

                    return vacationDue.ConsumeDayoff08.GetValueOrDefault();
                case 9:

                    return vacationDue.ConsumeDayoff09.GetValueOrDefault();
                case 10:

                    return vacationDue.ConsumeDayoff10.GetValueOrDefault();
                case 11:

                    return vacationDue.ConsumeDayoff11.GetValueOrDefault();
                case 12:

                    return vacationDue.ConsumeDayoff12.GetValueOrDefault();
                default: return 0;
            }
        }

        /// <summary>
        /// Returns the DiscountDayoff column for months 1 to 12. Null reads as 0, and an
        /// out-of-range month gives 0.
        /// </summary>
        private Double GetDiscountDayoffByMonth(int month, VacationDueModel vacationDue)
        {
            switch (month)
            {
                case 1:

                    return vacationDue.DiscountDayoff01.GetValueOrDefault();
                case 2:

                    return vacationDue.DiscountDayoff02.GetValueOrDefault();
                case 3:

                    return vacationDue.DiscountDayoff03.GetValueOrDefault();
                case 4:

                    return vacationDue.DiscountDayoff04.GetValueOrDefault();
                case 5:

                    return vacationDue.DiscountDayoff05.GetValueOrDefault();
                case 6:

                    return vacationDue.DiscountDayoff06.GetValueOrDefault();
                case 7:

                    return vacationDue.DiscountDayoff07.GetValueOrDefault();
                case 8:

                    return vacationDue.DiscountDayoff08.GetValueOrDefault();
                case 9:

                    return vacationDue.DiscountDayoff09.GetValueOrDefault();
                case 10:

                    return vacationDue.DiscountDayoff10.GetValueOrDefault();
                case 11:

                    return vacationDue.DiscountDayoff11.GetValueOrDefault();
                case 12:

                    return vacationDue.DiscountDayoff12.GetValueOrDefault();
                default: return 0;
            }
        }

        /// <summary>
        /// Counts the distinct HolidaysMap dates from the 1st of the to-date's month through the
        /// to-date itself, both ends inclusive. For example, a to-date on the 17th counts holidays
        /// on days 1 to 17 of that month.
        /// </summary>
        private Double GetHolidayByMonth(DateTime vacationToDate)
        {
            // Only the year and month of vacationToDate are used here, so the window always starts
            // on day 1 of that month.
            DateTime startDate = new DateTime(vacationToDate.Year, vacationToDate.Month, 1);
            using (IDbConnection cn = new SqlConnection(CommonFunctions.GetConnectionStringByConfig()))
            {
                // The count is read as a Double, so it can be added directly to fractional
                // balances. FirstOrDefault gives 0 if no row comes back.
                Double count = cn.Query<Double>("SELECT count( distinct(DayDate)) as count from dbo.HolidaysMap where [DayDate]<=@endDate and  [DayDate]>=@fromDate", new { endDate = vacationToDate.Date, fromDate = startDate.Date }).FirstOrDefault();
                return count;
            }
        }

        /// <summary>
        /// بناء على التغييرات التي اجريت لنظام الامارات قمنا بعمل دالة يتم فيها ايضا 
        /// فهم الاجازات الرسمية خلال فترة حساب الرصيد المحددة
        /// في ملف الباراميتر
        /// </summary>
        private double GetHolidayByMonthByStartAndEndPeriod(DateTime vacationToDate)
        {
            // Here the period starts on the current month's start day when the date is on or
            // after it. An earlier date counts from the previous month's start day.
            DateTime startDate = new DateTime();

            // This is the day of the month each balance period starts on, read through the branch
            // helper. It must be a valid day in both months built below, or the DateTime
            // constructor throws.
            int StartPeriodTransactionDay = Convert.ToInt32(Helper.AppBranchProperties.GetConfigParameter("WFStartPeriodTransaction").ConfigValue);

            // If the to-date falls on or after the start day, the period began this month. For
            // example, with a start day of 25, a to-date on the 27th gives a period from the 25th
            // to the 27th.
            if (vacationToDate.Day >= StartPeriodTransactionDay)
            {
                startDate = new DateTime(vacationToDate.Year, vacationToDate.Month, StartPeriodTransactionDay);
            }
            else
            {
                // AddMonths(-1) moves month 1 back to month 12 of the previous year. For example,
                // with a start day of 25, a to-date on the 10th counts from the 25th of the
                // previous month through the 10th.
                var dtms = vacationToDate.AddMonths(-1);
                startDate = new DateTime(dtms.Year, dtms.Month, StartPeriodTransactionDay);
            }

            // This query uses the ConnectionString passed to the constructor, while the other
            // queries here build their connection from
            // CommonFunctions.GetConnectionStringByConfig.
            using (IDbConnection cn = new SqlConnection(ConnectionString))
            {
                Double count = cn.Query<Double>("SELECT count( distinct(DayDate)) as count from dbo.HolidaysMap where [DayDate]<=@endDate and  [DayDate]>=@fromDate", new { endDate = vacationToDate.Date, fromDate = startDate }).FirstOrDefault();
                return count;
            }
        }

        /// <summary>
        /// Allowance column for the fourth ("Other") leave kind, by month.
        /// </summary>
        private Double GetFourthByMonth(int month, VacationDueModel vacationDue)
        {
            switch (month)
            {
                case 1:
                    return vacationDue.Fourth01.GetValueOrDefault();
                case 2:
                    return vacationDue.Fourth02.GetValueOrDefault();
                case 3:
                    return vacationDue.Fourth03.GetValueOrDefault();
                case 4:
                    return vacationDue.Fourth04.GetValueOrDefault();
                case 5:
                    return vacationDue.Fourth05.GetValueOrDefault();
                case 6:
                    return vacationDue.Fourth06.GetValueOrDefault();
                case 7:
                    return vacationDue.Fourth07.GetValueOrDefault();
                case 8:
                    return vacationDue.Fourth08.GetValueOrDefault();
                case 9:
                    return vacationDue.Fourth09.GetValueOrDefault();
                case 10:
                    return vacationDue.Fourth10.GetValueOrDefault();
                case 11:
                    return vacationDue.Fourth11.GetValueOrDefault();
                case 12:
                    return vacationDue.Fourth12.GetValueOrDefault();
                default: return 0;
            }
        }

        /// <summary>
        /// Returns the ConsumeFourth column for months 1 to 12, which is subtracted whole in the
        /// fourth-kind paths. Null reads as 0, and an out-of-range month gives 0.
        /// </summary>
        private Double GetConsumeFourthByMonth(int month, VacationDueModel vacationDue)
        {
            switch (month)
            {
                case 1:

                    return vacationDue.ConsumeFourth01.GetValueOrDefault();
                case 2:

                    return vacationDue.ConsumeFourth02.GetValueOrDefault();
                case 3:

                    return vacationDue.ConsumeFourth03.GetValueOrDefault();
                case 4:

                    return vacationDue.ConsumeFourth04.GetValueOrDefault();
                case 5:

                    return vacationDue.ConsumeFourth05.GetValueOrDefault();
                case 6:

                    return vacationDue.ConsumeFourth06.GetValueOrDefault();
                case 7:

                    return vacationDue.ConsumeFourth07.GetValueOrDefault();
                case 8:

                    return vacationDue.ConsumeFourth08.GetValueOrDefault();
                case 9:

                    return vacationDue.ConsumeFourth09.GetValueOrDefault();
                case 10:

                    return vacationDue.ConsumeFourth10.GetValueOrDefault();
                case 11:

                    return vacationDue.ConsumeFourth11.GetValueOrDefault();
                case 12:

                    return vacationDue.ConsumeFourth12.GetValueOrDefault();
                default: return 0;
            }
        }

        /// <summary>
        /// Returns the DiscountFourth column for months 1 to 12. Null reads as 0, and an
        /// out-of-range month gives 0.
        /// </summary>
        private Double GetDiscountFourthByMonth(int month, VacationDueModel vacationDue)
        {
            switch (month)
            {
                case 1:

                    return vacationDue.DiscountFourth01.GetValueOrDefault();
                case 2:

                    return vacationDue.DiscountFourth02.GetValueOrDefault();
                case 3:

                    return vacationDue.DiscountFourth03.GetValueOrDefault();
                case 4:

                    return vacationDue.DiscountFourth04.GetValueOrDefault();
                case 5:

                    return vacationDue.DiscountFourth05.GetValueOrDefault();
                case 6:

                    return vacationDue.DiscountFourth06.GetValueOrDefault();
                case 7:

                    return vacationDue.DiscountFourth07.GetValueOrDefault();
                case 8:

                    return vacationDue.DiscountFourth08.GetValueOrDefault();
                case 9:

                    return vacationDue.DiscountFourth09.GetValueOrDefault();
                case 10:

                    return vacationDue.DiscountFourth10.GetValueOrDefault();
                case 11:

                    return vacationDue.DiscountFourth11.GetValueOrDefault();
                case 12:

                    return vacationDue.DiscountFourth12.GetValueOrDefault();
                default: return 0;
            }
        }

        /// <summary>
        /// Returns the DayoffBalance column for months 1 to 12, which is the day-off balance at the
        /// end of that month. Month 0 returns 0; callers that need an opening value read PYB2
        /// instead.
        /// </summary>
        public Double GetDayoffBalanceByMonth(int month, VacationDueModel vacationDue)
        {
            switch (month)
            {
                case 1:

                    return vacationDue.DayoffBalance01.GetValueOrDefault();
                case 2:

                    return vacationDue.DayoffBalance02.GetValueOrDefault();
                case 3:

                    return vacationDue.DayoffBalance03.GetValueOrDefault();
                case 4:

                    return vacationDue.DayoffBalance04.GetValueOrDefault();
                case 5:

                    return vacationDue.DayoffBalance05.GetValueOrDefault();
                case 6:

                    return vacationDue.DayoffBalance06.GetValueOrDefault();
                case 7:

                    return vacationDue.DayoffBalance07.GetValueOrDefault();
                case 8:

                    return vacationDue.DayoffBalance08.GetValueOrDefault();
                case 9:

                    return vacationDue.DayoffBalance09.GetValueOrDefault();
                case 10:

                    return vacationDue.DayoffBalance10.GetValueOrDefault();
                case 11:

                    return vacationDue.DayoffBalance11.GetValueOrDefault();
                case 12:

                    return vacationDue.DayoffBalance12.GetValueOrDefault();
                default: return 0;
            }
        }

        /// <summary>
        /// Returns the HolidayBalance column for months 1 to 12. Month 0 returns 0; callers that
        /// want the opening holiday value read PYB3.
        /// </summary>
        public Double GetHolidayBalanceByMonth(int month, VacationDueModel vacationDue)
        {
            switch (month)
            {
                case 1:

                    return vacationDue.HolidayBalance01.GetValueOrDefault();
                case 2:

                    return vacationDue.HolidayBalance02.GetValueOrDefault();
                case 3:

                    return vacationDue.HolidayBalance03.GetValueOrDefault();
                case 4:

                    return vacationDue.HolidayBalance04.GetValueOrDefault();
                case 5:

                    return vacationDue.HolidayBalance05.GetValueOrDefault();
                case 6:

                    return vacationDue.HolidayBalance06.GetValueOrDefault();
                case 7:

                    return vacationDue.HolidayBalance07.GetValueOrDefault();
                case 8:

                    return vacationDue.HolidayBalance08.GetValueOrDefault();
                case 9:

                    return vacationDue.HolidayBalance09.GetValueOrDefault();
                case 10:

                    return vacationDue.HolidayBalance10.GetValueOrDefault();
                case 11:

                    return vacationDue.HolidayBalance11.GetValueOrDefault();
                case 12:

                    return vacationDue.HolidayBalance12.GetValueOrDefault();
                default: return 0;
            }
        }

        /// <summary>
        /// Returns the FourthBalance column for months 1 to 12. Month 0 returns 0; callers that
        /// want the opening value read PYB4.
        /// </summary>
        public Double GetFourthBalanceByMonth(int month, VacationDueModel vacationDue)
        {
            switch (month)
            {
                case 1:

                    return vacationDue.FourthBalance01.GetValueOrDefault();
                case 2:

                    return vacationDue.FourthBalance02.GetValueOrDefault();
                case 3:

                    return vacationDue.FourthBalance03.GetValueOrDefault();
                case 4:

                    return vacationDue.FourthBalance04.GetValueOrDefault();
                case 5:

                    return vacationDue.FourthBalance05.GetValueOrDefault();
                case 6:

                    return vacationDue.FourthBalance06.GetValueOrDefault();
                case 7:

                    return vacationDue.FourthBalance07.GetValueOrDefault();
                case 8:

                    return vacationDue.FourthBalance08.GetValueOrDefault();
                case 9:

                    return vacationDue.FourthBalance09.GetValueOrDefault();
                case 10:

                    return vacationDue.FourthBalance10.GetValueOrDefault();
                case 11:

                    return vacationDue.FourthBalance11.GetValueOrDefault();
                case 12:

                    return vacationDue.FourthBalance12.GetValueOrDefault();
                default: return 0;
            }
        }

        #endregion

        /// <summary>
        /// Returns one leave kind's balance from the VacationDue table. The request date gives the
        /// year and month, and the kind's calc-period setting then turns them into currentMonth,
        /// days and balanceDate. GetBalanceByVacationDue then reads the row for the resulting year
        /// and computes the amount.
        /// </summary>
        public Double GetEmployeeVacationDueSeperated(int employeeCode, DateTime requestDate, string requestDateHijri, int vacationCollectCode, DateTime vacationDateFrom, string vacationDateFromHijri, DateTime vacationDateTo, string vacationDateToHijri)
        {
            int days = 0;
            DateTime balanceDate = new DateTime();
            // currentMonth stays 1 when the calc-period code matches a case that assigns nothing:
            // codes 30 to 34, unknown codes, or 0 for collect codes without a setting.
            int currentMonth = 1;
            int year; int month;


            // Year and month come from either the Hijri string or the Gregorian date, depending on
            // the branch's IsHijri flag. They are only a starting point, because
            // GetCalcVacationMonthYear may overwrite them.
            CommonFunctions.GetYearMonthFromDate(Helper.AppBranchProperties.IsHijri, requestDate, requestDateHijri, out year, out month);

            GetCalcVacationMonthYear(vacationDateFrom, vacationDateFromHijri, vacationDateTo, vacationDateToHijri, GetcBalanceCalcPeriod(vacationCollectCode), ref year, ref month, ref days, ref balanceDate, ref currentMonth);



            double totalDue = GetBalanceByVacationDue(year, employeeCode, vacationCollectCode, currentMonth, days, balanceDate);

            return totalDue;
        }

        #region GetCalcVacationMonthYear
        /// <summary>
        /// Turns a calc-period code into the month whose closing balance to start from
        /// (currentMonth) and a number of extra days to pro-rate into the next month. Only the ref
        /// values that the matched case assigns are changed; all others keep what the caller
        /// passed. This is why the multi-kind methods below, which reuse one set of variables,
        /// carry values over from one kind to the next.
        /// </summary>
        private void GetCalcVacationMonthYear(DateTime vacationDateFrom, string vacationDateFromHijri, DateTime vacationDateTo, string vacationDateToHijri, int vacBalanceCalcPeriod, ref int year, ref int month, ref int days, ref DateTime balanceDate, ref int currentMonth)
        {

            // When this flag is true, day counts are measured from the configured period start day
            // instead of from the 1st of the month.
            bool DisplayBalanceDependsOnStartEndPeriod = Convert.ToBoolean(Helper.AppBranchProperties.GetConfigParameter("Wf_DisplayVacationsBalanceDependsOnStartEndPeriod").ConfigValue);

            switch (vacBalanceCalcPeriod)
            {
                // These codes start from the month after the last closed period of the request
                // year. Days and balanceDate are left as passed in.
                case 8:
                case 35://آخر رصيد عن آخر شهر منتهي
                case 40:
                case 45:
                case 89:
                    currentMonth = GetClosingMonth(year);
                    break;
                // These codes use the request month as it is, with no extra days.
                case 9:
                case 36://حساب الرصيد عن تاريخ التقديم
                case 41:
                case 46:
                    currentMonth = month;
                    break;
                case 10:
                case 37:
                case 42:
                case 47:

                    // These codes use the configured year-end month. The WFMonthOfEndYear row must
                    // exist, because its ConfigValue is read without a null check.
                    int endMonthYear = Convert.ToInt32(dbContext.ConfigParameters.SingleOrDefault(x => x.ConfigKey == "WFMonthOfEndYear").ConfigValue);
                    currentMonth = endMonthYear;
                    //days wont be used in calculating balance due
                    break;
                case 28:
                case 38:
                case 43:
                case 48:
                    //days without months
                    CommonFunctions.GetYearMonthFromDate(Helper.AppBranchProperties.IsHijri, vacationDateFrom, vacationDateFromHijri, out year, out month);
                    currentMonth = month - 1;
                    // The day comes from the Gregorian DateTime even when year and month were
                    // taken from the Hijri string.
                    days = vacationDateFrom.Day - 1;
                    balanceDate = vacationDateFrom;
                    // The default(DateTime) check skips the recount when no vacation date was
                    // supplied. Otherwise the month-based day count is replaced by the count from
                    // the period start.
                    if (DisplayBalanceDependsOnStartEndPeriod && balanceDate != default(DateTime))
                        days = GetDayesCountDependsOnStartPeriod(balanceDate);
                    break;
                case 29:
                case 39://حساب رصيد الاجازة حتى تاريخ الحركة
                case 44:
                case 49:
                    //days without months
                    CommonFunctions.GetYearMonthFromDate(Helper.AppBranchProperties.IsHijri, vacationDateTo, vacationDateToHijri, out year, out month);
                    currentMonth = month - 1;
                    days = vacationDateTo.Day;
                    balanceDate = vacationDateTo;
                    if (DisplayBalanceDependsOnStartEndPeriod && balanceDate != default(DateTime))
                        days = GetDayesCountDependsOnStartPeriod(balanceDate);
                    break;
                // Codes 30 to 34 and any unlisted code leave every ref value exactly as the caller
                // passed it.
                case 30:
                    break;
                case 31:
                    break;
                case 32:
                    break;
                case 33:
                    break;
                case 34:
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region GetcBalanceCalcPeriod
        /// <summary>
        /// Maps a collect code to the calc-period value configured for that leave kind: 1, 2, 3 and
        /// 8 each have their own key, and any other code returns 0. Single throws if the key is
        /// missing or appears more than once.
        /// </summary>
        private int GetcBalanceCalcPeriod(int vacationCollectCode)
        {
            int balanceCalcPeriod = 0;

            switch (vacationCollectCode)
            {
                case 1:
                    balanceCalcPeriod = Convert.ToInt32(dbContext.ConfigParameters.Single(p => p.ConfigKey == "VacBalanceCalcPeriod").ConfigValue);
                    break;
                case 2:
                    balanceCalcPeriod = Convert.ToInt32(dbContext.ConfigParameters.Single(p => p.ConfigKey == "VacDayoffBalanceCalcPeriod").ConfigValue);
                    break;
                case 3:
                    balanceCalcPeriod = Convert.ToInt32(dbContext.ConfigParameters.Single(p => p.ConfigKey == "VacHolidayBalanceCalcPeriod").ConfigValue);
                    break;
                case 8:
                    balanceCalcPeriod = Convert.ToInt32(dbContext.ConfigParameters.Single(p => p.ConfigKey == "VacOtherBalanceCalcPeriod").ConfigValue);
                    break;
                default:
                    break;
            }

            return balanceCalcPeriod;
        }
        #endregion

        #region GetBalanceByVacationDue
        /// <summary>
        /// Computes one kind's balance from the employee's VacationDue row for the given year. It
        /// starts from the closing balance of currentMonth, or the opening field when currentMonth
        /// is 0. If days is positive, it then adds part of month currentMonth + 1's movement.
        /// Collect codes other than 1, 2, 3 and 8 return 0.
        /// </summary>
        public double GetBalanceByVacationDue(int year, int employeeCode, int vacationCollectCode, int currentMonth, int days, DateTime balanceDate)
        {
            // This flag only affects the holiday kind (code 3), where it picks which holiday
            // counter is used.
            bool DisplayBalanceDependsOnStartEndPeriod = Convert.ToBoolean(Helper.AppBranchProperties.GetConfigParameter("Wf_DisplayVacationsBalanceDependsOnStartEndPeriod").ConfigValue);

            VacationDueModel vD = GetVacationDue(employeeCode, year);
            // this if condition is added for handling null values when log year year different from balance year, we use default system year  
            if (vD == null) return 0;
            double DueAmount = 0;
            switch (vacationCollectCode)
            {
                case 1:
                    #region 1
                    // currentMonth 0 means no month has closed yet, so the balance starts from the
                    // row's opening field rather than from a monthly column.
                    if (currentMonth == 0)
                    {
                        DueAmount = vD.Open_Balanc.GetValueOrDefault();
                    }
                    else
                    {
                        DueAmount = GetAnnualBalanceByMonth(currentMonth, vD);
                    }
                    if (days > 0)
                    {
                        // Month currentMonth + 1 is the partly elapsed month. Only its allowance
                        // is pro-rated; its consumption and discount are subtracted in full.
                        double allowance = GetAnnualByMonth(currentMonth + 1, vD);
                        double consumed = GetConsumeAnnualByMonth(currentMonth + 1, vD);
                        double discounted = GetDiscountAnnualByMonth(currentMonth + 1, vD);
                        // This uses a flat 30-day month. For example, a month-4 balance of 12,
                        // Annual05 of 2.5, days 9, consumption 1 and discount 0 gives 12 +
                        // 2.5/30×9 − 1 = 11.75.
                        double proRated = allowance / 30 * days;

                        DueAmount = DueAmount + proRated - consumed - discounted;
                    }
                    break;
                #endregion
                case 2:
                    #region 2
                    if (currentMonth == 0)
                    {
                        // The opening day-off value is held in PYB2, not in a monthly column.
                        DueAmount = vD.PYB2.GetValueOrDefault();
                    }
                    else
                    {
                        DueAmount = GetDayoffBalanceByMonth(currentMonth, vD);
                    }

                    if (days > 0)
                    {
                        double allowance = GetDayoffByMonth(currentMonth + 1, vD);
                        double consumed = GetConsumeDayoffByMonth(currentMonth + 1, vD);
                        double discounted = GetDiscountDayoffByMonth(currentMonth + 1, vD);

                        // Day-off allowance is divided by the day count
                        // CommonFunctions.GetMonthDays returns for the next month, instead of by
                        // 30.
                        double proRated = allowance / CommonFunctions.GetMonthDays(currentMonth + 1) * days;

                        DueAmount = DueAmount + proRated - consumed - discounted;
                    }
                    break;
                #endregion
                case 3:
                    #region 3
                    if (currentMonth == 0)
                    {
                        DueAmount = vD.PYB3.GetValueOrDefault();
                    }
                    else
                    {
                        DueAmount = GetHolidayBalanceByMonth(currentMonth, vD);
                    }

                    // Holidays are not pro-rated. Instead, the number of holiday dates in the
                    // period ending at balanceDate is added. The flag decides whether that period
                    // starts on the configured start day or on the 1st of the month.
                    if (DisplayBalanceDependsOnStartEndPeriod)
                    {
                        if (days > 0)
                        {
                            var HolidaysDays = GetHolidayByMonthByStartAndEndPeriod(balanceDate);
                            DueAmount += HolidaysDays;
                        }
                    }
                    else
                    {
                        if (days > 0)
                        {
                            var HolidaysDays = GetHolidayByMonth(balanceDate);
                            DueAmount += HolidaysDays;
                        }
                    }

                    break;
                #endregion
                case 8:
                    #region 8
                    if (currentMonth == 0)
                    {
                        // The opening value for the fourth kind is held in PYB4.
                        DueAmount = vD.PYB4.GetValueOrDefault();
                    }
                    else
                    {
                        DueAmount = GetFourthBalanceByMonth(currentMonth, vD);
                    }

                    if (days > 0)
                    {
                        // As for the other kinds, the next month's allowance is pro-rated.
                        double allowance = GetFourthByMonth(currentMonth + 1, vD);
                        double consumed = GetConsumeFourthByMonth(currentMonth + 1, vD);
                        double discounted = GetDiscountFourthByMonth(currentMonth + 1, vD);
                        // The same flat 30-day rule as annual leave applies here.
                        double proRated = allowance / 30 * days;

                        DueAmount = DueAmount + proRated - consumed - discounted;
                    }
                    break;
                #endregion
            }

            return DueAmount;
        }

        /// <summary>
        /// Counts the days from the start of the current balance period (the configured start day)
        /// through balanceDate, inclusive. A configuration flag can override the count to a full
        /// month.
        /// </summary>
        private int GetDayesCountDependsOnStartPeriod(DateTime balanceDate)
        {
            int days;

            // The same start-day key is read here through dbContext, while
            // GetHolidayByMonthByStartAndEndPeriod reads it through the branch helper.
            int SPPM = Convert.ToInt32(dbContext.ConfigParameters.Single(p => p.ConfigKey == "WFStartPeriodTransaction").ConfigValue);

            DateTime startDate = new DateTime();

            if (balanceDate.Day >= SPPM)
            {
                startDate = new DateTime(balanceDate.Year, balanceDate.Month, SPPM);
            }
            else
            {
                // Stepping back from month 1 lands on month 12 of the previous year.
                if (balanceDate.Month == 1)
                    startDate = new DateTime(balanceDate.Year - 1, 12, SPPM);
                else
                    startDate = new DateTime(balanceDate.Year, balanceDate.Month - 1, SPPM);
            }


            // The +1 makes both ends inclusive. With a start day of 25, a balanceDate on the 27th
            // gives 3, and one on the 10th after a 30-day previous month gives 16.
            days = (int)(balanceDate.Date - startDate.Date).TotalDays + 1;

            // When VacIgnorePlacementVacationBalance is true, any positive count becomes 30, so
            // callers pro-rate a whole month's allowance.
            if (Convert.ToBoolean(dbContext.ConfigParameters.Single(p => p.ConfigKey == "VacIgnorePlacementVacationBalance").ConfigValue) && days > 0)

                return days = 30;

            else
                return days;
        }
        #endregion

        #region GetEmployeeVacationDueProfile
        /// <summary>
        /// Returns one kind's month-end balance from VacationDue, for a month chosen by the
        /// category-1 BalanceCalcPeriod setting, with no day pro-rating. vacationType uses 1 to 4,
        /// so the fourth kind is 4 here rather than collect code 8. Any other type returns 0.
        /// </summary>
        public Double GetEmployeeVacationDueProfile(int employeeCode, DateTime requestDate, string requestDateHijri, int vacationType, int? endContractMonth)
        {
            int year;
            int month;

            CommonFunctions.GetYearMonthFromDate(Helper.AppBranchProperties.IsHijri, requestDate, requestDateHijri, out year, out month);

            // All category-1 parameters are loaded at once. Single below throws if
            // BalanceCalcPeriod is missing from them or appears twice.
            var parameters = dbContext.ConfigParameters.Where(p => p.ConfigCategoryCode == 1).ToList();

            int currentMonth = 1;

            var balanceCalcPeriod = parameters.Single(p => p.ConfigKey == "BalanceCalcPeriod");

            switch (balanceCalcPeriod.ConfigValue)
            {
                // The codes are compared as strings: "54" is the last closed month, "55" the
                // configured year-end month, and "62" the contract-end month passed in. Any other
                // value keeps month 1.
                case "54":
                    currentMonth = GetClosingMonth(year);
                    break;
                case "55"://آخر رصيد عن آخر تاريخ انتهاء السنة
                    int endMonthYear = Convert.ToInt32(dbContext.ConfigParameters.SingleOrDefault(x => x.ConfigKey == "WFMonthOfEndYear").ConfigValue);
                    currentMonth = endMonthYear;
                    break;
                case "62":
                    // A null endContractMonth becomes 0. Every Get...BalanceByMonth lookup below
                    // then returns 0, since none of them maps month 0.
                    currentMonth = endContractMonth.GetValueOrDefault();
                    break;
                default:
                    break;
            }

            double DueAnnualItem = 0;
            VacationDueModel vD = GetVacationDue(employeeCode, year);
            if (vD == null) return 0; // this if condition is added for handling null values when log year year different from balance year, we use default system year  

            switch (vacationType)
            {
                case 1:
                    #region 1
                    DueAnnualItem = GetAnnualBalanceByMonth(currentMonth, vD);
                    #endregion
                    break;
                case 2:
                    #region 2
                    DueAnnualItem = GetDayoffBalanceByMonth(currentMonth, vD);
                    #endregion
                    break;
                case 3:
                    #region 3
                    DueAnnualItem = GetHolidayBalanceByMonth(currentMonth, vD);
                    #endregion
                    break;
                case 4:
                    #region 4
                    DueAnnualItem = GetFourthBalanceByMonth(currentMonth, vD);
                    #endregion
                    break;
            }

            return DueAnnualItem;
        }

        /// <summary>
        /// Loads the employee's VacationDue row for pYear, returning null when none matches;
        /// callers turn null into a 0 balance. On any exception it returns an empty model instead,
        /// so callers pass their null check and read every nullable column as 0.
        /// </summary>
        public VacationDueModel GetVacationDue(int employeeCode, int pYear)
        {
            try
            {
                using (IDbConnection cn = new SqlConnection(CommonFunctions.GetConnectionStringByConfig()))
                {
                    var sb = new StringBuilder();
                    sb.AppendLine(" SELECT * From VacationDue");
                    // Employee and year are sent as Dapper parameters. FirstOrDefault takes the
                    // first row if several match.
                    sb.AppendLine("WHERE EmployeeCode=@EmployeeCode and PYear=@PYear");

                    var pr = cn.Query<VacationDueModel>(sb.ToString(),
                                                new
                                                {
                                                    EmployeeCode = employeeCode,
                                                    PYear = pYear
                                                }).FirstOrDefault();

                    cn.Close();

                    return pr;
                }
            }
            catch (Exception ex)
            {
                return new VacationDueModel();
            }

        }
        #endregion

        #region GetEmployeeVacationBalanceProfile
        /// <summary>
        /// Picks one VacationsBalances row for a month chosen by monthType. Type 1 uses the system
        /// clock's current month, not the request date. Type 2 uses the year-end month, and type 3
        /// the contract-end month, where null becomes 0 and selects the period-1 row. Any other
        /// value keeps month 1. The request date only supplies the year.
        /// </summary>
        public VacationsBalancesModel GetEmployeeVacationBalanceProfile(List<VacationsBalancesModel> vacationsBalances, DateTime requestDate, string requestDateHijri, int? endContractMonth, int monthType, int monthOfEndYear)
        {
            int year;
            int month;

            CommonFunctions.GetYearMonthFromDate(Helper.AppBranchProperties.IsHijri, requestDate, requestDateHijri, out year, out month);

            int currentMonth = 1;
            switch (monthType)
            {
                case 1:
                    currentMonth = DateTime.Now.Month;
                    break;
                case 2:
                    currentMonth = monthOfEndYear;
                    break;
                case 3:
                    currentMonth = endContractMonth.GetValueOrDefault();
                    break;
            }

            return GetEmpVacationsBalance(vacationsBalances, monthOfEndYear, year, currentMonth);
        }
        #endregion
        #region GetEmployeeVacationBalances
        /// <summary>
        /// Returns every VacationsBalances row for the employee, in the order the database gives
        /// them. An exception returns an empty list, so a failed query and an employee with no rows
        /// look the same to later filters.
        /// </summary>
        public List<VacationsBalancesModel> GetEmployeeVacationBalances(int employeeCode)
        {
            try
            {
                using (IDbConnection cn = new SqlConnection(CommonFunctions.GetConnectionStringByConfig()))
                {
                    var sb = new StringBuilder();
                    sb.AppendLine(" SELECT * From VacationsBalances");
                    sb.AppendLine("WHERE EmployeeCode=@EmployeeCode");

                    var pr = cn.Query<VacationsBalancesModel>(sb.ToString(),
                                                new
                                                {
                                                    EmployeeCode = employeeCode
                                                }).ToList();

                    cn.Close();

                    return pr;
                }
            }
            catch (Exception ex)
            {
                return new List<VacationsBalancesModel>();
            }
        }
        #endregion

        #region GetEmployeeVacationBalance
        public Double GetEmployeeVacationBalance(List<VacationsBalancesModel> vacationsBalances, DateTime requestDate, string requestDateHijri, int vacationCollectCode, DateTime vacationDateFrom, string vacationDateFromHijri, DateTime vacationDateTo, string vacationDateToHijri, int monthOfEndYear)
        {


            int vacBalanceCalcPeriod = GetcBalanceCalcPeriod(vacationCollectCode);
            int days = 0;
            DateTime balanceDate = new DateTime();

            int year; int month;

            CommonFunctions.GetYearMonthFromDate(Helper.AppBranchProperties.IsHijri, requestDate, requestDateHijri, out year, out month);

            int currentMonth = 1;
            // year may be replaced from the vacation dates, so the balance row can belong to a
            // different year than the request date.
            GetCalcVacationMonthYear(vacationDateFrom, vacationDateFromHijri, vacationDateTo, vacationDateToHijri, vacBalanceCalcPeriod, ref year, ref month, ref days, ref balanceDate, ref currentMonth);

            VacationsBalancesModel vD = GetEmpVacationsBalance(vacationsBalances, monthOfEndYear, year, currentMonth);

            // A missing row gives 0 before any kind is examined.
            if (vD == null) return 0;

            double DueAmount = 0;
            switch (vacationCollectCode)
            {
                case 1:

                    if (currentMonth == 0)
                    {
                        DueAmount = vD.PAnnual.GetValueOrDefault();
                    }
                    else
                    {
                        DueAmount = vD.TAnnual.GetValueOrDefault();
                    }
                    if (days > 0)
                    {
                        double due = vD.DueAnnual.GetValueOrDefault();
                        // For example, TAnnual 10, DueAnnual 2.5 and days 12 give 10 + 2.5/30×12 =
                        // 11.
                        double dueAnn = (due / 30) * days;
                        DueAmount += dueAnn;
                    }
                    // The result is rounded to three decimal places. The same rounding applies to
                    // every kind in this method.
                    return Math.Round(DueAmount, 3);

                case 2:

                    if (currentMonth == 0)
                    {
                        DueAmount = vD.PDayOff.GetValueOrDefault();
                    }
                    else
                    {
                        DueAmount = vD.TDayOff.GetValueOrDefault();
                    }

                    if (days > 0)
                    {
                        double due = vD.DueDayOff.GetValueOrDefault();
                        double dueAnn = (due / 30) * days;
                        DueAmount += dueAnn;
                    }
                    return Math.Round(DueAmount, 3);

                case 3:

                    if (currentMonth == 0)
                    {
                        DueAmount = vD.PHolidays.GetValueOrDefault();
                    }
                    else
                    {
                        DueAmount = vD.THolidays.GetValueOrDefault();
                    }
                    if (days > 0)
                    {
                        double due = vD.DueHolidays.GetValueOrDefault();
                        double dueAnn = (due / 30) * days;
                        DueAmount += dueAnn;
                    }
                    return Math.Round(DueAmount, 3);
                case 8:

                    if (currentMonth == 0)
                    {
                        DueAmount = vD.POther.GetValueOrDefault();
                    }
                    else
                    {
                        DueAmount = vD.TOther.GetValueOrDefault();
                    }
                    if (days > 0)
                    {
                        double due = vD.DueOther.GetValueOrDefault();
                        double dueAnn = (due / 30) * days;
                        DueAmount += dueAnn;
                    }
                    return Math.Round(DueAmount, 3);

            }

            // This is reached only for collect codes other than 1, 2, 3 and 8.
            return 0;
        }
        /// <summary>
        /// Finds the row for currentMonth within the fiscal year whose last month is
        /// monthOfEndYear, returning null when nothing matches. currentMonth 0 selects period 1 of
        /// year as the opening row.
        /// </summary>
        private VacationsBalancesModel GetEmpVacationsBalance(List<VacationsBalancesModel> vacationsBalances, int monthOfEndYear, int year, int currentMonth)
        {
            int monthOfBeginYear;
            if (currentMonth == 0)
                return vacationsBalances.Where(p => p.PYear == year && p.Period == 1).FirstOrDefault();
            else
            {
                monthOfBeginYear = monthOfEndYear + 1;
                // The fiscal start month is the month after the end month, wrapped around. An end
                // month of 12 therefore gives a start of 1, meaning a calendar year.
                monthOfBeginYear = monthOfBeginYear == 13 ? 1 : monthOfBeginYear;

                if (monthOfBeginYear == 1)//If we are in  HR  the year start from 1
                {
                    // For a calendar fiscal year, the row is simply period currentMonth of year.
                    var result = vacationsBalances.Where(p => p.PYear == year && p.Period == currentMonth).FirstOrDefault();
                    return result;
                }
                else if (monthOfBeginYear > currentMonth)
                {
                    // Here currentMonth comes before the fiscal start, so it lies in the later
                    // calendar year of a fiscal year. The system clock decides which one. For
                    // example, with end month 6 (start 7) and currentMonth 3: if now is month 7 or
                    // later, the row is period 3 of year+1; otherwise it is period 3 of year.
                    if (DateTime.Now.Month >= monthOfBeginYear)
                    {
                        var Pyear = year + 1;
                        // The list is first narrowed to the fiscal-year window running from the
                        // start month in year to currentMonth in year+1. The wanted row is then
                        // picked from that window.
                        vacationsBalances = vacationsBalances.Where(p => (p.Period >= monthOfBeginYear && p.PYear == year) || (p.Period <= currentMonth && p.PYear == Pyear)).ToList();
                        VacationsBalancesModel vD = vacationsBalances.Where(x => x.Period == currentMonth && x.PYear == Pyear).FirstOrDefault();
                        return vD;
                    }
                    else
                    {
                        var Pyear = year - 1;
                        vacationsBalances = vacationsBalances.Where(p => (p.Period >= monthOfBeginYear && p.PYear == Pyear) || (p.Period <= currentMonth && p.PYear == year)).ToList();
                        VacationsBalancesModel vD = vacationsBalances.Where(x => x.Period == currentMonth && x.PYear == year).FirstOrDefault();
                        return vD;
                    }
                }
                else
                {
                    // Here currentMonth is on or after the fiscal start, so the row is period
                    // currentMonth of year itself.
                    var Pyear = year - 1;
                    vacationsBalances = vacationsBalances.Where(p => (p.Period <= currentMonth && p.PYear == year) || (p.Period >= monthOfBeginYear && p.PYear == Pyear)).ToList();
                    VacationsBalancesModel vD = vacationsBalances.Where(x => x.Period == currentMonth && x.PYear == year).FirstOrDefault();
                    return vD;
                }

            }
        }
        #endregion

        #region GetEmployeeVacationBalanceFromStart
        /// <summary>
        /// Returns all rows of the fiscal year that contains the request month, in list order. For
        /// example, with start month 7, request month 3 gives periods 7 to 12 of year−1 plus
        /// periods 1 to 6 of year, and request month 9 gives periods 7 to 12 of year plus periods 1
        /// to 6 of year+1.
        /// </summary>
        public List<VacationsBalancesModel> GetEmployeeVacationBalanceFromStart(List<VacationsBalancesModel> vacationsBalances, DateTime requestDate, string requestDateHijri, int monthOfEndYear)
        {
            int year;
            int month;

            CommonFunctions.GetYearMonthFromDate(Helper.AppBranchProperties.IsHijri, requestDate, requestDateHijri, out year, out month);

            int monthOfBeginYear = monthOfEndYear + 1;
            monthOfBeginYear = monthOfBeginYear == 13 ? 1 : monthOfBeginYear;
            if (monthOfBeginYear == 1)//If we are in Jan the year start from 1
            {
                // For a calendar fiscal year, every row of the request year is returned.
                var result2 = vacationsBalances.Where(p => p.PYear == year).ToList();
                return result2;
            }
            else if (monthOfBeginYear > month)
            {
                var Pyear = year - 1;
                var result = vacationsBalances.Where(p => (p.Period >= monthOfBeginYear && p.PYear == Pyear) || (p.Period < monthOfBeginYear && p.PYear == year)).ToList();
                return result;
            }
            else
            {
                var Pyear = year + 1;
                var result = vacationsBalances.Where(p => (p.Period >= monthOfBeginYear && p.PYear == year) || (p.Period < monthOfBeginYear && p.PYear == Pyear)).ToList();
                return result;
            }
        }
        #endregion

        #region GetEmployeeVacationBalanceOpenBalance
        /// <summary>
        /// Returns the row for the first month of the fiscal year containing the request month.
        /// SingleOrDefault gives null when there is no such row and throws when two rows share that
        /// period and year.
        /// </summary>
        public VacationsBalancesModel GetEmployeeVacationBalanceOpenBalance(List<VacationsBalancesModel> vacationsBalances, DateTime requestDate, string requestDateHijri, int monthOfEndYear)
        {
            int year;
            int month;

            CommonFunctions.GetYearMonthFromDate(Helper.AppBranchProperties.IsHijri, requestDate, requestDateHijri, out year, out month);

            var Pyear = year;
            int monthOfBeginYear = monthOfEndYear + 1;
            monthOfBeginYear = monthOfBeginYear == 13 ? 1 : monthOfBeginYear;

            // If the request month comes before the start month, the fiscal year began in the
            // previous calendar year. For example, with start month 7 and request month 3, the row
            // is period 7 of year−1.
            if (monthOfBeginYear > month)
            {
                Pyear = year - 1;
            }

            var result = vacationsBalances.SingleOrDefault(p => p.Period == monthOfBeginYear && p.PYear == Pyear);
            return result;
        }
        #endregion

        #region GetEmployeeWithOutVacationBalance

        /// <summary>
        /// Sums the annual, day-off, holiday and other balances taken from VacationsBalances rows,
        /// each computed the same way as in GetEmployeeVacationBalance. The total is rounded to
        /// three decimals.
        /// </summary>
        public Double GetEmployeeWithOutVacationBalance(List<VacationsBalancesModel> vacationsBalances, DateTime requestDate, string requestDateHijri, DateTime vacationDateFrom, string vacationDateFromHijri, DateTime vacationDateTo, string vacationDateToHijri, int monthOfEndYear)
        {
            int year;
            int month;

            CommonFunctions.GetYearMonthFromDate(Helper.AppBranchProperties.IsHijri, requestDate, requestDateHijri, out year, out month);


            VacationsBalancesModel vD = new VacationsBalancesModel();
            int days = 0;
            DateTime balanceDate = new DateTime();

            int currentMonth = 1;


            int vacBalanceCalcPeriod = 0;
            double Annual = 0;
            double DayOff = 0;
            double Holidays = 0;
            double Other = 0;
            double total = 0;
            // The period calculation runs once per kind, in sequence, on the same ref variables. A
            // case that leaves a value unassigned keeps the previous kind's value. For example, if
            // annual uses code 28 (days 9) and day-off uses code 9 (which sets only currentMonth),
            // day-off still pro-rates 9 days.
            vacBalanceCalcPeriod = GetcBalanceCalcPeriod(1);

            GetCalcVacationMonthYear(vacationDateFrom, vacationDateFromHijri, vacationDateTo, vacationDateToHijri, vacBalanceCalcPeriod, ref year, ref month, ref days, ref balanceDate, ref currentMonth);
            // vD may be null when no row matches; an empty model then makes the reads below give 0.
            vD = GetEmpVacationsBalance(vacationsBalances, monthOfEndYear, year, currentMonth) ?? new VacationsBalancesModel();
            if (currentMonth == 0)
            {
                Annual = vD.PAnnual.GetValueOrDefault();
            }
            else
            {
                Annual = vD.TAnnual.GetValueOrDefault();
            }
            if (days > 0)
            {
                double due = vD.DueAnnual.GetValueOrDefault();
                double dueAnn = (due / 30) * days;
                Annual += dueAnn;
            }


            // The day-off pass runs with whatever year, month, days and balanceDate the annual
            // pass left behind.
            vacBalanceCalcPeriod = GetcBalanceCalcPeriod(2);

            GetCalcVacationMonthYear(vacationDateFrom, vacationDateFromHijri, vacationDateTo, vacationDateToHijri, vacBalanceCalcPeriod, ref year, ref month, ref days, ref balanceDate, ref currentMonth);
            vD = GetEmpVacationsBalance(vacationsBalances, monthOfEndYear, year, currentMonth) ?? new VacationsBalancesModel();
            if (currentMonth == 0)
            {
                DayOff = vD.PDayOff.GetValueOrDefault();
            }
            else
            {
                DayOff = vD.TDayOff.GetValueOrDefault();
            }
            if (days > 0)
            {
                double due = vD.DueDayOff.GetValueOrDefault();
                double dueAnn = (due / 30) * days;
                DayOff += dueAnn;
            }

            // Holidays reuse the vD, currentMonth and days from the day-off pass. There is no
            // separate period calculation for collect code 3 here.
            if (currentMonth == 0)
            {
                Holidays = vD.PHolidays.GetValueOrDefault();
            }
            else
            {
                Holidays = vD.THolidays.GetValueOrDefault();
            }
            if (days > 0)
            {
                double due = vD.DueHolidays.GetValueOrDefault();
                double dueAnn = (due / 30) * days;
                Holidays += dueAnn;
            }

            // The other kind takes its setting from code 8 and again starts from the values left
            // by the day-off pass.
            vacBalanceCalcPeriod = GetcBalanceCalcPeriod(8);

            GetCalcVacationMonthYear(vacationDateFrom, vacationDateFromHijri, vacationDateTo, vacationDateToHijri, vacBalanceCalcPeriod, ref year, ref month, ref days, ref balanceDate, ref currentMonth);
            vD = GetEmpVacationsBalance(vacationsBalances, monthOfEndYear, year, currentMonth) ?? new VacationsBalancesModel();
            if (currentMonth == 0)
            {
                Other = vD.POther.GetValueOrDefault();
            }
            else
            {
                Other = vD.TOther.GetValueOrDefault();
            }
            if (days > 0)
            {
                double due = vD.DueOther.GetValueOrDefault();
                double dueAnn = (due / 30) * days;
                Other += dueAnn;
            }

            // All four parts are summed before the single rounding step below.
            total = Annual + DayOff + Holidays + Other;

            return Math.Round(total, 3);
        }


        /// <summary>
        /// Gives the same four-kind total as GetEmployeeWithOutVacationBalance, but from the
        /// VacationDue row. Consumption and discount are subtracted, day-off is pro-rated by month
        /// length, and holidays come from HolidaysMap dates. The total is not rounded.
        /// </summary>
        public Double GetEmployeeWithOutVacationDueSeperated(int employeeCode, DateTime requestDate, string requestDateHijri, DateTime vacationDateFrom, string vacationDateFromHijri, DateTime vacationDateTo, string vacationDateToHijri)
        {
            int days = 0;
            DateTime balanceDate = new DateTime();
            int currentMonth = 1;

            int year; int month;

            CommonFunctions.GetYearMonthFromDate(Helper.AppBranchProperties.IsHijri, requestDate, requestDateHijri, out year, out month);
            // A single VacationDue row, for the request year, serves all four kinds, even when a
            // period case later moves year to the vacation date's year.
            VacationDueModel vD = GetVacationDue(employeeCode, year);

            // this if condition is added for handling null values when log year year different from balance year, we use default system year  
            if (vD == null) return 0;

            // This flag is read once and used later to pick the holiday counter.
            bool DisplayBalanceDependsOnStartEndPeriod = Convert.ToBoolean(Helper.AppBranchProperties.GetConfigParameter("Wf_DisplayVacationsBalanceDependsOnStartEndPeriod").ConfigValue);

            if (DisplayBalanceDependsOnStartEndPeriod && balanceDate != default(DateTime))
                days = GetDayesCountDependsOnStartPeriod(balanceDate);

            int vacBalanceCalcPeriod = 0;
            double Annual = 0;
            double DayOff = 0;
            double Holidays = 0;
            double Other = 0;
            double total = 0;
            vacBalanceCalcPeriod = GetcBalanceCalcPeriod(1);

            // Values flow between the four kinds through the shared ref variables in the same way
            // as in GetEmployeeWithOutVacationBalance.
            GetCalcVacationMonthYear(vacationDateFrom, vacationDateFromHijri, vacationDateTo, vacationDateToHijri, vacBalanceCalcPeriod, ref year, ref month, ref days, ref balanceDate, ref currentMonth);

            if (currentMonth == 0)
            {
                // Annual opening comes from Open_Balanc, while the other kinds use their PYB
                // fields.
                Annual = vD.Open_Balanc.GetValueOrDefault();
            }
            else
            {
                Annual = GetAnnualBalanceByMonth(currentMonth, vD);
            }



            // Same arithmetic as annual in GetBalanceByVacationDue: the next month's allowance is
            // divided by 30 and multiplied by days, then its consumption and discount are taken
            // off whole.
            if (days > 0)
            {
                double allowance = GetAnnualByMonth(currentMonth + 1, vD);
                double consumed = GetConsumeAnnualByMonth(currentMonth + 1, vD);
                double discounted = GetDiscountAnnualByMonth(currentMonth + 1, vD);
                double proRated = allowance / 30 * days;

                Annual = Annual + proRated - consumed - discounted;
            }

            vacBalanceCalcPeriod = GetcBalanceCalcPeriod(2);

            GetCalcVacationMonthYear(vacationDateFrom, vacationDateFromHijri, vacationDateTo, vacationDateToHijri, vacBalanceCalcPeriod, ref year, ref month, ref days, ref balanceDate, ref currentMonth);


            if (currentMonth == 0)
            {
                DayOff = vD.PYB2.GetValueOrDefault();
            }
            else
            {
                DayOff = GetDayoffBalanceByMonth(currentMonth, vD);
            }

            if (days > 0)
            {
                double allowance = GetDayoffByMonth(currentMonth + 1, vD);
                double consumed = GetConsumeDayoffByMonth(currentMonth + 1, vD);
                double discounted = GetDiscountDayoffByMonth(currentMonth + 1, vD);

                // As in GetBalanceByVacationDue, the day-off allowance is divided by the next
                // month's length from CommonFunctions.GetMonthDays.
                double proRated = allowance / CommonFunctions.GetMonthDays(currentMonth + 1) * days;

                DayOff = DayOff + proRated - consumed - discounted;
            }

            // Unlike the VacationsBalances version, holidays here get their own period
            // calculation, using collect code 3.
            vacBalanceCalcPeriod = GetcBalanceCalcPeriod(3);

            GetCalcVacationMonthYear(vacationDateFrom, vacationDateFromHijri, vacationDateTo, vacationDateToHijri, vacBalanceCalcPeriod, ref year, ref month, ref days, ref balanceDate, ref currentMonth);


            if (currentMonth == 0)
            {
                Holidays = vD.PYB3.GetValueOrDefault();
            }
            else
            {
                Holidays = GetHolidayBalanceByMonth(currentMonth, vD);
            }
            // The holiday count is added only when days is positive. Its period start follows the
            // flag read near the top of this method.
            if (DisplayBalanceDependsOnStartEndPeriod)
            {
                if (days > 0)
                {
                    var HolidaysDays = GetHolidayByMonthByStartAndEndPeriod(balanceDate);
                    Holidays += HolidaysDays;
                }
            }
            else
            {
                if (days > 0)
                {
                    var HolidaysDays = GetHolidayByMonth(balanceDate);
                    Holidays += HolidaysDays;
                }

            }

            // The other kind's pass takes its setting from collect code 8.
            vacBalanceCalcPeriod = GetcBalanceCalcPeriod(8);

            GetCalcVacationMonthYear(vacationDateFrom, vacationDateFromHijri, vacationDateTo, vacationDateToHijri, vacBalanceCalcPeriod, ref year, ref month, ref days, ref balanceDate, ref currentMonth);


            if (currentMonth == 0)
            {
                Other = vD.PYB4.GetValueOrDefault();
            }
            else
            {
                Other = GetFourthBalanceByMonth(currentMonth, vD);
            }


            if (days > 0)
            {
                // The next month's allowance is pro-rated, as in the single fourth-kind path.
                double allowance = GetFourthByMonth(currentMonth + 1, vD);
                double consumed = GetConsumeFourthByMonth(currentMonth + 1, vD);
                double discounted = GetDiscountFourthByMonth(currentMonth + 1, vD);
                double proRated = allowance / 30 * days;

                Other = Other + proRated - consumed - discounted;
            }

            // The four parts are added without rounding, unlike GetEmployeeWithOutVacationBalance,
            // which rounds to three decimals.
            total = Annual + DayOff + Holidays + Other;

            return total;
        }

        #endregion
    }
}
