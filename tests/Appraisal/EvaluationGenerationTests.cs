/*
 * Seeds evaluation types, their employees, categories, periods and repeat dates with raw SQL on
 * the shared db collection, runs UpdateEmployeeEvaluation for one type and period, then reads back
 * the EmployeeEvaluation rows it wrote. Each case uses its own 95xx type code so that rows left by
 * other cases never match its queries. Type has to run before any row that refers to the type, and
 * Run opens and disposes its own AppraisalServices for each call.
 */
using System.Linq;
using Models.Appraisal;
using Tests.Database;
using Xunit;

namespace Tests.Appraisal
{
    /// <summary>
    /// UpdateEmployeeEvaluation. Under Mono each employee's TransactionScope throws on dispose after
    /// the server committed (see DB_TEST_CONVENTIONS: connections closed inside the scope), so the
    /// job returns false after the first employee it writes; these cases therefore pick at most one
    /// employee and check what is written, and the return value only where no scope is opened.
    /// </summary>
    [Collection("db")]
    public class EvaluationGenerationTests
    {
        /// <summary>
        /// Connection string of the shared SQL Server fixture; every helper passes it explicitly to
        /// the static AppraisalServices calls.
        /// </summary>
        readonly string cs;

        public EvaluationGenerationTests(SqlServerFixture db)
        {
            cs = db.ConnectionString;
        }

        T Sql<T>(string sql, object args = null) => AppraisalServices.Sql<T>(cs, sql, args);

        /// <summary>
        /// Inserts the type with only its code, then applies the caller's text as the SET list of a
        /// separate UPDATE, so a case can name any subset of columns; the text is spliced in as
        /// SQL, so it must be a valid assignment list.
        /// </summary>
        void Type(int type, string columns)
        {
            Sql<int>("INSERT INTO appraisal.EvaluationType (EvaluationTypeCode) VALUES (@type)", new { type });
            Sql<int>($"UPDATE appraisal.EvaluationType SET {columns} WHERE EvaluationTypeCode = @type", new { type });
        }

        /// <summary>
        /// Returns the job's own result; the connection string goes both to the services object and
        /// to the call itself.
        /// </summary>
        bool Run(int type, int period)
        {
            using (var s = new AppraisalServices(cs))
                return s.EvaluationData.UpdateEmployeeEvaluation(cs, type, period);
        }

        /// <summary>
        /// Employee codes evaluated for the type in any period, sorted so Assert.Equal compares the
        /// arrays in order.
        /// </summary>
        int[] Evaluated(int type) => AppraisalServices.Query<int>(cs, "SELECT EmployeeCode FROM appraisal.EmployeeEvaluation WHERE EvaluationTypeCode = @type ORDER BY EmployeeCode", new { type });

        [Fact]
        public void UpdateEmployeeEvaluation_WritesHeaderAndWeightedCategoriesForTheTypesEmployee()
        {
            Type(9510, "IsSpecificEmployees = 1");
            // Positional insert of employee 95001 with division, department and section codes,
            // which the header row is expected to copy.
            Sql<int>("INSERT INTO appraisal.EvaluationTypeEmployee VALUES (9510, 95001, '9501', '9502', '7')");
            // Category 3 has Percentage 0 and is expected to be left out, while category 2's NULL
            // competency weight is expected to stay NULL instead of becoming 0.
            Sql<int>("INSERT INTO appraisal.EvaluationTypeCategory (EvaluationTypeCode, AppraisalCategoryCode, Percentage, WeightCompetency, WeightKpi) "
                + "VALUES (9510, 1, 60, 0.4, 0.6), (9510, 2, 40, NULL, 1), (9510, 3, 0, 1, 0)");
            Run(9510, 77);
            var header = AppraisalServices.Query<EmployeeEvaluationModel>(cs, "SELECT * FROM appraisal.EmployeeEvaluation WHERE EvaluationTypeCode = 9510").Single();
            // A new header carries the requested period 77, status 0, percentage 0.0 and CreatedBy
            // 1.
            Assert.Equal((95001, 77, "9501", "9502", "7", (byte)0, 0.0, 1),
                (header.EmployeeCode, header.EvaluationPeriodCode, header.DivisionCode, header.DepartmentCode, header.SectionCode, header.Status, header.Percentage, header.CreatedBy));
            var categories = AppraisalServices.Query<EmployeeEvaluationCategoryModel>(cs, "SELECT c.* FROM appraisal.EmployeeEvaluationCategory c JOIN appraisal.EmployeeEvaluation e "
                + "ON e.EmployeeEvaluationCode = c.EmployeeEvaluationCode WHERE EvaluationTypeCode = 9510 ORDER BY AppraisalCategoryCode");
            // TargetPercentage comes from the type's Percentage and ActualPercentage starts at 0.
            Assert.Equal(new[] { (1, 60.0, 0.0, (double?)0.4, (double?)0.6), (2, 40, 0, null, 1) },
                categories.Select(c => (c.AppraisalCategoryCode, c.TargetPercentage, c.ActualPercentage, c.CategoryWeightCompetency, c.CategoryWeightKpi)));
        }

        /// <summary>Pool: 95021 level 121 active hired 1931-06-01; 95022 level 122 inactive hired 1931-07-01; 95023 as 95021 but resigned.</summary>
        [Theory]
        [InlineData(9521, "FromLevelCode = 121, ToLevelCode = 121", 95021)]
        [InlineData(9522, "FromLevelCode = 122, ToLevelCode = 122", 95022)]
        [InlineData(9523, "FromLevelCode = 122, ToLevelCode = 122, IsActiveOnly = 1")]
        [InlineData(9524, "FromLevelCode = 120, ToLevelCode = 120, LevelCodes = '122,125'", 95022)]
        [InlineData(9525, "FromLevelCode = 121, ToLevelCode = 122, FromHiringDate = '1931-06-02'", 95022)]
        [InlineData(9526, "FromLevelCode = 121, ToLevelCode = 122, ToHiringDate = '1931-06-30'", 95021)]
        [InlineData(9527, "LevelCodes = '122'", 95022)]
        public void UpdateEmployeeEvaluation_FilterTypesPickEmployeesInRangeOrListAndNotResigned(int type, string filter, params int[] expected)
        {
            // Case 9523 passes no expected codes, so params gives an empty array: only 95022 is at
            // level 122 and IsActiveOnly drops it as inactive. In 9524 the range matches nobody
            // and the list adds 95022, and resigned 95023 never appears.
            Type(type, filter);
            Run(type, 1);
            Assert.Equal(expected, Evaluated(type));
        }

        [Theory]
        [InlineData(9531, 1, 95021)]
        [InlineData(9532, 2, 95022)]
        public void UpdateEmployeeEvaluation_RepeatedTypeFromStep2_TakesTheStepsHiringWindow(int type, int step, int expected)
        {
            // The level range covers both employees, but this hiring window on its own admits only
            // 95021.
            Type(type, "IsRepeated = 1, FromLevelCode = 121, ToLevelCode = 122, FromHiringDate = '1931-01-01', ToHiringDate = '1931-06-15'");
            // The period reuses the type code as its own code, so each case has a distinct period
            // carrying the step under test.
            Sql<int>("INSERT INTO appraisal.EvaluationPeriod (EvaluationPeriodCode, EvaluationTypeCode, StepNumber) VALUES (@type, @type, @step)", new { type, step });
            // The repeat row for step 2 starts its hiring window after 95021's hire with no end,
            // so step 1 keeps the type's window and yields 95021, while step 2 yields only 95022.
            Sql<int>("INSERT INTO appraisal.EvaluationRepeatDates VALUES (@type, 2, 1, '1931-06-16', NULL)", new { type });
            Run(type, type);
            Assert.Equal(new[] { expected }, Evaluated(type));
        }

        [Theory]
        [InlineData(9541, "IsSpecificEmployees = 1", new[] { 1 })]
        [InlineData(9544, "IsSpecificEmployees = 1, IsRepeated = 1", new[] { 1, 2 })]
        public void UpdateEmployeeEvaluation_SkipsEmployeesEvaluatedForTheTypeInAnyPeriod_UnlessTheTypeRepeats(int type, string columns, int[] periods)
        {
            Type(type, columns);
            Sql<int>("INSERT INTO appraisal.EvaluationTypeEmployee (EvaluationTypeCode, EmployeeCode) VALUES (@type, 95001)", new { type });
            // An existing evaluation in period 1; running period 2 adds a second row for 95001
            // only when the type repeats.
            Sql<int>("INSERT INTO appraisal.EmployeeEvaluation (EmployeeCode, EvaluationTypeCode, EvaluationPeriodCode) VALUES (95001, @type, 1)", new { type });
            Assert.True(Run(type, 2));
            Assert.Equal(periods, AppraisalServices.Query<int>(cs, "SELECT EvaluationPeriodCode FROM appraisal.EmployeeEvaluation WHERE EvaluationTypeCode = @type ORDER BY 1", new { type }));
        }

        [Theory]
        [InlineData(9542, null, true)]
        [InlineData(9543, "IsRepeated = 1, FromLevelCode = 121, ToLevelCode = 121, FromHiringDate = '1931-01-01'", false)]
        public void UpdateEmployeeEvaluation_UnknownTypeWritesNothing_UnknownPeriodOfARepeatedTypeFails(int type, string filter, bool result)
        {
            // Case 9542 never creates the type, so the job gets a type code it does not know.
            if (filter != null)
                Type(type, filter);
            // Period -1 exists in neither case; for the repeated type the missing period makes the
            // run return false, and neither case writes a row.
            Assert.Equal(result, Run(type, -1));
            Assert.Empty(Evaluated(type));
        }
    }
}
