/*
 * Tests AttandanceRepository against the shared database: time-sheet rows, closing attendance per
 * section and month with its employee details, reopening a closing, and the per-user record for
 * attendance edits. Each step opens its own repository in a using block, and what it writes is
 * read back by a fresh repository or by direct SQL through the CommonDb helpers. The data uses
 * year 2031, employee and user codes in the 6000s and sections S61 to S63 to stay apart from other
 * tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BLL.Common;
using Models.Base;
using Models.Common;
using Tests.Database;
using Xunit;

namespace Tests.Common
{
    /// <summary>Time sheets, attendance closing per section and month, attendance-edit rights (codes 61xx).</summary>
    public class AttendanceTests : CommonDb
    {
        public AttendanceTests(SqlServerFixture db) : base(db) { }

        /// <summary>
        /// Each call builds a new repository on the base's connection string, with English as the
        /// language.
        /// </summary>
        AttandanceRepository Repo() => new AttandanceRepository(Cs, Languages.English);

        /// <summary>
        /// The month also forms the creation date, so it must be 1 to 12. With no employee codes
        /// the detail list is empty, which the reopen case uses to clear all employees.
        /// </summary>
        static CloseAttendanceModel Closing(string section, byte month, params int[] employees) => new CloseAttendanceModel
        {
            SectionCode = section, Period = month, PYear = 2031, CreatedBy = 6001, CreationDate = new DateTime(2031, month, 28),
            CloseAttendanceDetail = employees.Select(e => new CloseAttendanceDetailModel { EmployeeCode = e }).ToList()
        };

        [Fact]
        public void EditTimeSheet_AddsTheRowOnceAndCountsAnUnchangedSaveAsDone()
        {
            using (var repo = Repo())
            {
                repo.EditTimeSheet(new TimeSheetModel { EmployeeCode = 6101, PYear = 2031, Period = 4 });
                Assert.Equal(1, repo.OperationResult);
                // The same employee, year and period a second time is expected to add no row, and
                // OperationResult still reports 1 for the unchanged save.
                repo.EditTimeSheet(new TimeSheetModel { EmployeeCode = 6101, PYear = 2031, Period = 4 });
                Assert.Equal(1, repo.OperationResult);
            }
            Assert.Equal(1, Sql<int>("SELECT COUNT(*) FROM TimeSheet WHERE EmployeeCode = 6101"));
        }

        [Fact]
        public void CloseAttendance_SavesTheClosingWithItsEmployees_AndReadsThemBackPerSectionAndMonth()
        {
            using (var repo = Repo())
                repo.CloseAttendance(Closing("S61", 1, 6001, 6002));
            // The read uses a new repository, so the closing is fetched from the database and not
            // from the writer's state.
            using (var repo = Repo())
            {
                // Only S61 was closed for month 1, so listing S61 and S62 gives one closing.
                var closed = Assert.Single(repo.GetClosedAttandance(new List<string> { "S61", "S62" }, 2031, 1));
                Assert.Equal(new[] { 6001, 6002 }, closed.CloseAttendanceDetail.Select(d => d.EmployeeCode).OrderBy(e => e));
                Assert.Equal(new[] { 6001, 6002 }, repo.GetEmployeeClosedAttandance(new List<string> { "S61" }, 2031, 1).OrderBy(e => e));
                Assert.Empty(repo.GetEmployeeClosedAttandance(new List<string> { "S61" }, 2031, 2));
                // An empty section list is expected to match nothing rather than every section.
                Assert.Empty(repo.GetClosedAttandance(new List<string>(), 2031, 1));
            }
        }

        [Fact]
        public void ClosingAgain_ReplacesTheEmployees_AndReopenSetsTheGivenOnes()
        {
            int code;
            using (var repo = Repo())
            {
                repo.CloseAttendance(Closing("S63", 3, 6001));
                // Closing the same section and month again is expected to reuse the closing row
                // and replace its employees: 6001 goes, and 6002 and 6003 remain.
                repo.CloseAttendance(Closing("S63", 3, 6002, 6003));
                code = Sql<int>("SELECT CloseAttendanceCode FROM CloseAttendance WHERE SectionCode = 'S63'");
            }
            Assert.Equal(new[] { 6002, 6003 }, Rows<int>("SELECT EmployeeCode FROM CloseAttendanceDetail WHERE CloseAttendanceCode = @code ORDER BY 1", new { code }));
            var reopen = Closing("S63", 3);
            // Reopening targets the existing closing's code and sets its employees to the model's
            // list, here empty, so no detail rows are left.
            reopen.CloseAttendanceCode = code;
            using (var repo = Repo())
                repo.ReOpenAttendance(reopen);
            Assert.Equal(0, Sql<int>("SELECT COUNT(*) FROM CloseAttendanceDetail WHERE CloseAttendanceCode = @code", new { code }));
            using (var repo = Repo())
                Assert.ThrowsAny<Exception>(() => repo.ReOpenAttendance(Closing("S63", 3)));
        }

        [Fact]
        public void UserModifyAttendance_IsOneRowPerUser_AnUpdateKeepsTheCreator()
        {
            using (var repo = Repo())
            {
                repo.SaveUserModifyAttendance(new UserModifyAttendanceModel { SecurityUserCode = 6102, CreatedBy = 1, CreationDate = new DateTime(2031, 1, 1) });
                // The second save for the same user carries another creator and creation date. The
                // read below expects the first save's creator and date to stay, and only the
                // modification fields to change.
                repo.SaveUserModifyAttendance(new UserModifyAttendanceModel { SecurityUserCode = 6102, CreatedBy = 6001, CreationDate = new DateTime(2031, 2, 2), ModifiedBy = 7101, ModificationDate = new DateTime(2031, 2, 3) });
                Assert.Equal(1, repo.OperationResult);
            }
            using (var repo = Repo())
            {
                var row = repo.GetUserModifyAttendance(6102);
                Assert.Equal((1, new DateTime(2031, 1, 1), (int?)7101, (DateTime?)new DateTime(2031, 2, 3)), (row.CreatedBy, row.CreationDate, row.ModifiedBy, row.ModificationDate));
                Assert.Single(repo.GetUserModifyAttendance(new List<int> { 6102, 6103 }));
                // User 6103 has no row, so the list lookup above finds only 6102 and the single
                // lookup gives null.
                Assert.Null(repo.GetUserModifyAttendance(6103));
            }
        }
    }
}
