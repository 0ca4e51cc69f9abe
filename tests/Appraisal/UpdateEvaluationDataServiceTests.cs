/*
 * Tests UpdateEvaluationDataService on the appraisal schema. Seed employees 95001 and 95002 under
 * evaluation type 9501 cover the lookup and filter tests. Each other test inserts its own
 * evaluations, categories and items with plain SQL under a type code of its own, 9502 to 9504, so
 * per-type counts stay apart from other tests. The service comes from AppraisalServices, and
 * results are checked on the returned models or by counting rows on a separate connection.
 */
using System.Collections.Generic;
using System.Linq;
using Models.Appraisal;
using Models.Base;
using Tests.Database;
using Xunit;

namespace Tests.Appraisal
{
    [Collection("db")]
    public class UpdateEvaluationDataServiceTests
    {
        readonly string cs;

        public UpdateEvaluationDataServiceTests(SqlServerFixture db)
        {
            cs = db.ConnectionString;
        }

        T Sql<T>(string sql, object args = null) => AppraisalServices.Sql<T>(cs, sql, args);

        /// <summary>
        /// Inserts an evaluation header with CreatedBy and CreationDate filled and returns its
        /// identity; the period defaults to 1, the one the lookup test searches.
        /// </summary>
        int Evaluation(int employee, int type, int period = 1) => Sql<int>("INSERT INTO appraisal.EmployeeEvaluation (EmployeeCode, EvaluationTypeCode, "
            + "EvaluationPeriodCode, CreatedBy, CreationDate) VALUES (@employee, @type, @period, 1, '2020-01-01'); SELECT CAST(SCOPE_IDENTITY() AS int)", new { employee, type, period });

        /// <summary>
        /// Adds one category with appraisal category 1 and one item per evaluator code, then
        /// returns the category code; with no evaluators the category stays empty.
        /// </summary>
        int Category(int evaluation, params int[] evaluators)
        {
            int code = Sql<int>("INSERT INTO appraisal.EmployeeEvaluationCategory (EmployeeEvaluationCode, AppraisalCategoryCode) VALUES (@evaluation, 1); "
                + "SELECT CAST(SCOPE_IDENTITY() AS int)", new { evaluation });
            foreach (var by in evaluators)
                Sql<int>("INSERT INTO appraisal.EmployeeEvaluationItem (EmployeeEvaluationCategoryCode, EvaluatedByEmpCode) VALUES (@code, @by)", new { code, by });
            return code;
        }

        /// <summary>An evaluation with items by 1 and 2 (first category) and 3 (second), and another evaluation with an item by 4.</summary>
        int WithItems(int type)
        {
            int evaluation = Evaluation(95001, type);
            Category(evaluation, 1, 2);
            Category(evaluation, 3);
            // Employee 95002's evaluation shares the type but holds item 4, so any result
            // containing 4 would show a query reaching past the given evaluation.
            Category(Evaluation(95002, type), 4);
            return evaluation;
        }

        /// <summary>
        /// The evaluation table is aliased e, and the caller's WHERE or JOIN text is appended after
        /// it, so that text can refer to e.
        /// </summary>
        int Count(string where, object args) => Sql<int>("SELECT COUNT(*) FROM appraisal.EmployeeEvaluation e " + where, args);

        [Theory]
        [InlineData(Languages.English, "Analyst", "Finance", "Support")]
        [InlineData(Languages.Arabic, "محلل", "المالية", "الدعم")]
        public void GetUpdateEvaluationData_NamesPositionDepartmentAndDivisionInTheLanguage(Languages language, string position, string department, string division)
        {
            using (var s = new AppraisalServices(cs))
            {
                // Only 95001 has a type 9501 evaluation in period 1, so exactly one row is
                // expected; DepartmentCode comes back as the string 9501.
                var found = Assert.Single(s.EvaluationData.GetUpdateEvaluationData(new PositionsAppraisalElementSrch { EvaluationTypeCode = 9501, EvaluationPeriodCode = 1 }, language));
                Assert.Equal((95001, "9501"), (found.EmployeeCode, found.DepartmentCode));
                Assert.Equal((position, department, division), (found.PositionName, found.DepartmentName, found.DivisionName));
            }
        }

        [Theory]
        [InlineData(null, null, 95001, 95002)]
        [InlineData("9502", null, 95002)]
        [InlineData(null, "9501", 95001)]
        [InlineData(null, "9999")]
        public void GetUpdateEvaluationData_FiltersByDepartmentAndPosition_AndLeavesMissingNamesNull(string department, string position, params int[] employees)
        {
            using (var s = new AppraisalServices(cs))
            {
                var found = s.EvaluationData.GetUpdateEvaluationData(new PositionsAppraisalElementSrch { EvaluationTypeCode = 9501, DepartmentCode = department, PositionCode = position }, Languages.English);
                Assert.Equal(employees, found.Select(p => p.EmployeeCode));
                // 95002's department is named Sales, but its position and division have no names.
                // The row must still appear, with those two names null.
                Assert.All(found.Where(p => p.EmployeeCode == 95002), p => Assert.Equal(("Sales", null, null), (p.DepartmentName, p.PositionName, p.DivisionName)));
            }
        }

        [Fact]
        public void Save_WritesEveryEvaluationOfTheList()
        {
            Evaluation(95001, 9502);
            // This evaluation's creator and creation date are cleared, so the test can check that
            // the save keeps them as read rather than refilling them.
            Sql<int>("UPDATE appraisal.EmployeeEvaluation SET CreatedBy = NULL, CreationDate = NULL WHERE EmployeeEvaluationCode = @e", new { e = Evaluation(95002, 9502) });
            using (var s = new AppraisalServices(cs))
            {
                var list = s.EvaluationData.GetUpdateEvaluationData(new PositionsAppraisalElementSrch { EvaluationTypeCode = 9502 }, Languages.English).ToList();
                // 87.5 is exact as a double, so the equality in the SQL count below matches.
                list.ForEach(p => { p.Percentage = 87.5; p.Status = 2; p.NotEvaluated = true; });
                Assert.Equal(2, s.EvaluationData.Save(list));
            }
            Assert.Equal(2, Count("WHERE EvaluationTypeCode = 9502 AND Percentage = 87.5 AND Status = 2 AND NotEvaluated = 1", null));
            // Only the cleared evaluation still has both columns null after the save.
            Assert.Equal(1, Count("WHERE EvaluationTypeCode = 9502 AND CreatedBy IS NULL AND CreationDate IS NULL", null));
        }

        [Fact]
        public void GetEmployeeEvaluationItem_GivesTheItemsOfTheEvaluationsCategories()
        {
            int evaluation = WithItems(9503);
            using (var s = new AppraisalServices(cs))
            {
                // Only the items of this evaluation's two categories, by evaluators 1, 2 and 3,
                // are expected. They are sorted so that the comparison does not depend on row
                // order.
                Assert.Equal(new[] { 1, 2, 3 }, s.EvaluationData.GetEmployeeEvaluationItem(evaluation).Select(p => p.EvaluatedByEmpCode).OrderBy(p => p));
                // A new evaluation with no categories gives an empty list, not null.
                Assert.Empty(s.EvaluationData.GetEmployeeEvaluationItem(Evaluation(95001, 9503)));
            }
        }

        [Fact]
        public void DeleteEvaluation_RemovesOnlyItsItems_KeepingHeaderAndCategories()
        {
            int evaluation = WithItems(9504);
            using (var s = new AppraisalServices(cs))
            {
                // The call returns the number of rows removed: this evaluation's three items. A
                // repeated call finds none, and a null code removes nothing.
                Assert.Equal(3, s.EvaluationData.DeleteEvaluation(evaluation));
                Assert.Equal(0, s.EvaluationData.DeleteEvaluation(evaluation));
                Assert.Equal(0, s.EvaluationData.DeleteEvaluation(null));
            }
            // Both headers of type 9504 remain.
            Assert.Equal(2, Count("WHERE EvaluationTypeCode = 9504", null));
            Assert.Equal(2, Sql<int>("SELECT COUNT(*) FROM appraisal.EmployeeEvaluationCategory WHERE EmployeeEvaluationCode = @evaluation", new { evaluation }));
            // The only item left under type 9504 is the one by evaluator 4, on the other
            // employee's evaluation.
            Assert.Equal(1, Count("JOIN appraisal.EmployeeEvaluationCategory c ON c.EmployeeEvaluationCode = e.EmployeeEvaluationCode "
                + "JOIN appraisal.EmployeeEvaluationItem i ON i.EmployeeEvaluationCategoryCode = c.EmployeeEvaluationCategoryCode WHERE EvaluationTypeCode = 9504", null));
        }
    }
}
