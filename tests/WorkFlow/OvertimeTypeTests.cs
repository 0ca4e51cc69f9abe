/*
 * Tests the overtime type repository, covering plain add, edit, list and delete on types and the
 * way GetOverTimeFactor prices a period. The Method helper writes the calculation method to
 * ConfigParameter first. Method 1 picks the type by kind of day, method 2 by the hour band the
 * period starts in, and method 3 builds a composite type weighted across bands. Rows added for
 * holidays, day-off changes and closing periods are removed in finally blocks, so later tests see
 * only the seed rows.
 */
using System;
using System.Linq;
using BLL.WorkFlow;
using Models.Base;
using Models.WorkFlow;
using Tests.Database;
using Xunit;

namespace Tests.WorkFlow
{
    /// <summary>
    /// Overtime types and how an overtime period is priced (seed types 1-7: working day, day off,
    /// holiday, morning 00:00-07:59, evening 16:00-19:59, night 20:00-23:59, composite; codes 45xxx).
    /// </summary>
    public class OvertimeTypeTests : WorkFlowDb
    {
        public OvertimeTypeTests(SqlServerFixture db) : base(db) { }

        OvertimeTypeRepository Repo() => new OvertimeTypeRepository(Cs, Languages.English);

        /// <summary>
        /// A time of day from hours and minutes, with seconds set to zero.
        /// </summary>
        static TimeSpan T(int h, int m = 0) => new TimeSpan(h, m, 0);

        /// <summary>
        /// Deleting before inserting leaves exactly one row for the key, whatever an earlier test
        /// stored there. The value is stored as text.
        /// </summary>
        void Method(int method) =>
            Sql("DELETE FROM ConfigParameter WHERE ConfigKey = 'WFMethodOFCalculateOvertime'; INSERT INTO ConfigParameter (ConfigKey, ConfigValue) VALUES ('WFMethodOFCalculateOvertime', @method)", new { method = method.ToString() });

        [Fact]
        public void AddEditListDelete()
        {
            int code = Repo().Add(new OvertimeTypeModel { Name = "Ramadan", Arabic_Name = "رمضان", Factor = 1.75 });
            Repo().Edit(new OvertimeTypeModel { OvertimeTypeCode = code, Name = "Ramadan nights", Factor = 2 });
            var edited = Repo().GetById(code);
            Assert.Equal(("Ramadan nights", 2.0), (edited.Name, edited.Factor.Value));
            Assert.Contains(Repo().GetAll(), t => t.OvertimeTypeCode == code);
            // GetOvertimeTypes returns the type with a null Factor, while GetById returns the
            // edited factor of 2.
            Assert.Contains(Repo().GetOvertimeTypes(), t => t.OvertimeTypeCode == code && t.Factor == null);
            var repo = Repo();
            repo.Delete(code);
            Assert.Equal(1, repo.OperationResult);
        }

        [Fact]
        public void GetOverTimeFactor_PerHourTakesTheBandOfTheStart()
        {
            Method(2);
            // The period starts at 17:00, inside the evening band 16:00-19:59, so the result is
            // type 5.
            Assert.Equal(5, Repo().GetOverTimeFactor(40001, new DateTime(2033, 5, 4), T(17), T(19), false).OvertimeTypeCode);
        }

        [Theory]
        [InlineData("2033-05-05", 3)]
        [InlineData("2033-05-06", 2)]
        [InlineData("2033-05-07", 1)]
        public void GetOverTimeFactor_ByDayTypeTellsHolidaysDaysOffAndWorkingDays(string date, int expected)
        {
            Method(1);
            Sql("INSERT INTO HolidaysMap (DayDate, Name) VALUES ('2033-05-05', 'Feast45')");
            // Employee 40001 has an approved change of day off to 2033-05-06. 2033-05-05 is a
            // holiday, and 2033-05-07 is neither, so that date is a working day (type 1).
            Sql("INSERT INTO WF_ChangeDayoffRequest (EmployeeId, NewDayOffDate, DepartmentApproval) VALUES (40001, '2033-05-06', 1)");
            try
            {
                Assert.Equal(expected, Repo().GetOverTimeFactor(40001, DateTime.Parse(date), T(9), T(11), false).OvertimeTypeCode);
            }
            finally
            {
                Sql("DELETE FROM HolidaysMap WHERE Name = 'Feast45'; DELETE FROM WF_ChangeDayoffRequest WHERE EmployeeId = 40001");
            }
        }

        [Fact]
        public void GetOverTimeFactor_OpenLawAveragesTheFactorsOfAPeriodAcrossBands()
        {
            Method(3);
            var composite = Repo().GetOverTimeFactor(40001, new DateTime(2033, 5, 4), T(6), T(18), false);
            // 119 morning minutes at 1.5 (balance 1) and 121 evening minutes at 1.25 (balance 0).
            Assert.Equal((7, (119 * 1.5 + 121 * 1.25) / 240, 119 / 240.0), (composite.OvertimeTypeCode, composite.Factor.Value, composite.BalanceFactor.Value));
            // 17:00-19:00 lies wholly in the evening band, so the open-law lookup gives type 5
            // itself rather than the composite type 7.
            Assert.Equal(5, Repo().GetOvertimeTypeOpenLaw(T(17), T(19)).OvertimeTypeCode);
        }

        [Theory]
        [InlineData(1, 7, true, false, false)]
        [InlineData(1, 9, false, false, false)]
        [InlineData(17, 19, false, true, false)]
        [InlineData(21, 17, false, true, true)]
        public void TimeBands_TellWhetherBothEndsAreMorningOrEvening(int from, int to, bool morning, bool evening, bool nightToEvening)
        {
            var repo = Repo();
            // For 21 to 17 the period runs from night back into the evening: the evening check is
            // true and sets crossed. For 1 to 9 the end leaves the morning band, so neither check
            // holds.
            Assert.Equal((morning, evening), (repo.CheckFromAndToTimeMorning(T(from), T(to)), repo.CheckFromAndToTimeEvening(T(from), T(to), out bool crossed)));
            Assert.Equal(nightToEvening, crossed);
            // The band comes from the start hour alone: before 8 gives morning (4), before 20
            // gives evening (5), otherwise night (6). For example, a start of 21 gives 6.
            Assert.Equal(from < 8 ? 4 : from < 20 ? 5 : 6, repo.GetOvertimeTypeByHour(T(from)).OvertimeTypeCode);
        }

        [Fact]
        public void ClosingPeriods_GiveTheLatestClosedYearAndMonth()
        {
            // Year 2099 becomes the latest closed year, and 7 its latest period. A year with no
            // closing rows gives 0.
            Sql("INSERT INTO Closing (PYear, Period) VALUES (2099, 3), (2099, 7)");
            try
            {
                Assert.Equal((2099, 7, 0), (Repo().GetClosingYear(), Repo().GetClosingMonth(2099), Repo().GetClosingMonth(2098)));
            }
            finally
            {
                Sql("DELETE FROM Closing WHERE PYear = 2099");
            }
        }
    }
}
