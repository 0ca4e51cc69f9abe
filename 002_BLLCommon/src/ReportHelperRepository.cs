/*
 * Works out an employee's vacation balance for one of four collect types (annual, day off, holiday
 * and other), as of a point derived from the request date or the vacation dates.
 * GetEmployeeVacationDueSeperated is the entry point. It takes year and month from the request
 * date and reads the configured calculation-period option for the collect type. It then lets
 * GetCalcVacationMonthYear rewrite the year, the last fully counted month, a count of extra days
 * and a balance date, and hands these to GetBalanceByVacationDue. That method loads the employee's
 * VacationDue row for the year and starts from the opening balance (month 0) or the stored balance
 * of the chosen month; when extra days exist, it adds a share of the following month's accrual, or
 * a holiday count, and subtracts that month's consumed and discounted values. The per-month
 * getters map a month number from 1 to 12 onto the matching column of the row, and turn null
 * columns and other months into 0.
 */
using BLL.Base;
using Models.Base;
using Models.Common;
using DALTATOWeb.Helper;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Linq;
using Dapper;
using DAL.Base45;
using static BLL.Base.CommonFunctions;
using System.Collections.Generic;

namespace BLL.Common
{
    /// <summary>
    /// Holds the vacation balance calculation on top of BaseRepository. Some queries use
    /// this.ConnectionString, while others open their own connection from
    /// CommonFunctions.GetConnectionStringByConfig, so the two sources must point at the same
    /// database for the results to agree.
    /// </summary>
    public class ReportHelperRepository : BaseRepository
    {
        /// <summary>
        /// Passes the connection string and language straight to BaseRepository; the class keeps no
        /// fields of its own.
        /// </summary>
        public ReportHelperRepository(string connectionString, Languages languageId)
            : base(connectionString, languageId)
        {
        }

        /// <summary>
        /// Returns the balance of the given collect type for the employee. The locals below are
        /// passed by ref between the two helpers, so GetCalcVacationMonthYear must run before
        /// GetBalanceByVacationDue. The result is 0 when the employee has no VacationDue row for
        /// the year the helpers settle on.
        /// </summary>
        public double GetEmployeeVacationDueSeperated(int employeeCode,  DateTime requestDate,
            string requestDateHijri,
             int vacationCollectCode,
         DateTime vacationDateFrom,
            string vacationDateFromHijri,
            DateTime vacationDateTo,
            string vacationDateToHijri)
        {
            // days stays 0 unless one of the date-based calculation options sets it, and 0
            // switches off the prorated step in GetBalanceByVacationDue.
            int days = 0;
            var balanceDate = new DateTime();
            // currentMonth keeps this 1 only when the option matches no case in
            // GetCalcVacationMonthYear, and the result is then the stored month 1 balance.
            int currentMonth = 1;
            int year, month;
            // The request date sets year and month first; the start-date and end-date options
            // later replace them with the year and month of the vacation start or end date.
            BLL.Base.CommonFunctions.GetYearMonthFromDate(AppBranchProperties.IsHijri, requestDate, requestDateHijri, out year, out month);
            // Yields 0 when the collect type has no case or its config key is missing.
            var vacBalanceCalcPeriod = GetcBalanceCalcPeriod(vacationCollectCode);
            // Any of the five ref values may be rewritten here, depending on which group the
            // option belongs to.
            GetCalcVacationMonthYear(vacationDateFrom, vacationDateFromHijri, vacationDateTo, vacationDateToHijri, vacBalanceCalcPeriod, ref year, ref month, ref days, ref balanceDate, ref currentMonth);
            // year here can differ from the request year, and it selects which VacationDue row is
            // read.
            var balance = GetBalanceByVacationDue(year, employeeCode, vacationCollectCode, currentMonth, days, balanceDate);


            return balance;

        }

        /// <summary>
        /// Reads the option that decides up to which point the balance is counted, using one
        /// ConfigParameter key per collect type. Convert.ToInt32 of a null string gives 0, so a
        /// missing key yields 0, as does a collect type outside the four cases. A value that isn't
        /// numeric throws FormatException.
        /// </summary>
        private int GetcBalanceCalcPeriod(int vacationCollectCode)
        {
            int vacoption = 0;
            // The integer is cast to VacationCollectTypes without a range check, so an undefined
            // value falls through the switch and leaves 0.
            switch ((VacationCollectTypes)vacationCollectCode)
            {
                case VacationCollectTypes.Annual:
                    // The same query repeats for each type with only the key changing.
                    // FirstOrDefault takes the first row's ConfigValue, or null when no row has
                    // the key.
                    vacoption = Convert.ToInt32(DapperDataLayer.Query<string>(this.ConnectionString, "select ConfigValue from  ConfigParameter where ConfigKey ='VacBalanceCalcPeriod'", null).FirstOrDefault());
                    break;
                case VacationCollectTypes.DayOff:
                    vacoption = Convert.ToInt32(DapperDataLayer.Query<string>(this.ConnectionString, "select ConfigValue from  ConfigParameter where ConfigKey ='VacDayoffBalanceCalcPeriod'", null).FirstOrDefault());

                    break;
                case VacationCollectTypes.Other:
                    vacoption = Convert.ToInt32(DapperDataLayer.Query<string>(this.ConnectionString, "select ConfigValue from  ConfigParameter where ConfigKey ='VacOtherBalanceCalcPeriod'", null).FirstOrDefault());

                    break;

                case VacationCollectTypes.Holiday:
                    vacoption = Convert.ToInt32(DapperDataLayer.Query<string>(this.ConnectionString, "select ConfigValue from  ConfigParameter where ConfigKey ='VacHolidayBalanceCalcPeriod'", null).FirstOrDefault());
                    break;
            }

            return vacoption;
        }

        /// <summary>
        /// Returns the month after the last closed period in the Closing table for the year. When
        /// no period is closed, the result is 1. When period 12 is closed, the result stays 12.
        /// Otherwise it is the last period plus 1, so a last closed period of 5 gives 6. Any
        /// exception, including a connection failure, gives 0, which GetBalanceByVacationDue treats
        /// as "use the opening balance".
        /// </summary>
        public int GetClosingMonth(int year)
        {
            int month;
            try
            {
                // Uses the configured connection string rather than this.ConnectionString; the
                // using block disposes the connection on every return path.
                using (IDbConnection db = new SqlConnection(CommonFunctions.GetConnectionStringByConfig()))
                {
                    StringBuilder stb = new StringBuilder();
                    stb.AppendLine("Select max(period) from Closing where PYear=@year ");
                    // MAX over no matching rows still returns one row holding NULL, which is why
                    // the result is read as a nullable byte and checked for null.
                    var lastClosedPeriod = db.Query<byte?>(stb.ToString(), new { year }).FirstOrDefault();

                    // No closing yet for the year, so counting starts at month 1.
                    if (lastClosedPeriod == null)
                    {
                        return 1;
                    }
                    else
                        if (lastClosedPeriod == 12)
                    {
                        // A fully closed year returns 12 rather than 13, which keeps the result
                        // inside the 1 to 12 range of the monthly columns.
                        return Convert.ToByte(lastClosedPeriod);
                    }
                    else
                    { return Convert.ToByte(lastClosedPeriod) + 1; }


                }
            }
            catch (Exception e)
            {
                // The exception is swallowed, and this 0 becomes currentMonth for the balance
                // calculation.
                month = 0;

            }

            return month;
        }

        /// <summary>
        /// Loads the employee's VacationDue row for one year. It returns null when no row matches,
        /// and a freshly constructed model when the query throws, so a database failure reaches the
        /// caller as a model rather than as an exception.
        /// </summary>
        public VacationDueModel GetVacationDue(int employeeCode, int pYear)
        {
            VacationDueModel vacationDue;

            try
            {
                using (IDbConnection db = new SqlConnection(CommonFunctions.GetConnectionStringByConfig()))
                {
                    StringBuilder query = new StringBuilder();
                    // SELECT * relies on the column names matching VacationDueModel property
                    // names; Dapper fills only the columns it can match.
                    query.AppendLine(" SELECT * From VacationDue");
                    query.AppendLine("WHERE EmployeeCode=@EmployeeCode and PYear=@PYear");
                    // FirstOrDefault keeps just the first row if several share the employee and
                    // year, and gives null when none does.
                    vacationDue = db.Query<VacationDueModel>(query.ToString(), new { EmployeeCode = employeeCode, PYear = pYear }).FirstOrDefault();

                    // The using block would close the connection anyway; this explicit Close runs
                    // only on the success path.
                    db.Close();

                }


            }
            catch (Exception e)
            {
                vacationDue = new VacationDueModel();
            }

            return vacationDue;
        }

        /// <summary>
        /// Stored annual balance at the end of the given month. GetBalanceByVacationDue calls it
        /// with currentMonth only when that is not 0, because month 0 means the opening balance.
        /// Months outside 1 to 12 and null columns both give 0.
        /// </summary>
        public double GetAnnualBalanceByMonth(int month, VacationDueModel vacationDue)
        {
            switch (month)
            {
                case 1:
                    // The null check runs before the cast to double, so an unset column reads as 0
                    // instead of throwing InvalidOperationException.
                    return (double)(vacationDue.AnnualBalance01 == null ? 0 : vacationDue.AnnualBalance01);
                case 2:
                    return (double)(vacationDue.AnnualBalance02 == null ? 0 : vacationDue.AnnualBalance02);
                case 3:
                    return (double)(vacationDue.AnnualBalance03 == null ? 0 : vacationDue.AnnualBalance03);
                case 4:
                    return (double)(vacationDue.AnnualBalance04 == null ? 0 : vacationDue.AnnualBalance04);
                case 5:
                    return (double)(vacationDue.AnnualBalance05 == null ? 0 : vacationDue.AnnualBalance05);
                case 6:
                    return (double)(vacationDue.AnnualBalance06 == null ? 0 : vacationDue.AnnualBalance06);
                case 7:
                    return (double)(vacationDue.AnnualBalance07 == null ? 0 : vacationDue.AnnualBalance07);
                case 8:
                    return (double)(vacationDue.AnnualBalance08 == null ? 0 : vacationDue.AnnualBalance08);
                case 9:
                    return (double)(vacationDue.AnnualBalance09 == null ? 0 : vacationDue.AnnualBalance09);
                case 10:
                    return (double)(vacationDue.AnnualBalance10 == null ? 0 : vacationDue.AnnualBalance10);
                case 11:
                    return (double)(vacationDue.AnnualBalance11 == null ? 0 : vacationDue.AnnualBalance11);
                case 12:
                    return (double)(vacationDue.AnnualBalance12 == null ? 0 : vacationDue.AnnualBalance12);
            }

            // Reached for any month outside 1 to 12, for example 13 when the caller asks for the
            // month after 12.
            return 0;

        }

        /// <summary>
        /// Day-off counterpart of GetAnnualBalanceByMonth. It is the starting figure of the day-off
        /// branch when currentMonth is 1 to 12, and it has the same 0 for null columns or months
        /// out of range.
        /// </summary>
        public double GetDayoffBalanceByMonth(int month, VacationDueModel vacationDue)
        {
            switch (month)
            {
                case 1:
                    return (double)(vacationDue.DayoffBalance01 == null ? 0 : vacationDue.DayoffBalance01);
                case 2:
                    return (double)(vacationDue.DayoffBalance02 == null ? 0 : vacationDue.DayoffBalance02);
                case 3:
                    return (double)(vacationDue.DayoffBalance03 == null ? 0 : vacationDue.DayoffBalance03);
                case 4:
                    return (double)(vacationDue.DayoffBalance04 == null ? 0 : vacationDue.DayoffBalance04);
                case 5:
                    return (double)(vacationDue.DayoffBalance05 == null ? 0 : vacationDue.DayoffBalance05);
                case 6:
                    return (double)(vacationDue.DayoffBalance06 == null ? 0 : vacationDue.DayoffBalance06);
                case 7:
                    return (double)(vacationDue.DayoffBalance07 == null ? 0 : vacationDue.DayoffBalance07);
                case 8:
                    return (double)(vacationDue.DayoffBalance08 == null ? 0 : vacationDue.DayoffBalance08);
                case 9:
                    return (double)(vacationDue.DayoffBalance09 == null ? 0 : vacationDue.DayoffBalance09);
                case 10:
                    return (double)(vacationDue.DayoffBalance10 == null ? 0 : vacationDue.DayoffBalance10);
                case 11:
                    return (double)(vacationDue.DayoffBalance11 == null ? 0 : vacationDue.DayoffBalance11);
                case 12:
                    return (double)(vacationDue.DayoffBalance12 == null ? 0 : vacationDue.DayoffBalance12);
            }

            // Same fallback: a month outside 1 to 12 reads as 0 rather than throwing.
            return 0;

        }

        /// <summary>
        /// Consumed annual amount recorded for the month, which the prorated step subtracts. It is
        /// called with currentMonth + 1, so a currentMonth of 12 asks for month 13 and gets 0.
        /// </summary>
        private double GetConsumeAnnualByMonth(int month, VacationDueModel vacationDue)
        {
            switch (month)
            {
                case 1:
                    return (double)(vacationDue.ConsumeAnnual01 == null ? 0 : vacationDue.ConsumeAnnual01);
                case 2:
                    return (double)(vacationDue.ConsumeAnnual02 == null ? 0 : vacationDue.ConsumeAnnual02);
                case 3:
                    return (double)(vacationDue.ConsumeAnnual03 == null ? 0 : vacationDue.ConsumeAnnual03);
                case 4:
                    return (double)(vacationDue.ConsumeAnnual04 == null ? 0 : vacationDue.ConsumeAnnual04);
                case 5:
                    return (double)(vacationDue.ConsumeAnnual05 == null ? 0 : vacationDue.ConsumeAnnual05);
                case 6:
                    return (double)(vacationDue.ConsumeAnnual06 == null ? 0 : vacationDue.ConsumeAnnual06);
                case 7:
                    return (double)(vacationDue.ConsumeAnnual07 == null ? 0 : vacationDue.ConsumeAnnual07);
                case 8:
                    return (double)(vacationDue.ConsumeAnnual08 == null ? 0 : vacationDue.ConsumeAnnual08);
                case 9:
                    return (double)(vacationDue.ConsumeAnnual09 == null ? 0 : vacationDue.ConsumeAnnual09);
                case 10:
                    return (double)(vacationDue.ConsumeAnnual10 == null ? 0 : vacationDue.ConsumeAnnual10);
                case 11:
                    return (double)(vacationDue.ConsumeAnnual11 == null ? 0 : vacationDue.ConsumeAnnual11);
                case 12:
                    return (double)(vacationDue.ConsumeAnnual12 == null ? 0 : vacationDue.ConsumeAnnual12);
            }

            return 0;
        }

        /// <summary>
        /// Discounted annual amount for the month, which the prorated step subtracts alongside the
        /// consumed amount.
        /// </summary>
        private double GetDiscountAnnualByMonth(int month, VacationDueModel vacationDue)
        {
            switch (month)
            {
                case 1:
                    return (double)(vacationDue.DiscountAnnual01 == null ? 0 : vacationDue.DiscountAnnual01);
                case 2:
                    return (double)(vacationDue.DiscountAnnual02 == null ? 0 : vacationDue.DiscountAnnual02);
                case 3:
                    return (double)(vacationDue.DiscountAnnual03 == null ? 0 : vacationDue.DiscountAnnual03);
                case 4:
                    return (double)(vacationDue.DiscountAnnual04 == null ? 0 : vacationDue.DiscountAnnual04);
                case 5:
                    return (double)(vacationDue.DiscountAnnual05 == null ? 0 : vacationDue.DiscountAnnual05);
                case 6:
                    return (double)(vacationDue.DiscountAnnual06 == null ? 0 : vacationDue.DiscountAnnual06);
                case 7:
                    return (double)(vacationDue.DiscountAnnual07 == null ? 0 : vacationDue.DiscountAnnual07);
                case 8:
                    return (double)(vacationDue.DiscountAnnual08 == null ? 0 : vacationDue.DiscountAnnual08);
                case 9:
                    return (double)(vacationDue.DiscountAnnual09 == null ? 0 : vacationDue.DiscountAnnual09);
                case 10:
                    return (double)(vacationDue.DiscountAnnual10 == null ? 0 : vacationDue.DiscountAnnual10);
                case 11:
                    return (double)(vacationDue.DiscountAnnual11 == null ? 0 : vacationDue.DiscountAnnual11);
                case 12:
                    return (double)(vacationDue.DiscountAnnual12 == null ? 0 : vacationDue.DiscountAnnual12);
            }

            return 0;
        }

        /// <summary>
        /// Day-off accrual for a month, used as the numerator of the daily day-off rate with month
        /// currentMonth + 1.
        /// </summary>
        private double GetDayoffByMonth(int month, VacationDueModel vacationDue)
        {
            switch (month)
            {
                case 1:
                    return (double)(vacationDue.Dayoff01 == null ? 0 : vacationDue.Dayoff01);
                case 2:
                    return (double)(vacationDue.Dayoff02 == null ? 0 : vacationDue.Dayoff02);
                case 3:
                    return (double)(vacationDue.Dayoff03 == null ? 0 : vacationDue.Dayoff03);
                case 4:
                    return (double)(vacationDue.Dayoff04 == null ? 0 : vacationDue.Dayoff04);
                case 5:
                    return (double)(vacationDue.Dayoff05 == null ? 0 : vacationDue.Dayoff05);
                case 6:
                    return (double)(vacationDue.Dayoff06 == null ? 0 : vacationDue.Dayoff06);
                case 7:
                    return (double)(vacationDue.Dayoff07 == null ? 0 : vacationDue.Dayoff07);
                case 8:
                    return (double)(vacationDue.Dayoff08 == null ? 0 : vacationDue.Dayoff08);
                case 9:
                    return (double)(vacationDue.Dayoff09 == null ? 0 : vacationDue.Dayoff09);
                case 10:
                    return (double)(vacationDue.Dayoff10 == null ? 0 : vacationDue.Dayoff10);
                case 11:
                    return (double)(vacationDue.Dayoff11 == null ? 0 : vacationDue.Dayoff11);
                case 12:
                    return (double)(vacationDue.Dayoff12 == null ? 0 : vacationDue.Dayoff12);
            }

            return 0;
        }

        /// <summary>
        /// Consumed day-off amount for the month, which the day-off prorated step subtracts.
        /// </summary>
        private double GetConsumeDayoffByMonth(int month, VacationDueModel vacationDue)
        {
            switch (month)
            {
                case 1:
                    return (double)(vacationDue.ConsumeDayoff01 == null ? 0 : vacationDue.ConsumeDayoff01);
                case 2:
                    return (double)(vacationDue.ConsumeDayoff02 == null ? 0 : vacationDue.ConsumeDayoff02);
                case 3:
                    return (double)(vacationDue.ConsumeDayoff03 == null ? 0 : vacationDue.ConsumeDayoff03);
                case 4:
                    return (double)(vacationDue.ConsumeDayoff04 == null ? 0 : vacationDue.ConsumeDayoff04);
                case 5:
                    return (double)(vacationDue.ConsumeDayoff05 == null ? 0 : vacationDue.ConsumeDayoff05);
                case 6:
                    return (double)(vacationDue.ConsumeDayoff06 == null ? 0 : vacationDue.ConsumeDayoff06);
                case 7:
                    return (double)(vacationDue.ConsumeDayoff07 == null ? 0 : vacationDue.ConsumeDayoff07);
                case 8:
                    return (double)(vacationDue.ConsumeDayoff08 == null ? 0 : vacationDue.ConsumeDayoff08);
                case 9:
                    return (double)(vacationDue.ConsumeDayoff09 == null ? 0 : vacationDue.ConsumeDayoff09);
                case 10:
                    return (double)(vacationDue.ConsumeDayoff10 == null ? 0 : vacationDue.ConsumeDayoff10);
                case 11:
                    return (double)(vacationDue.ConsumeDayoff11 == null ? 0 : vacationDue.ConsumeDayoff11);
                case 12:
                    return (double)(vacationDue.ConsumeDayoff12 == null ? 0 : vacationDue.ConsumeDayoff12);
            }

            return 0;
        }

        /// <summary>
        /// Discounted day-off amount for the month, which the day-off prorated step subtracts.
        /// </summary>
        private double GetDiscountDayoffByMonth(int month, VacationDueModel vacationDue)
        {
            switch (month)
            {
                case 1:
                    return (double)(vacationDue.DiscountDayoff01 == null ? 0 : vacationDue.DiscountDayoff01);
                case 2:
                    return (double)(vacationDue.DiscountDayoff02 == null ? 0 : vacationDue.DiscountDayoff02);
                case 3:
                    return (double)(vacationDue.DiscountDayoff03 == null ? 0 : vacationDue.DiscountDayoff03);
                case 4:
                    return (double)(vacationDue.DiscountDayoff04 == null ? 0 : vacationDue.DiscountDayoff04);
                case 5:
                    return (double)(vacationDue.DiscountDayoff05 == null ? 0 : vacationDue.DiscountDayoff05);
                case 6:
                    return (double)(vacationDue.DiscountDayoff06 == null ? 0 : vacationDue.DiscountDayoff06);
                case 7:
                    return (double)(vacationDue.DiscountDayoff07 == null ? 0 : vacationDue.DiscountDayoff07);
                case 8:
                    return (double)(vacationDue.DiscountDayoff08 == null ? 0 : vacationDue.DiscountDayoff08);
                case 9:
                    return (double)(vacationDue.DiscountDayoff09 == null ? 0 : vacationDue.DiscountDayoff09);
                case 10:
                    return (double)(vacationDue.DiscountDayoff10 == null ? 0 : vacationDue.DiscountDayoff10);
                case 11:
                    return (double)(vacationDue.DiscountDayoff11 == null ? 0 : vacationDue.DiscountDayoff11);
                case 12:
                    return (double)(vacationDue.DiscountDayoff12 == null ? 0 : vacationDue.DiscountDayoff12);
            }

            return 0;
        }

        /// <summary>
        /// Stored holiday balance at the end of the month, the starting figure of the holiday
        /// branch. Unlike the other three types, no accrual, consumed or discounted getters are
        /// read for holidays; the prorated step adds a count of holiday dates instead.
        /// </summary>
        public double GetHolidayBalanceByMonth(int month, VacationDueModel vacationDue)
        {
            switch (month)
            {
                case 1:
                    return (double)(vacationDue.HolidayBalance01 == null ? 0 : vacationDue.HolidayBalance01);
                case 2:
                    return (double)(vacationDue.HolidayBalance02 == null ? 0 : vacationDue.HolidayBalance02);
                case 3:
                    return (double)(vacationDue.HolidayBalance03 == null ? 0 : vacationDue.HolidayBalance03);
                case 4:
                    return (double)(vacationDue.HolidayBalance04 == null ? 0 : vacationDue.HolidayBalance04);
                case 5:
                    return (double)(vacationDue.HolidayBalance05 == null ? 0 : vacationDue.HolidayBalance05);
                case 6:
                    return (double)(vacationDue.HolidayBalance06 == null ? 0 : vacationDue.HolidayBalance06);
                case 7:
                    return (double)(vacationDue.HolidayBalance07 == null ? 0 : vacationDue.HolidayBalance07);
                case 8:
                    return (double)(vacationDue.HolidayBalance08 == null ? 0 : vacationDue.HolidayBalance08);
                case 9:
                    return (double)(vacationDue.HolidayBalance09 == null ? 0 : vacationDue.HolidayBalance09);
                case 10:
                    return (double)(vacationDue.HolidayBalance10 == null ? 0 : vacationDue.HolidayBalance10);
                case 11:
                    return (double)(vacationDue.HolidayBalance11 == null ? 0 : vacationDue.HolidayBalance11);
                case 12:
                    return (double)(vacationDue.HolidayBalance12 == null ? 0 : vacationDue.HolidayBalance12);
            }

            return 0;
        }
        /// <summary>
        /// Counts distinct holiday dates from the configured period start day up to vacationToDate,
        /// inclusive at both ends. Like GetDayesCountDependsOnStartPeriod, a date on the start day
        /// itself begins the window on that day.
        /// </summary>
        private double GetHolidayByMonthByStartAndEndPeriod(DateTime vacationToDate)
        {
            // startDate is always overwritten by one of the two branches below.
            DateTime startDate = new DateTime();
            // The period start day comes through AppBranchProperties here, while
            // GetDayesCountDependsOnStartPeriod reads the same key with a direct ConfigParameter
            // query. It goes straight into new DateTime, so it must be a valid day in every month
            // it is applied to.
            var startpPeriod = Convert.ToInt32(AppBranchProperties.GetConfigParameter("WFStartPeriodTransaction").ConfigValue);
            // With a start day of 21, 25 March gives a window from 21 March to 25 March, and 10
            // March gives a window from 21 February to 10 March.
            if (vacationToDate.Day >= startpPeriod)
            {
                startDate = new DateTime(vacationToDate.Year, vacationToDate.Month, startpPeriod);

            }
            else
            {
                // AddMonths(-1) handles the year boundary itself, so 10 January moves to December
                // of the previous year.
                var date = vacationToDate.AddMonths(-1);
                startDate = new DateTime(date.Year, date.Month, startpPeriod);

            }
            using (IDbConnection db = new SqlConnection(ConnectionString))
            {
                // COUNT(DISTINCT DayDate) stops a date listed more than once in HolidaysMap from
                // counting twice; both bounds are inclusive.
                var holidaysCount = db.Query<double>("SELECT count( distinct(DayDate)) as count from dbo.HolidaysMap where [DayDate]<=@endDate and  [DayDate]>=@fromDate",
                                                   new { endDate = vacationToDate.Date, fromDate = startDate }).FirstOrDefault();

                return holidaysCount;
            }

        }


      

        /// <summary>
        /// Core balance calculation. It starts from the opening field (Open_Balanc, PYB2, PYB3 or
        /// PYB4) when currentMonth is 0, and otherwise from the stored balance of currentMonth.
        /// When days is positive, it works on the following month. For annual and other, it adds
        /// accrual / 30 × days and subtracts that month's consumed and discounted amounts. Day off
        /// does the same, but divides by the following month's day count. Holidays add a count of
        /// holiday dates. A missing row, or a collect type with no case, returns 0.
        /// </summary>
        public double GetBalanceByVacationDue(int year, int employeeCode, int vacationCollectCode, int currentMonth, int days, DateTime balanceDate)
        {

            // Read on every call, although only the Holiday branch uses it. A ConfigValue that
            // isn't a boolean string throws FormatException here, even for the other collect
            // types.
            var displayVacationDepEndPeriod = Convert.ToBoolean(AppBranchProperties.GetConfigParameter("Wf_DisplayVacationsBalanceDependsOnStartEndPeriod").ConfigValue);

            VacationDueModel dbVacationDue = GetVacationDue(employeeCode, year);

            // Null only when no row exists; a query that throws instead returns an empty model,
            // and the calculation goes on with it.
            if (dbVacationDue == null)
                return 0;


            double balance = 0;



            switch ((VacationCollectTypes)vacationCollectCode)
            {

                #region Annual
                case VacationCollectTypes.Annual://Click Annual 
                    // currentMonth 0 means no month of the year is counted yet. This happens when
                    // a date-based option falls in month 1, or when GetClosingMonth failed.
                    if (currentMonth == 0)
                    {
                        //retrieve the open balance
                        balance = dbVacationDue.Open_Balanc == null ? 0 : (double)dbVacationDue.Open_Balanc;

                       
                    }
                    else
                    {
                        //retrieve balance from db
                        balance = GetAnnualBalanceByMonth(currentMonth, dbVacationDue);
                    }
                    // days is positive only under the date-based options, and it blends in part of
                    // month currentMonth + 1; when currentMonth is 12, that month is 13 and every
                    // value read for it is 0.
                    if (days > 0)
                    {
                        
                        //retrieve Daily allowance
                        double totalAllowance = GetAnnualByMonth(currentMonth+1, dbVacationDue);
                        //retrieve the consumed allowance
                        double consumedAnnual = GetConsumeAnnualByMonth(currentMonth+1, dbVacationDue);
                        //retrieve the Discounted allowance
                        double discountedAnnual = GetDiscountAnnualByMonth(currentMonth+1, dbVacationDue);

                        //this is the new value of days balance resulting from days the user adds
                        //calculate daily annual allowance
                      
                        var dailyAnnual = (totalAllowance / (double)30) * (double)days;

                        // Example: currentMonth 4, stored balance 10, Annual05 = 2.5, days 12, no
                        // consumption or discount gives 10 + 2.5 / 30 × 12 = 11. The consumed and
                        // discounted amounts are taken whole, not scaled by days.
                        balance = balance + dailyAnnual - consumedAnnual - discountedAnnual;
                    }
                    break;
                #endregion

                #region DayOff
                case VacationCollectTypes.DayOff: //Click the DayOff Vacation 
                    // The day-off opening balance is PYB2.
                    if (currentMonth == 0)
                    {
                        //retrieve the open balance
                        balance = dbVacationDue.PYB2 == null ? 0 : (double)dbVacationDue.PYB2;
                    }
                    else
                    {
                        //retrieve balance from db
                        balance = GetDayoffBalanceByMonth(currentMonth, dbVacationDue);
                    }
                    // The divisor is CommonFunctions.GetMonthDays(currentMonth + 1) rather than
                    // the fixed 30 that the annual and other branches use.
                    if (days > 0)
                    {
                        //retrieve Daily allowance
                        double totalAllowance = GetDayoffByMonth(currentMonth + 1, dbVacationDue);
                        //retrieve the consumed allowance
                        double consumedAnnual = GetConsumeDayoffByMonth(currentMonth + 1, dbVacationDue);
                        //retrieve the Discounted allowance
                        double discountedAnnual = GetDiscountDayoffByMonth(currentMonth + 1, dbVacationDue);

                        //this is the new value of days balance resulting from days the user adds
                        //calculate daily dayoff allowance
                        var dailyDayoff = (totalAllowance / CommonFunctions.GetMonthDays(currentMonth + 1)) * (double)days;

                        // consumedAnnual and discountedAnnual hold the day-off amounts read just
                        // above, despite their names.
                        balance = balance + dailyDayoff - consumedAnnual - discountedAnnual;
                    }
                    break;
                #endregion


                #region Holiday
                case VacationCollectTypes.Holiday://Click the Holiday Vacation 
                    // The holiday opening balance is PYB3.
                    if (currentMonth == 0)
                    {
                        //retrieve the open balance
                        balance = dbVacationDue.PYB3 == null ? 0 : (double)dbVacationDue.PYB3;
                    }
                    else
                    {
                        //retrieve balance from db
                        balance = GetHolidayBalanceByMonth(currentMonth, dbVacationDue);
                    }

                    // Chooses the window for counting holidays. With the flag set, it runs from
                    // the configured period start day up to balanceDate; otherwise it runs from
                    // the 1st of balanceDate's calendar month.
                    if (displayVacationDepEndPeriod)
                    {

                        // days only gates this step. The amount added is the holiday count itself,
                        // not scaled by days, and nothing is subtracted.
                        if (days > 0)
                        {
                            //get holiday from picked date to end period
                            double HolidayByMonth = GetHolidayByMonthByStartAndEndPeriod(balanceDate);
                            balance += HolidayByMonth;
                        }
                    }

                    else
                    {

                        if (days > 0)
                        {
                             
                            // Example: a balanceDate of 18 June counts the distinct holiday dates
                            // from 1 June through 18 June.
                            double HolidayByMonth = GetHolidayByMonth(balanceDate);
                            balance += HolidayByMonth;
                        }
                    }

                    break;

                #endregion

                #region Other 4
                // Other uses PYB4 as its opening balance and the Fourth columns for everything
                // else.
                case VacationCollectTypes.Other://Click Other Collection 
                    if (currentMonth == 0)
                    {
                        //retrieve the open balance
                        balance = dbVacationDue.PYB4 == null ? 0 : (double)dbVacationDue.PYB4;
                    }
                    else
                    {
                        //retrieve balance from db
                        balance = GetFourthBalanceByMonth(currentMonth, dbVacationDue);
                    }
                    // Same formula as annual. Example: Fourth07 = 3 and days 10 add 3 / 30 × 10 =
                    // 1 before the consumed and discounted amounts are subtracted.
                    if (days > 0)
                    {
                        //retrieve Daily allowance
                        double totalAllowance = GetFourthByMonth(currentMonth + 1, dbVacationDue);
                        //retrieve the consumed allowance
                        double consumedFourth = GetConsumeFourthByMonth(currentMonth + 1, dbVacationDue);
                        //retrieve the Discounted allowance
                        double discountedFourth = GetDiscountFourthByMonth(currentMonth + 1, dbVacationDue);

                        //this is the new value of days balance resulting from days the user adds
                        //calculate daily allowance

                        var dailyFourth = (totalAllowance / (double)30) * (double)days;

                        balance = balance + dailyFourth - consumedFourth - discountedFourth;
                    }

                    break;
                    #endregion

            }


            // A collect type with no case returns the initial 0.
            return balance;


        }


        /// <summary>
        /// Discounted amount of the other collect type for the month, which the other branch
        /// subtracts with month currentMonth + 1.
        /// </summary>
        private double GetDiscountFourthByMonth(int month, VacationDueModel vacationDue)
        {
            switch (month)
            {
                case 1:
                    return (double)(vacationDue.DiscountFourth01 == null ? 0 : vacationDue.DiscountFourth01);
                case 2:
                    return (double)(vacationDue.DiscountFourth02 == null ? 0 : vacationDue.DiscountFourth02);
                case 3:
                    return (double)(vacationDue.DiscountFourth03 == null ? 0 : vacationDue.DiscountFourth03);
                case 4:
                    return (double)(vacationDue.DiscountFourth04 == null ? 0 : vacationDue.DiscountFourth04);
                case 5:
                    return (double)(vacationDue.DiscountFourth05 == null ? 0 : vacationDue.DiscountFourth05);
                case 6:
                    return (double)(vacationDue.DiscountFourth06 == null ? 0 : vacationDue.DiscountFourth06);
                case 7:
                    return (double)(vacationDue.DiscountFourth07 == null ? 0 : vacationDue.DiscountFourth07);
                case 8:
                    return (double)(vacationDue.DiscountFourth08 == null ? 0 : vacationDue.DiscountFourth08);
                case 9:
                    return (double)(vacationDue.DiscountFourth09 == null ? 0 : vacationDue.DiscountFourth09);
                case 10:
                    return (double)(vacationDue.DiscountFourth10 == null ? 0 : vacationDue.DiscountFourth10);
                case 11:
                    return (double)(vacationDue.DiscountFourth11 == null ? 0 : vacationDue.DiscountFourth11);
                case 12:
                    return (double)(vacationDue.DiscountFourth12 == null ? 0 : vacationDue.DiscountFourth12);
            }

            return 0;
        }

        /// <summary>
        /// Accrual of the other collect type for the month, the numerator of its daily rate with
        /// the fixed divisor 30.
        /// </summary>
        private double GetFourthByMonth(int month, VacationDueModel vacationDue)
        {
            switch (month)
            {
                case 1:
                    return (double)(vacationDue.Fourth01 == null ? 0 : vacationDue.Fourth01);
                case 2:
                    return (double)(vacationDue.Fourth02 == null ? 0 : vacationDue.Fourth02);
                case 3:
                    return (double)(vacationDue.Fourth03 == null ? 0 : vacationDue.Fourth03);
                case 4:
                    return (double)(vacationDue.Fourth04 == null ? 0 : vacationDue.Fourth04);
                case 5:
                    return (double)(vacationDue.Fourth05 == null ? 0 : vacationDue.Fourth05);
                case 6:
                    return (double)(vacationDue.Fourth06 == null ? 0 : vacationDue.Fourth06);
                case 7:
                    return (double)(vacationDue.Fourth07 == null ? 0 : vacationDue.Fourth07);
                case 8:
                    return (double)(vacationDue.Fourth08 == null ? 0 : vacationDue.Fourth08);
                case 9:
                    return (double)(vacationDue.Fourth09 == null ? 0 : vacationDue.Fourth09);
                case 10:
                    return (double)(vacationDue.Fourth10 == null ? 0 : vacationDue.Fourth10);
                case 11:
                    return (double)(vacationDue.Fourth11 == null ? 0 : vacationDue.Fourth11);
                case 12:
                    return (double)(vacationDue.Fourth12 == null ? 0 : vacationDue.Fourth12);
            }

            return 0;
        }

        /// <summary>
        /// Consumed amount of the other collect type for the month, which the other branch
        /// subtracts.
        /// </summary>
        private double GetConsumeFourthByMonth(int month, VacationDueModel vacationDue)
        {
            switch (month)
            {
                case 1:
                    return (double)(vacationDue.ConsumeFourth01 == null ? 0 : vacationDue.ConsumeFourth01);
                case 2:
                    return (double)(vacationDue.ConsumeFourth02 == null ? 0 : vacationDue.ConsumeFourth02);
                case 3:
                    return (double)(vacationDue.ConsumeFourth03 == null ? 0 : vacationDue.ConsumeFourth03);
                case 4:
                    return (double)(vacationDue.ConsumeFourth04 == null ? 0 : vacationDue.ConsumeFourth04);
                case 5:
                    return (double)(vacationDue.ConsumeFourth05 == null ? 0 : vacationDue.ConsumeFourth05);
                case 6:
                    return (double)(vacationDue.ConsumeFourth06 == null ? 0 : vacationDue.ConsumeFourth06);
                case 7:
                    return (double)(vacationDue.ConsumeFourth07 == null ? 0 : vacationDue.ConsumeFourth07);
                case 8:
                    return (double)(vacationDue.ConsumeFourth08 == null ? 0 : vacationDue.ConsumeFourth08);
                case 9:
                    return (double)(vacationDue.ConsumeFourth09 == null ? 0 : vacationDue.ConsumeFourth09);
                case 10:
                    return (double)(vacationDue.ConsumeFourth10 == null ? 0 : vacationDue.ConsumeFourth10);
                case 11:
                    return (double)(vacationDue.ConsumeFourth11 == null ? 0 : vacationDue.ConsumeFourth11);
                case 12:
                    return (double)(vacationDue.ConsumeFourth12 == null ? 0 : vacationDue.ConsumeFourth12);
            }

            return 0;
        }

        /// <summary>
        /// Stored balance of the other collect type at the end of the month, its starting figure
        /// when currentMonth is 1 to 12.
        /// </summary>
        public double GetFourthBalanceByMonth(int month, VacationDueModel vacationDue)
        {
            switch (month)
            {
                case 1:
                    return (double)(vacationDue.FourthBalance01 == null ? 0 : vacationDue.FourthBalance01);
                case 2:
                    return (double)(vacationDue.FourthBalance02 == null ? 0 : vacationDue.FourthBalance02);
                case 3:
                    return (double)(vacationDue.FourthBalance03 == null ? 0 : vacationDue.FourthBalance03);
                case 4:
                    return (double)(vacationDue.FourthBalance04 == null ? 0 : vacationDue.FourthBalance04);
                case 5:
                    return (double)(vacationDue.FourthBalance05 == null ? 0 : vacationDue.FourthBalance05);
                case 6:
                    return (double)(vacationDue.FourthBalance06 == null ? 0 : vacationDue.FourthBalance06);
                case 7:
                    return (double)(vacationDue.FourthBalance07 == null ? 0 : vacationDue.FourthBalance07);
                case 8:
                    return (double)(vacationDue.FourthBalance08 == null ? 0 : vacationDue.FourthBalance08);
                case 9:
                    return (double)(vacationDue.FourthBalance09 == null ? 0 : vacationDue.FourthBalance09);
                case 10:
                    return (double)(vacationDue.FourthBalance10 == null ? 0 : vacationDue.FourthBalance10);
                case 11:
                    return (double)(vacationDue.FourthBalance11 == null ? 0 : vacationDue.FourthBalance11);
                case 12:
                    return (double)(vacationDue.FourthBalance12 == null ? 0 : vacationDue.FourthBalance12);
            }

            return 0;
        }


        /// <summary>
        /// Counts distinct holiday dates from the 1st of vacationToDate's month through
        /// vacationToDate, both inclusive. It is the holiday step used when the start/end period
        /// flag is off, and it uses the configured connection string rather than
        /// this.ConnectionString.
        /// </summary>
        private double GetHolidayByMonth(DateTime vacationToDate)
        {
            DateTime startDate = new DateTime(vacationToDate.Year, vacationToDate.Month, 1);

            using (IDbConnection db = new SqlConnection(CommonFunctions.GetConnectionStringByConfig()))
            {
               var holidaysCount = db.Query<double>("SELECT count( distinct(DayDate)) as count from dbo.HolidaysMap where [DayDate]<=@endDate and  [DayDate]>=@fromDate",
                                                  new { endDate = vacationToDate.Date, fromDate = startDate.Date }).FirstOrDefault();

                return holidaysCount;
            }

        }

        /// <summary>
        /// Annual accrual for the month. It is public, and this class reads it with currentMonth +
        /// 1 as the numerator of the daily annual rate.
        /// </summary>
        public double GetAnnualByMonth(int month, VacationDueModel vacationDue)
        {
            switch (month)
            {
                case 1:
                    return (double)(vacationDue.Annual01 == null ? 0 : vacationDue.Annual01);
                case 2:
                    return (double)(vacationDue.Annual02 == null ? 0 : vacationDue.Annual02);
                case 3:
                    return (double)(vacationDue.Annual03 == null ? 0 : vacationDue.Annual03);
                case 4:
                    return (double)(vacationDue.Annual04 == null ? 0 : vacationDue.Annual04);
                case 5:
                    return (double)(vacationDue.Annual05 == null ? 0 : vacationDue.Annual05);
                case 6:
                    return (double)(vacationDue.Annual06 == null ? 0 : vacationDue.Annual06);
                case 7:
                    return (double)(vacationDue.Annual07 == null ? 0 : vacationDue.Annual07);
                case 8:
                    return (double)(vacationDue.Annual08 == null ? 0 : vacationDue.Annual08);
                case 9:
                    return (double)(vacationDue.Annual09 == null ? 0 : vacationDue.Annual09);
                case 10:
                    return (double)(vacationDue.Annual10 == null ? 0 : vacationDue.Annual10);
                case 11:
                    return (double)(vacationDue.Annual11 == null ? 0 : vacationDue.Annual11);
                case 12:
                    return (double)(vacationDue.Annual12 == null ? 0 : vacationDue.Annual12);
            }

            return 0;
        }

        /// <summary>
        /// Counts the days from the configured period start day through balanceDate, both
        /// inclusive, or returns 30 when the ignore setting is on. Example: with a start day of 21
        /// and a balanceDate of 10 March in a non-leap year, the window starts 21 February; 10
        /// March − 21 February is 17 days, plus 1 gives 18.
        /// </summary>
        private int GetDayesCountDependsOnStartPeriod(DateTime balanceDate)
        {
            int daysCount;

            // A missing key gives 0 through Convert.ToInt32, and the day is then passed to new
            // DateTime. The value must be a day that exists in both the current and the previous
            // month.
            var startpPeriod = Convert.ToInt32(DapperDataLayer.Query<string>(this.ConnectionString, "select ConfigValue from  ConfigParameter where ConfigKey ='WFStartPeriodTransaction'", null).FirstOrDefault());
            DateTime startDate = new DateTime();
            // Dates on or after the start day belong to the window opened this month; earlier
            // dates belong to the window opened last month.
            if (balanceDate.Day >= startpPeriod)
            {
                startDate = new DateTime(balanceDate.Year, balanceDate.Month, startpPeriod);
            }
            else
            {
                // January has no month - 1, so the window goes back to December of the previous
                // year.
                if (balanceDate.Month == 1)
                {
                    startDate = new DateTime(balanceDate.Year - 1, 12, startpPeriod);
                }
                else
                {
                    startDate = new DateTime(balanceDate.Year, balanceDate.Month - 1, startpPeriod);
                }

            }
            // The +1 counts both ends, so a balanceDate falling on the start day gives 1.
            daysCount = (int)(balanceDate.Date - startDate.Date).TotalDays + 1;
            // Convert.ToBoolean of a null string is false, so a missing key leaves the override
            // off.
            bool checkIngore = Convert.ToBoolean(DapperDataLayer.Query<string>(this.ConnectionString, "select ConfigValue from  ConfigParameter where ConfigKey ='VacIgnorePlacementVacationBalance'", null).FirstOrDefault());
            // When the setting is on, any positive count becomes a full 30 days, which makes the
            // annual and other branches add the whole next-month accrual.
            if (checkIngore && daysCount > 0)
                return  daysCount = 30;
            else return daysCount;

        }
        /// <summary>
        /// Translates the configured calculation period into the inputs of GetBalanceByVacationDue
        /// through its ref parameters. The options fall into five groups, and the variants of each
        /// group share one branch: last closing, request month, a configured end month, vacation
        /// start date and vacation end date. Only the start-date and end-date groups set days and
        /// balanceDate. An option that matches no case leaves every ref value unchanged.
        /// </summary>
        private void GetCalcVacationMonthYear(DateTime vacationDateFrom, string vacationDateFromHijri, DateTime vacationDateTo, string vacationDateToHijri, int vacBalanceCalcPeriod, ref int year, ref int month, ref int days, ref DateTime balanceDate, ref int currentMonth)
        {
            // Read for every option, but only the start-date and end-date groups use it.
            var displayVacationDepEndPeriod = Convert.ToBoolean(AppBranchProperties.GetConfigParameter("Wf_DisplayVacationsBalanceDependsOnStartEndPeriod").ConfigValue);
            switch ((VacationBalanceCalcPeriod)vacBalanceCalcPeriod)
            {
                // currentMonth becomes the month after the last closing of the request year (1 to
                // 12, or 0 on error). days stays 0, so the stored balance of that month is
                // returned without proration.
                case VacationBalanceCalcPeriod.EndOfLastYear:
                case VacationBalanceCalcPeriod.EndOfLastYearEndOfHolidayYear:
                case VacationBalanceCalcPeriod.EndOfLastYearEndOfAnnualYear:
                case VacationBalanceCalcPeriod.EndOfLastYearEndOfOtherYear:
                case VacationBalanceCalcPeriod.EndOfLastYearEndOfDayOffYear:
                    //retrieve Last closing month
                    currentMonth = GetClosingMonth(year);
                    break;


                // The stored balance at the end of the request month is used as is, with no
                // proration.
                case VacationBalanceCalcPeriod.EndOfRequestMonth:
                case VacationBalanceCalcPeriod.EndRequestMonthHolidayYear:
                case VacationBalanceCalcPeriod.EndOfRequestMonthAnnualyear:
                case VacationBalanceCalcPeriod.EndOfRequestMonthOtherYear:
                    currentMonth = month;
                    break;


                // currentMonth is taken from the WFMonthOfEndYear setting, or 0 when no row is
                // returned, which selects the opening balance.
                case VacationBalanceCalcPeriod.EndofPreviousMonth:
                case VacationBalanceCalcPeriod.EndOfPreviousMonthHolidayYear:
                case VacationBalanceCalcPeriod.EndOfPreviousMonthAnnualyear:
                case VacationBalanceCalcPeriod.EndOfPreviousMonthOtherYear:
                    var endMonthOfYear = Convert.ToInt32(DapperDataLayer.Query<int>(this.ConnectionString, "select ConfigValue from  ConfigParameter where ConfigKey ='WFMonthOfEndYear'", null).FirstOrDefault());
                    currentMonth = endMonthOfYear;
                    break;

                // Counts up to the day before the vacation starts: the stored balance through the
                // previous month plus the earlier days of the start month. Example: a start date
                // of 15 June gives currentMonth 5 and days 14. A start on the 1st gives days 0 and
                // no proration, and a start in month 1 gives currentMonth 0, the opening balance.
                case VacationBalanceCalcPeriod.FromRequestDateForwards:
                case VacationBalanceCalcPeriod.FromRequestDateForwardsHolidayYear:
                case VacationBalanceCalcPeriod.FromRequestDateForwardsAnnualyear:
                case VacationBalanceCalcPeriod.FromRequestDateForwardsOtherYear:
                    // year and month are replaced by those of vacationDateFrom, so the VacationDue
                    // row read later belongs to the start date's year, not the request year.
                    CommonFunctions.GetYearMonthFromDate(AppBranchProperties.IsHijri, vacationDateFrom, vacationDateFromHijri, out year, out month);
                    currentMonth = month - 1;
                    days = vacationDateFrom.Day - 1;
                    balanceDate = vacationDateFrom;
                    // The default(DateTime) check skips an unset date. With the flag set, days
                    // becomes the count from the period start day instead of from the 1st of the
                    // month.
                    if (displayVacationDepEndPeriod && balanceDate != default(DateTime))
                        days = this.GetDayesCountDependsOnStartPeriod(balanceDate);

                    break;
                // Counts through the vacation end date inclusive. Example: an end date of 20 June
                // gives currentMonth 5 and days 20, so five stored months plus 20 days of June.
                case VacationBalanceCalcPeriod.UntilVacationEndDate:
                case VacationBalanceCalcPeriod.UntilVacationEndDateHolidayYear:
                case VacationBalanceCalcPeriod.UntilVacationEndDateAnnualyear:
                case VacationBalanceCalcPeriod.UntilVacationEndDateOtherYear:
                    CommonFunctions.GetYearMonthFromDate(AppBranchProperties.IsHijri, vacationDateTo, vacationDateToHijri, out year, out month);
                    currentMonth = month - 1;//Balance already contains periodical action
                    days = vacationDateTo.Day;
                    balanceDate = vacationDateTo;
                    // Same override as the start-date group: with the flag set, days counts from
                    // the period start day through the end date.
                    if (displayVacationDepEndPeriod && balanceDate != default(DateTime))
                        days = this.GetDayesCountDependsOnStartPeriod(balanceDate);

                    break;

                // An option that matches no case leaves currentMonth, days and balanceDate as the
                // caller set them.
                default:
                    break;
            }


        }

        /// <summary>
        /// Runs the stored procedure Emp_GetDayOffAndHoliday for one employee and a date range, and
        /// returns its first integer result. It returns 0 when the procedure yields no rows,
        /// because FirstOrDefault on int gives 0, so the nullable result is never null here.
        /// </summary>
        public int? GetDayOffandHolidayCount(DateTime startDate, DateTime endDate, int employeeCode)
        {

            // Dates go as text in year, month, day order. In a custom format string, "/" becomes
            // the current culture's date separator, and the year and month come from the current
            // culture's calendar.
            var StartDate = startDate.ToString("yyyy/MM/dd");
            var EndDate = endDate.ToString("yyyy/MM/dd");
            // The @ names in the EXEC text must match the dictionary keys below, and the employee
            // code is sent as a string.
            var query = "exec  Emp_GetDayOffAndHoliday @StartDate = @StartDate,@EndDate = @EndDate,@employeeCode = @employeeCode";
            var parameters = new Dictionary<string, object>
            {
                { "StartDate", StartDate },
                { "EndDate", EndDate },
                { "employeeCode", employeeCode.ToString() }
            };

            var AffectedDayCount = DapperDataLayer.Query<int>(this.ConnectionString, query.ToString(), parameters).FirstOrDefault();
            return AffectedDayCount;
        }
    }
}
