/*
 * Checks EmployeeRepository's employee pick-lists against the seed employees 30001-30003. Each
 * test calls a list method and reduces the result with Codes to the sorted seed codes, so rows
 * added by other tests or seed files don't change the expected arrays. The active-only theory runs
 * once per country code and deactivates 30001 only in the EG run, which shows which filter each
 * country applies.
 */
using System.Collections.Generic;
using System.Linq;
using Tests.Database;
using Xunit;

namespace Tests.Personal
{
    /// <summary>EmployeeRepository's pick-lists by text, location, position, section and user's employees (seed employees 3000x).</summary>
    public class EmployeeListTests : PersonalDb
    {
        public EmployeeListTests(SqlServerFixture db) : base(db) { }

        /// <summary>
        /// Integer division keeps only codes 30000-30009; for example 30801 / 10 is 3080, so that
        /// code is dropped.
        /// </summary>
        static int[] Codes(IEnumerable<Models.Personal.EmployeeModel> list) => list.Select(e => e.EmployeeCode).Where(c => c / 10 == 3000).OrderBy(c => c).ToArray();

        [Fact]
        public void ByText_AllAndUsersEmployees()
        {
            var repo = Employees();
            Assert.Contains(repo.GetAll(), e => e.Name == "30001 - Omar Adel");
            Assert.Equal(new[] { 30002 }, Codes(repo.GetAllEmployeeByFilter("nour ali")));
            Assert.Equal(new[] { 30001, 30002, 30003 }, Codes(repo.GetAllEmployeeByFilter()));
            // Only 30003 is expected: the text is matched within the given code list, and 30002's
            // name does not contain it.
            Assert.Equal(new[] { 30003 }, Codes(repo.GetAllFilter(new List<int> { 30003, 30002 }, "سامي")));
        }

        [Theory]
        [InlineData("EG")]
        [InlineData("SA")]
        public void ActiveOnly_ByActiveFlagInEgyptElseByHRStatus(string country)
        {
            // The 'EG' = @country condition turns this update into a no-op in the SA run, so there
            // 30001 stays active and both codes are expected.
            Sql("UPDATE Employees SET Active = 0 WHERE EmployeeCode = 30001 AND 'EG' = @country", new { country });
            var repo = Employees();
            var expected = country == "EG" ? new[] { 30002 } : new[] { 30001, 30002 };
            Assert.Equal(expected, Codes(repo.GetEmployeesByLocations(new List<byte?> { 30 }, country)));
            Assert.Equal(expected, Codes(repo.GetEmployeesByLocation(30, country)));
            Assert.Equal(expected, Codes(repo.GetEmployeesByFilter(30, country, "3000")));
            Assert.Equal(expected, Codes(repo.GetEmployeesBySecEmp(new List<int> { 30001, 30002, 30003 }, 30, country)));
            Assert.Equal(new[] { 30002 }, Codes(repo.GetEmployeesBySecEmpAndFilter(new List<int> { 30002, 30003 }, 30, country, "nour")));
            // Makes 30001 active again so the other tests see it active.
            Sql("UPDATE Employees SET Active = 1 WHERE EmployeeCode = 30001");
        }

        [Fact]
        public void ByPositionSectionAndLevel()
        {
            var repo = Employees();
            Assert.Equal(new[] { 30002 }, Codes(repo.GetEmployeesByPositions(new List<string> { "31" }, "SA")));
            Assert.Equal(new[] { 30001 }, Codes(repo.GetEmployeesByPositionsAndSections(new List<string> { "30", "31" }, new List<string> { "3000" }, "SA").Where(e => e.EmployeeCode != 30002)));
            // Empty position and level lists leave the section filter alone, which gives 30001 and
            // 30002. Adding position 31 and level 31 narrows the result to 30002.
            Assert.Equal(new[] { 30001, 30002 }, Codes(repo.GetEmployeesByPositionsAndLevel(new List<string> { "3000" }, new List<string>(), new List<byte>(), "SA")));
            Assert.Equal(new[] { 30002 }, Codes(repo.GetEmployeesByPositionsAndLevel(new List<string> { "3000" }, new List<string> { "31" }, new List<byte> { 31 }, "SA")));
        }

        [Fact]
        public void Names_AndMiniInfo_WithTheAppsWhatsappNumber()
        {
            var repo = Employees();
            Assert.Equal("نور علي", repo.GetEmployeeName(30002).Arabic_Name);
            Assert.Equal("Nour Ali", repo.GetEmployeeNameByUserCode(30002).English_Name);
            Sql("INSERT INTO EmployeeMobileAppData (EmployeeCode, WhatsappNumberKey, WhatsappNumber) VALUES (30002, '+20', '1001')");
            var mini = repo.GetEmpMiniInfo(30002);
            // Mobile joins the app row's key and number: '+20' + '1001' = '+201001'. 30001 has no
            // app row, so its Mobile is null.
            Assert.Equal((30002, "3000", "+201001"), (mini.UserId, mini.SectionCode, mini.Mobile));
            Assert.Null(repo.GetEmpMiniInfo(30001).Mobile);
        }
    }
}
