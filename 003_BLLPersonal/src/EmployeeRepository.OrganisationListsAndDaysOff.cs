/*
 * Builds the employee lists and day-off and holiday checks that the rest of the personal module
 * reads, using Entity Framework through _dbContext for employee filtering and Dapper on separate
 * SqlConnection instances for raw SQL against attendance, schedule and holiday tables. Most
 * employee queries share one location rule: when _isLocationMandatory is true the employee's
 * LocationCode must equal the requested location, otherwise any employee with a non-null location
 * passes. The employee methods project into EmployeeModel, often with a "code - name" label in
 * both the Name and Arabic_Name fields. The day-off methods share the Saturday-first numbering
 * produced by GetDayNo, which CheckDayOffByTimeSchedule compares with the DayoffNumber1 and
 * DayoffNumber2 schedule columns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity.Validation;
using System.Data.SqlClient;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using Dapper;
using DAL.Personal;
using BLL.Base;
using DALTATOArchitectureBase.ExtensionMethods;
using Models.Personal;
using DAL.Common;
using Models.Base;

namespace BLL.Personal {
    /// <summary>
    /// The employee repository class
    /// </summary>
    public partial class EmployeeRepository : BaseRepository, IRepository<EmployeeModel, int> {

        /// <summary>
        /// Gets the employees list.
        /// </summary>
        /// <param name="locationCode">The location code.</param>
        /// <param name="locationCodeList">The location code list.</param>
        /// <param name="divisionCodeList">The division code list.</param>
        /// <param name="departmentCodeList">The department code list.</param>
        /// <param name="sectionCodeList">The section code list.</param>
        /// <param name="positionCodeList">The position code list.</param>
        /// <param name="levelCodeList">The level code list.</param>
        /// <returns></returns>
        public List<EmployeeModel> GetEmployeesList(byte locationCode, List<byte?> locationCodeList,
            List<string> divisionCodeList,
                                                     List<string> departmentCodeList, List<string> sectionCodeList, List<string> positionCodeList,
                                                     List<byte?> levelCodeList, string country) {

            // Active HR status codes are fetched first with Dapper into an in-memory list, so the
            // Contains call below becomes an IN list inside the Entity Framework query.
            List<int> statusList;

            using (IDbConnection db = new SqlConnection(_dbContext.Database.Connection.ConnectionString)) {
                statusList = db.Query<int>("SELECT HRStatusCode from HRStatus where HRActive=1").ToList();
            }

            // When country is "EG" the status list is ignored and only rows with Active equal to 1
            // pass; any other country keeps employees whose HRStatusCode is in the active list.
            // Each code-list filter is given to WhereIf along with a check that its list is
            // non-null and non-empty. All the filters are combined with AND, so an employee must
            // pass every one.
            var employeesList = _dbContext.Employees.Where(p => (country == "EG" ? p.Active == 1 : statusList.Contains(p.HRStatusCode.Value)))
                                                    .Where(p => _isLocationMandatory ? p.LocationCode == locationCode : (p.LocationCode != null))
                                                    .WhereIf(sectionCodeList != null && sectionCodeList.Count != 0, p => sectionCodeList.Contains(p.SectionCode))
                                                    .WhereIf(locationCodeList != null && locationCodeList.Count != 0, p => locationCodeList.Contains(p.LocationCode))
                                                    .WhereIf(divisionCodeList != null && divisionCodeList.Count != 0, p => divisionCodeList.Contains(p.DivisionCode))
                                                    .WhereIf(departmentCodeList != null && departmentCodeList.Count != 0, p => departmentCodeList.Contains(p.DepartmentCode))
                                                    .WhereIf(positionCodeList != null && positionCodeList.Count != 0, p => positionCodeList.Contains(p.PositionCode))
                                                    .WhereIf(levelCodeList != null && levelCodeList.Count != 0, p => levelCodeList.Contains(p.LevelCode))
                                                    .Select(s => new EmployeeModel {
                                                        EmployeeCode = s.EmployeeCode,
                                                        DepartmentCode = s.DepartmentCode,
                                                        SectionCode = s.SectionCode,
                                                        DivisionCode = s.DivisionCode,
                                                        Name = s.Name,
                                                        Arabic_Name = s.Arabic_Name,
                                                        GeneralTypeCode = s.GeneralTypeCode,
                                                    }).ToList();
            // Only the codes, names and GeneralTypeCode are filled; other EmployeeModel properties
            // keep their defaults.
            return employeesList;
        }

        /// <summary>
        /// Gets the employees by divisionCode.
        /// </summary>
        /// <param name="locationCode">The location code.</param>
        /// <param name="divisionCode">The division code.</param>
        /// <returns></returns>
        public List<EmployeeModel> GetEmployeesByDivisionCode(byte locationCode, string divisionCode) {
            // The first Where always requires the given location, whatever _isLocationMandatory
            // says, so this method never returns employees from other locations. A null or empty
            // divisionCode disables the division test and returns everyone at that location.
            // Labels join code and name, so code 15 with name X becomes "15 - X".
            var employeesList =
                _dbContext.Employees.Where(p => p.LocationCode == locationCode)
                         .Where(p => _isLocationMandatory ? p.LocationCode == locationCode : (p.LocationCode != null))
                         .Where(p => string.IsNullOrEmpty(divisionCode) || (p.DivisionCode == divisionCode))
                         .Select(s => new EmployeeModel {
                             EmployeeCode = s.EmployeeCode,
                             EmployeeGuide = s.EmployeeGuide,
                             Name = s.EmployeeCode + " - " + s.Name,
                             Arabic_Name = s.EmployeeCode + " - " + s.Arabic_Name,
                         }).ToList();

            return employeesList;
        }

        /// <summary>
        /// Gets the employees by DepartmentCode.
        /// </summary>
        /// <param name="locationCode">The location code.</param>
        /// <param name="departmentCode">The DepartmentCode code.</param>
        /// <returns></returns>
        public List<EmployeeModel> GetEmployeesByDepartmentCode(byte locationCode, string departmentCode) {
            // Same shape as GetEmployeesByDivisionCode but tested on DepartmentCode; an empty
            // departmentCode returns every employee at the location.
            var employeesList =
                _dbContext.Employees.Where(p => p.LocationCode == locationCode)
                         .Where(p => _isLocationMandatory ? p.LocationCode == locationCode : (p.LocationCode != null))
                         .Where(p => string.IsNullOrEmpty(departmentCode) || (p.DepartmentCode == departmentCode))
                         .Select(s => new EmployeeModel {
                             EmployeeCode = s.EmployeeCode,
                             EmployeeGuide = s.EmployeeGuide,
                             Name = s.EmployeeCode + " - " + s.Name,
                             Arabic_Name = s.EmployeeCode + " - " + s.Arabic_Name,
                         }).ToList();

            return employeesList;
        }

        public List<Models.Personal.EmployeeModel> GetEmployeesByDepartments(Models.Personal.EmployeeSearch employeeSearch) {
            // Unlike the code-list methods, the department, employee and location inputs here are
            // collections on employeeSearch that are used directly, so each must be non-null; an
            // employee has to be in all three to be returned. When the location is not mandatory,
            // the employee's LocationCode must be one of SrchUserLocations.
            var employeesList =
               _dbContext.Employees
                         .Where(p => _isLocationMandatory ? p.LocationCode == employeeSearch.LocationCode : employeeSearch.SrchUserLocations.Contains(p.LocationCode.Value))
                         .Where(p => employeeSearch.DepartmentCode.Contains(p.DepartmentCode))
                         .Where(p => employeeSearch.UserEmployees.Contains(p.EmployeeCode))
                         .Select(s => new Models.Personal.EmployeeModel {
                             EmployeeCode = s.EmployeeCode,
                             Name = s.EmployeeCode + " - " + s.Name,
                             Arabic_Name = s.EmployeeCode + " - " + s.Arabic_Name,
                         }).ToList();

            return employeesList;
        }

        /// <summary>
        /// Gets the employees by SectionCode.
        /// </summary>
        /// <param name="locationCode">The location code.</param>
        /// <param name="sectionCode">The SectionCode code.</param>
        /// <returns></returns>
        public List<EmployeeModel> GetEmployeesBySection(byte locationCode, string sectionCode) {
            // Location is checked only through _isLocationMandatory here, so when it is false
            // locationCode is not used and employees from every non-null location can appear.
            var employeesList =
                _dbContext.Employees
                         .Where(p => _isLocationMandatory ? p.LocationCode == locationCode : (p.LocationCode != null))
                         .Where(p => string.IsNullOrEmpty(sectionCode) || (p.SectionCode == sectionCode))
                         .Select(s => new EmployeeModel {
                             EmployeeCode = s.EmployeeCode,
                             EmployeeGuide = s.EmployeeGuide,
                             Name = s.EmployeeCode + " - " + s.Name,
                             Arabic_Name = s.EmployeeCode + " - " + s.Arabic_Name,
                         }).ToList();

            return employeesList;
        }

        /// <summary>
        /// Gets the employees by divisionCode Code.
        /// </summary>
        /// <param name="locationCode">The location code.</param>
        /// <param name="divitionCode">The division code.</param>
        /// <returns></returns>
        public List<int> GetEmployeesByDivitionCodeCode(byte locationCode, string divitionCode) {
            // Returns only employee codes, not models, using the same location and optional
            // division filters as GetEmployeesBySection.
            var employeesList =
                _dbContext.Employees
                         .Where(p => _isLocationMandatory ? p.LocationCode == locationCode : (p.LocationCode != null))
                         .Where(p => string.IsNullOrEmpty(divitionCode) || (p.DivisionCode == divitionCode))
                         .Select(s => s.EmployeeCode).ToList();

            return employeesList;
        }

        /// <summary>
        /// Gets the employees by SectionCode And filter.
        /// </summary>
        /// <param name="locationCode">The location code.</param>
        /// <param name="sectionCode">The SectionCode code.</param>
        /// <param name="userCode">The logged user code.</param>
        /// <param name="filter">The filter.</param>
        /// <returns></returns>
        public List<EmployeeModel> GetEmployeesBySectionAndFilter(byte locationCode, string sectionCode, int userCode, string filter = "") {
            // Loads the codes of employees linked to the security user; a user with no links gives
            // an empty list, and the Contains below then matches nobody.
            var secUserEmployees = dbContext.SecurityUserEmployees.Where(p => p.SecurityUserCode == userCode).Select(p => p.EmployeeCode).ToList();

            // The filter text is matched as a substring of the "code - name" label: the Arabic
            // label is lowered before comparing, while the other label is compared as built
            // against the lowered filter. An empty filter keeps every employee that passes the
            // other tests.
            var employeesList =
                _dbContext.Employees
                                .Where(p => secUserEmployees.Contains(p.EmployeeCode))
                         .Where(p => _isLocationMandatory ? p.LocationCode == locationCode : (p.LocationCode != null))
                         .Where(p => string.IsNullOrEmpty(sectionCode) || (p.SectionCode == sectionCode))
                         .Where(p => string.IsNullOrEmpty(filter) || ((p.EmployeeCode + " - " + p.Arabic_Name).ToLower().Contains(filter.ToLower())) ||
                                     ((p.EmployeeCode + " - " + p.Name).Contains(filter.ToLower())))
                         .Select(s => new EmployeeModel {
                             EmployeeCode = s.EmployeeCode,
                             Name = s.EmployeeCode + " - " + s.Name,
                             Arabic_Name = s.EmployeeCode + " - " + s.Arabic_Name,
                         }).ToList();

            return employeesList;
        }

        /// <summary>
        /// Applies the quick search.
        /// </summary>
        /// <param name="search">The search.</param>
        /// <param name="query">The query.</param>
        /// <returns></returns>
        private IQueryable<EmployeeModel> ApplayQuickSearch(EmployeeSearch search, IQueryable<EmployeeModel> query) {
            // The filter is only added to the IQueryable; nothing runs until the caller
            // enumerates, and a row matches when either the Arabic or the other name contains
            // SrchQuickSearch.
            query = query.Where(p => p.Arabic_Name.Contains(search.SrchQuickSearch) || p.Name.Contains(search.SrchQuickSearch));
            return query;
        }

        /// <summary>
        /// Gets the employee and section employees.
        /// </summary>
        /// <param name="employeeSearch">The employee search.</param>
        /// <param name="textKind">Kind of the text.</param>
        /// <returns></returns>
        public List<EmployeeModel> GetEmployeeAndSectionEmployees(EmployeeSearch employeeSearch, DropDownTextKinds textKind) {
            // An employee is kept if its section is in employeeSearch.SectionCode, or if it is the
            // single employee EmpCode. The location rule applies only to that second branch, and
            // under mandatory location a null LocationCode on the search allows any location.
            var query = _dbContext.Employees.
                Where(p => (employeeSearch.SectionCode.Contains(p.SectionCode) ||
                            (p.EmployeeCode == employeeSearch.EmpCode && (_isLocationMandatory
                                                          ? employeeSearch.LocationCode == null ||
                                                            p.LocationCode == employeeSearch.LocationCode : p.LocationCode != null))));

            // Code_Arabic asks for "code - name" labels; every other text kind returns the bare
            // names.
            if (textKind == DropDownTextKinds.Code_Arabic) {
                return query.Select(s => new EmployeeModel {
                    EmployeeCode = s.EmployeeCode,
                    Name = s.EmployeeCode + " - " + s.Name,
                    Arabic_Name = s.EmployeeCode + " - " + s.Arabic_Name
                }).Distinct().ToList();
            }
            // Distinct removes the duplicate row that appears when EmpCode also belongs to one of
            // the listed sections.
            return query.Select(s => new EmployeeModel {
                EmployeeCode = s.EmployeeCode,
                Name = s.Name,
                Arabic_Name = s.Arabic_Name
            }).Distinct().ToList();
        }

        /// <summary>
        /// Gets the day number by the name of the day.
        /// </summary>
        /// <param name="dayName">Name of the day.</param>
        /// <returns></returns>
        private int GetDayNo(string dayName) {
            // An input that matches no case leaves dayNo at 0, which no day-off column compared in
            // this file is expected to hold.
            int dayNo = 0;
            // Numbering starts at Saturday: Saturday is 1 and Friday is 7. Each English name
            // shares its case with an Arabic-script label, so both spellings map to the same
            // number.
            switch (dayName) {
                case "Saturday":
                case "السبت":
                    dayNo = 1;
                    break;
                case "Sunday":
                case "الأحَد":
                    dayNo = 2;
                    break;
                case "Monday":
                case "الإثنين":
                    dayNo = 3;
                    break;
                case "Tuesday":
                case "الثلاثاء":
                    dayNo = 4;
                    break;
                case "Wednesday":
                case "الأربعاء":
                    dayNo = 5;
                    break;
                case "Thursday":
                case "الخميس":
                    dayNo = 6;
                    break;
                case "Friday":
                case "الجمعة":
                    dayNo = 7;
                    break;

            }
            // For example, a DayOfWeek of Tuesday turns into the string "Tuesday" and returns 4.
            return dayNo;
        }

        /// <summary>
        /// Checks the day off attendance.
        /// </summary>
        /// <param name="employeeCode">The employee code.</param>
        /// <param name="attendanceDate">The attendance date.</param>
        /// <param name="startPeriod">The start period.</param>
        /// <returns></returns>
        public bool CheckDayOffAttendance(int employeeCode, DateTime attendanceDate, int startPeriod) {
            // GetTableDate turns the attendance date and startPeriod into the date whose year and
            // month pick the monthly attendance table.
            var attendanceDateTable = GetTableDate(attendanceDate, startPeriod);
            // The month is padded to two digits, so a table date in month 3 gives a name ending in
            // the year followed by "03".
            var tableMonth = "TimeAttend" + attendanceDateTable.Year + attendanceDateTable.Month.ToString("00");
            try {
                string vacationTypeOff;
                string attendanceType;

                // This connection comes from CommonFunctions.GetConnectionStringByConfig rather
                // than from _dbContext, so the monthly tables are read from whatever database that
                // setting names.
                using (IDbConnection db = new SqlConnection(CommonFunctions.GetConnectionStringByConfig())) {
                    var query = new StringBuilder();

                    query.AppendLine(" SELECT Department FROM dbo." + tableMonth + " as timeAtt " +
                                          " where timeAtt.EmployeeCode=@EmployeeCode and Date = @AttendanceDate");
                    // Reads the attendance type code stored in the Department column for the
                    // employee on the date part of attendanceDate; no row yields null.
                    attendanceType = db.Query<string>(query.ToString(), new { EmployeeCode = employeeCode, AttendanceDate = attendanceDate.Date }).FirstOrDefault();

                    var type = new StringBuilder();
                    type.AppendLine(" select Abbreviation from VacationType where VacationCode=2");
                    // Fetches the abbreviation of the vacation type whose VacationCode is 2, which
                    // is the day-off marker this method compares against.
                    vacationTypeOff = db.Query<string>(type.ToString()).FirstOrDefault();
                }

                // Plain string equality decides the result, and if neither query finds a row both
                // values are null and compare equal, so the method returns true.
                if (attendanceType == vacationTypeOff) {
                    return true;
                }

            } catch (Exception) {
                // Any exception, such as a missing monthly table or a failed connection, is
                // reported as not a day off rather than passed to the caller.
                return false;
            }
            return false;
        }

        /// <summary>
        /// Checks the day off by time schedule.
        /// </summary>
        /// <param name="employeeCode">The employee code.</param>
        /// <param name="overtimedate">The overtimedate.</param>
        /// <returns></returns>
        public bool CheckDayOffByTimeSchedule(int employeeCode, DateTime overtimedate) {
            try {
                var dayOfWeek = overtimedate.DayOfWeek;
                // DayOfWeek.ToString gives the English enum name whatever the culture, so only the
                // English cases of GetDayNo are reached from here.
                var dayno = GetDayNo(dayOfWeek.ToString());
                // If the employee has no EmployeesExtends row, FirstOrDefault returns null and
                // reading TimeScheduleTypeCode throws; the catch below turns that into false.
                var timeScheduleTypeCode = _dbContext.EmployeesExtends.FirstOrDefault(w => w.EmployeeExtendCode == employeeCode).TimeScheduleTypeCode;

                using (IDbConnection db = new SqlConnection(_dbContext.Database.Connection.ConnectionString)) {
                    // Selects the schedule row only when the day number matches either of its two
                    // day-off columns. The value read back is DayoffNumber1, so a match counts
                    // only when that column is not null.
                    var timeScheduleType = db.Query<int?>("select DayoffNumber1 from TimeScheduleTypes where TimeScheduleTypeCode=@code and(DayoffNumber2=@dayoff or DayoffNumber1=@dayoff)", new { code = timeScheduleTypeCode, dayoff = dayno }).FirstOrDefault();

                    if (timeScheduleType != null) {
                        return true;
                    }
                }

            } catch (Exception) {
                // Every failure, whether from the lookup or from the database, makes the method
                // report the date as a working day.
                return false;
            }
            return false;
        }

        /// <summary>
        /// Gets all day off.
        /// </summary>
        /// <returns></returns>
        public List<TimeScheduleTypesModel> GetAllDayOff() {
            using (IDbConnection db = new SqlConnection(_dbContext.Database.Connection.ConnectionString)) {
                // Returns every schedule type with its two day-off numbers, mapped by column name
                // onto TimeScheduleTypesModel; an empty table gives an empty list.
                List<TimeScheduleTypesModel> timeScheduleTypeList = db.Query<TimeScheduleTypesModel>(
                                                       "select TimeScheduleTypeCode,DayoffNumber1,DayoffNumber2 from TimeScheduleTypes ").ToList();
                return timeScheduleTypeList;
            }
        }

        /// <summary>
        /// Checks the holiday.
        /// </summary>
        /// <param name="overtimedate">The overtimedate.</param>
        /// <returns></returns>
        public bool CheckHoliday(DateTime overtimedate) {

            // The lookup compares DayDate with the date part of overtimedate, so the time of day
            // never affects the result.
            using (IDbConnection db = new SqlConnection(_dbContext.Database.Connection.ConnectionString)) {
                var holidayName = db.Query<string>("select Name from HolidaysMap where DayDate=@date ", new { date = overtimedate.Date }).FirstOrDefault();
                // A holiday row with a null or empty Name counts as no holiday, because the check
                // is made on the name and not on whether a row exists.
                if (!string.IsNullOrEmpty(holidayName)) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Gets the holidays.
        /// </summary>
        /// <returns></returns>
        public List<DateTime> GetHolidays() {
            // Uses the ConnectionString member instead of the _dbContext connection string, and
            // returns every holiday date with no filtering or ordering.
            using (IDbConnection db = new SqlConnection(ConnectionString)) {

                var holidayDates = db.Query<DateTime>("select DayDate from HolidaysMap").ToList();

                return holidayDates;
            }
        }

        /// <summary>
        /// Gets the holidays for vacation.
        /// </summary>
        /// <param name="fromDate">From date.</param>
        /// <param name="toDate">To date.</param>
        /// <returns>the holidays between the from date and to date</returns>
        public List<DateTime> GetHolidaysForVacation(DateTime fromDate, DateTime toDate) {
            // Both bounds are sent as yyyy-MM-dd text, dropping the time, so a toDate in the
            // middle of a day still includes a holiday on that same date.
            string fromDateString = fromDate.ToString("yyyy-MM-dd");
            string toDateString = toDate.ToString("yyyy-MM-dd");

            using (IDbConnection db = new SqlConnection(ConnectionString)) {

                // Both comparisons are inclusive, so holidays falling on fromDate or toDate are
                // returned.
                var holidayDates = db.Query<DateTime>("select DayDate from HolidaysMap where DayDate>=@fromDate and  DayDate<=@toDate", new { fromDate = fromDateString, toDate = toDateString }).ToList();
                return holidayDates;
            }
        }

        /// <summary>
        /// Gets the dayoff for employee.
        /// </summary>
        /// <param name="employeeId">The employee identifier.</param>
        /// <returns>The dayoff numbers for the employee</returns>
        public System.Collections.Generic.List<int> GetDayoffForEmp(int employeeId) {
            System.Collections.Generic.List<int> dayOffs = new System.Collections.Generic.List<int>();
            using (IDbConnection db = new SqlConnection(_dbContext.Database.Connection.ConnectionString)) {
                // The inner select picks the employee's schedule type code with top(1), so a
                // single value drives the outer match even when several extend rows exist.
                string query = @"select DayoffNumber1, DayoffNumber2 from TimeScheduleTypes where"
                       + " TimeScheduleTypeCode=((select top(1) TimeScheduleTypeCode from EmployeesExtend where  EmployeeExtendCode =@employeeId))";
                Models.Personal.TimeScheduleTypesModel timeSchudel = db.Query<Models.Personal.TimeScheduleTypesModel>(query, new { employeeId }).FirstOrDefault();

                // No matching schedule gives an empty list rather than null.
                if (timeSchudel != null) {
                    // Only positive numbers are added, so a zero or negative column means no
                    // second day off; a schedule with days 7 and 0 yields just [7].
                    if (timeSchudel.DayoffNumber1 > 0)
                        dayOffs.Add(timeSchudel.DayoffNumber1);
                    if (timeSchudel.DayoffNumber2 > 0)
                        dayOffs.Add(timeSchudel.DayoffNumber2);
                }
            }
            return dayOffs;
        }

        /// <summary>
        /// Gets the employee basic salary.
        /// </summary>
        /// <param name="empCode">The emp code.</param>
        /// <returns></returns>
        public double GetEmployeeBasicSalary(int empCode) {
            // Calls the database salary-detail function for the employee and keeps only each
            // item's BandCode and Amount.
            List<SalaryItemModel> empItemList = (from e in _dbContext.Emp_GetEmployeeSalaryDetails(empCode)
                                                 select new SalaryItemModel {
                                                     BandCode = e.BandCode,
                                                     ItemValue = e.Amount,
                                                 }).ToList();


            // Takes the first item with BandCode 1; when there is none, or its value is null,
            // GetValueOrDefault returns 0.
            return empItemList.Where(p => p.BandCode == 1).Select(p => p.ItemValue).FirstOrDefault().GetValueOrDefault();
        }

        /// <summary>
        /// Gets the employees by hierarchy.
        /// </summary>
        /// <param name="empSearch">The emp search.</param>
        /// <returns></returns>
        public List<EmployeeModel> GetEmployeesByHierarchy(EmployeeSearch empSearch) {
            // Starts from the employees visible to the user and applies the location rule, where a
            // null LocationCode on the search allows any location under mandatory location.
            var query =
          _dbContext.Employees.Where(p => empSearch.UserEmployees.Contains(p.EmployeeCode))
                     .Where(p => _isLocationMandatory ? empSearch.LocationCode == null || p.LocationCode == empSearch.LocationCode : (p.LocationCode != null));


            // Filters are tried in order: a section code wins on its own, otherwise a department
            // code is used, and only then the division. The section branch does not check the
            // SectionCode list, while the department and division branches also require the
            // employee's section to be in it.
            if (!string.IsNullOrEmpty(empSearch.SrchSectionCode))
                return query.Where(p => p.SectionCode == empSearch.SrchSectionCode).Select(s => new EmployeeModel {
                    EmployeeCode = s.EmployeeCode,
                    Name = s.Name,
                    Arabic_Name = s.Arabic_Name
                }).ToList();
            else
                if (!string.IsNullOrEmpty(empSearch.SrchDepartmentCode))
                return query.Where(p => p.DepartmentCode == empSearch.SrchDepartmentCode)
                         .Where(p => empSearch.SectionCode.Contains(p.SectionCode)).Select(s => new EmployeeModel {
                             EmployeeCode = s.EmployeeCode,
                             Name = s.Name,
                             Arabic_Name = s.Arabic_Name
                         }).ToList();

            // Reached when neither section nor department code is set, so SrchDivisionCode is
            // compared as given, even when it is null or empty.
            return query.Where(p => p.DivisionCode == empSearch.SrchDivisionCode)
                        .Where(p => empSearch.SectionCode.Contains(p.SectionCode)).Select(s => new EmployeeModel {
                            EmployeeCode = s.EmployeeCode,
                            Name = s.Name,
                            Arabic_Name = s.Arabic_Name
                        }).ToList();
        }

        /// <summary>
        /// Gets the user id by employee code.
        /// </summary>
        /// <param name="employeeCode">The employee code.</param>
        /// <returns></returns>
        public int? GetUserIdByEmployeeCode(int employeeCode) {
            // FirstOrDefault on an int yields 0 when no security user has this employee code, and
            // that 0 is returned as a non-null int?.
            int query = _dbContext.SecurityUsers.Where(p => p.EmployeeCode == employeeCode).Select(a => a.SecurityUserCode).FirstOrDefault();

            return query;
        }
    }
}
