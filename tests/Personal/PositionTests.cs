/*
 * Exercises the position repository against a SQL Server test database. Each test seeds rows with
 * raw SQL and then reads them back through a fresh repository from Repo(). The tests cover lookups
 * by code, employee, level and group, budgeted positions per section, and the salary-range check.
 */
using System.Collections.Generic;
using System.Linq;
using BLL.Personal;
using Models.Base;
using Tests.Database;
using Xunit;

namespace Tests.Personal
{
    /// <summary>Positions: lookups, budgeted positions of sections 302xx, groups and salary ranges (codes 302xx).</summary>
    public class PositionTests : PersonalDb
    {
        public PositionTests(SqlServerFixture db) : base(db) { }

        /// <summary>
        /// A new repository is built for every call, so no state carries between assertions.
        /// English is passed, which gives the English names the Driver checks expect.
        /// </summary>
        PositionRepository Repo() => new PositionRepository(Cs, Languages.English);

        [Fact]
        public void Lookups_ByCodeEmployeeLevelAndGroup()
        {
            Sql("INSERT INTO PositionsGroup (PositionGroupCode, Name, Closed) VALUES (30201, 'Open', NULL), (30202, 'Shut', 0);"
                + "INSERT INTO Positions (PositionCode, Name, Arabic_Name, LevelCode, PositionGroupCode) VALUES ('30201', 'Driver', 'سائق', 32, 30201)");
            // Position 30 must already exist with a 3000 to 6000 salary range; the salary theory
            // below relies on the same range.
            Assert.Equal((3000.0, 6000.0), (Repo().GetById("30").MinimumSalary.Value, Repo().GetById("30").MaximumSalary.Value));
            Assert.Contains(Repo().GetAll(), p => p.PositionCode == "30201" && p.Name == "Driver");
            Assert.Equal("Worker", Repo().GetPositionsByEmpCode(30002).Name);
            Assert.Null(Repo().GetPositionsByEmpCode(-1));
            Assert.Contains(Repo().GetAllPositions(DropDownTextKinds.Name), p => p.Name == "Driver");
            // With the Code_Arabic kind, the expected display text joins code and name as 30201 -
            // Driver.
            Assert.Contains(Repo().GetAllPositions(DropDownTextKinds.Code_Arabic), p => p.Name == "30201 - Driver");
            Assert.Equal(new[] { "30201" }, Repo().GetAllPositionsByLevelCode(new List<byte?> { 32 }).Select(p => p.PositionCode));
            Assert.Equal(new[] { "30201" }, Repo().GetAllPositionsByGroupCode(new List<int?> { 30201 }).Select(p => p.PositionCode));
            var groups = Repo().GetPositionsGroupList().Select(g => g.PositionGroupCode).ToList();
            Assert.Contains(30201, groups);
            // Group 30201, whose Closed is NULL, is listed, while 30202, whose Closed is 0, is
            // not.
            Assert.DoesNotContain(30202, groups);
        }

        [Fact]
        public void BudgetedPositions_OfASectionOrSections()
        {
            Sql("INSERT INTO Budget (SectionCode, PositionCode, Budget, Actual) VALUES ('30201', '30', 1, 1), ('30202', '31', 2, 2)");
            Assert.Equal(new[] { "30" }, Repo().GePositionCodes("30201"));
            Assert.Equal("30 - Foreman", Repo().GetPositionsBySection("30201").Single().Name);
            Assert.Equal(new[] { "30", "31" }, Repo().GetPositionsBySections(new List<string> { "30201", "30202" }).Select(p => p.PositionCode).OrderBy(p => p));
            // A null section is expected to return positions across sections, so position 31 from
            // section 30202 appears.
            Assert.Contains(Repo().GetPositionsBySection(null), p => p.PositionCode == "31");
            Assert.Equal("Worker", Repo().GetAllPositionsBySectionCode("30202").Single().Name);
            Assert.Equal(2, Repo().GetAllPositionsBySectionsCode(new List<string> { "30201", "30202" }).Count);
        }

        /// <summary>
        /// Position 30's range is 3000 to 6000. A salary of 2000 is outside with status 1 (below),
        /// 7000 is outside with status 2 (above), and 4000 is inside with status 0. Position 32
        /// reports inside with status 0 even for 99999.
        /// </summary>
        [Theory]
        [InlineData("30", 2000, true, 1)]
        [InlineData("30", 7000, true, 2)]
        [InlineData("30", 4000, false, 0)]
        [InlineData("32", 99999, false, 0)]
        public void SalaryRange_TellsBelowOrAbove(string position, double salary, bool outside, int status)
        {
            Assert.Equal(outside, Repo().CheckIsOverloadBudget(position, salary, out int s));
            Assert.Equal(status, s);
        }
    }
}
