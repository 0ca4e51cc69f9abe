/*
 * Drives the combined-vacation signature repository through its workflow on the shared SQL Server
 * database. Inherited helpers (Track, Vacation, Signature, Sql, Rows) seed tracks, vacation
 * requests and signature rows. Each test then calls a repository from Repo() and checks the chain
 * in WF_VacationRequestSignature or the request's DepartmentApproval. The tests cover building a
 * chain from a track, passing the turn on, returns and rejections, delegation, clearance tracks
 * and read queries. Config and delegation rows that a test changes are restored in finally blocks
 * so that later tests see the defaults.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using BLL.WorkFlow;
using Models.Base;
using Models.Personal;
using Models.WorkFlow;
using Tests.Database;
using Xunit;

namespace Tests.WorkFlow
{
    /// <summary>
    /// Signatures of combined vacation requests: building the chain, signing, clearance and reading
    /// (tracks, units and requests 46xxx; signers are the users 40002 and 40003).
    /// </summary>
    public class CombinedVacationSignatureTests : WorkFlowDb
    {
        public CombinedVacationSignatureTests(SqlServerFixture db) : base(db) { }

        /// <summary>
        /// Builds a fresh English repository for each call; tests that read OperationResult keep
        /// one instance for both the call and the read.
        /// </summary>
        CombinedVacationsRequestSignatureRepository Repo() => new CombinedVacationsRequestSignatureRepository(Cs, Languages.English);

        /// <summary>
        /// A fixed day is used for request dates, signature dates and delegation windows, so
        /// results do not depend on the clock.
        /// </summary>
        static readonly DateTime Day = new DateTime(2034, 3, 1);

        /// <summary>A one-vacation request (unit = id) on an ordered two-step track, its chain not yet signed.</summary>
        (long first, long second) Request(int id, int approval = 0)
        {
            Track(id, 1, true, 40002, 40003);
            Vacation(id, id, id, Day, approval: approval);
            // In these tests turn 0 marks the signer whose turn it is, 2 a later step that is
            // waiting, and 1 a step already signed. The tuple returns both signature ids for later
            // signing.
            return (Signature(id, 40002, 1, 0), Signature(id, 40003, 2, 2));
        }

        /// <summary>
        /// The unit number doubles as the vacation request id because each request here is its own
        /// unit.
        /// </summary>
        CombinedVacationsRequestSignatureModel Sign(long signature, int user, int step, ApprovalStatus decision, int unit) => new CombinedVacationsRequestSignatureModel
        {
            VacationRequestSignatureId = signature, UserId = user, StepNumber = step, UnitNumber = unit, VacationRequestId = unit,
            Approved = (byte)decision, Turn = 1, SignatureDate = Day, SignatureTime = "10:00", SignatureComment = "ok " + user
        };

        /// <summary>
        /// Reads the chain as (user, step, turn) tuples ordered by step, so it can be compared to
        /// an expected array.
        /// </summary>
        List<(int, int, int)> Chain(long vacation) =>
            Rows<(int, int, int)>("SELECT UserId, StepNumber, Turn FROM WF_VacationRequestSignature WHERE VacationRequestId = @vacation ORDER BY StepNumber", new { vacation });

        [Fact]
        public void SaveRequestSignatures_BuildsTheOrderedChainFromTheTrack()
        {
            Track(46001, 1, true, 40002, 40003);
            Vacation(46001, 46001, 46001, Day);
            string error = null;
            var mails = new List<EmployeeModel>();
            var first = new List<int>();
            var request = new CombinedVacationsRequestModel { VacationRequestId = 46001, UnitNumber = 46001, EmployeeId = 40001, TrackCode = 46001, AddDate = Day, DaysCount = 2 };
            // The ref lists collect the users to mail and the users whose turn comes first; on an
            // ordered track, only the step 1 signer ends up in each.
            Assert.True(Repo().SaveRequestSignatures(request, true, false, ref error, ref mails, ref first));
            Assert.Equal(new[] { (40002, 1, 0), (40003, 2, 2) }, Chain(46001));
            Assert.Equal((40002, 40002), (Assert.Single(first), Assert.Single(mails).UserId));
        }

        [Fact]
        public void SaveReplacementEmployee_PutsTheReplacementBeforeTheTrack()
        {
            Track(46002, 1, true, 40002);
            Vacation(46002, 46002, 46002, Day);
            string error = null;
            var mails = new List<EmployeeModel>();
            var first = new List<int>();
            var request = new CombinedVacationsRequestModel { VacationRequestId = 46002, UnitNumber = 46002, EmployeeId = 40001, TrackCode = 46002, AddDate = Day, ReplacementEmployeeCode = 40004 };
            Assert.True(Repo().SaveReplacementEmployee(request, true, false, ref error, ref mails, ref first));
            // The replacement employee is inserted as step 0 holding the turn, and the track's
            // single step waits with turn 2.
            Assert.Equal(new[] { (40004, 0, 0), (40002, 1, 2) }, Chain(46002));
            Assert.Equal(40004, Assert.Single(first));
        }

        [Theory]
        [InlineData(false, 46003)]
        [InlineData(true, 46004)]
        public void SaveRequestSignatures_SkipsOrFailsOnAStepWhoseEmployeeIsInactive(bool skippable, int id)
        {
            Track(id, 1, true, 40002, 40005);
            // Every step of the track gets the same Skippable flag; the expected error text below
            // shows that user 40005 is not active.
            Sql("UPDATE WF_TrackDetail SET Skippable = @skippable WHERE TrackId = @id", new { skippable, id });
            Vacation(id, id, id, Day);
            string error = null;
            var mails = new List<EmployeeModel>();
            var first = new List<int>();
            var request = new CombinedVacationsRequestModel { VacationRequestId = id, UnitNumber = id, EmployeeId = 40001, TrackCode = id, AddDate = Day };
            // A skippable inactive step is dropped and the save succeeds with one signature;
            // otherwise the save fails, the message is put in error, and no signature row is left.
            Assert.Equal(skippable, Repo().SaveRequestSignatures(request, true, false, ref error, ref mails, ref first));
            Assert.Equal(skippable ? null : "The user ina of the track step Specific user(ina) is not active", error);
            Assert.Equal(skippable ? 1 : 0, Chain(id).Count);
        }

        [Fact]
        public void SaveSignature_ApprovalPassesTheTurnOnAndTheLastOneApprovesTheRequest()
        {
            var (first, second) = Request(46010);
            // Records how many requests wait on 40003 before the approval, for comparison
            // afterwards.
            int waiting = Repo().GetCountByUser(40003);
            var next = Repo().SaveSignature(Sign(first, 40002, 1, ApprovalStatus.Approved, 46010), out long nextSign);
            // Approving step 1 returns the next signer, and the out parameter gives the signature
            // id that now holds the turn.
            Assert.Equal((40003, second), (Assert.Single(next), nextSign));
            Assert.Equal(new[] { (40002, 1, 1), (40003, 2, 0) }, Chain(46010));
            Assert.Equal(waiting + 1, Repo().GetCountByUser(40003));
            // The request withdraws vacation 46011, which its approval cancels.
            Vacation(46011, 46011, 46010, Day);
            Sql("UPDATE WF_VacationRequest SET MainType = 1, CancelRequestNumber = 46011 WHERE VacationRequestId = 46010");
            // The last step's approval sets DepartmentApproval to 1 on the request and Canceled on
            // the vacation it withdraws.
            Repo().SaveSignature(Sign(second, 40003, 2, ApprovalStatus.Approved, 46010), out nextSign);
            Assert.Equal(1, Sql<int>("SELECT DepartmentApproval FROM WF_VacationRequest WHERE VacationRequestId = 46010"));
            Assert.True(Sql<bool>("SELECT Canceled FROM WF_VacationRequest WHERE VacationRequestId = 46011"));
        }

        [Fact]
        public void SaveSignature_SignsConsecutiveStepsOfOneSignerAndNotifiesTheNextOne()
        {
            // The same signer holds steps 1 and 2, so approving step 1 also signs step 2 and the
            // turn jumps to step 3.
            Track(46110, 1, true, 40002, 40002, 40003);
            Vacation(46110, 46110, 46110, Day);
            long first = Signature(46110, 40002, 1, 0);
            Signature(46110, 40002, 2, 2);
            long third = Signature(46110, 40003, 3, 2);
            var next = Repo().SaveSignature(Sign(first, 40002, 1, ApprovalStatus.Approved, 46110), out long nextSign);
            Assert.Equal((40003, third), (Assert.Single(next), nextSign));
            Assert.Equal(new[] { (40002, 1, 1), (40002, 2, 1), (40003, 3, 0) }, Chain(46110));
        }

        [Theory]
        [InlineData("true", 0)]
        [InlineData("false", 1)]
        public void UnorderedTrack_GivesAllSignersTheTurnAndOneApprovalDecidesUnlessAllMust(string allMustApprove, int request)
        {
            // Each config value uses its own request id, so the two rows of the theory do not
            // share a chain.
            int id = allMustApprove == "true" ? 46100 : 46101;
            // False makes the track unordered: every step starts with turn 0 and every signer is
            // in the first-turn list.
            Track(id, 1, false, 40002, 40003);
            Vacation(id, id, id, Day);
            string error = null;
            var mails = new List<EmployeeModel>();
            var first = new List<int>();
            var model = new CombinedVacationsRequestModel { VacationRequestId = id, UnitNumber = id, EmployeeId = 40001, TrackCode = id, AddDate = Day };
            Assert.True(Repo().SaveRequestSignatures(model, true, false, ref error, ref mails, ref first));
            Assert.Equal(new[] { (40002, 1, 0), (40003, 2, 0) }, Chain(id));
            Assert.Equal(new[] { 40002, 40003 }, first);
            // With WFAllUserMustApprove false, the one approval from 40002 sets DepartmentApproval
            // to 1; with true it stays 0 while 40003 has not signed.
            Sql("UPDATE ConfigParameter SET ConfigValue = @allMustApprove WHERE ConfigKey = 'WFAllUserMustApprove'", new { allMustApprove });
            try
            {
                long signature = Sql<long>("SELECT VacationRequestSignatureId FROM WF_VacationRequestSignature WHERE VacationRequestId = @id AND UserId = 40002", new { id });
                Repo().SaveSignature(Sign(signature, 40002, 1, ApprovalStatus.Approved, id), out _);
                Assert.Equal(request, Sql<int>("SELECT DepartmentApproval FROM WF_VacationRequest WHERE VacationRequestId = @id", new { id }));
            }
            finally
            {
                // Restores the default of true whatever the outcome, because other tests rely on
                // it.
                Sql("UPDATE ConfigParameter SET ConfigValue = 'true' WHERE ConfigKey = 'WFAllUserMustApprove'");
            }
        }

        [Theory]
        [InlineData(ApprovalStatus.Returned, 0, 0, 0)]
        [InlineData((ApprovalStatus)2, 2, 1, 1)]
        public void SaveSignature_ReturnGivesThePreviousSignerTheTurnAndRejectionRejects(ApprovalStatus decision, int request, int firstTurn, int firstApproved)
        {
            // The decision's value offsets the id, so each decision signs its own request.
            int id = 46020 + (int)decision;
            var (first, second) = Request(id);
            Repo().SaveSignature(Sign(first, 40002, 1, ApprovalStatus.Approved, id), out _);
            // After a return, the request stays at 0 and step 1 goes back to turn 0 and approval
            // 0; after the other decision, the request becomes 2 and step 1 keeps its signed
            // state.
            Repo().SaveSignature(Sign(second, 40003, 2, decision, id), out long nextSign);
            Assert.Equal(request, Sql<int>("SELECT DepartmentApproval FROM WF_VacationRequest WHERE VacationRequestId = @id", new { id }));
            Assert.Equal((firstTurn, firstApproved), Rows<(int, int)>("SELECT Turn, Approved FROM WF_VacationRequestSignature WHERE VacationRequestSignatureId = @first", new { first }).Single());
        }

        [Theory]
        [InlineData(11, 40004)]
        [InlineData(1, 40003)]
        public void SaveSignature_HandsTheNextStepToTheDelegateOfACombinedLeaveDelegation(int delegationType, int nextUser)
        {
            // Employee 40003 gets a delegation with 40004 over a window around Day. With
            // delegation type 11 the next step goes to 40004, and with type 1 it stays with 40003.
            int id = 46030 + delegationType;
            var (first, _) = Request(id);
            // The detail row is tied to the delegation just inserted by taking MAX(DelegationId).
            Sql("INSERT INTO Emp_Delegation (EmployeeId, DelegatorId, FromDate, ToDate, CreationDate, IsAddRequest, RowStatusCode) VALUES (40003, 40004, @from, @to, @from, 0, 1);"
                + " INSERT INTO Emp_DelegationDetail (DelegationId, DelegationTypeId) SELECT MAX(DelegationId), @delegationType FROM Emp_Delegation",
                new { from = Day.AddDays(-1), to = Day.AddDays(1), delegationType });
            try
            {
                Assert.Equal(nextUser, Assert.Single(Repo().SaveSignature(Sign(first, 40002, 1, ApprovalStatus.Approved, id), out _)));
            }
            finally
            {
                // Deletes the detail rows before their delegations, so that no delegation for
                // 40003 leaks into other tests.
                Sql("DELETE FROM Emp_DelegationDetail WHERE DelegationId IN (SELECT DelegationId FROM Emp_Delegation WHERE EmployeeId = 40003); DELETE FROM Emp_Delegation WHERE EmployeeId = 40003");
            }
        }

        /// <summary>
        /// Each signature is approved in a transaction scope whose repositories open and close
        /// their connections inside it: the server commits, then Mono's SqlClient fails the end
        /// of the scope (the replacement's known TransactionScope quirk).
        /// </summary>
        [Fact]
        public void AutoApprovedSignature_ApprovesTheSignatureThenMonoFailsTheScopesEnd()
        {
            var (first, _) = Request(46040);
            var error = Record.Exception(() => Repo().AutoApprovedSignature(new List<long> { first },
                new RequestSignature { Approved = 1, Turn = 1, SignatureDate = Day, SignatureComment = "auto" }));
            Assert.Equal("TransactionAbortedException", error?.GetType().Name);
            // Despite the exception, the chain is the same one an approval through SaveSignature
            // leaves.
            Assert.Equal(new[] { (40002, 1, 1), (40003, 2, 0) }, Chain(46040));
        }

        [Fact]
        public void Disclaimer_RoutesTheUnitToTheClearanceTrackAndBuildsItsSignatures()
        {
            Request(46050, approval: 1);
            // The clearance track has type 11 and lists its signers in the reverse order of the
            // request's track, so its chain can be told apart from the request's own.
            Track(46051, 11, true, 40003, 40002);
            var repo = Repo();
            // The clearance track is stored on the request found by unit number, and re-reading
            // the request shows it with IsHaveDisclaimer set.
            repo.UpdateDecimilarTrack(new CombinedVacationsRequestSignatureModel { UnitNumber = 46050 }, 46051);
            var request = Repo().GetVacationRequestById(46050);
            Assert.Equal((46051, true), (request.DisclaimerTrackCode.Value, request.IsHaveDisclaimer));
            string error = null;
            var mails = new List<EmployeeModel>();
            var first = new List<int>();
            // Clearance signatures go to their own table, keyed by request code, each with
            // RequestTypeId 11 and the ordered turn pattern.
            Assert.True(Repo().SaveDisclaimerRequestSignatures(request, true, ref error, ref mails, ref first));
            Assert.Equal(new[] { (40003, 1, 0, 11), (40002, 2, 2, 11) },
                Rows<(int, int, int, int)>("SELECT UserCode, StepNumber, Turn, RequestTypeId FROM WF_DisclaimerRequestSignature WHERE RequestCode = 46050 ORDER BY StepNumber"));
            Assert.Equal(40003, Assert.Single(first));
        }

        [Fact]
        public void ReadSignatures_ByUnitListIdAndFirstStep()
        {
            var (first, second) = Request(46060);
            Vacation(46061, 46060, 46060, Day.AddDays(5));
            Sql("UPDATE WF_VacationRequestSignature SET Approved = 1, SignatureComment = 'fine' WHERE VacationRequestSignatureId = @first", new { first });
            var repo = Repo();
            var named = repo.GetAllByVacationRequest(46060);
            // The named read joins the signer, the approval state and the requesting employee,
            // each shown as a login or code, a dash and a name.
            Assert.Equal(("sami - Sami Signer", "Approved", "40001 - Wafa Requester"), (named[0].UserName, named[0].ApprovalName, named[0].EmployeeName));
            Assert.Equal(2, repo.GetAll(46060).Count);
            // Unit 46999 has no signatures, so the list read returns just the two of unit 46060.
            Assert.Equal(2, repo.GetAllByListUnitNumber(new List<double> { 46060, 46999 }).Count);
            Assert.Equal(("fine", 2), (repo.GetById((int)first).SignatureComment, repo.GetSignatureStepNumber(second)));
            // Both first-sign lookups resolve to step 1: one gives its signature id and the other
            // its signer.
            Assert.Equal((first, 40002), (repo.GetSignatureIdForNotificationFirstSign(46060), repo.GetUserCodeForFirstSign(46060)));
            // An unknown request gives null, not an empty list.
            Assert.Null(repo.GetAllByVacationRequest(46999));
        }

        [Fact]
        public void AddRangeAndRemoveRange_WriteTheUnitsSignatures()
        {
            Vacation(46070, 46070, 0, Day);
            var repo = Repo();
            repo.AddRange(new List<CombinedVacationsRequestSignatureModel> { new CombinedVacationsRequestSignatureModel { VacationRequestId = 46070, UserId = 40002, StepNumber = 1 } });
            // OperationResult reports the single row added.
            Assert.Equal((1, 1), (repo.OperationResult, Chain(46070).Count));
            // RemoveRange takes the vacation request id and deletes that request's whole chain.
            Repo().RemoveRange(46070);
            Assert.Empty(Chain(46070));
        }

        [Fact]
        public void GetCountByUser_AcrossBranchesCountsTheSameClientUsersTurnsElsewhere()
        {
            var (first, _) = Request(46080);
            // Moves the waiting turn to 40004, makes that user general for client 46, and adds a
            // branch for client 46 that points at this same server and database.
            Sql("UPDATE WF_VacationRequestSignature SET UserId = 40004 WHERE VacationRequestSignatureId = @first", new { first });
            Sql("UPDATE SecurityUser SET IsGeneral = 1, ClientUserCode = 46 WHERE SecurityUserCode = 40004");
            Sql("INSERT INTO Branches (BranchId, ClientCode, ServerName, DatabaseName, IsVisible) VALUES (46, 46, @server, 'HRWorkflow', 1)",
                new { server = new SqlConnectionStringBuilder(Cs).DataSource });
            // Because the branch is this same database, counting through it with 0 as the third
            // argument matches the local count; passing 46 there gives 0.
            Assert.Equal(Repo().GetCountByUser(40004), Repo().GetCountByUser(40004, "46", 0, Cs));
            Assert.Equal(0, Repo().GetCountByUser(40004, "46", 46, Cs));
        }

        [Fact]
        public void RequestLookupAndHistory_GiveTheUnitsRequestAndSpan()
        {
            // Two approved vacations share unit 46090; the second starts ten days after the first
            // and lasts two days.
            Vacation(46090, 46090, 0, new DateTime(2035, 1, 10), days: 3, approval: 1);
            Vacation(46091, 46090, 0, new DateTime(2035, 1, 20), days: 2, approval: 1);
            var repo = Repo();
            Assert.Equal(46090, repo.GetVacationRequestiDbyUnitNo(46090));
            Assert.Equal(46090, repo.GetVacationRequestById(46090).UnitNumber);
            var history = repo.GetVacationRequestHistory(new HistorySearch { SrchUserId = 40001, HistoryEmployeeId = 40001,
                SrchHistoryFromDate = new DateTime(2035, 1, 1), SrchHistoryToDate = new DateTime(2035, 12, 31) }, 0);
            Assert.Equal(2, history.Count);
            // Each history row carries the span of the whole unit, from the first vacation's start
            // to the last day of the second vacation.
            Assert.All(history, h => Assert.Equal((new DateTime(2035, 1, 10), new DateTime(2035, 1, 21), "Approved"), (h.FromDate, h.ToDate, h.DepartmentApprovalName)));
        }
    }
}
