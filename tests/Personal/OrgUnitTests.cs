/*
 * Checks EmployeeRepository's employee lists by location, division, department, section, position
 * and level, the lists of a user's employees, and the lookups for day-offs, holidays, attendance
 * and basic salary. Codes keeps only the seed codes 30000-30009, so other rows don't change the
 * expected arrays. Tests insert the rows they need with raw SQL before asserting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Models.Base;
using Models.Personal;
using Tests.Database;
using Xunit;

namespace Tests.Personal
{
    /// <summary>EmployeeRepository: employees by org unit, position and level; day-offs and holidays (codes 307xx).</summary>
    public class OrgUnitTests : PersonalDb
    {
        public OrgUnitTests(SqlServerFixture db) : base(db) { }

        static int[] Codes(IEnumerable<EmployeeModel> list) => list.Select(e => e.EmployeeCode).Where(c => c / 10 == 3000).OrderBy(c => c).ToArray();

        [Fact]
        public void ByUnitPositionAndLevel()
        {
            var repo = Employees();
            // Narrowed by division 30, section 3000, position 31 and level 31, only 30002 is left.
            // The second call filters by the location list and department 300 instead.
            Assert.Equal(new[] { 30002 }, Codes(repo.GetEmployeesList(30, null, new List<string> { "30" }, null, new List<string> { "3000" }, new List<string> { "31" }, new List<byte?> { 31 }, "SA")));
            Assert.Equal(new[] { 30001, 30002 }, Codes(repo.GetEmployeesList(30, new List<byte?> { 30 }, null, new List<string> { "300" }, null, null, null, "EG")));
            Assert.Equal(new[] { 30001, 30002, 30003 }, Codes(repo.GetEmployeesByDivisionCode(30, "30")));
            Assert.Equal(3, Codes(repo.GetEmployeesByDepartmentCode(30, "300")).Length);
            Assert.Equal(new[] { 30003 }, Codes(repo.GetEmployeesBySection(30, "3001")));
            Assert.Equal(new[] { 30001, 30002 }, Codes(repo.GetEmployeesBySectionList(30, new List<string> { "3000", "3001" }, "SA")));
            Assert.Equal(new[] { 30001, 30002, 30003 }, repo.GetEmployeesByDivitionCodeCode(30, "30").Where(c => c / 10 == 3000).OrderBy(c => c));
            // UserEmployees is {30002, 30003}, and the department query returns exactly these two.
            var search = new EmployeeSearch { LocationCode = 30, DepartmentCode = new List<string> { "300" }, UserEmployees = new List<int> { 30002, 30003 }, SectionCode = new List<string> { "3001" }, SrchUserLocations = new List<byte?> { 30 } };
            Assert.Equal(new[] { 30002, 30003 }, Codes(repo.GetEmployeesByDepartments(search)));
            // With department 300 set, the hierarchy query gives 30003; adding section 3000
            // switches the result to 30002.
            search.SrchDepartmentCode = "300";
            Assert.Equal(new[] { 30003 }, Codes(repo.GetEmployeesByHierarchy(search)));
            search.SrchSectionCode = "3000";
            Assert.Equal(new[] { 30002 }, Codes(repo.GetEmployeesByHierarchy(search)));
            // EmpCode 30001 adds that employee to the section's list; with DropDownTextKinds.Name
            // the result is 30001 and 30003.
            search.EmpCode = 30001;
            Assert.Equal("30001 - Omar Adel", repo.GetEmployeeAndSectionEmployees(search, DropDownTextKinds.Code_Arabic).Single(e => e.EmployeeCode == 30001).Name);
            Assert.Equal(new[] { 30001, 30003 }, Codes(repo.GetEmployeeAndSectionEmployees(search, DropDownTextKinds.Name)));
        }

        [Fact]
        public void UsersEmployees_BySectionAndText()
        {
            // Gives user 30701 the employees 30002 and 30003 at location 30.
            Sql("INSERT INTO SecurityUserEmployee (SecurityUserCode, EmployeeCode, LocationCode) VALUES (30701, 30002, 30), (30701, 30003, 30)");
            // An empty section with the text 'nour' gives 30002, and section 3001 without text
            // gives 30003.
            Assert.Equal(new[] { 30002 }, Codes(Employees().GetEmployeesBySectionAndFilter(30, "", 30701, "nour")));
            Assert.Equal(new[] { 30003 }, Codes(Employees().GetEmployeesBySectionAndFilter(30, "3001", 30701)));
            Assert.Equal(30002, Employees().GetUserIdByEmployeeCode(30002));
            // When 30003 has no user code, 0 comes back rather than null.
            Assert.Equal(0, Employees().GetUserIdByEmployeeCode(30003));
        }

        [Fact]
        public void DayOffsAndHolidays()
        {
            // Schedule type 30701 has day-off numbers 7 and 1 and is given only to 30002, so 30001
            // has no day-offs. The holiday on 2047-02-01 has no name.
            Sql("MERGE INTO TimeScheduleTypes (TimeScheduleTypeCode, DayoffNumber1, DayoffNumber2) KEY (TimeScheduleTypeCode) VALUES (30701, 7, 1); UPDATE EmployeesExtend SET TimeScheduleTypeCode = 30701 WHERE EmployeeExtendCode = 30002;"
                + "INSERT INTO HolidaysMap (DayDate, Name) VALUES ('2047-01-07', 'Feast'), ('2047-02-01', NULL)");
            var repo = Employees();
            Assert.Equal(new[] { 7, 1 }, repo.GetDayoffForEmp(30002));
            Assert.Empty(repo.GetDayoffForEmp(30001));
            Assert.Contains(repo.GetAllDayOff(), t => t.TimeScheduleTypeCode == 30701);
            Assert.True(repo.CheckDayOffByTimeSchedule(30002, new DateTime(2047, 1, 4)));   // a Friday
            Assert.False(repo.CheckDayOffByTimeSchedule(30002, new DateTime(2047, 1, 6)));  // a Sunday
            Assert.True(repo.CheckHoliday(new DateTime(2047, 1, 7)));
            // CheckHoliday needs a name, while GetHolidays still lists the unnamed row.
            // GetHolidaysForVacation over January returns just 7 January.
            Assert.False(repo.CheckHoliday(new DateTime(2047, 2, 1)));                       // a holiday row without a name
            Assert.Contains(new DateTime(2047, 2, 1), repo.GetHolidays());
            Assert.Equal(new[] { new DateTime(2047, 1, 7) }, repo.GetHolidaysForVacation(new DateTime(2047, 1, 1), new DateTime(2047, 1, 31)));
        }

        [Fact]
        public void DayOffAttendance_IsTheDaysDepartmentMarkOfTheDayOffType()
        {
            // Creates TimeAttend204701, the January 2047 attendance table, from its empty
            // template.
            Dated("TimeAttend", "204701");
            // Vacation type 2 has the abbreviation 'O'. The table is cleared first so reruns don't
            // add duplicate rows, then 4 January is marked 'O' and 5 January 'P'.
            Sql("MERGE INTO VacationType (VacationCode, Name, Abbreviation) KEY (VacationCode) VALUES (2, 'Day off', 'O');"
                + "DELETE FROM TimeAttend204701; INSERT INTO TimeAttend204701 (EmployeeCode, Date, Department) VALUES (30002, '2047-01-04', 'O'), (30002, '2047-01-05', 'P')");
            // The day marked 'O', the day-off type's abbreviation, gives true, and the 'P' day
            // gives false.
            Assert.True(Employees().CheckDayOffAttendance(30002, new DateTime(2047, 1, 4), 1));
            Assert.False(Employees().CheckDayOffAttendance(30002, new DateTime(2047, 1, 5), 1));
        }

        [Fact]
        public void BasicSalary_IsBandOne()
        {
            // Band 1 holds 1400 and band 2 holds 90, so the basic salary is 1400. 30001 has no
            // band rows and gets 0.
            Sql("INSERT INTO Salary_Details (EmployeeCode, BandCode, Amount) VALUES (30003, 1, 1400), (30003, 2, 90)");
            Assert.Equal(1400, Employees().GetEmployeeBasicSalary(30003));
            Assert.Equal(0, Employees().GetEmployeeBasicSalary(30001));
        }
    }
}
