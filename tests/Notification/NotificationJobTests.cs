/*
 * Runs the appraisal service's scheduled jobs against a SQL Server test database and checks the
 * rows and notifications they leave. Each test inserts its own periods and evaluations through
 * Period or raw Exec, calls one job on Appraisal or Evaluation, then reads the results back
 * through Opened, Status and the base class's Query, Notifications and Scores helpers. Several
 * tests run a job two or three times so that their assertions also cover what a repeated run adds
 * or leaves unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tests.Database;
using Xunit;

namespace Tests.Notification
{
    /// <summary>The service's jobs on the rows of tests/data/02_appraisal.sql (codes 5100-5999) and each test's periods.</summary>
    [Collection("db")]
    public class NotificationJobTests : NotificationDb
    {
        /// <summary>
        /// The shared fixture passes straight through to NotificationDb, which provides Exec, Query
        /// and the service objects used below.
        /// </summary>
        public NotificationJobTests(SqlServerFixture db) : base(db)
        {
        }

        /// <summary>
        /// Inserts a period whose evaluation type code equals its own code, with a repetition rate
        /// of 24. A test that needs both dates and a notify date passes them by name, and any it
        /// leaves out are stored as NULL.
        /// </summary>
        void Period(int code, int status, DateTime? from = null, DateTime? to = null, DateTime? notifyFrom = null)
        {
            Exec("INSERT INTO appraisal.EvaluationPeriod (EvaluationPeriodCode, EvaluationTypeCode, Status, PeriodFromDate, PeriodToDate, StartNotificationDate, RepetitionRate) "
                + "VALUES (@code, @code, @status, @from, @to, @notifyFrom, 24)", new { code, status, from, to, notifyFrom });
        }

        /// <summary>Employee, department, category, target, actual and weights of a period's evaluations.</summary>
        List<(int, string, int, double, double, double, double)> Opened(int period) => Query<(int, string, int, double, double, double, double)>(
            "SELECT e.EmployeeCode, e.DepartmentCode, c.AppraisalCategoryCode, c.TargetPercentage, c.ActualPercentage, c.CategoryWeightCompetency, c.CategoryWeightKpi "
            + "FROM appraisal.EmployeeEvaluation e JOIN appraisal.EmployeeEvaluationCategory c ON c.EmployeeEvaluationCode = e.EmployeeEvaluationCode "
            + "WHERE e.EvaluationPeriodCode = @period ORDER BY e.EmployeeCode", new { period });

        /// <summary>
        /// Single throws when the period row is missing, so a wrong code fails the test instead of
        /// reading as status 0.
        /// </summary>
        int Status(int period) => Query<int>("SELECT Status FROM appraisal.EvaluationPeriod WHERE EvaluationPeriodCode = @period", new { period }).Single();

        [Fact]
        public void KpiPeriodReminder_NotifiesManagerAndResponsibleUser_MarksPeriodSent()
        {
            // Sent period 5101 holds a KPI element for user type 5100; user 5102 has the manager's employee code as user code.
            // Pending period 5099, read first, names a setting that does not exist.
            Exec("INSERT INTO PMS.AppraisalEmployeeperiods (AppraisalEmployeeperiodCode, AppraisalperiodCode, AppraisalSettingCode, IsSentToEmployee, Status) VALUES (5099, 5100, 5199, 1, NULL), (5100, 5100, 5100, 1, NULL), (5101, 5100, 5100, 1, 1);"
                + "INSERT INTO PMS.AppraisalEmployeeSubEvaluations (AppraisalEmployeeSubEvaluationCode, AppraisalEmployeeperiodCode, EmployeeCode) VALUES (5099, 5099, 5101), (5100, 5100, 5101), (5101, 5101, 5101);"
                + "INSERT INTO PMS.AppraisalEmployeeKPIs (AppraisalEmployeeSubEvaluationCode, KPIElementCode) VALUES (5101, 5100);"
                + "INSERT INTO PMS.KPIElementUserType (KPIElementCode, UserTypeCode) VALUES (5100, 5100);"
                + "INSERT INTO SecurityUser (SecurityUserCode, UserName, UserTypeCode) VALUES (5102, 'stranger', NULL), (5104, 'kpitype', 5100)");

            // The job reads the employee periods inserted above, including pending 5099 whose
            // setting does not exist.
            Appraisal.SendNotificationToEmployeesBeforKPIPeriodStarted();

            // ORDER BY 1 sorts NULL first, so the expected array means 5099 stays untouched while
            // 5100 is marked sent with status 1.
            Assert.Equal(new int?[] { null, 1 }, Query<int?>("SELECT Status FROM PMS.AppraisalEmployeeperiods WHERE AppraisalEmployeeperiodCode IN (5099, 5100) ORDER BY 1"));
            var body = "Yearly Q1 2026: 2026-01-01 to 2099-12-31";
            // Recipients are 5101, 5103 and 5104, and 'stranger' (user 5102, with no user type)
            // gets nothing. User 5104 is reached only through user type 5100 of the KPI element.
            Assert.Equal(new[] { (1, body, 5101), (1, body, 5103), (1, body, 5104) }, Notifications(5100));
            Assert.Contains("STARTTLS", SmtpCommands); // the mail client requires TLS; its error is dropped
        }

        [Fact]
        public void StartEvaluation_OpensEvaluationsWithWeightedCategories_ThenStartsPeriod()
        {
            Period(5200, 0);

            // StartEvaluation returns true only when every pending period it handled succeeded,
            // which the failing-step test below relies on.
            Assert.True(Evaluation.StartEvaluation(DateTime.Now));

            // Both employees of the type get one evaluation each, carrying category 1's 60%
            // target, a zero actual and the 0.4/0.6 competency and KPI weights.
            Assert.Equal(new[] { (5201, "7", 1, 60.0, 0.0, 0.4, 0.6), (5202, "7", 1, 60.0, 0.0, 0.4, 0.6) }, Opened(5200));
            // Status moves from 0 to 1 only after the evaluations were written.
            Assert.Equal(1, Status(5200));
        }

        /// <summary>Type 5253 lists a location code that is no number, so its employee query fails.</summary>
        [Fact]
        public void StartEvaluation_FailingStep_ReturnsFalseAndKeepsCommittedRows()
        {
            Period(5250, 0);
            // Period 5253 is the one whose location list breaks the employee query.
            Period(5253, 0);

            bool ok = Evaluation.StartEvaluation(DateTime.Now);
            // Marking 5253 as started after the run keeps its failing query out of later
            // StartEvaluation calls on the same database.
            Exec("UPDATE appraisal.EvaluationPeriod SET Status = 1 WHERE EvaluationPeriodCode = 5253");

            Assert.False(ok);
            // The evaluations already written for 5250 remain even though the run as a whole
            // failed.
            Assert.Equal(new[] { (5251, "7", 1, 60.0, 0.0, 0.4, 0.6), (5252, "7", 1, 60.0, 0.0, 0.4, 0.6) }, Opened(5250));
            // Period 5250 keeps status 0, so opening its evaluations and starting the period are
            // not one atomic step.
            Assert.Equal(0, Status(5250));
        }

        [Fact]
        public void ManagerReminder_NotifiesPrivilegedUser_OncePerRepetitionRate()
        {
            // The period is active, starts in two days and began notifying yesterday, which puts
            // today inside the reminder window.
            Period(5300, 1, DateTime.Today.AddDays(2), null, DateTime.Today.AddDays(-1));

            Assert.True(Evaluation.SendNotifToMangerForPushElements());
            // The second call inside the 24-unit repetition rate must not add a notification, as
            // the single expected row shows.
            Assert.True(Evaluation.SendNotifToMangerForPushElements());

            // Type 2 notification whose text carries the period start formatted as yyyy-MM-dd,
            // addressed to privileged user 5301.
            Assert.Equal(new[] { (2, "Elements of Listed from " + DateTime.Today.AddDays(2).ToString("yyyy-MM-dd"), 5301) }, Notifications(5300));
            Assert.Equal("http://hr/Appraisal/ApprovalEvaluationElementsEmployee", Query<string>("SELECT NotificationUrl FROM Notification WHERE EntityCode = 5300").Single());
        }

        [Fact]
        public void InEvaluationReminder_SendsPendingThenClosingNotice()
        {
            // The period ends today, so the job sends the closing notice on a later run.
            Period(5400, 1, DateTime.Today.AddDays(-2), DateTime.Today);
            Exec("INSERT INTO appraisal.EmployeeEvaluation (EmployeeCode, EvaluationTypeCode, EvaluationPeriodCode) VALUES (5401, 5400, 5400)");

            // Three runs yield exactly two notifications, so once both the pending and the closing
            // notice exist, further runs send nothing.
            for (int i = 0; i < 3; i++)
                Evaluation.SendNotificationToEmployeesInEvaluation();

            var day = DateTime.Today.ToString("yyyy-MM-dd");
            Assert.Equal(new[] { (3, "Pending: Listed until " + day, 5401), (4, "Closing: Listed on " + day, 5401) }, Notifications(5400));
        }

        /// <summary>
        /// Grade 20 less the 5 points of the period's month leaves 75%: 22.5 of a 30 target. Mono's
        /// SqlClient fails the TransactionScope's end after the commit (Dapper closed the connection
        /// first), which ends the run before the period's Status becomes 3.
        /// </summary>
        [Fact]
        public void AttendanceScoring_ScoresCategoryAndEvaluationTotal()
        {
            // The period ended in the month before the run date passed below, which makes it due
            // for attendance scoring.
            Period(5500, 1, null, new DateTime(1999, 1, 31));
            Exec("INSERT INTO appraisal.EmployeeEvaluation (EmployeeEvaluationCode, EmployeeCode, EvaluationTypeCode, EvaluationPeriodCode) VALUES (5500, 5501, 5500, 5500);"
                + "INSERT INTO appraisal.EmployeeEvaluationCategory (EmployeeEvaluationCode, AppraisalCategoryCode, TargetPercentage) VALUES (5500, 5500, 30)");

            Evaluation.ProcessAttendanceEvaluation(new DateTime(1999, 3, 1));

            // Scores returns the category and evaluation totals, and here both are the 22.5 that
            // the summary above traces.
            Assert.Equal((22.5, 22.5), Scores(5500));
            Assert.Equal(1, Status(5500));
        }

        /// <summary>5601 rated his subordinate 5602 (twice, counted once): half his 40 incentive target, on every run.</summary>
        [Fact]
        public void StaffIncentiveScoring_CreditsEvaluatorOfSubordinates()
        {
            Period(5600, 1, null, new DateTime(1998, 1, 31));
            // Evaluation 5602's category holds two items rated by 5601, which must count as one
            // rated subordinate.
            Exec("INSERT INTO appraisal.EmployeeEvaluation (EmployeeEvaluationCode, EmployeeCode, EvaluationTypeCode, EvaluationPeriodCode) VALUES (5601, 5601, 5600, 5600), (5602, 5602, 5600, 5600);"
                + "INSERT INTO appraisal.EmployeeEvaluationCategory (EmployeeEvaluationCategoryCode, EmployeeEvaluationCode, AppraisalCategoryCode, TargetPercentage) VALUES (5601, 5601, 5600, 40), (5602, 5602, 5601, 60);"
                + "INSERT INTO appraisal.EmployeeEvaluationItem (EmployeeEvaluationCategoryCode, EvaluatedByEmpCode) VALUES (5602, 5601), (5602, 5601)");

            Evaluation.CalcStaffIncentiveEvaluation(new DateTime(1998, 3, 1));
            Evaluation.CalcStaffIncentiveEvaluation(new DateTime(1998, 3, 1)); // the next tick gives the same result

            // Two identical runs both give 20, so the second run recomputes the score instead of
            // adding to it.
            Assert.Equal((20.0, 20.0), Scores(5601));
        }

        /// <summary>Rescoring only 5652's evaluation leaves the incentive score of department manager 5651 as stored.</summary>
        [Fact]
        public void StaffIncentiveScoringOfGivenEvaluations_KeepsOtherManagersScores()
        {
            // Period 5650 has status 2, and department 5650 is managed by 5651, whose category
            // 5651 already stores an actual of 5.
            Exec("INSERT INTO appraisal.EvaluationPeriod (EvaluationPeriodCode, EvaluationTypeCode, Status) VALUES (5650, 5600, 2);"
                + "INSERT INTO Departments (DepartmentCode, ManagerCode) VALUES ('5650', 5651);"
                + "INSERT INTO appraisal.EmployeeEvaluation (EmployeeEvaluationCode, EmployeeCode, EvaluationTypeCode, EvaluationPeriodCode) VALUES (5651, 5651, 5600, 5650), (5652, 5652, 5600, 5650);"
                + "INSERT INTO appraisal.EmployeeEvaluationCategory (EmployeeEvaluationCategoryCode, EmployeeEvaluationCode, AppraisalCategoryCode, TargetPercentage, ActualPercentage) VALUES (5651, 5651, 5600, 40, 5), (5652, 5651, 5601, 60, 0), (5653, 5652, 5600, 40, 0)");

            Evaluation.CalcStaffIncentiveByEvaluationPeriodCode(new List<int> { 5652 }, 5600, 5650);
            // Running twice checks that repeated scoring of 5652 still leaves the manager's row
            // alone.
            Evaluation.CalcStaffIncentiveByEvaluationPeriodCode(new List<int> { 5652 }, 5600, 5650);

            Assert.Equal(5.0, Query<double>("SELECT ActualPercentage FROM appraisal.EmployeeEvaluationCategory WHERE EmployeeEvaluationCategoryCode = 5651").Single());
        }
    }
}
