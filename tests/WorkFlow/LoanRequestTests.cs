/*
 * Checks the loan request repository against the test database. Most tests seed WF_LoanRequest
 * rows through Loan or the base class's Sql and Track helpers, call one repository method, and
 * check its return value or the rows it leaves behind. Repo builds a new repository on every call.
 * A test that reads OperationResult therefore keeps the instance that ran the operation, as the
 * edit and signature tests do. The duplicate check is the only test that works on an in-memory
 * list and touches no rows. Employee ids and loan ids stay in the 42xxx range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BLL.WorkFlow;
using Models.Base;
using Models.WorkFlow;
using Tests.Database;
using Xunit;

namespace Tests.WorkFlow
{
    /// <summary>Loan requests: saving, cancelling, limits, guarantors and duplicates (employees and codes 42xxx).</summary>
    public class LoanRequestTests : WorkFlowDb
    {
        public LoanRequestTests(SqlServerFixture db) : base(db) { }

        /// <summary>
        /// Each call returns a new repository on the test connection, set to English.
        /// OperationResult lives on the instance that ran the operation.
        /// </summary>
        LoanRequestRepository Repo() => new LoanRequestRepository(Cs, Languages.English);

        /// <summary>A loan of the employee: type 1 monthly, 2 cumulative; approval 2 rejected.</summary>
        void Loan(long id, int employee, string date, int type, int approval = 0, bool closed = false, int? guarantor = null, int installments = 6)
        {
            // Writes the row straight to the table so a test can fix the id, Closed and
            // DepartmentApproval. The date goes through DateTime.Parse, so it may carry a time of
            // day, as in "2031-03-31 18:00".
            Sql("INSERT INTO WF_LoanRequest (LoanRequestId, EmployeeId, RequestDate, LoanTypeCode, DepartmentApproval, Closed, GuarantorCode, NumberOfInstallments)"
                + " VALUES (@id, @employee, @date, @type, @approval, @closed, @guarantor, @installments)",
                new { id, employee, date = DateTime.Parse(date), type, approval, closed, guarantor, installments });
        }

        [Fact]
        public void AddGetEditDelete_SaveTheLoanWithItsFilesAndInstallments()
        {
            // The loan's TrackCode points at this track, so GetById must return its name T42001 as
            // TrackName.
            Track(42001, 9, true, 40002);
            long id = Repo().Add(new LoanRequestModel { EmployeeId = 42001, RequestDate = new DateTime(2031, 1, 5), TrackCode = 42001, LoanTypeCode = 1,
                LoanAmount = 500, RequestsFiles = new List<RequestsFileModel> { new RequestsFileModel { FileName = "a.pdf", RequestTypeCode = 9 } } });
            var loan = Repo().GetById(id);
            Assert.Equal(("T42001", "a.pdf"), (loan.TrackName, Assert.Single(loan.RequestsFiles).FileName));
            loan.LoanAmount = 900;
            // The edit sends no files, and the later count of WF_RequestsFile expects zero. So
            // Edit removes the file that was saved by Add.
            loan.RequestsFiles = null;
            loan.LoanRequestSplitDetail = new List<LoanRequestSplitDetailModel> { new LoanRequestSplitDetailModel { Amount = 450 }, new LoanRequestSplitDetailModel { Amount = 450 } };
            var editor = Repo();
            editor.Edit(loan);
            // Only the sign is checked: a positive OperationResult means the edit succeeded.
            Assert.Equal(1, Math.Sign(editor.OperationResult));
            // The two 450 installments must come back both from GetLoanRequestSplitDetail and
            // inside GetById.
            Assert.Equal((2, 2), (Repo().GetLoanRequestSplitDetail(id).Count, Repo().GetById(id).LoanRequestSplitDetail.Count));
            var logged = Repo().GetByIdForlogData(id);
            // The log view must show the edited amount of 900 and both split rows.
            Assert.Equal((900.0, 2, 0), (logged.LoanAmount, logged.LoanRequestSplitDetail.Count, Sql<int>("SELECT COUNT(*) FROM WF_RequestsFile WHERE RequestId = @id", new { id })));
            Repo().Delete(id);
            Assert.Equal(0, Sql<int>("SELECT COUNT(*) FROM WF_LoanRequest WHERE LoanRequestId = @id", new { id }));
        }

        [Fact]
        public void CancelLoan_ClosesNothingItselfButDeletingTheCancellationReopensTheLoan()
        {
            // The cancelled loan is cumulative (type 2) and already closed. CancelRequestNumber
            // refers to it by id.
            Loan(42010, 42010, "2031-02-01", 2, closed: true);
            long cancel = Repo().CancelLoan(new LoanRequestModel { EmployeeId = 42010, RequestDate = new DateTime(2031, 2, 2), MainType = 1, CancelRequestNumber = 42010 });
            // The cancellation is saved as a WF_LoanRequest row of its own, with MainType 1, and
            // is listed among the employee's requests.
            Assert.Equal(1, Sql<int>("SELECT MainType FROM WF_LoanRequest WHERE LoanRequestId = @cancel", new { cancel }));
            Assert.Contains(Repo().GetEmployeeLoanRequests(42010), l => l.LoanRequestId == cancel);
            Repo().Delete(cancel);
            // Deleting the cancellation sets Closed back to false on the loan it named.
            Assert.False(Sql<bool>("SELECT Closed FROM WF_LoanRequest WHERE LoanRequestId = 42010"));
        }

        [Fact]
        public void MonthlyLimits_CountOpenNotRejectedLoansOfTheMonthAndYear()
        {
            // For March 2031, loans 42020 and 42021 count, so the result is 2. Loan 42022 is left
            // out because it is rejected (approval 2), 42023 because it is closed, and 42024
            // because it falls in April.
            Loan(42020, 42020, "2031-03-02", 1);
            // A time late on the last day of the month still counts in that month.
            Loan(42021, 42020, "2031-03-31 18:00", 1);
            Loan(42022, 42020, "2031-03-10", 1, approval: 2);
            Loan(42023, 42020, "2031-03-11", 1, closed: true);
            Loan(42024, 42020, "2031-04-01", 1);
            var repo = Repo();
            Assert.Equal(2, repo.GetEmployeeLoanMonthlyRequestPerMonth(42020, new DateTime(2031, 3, 20), null));
            // Passing 42021 leaves that loan out of the count, so 2 becomes 1.
            Assert.Equal(1, repo.GetEmployeeLoanMonthlyRequestPerMonth(42020, new DateTime(2031, 3, 20), 42021));
            // For the year 2031, loans 42020, 42021 and 42024 count, giving 3. The rejected 42022
            // and the closed 42023 do not.
            Assert.Equal(3, repo.GetEmployeeLoanMonthlyRequestPerYear(42020, new DateTime(2031, 12, 1)));
        }

        [Fact]
        public void AnnualLimit_CountsTheYearsCumulativeLoansButTheEditedOne()
        {
            // For 2031, loan 42030 is closed and 42032 falls in 2032, so only 42031 counts. When
            // the model is 42031 itself, it is left out and the count is 0.
            Loan(42030, 42030, "2031-01-02", 2, closed: true);
            Loan(42031, 42030, "2031-05-02", 2);
            Loan(42032, 42030, "2032-01-02", 2);
            var repo = Repo();
            Assert.Equal(1, repo.GetEmployeeLoanAnnualRequestPerYear(new LoanRequestModel { EmployeeId = 42030, RequestDate = new DateTime(2031, 6, 1) }));
            Assert.Equal(0, repo.GetEmployeeLoanAnnualRequestPerYear(new LoanRequestModel { EmployeeId = 42030, LoanRequestId = 42031, RequestDate = new DateTime(2031, 6, 1) }));
        }

        /// <summary>
        /// Each row seeds one loan dated 2031-01-10 and asks whether a request on the given date is
        /// refused. The out value is the date a new loan becomes allowed, or null. For the type 2
        /// row, with a value of 1, that date is 2032-01-10. For the type 3 row, with a value of 2,
        /// it is 2031-03-10. That date lies before 2031-06-01, so the type 3 request is not
        /// refused.
        /// </summary>
        [Theory]
        [InlineData(1, null, "2031-06-01", true, null)]
        [InlineData(2, 1, "2031-06-01", true, "2032-01-10")]
        [InlineData(3, 2, "2031-06-01", false, "2031-03-10")]
        public void RepeatLoan_WaitsForTheTurnOrTheRestAfterTheLastLoan(int repeatType, int? repeat, string date, bool refused, string validFrom)
        {
            // Gives each row its own employee (42041 to 42043), and the loan id equals the
            // employee id.
            int employee = 42040 + repeatType;
            Loan(employee, employee, "2031-01-10", 2);
            bool result = Repo().CheckEmployeeHaveRepeatLoan(repeatType, repeat, new LoanRequestModel { EmployeeId = employee, RequestDate = DateTime.Parse(date) }, out var valid);
            Assert.Equal((refused, validFrom == null ? (DateTime?)null : DateTime.Parse(validFrom)), (result, valid));
        }

        [Fact]
        public void Guarantor_IsBusyUntilTheLoansInstallmentsEnd()
        {
            // Employee 42050 guarantees a 6-installment loan dated 2031-01-10. They are expected
            // to count as a guarantor on 2031-07-10 and no longer on 2031-07-11.
            Loan(42050, 42051, "2031-01-10", 2, guarantor: 42050, installments: 6);
            // A second guaranteed loan is dated today. GetGuaranteeLoanAnnualCountPerYear takes no
            // date, and of the two guaranteed loans only one is expected to count.
            Loan(42051, 42052, DateTime.Now.ToString("yyyy-MM-dd"), 2, guarantor: 42050);
            var repo = Repo();
            Assert.True(repo.EmployeeIsGuarantee(null, 42050, new DateTime(2031, 7, 10)));
            Assert.False(repo.EmployeeIsGuarantee(null, 42050, new DateTime(2031, 7, 11)));
            Assert.Equal(1, repo.GetGuaranteeLoanAnnualCountPerYear(42050));
        }

        [Fact]
        public void CheckDuplicateLoanRequest_MatchesAnOpenLoanOfTheSameEmployeeAndDate()
        {
            var date = new DateTime(2031, 8, 1, 9, 30, 0);
            // Loan 2 is a day later than loan 1 and is rejected (approval 2).
            var existing = new List<LoanRequestModel> { new LoanRequestModel { LoanRequestId = 1, EmployeeId = 7, RequestDate = date },
                new LoanRequestModel { LoanRequestId = 2, EmployeeId = 7, RequestDate = date.AddDays(1), DepartmentApproval = 2 } };
            var repo = Repo();
            // A new request, with no id, for the same employee and date as loan 1 is a duplicate.
            Assert.True(repo.CheckDuplicateLoanRequest(new LoanRequestModel { EmployeeId = 7, RequestDate = date }, existing));
            // A request with loan 1's own id is not a duplicate of itself.
            Assert.False(repo.CheckDuplicateLoanRequest(new LoanRequestModel { LoanRequestId = 1, EmployeeId = 7, RequestDate = date }, existing));
            // The only loan on that date is rejected, so the request is not a duplicate.
            Assert.False(repo.CheckDuplicateLoanRequest(new LoanRequestModel { EmployeeId = 7, RequestDate = date.AddDays(1) }, existing));
        }

        [Fact]
        public void DeleteRequestSig_AndTrackCheck_WorkOnTheLoansSignaturesAndTrack()
        {
            Loan(42060, 42060, "2031-09-01", 2);
            Sql("UPDATE WF_LoanRequest SET TrackCode = 42060 WHERE LoanRequestId = 42060");
            // After the two signatures are removed, OperationResult is expected to equal the
            // number of rows deleted, 2.
            Sql("INSERT INTO WF_LoanRequestSignature (LoanRequestId, UserId) VALUES (42060, 40002), (42060, 40003)");
            var repo = Repo();
            Assert.True(repo.CheckHaveLoanRequestByTrackId(42060));
            repo.DeleteRequestSig(42060);
            Assert.Equal((2, 0), (repo.OperationResult, Sql<int>("SELECT COUNT(*) FROM WF_LoanRequestSignature WHERE LoanRequestId = 42060")));
        }
    }
}
