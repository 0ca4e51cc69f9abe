/*
 * Tests the smaller personal repositories against the test database: web check-in registration,
 * budget totals, machine add/edit/delete, and employee groups with their members. Tests seed data
 * with raw SQL or add it through the repository. They then verify it through repository reads and
 * direct table queries. A shared data set pairs calls with the exception each must raise, covering
 * members a repository does not serve and lookups of codes that do not exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BLL.Personal;
using DALTATOArchitectureBase.Paging;
using Models.Attendance;
using Models.Base;
using Models.Personal;
using Tests.Database;
using Xunit;

namespace Tests.Personal
{
    /// <summary>Web check-in/out, budgets, machines and employee groups (codes 301xx).</summary>
    public class SmallRepositoryTests : PersonalDb
    {
        public SmallRepositoryTests(SqlServerFixture db) : base(db) { }

        [Fact]
        public void WebCheckIn_RegistersOncePerEmployeeDirectionAndTime_AndListsTheUsersPunches()
        {
            var repo = new AttendanceLeavingRegistrationRepositry(Cs, Languages.English);
            var punch = new TimeCheckInOutPureDataModel { EmployeeCode = 30002, MyDate = new DateTime(2024, 3, 5, 14, 7, 9), InOut = 0, AddBy = 30101 };
            // The first registration returns 0. Repeating the same employee, direction and time
            // returns -1, and the later Single shows that no second row was stored.
            Assert.Equal(0, repo.AttendanceLeavingRegistrationToday(punch));
            Assert.Equal(-1, repo.AttendanceLeavingRegistrationToday(punch));
            // The list is keyed on the adding user, 30101, not on the punching employee 30002.
            // With both date bounds null, the punch is found.
            var saved = repo.GettimeCheckInOutPureDataByEmployeeCode(30101, null, null).Single();
            // The stored moment comes back split into a date and an HH:mm:ss string, here
            // 14:07:09.
            Assert.Equal(("Nour Ali", new DateTime(2024, 3, 5), "14:07:09"), (saved.EmployeeNameEn, saved.MyDate, saved.MyTime));
            // The text column keeps day/month/year and hours and minutes but drops the seconds.
            Assert.Equal(("05/03/2024 14:07", "7"), Rows<(string, string)>("SELECT CHECKTIMEText, MachineNumber FROM WebCheckInOut WHERE AddBy = 30101").Single());
            // A lower bound of 6 March excludes the punch made on 5 March.
            Assert.Empty(repo.GettimeCheckInOutPureDataByEmployeeCode(30101, new DateTime(2024, 3, 6), null));
        }

        [Fact]
        public void Budgets_ListAndSumBySectionAndPosition()
        {
            Sql("INSERT INTO Budget (SectionCode, PositionCode, Budget, Actual) VALUES ('30101', '30', 4, 3), ('30101', '31', 10, 8), ('30102', '31', 5, 6)");
            var repo = new BudgetRepository(Cs, Languages.English);
            Assert.Contains(repo.GetAll(), b => b.SectionCode == "30102" && b.Budget1 == 5);
            // Section 30101 sums budgets 4 + 10 = 14 and actuals 3 + 8 = 11.
            Assert.Equal((14, 11), (repo.GetBudgetBySection("30101"), repo.GetActualBySection("30101")));
            var both = new List<string> { "30101", "30102" };
            // Position 31 across both sections sums budgets 10 + 5 = 15 and actuals 8 + 6 = 14;
            // the 30101 row for position 30 is left out.
            Assert.Equal((15, 14), (repo.GetBudgetBySectionsAndPosition(both, "31"), repo.GetActualBySectionsAndPosition(both, "31")));
            // An unknown section, or an empty list of sections, yields null rather than 0.
            Assert.Null(repo.GetBudgetBySection("nope"));
            Assert.Null(repo.GetActualBySectionsAndPosition(new List<string>(), "31"));
        }

        [Fact]
        public void Machines_AddGetEditListDelete()
        {
            var repo = new MachineRepository(Cs, Languages.English);
            int id = repo.Add(new MachineModel());
            Assert.Equal(id, repo.GetById(id).MachineCode);
            repo.Edit(new MachineModel { MachineCode = id });
            // Edit reports its outcome through OperationResult instead of a return value, and 1 is
            // expected for an existing machine.
            Assert.Equal(1, repo.OperationResult);
            Assert.Contains(repo.GetAll(), m => m.MachineCode == id);
            repo.Delete(id);
            // A fresh repository reads after the delete. The missing code throws
            // InvalidOperationException instead of returning null.
            Assert.Throws<InvalidOperationException>(() => new MachineRepository(Cs, Languages.English).GetById(id));
        }

        [Fact]
        public void EmployeeGroups_OneDefaultOnly_MembersAndCandidates()
        {
            // Existing defaults are cleared first so that the first default group can be added,
            // because a second default is refused.
            Sql("DELETE FROM EmployeeGroup WHERE IsDefault = 1");
            var repo = new EmployeeGroupRepositry(Cs, Languages.English);
            int main = repo.Add(new EmployeeGroupModel { Name = "G30101", Arabic_Name = "م", IsDefault = true });
            // A second default group is refused with -2 from Add, and Edit reports the same -2
            // through OperationResult.
            Assert.Equal(-2, repo.Add(new EmployeeGroupModel { Name = "G30102", IsDefault = true }));
            int other = repo.Add(new EmployeeGroupModel { Name = "G30102", Arabic_Name = "ب" });
            repo.Edit(new EmployeeGroupModel { EmployeeGroupCode = other, Name = "G30103", IsDefault = true });
            Assert.Equal(-2, repo.OperationResult);
            repo.Edit(new EmployeeGroupModel { EmployeeGroupCode = other, Name = "G30103", Arabic_Name = "ب" });
            Assert.Equal("G30103", new EmployeeGroupRepositry(Cs, Languages.English).GetById(other).Name);
            // The quick search G3010 matches G30101 and the renamed G30103, so two rows come back.
            var page = repo.GetAllEmployeeGroup(new EmployeeSearch { IsQuickSearch = true, SrchQuickSearch = "G3010" }, new PagingRequest { PageIndex = 0, PageSize = 10, Sort = new[] { new SortObject { ColumnName = "Name" } } });
            Assert.Equal(2, page.Items.Count);

            Assert.Equal(2, repo.SaveEmployeesGroup(new List<Employee_EmployeeGroupModel> { new Employee_EmployeeGroupModel { EmployeeGroupCode = main, EmployeeCode = 30001 },
                new Employee_EmployeeGroupModel { EmployeeGroupCode = main, EmployeeCode = 30002 } }));
            var candidates = repo.GetEmployees(other);
            // Employee 30001 is a member of the main group, so it is not offered as a candidate
            // for the other group. The main group's own members come back marked as selected.
            Assert.DoesNotContain(candidates, e => e.EmployeeCode == 30001);
            Assert.Contains(repo.GetEmployees(main), e => e.EmployeeCode == 30002 && e.IsSelected);
            repo.Delete(main);
            repo.Delete(other);
            // Deleting the groups is expected to remove their membership rows as well.
            Assert.Equal(0, Sql<int>("SELECT COUNT(*) FROM Employee_EmployeeGroup WHERE EmployeeGroupCode = @main", new { main }));
        }

        /// <summary>
        /// Each entry pairs an action that takes the connection string with the exception type it
        /// must raise. NotImplementedException and NotSupportedException mark members that the
        /// repository does not serve.
        /// </summary>
        public static IEnumerable<object[]> Unsupported() => new[]
        {
            new object[] { (Action<string>)(cs => new AttendanceLeavingRegistrationRepositry(cs, Languages.English).Add(null)), typeof(NotImplementedException) },
            new object[] { (Action<string>)(cs => new AttendanceLeavingRegistrationRepositry(cs, Languages.English).GetAll()), typeof(NotImplementedException) },
            new object[] { (Action<string>)(cs => new PositionRepository(cs, Languages.English).Edit(null)), typeof(NotImplementedException) },
            new object[] { (Action<string>)(cs => new BudgetRepository(cs, Languages.English).GetById(1)), typeof(NotSupportedException) },
            new object[] { (Action<string>)(cs => new BudgetRepository(cs, Languages.English).Delete(1)), typeof(NotSupportedException) },
            new object[] { (Action<string>)(cs => new EmployeeGroupRepositry(cs, Languages.English).GetAll()), typeof(NotSupportedException) },
            // unknown codes: Single fails loudly rather than returning null
            new object[] { (Action<string>)(cs => new MachineRepository(cs, Languages.English).Delete(-1)), typeof(InvalidOperationException) },
            new object[] { (Action<string>)(cs => new EmployeeGroupRepositry(cs, Languages.English).Edit(new EmployeeGroupModel { EmployeeGroupCode = -1 })), typeof(InvalidOperationException) },
            new object[] { (Action<string>)(cs => new EmployeeDelegationRepositry(cs, Languages.English).GetById(-1)), typeof(InvalidOperationException) },
            new object[] { (Action<string>)(cs => new PositionRepository(cs, Languages.English).GetById("none")), typeof(InvalidOperationException) },
        };

        [Theory]
        [MemberData(nameof(Unsupported))]
        public void UnservedMembersAndUnknownCodes_Throw(Action<string> call, Type error)
        {
            Assert.Throws(error, () => call(Cs));
            // Unlike the other lookups, the attendance repository's GetById returns null for an
            // unknown id instead of throwing.
            Assert.Null(new AttendanceLeavingRegistrationRepositry(Cs, Languages.English).GetById(1));
        }
    }
}
