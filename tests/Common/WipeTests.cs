/*
 * Tests for the workflow data wipe repository, run against the shared database through the
 * CommonDb base. Each test seeds marker rows with code 6601 and runs the wipe inside Preserving,
 * which is handed the workflow table list and returns a map from table name to a number that the
 * tests compare with expected row counts. Assertions on rows that only exist mid-test sit inside
 * the callback, and assertions on the repository's result and message come after it.
 */
using System.Collections.Generic;
using System.Linq;
using BLL.Common;
using Models.Base;
using Tests.Database;
using Xunit;

namespace Tests.Common
{
    /// <summary>
    /// The workflow data wipe (codes 66xx). It empties whole tables, so each test keeps the
    /// tables' rows aside and puts them back afterwards.
    /// </summary>
    public class WipeTests : CommonDb
    {
        public WipeTests(SqlServerFixture db) : base(db) { }

        /// <summary>
        /// Lists the dbo tables named WF… plus Notification and NotificationUser, so Preserving
        /// covers every table a wipe can empty.
        /// </summary>
        string[] WorkflowTables() => Rows<string>("SELECT TABLE_NAME FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_SCHEMA = 'dbo' "
            + "AND (TABLE_NAME LIKE 'WF%' OR TABLE_NAME IN ('Notification', 'NotificationUser'))").ToArray();

        /// <summary>
        /// Seeds one row per request table and two notifications, of type 6601 (module 1) and 6602
        /// (module 3). The first test expects only 6602 to survive. The EmailTemplateType rows are
        /// deleted before insert so a rerun doesn't hit duplicate keys, and IDENTITY_INSERT lets
        /// the notifications take explicit codes.
        /// </summary>
        void Requests() => Sql("INSERT INTO WF_VacationRequest (VacationRequestId) VALUES (6601); INSERT INTO WF_LoanRequest (LoanRequestId, EmployeeId, RequestDate) VALUES (6601, 6001, '2031-01-01');"
            + "INSERT INTO WF_MasterRequests (RequestTypeId) VALUES (6601); INSERT INTO WF_EmployeeTrack (EmployeeCode) VALUES (6601);"
            + "INSERT INTO WF_PromotionRequest (EmployeeCode, CreationDate) VALUES (6601, '2031-01-01');"
            + "DELETE FROM EmailTemplateType WHERE EmailTemplateTypeCode > 6600; INSERT INTO EmailTemplateType (EmailTemplateTypeCode, AppModuleCode) VALUES (6601, 1), (6602, 3);"
            + "SET IDENTITY_INSERT Notification ON; INSERT INTO Notification (NotificationCode, NotificationTypeCode) VALUES (6601, 6601), (6602, 6602);"
            + "INSERT INTO NotificationUser (NotificationCode, UserCode) VALUES (6601, 1), (6602, 1)");

        [Fact]
        public void FullWipe_EmptiesTheRequestTablesAndWorkflowNotifications()
        {
            string message = null;
            var repo = new RebootWorkflowDatatRepository(Cs, Languages.English);
            var after = Preserving(WorkflowTables(), () =>
            {
                Requests();
                // The message is passed by ref and stays null when every table is cleared.
                repo.DeleteAllWorkflowData(ref message);
                Assert.Equal(new[] { 6602 }, Rows<int>("SELECT NotificationCode FROM Notification WHERE NotificationCode > 6600"));
                Assert.Equal(new[] { 6602 }, Rows<int>("SELECT NotificationCode FROM NotificationUser WHERE NotificationCode > 6600"));
            });
            // A full success is OperationResult 1 with no message.
            Assert.Equal((1, (string)null), (repo.OperationResult, message));
            Assert.All(new[] { "WF_VacationRequest", "WF_LoanRequest", "WF_MasterRequests", "WF_EmployeeTrack", "WF_PromotionRequest" }, t => Assert.Equal(0, after[t]));
        }

        [Fact]
        public void FullWipe_NamesTheRequestTypesWhoseTablesFailed()
        {
            string message = null;
            var repo = new RebootWorkflowDatatRepository(Cs, Languages.English);
            var after = Preserving(WorkflowTables(), () =>
            {
                Requests();
                // Renaming the loan signature table makes the loan part of the wipe fail, so the
                // wipe has to report it.
                Sql("ALTER TABLE WF_LoanRequestSignature RENAME TO zz_Loan");
                try
                {
                    repo.DeleteAllWorkflowData(ref message);
                }
                finally
                {
                    // The rename is undone in finally so later tests find the table even if the
                    // wipe throws.
                    Sql("ALTER TABLE zz_Loan RENAME TO WF_LoanRequestSignature");
                }
                // The failed type keeps its rows.
                Assert.Equal(1, Sql<int>("SELECT COUNT(*) FROM WF_LoanRequest WHERE LoanRequestId = 6601"));
            });
            Assert.Equal(2, repo.OperationResult);
            // The message names each failed request type, here only Loan.
            Assert.Equal("Workflow data was cleared, but some rows could not be deleted: Loan", message);
            // The other types are still wiped despite the loan failure.
            Assert.Equal(0, after["WF_VacationRequest"]);
        }

        [Fact]
        public void MasterRequestWipe_SkipsMissingTables_AndLeavesAcademicDataWithoutItsLicence()
        {
            Config("ApiWorked", "true");
            // IF NOT EXISTS lets the test rerun after an aborted run left the table behind.
            Sql("CREATE TABLE IF NOT EXISTS Academic_Awards (Id int); INSERT INTO Academic_Awards VALUES (6601)");
            // Passed by ref with the code 99; the assertion below shows the call leaves the list
            // empty.
            var types = new List<int> { 99 };
            var errors = new List<string>();
            var after = Preserving(WorkflowTables(), () =>
            {
                Requests();
                new RebootWorkflowDatatRepository(Cs, Languages.English).DeleteMasterRequests(errors, ref types, 0);
                // This call only touches master requests, so the vacation row stays.
                Assert.Equal(1, Sql<int>("SELECT COUNT(*) FROM WF_VacationRequest WHERE VacationRequestId = 6601"));
            });
            Assert.Empty(types);
            Assert.Empty(errors);
            Assert.Equal((0, 0), (after["WF_MasterRequests"], after["WF_TargetRequest"]));
            // The Academic_Awards row must survive, and the table is dropped afterwards.
            Assert.Equal(1, Sql<int>("SELECT COUNT(*) FROM Academic_Awards"));
            Sql("DROP TABLE Academic_Awards");
        }
    }
}
