/*
 * Checks the payslip e-mail flow of EmployeeRepository against ResultNet2049: net pay per
 * employee, the e-mail log that records which payslips went out, and whether a period is closed.
 * The constructor runs before each test, creates the yearly table if needed and reseeds the
 * January 2049 nets, so every test starts with 4800, 1900 and 1400. Tests also clear the 2049 log
 * rows before writing their own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Models.Personal;
using Tests.Database;
using Xunit;

namespace Tests.Personal
{
    /// <summary>EmployeeRepository: net pay of ResultNet2049, the payslip e-mail run and its log, closing (period 2049/1-3).</summary>
    public class PayslipTests : PersonalDb
    {
        public PayslipTests(SqlServerFixture db) : base(db)
        {
            Dated("ResultNet", "2049");
            Sql("DELETE FROM ResultNet2049; INSERT INTO ResultNet2049 (EmployeeCode, PYear, Period, Net) VALUES (30001, 2049, 1, 4800), (30002, 2049, 1, 1900), (30003, 2049, 1, 1400)");
        }

        /// <summary>
        /// Builds a log row for January by default, with sent or unsent status and CreatedBy 30001.
        /// </summary>
        static EmailPaySlipLogModel Log(int employee, bool sent, int month = 1) => new EmailPaySlipLogModel
        { ToUser = "x@example.com", EmployeeCode = employee, Status = sent, Month = month, Year = 2049, CreatedBy = 30001, Net = 1 };

        [Fact]
        public void NetPay_OfEmployeesWithAnEmail_AndThoseNotMailedYet()
        {
            Sql("DELETE FROM EmailPaySlipLog WHERE Year = 2049");
            var repo = Employees();
            // 30003 has a net row but isn't returned, so only 30001 and 30002 appear, each with an
            // English short name.
            var all = repo.GetEmployeeNetSalaryCheckPeriod(2049, 1, 30001);
            Assert.Equal(new[] { (30001, 4800.0, "Omar"), (30002, 1900.0, "Nour") }, all.OrderBy(n => n.EmployeeCode).Select(n => (n.EmployeeCode, n.Net, n.ShortNameEnglish)));
            repo.SaveEmailPaySlipLog(Log(30001, true));
            repo.SaveEmailPaySlipLog(Log(30002, false));
            repo.SaveEmailPaySlipLog(Log(30002, false, 2));
            // 30001 was sent and 30002's only January log is unsent, so 30002 is the one left; its
            // February row doesn't count for January.
            Assert.Equal(new[] { 30002 }, repo.GetEmployeeNetSalaryNotSendMail(2049, 1, 30001).Select(n => n.EmployeeCode));
            // Marks 30002's January row as sent. That leaves two sent January rows and nobody
            // unsent.
            repo.UpdateEmailPaySlipLog(Log(30002, true));
            Assert.False(repo.GetEmployeeFromEmailPaySlipLog(2049, 2).Single().Status); // the other month's row stays
            Assert.Empty(repo.GetEmployeeNetSalaryNotSendMail(2049, 1, 30001));
            Assert.Equal(2, repo.GetEmployeeFromEmailPaySlipLog(2049, 1).Count(l => l.Status));
            Assert.Null(repo.GetEmployeeNetSalaryNotSendMail(2050, 1, 30001)); // no ResultNet2050 table
        }

        [Fact]
        public void MailLog_ListsWhoSentWhat()
        {
            Sql("DELETE FROM EmailPaySlipLog WHERE Year = 2049");
            var repo = Employees(Models.Base.Languages.Arabic);
            Assert.False(repo.CheckMailisSentBefore(2049, 2));
            repo.SaveEmailPaySlipLog(Log(30002, false, 2));
            Assert.True(repo.CheckMailisSentBefore(2049, 2));
            var log = repo.GetEmailPaySlipLog(2049, 2).Single();
            // The single February row comes back numbered 1, with the Arabic names of the employee
            // and the sender and the Arabic text for an unsent status.
            Assert.Equal(("نور علي", "عمر عادل", "لم يتم الاسال", 1L), (log.EmployeesName, log.SendByName, log.StatusName, log.Srial));
        }

        [Theory]
        [InlineData(3, true, true)]
        [InlineData(3, false, false)]
        [InlineData(4, true, false)]
        public void ClosingPeriod_NeedsACloseDate(int month, bool closed, bool expected)
        {
            // Adds a closing row for March 2049, with a close date only when closed is true; month
            // 4 has no row at all.
            Sql("DELETE FROM Closing WHERE PYear = 2049; INSERT INTO Closing (PYear, Period, CloseDate) VALUES (2049, 3, @d)", new { d = closed ? (DateTime?)new DateTime(2049, 4, 1) : null });
            Assert.Equal(expected, Employees().CheckClosingPeriod(2049, month));
        }
    }
}
