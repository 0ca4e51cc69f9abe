/*
 * Checks EmployeeRepository's manager lookups by unit and its choice of whom an employee may
 * evaluate. Each test passes All, the candidate pool that includes the extra seed employee 30801,
 * and compares sorted codes through Codes. The category theory runs the same target query for each
 * evaluation category, with department 300 and section 3000.
 */
using System.Collections.Generic;
using System.Linq;
using Tests.Database;
using Xunit;

namespace Tests.Personal
{
    /// <summary>EmployeeRepository: managers of units and evaluation targets (30001 manages 30002; seed employee 30801 of section 3000, level 32).</summary>
    public class EvaluationTargetTests : PersonalDb
    {
        public EvaluationTargetTests(SqlServerFixture db) : base(db) { }

        /// <summary>
        /// Shared, read-only pool of candidate codes passed to the evaluation queries.
        /// </summary>
        static readonly List<int> All = new List<int> { 30001, 30002, 30003, 30801 };

        static int[] Codes(IEnumerable<Models.Personal.EmployeeModel> list) => list.Select(e => e.EmployeeCode).OrderBy(c => c).ToArray();

        [Fact]
        public void UnitsAndTheirManagers()
        {
            // Makes 30001 the manager of location 30 so all five lookups below agree on 30001; the
            // last statement of the test undoes this.
            Sql("UPDATE Location SET ManagerCode = 30001 WHERE LocationCode = 30");
            var repo = Employees();
            Assert.Equal(("300", "3000"), (repo.GetDepartmentCodeEmpCode(30002), repo.GetSectionCodeEmpCode(30002)));
            Assert.Equal((30001, 30001, 30001, 30001, 30001), (repo.GetMangerCodeByEmployee(30002), repo.GetMangerCodeBySectionCode("3000"),
                repo.GetMangerCodeByDepCode("300"), repo.GetMangerCodeByDivisionCode("30"), repo.GetMangerCodeByLocationCode(30)));
            Assert.Null(repo.GetMangerCodeBySectionCode("3001"));
            Assert.Contains(repo.GetEmpDataLst(), e => e.EmployeeCode == 30002 && e.SectionCode == "3000");
            // 6001 is not returned for department 300, so only 30002 and 30801 remain of the codes
            // passed in.
            Assert.Equal(new[] { 30002, 30801 }, repo.GetEmployeeCodeList("300", new List<int> { 30002, 30801, 6001 }).OrderBy(c => c));
            Assert.Equal(new[] { 30001, 30002, 30801 }, Codes(repo.GetEmployeesBySectionCode("3000")));
            Assert.Equal(new[] { 30001 }, Codes(repo.GetDepartmentMangerForEvaluation(All, 30002, "SA")));
            int next = repo.GetNextEmployeeCode();
            // The next code must be higher than the highest seed code, and no row may already hold
            // that code or any code above it.
            Assert.True(next > 30801 && Sql<int>("SELECT COUNT(*) FROM Employees WHERE EmployeeCode >= @next", new { next }) == 0);
            Sql("UPDATE Location SET ManagerCode = NULL WHERE LocationCode = 30");
        }

        [Fact]
        public void AllowedEvaluated_ActiveOthers_ByLevelAndDepartment()
        {
            var repo = Employees();
            Assert.Equal(new[] { 30002, 30801 }, Codes(repo.GetAllowedEvaluateForEvaluation(All, "SA", 30001)));
            Assert.Equal(new[] { 30002, 30801 }, Codes(repo.GetAllowedEvaluateByLevelCode(All, "EG", (byte?)31)));
            // Adding 30002 and department 300 to the level-31 query leaves only 30801.
            Assert.Equal(new[] { 30801 }, Codes(repo.GetAllowedEvaluateByLevelCode(All, "EG", 30002, (byte?)31, "300")));
            // With no level, 30001 comes back alongside 30801, and 30002, which is passed here, is
            // not listed.
            Assert.Equal(new[] { 30001, 30801 }, Codes(repo.GetAllowedEvaluateByLevelCode(All, "EG", 30002, null)));
        }

        [Theory]
        [InlineData(2, 30001, new[] { 30002, 30801 })] // by presidents: those 30001 manages, by every management role he has
        [InlineData(1, 30002, new[] { 30001 })]        // by subordinates: 30002's managers
        [InlineData(3, 30002, new[] { 30801 })]        // same department, less the managers
        [InlineData(4, 30002, new[] { 30001, 30801 })] // related sections
        [InlineData(5, 30002, new int[0])]
        public void EvaluationTargets_ByCategory(int category, int evaluator, int[] expected)
        {
            var targets = Employees().GetTargetEmployeeForEvaluation(All, category, evaluator, new List<string> { "3000" }, "SA", "300", "3000");
            Assert.Equal(expected, Codes(targets));
        }
    }
}
