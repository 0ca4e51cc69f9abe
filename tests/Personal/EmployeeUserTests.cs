/*
 * Checks EmployeeRepository's single-employee lookups: the detail record with its organisation,
 * manager and status; the mapping between users and employees; the approver chosen for a section
 * by user type; and the privilege-scoped search lists. Tests build their search scope with Search,
 * which covers sections 3000 and 3001, employees 30001-30003 and location 30. Rows a test depends
 * on, such as resignation dates, are set with raw SQL before the call, and some tests reset them
 * afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using Models.Base;
using Models.Personal;
using Tests.Database;
using Xunit;

namespace Tests.Personal
{
    /// <summary>EmployeeRepository: detail record, user-employee and approver resolution, privilege-scoped lists (codes 303xx).</summary>
    public class EmployeeUserTests : PersonalDb
    {
        public EmployeeUserTests(SqlServerFixture db) : base(db) { }

        [Fact]
        public void Info_JoinsTheOrganisationManagerUserAndStatus()
        {
            // Renames HR status 30 so the SA lookups below can be told apart from the EG label.
            Sql("UPDATE HRStatus SET Name = 'Working', Arabic_Name = 'يعمل' WHERE HRStatusCode = 30");
            var info = Employees().GetEmployeeInfo(30002, "SA");
            Assert.Equal(("Nour Ali", "Line A", "Worker", "Omar Adel", "Giza", 30002, "Working"),
                (info.Name, info.SectionName, info.PositionName, info.DirectManagerName, info.LocationName, info.UserId, info.StatusEmp));
            // For EG the status is the Active label, with Arabic text under Arabic. The Arabic SA
            // lookup returns the Arabic_Name set on HR status 30 above.
            Assert.Equal(("نشط", "Active", "يعمل"), (Employees(Languages.Arabic).GetEmployeeInfo(30002, "EG").StatusEmp,
                Employees().GetEmployeeInfo(30002, "EG").StatusEmp, Employees(Languages.Arabic).GetEmployeeInfo(30002, "SA").StatusEmp));
            var h = Employees().GetHirarchyEmployeeInfo(30002);
            Assert.Equal(("Giza", 30002, false), (h.LocationName, h.UserId, h.OutofattendanceMachine));
            // An unknown code gives null rather than an empty record.
            Assert.Null(Employees().GetHirarchyEmployeeInfo(30399));
        }

        [Fact]
        public void UserAndEmployee_ResolveEachOther()
        {
            var repo = Employees();
            Assert.Equal(30002, repo.GetEmployeeCodeByUserId(30002));
            Assert.Equal("nour@example.com", repo.GetEmployeeByUserId(30002).EMail);
            Assert.Equal("30002 - Nour Ali", repo.GetCurrentUser(30002).Single().Name);
            Assert.Equal("31", repo.GetCurrentEmployeeUser(30002).Single().PositionCode);
            Assert.Equal("30", repo.GetCurrentEmployees(30002).Single().DivisionCode);
        }

        [Theory]
        [InlineData(1, null, 30001)]   // section manager
        [InlineData(16, null, 30001)]  // department manager
        [InlineData(17, null, 30001)]  // division manager
        [InlineData(3, 30002, 30002)]  // the user's own employee
        [InlineData(2, null, 0)]       // a type below the company departments that names nobody
        public void Approver_ByUserTypeOfTheSection(int userType, int? userId, int expected)
        {
            var approver = Employees().GetEmployeeTypeBySection("3000", userType, userId);
            // A null approver is mapped to 0, which is how the last case expects that nobody is
            // found.
            Assert.Equal(expected, approver?.EmployeeCode ?? 0);
        }

        [Fact]
        public void Approver_OfACompanyDepartmentType_IsItsUserOrItsEmployee()
        {
            // User type 30301 has HaveEmployee 0 and type 30302 has 1. IDENTITY_INSERT allows the
            // explicit key 30301 for the new user of type 30301.
            Sql("INSERT INTO UserType (UserTypeCode, Name, HaveEmployee) VALUES (30301, 'Legal', 0), (30302, 'Audit', 1);"
                + "SET IDENTITY_INSERT SecurityUser ON; INSERT INTO SecurityUser (SecurityUserCode, SecurityGroupCode, UserName, Name, IsAdmin, IsActive, IsEditable, UserTypeCode)"
                + " VALUES (30301, 2, 'legal', 'Legal desk', 0, 1, 1, 30301); SET IDENTITY_INSERT SecurityUser OFF");
            // For a type without an employee, the approver is the user itself, carrying the user's
            // name and code.
            var desk = Employees().GetEmployeeTypeBySection("3000", 30301, 30301);
            Assert.Equal(("Legal desk", 30301), (desk.English_Name, desk.UserId));
            // Type 30302 does have employees, and for user 30301 none is found, so the result is
            // null.
            Assert.Null(Employees().GetEmployeeTypeBySection("3000", 30302, 30301));
            // With user type 1 the result for 30002 is 30001 with Active 1, matching the
            // section-manager case above. With type 0 the result is 30002 itself.
            var byType = Employees().GetEmployeeByUserType(30002, 1, null, null, "SA");
            Assert.Equal((30001, (byte?)1), (byType.EmployeeCode, byType.Active));
            Assert.Equal(30002, Employees().GetEmployeeByUserType(30002, 0, null, null, null).EmployeeCode);
        }

        /// <summary>
        /// Returns a new scope on each call, so no test sees changes another test made to it.
        /// </summary>
        static EmployeeSearch Search() => new EmployeeSearch
        {
            SectionCode = new List<string> { "3000", "3001" }, UserEmployees = new List<int> { 30001, 30002, 30003 }, LocationCode = 30,
            SrchUserLocations = new List<byte?> { 30 }, UserEmployeesFullOption = new List<int> { 30002 }
        };

        [Fact]
        public void PrivilegeLists_AllOrResignedOnly()
        {
            var repo = Employees();
            // With the flag false, all three employees in scope come back; with true and the text
            // 'nour', only 30002 does.
            Assert.Equal(new[] { 30001, 30002, 30003 }, repo.GetAllEmployeesByPrivilage(Search(), false).Select(e => e.EmployeeCode).OrderBy(c => c));
            Assert.Equal(new[] { 30002 }, repo.GetAllEmployeesByPrivilage(Search(), true, "nour").Select(e => e.EmployeeCode));
            Sql("UPDATE Employees SET ResignationDate = '2112-12-12' WHERE EmployeeCode IN (30001, 30002)");
            Assert.Equal(new[] { 30003 }, repo.GetResignedEmployees(Search(), "EG").Select(e => e.EmployeeCode));
            Sql("UPDATE Employees SET ContractExpireDate = '2031-04-05' WHERE EmployeeCode = 30002");
            // The date comes back as a "yyyy/MM/dd" string, and as null for an employee without
            // one.
            Assert.Equal("2031/04/05", repo.GetEmployeesContractExpireDate(30002));
            Assert.Null(repo.GetEmployeesContractExpireDate(30001));
        }

        [Fact]
        public void SearchLists_ActiveOrNot_ByCodeText_AndBySection()
        {
            var repo = Employees();
            // Year and month 0 with the extra list {30003}; the order is asserted exactly, 30003
            // first, so all[2] is 30002.
            var all = repo.GetEmployees(Search(), "SA", new List<int> { 30003 }, "", 0, 0);
            Assert.Equal(new[] { 30003, 30001, 30002 }, all.Select(e => e.EmployeeCode));
            Assert.Equal("Worker", all[2].PositionName);
            Assert.Equal(new[] { 30002 }, repo.GetEmployees(Search(), "EG", null, "nour").Select(e => e.EmployeeCode));
            // The false flag returns 30003 alone, and the default returns the other two.
            Assert.Equal(new[] { 30003 }, repo.GetEmployeesLst(Search(), "SA", "", false).Select(e => e.EmployeeCode));
            Assert.Equal(new[] { 30001, 30002 }, repo.GetEmployeesLst(Search(), "SA").Select(e => e.EmployeeCode).OrderBy(c => c));
            Assert.Equal(new[] { 30002 }, repo.GetLstEmployeesCodeOnly(Search(), "EG", "30002").Select(e => e.EmployeeCode));
            Assert.Equal(3, repo.GetEmployeesBySection(Search()).Count(e => e.PositionName != null));
        }

        [Theory]
        [InlineData(true, 30)]   // a resignation after the month's end keeps the employee listed
        [InlineData(false, 1)]
        [InlineData(true, null)] // never resigned
        public void Employees_OfAMonth_KeepThoseResignedAfterIt(bool kept, int? day)
        {
            // A null day clears the date. Otherwise the resignation falls on that day of April
            // 2046, the month after the queried March 2046.
            Sql("UPDATE Employees SET ResignationDate = @d WHERE EmployeeCode = 30002", new { d = day == null ? (System.DateTime?)null : new System.DateTime(2046, 4, day.Value) });
            var codes = Employees().GetEmployees(Search(), "EG", null, "", 2046, 3).Select(e => e.EmployeeCode);
            // In the traced cases, a resignation on April 30 or no date at all keeps 30002 in both
            // lists, and April 1 drops it.
            Assert.Equal(kept, codes.Contains(30002));
            Assert.Equal(kept, Employees().GetEmployeesBySearch(Search(), "EG", "", 2046, 3).Any(e => e.EmployeeCode == 30002));
            // Clears the date so the next case and other tests start with no resignation.
            Sql("UPDATE Employees SET ResignationDate = NULL WHERE EmployeeCode = 30002");
        }

        [Fact]
        public void AdministrativeCommunication_ListsTheUsersOfTheAuthoritiesTheUserExportsTo()
        {
            // Authority 30301 is at location 30 and 30302 at location 31. User 30001 exports to
            // both, while 30002 belongs to 30301 and 30001 belongs to 30302.
            Sql("INSERT INTO AC_Authority (AuthorityCode, LocationCode) VALUES (30301, 30), (30302, 31);"
                + "INSERT INTO AC_SecurityUserExportAuthority (SecurityUserCode, AuthorityCode) VALUES (30001, 30301), (30001, 30302);"
                + "INSERT INTO SecurityUserAuthority (SecurityUserCode, AuthorityCode) VALUES (30002, 30301), (30001, 30302)");
            var list = Employees().GetEmpsFilterForAdminCommByAuthourtyPriv(new EmployeeSearch { LocationCode = 30 }, 30001);
            // Searching location 30 for user 30001 returns only 30002, the user of the authority
            // at that location.
            Assert.Equal((30002, 30002), (list.Single().EmployeeCode, list.Single().UserId));
        }
    }
}
