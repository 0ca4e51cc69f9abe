/*
 * Reads an employee's pay results and daily attendance from SQL Server and shapes them into pay
 * slip lines, net pay, overtime and attendance summaries. Raw SQL goes through Dapper on a new
 * connection per call, while currencies, employees and config parameters come from the entity
 * context. The per-day readers choose a monthly TimeAttend table through GetTableDate. The list
 * readers add a where clause to the base select returned by GetEmpTimeAttend.
 * EmployeeAttendanceInfo totals the hours, hands them to GetEmployeeAttandanceProfile and formats
 * them with GetTimeFromMinuts, and every query reader except GetEmpSalaryDetails turns a failure
 * into 0 or an empty result.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using BLL.Base;
using DAL.Common;
using Models.Personal;
using DALTATOArchitectureBase.ExtensionMethods;
using Dapper;
using Models.Attendance;
using Models.WorkFlow;

namespace BLL.Personal

{
    public partial class EmployeeRepository : BaseRepository, IRepository<EmployeeModel, int>
    {

        #region Get Employee Salary Details By employeeCode

        /// <summary>
        /// Builds the pay slip lines for one employee. Every band from Basis starts as a line, the
        /// employee's result rows are added into the band named by their CollectIn, and only
        /// non-zero bands whose IsEffect equals isEffect are returned. A failure is passed on to
        /// the caller, so no partly summed slip is returned.
        /// </summary>
        public List<SalaryItemDetailModel> GetEmpSalaryDetails(int employeeCode, string tabelName, byte calculateNo,
        bool isEffect, bool roundSalaryDetailsToInteger)
        {
            // The result starts with one line per Basis band at zero. If the table name does not
            // resolve, values stays empty, every BandValue stays 0 and the final filter returns an
            // empty list.
            var result = new List<SalaryItemDetailModel>();
            List<PaySlipResultModel> values = new List<PaySlipResultModel>();
            try
            {
                using (IDbConnection db = new SqlConnection(CommonFunctions.GetConnectionStringByConfig()))
                {
                    // Step one : Get Basis Start
                    var sb = new StringBuilder();


                    // The CASE turns SystemEffect into text that fills IsEffect, which the final
                    // filter compares with the isEffect argument.
                    sb.AppendLine("SELECT BandCode,Arabic_Name as BandNameAr,Name as BandNameEn,SystemEffect,");
                    sb.AppendLine("CASE WHEN SystemEffect = 1 THEN 'True' ELSE 'False' END AS IsEffect");
                    sb.AppendLine("FROM Basis");
                    result = db.Query<SalaryItemDetailModel>(sb.ToString(), null, buffered: true).ToList();
                    // Step one : Get Basis End

                    // Step Two :Get Employee In Selected Date Start
                    var quotedTableName = db.Query<string>(
                        "SELECT QUOTENAME(OBJECT_SCHEMA_NAME(OBJECT_ID(@TableName))) + '.' + QUOTENAME(OBJECT_NAME(OBJECT_ID(@TableName)))",
                        new { TableName = tabelName }, buffered: true).FirstOrDefault();

                    // QUOTENAME(OBJECT_ID(...)) gives NULL for a name that is not an existing
                    // object, so FirstOrDefault yields null and the result query is skipped. Only
                    // a resolved, bracketed, schema-qualified name is put into the FROM clause.
                    if (quotedTableName != null)
                    {
                        var builder = new StringBuilder();

                        // The inner join keeps only rows whose BandCode exists in Basis.
                        // CollectIn, not BandCode, picks the slip line that receives each row's
                        // value.
                        builder.AppendLine(" SELECT  EmployeeCode ,LineValue ,Basis.[BandCode] ,[LE_Share]  ,[CurrencyCode] ,[Hide],[CollectIn],[CollectInEx]");
                        builder.AppendLine("FROM " + quotedTableName + " as result inner join [dbo].[Basis] on Basis.BandCode=result.BandCode");
                        builder.AppendLine("where [EmployeeCode]=@EmployeeCode");
                        // A calculateNo of 0 reads rows from every calculation number; any other
                        // value restricts the rows to that run.
                        if (calculateNo != 0)
                        {
                            builder.AppendLine("and CalculateNumber = @CalculateNumber");

                        }
                        values = db.Query<PaySlipResultModel>(builder.ToString(), new { EmployeeCode = employeeCode, CalculateNumber = calculateNo }, buffered: true).ToList();
                    }
                    // Step Two :Get Employee Result In Selected Date End


                }

                // Hidden rows never reach a slip line. Each visible row adds into every result
                // line whose BandCode equals its CollectIn, and a CollectIn with no matching band
                // is dropped silently.
                foreach (var item in values.Where(a => a.Hide == false))
                {

                    // Looked up once per row, so a line's CurrencyName ends up as the currency of
                    // the last row collected into it, or null when the code is not in Currencies.
                    var currencyName = _dbContext.Currencies.Where(a => a.CurrencyCode == item.CurrencyCode).Select(p => p.Name).FirstOrDefault();
                    // Rows with CurrencyCode 0 always add LineValue, and LineValue must be
                    // non-null here. Example: two rows into band 10 with LineValue 100 and 250.5
                    // and LE_Share 100 and null give BandValue 350.5 and BandLocalValue 100.
                    if (item.CurrencyCode == 0)
                    {
                        foreach (var subItem in result.Where(a => a.BandCode == item.CollectIn))
                        {
                            subItem.BandValue += item.LineValue.Value;
                            subItem.BandLocalValue = subItem.BandLocalValue + (item.LE_Share != null ? item.LE_Share.Value : 0);
                            subItem.CurrencyName = currencyName;
                            if (roundSalaryDetailsToInteger)
                            {
                                // Rounding is applied to the running total after each row, using
                                // Math.Round's default to-even rule, so a total of 350.5 becomes
                                // 350 and 351.5 becomes 352.
                                subItem.BandValue = Math.Round(subItem.BandValue, 0);
                                subItem.BandLocalValue = Math.Round(subItem.BandLocalValue, 0);
                            }
                        }
                    }
                    else
                    {

                        // For a non-zero currency, both LineValue and LE_Share are added only when
                        // LE_Share is present. A row with a null LE_Share leaves the line
                        // unchanged.
                        foreach (var subItem in result.Where(a => a.BandCode == item.CollectIn))
                        {

                            subItem.BandValue = subItem.BandValue + (item.LE_Share != null ? item.LineValue.Value : 0);
                            subItem.BandLocalValue = subItem.BandLocalValue + (item.LE_Share != null ? item.LE_Share.Value : 0);

                            if (roundSalaryDetailsToInteger)
                            {
                                subItem.BandValue = Math.Round(subItem.BandValue, 0);
                                subItem.BandLocalValue = Math.Round(subItem.BandLocalValue, 0);
                            }

                            subItem.CurrencyName = currencyName;
                        }


                    }
                }

            }
            catch (System.Exception)
            {
                throw;
            }

            // A line is returned only when its BandValue is non-zero, even if its BandLocalValue
            // is not, and its IsEffect matches the argument.
            var newRes = result.Where(a => a.BandValue != 0 && a.IsEffect == isEffect).ToList();
            return newRes;
        }
        #endregion Get Employee Salary Details
        /// <summary>
        /// A calculation number above 1 reads the column Net plus that number from
        /// ResultNetExtension, so 3 reads Net3. A value of 0 or 1 reads Net from the table
        /// ResultNet followed by the year. No row gives 0 through FirstOrDefault, and any failure,
        /// such as a missing table or column, also returns 0.
        /// </summary>
        public double GetEmployeeResultNet(int employeeCode, int year, int month,byte calclateNo)
        {
            double result = 0.0;
            try
            {
                if (calclateNo > 1)
                {
                    result = _dbContext.Database.SqlQuery<double>("SELECT Net" + calclateNo.ToString()  +" from dbo.ResultNetExtension where EmployeeCode=@p0 and PYear=@p1 and Period=@p2 ",employeeCode ,year , month).FirstOrDefault();

                }
                else
                {
                    result = _dbContext.Database.SqlQuery<double>("SELECT Net from dbo.ResultNet" + year.ToString() + " where EmployeeCode=@p0 and PYear=@p1 and Period=@p2 ",employeeCode ,year , month).FirstOrDefault();
                }
                
            }
            catch (System.Exception)
            {
                result = 0;
            }

            return result;
        }
        /// <summary>
        /// Reads one day's OverMinutes for one employee. The month table is TimeAttend, then the
        /// year, then the two-digit month of GetTableDate's result, so month 3 gives a name ending
        /// in 03.
        /// </summary>
        public double GetEmployeeOverMinutes(int employeeCode, DateTime attendanceDate , 
             int startPeriod) {
            var tableDate = this.GetTableDate(attendanceDate, startPeriod);
            var tableName = "TimeAttend" + tableDate.Year.ToString() + tableDate.Month.ToString("00");
            double result;
            try
            {
                using (IDbConnection db = new SqlConnection(CommonFunctions.GetConnectionStringByConfig()))
            {
                var builder = new StringBuilder();
                builder.AppendLine(" SELECT isnull(OverMinutes,0) FROM dbo." + tableName + " as timeAtt  where timeAtt.EmployeeCode=@EmployeeCode and Date = @AttendanceDate");
                string overMinutes = db.Query<string>(builder.ToString(), new { EmployeeCode = employeeCode, AttendanceDate = attendanceDate.Date }, buffered: true).FirstOrDefault();

                result = Convert.ToDouble(overMinutes);
            }
            }
            catch (Exception)
            {

                result = 0;
            }

            return result;
        }

        /// <summary>
        /// Moves the attendance date into the next month's table when the pay period starts on a
        /// day other than 1 and the date is on or after that day. With startPeriod 21, the 25th
        /// maps to the next month and the 20th stays in its own month. Only Year and Month are used
        /// by callers, so AddMonths clamping a day such as the 31st does no harm.
        /// </summary>
        private DateTime GetTableDate(DateTime attendanceDate, int startPeriod)
        {
            DateTime tableDate;
            var day = startPeriod;

            tableDate = attendanceDate;
            if (tableDate.Day >= day && day!=1)
                tableDate = tableDate.AddMonths(1);
            else
                tableDate = tableDate.AddMonths(0);
            return tableDate;
        }

        /// <summary>
        /// Reads one day's row together with its shift from ShiftsTypes. Because of the inner join,
        /// a row whose ShiftCode has no ShiftsTypes entry gives no result.
        /// </summary>
        public EmployeeOverTimeAttandace GetEmployeeOverTimeMinutes(int employeeCode, DateTime attendanceDate , 
            int startPeriod)
        {
            var tableDate = this.GetTableDate(attendanceDate, startPeriod);
            var tableName = "TimeAttend" + tableDate.Year.ToString() + tableDate.Month.ToString("00");
            // This method alone passes the date as a yyyy-MM-dd string; the other per-day readers
            // pass attendanceDate.Date.
            var simpleDate = attendanceDate.ToString("yyyy-MM-dd");
            var result = new EmployeeOverTimeAttandace();
            try
            {
                using (IDbConnection db = new SqlConnection(CommonFunctions.GetConnectionStringByConfig()))
                {
                    var builder = new StringBuilder();
                    builder.AppendLine(" SELECT isnull(OverMinutes,0) as OverMinutes,ShiftsTypes.IgnoreMinutesBeforeTimeIn,ShiftsTypes.ShiftTimeFrom ,ShiftsTypes.ShiftTimeTo as ShiftTimeTo, AcTimeIn,AcTimeOut , timeAtt.ShiftCode as ShiftCode ,  ShiftsTypes.ShiftTimeTypeCode,isnull(WorkMinutes,0) as WorkMinutes ,ShiftsTypes.WorkingHours as ShiftWorkingHours FROM  dbo." + tableName + " as timeAtt " +
                                            " inner join ShiftsTypes on ShiftsTypes.ShiftCode=timeAtt.ShiftCode" +

                        " where timeAtt.EmployeeCode=@EmployeeCode and timeAtt.Date =@AttendanceDate");
                    var overMinute = db.Query<TimeAttendanceModel>(builder.ToString(), new { EmployeeCode = employeeCode, AttendanceDate = simpleDate }, buffered: true).FirstOrDefault();
                    if (overMinute != null)
                    {
                        result.AcTimeIn = overMinute.AcTimeIn;
                        result.ShiftTimeFrom = overMinute.ShiftTimeFrom;
                        // The overtime window runs from the scheduled end of the shift to the
                        // actual check-out time.
                        result.overTimeFrom = overMinute.ShiftTimeTo;
                        result.overTimeTo = overMinute.AcTimeOut;
                        result.ShiftCode = overMinute.ShiftCode;
                        result.overMinutes = Convert.ToDouble(overMinute.OverMinutes);
                        result.WorkMinutes = Convert.ToDouble(overMinute.WorkMinutes);
                        result.ShiftTimeTypeCode = overMinute.ShiftTimeTypeCode;
                        result.ShiftWorkingHours = overMinute.ShiftWorkingHours;
                        // ShiftTimeTypeCode 2 is the only value that marks the shift as flexible.
                        result.ShifFlexible =  overMinute.ShiftTimeTypeCode == 2 ;
                        result.IgnoreMinutesBeforeTimeIn =overMinute.IgnoreMinutesBeforeTimeIn ; 
                    }
                }
            }
            catch (Exception)
            {


            }

            // When no row matches or the query fails, a default object is returned, so callers
            // cannot tell a missing day from a failure.
            return result;
        }

        /// <summary>
        /// Reads one day's worked minutes and actual check-in and check-out times from the same
        /// month table chosen by GetTableDate. isnull in the select turns a NULL WorkMinutes into
        /// 0.
        /// </summary>
        public EmployeeWorkMinuteDto GetEmployeeWorkMinutes(int employeeCode, DateTime attendanceDate , 
            int startPeriod)
        {
            var tableDate = GetTableDate(attendanceDate, startPeriod);
            var tableName = "TimeAttend" + tableDate.Year.ToString() + tableDate.Month.ToString("00");
            var result = new EmployeeWorkMinuteDto();

            try
            {
                using (IDbConnection db = new SqlConnection(CommonFunctions.GetConnectionStringByConfig()))

                {
                    var builder = new StringBuilder();
                    builder.AppendLine(" SELECT isnull(WorkMinutes,0) as WorkMinutes ,AcTimeIn,AcTimeOut" +
                                       " FROM dbo." + tableName + " as timeAtt " +
                                       "  where timeAtt.EmployeeCode=@EmployeeCode and timeAtt.Date = @AttendanceDate");
                    var workDate = db.Query<TimeAttendanceModel>(builder.ToString(),
                        new { EmployeeCode = employeeCode, AttendanceDate = attendanceDate.Date }, buffered: true).FirstOrDefault();

                    if (workDate != null)
                    {
                        result.WorkMinutes = Convert.ToDouble(workDate.WorkMinutes);
                        result.AcTimeIn = workDate.AcTimeIn;
                        result.AcTimeOut = workDate.AcTimeOut;

                    }
                }
            }
            catch (Exception)
            {
            }
            return result;
        }
        /// <summary>
        /// The list must not be empty, because element 0 supplies the employee code, and a null
        /// code becomes 0. Working days are counted from the earliest to the latest row date
        /// inclusive, so rows from the 1st to the 30th give 30 days before any deductions.
        /// </summary>
        public EmployeeAttandanceProfile GetEmployeeAttandanceProfile(List<TimeAttendanceModel> timeAttendance ,
                                                                   decimal totalWorkingHour , double workHoures)
        {
            var employeeCode = timeAttendance[0].EmployeeCode??0;
            var attandaceProfile = new EmployeeAttandanceProfile();
            {
                var from = timeAttendance.Select(x => x.Date).Min();
                var to = timeAttendance.Select(x => x.Date).Max();

                // Single throws if either config key is missing or duplicated, and
                // Convert.ToBoolean expects True or False text.
                var holidayIncludedInWorkingDaysString = dbContext.ConfigParameters.Single(p => p.ConfigKey == "HolidayIncludedInWorkingDays").ConfigValue;
                var dayOffIncludedInWorkingDaysString = dbContext.ConfigParameters.Single(p => p.ConfigKey == "DayOffIncludedInWorkingDays").ConfigValue;
                bool holidayIncludedInWorkingDays = Convert.ToBoolean(holidayIncludedInWorkingDaysString);
                bool dayOffIncludedInWorkingDays = Convert.ToBoolean(dayOffIncludedInWorkingDaysString);
                int daysCount = (to.Date - from.Date).Days + 1;
                // When both flags are false, days off and holidays are subtracted; when only one
                // flag is true, the other kind is subtracted; when both are true, nothing is
                // subtracted. A null count subtracts 0.
                if (!holidayIncludedInWorkingDays && !dayOffIncludedInWorkingDays)
                {
                    var dayOffandHolidayDay = GetDayOffandHolidayCount(from, to , employeeCode);
                    daysCount -= dayOffandHolidayDay.GetValueOrDefault();

                }
                else if (holidayIncludedInWorkingDays && !dayOffIncludedInWorkingDays)
                {
                    var dayOffCount = GetEmpDayOffCount(from, to , employeeCode);
                    daysCount -= dayOffCount.GetValueOrDefault();

                }
                else if (dayOffIncludedInWorkingDays && !holidayIncludedInWorkingDays)
                {
                    var holidaysCount = GetEmpHolidayCount(from, to , employeeCode);
                    daysCount -= holidaysCount.GetValueOrDefault();
                }

                attandaceProfile.DaysCount = daysCount;
                // Required hours are days times daily hours, for example 22 × 8 = 176. With 150.5
                // hours worked this leaves 25.5 remaining, shown as 25:30.
                attandaceProfile.RequiredWorkingHours = Math.Round(daysCount * workHoures , 2);
                attandaceProfile.RemainingHours =Math.Round( attandaceProfile.RequiredWorkingHours - (double)totalWorkingHour,2);
                attandaceProfile.RemainingHoursTime = GetTimeFromMinuts(attandaceProfile.RemainingHours);
                if (totalWorkingHour > 0 && attandaceProfile.RequiredWorkingHours >0 )
                    attandaceProfile.PercentageWorking =Math.Ceiling(attandaceProfile.PercentageWorking); 
                // The percentage is worked hours over required hours × 100, rounded to two places:
                // 150.5 / 176 gives 85.51. Zero required hours makes the double division return
                // Infinity, or NaN when nothing was worked.
                attandaceProfile.PercentageWorking = Math.Round((double)totalWorkingHour / attandaceProfile.RequiredWorkingHours * 100, 2);


            }
            return attandaceProfile;

        }
        /// <summary>
        /// Reads its input as hours with a fraction. The whole part becomes the hours, and the
        /// fraction × 60, floored, becomes the minutes, each padded to two digits. For example,
        /// 25.5 gives 25:30, -1.25 gives -01:15 and 7.999 gives 07:59.
        /// </summary>
        private string GetTimeFromMinuts(double minutes)
        {
            string minSign = minutes < 0 ? "-" : "";
            var hours = Math.Floor(Math.Abs(minutes)); var balanceMinutes = Math.Floor(Math.Abs(minutes) * 60 % 60);
            return minSign + (hours < 10 ? "0" : "") + hours.ToString() + ":" + (balanceMinutes < 10 ? "0" : "") + balanceMinutes.ToString();

        }
        /// <summary>
        /// The list must not be empty, because element 0 gives the employee code. Daily hours come
        /// from the employee's AttendWorkingHours, or from the WFDailyWorkingHours config value
        /// when that is 0 or null.
        /// </summary>
        public EmployeeAttandanceProfile EmployeeAttendanceInfo(List<TimeAttendanceModel> result , List<VacationTypeModel> vacTypesList , 
            List<TimePermissionsTypeModel> timePermissionsTypeList)
        {
            var empCode = result[0].EmployeeCode; 
            var dailyWorkingHours = _dbContext.Employees.FirstOrDefault(x => x.EmployeeCode == empCode).AttendWorkingHours.GetValueOrDefault();
            if (dailyWorkingHours == 0)
                dailyWorkingHours = Convert.ToDouble(dbContext.ConfigParameters.FirstOrDefault(x => x.ConfigKey == "WFDailyWorkingHours").ConfigValue);
            // Each row is credited with a full day's hours only when its vacation type has
            // IncludeWorkingHour set; otherwise it gets 0.
            result.ForEach(p => p.WFDailyWorkingHours = vacTypesList.FirstOrDefault(x => x.VacationCode == p.DVacationCode.GetValueOrDefault())?.IncludeWorkingHour == true ? (decimal)dailyWorkingHours : decimal.Zero);
            int permLateComeTotalMinutes = 0;
            result.ForEach(x => {
                // Late-arrival permission minutes count only for permission types with
                // IncludeWorkingHour set. Early-leave minutes follow the same rule in the next
                // loop.
                permLateComeTotalMinutes += (timePermissionsTypeList.FirstOrDefault(b => b.TimePermissionCode == x.LateComeTimePermissionCode)?.IncludeWorkingHour == true)? x.PermLateComeTotalMinutes.GetValueOrDefault() : 0;  
            });
            int permEarlyLeaveTotalMinutes = 0;
            result.ForEach(x => {
                permEarlyLeaveTotalMinutes += (timePermissionsTypeList.FirstOrDefault(b => b.TimePermissionCode == x.EarlyLeaveTimePermissionCode)?.IncludeWorkingHour == true) ? x.PermEarlyLeaveTotalMinutes.GetValueOrDefault() : 0;  
            });
            // Minutes become hours rounded to two places, so 95 minutes gives 1.58.
            var PermLateComehours = Convert.ToDecimal(Math.Round((decimal)permLateComeTotalMinutes / 60, 2));
            var PermEarlyLeavehours = Convert.ToDecimal(Math.Round((decimal)permEarlyLeaveTotalMinutes / 60, 2));
            var sum = result.Select(p => p.dWorkingHour).Sum();
            // Example: 140 worked hours, plus two credited vacation days at 8 hours, plus 1.58
            // permission hours gives 157.58. GetTimeFromMinuts later shows this as 157:34.
            var workingHourTotal =sum + result.Select(p => p.WFDailyWorkingHours).Sum() + PermLateComehours + PermEarlyLeavehours;
            var attandaceProfile = GetEmployeeAttandanceProfile(result , workingHourTotal , dailyWorkingHours);
            attandaceProfile.Total = workingHourTotal;
            attandaceProfile.TotalTime = GetTimeFromMinuts((double)attandaceProfile.Total);
            
            // Late-arrival and short-hour totals are also passed to GetTimeFromMinuts, so they are
            // formatted as hours with a fraction.
            attandaceProfile.ComeLateHSum = result.Select(p => p.ComeLateH).Sum();
            attandaceProfile.ShortHSum = result.Select(p => p.ShortH).Sum();
            attandaceProfile.ComeLateHSumString = GetTimeFromMinuts((double)attandaceProfile.ComeLateHSum);
            attandaceProfile.ShortHSumString = GetTimeFromMinuts((double)attandaceProfile.ShortHSum);
            return attandaceProfile;

        }

        /// <summary>
        /// Reads the whole month's rows for one employee from TimeAttend, then the year, then the
        /// two-digit month, using the base select from GetEmpTimeAttend. A failure, including a
        /// month table that does not exist, returns an empty list.
        /// </summary>
        public List<TimeAttendanceModel> GetEmployeeAttendance(int employeeCode, int year, int month)
        {
            string tabelName = "TimeAttend" + year.ToString() + month.ToString("00");

            try
            {
                using (IDbConnection db = new SqlConnection(CommonFunctions.GetConnectionStringByConfig()))
                {
                    var builder = GetEmpTimeAttend(tabelName);
                    // langCode is supplied alongside the employee filter.
                    builder.AppendLine("where timeAtt.EmployeeCode=@EmployeeCode");
                   
                    return db.Query<TimeAttendanceModel>(builder.ToString(), new { langCode = (int)LanguageId, EmployeeCode = employeeCode }, buffered: true).ToList();
                }
            }
            catch (Exception)
            {
                return new List<TimeAttendanceModel>();
            }
        }

        /// <summary>
        /// Reads raw check-in and check-out records whose MyDate falls between beginDate and
        /// endDate, with both ends included. A failure returns an empty list.
        /// </summary>
        public List<TimeCheckInOutPureDataModel> GetEmployeeAttendancePureData(int employeeCode, DateTime beginDate, DateTime endDate)
        {
            try
            {
                using (IDbConnection db = new SqlConnection(CommonFunctions.GetConnectionStringByConfig()))
                {
                    var builder = new StringBuilder();
                    builder.AppendLine("SELECT * ");
                    builder.AppendLine(" FROM dbo.TimeCheckInOutPureData");
                    builder.AppendLine("where EmployeeCode=@EmployeeCode");
                    builder.AppendLine(" and MyDate >=@beginDate and MyDate <=@endDate");
                    return db.Query<TimeCheckInOutPureDataModel>(builder.ToString(), new { LanguageId = (int)LanguageId, EmployeeCode = employeeCode ,endDate, beginDate}, buffered: true).ToList();
                }
            }
            catch (Exception)
            {
                return new List<TimeCheckInOutPureDataModel>();
            }
        }

        /// <summary>
        /// The employee-code query runs before the try block, so its failures reach the caller. The
        /// codes it gets are used only in the branches where sections is non-null.
        /// </summary>
        public List<TimeAttendanceModel> GetEmployeeAttendanceBySectionAndDate(int year, int month,
            List<string> dateList, List<string> sections)
        {
            var tabelName = "TimeAttend" + year.ToString() + month.ToString("00");
            var empCode = dbContext.Employees.WhereIf(sections != null, p => sections.Contains(p.SectionCode))
               .Select(p => p.EmployeeCode).ToList();

            try
            {
                using (IDbConnection db = new SqlConnection(CommonFunctions.GetConnectionStringByConfig()))
                {
                    var builder = GetEmpTimeAttend(tabelName);
                    if (sections != null && dateList == null)
                    {

                        var empCodes = string.Join(",", empCode);

                        // The codes are integers joined with commas. An empty section list gives
                        // in(), which fails in SQL Server and is caught, returning an empty list.
                        builder.AppendLine("where timeAtt.EmployeeCode in(" + empCodes + ") ");

                    }

                    else if (dateList != null && sections == null)
                    {
                        // Dapper expands the @Dates list parameter into one SQL parameter per
                        // element.
                        builder.AppendLine("where timeAtt.Date in @Dates ");
                    }

                    else if (dateList != null && sections != null)
                    {
                        var empCodes = string.Join(",", empCode);

                        builder.AppendLine("where timeAtt.Date in @Dates and timeAtt.EmployeeCode in(" + empCodes + ")");
                    }
                    else
                        return new List<TimeAttendanceModel>();


                    return db.Query<TimeAttendanceModel>(builder.ToString(), new { langCode = (int)LanguageId, Dates = dateList }, buffered: true).ToList();
                }
            }
            catch (Exception)
            {
                return new List<TimeAttendanceModel>();
            }
        }

        /// <summary>
        /// The codes are joined into the IN list, so 5, 12 and 40 give In (5,12,40). An empty list
        /// gives In (), which fails and is caught, returning an empty list.
        /// </summary>
        public List<TimeAttendanceModel> GetEmployeesAttendanceStatistics(List<int> employeesCodes, int year, int month)
        {
            var tabelName = "TimeAttend" + year.ToString() + month.ToString("00");

            var strEmpCodes = string.Join(",", employeesCodes);

            try
            {
                using (IDbConnection db = new SqlConnection(CommonFunctions.GetConnectionStringByConfig()))
                {
                    var builder = GetEmpTimeAttend(tabelName);
                     builder.AppendLine("where timeAtt.EmployeeCode In (" + strEmpCodes + ")");
                  
                    return db.Query<TimeAttendanceModel>(builder.ToString(), new { langCode = (int)LanguageId }, buffered: true).ToList();
                }
            }
            catch (Exception)
            {
                return new List<TimeAttendanceModel>();
            }
        }

    }
}
