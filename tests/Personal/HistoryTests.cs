/*
 * Checks EmployeeRepository's team, task, contract, promotion, health, qualification, permission,
 * leave-balance and foundation queries. Each test writes its own rows with codes in the 309xx
 * band, or upserts shared lookup rows with MERGE, then reads them back through a fresh repository.
 * Some tests change an employee row mid-test and set it back afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Models.Base;
using Tests.Database;
using Xunit;

namespace Tests.Personal
{
    /// <summary>EmployeeRepository: team and tasks, contract, career, health and qualification history, leave balance (codes 309xx).</summary>
    public class HistoryTests : PersonalDb
    {
        public HistoryTests(SqlServerFixture db) : base(db) { }

        [Fact]
        public void Team_Tasks_AndTheTeamsCalendar()
        {
            // The resignation date far in the future keeps 30002 counted as not yet resigned.
            Sql("UPDATE Employees SET BirthDate = '1990-06-15', ResignationDate = '2112-12-12' WHERE EmployeeCode = 30002;"
                + "INSERT INTO Tasks (EmployeeCode, Date) VALUES (30002, '2048-01-02'); INSERT INTO HolidaysMap (DayDate, Name, Arabic_Name) VALUES ('2048-01-07', 'Feast', 'عيد')");
            var repo = Employees();
            // Employee 30001's team is 30002 and 30003.
            var team = repo.GetTeamWork(30001);
            Assert.Equal(new[] { 30002, 30003 }, team.Select(e => e.EmployeeCode).OrderBy(c => c));
            // UserFullName is built as the code, a dash and the name.
            Assert.Equal(("Worker", "30002 - Nour Ali"), (team.First().PositionName, team.First().UserFullName));
            var events = repo.GetTeamWorkEvents(30001);
            // The birthday appears on the birth month and day in the current year, coloured Green.
            Assert.Contains(events, e => e.Color == "Green" && e.Start == new DateTime(DateTime.Today.Year, 6, 15));
            Assert.Contains(events, e => e.Color == "Holiday" && e.Title == "Feast");
            var codes = new List<int> { 30001, 30002, 30003 };
            // With the true flag and a task date, only 30002, who has a task that day, is
            // returned.
            Assert.Equal(new[] { (30002, "30002 - Nour Ali") }, repo.GetEmployeesHaveTasks(codes, "SA", true, "", "", false, new DateTime(2048, 1, 2)).Select(e => (e.EmployeeCode, e.UserFullName)));
            // The false flag with department 300, section 3001 and the true option returns only
            // 30003.
            Assert.Equal(new[] { 30003 }, repo.GetEmployeesHaveTasks(codes, "SA", false, "300", "3001", true, null).Select(e => e.EmployeeCode));
            // A member with no position, and an active employee who never resigned.
            Sql("UPDATE Employees SET PositionCode = NULL WHERE EmployeeCode = 30003; UPDATE Employees SET ResignationDate = NULL WHERE EmployeeCode = 30002");
            // A member without a position still appears, with a null position name.
            Assert.Null(repo.GetTeamWork(30001).Single(e => e.EmployeeCode == 30003).PositionName);
            // A NULL resignation date still counts as active.
            Assert.Single(repo.GetEmployeesHaveTasks(codes, "SA", true, "", "", false, new DateTime(2048, 1, 2)));
            Sql("UPDATE Employees SET PositionCode = '31' WHERE EmployeeCode = 30003");
            // User type 2 is not treated as HR, while type 4 is.
            Assert.False(repo.IsHrManger(30002));
            Sql("UPDATE SecurityUser SET UserTypeCode = 4 WHERE SecurityUserCode = 30002"); // an HR user
            Assert.True(repo.IsHrManger(30002));
            // Sets the user type back to 2 so later tests see the original user.
            Sql("UPDATE SecurityUser SET UserTypeCode = 2 WHERE SecurityUserCode = 30002");
            Assert.Equal(new[] { "3000", "3001" }, repo.GetEmployeesByEmpCodesList(new List<int> { 30002, 30003 }).Select(e => e.SectionCode).OrderBy(s => s));
        }

        [Fact]
        public void ContractsAndSubContracts_ShowAmountsOnlyWithFinancialAuthority()
        {
            // The employee's contract is 91 in group 30901, plus one subcontract of 500 in section
            // 3001 managed by 30001.
            Sql("MERGE INTO Contract (ContractCode, Name, ContractGroupCode) KEY (ContractCode) VALUES (91, 'Fixed', 30901); MERGE INTO SubContractGroups (SubContractGroupCode, Name) KEY (SubContractGroupCode) VALUES (30901, 'Staff');"
                + "UPDATE Employees SET ContractCode = 91 WHERE EmployeeCode = 30002; DELETE FROM EmployeesSubContracts WHERE EmployeeCode = 30002;"
                + "INSERT INTO EmployeesSubContracts (EmployeeCode, SubContractCode, SubContractGroupCode, Amount, SectionCode, ManagerCode) VALUES (30002, 91, 30901, 500, '3001', 30001)");
            var all = Employees().GetAllEmployeesSubContractsView(30002);
            // Two rows result: the main contract line in section A at 2000 and the subcontract in
            // section B at 500, both with the manager's English name.
            Assert.Equal(new[] { ("Line A", 2000.0, "Omar Adel"), ("Line B", 500.0, "Omar Adel") }, all.Select(c => (c.Section_NameEN, c.Amount.Value, c.Mangar_NameEN)));
            // With the flag false, every row's Amount is null.
            Assert.All(Employees().GetAllEmployeesSubContractsView(30002, false), c => Assert.Null(c.Amount));
        }

        [Fact]
        public void Promotions_HealthAndQualifications()
        {
            Sql("INSERT INTO Promotions (EmployeeCode, PromotionDate, OldLevel, NewLevel, OldSalary, NewSalary, OldSection, NewSection, OldPosition, NewPosition, OldLocation, NewLocation)"
                + " VALUES (30003, '2015-01-01', 31, 31, 1000, 1500, '3000', '3001', '31', '31', 30, 30);"
                + "INSERT INTO HealthCard (EmployeeCode, CardNumber, IssuePlace) VALUES (30003, 'H-3', 'Giza');"
                + "INSERT INTO ComprehensiveHealthInsuranceTypes (ComprehensiveHealthInsuranceTypeCode, Name) VALUES (30901, 'Family');"
                + "INSERT INTO EmployeeComprehensiveHealthInsurance (EmployeeCode, ComprehensiveHealthInsuranceTypeCode, ComprehensiveHealthInsuranceSalary) VALUES (30003, 30901, 800);"
                + "INSERT INTO Universities (UniversityCode, Name) VALUES (30901, 'Cairo'); INSERT INTO Grades (GradeCode, Name) VALUES (30901, 'Good');"
                + "INSERT INTO EmployeeEducationData (EmployeeCode, UniversityCode, GradeCode, gradeYear) VALUES (30003, 30901, 30901, 2004)");
            var repo = Employees();
            var promotion = repo.GetEmployeesPromotionView(30003, true).Single();
            // Names are looked up for both the old and new sections, and the new salary is shown.
            Assert.Equal(("Line A", "Line B", 1500.0), (promotion.OldSection_NameEN, promotion.NewSection_NameEN, promotion.NewSalary.Value));
            // Without the flag the salary is hidden as null.
            Assert.Null(repo.GetEmployeesPromotionView(30003, false).Single().NewSalary);
            Assert.Equal(("H-3", "Giza"), (repo.GetEmployeeHealthCard(30003).CardNumber, repo.GetEmployeeHealthCard(30003).IssuePlace));
            Assert.Equal(("Family", 800.0), (repo.GetComprehensiveHealthInsuranceData(30003).InsuranceTypeName, repo.GetComprehensiveHealthInsuranceData(30003).ComprehensiveHealthInsuranceSalary.Value));
            var degree = repo.GetEmployeesQualificationView(30003).Single();
            Assert.Equal(("Cairo", "Good", 2004), (degree.University_NameEN, degree.Grade_NameEN, degree.GradeYear.Value));
            // An employee without a card gives null.
            Assert.Null(repo.GetEmployeeHealthCard(30001));
        }

        [Fact]
        public void Permissions_ByTypeAndYear()
        {
            Sql("MERGE INTO TimePermissionsTypes (TimePermissionCode, Name) KEY (TimePermissionCode) VALUES (91, 'Errand'), (92, 'Private');"
                + "MERGE INTO TimePermissionsKinds (ComeLateOrOutEarly, Name) KEY (ComeLateOrOutEarly) VALUES (1, 'Late');"
                + "DELETE FROM TimePermissions WHERE EmployeeCode = 30003; INSERT INTO TimePermissions (MySerial, EmployeeCode, TimePermissionCode, ComeLateOrOutEarly, TotalMinutes, PYear, Reason)"
                + " VALUES (30901, 30003, 91, 1, 30, 2048, 'bank'), (30902, 30003, 92, 1, 45, 2047, NULL)");
            var repo = Employees();
            // Null type and year return both permissions.
            Assert.Equal(2, repo.GetEmployeesPermissions(30003, null, null).Count);
            var one = repo.GetEmployeesPermissions(30003, 91, 2048).Single();
            Assert.Equal(("Errand", "Late", "bank", 30), (one.PermissionType_NameEN, one.PermissionsKind_NameEN, one.Reason, one.TotalMinutes.Value));
            // Type 92's only permission is in 2047, so the 2048 filter finds none.
            Assert.Empty(repo.GetEmployeesPermissions(30003, 92, 2048));
        }

        [Fact]
        public void LeaveBalance_TheYearsRow()
        {
            // The UPDATE sets every monthly column, each kind followed by 01 to 12. Month 01 gets
            // Annual 5 and Dayoff 4, and every other column gets 0.
            Sql("DELETE FROM VacationDue WHERE EmployeeCode = 30003; INSERT INTO VacationDue (EmployeeCode, PYear) VALUES (30003, 2048);"
                + "UPDATE VacationDue SET " + string.Join(", ", new[] { "Annual", "Dayoff", "Holiday", "Fourth", "ConsumeAnnual", "ConsumeDayoff", "ConsumeHoliday", "ConsumeFourth",
                    "DiscountAnnual", "DiscountDayoff", "DiscountHoliday", "DiscountFourth", "AnnualBalance", "DayoffBalance", "HolidayBalance", "FourthBalance" }
                    .SelectMany(k => Enumerable.Range(1, 12).Select(m => $"{k}{m:00} = " + (m > 1 ? 0 : k == "Annual" ? 5 : k == "Dayoff" ? 4 : 0)))) + " WHERE EmployeeCode = 30003");
            var due = Employees().GetEmployeeBalanceCheck(30003, 2048);
            // The annual total is 5, and Due_Total_1 adds Annual and Dayoff for the first month: 5
            // + 4 = 9.
            Assert.Equal((5.0, 4.0, 0.0, 5.0, 9.0), (due.Annual01.Value, due.Dayoff01.Value, due.Holiday01.Value, due.Total_Annual.Value, due.Due_Total_1.Value));
            // A year without a row gives null.
            Assert.Null(Employees().GetEmployeeBalanceCheck(30003, 2049));
        }

        [Fact]
        public void Foundation_ThroughTheLaborOffice()
        {
            // The foundation is reached from the employee's labor office through the
            // establishment.
            Sql("MERGE INTO Foundations (FoundationCode, Name, Arabic_Name) KEY (FoundationCode) VALUES (30901, 'Holding', 'القابضة');"
                + "MERGE INTO Establishments (EstablishmentCode, FoundationCode) KEY (EstablishmentCode) VALUES (30901, 30901);"
                + "MERGE INTO EmployeeLaborOffice (EmployeeCode, EstablishmentCode) KEY (EmployeeCode) VALUES (30003, 30901)");
            Assert.Equal(("Holding", "القابضة"), (Employees().GetEmployeeFoundation(30003), Employees(Languages.Arabic).GetEmployeeFoundation(30003)));
            // An employee with no labor office gives an empty string rather than null.
            Assert.Equal("", Employees().GetEmployeeFoundation(30001));
        }
    }
}
