/*
 * Checks the leave balances that VacationDueRepository and ReportHelperRepository compute for one
 * seeded employee against hand-worked figures. Each balance is read either from the monthly
 * VacationDue row or from the per-period VacationsBalances rows. The constructor reseeds both
 * tables and resets four calculation-period settings before every test. Each test then changes
 * configuration, Closing, HolidaysMap or DayOffMap rows as its case needs. Most cases run both
 * repositories on the same inputs and expect the same answer, so the two must stay in step.
 */
using System;
using System.Linq;
using BLL.Common;
using Models.Base;
using Models.Common;
using Tests.Database;
using Xunit;

namespace Tests.Common
{
    /// <summary>
    /// Leave balances of VacationDueRepository and ReportHelperRepository (employee 6701, year 2031).
    /// March balances: annual 10, day off 4, holiday 2, other 5; April: annual allowance 6, consumed
    /// 1, discounted 0.5, other allowance 6. VacationsBalances: March totals 20/8/3/1, monthly due 3.
    /// </summary>
    public class VacationTests : CommonDb
    {
        public VacationTests(SqlServerFixture db) : base(db)
        {
            // xUnit builds a new instance for each test, so this delete-then-insert gives every
            // test the same rows whatever an earlier test left. The 2030 period-12 row is what
            // makes the loaded row count 3, and it shows up in the from-start list only when the
            // last argument is 11.
            Sql("DELETE FROM VacationDue WHERE EmployeeCode = 6701; DELETE FROM VacationsBalances WHERE EmployeeCode = 6701;"
                + "INSERT INTO VacationDue (EmployeeCode, PYear, Open_Balanc, AnnualBalance03, Annual04, ConsumeAnnual04, DiscountAnnual04, DayoffBalance03, HolidayBalance03, FourthBalance03, Fourth04, FourthBalance04)"
                + " VALUES (6701, 2031, 7, 10, 6, 1, 0.5, 4, 2, 5, 6, 50);"
                + "INSERT INTO VacationsBalances (EmployeeCode, PYear, Period, PAnnual, TAnnual, DueAnnual, TDayOff, THolidays, TOther) VALUES"
                + " (6701, 2031, 1, 15, 16, 3, 0, 0, 0), (6701, 2031, 3, 15, 20, 3, 8, 3, 1), (6701, 2030, 12, 1, 1, 1, 1, 1, 1)");
            // All four calculation-period settings return to 9 here, so a test that sets one to 28
            // or 8 does not carry into the next test.
            foreach (var key in new[] { "VacBalanceCalcPeriod", "VacDayoffBalanceCalcPeriod", "VacHolidayBalanceCalcPeriod", "VacOtherBalanceCalcPeriod" })
                Config(key, "9");
        }

        /// <summary>
        /// The request is dated March 10 and the vacation starts and ends on April 16, so the
        /// part-month cases add 15 of April's 30 days.
        /// </summary>
        static readonly DateTime March = new DateTime(2031, 3, 10), April16 = new DateTime(2031, 4, 16);

        [Theory]
        [InlineData(false, "9", 10)]     // end of the request's month: March's balance
        [InlineData(true, "9", 10)]
        [InlineData(false, "28", 11.5)]  // from the vacation's start: March + 15 days of April's allowance - consumed - discounted
        [InlineData(true, "28", 11.5)]
        [InlineData(false, "8", 10)]     // end of the last closed month (February closed: March)
        public void AnnualLeaveBalanceAsOfARequest_FromVacationDue(bool helper, string period, double expected)
        {
            Config("VacBalanceCalcPeriod", period);
            Sql("DELETE FROM Closing; INSERT INTO Closing (PYear, Period) VALUES (2031, 2)");
            // For period 28: 10 + 6 × 15/30 − 1 − 0.5 = 10 + 3 − 1.5 = 11.5. The other periods
            // stop at March's 10.
            double balance = helper
                ? new ReportHelperRepository(Cs, Languages.English).GetEmployeeVacationDueSeperated(6701, March, null, 1, April16, null, April16, null)
                : new VacationDueRepository(Cs, Languages.English).GetEmployeeVacationDueSeperated(6701, March, null, 1, April16, null, April16, null);
            // Closing is emptied before the assertion, so a wrong balance does not leave the
            // February row behind for other tests.
            Sql("DELETE FROM Closing");
            // The comparison uses six decimal places because the part-month share is a fraction.
            Assert.Equal(expected, balance, 6);
        }

        [Fact]
        public void OtherKindsAndTotals_FromVacationDue()
        {
            var repo = new VacationDueRepository(Cs, Languages.English);
            // Kinds 2, 3 and 8 read March's day-off, holiday and other balances (4, 2 and 5). Kind
            // 1 is the annual balance.
            Assert.Equal(new[] { 4d, 2, 5 }, new[] { 2, 3, 8 }.Select(k => repo.GetEmployeeVacationDueSeperated(6701, March, null, k, March, null, March, null)));
            // Without a kind, all four March balances are summed: 10 + 4 + 2 + 5 = 21.
            Assert.Equal(10 + 4 + 2 + 5, repo.GetEmployeeWithOutVacationDueSeperated(6701, March, null, March, null, March, null));
            // A request dated in 2040 has no VacationDue row and yields 0 rather than an error.
            Assert.Equal(0, repo.GetEmployeeVacationDueSeperated(6701, new DateTime(2040, 3, 1), null, 1, March, null, March, null));
            // From the vacation's start: March + 15 days of April's other allowance (not of its balance).
            Config("VacOtherBalanceCalcPeriod", "28");
            repo = new VacationDueRepository(Cs, Languages.English);
            // The other kind with period 28 gives 5 + 6 × 15/30 = 8. This uses Fourth04 (6), not
            // FourthBalance04 (50, which would give 30). The total swaps 8 in for the other
            // balance: 10 + 4 + 2 + 8 = 24. Annual stays 10 because its period is still 9.
            Assert.Equal(new[] { 8d, 8, 10 + 4 + 2 + 8 }, new[] { repo.GetEmployeeVacationDueSeperated(6701, March, null, 8, April16, null, April16, null),
                new ReportHelperRepository(Cs, Languages.English).GetEmployeeVacationDueSeperated(6701, March, null, 8, April16, null, April16, null),
                repo.GetEmployeeWithOutVacationDueSeperated(6701, March, null, April16, null, April16, null) });
        }

        [Fact]
        public void LeaveBalanceAsOfARequest_FromVacationsBalances_AndTheRowsItPicks()
        {
            var repo = new VacationDueRepository(Cs, Languages.English);
            // Loads all three seeded VacationsBalances rows for the employee, including the 2030
            // one. The later calls take this list as input.
            var rows = repo.GetEmployeeVacationBalances(6701);
            // The March row's totals summed: TAnnual 20 + TDayOff 8 + THolidays 3 + TOther 1 = 32.
            Assert.Equal(20 + 8 + 3 + 1, repo.GetEmployeeWithOutVacationBalance(rows, March, null, March, null, March, null, 12));
            Assert.Equal(3, rows.Count);
            Assert.Equal(20, repo.GetEmployeeVacationBalance(rows, March, null, 1, March, null, March, null, 12));
            Config("VacBalanceCalcPeriod", "28");
            // Period 28 adds a share of the monthly due: 20 + 3 × 15/30 = 21.5.
            Assert.Equal(21.5, new VacationDueRepository(Cs, Languages.English).GetEmployeeVacationBalance(rows, March, null, 1, April16, null, April16, null, 12));
            // With 12 as the last argument, only the 2031 rows up to March come back. With 11, the
            // 2030 period-12 row is listed first.
            Assert.Equal(new[] { 1, 3 }, repo.GetEmployeeVacationBalanceFromStart(rows, March, null, 12).Select(r => r.Period));
            Assert.Equal(new[] { 12, 1, 3 }, repo.GetEmployeeVacationBalanceFromStart(rows, March, null, 11).Select(r => r.Period));
            // The opening balance is the period-1 row, whose TAnnual is 16.
            Assert.Equal(16, repo.GetEmployeeVacationBalanceOpenBalance(rows, March, null, 12).TAnnual);
            // Asking for period 3 returns the March row, with TAnnual 20.
            Assert.Equal(20, repo.GetEmployeeVacationBalanceProfile(rows, March, null, 3, 3, 12).TAnnual);
        }

        [Theory]
        [InlineData(false, "false")]
        [InlineData(true, "true")]
        public void HolidayBalance_AddsTheHolidaysOfTheMonthUpToTheVacation(bool helper, string byStartEndPeriod)
        {
            Config("VacHolidayBalanceCalcPeriod", "28");
            Config("Wf_DisplayVacationsBalanceDependsOnStartEndPeriod", byStartEndPeriod);
            // Only April 3 falls before the April 16 vacation. April 20 lies after it and must not
            // count.
            Sql("DELETE FROM HolidaysMap WHERE DayDate BETWEEN '2031-04-01' AND '2031-04-30'; INSERT INTO HolidaysMap (DayDate) VALUES ('2031-04-03'), ('2031-04-20')");
            // The start-end display setting is not among the four the constructor resets, so the
            // finally block puts it back to false even when the assertion fails.
            try
            {
                double balance = helper
                    ? new ReportHelperRepository(Cs, Languages.English).GetEmployeeVacationDueSeperated(6701, March, null, 3, April16, null, April16, null)
                    : new VacationDueRepository(Cs, Languages.English).GetEmployeeVacationDueSeperated(6701, March, null, 3, April16, null, April16, null);
                // March's holiday balance of 2 plus the one April holiday before the vacation,
                // with either value of the start-end flag.
                Assert.Equal(2 + 1, balance);
            }
            finally
            {
                Config("Wf_DisplayVacationsBalanceDependsOnStartEndPeriod", "false");
            }
        }

        [Theory]
        [InlineData("62", 1, 10)]
        [InlineData("62", 4, 5)]
        [InlineData("55", 1, 0)]  // end of the year: December has no balance
        public void ProfileBalance_IsTheMonthsBalanceOfTheKind(string calcPeriod, int kind, double expected)
        {
            // Replaces the BalanceCalcPeriod setting directly through parameterised SQL rather
            // than through Config.
            Sql("DELETE FROM ConfigParameter WHERE ConfigKey = 'BalanceCalcPeriod'; INSERT INTO ConfigParameter (ConfigKey, ConfigValue, ConfigCategoryCode) VALUES ('BalanceCalcPeriod', @calcPeriod, 1)", new { calcPeriod });
            // Kind 1 returns March's annual balance of 10. Kind 4 here returns FourthBalance03
            // (5), while the earlier tests reach that balance as kind 8.
            Assert.Equal(expected, new VacationDueRepository(Cs, Languages.English).GetEmployeeVacationDueProfile(6701, March, null, kind, 3));
        }

        [Fact]
        public void VacationDueRow_AndItsMonthColumns()
        {
            var repo = new VacationDueRepository(Cs, Languages.English);
            var helper = new ReportHelperRepository(Cs, Languages.English);
            var row = repo.GetVacationDue(6701, 2031);
            Assert.Equal(7, helper.GetVacationDue(6701, 2031).Open_Balanc);
            // A year without a row gives null rather than an empty row.
            Assert.Null(repo.GetVacationDue(6701, 2032));
            // Month 3 reads the Balance03 columns and month 4 the Annual04 column. Month 13
            // matches no column and returns 0.
            Assert.Equal(new[] { 10d, 6, 4, 2, 5, 0 }, new[] { repo.GetAnnualBalanceByMonth(3, row), repo.GetAnnualByMonth(4, row), repo.GetDayoffBalanceByMonth(3, row),
                repo.GetHolidayBalanceByMonth(3, row), repo.GetFourthBalanceByMonth(3, row), repo.GetAnnualBalanceByMonth(13, row) });
            // Both repositories read the same row object the same way.
            Assert.Equal(new[] { 10d, 6, 4, 2, 5, 0 }, new[] { helper.GetAnnualBalanceByMonth(3, row), helper.GetAnnualByMonth(4, row), helper.GetDayoffBalanceByMonth(3, row),
                helper.GetHolidayBalanceByMonth(3, row), helper.GetFourthBalanceByMonth(3, row), helper.GetAnnualBalanceByMonth(13, row) });
        }

        [Theory]
        [InlineData(null, 1)]
        [InlineData(4, 5)]
        [InlineData(12, 12)]
        public void MonthAfterTheLastClosing(int? closed, int expected)
        {
            // Clearing first makes the null case mean that no month of 2031 is closed.
            Sql("DELETE FROM Closing");
            if (closed != null)
                Sql("INSERT INTO Closing (PYear, Period) VALUES (2031, @closed)", new { closed });
            // The result is the month after the last closed one: none closed gives 1, April gives
            // 5, and a closed December stays 12 rather than becoming 13.
            Assert.Equal((expected, expected), (new VacationDueRepository(Cs, Languages.English).GetClosingMonth(2031), new ReportHelperRepository(Cs, Languages.English).GetClosingMonth(2031)));
            Sql("DELETE FROM Closing");
        }

        [Fact]
        public void DayOffAndHolidayCount_CountsEachDayOnce()
        {
            // The unique May days for employee 6701 are the holidays May 1 and 2 and the day offs
            // May 2 and 9. May 2 is counted once, and employee 6702's May 10 and the June 1
            // holiday are left out, which leaves 3.
            Sql("INSERT INTO HolidaysMap (DayDate) VALUES ('2031-05-01'), ('2031-05-02'), ('2031-06-01'); INSERT INTO DayOffMap (EmployeeCode, DayDate) VALUES (6701, '2031-05-02'), (6701, '2031-05-09'), (6702, '2031-05-10')");
            Assert.Equal(3, new ReportHelperRepository(Cs, Languages.English).GetDayOffandHolidayCount(new DateTime(2031, 5, 1), new DateTime(2031, 5, 31), 6701));
        }
    }
}
