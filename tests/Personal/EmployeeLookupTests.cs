/*
 * Checks EmployeeRepository's employee searches, replacement and guarantor candidate lists, unit
 * lookups by setting type, locations and single-value lookups against the shared personal test
 * data. Search builds a fresh filter each time so that tests can change fields freely. A test that
 * changes configuration restores it in a finally block.
 */
using System.Collections.Generic;
using System.Linq;
using Models.Base;
using Models.Personal;
using Tests.Database;
using Xunit;

namespace Tests.Personal
{
    /// <summary>EmployeeRepository: single-value and bulk lookups, replacement and guarantor candidates (codes 305xx).</summary>
    public class EmployeeLookupTests : PersonalDb
    {
        public EmployeeLookupTests(SqlServerFixture db) : base(db) { }

        /// <summary>
        /// A new object per call, so mutations in one assertion never leak into the next. Every
        /// list is non-null, with sections 3000 and 3001, users 30001 to 30003 and location 30.
        /// </summary>
        static EmployeeSearch Search() => new EmployeeSearch
        {
            SectionCode = new List<string> { "3000", "3001" }, DepartmentCode = new List<string>(), DivisionCode = new List<string>(),
            UserEmployees = new List<int> { 30001, 30002, 30003 }, LocationCode = 30, SrchUserLocations = new List<byte?> { 30 },
            Org4 = new List<int?>(), Org5 = new List<int?>(), Org6 = new List<int?>(), Org7 = new List<int?>(), Org8 = new List<int?>(), Org9 = new List<int?>()
        };

        [Fact]
        public void SearchAndFilter_ActiveWithinTheUsersEmployees()
        {
            var repo = Employees();
            // Of the user's three employees, only 30001 and 30002 are returned.
            Assert.Equal(new[] { 30001, 30002 }, repo.GetEmployeesBySearch(Search(), "SA").Select(e => e.EmployeeCode).OrderBy(c => c));
            var s = Search();
            s.UserEmployeesFullOption = new List<int> { 30001 };
            // The full-option list together with the name text narrows the result to 30001, whose
            // UserId equals its employee code.
            Assert.Equal(30001, repo.GetEmployeesBySearch(s, "SA", "omar").Single().UserId);
            s.SrchDepartmentCode = "300";
            // With the true flag, department 300 keeps only 30001, while the false call below
            // without a department filter keeps two employees.
            Assert.Equal(new[] { 30001 }, repo.GetEmployeesByFilter(s, "EG", true).Select(e => e.EmployeeCode));
            Assert.Equal(2, repo.GetEmployeesByFilter(Search(), "EG", false).Count);
        }

        [Fact]
        public void ReplacementAndGuarantorCandidates()
        {
            var repo = Employees();
            var s = Search();
            // An empty user-employee list does not restrict candidates, since three are returned
            // below.
            s.UserEmployees = new List<int>();
            s.SrchSectionCode = "3000";
            s.SrchDepartmentCode = s.SrchDivisionCode = "none";
            Assert.Equal(new[] { 30001, 30002, 30801 }, repo.GetEmployeesReplacement(s, "SA", false).Select(e => e.EmployeeCode).OrderBy(c => c));
            // The true variant also returns three candidates.
            Assert.Equal(3, repo.GetEmployeesReplacement(s, "SA", true).Count);
            s.SrchSectionCode = "30001"; // a code that only contains 3000
            // Section codes are matched exactly, so 30001 finds no one in section 3000.
            Assert.Empty(repo.GetEmployeesReplacement(s, "SA", false));
            s.SrchSectionCode = s.SrchDepartmentCode = s.SrchDivisionCode = null; // no unit searched: not those without one
            Sql("INSERT INTO Employees (EmployeeCode, Name, HRStatusCode, LocationCode, Active) VALUES (30501, 'No Unit', 30, 30, 1)");
            // With no unit searched the result is empty, even for an active employee who has no
            // unit.
            Assert.Empty(repo.GetEmployeesReplacement(s, "SA", false));
            Sql("DELETE FROM Employees WHERE EmployeeCode = 30501");
            s.SrchSectionCode = "3000";
            s.EmpCode = 30001;
            // The guarantor list leaves out EmpCode 30001 itself.
            Assert.Equal(new[] { 30002, 30801 }, repo.GetEmployeesGuarantor(s, "SA", false).Select(e => e.EmployeeCode).OrderBy(c => c));
            // Integer division by 10 keeps codes 30000 to 30009, which drops 30801 from the true
            // variant's result.
            Assert.Equal(new[] { 30002 }, repo.GetEmployeesGuarantor(s, "SA", true).Where(e => e.EmployeeCode / 10 == 3000).Select(e => e.EmployeeCode));
        }

        /// <summary>
        /// Type 5 returns the Org4Code set in the test body, and type 11 has no unit, so it returns
        /// an empty string.
        /// </summary>
        [Theory]
        [InlineData(1, "30")]
        [InlineData(2, "300")]
        [InlineData(3, "3000")]
        [InlineData(4, "30")]
        [InlineData(5, "7")]
        [InlineData(11, "")]
        public void ReplacementUnit_ByTheSetting(byte type, string unit)
        {
            Sql("UPDATE Employees SET Org4Code = 7 WHERE EmployeeCode = 30002");
            Assert.Equal(unit, Employees().GetEmpInfoByVacReplacement(30002, type));
        }

        /// <summary>
        /// Types 11, 12 and 13 return the unit codes that types 1, 2 and 3 give for replacements,
        /// and type 1 returns an empty string here.
        /// </summary>
        [Theory]
        [InlineData(11, "30")]
        [InlineData(12, "300")]
        [InlineData(13, "3000")]
        [InlineData(1, "")]
        public void GuarantorUnit_ByTheSetting(byte type, string unit)
        {
            Assert.Equal(unit, Employees().GetEmpInfoByWFGuarantor(30002, type));
        }

        [Fact]
        public void Locations_TheGivenOneOrTheUsersWhenNotMandatory()
        {
            // While locations are mandatory, the given location 9 is returned as-is.
            Assert.Equal(new byte[] { 9 }, Employees().GetEmpLocations(30002, 9));
            // Adds a user location only when the user has none, so a rerun does not insert a
            // duplicate.
            Sql("INSERT INTO SecurityUserLocation (SecurityUserCode, LocationCode) SELECT 30002, 30 WHERE NOT EXISTS (SELECT 1 FROM SecurityUserLocation WHERE SecurityUserCode = 30002)");
            Config("LocationManadatory", "false");
            try
            {
                // When locations are not mandatory, the user's own location 30 replaces the given
                // 9.
                Assert.Equal(new byte[] { 30 }, Employees().GetEmpLocations(30002, 9));
            }
            finally
            {
                // Restoring the setting in finally keeps a failed assertion from leaving locations
                // non-mandatory for other tests.
                Config("LocationManadatory", "true");
            }
        }

        [Fact]
        public void SingleValues_AndBulkUnits()
        {
            Sql("INSERT INTO CostCenter (CostCenter, Name, Arabic_Name) VALUES ('CC305', 'Plant cost', 'تكلفة'); UPDATE Employees SET CostCenter = 'CC305' WHERE EmployeeCode = 30001");
            var repo = Employees(Languages.Arabic);
            // Arabic language makes the cost center name come from Arabic_Name.
            Assert.Equal(("3000", "CC305", "تكلفة"), (repo.GetEmployeeSectionCode(30001), repo.GetEmployeeCostCenter(30001), repo.GetEmployeeCostCenterName("CC305")));
            var units = repo.GetEmployeeByLstIdz(new List<int> { 30001, 30002, 30003 });
            Assert.Equal(3, units.Count);
            // A repeated code gives one row, not two.
            Assert.Single(Employees().GetEmployeeByLstIdz(new List<int> { 30002, 30002 }));
        }
    }
}
