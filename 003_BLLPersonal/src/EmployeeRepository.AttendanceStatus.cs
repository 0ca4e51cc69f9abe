/*
 * Reads attendance, shift, leave and employee data for an employee from SQL Server and shapes it
 * for status flags and calendar views. The attendance methods first call GetTableDate with the
 * attendance date and startPeriod, then use the returned year and month to build a per-month table
 * name such as TimeAttend plus four-digit year plus two-digit month. Queries run through Dapper on
 * fresh SqlConnections or through the Entity Framework context, and the @langCode parameter or
 * LanguageId chooses Arabic or English names. Most methods catch every exception and return an
 * empty or partial result, so callers cannot tell a failure from missing data.
 */
#region Imports
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity.Core;
using System.Data.Entity.Core.Objects;
using System.Data.SqlClient;
using System.Drawing;
using System.Linq;
using System.Text;
using Dapper;
using BLL.Base;
using DAL.Personal;
using DALTATOWeb.Helper;
using Models.Attendance;
using DAL.Common;
using Models.Base;
using Models.Personal;
using DAL.Base45;

#endregion

namespace BLL.Personal
{
    public partial class EmployeeRepository : BaseRepository, IRepository<EmployeeModel, int>, IDisposable
    {
        private static StringBuilder GetEmpTimeAttend(string tableName)
        {
            var selectCm = new StringBuilder();
            // The late-arrival and early-leave permissions come from the same TimePermissions and
            // TimePermissionsTypes tables. They are joined twice under different aliases so each
            // side keeps its own names and TotalMinutes.
            selectCm.AppendLine("SELECT timeAtt.EmployeeCode,Date, AcTimeIn, AcTimeOut, ComeLateMinutes, LeaveEarlyMinutes, ShortMinutes, TimeIn2, TimeOut2," +
                "VacationType.VacationCode, VacationType.Arabic_Name, VacationType.Name, DateHijri, TimePermissionsTypesLateCome.Arabic_Name as PermLateComeNameAr, " +
                "TimePermissionsTypesLateCome.Name as PermLateComeNameEn, TimePermissionLateCome.TotalMinutes PermLateComeTotalMinutes," +
                " TimePermissionsTypesEarlyLeave.Arabic_Name as PermEarlyLeaveNameAr, TimePermissionsTypesEarlyLeave.Name as PermEarlyLeaveNameEn, " +
                "TimePermissionEarlyLeave.TotalMinutes PermEarlyLeaveTotalMinutes, OverMinutes,VacationType.MYColor,");
            // Days whose vacation code is 3 show the holiday name from HolidaysMap;
            // otherwise the vacation type's name is used, in Arabic when @langCode is 1.
            selectCm.AppendLine("case when timeAtt.DVacationCode=3 and HolidaysMap.Arabic_Name is not null then case when @langCode = 1 then HolidaysMap.Arabic_Name else HolidaysMap.Name end ");
            // Closes both CASE expressions. With @langCode 1, a vacation-code-3 day that has a
            // holiday row shows HolidaysMap.Arabic_Name, and any other day shows
            // VacationType.Arabic_Name.
            selectCm.AppendLine("else   case when   @langCode = 1 then VacationType.Arabic_Name else VacationType.Name end end as VacationTypeName");
            selectCm.AppendLine(",TimePermissionEarlyLeave.TimePermissionCode as EarlyLeaveTimePermissionCode");
            selectCm.AppendLine(",TimePermissionLateCome.TimePermissionCode as LateComeTimePermissionCode,");
            selectCm.AppendLine("timeAtt.DVacationCode");
            // The table name is concatenated into the SQL text, so it must be a valid table name
            // in the dbo schema.
            selectCm.AppendLine(" FROM dbo." + tableName);
            // Every join is a LEFT JOIN, so attendance rows with no vacation, permission or
            // holiday still come back, with NULLs in those columns.
            selectCm.AppendLine(" as timeAtt left join VacationType on timeAtt.DVacationCode=dbo.VacationType.VacationCode");
            selectCm.AppendLine(" left join dbo.TimePermissions TimePermissionLateCome on TimePermissionLateCome.MySerial=timeAtt.TimePermissionsMySerialIn left join dbo.TimePermissionsTypes TimePermissionsTypesLateCome on TimePermissionsTypesLateCome.TimePermissionCode=TimePermissionLateCome.TimePermissionCode");
            selectCm.AppendLine(" left join dbo.TimePermissions TimePermissionEarlyLeave on TimePermissionEarlyLeave.MySerial=timeAtt.TimePermissionsMySerialOut   left join dbo.TimePermissionsTypes TimePermissionsTypesEarlyLeave on TimePermissionsTypesEarlyLeave.TimePermissionCode=TimePermissionEarlyLeave.TimePermissionCode");
            // HolidaysMap is matched on the exact value of Date, so at most the holiday rows
            // sharing that date attach to an attendance row.
            selectCm.AppendLine(" left join HolidaysMap on HolidaysMap.DayDate=timeAtt.Date");
            return selectCm;
        }

        /// <summary>
        /// Flags problem days, but only on rows with DVacationCode 0 or null, so vacation days
        /// never get flags. Each flag is set to 1 and never cleared here. The list is then returned
        /// as a new list sorted by Date.
        /// </summary>
        public List<TimeAttendanceModel> EmployeeAttendanceStatus(List<TimeAttendanceModel> result)
        {
            // FingerprintStatus is 1 when any of these holds: a missing check-in, a missing
            // check-out, late time other than "00:00", or short time other than "00:00". The next
            // lines set the matching per-field flag for each condition on its own.
            result.Where(x => (x.DVacationCode == 0 || x.DVacationCode == null)).Where(x => x.AcTimeIn == "" || x.AcTimeOut == "" || x.ComeLateHStr != "00:00" || x.ShortHStr != "00:00").ToList().ForEach(x => x.FingerprintStatus = 1);
            result.Where(x => (x.DVacationCode == 0 || x.DVacationCode == null)).Where(x => x.AcTimeIn == "").ToList().ForEach(x =>
            {
                x.AcTimeInStatus = 1;
            });
            result.Where(x => (x.DVacationCode == 0 || x.DVacationCode == null)).Where(x => x.AcTimeOut == "").ToList().ForEach(x => x.AcTimeOutStatus = 1);
            // ComeLateHStr and ShortHStr are compared as text, so only the exact string "00:00"
            // counts as no lateness or shortage.
            result.Where(x => (x.DVacationCode == 0 || x.DVacationCode == null)).Where(x => x.ComeLateHStr != "00:00").ToList().ForEach(x => x.ComeLateHStrStatus = 1);
            result.Where(x => (x.DVacationCode == 0 || x.DVacationCode == null)).Where(x => x.ShortHStr != "00:00").ToList().ForEach(x => x.ShortHStrStatus = 1);

            // OrderBy is stable, so rows with the same Date keep their incoming order.
            return result.OrderBy(x => x.Date).ToList();

        }
        /// <summary>
        /// Get Employee Shift Type name by Attendance Date
        /// </summary>
        /// <param name="employeeCode"></param>
        /// <param name="attendanceDate"></param>
        public string GetEmployeeShiftType(int employeeCode, DateTime attendanceDate,int startPeriod)
        {
            // GetTableDate maps the attendance date and startPeriod to the month whose table holds
            // the record. For example, a result in month 3 yields a name ending in 03.
            var UseTimeEntryTable = GetTableDate(attendanceDate, startPeriod);
            var TimingTableName = "TimeAttend" + UseTimeEntryTable.Year.ToString() + UseTimeEntryTable.Month.ToString("00");

            string shiftType = "";

            try
            {

                using (IDbConnection con = new SqlConnection(ConnectionString))
                {
                    var strQuery = new StringBuilder();
                   
                    // Returns the shift name in Arabic when langCode is 1, otherwise in English.
                    // The inner join means a row whose ShiftCode has no ShiftsTypes match yields
                    // nothing.
                    strQuery.AppendLine(" select case when @langCode = 1 then Shift.Arabic_Name else Shift.Name end  as ShiftType   FROM dbo." + TimingTableName + " as src ");
                    strQuery.AppendLine("inner join ShiftsTypes as Shift on src.ShiftCode=Shift.ShiftCode ");
                    strQuery.AppendLine("where EmployeeCode = @EmployeeCode");
                    strQuery.AppendLine("and Date = @AttendanceDate");

                    // Only the first matching row is used. No row, or a NULL name, falls back to
                    // an empty string below.
                    var result = con.Query<string>(strQuery.ToString(), new
                    {
                        langCode = (int)LanguageId,
                        EmployeeCode = employeeCode,
                        AttendanceDate = attendanceDate.Date

                    })
                       .FirstOrDefault();

                    // Any exception in the block above is swallowed, so a missing table or a
                    // connection error also ends in an empty string.
                    shiftType = result ?? string.Empty;
                }
            }
            catch (Exception)
            {
            }
            return shiftType;
        }
        /// <summary>
        /// this Funvtion Get Employee Atendacence By Date
        /// </summary>
        /// <param name="sectionCode"></param>
        /// <param name="employeeCode"></param>
        /// <param name="attendanceDate"></param>
        /// <returns></returns>
        public List<TimeAttendanceModel> GetEmployeeAttendanceByDate(string sectionCode, int? employeeCode, DateTime attendanceDate,int startPeriod)
        {
            // The monthly table is picked from GetTableDate, but the WHERE clause below filters on
            // the full attendanceDate value as passed in.
            var tableDate = GetTableDate(attendanceDate, startPeriod);
            string TimeEntryTable = "TimeAttend" + tableDate.Year.ToString() + tableDate.Month.ToString("00");

            try
            {

                   // SqlQuery binds attendanceDate, sectionCode and employeeCode positionally to
                   // @p0, @p1 and @p2. A row qualifies when its employee is in that one section or
                   // has that code. A null employeeCode makes "in (NULL)" match nothing, so only
                   // the section test applies.
                   var time = _dbContext.Database.SqlQuery<TimeAttendanceModel>($@"SELECT Employees.EmployeeCode as EmployeeCode,Employees.Name as EmployeeName,Employees.Arabic_Name as EmployeeArabic_Name,Date,AcTimeIn,AcTimeOut,ComeLateMinutes,LeaveEarlyMinutes,ShortMinutes,TimeIn2,TimeOut2,VacationType.Arabic_Name,VacationType.Name,DateHijri,TimePermissionsTypes.Arabic_Name as PermNameAr,TimePermissionsTypes.Name as PermNameEn,TotalMinutes FROM dbo.{TimeEntryTable}"+
                    $@" as time left join VacationType on time.VacationCode=dbo.VacationType.VacationCode"
                    +$@" left join dbo.WF_PermissionRequest on dbo.WF_PermissionRequest.PermissionsDate=time.Date and dbo.WF_PermissionRequest.EmployeeId=time.EmployeeCode and dbo.WF_PermissionRequest.HRApproval=1"
                    +$@" left join dbo.TimePermissionsTypes on dbo.TimePermissionsTypes.TimePermissionsSystemTypeCode=dbo.WF_PermissionRequest.TimePermissionCode"
                    +$@" left join dbo.Employees on dbo.Employees.EmployeeCode=time.EmployeeCode where time.Date=@p0 and (Employees.SectionCode in (@p1) or Employees.EmployeeCode in (@p2))", attendanceDate, sectionCode, employeeCode);
                // Only HR-approved permission requests on the same date join in. An employee with
                // several such requests that day appears once per request.
                return time.ToList();
            }
            catch (Exception)
            {
                // Any query or mapping failure returns an empty list rather than throwing.
                return new List<TimeAttendanceModel>();
            }
        }
        /// <summary>
        /// Get Employee HR Action Required VacationsForSchedule
        /// </summary>
        /// <returns></returns>
        public List<LeaveTransactionModel> GetEmployeeVacationLeaveTransaction(int employeeCode, int? year, int? vacationCode, bool forScheduel)
        {
            // Single throws when the WorkBySeason key is missing or duplicated. This call sits
            // outside the try, so that error reaches the caller.
            var workBySeasonOb = dbContext.ConfigParameters.Single(p => p.ConfigKey == "WorkBySeason");
            bool workBySeason = Convert.ToBoolean(workBySeasonOb.ConfigValue);
            DateTime beginDate = DateTime.Now;
            DateTime endDate = DateTime.Now;
            List<int> vactionsCode = new List<int>();
            List<LeaveTransactionModel> leaveTransactions = new List<LeaveTransactionModel>();
            // When no vacation code is given, the filter uses every VacationType flagged
            // DisplayInMovementVacations=1, read from the branch connection. Otherwise it uses
            // just the given code.
            if (vacationCode == null)
            {
                using (IDbConnection con = new SqlConnection(AppBranchProperties.BranchAppConnection))
                {
                    var strQuery = new StringBuilder();
                    strQuery.AppendLine("SELECT  VacationCode from VacationType ");
                    strQuery.AppendLine("Where  DisplayInMovementVacations=1 ");
                    vactionsCode = con.Query<int>(strQuery.ToString()).ToList();
                }
            }
            else
            {
                vactionsCode.Add(vacationCode.GetValueOrDefault());
            }
            try
            {
               
                using (IDbConnection con = new SqlConnection(BLL.Base.CommonFunctions.GetConnectionStringByConfig()))
                {
                   var strQuery = new StringBuilder();
                   strQuery.AppendLine("SELECT  *,");
                   strQuery.AppendLine("(select Name from VacationType where VacationCode=LeaveTransaction.VacationCode) as VacationNameEN,");
                   strQuery.AppendLine("(select Arabic_Name from VacationType where VacationCode=LeaveTransaction.VacationCode) as VacationNameAR,");
                   strQuery.AppendLine("(select MYColor from VacationType where VacationCode=LeaveTransaction.VacationCode) as MYColor");
                   strQuery.AppendLine(" FROM [dbo].[LeaveTransaction]");
                   strQuery.AppendLine(" where EmployeeCode=@EmployeeCode");
                   // In season mode the year runs from the configured month and day to the same
                   // point the next year. For example, year Y with month 7 and day 1 keeps
                   // FromDate from Y-07-01 inclusive up to (Y+1)-07-01 exclusive. With a year
                   // outside season mode, the calendar year of FromDate is used instead. A null
                   // year applies no date filter.
                   if (workBySeason && year != null)
                   {
                      // These two config reads also use Single and run only in season mode. A
                      // missing key throws and is caught below, returning the still-empty list.
                      var MonthEffectEndOfYearc = Convert.ToInt32(dbContext.ConfigParameters.Single(p => p.ConfigKey == "WFMonthOfEndYear").ConfigValue);
                      var dayEffectEndOfYearc = Convert.ToInt32(dbContext.ConfigParameters.Single(p => p.ConfigKey == "WFStartPeriodTransaction").ConfigValue);
                      beginDate = new DateTime(year.GetValueOrDefault(), MonthEffectEndOfYearc, dayEffectEndOfYearc);
                      endDate = new DateTime(year.GetValueOrDefault()+1, MonthEffectEndOfYearc, dayEffectEndOfYearc);
                      strQuery.AppendLine(" and FromDate >=@beginDate and FromDate <@endDate");
                   }
                   else if(year != null)
                   {
                       strQuery.AppendLine(" and  YEAR(FromDate)=@year");  
                   }
                   // When the code list is empty, for instance no type is flagged for display, no
                   // vacation filter is added and all types are returned.
                   if(vactionsCode .Count >0)
                    {
                        string ids = string.Join(",", vactionsCode);
                        // The codes are joined into a comma-separated string and passed to
                        // dbo.f_split, so a list of 1, 4 and 7 becomes '1,4,7'.
                        strQuery.AppendLine(" and VacationCode IN (SELECT val FROM dbo.f_split('" + ids + "', ','))");
                    }

                  
                   // beginDate and endDate default to the current time. They only matter when the
                   // season branch added them to the query.
                   leaveTransactions = con.Query<LeaveTransactionModel>(strQuery.ToString(), new
                   {
                       EmployeeCode = employeeCode,
                       year= year,
                       vacationCode = vacationCode,
                       endDate=endDate,
                       beginDate=beginDate
                   }).ToList();

                }

                // For schedule use, each transaction becomes a calendar event. It gets a localized
                // title, FromDate as the start, ToDate or the default DateTime as the end, and a
                // hex colour.
                if (forScheduel)
                {
                    // The colour splits MYColor into bytes. The low byte becomes red, the next
                    // byte green and the third byte blue, printed as RRGGBB. For example, 255
                    // gives red 255 with green and blue 0, so the result is "#FF0000".
                    leaveTransactions = leaveTransactions.Select(p => new LeaveTransactionModel
                    {
                        Serial = p.Serial,
                        EmployeeCode = p.EmployeeCode,
                        VacationCode = p.VacationCode,
                        Title = LanguageId == Languages.AR ? p.VacationNameAR : p.VacationNameEN,
                        Start = p.FromDate,
                        End = p.ToDate.GetValueOrDefault(),
                        Description = p.Comment,
                        DaysCount = p.DaysCount,
                        MyColor = "#" + Color.FromArgb(0, (int)(p.MYColor - (int)(p.MYColor / 65536d) * 65536 - (int)((p.MYColor - (int)(p.MYColor / 65536d) * 65536) / 256d) * 256), (int)((p.MYColor - (int)(p.MYColor / 65536d) * 65536) / 256d), (int)(p.MYColor / 65536d)).R.ToString("X2") +
                               Color.FromArgb(0, (int)(p.MYColor - (int)(p.MYColor / 65536d) * 65536 - (int)((p.MYColor - (int)(p.MYColor / 65536d) * 65536) / 256d) * 256), (int)((p.MYColor - (int)(p.MYColor / 65536d) * 65536) / 256d), (int)(p.MYColor / 65536d)).G.ToString("X2") +
                              Color.FromArgb(0, (int)(p.MYColor - (int)(p.MYColor / 65536d) * 65536 - (int)((p.MYColor - (int)(p.MYColor / 65536d) * 65536) / 256d) * 256), (int)((p.MYColor - (int)(p.MYColor / 65536d) * 65536) / 256d), (int)(p.MYColor / 65536d)).B.ToString("X2")
                    }).ToList();
                }
                return leaveTransactions;
            }
            catch (Exception)
            {
                // If the projection throws, for example on a colour component above 255, the list
                // from the query is returned without the schedule projection.
                return leaveTransactions;
            }
        }
        /// <summary>
        /// GetEmployeeAttendanceForSchedule
        /// </summary>
        /// <param name="employeeCode"></param>
        /// <param name="attendanceDate"></param>
        /// <param name="startPeriod"></param>
        /// <returns></returns>
        public List<LeaveTransactionModel> GetEmployeeAttendanceForSchedule(int employeeCode, DateTime attendanceDate, int startPeriod)
        {
            
            // The monthly table is chosen from attendanceDate. After that, only the employee
            // filters the query, so every day in that table for the employee comes back.
            var UseTimeEntryTable = GetTableDate(attendanceDate, startPeriod);
            var TimingTableName = "TimeAttend" + UseTimeEntryTable.Year.ToString() + UseTimeEntryTable.Month.ToString("00");

            List<LeaveTransactionModel> attendances = new List<LeaveTransactionModel>();

            List<TimeAttendanceModel> timeattendance = new List<TimeAttendanceModel>();
            try
            {
                using (IDbConnection con = new SqlConnection(BLL.Base.CommonFunctions.GetConnectionStringByConfig()))
                {
                    var strQuery = new StringBuilder();
                    strQuery.AppendLine("Select");
                    strQuery.AppendLine("emp.EmployeeCode, emp.Name, emp.Arabic_Name,tim.Date as Date,");
                    // MYColor comes from the left-joined VacationType, so it is NULL on rows whose
                    // vacation code has no match.
                    strQuery.AppendLine("AcTimeIn, AcTimeOut,tim.VacationCode,MYColor,vac.Name as  VacationNameEN ,vac.Arabic_Name as VacationNameAR");
                    strQuery.AppendLine("FROM " + TimingTableName + " as tim");
                    strQuery.AppendLine("inner join Employees emp on emp.EmployeeCode=tim.EmployeeCode");
                    strQuery.AppendLine("left join VacationType as vac on vac.VacationCode=tim.VacationCode");
                    strQuery.AppendLine(" where emp.EmployeeCode=@EmployeeCode");

                    timeattendance = con.Query<TimeAttendanceModel>(strQuery.ToString(), new
                    {
                        EmployeeCode = employeeCode
                    }).ToList();
                }


                // Each attendance row becomes a one-day event with Start and End both set to its
                // Date. Code 0 shows the check-in and check-out times in a fixed blue. Any other
                // code, including null, shows the localized vacation name and a colour decoded
                // byte-wise as in the leave projection.
                attendances = timeattendance.Select(p => new LeaveTransactionModel
                {
                   EmployeeCode = p.EmployeeCode ?? 0,
                   VacationCode = p.VacationCode,
                   Start = p.Date,
                   End = p.Date,
                   Description =  p.VacationCode ==0 ? " From "+p.AcTimeIn + " To " +p.AcTimeOut :LanguageId == Languages.AR ? p.VacationNameAR : p.VacationNameEN,
                   DaysCount=1,
                   Title = p.VacationCode == 0 ? " From " + p.AcTimeIn + " To " + p.AcTimeOut : LanguageId == Languages.AR ? p.VacationNameAR : p.VacationNameEN,
                   MyColor=p.VacationCode == 0 ? "#348dc9":"#" + Color.FromArgb(0, (int)(p.MYColor - (int)(p.MYColor / 65536d) * 65536 - (int)((p.MYColor - (int)(p.MYColor / 65536d) * 65536) / 256d) * 256), (int)((p.MYColor - (int)(p.MYColor / 65536d) * 65536) / 256d), (int)(p.MYColor / 65536d)).R.ToString("X2") +
                              Color.FromArgb(0, (int)(p.MYColor - (int)(p.MYColor / 65536d) * 65536 - (int)((p.MYColor - (int)(p.MYColor / 65536d) * 65536) / 256d) * 256), (int)((p.MYColor - (int)(p.MYColor / 65536d) * 65536) / 256d), (int)(p.MYColor / 65536d)).G.ToString("X2") +
                             Color.FromArgb(0, (int)(p.MYColor - (int)(p.MYColor / 65536d) * 65536 - (int)((p.MYColor - (int)(p.MYColor / 65536d) * 65536) / 256d) * 256), (int)((p.MYColor - (int)(p.MYColor / 65536d) * 65536) / 256d), (int)(p.MYColor / 65536d)).B.ToString("X2")
                }).ToList();


            }
            catch (Exception)
            {
            }
            // On any exception the list stays empty, since the assignment above never completes.
            return attendances;
        }

        /// <summary>
        /// GetEmployeesBySectionList
        /// </summary>
        /// <param name="locationCode"></param>
        /// <param name="sectionCodes"></param>
            /// <returns></returns>
        public List<EmployeeModel> GetEmployeesBySectionList(byte locationCode, List<string> sectionCodes, string country)
        {
            // Active HR status codes are read through a separate Dapper connection that uses the
            // Entity Framework context's connection string. This method has no try block, so
            // errors reach the caller.
            List<int> statusList = new List<int>();
            using (IDbConnection con = new SqlConnection(_dbContext.Database.Connection.ConnectionString))
            {
                statusList = con.Query<int>("SELECT HRStatusCode from HRStatus where HRActive=1").ToList();
            }
            // For country "EG" the Active flag decides, and elsewhere the HR status must be one of
            // the active codes. When location is mandatory, employees must match locationCode;
            // otherwise any non-null location passes. The section must be in sectionCodes, and an
            // empty list returns no employees.
            var res = _dbContext.Employees.Where(p => country == "EG" ?p.Active == 1 : statusList.Contains(p.HRStatusCode.Value)).Where(p => _isLocationMandatory ? p.LocationCode == locationCode : p.LocationCode != null).Where(p => sectionCodes.Contains(p.SectionCode)).Select(s => new
            {
                s.EmployeeCode,
                s.DepartmentCode,
                s.SectionCode,
                s.DivisionCode,
                s.Name,
                s.Arabic_Name
            }).Select(s=>new EmployeeModel(){
                EmployeeCode=s.EmployeeCode,
                DepartmentCode=s.DepartmentCode,
                SectionCode=s.SectionCode,
                DivisionCode=s.DivisionCode,
                Name=s.Name,
                Arabic_Name=s.Arabic_Name
            }).ToList();
            // Only the six projected fields are filled in each EmployeeModel; every other property
            // keeps its default value.
            return res;
        }
    }
}
