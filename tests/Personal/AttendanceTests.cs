/*
 * Checks EmployeeRepository's attendance, shift, leave and pay queries on one employee's days in a
 * month-named attendance table. The constructor rebuilds that table with three days of employee
 * 30002 and one of 30001, upserts the shift and vacation types it needs, and runs before every
 * test. Tests that add holidays, config values or extra rows mostly delete or restore them before
 * returning.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Models.Attendance;
using Models.Base;
using Tests.Database;
using Xunit;

namespace Tests.Personal
{
    /// <summary>EmployeeRepository: attendance records of TimeAttend204603 (employee 30002), shifts, minutes, leave and net pay (codes 306xx).</summary>
    public class AttendanceTests : PersonalDb
    {
        public AttendanceTests(SqlServerFixture db) : base(db)
        {
            // Dated precedes the DELETE and INSERT on TimeAttend204603, which both need that
            // table.
            Dated("TimeAttend", "204603");
            // MERGE keeps the shift and vacation type rows as single upserted rows across
            // constructor runs, while the month table is cleared and refilled each time. The rows
            // are a late day (30 late minutes, 450 worked), a long day (60 over, 540 worked), a
            // vacation day with empty times and NULL minutes, and one day for employee 30001.
            Sql("MERGE INTO ShiftsTypes (ShiftCode, Name, Arabic_Name, ShiftTimeFrom, ShiftTimeTo, ShiftTimeTypeCode, WorkingHours, IgnoreMinutesBeforeTimeIn) KEY (ShiftCode) VALUES (30601, 'Morning', 'صباحي', '08:00', '16:00', 2, 8, 1);"
                + "MERGE INTO VacationType (VacationCode, Name, Arabic_Name, MYColor, DisplayInMovementVacations, IncludeWorkingHour) KEY (VacationCode) VALUES (30601, 'Annual', 'اعتيادية', 255, 1, 1);"
                + "DELETE FROM TimeAttend204603; INSERT INTO TimeAttend204603 (EmployeeCode, Date, AcTimeIn, AcTimeOut, ComeLateMinutes, ShortMinutes, OverMinutes, WorkMinutes, ShiftCode, VacationCode, DVacationCode) VALUES"
                + " (30002, '2046-03-02', '08:30', '16:00', 30, 0, 0, 450, 30601, 0, 0), (30002, '2046-03-03', '08:00', '17:00', 0, 0, 60, 540, 30601, 0, 0),"
                + " (30002, '2046-03-04', '', '', NULL, NULL, NULL, NULL, 30601, 30601, 30601), (30001, '2046-03-02', '08:00', '16:00', 0, 0, 0, 480, 30601, 0, 0)");
        }

        /// <summary>
        /// The long day, which has the overtime and 540 worked minutes used by several assertions.
        /// </summary>
        static readonly DateTime Day = new DateTime(2046, 3, 3);

        [Fact]
        public void MonthRecords_WithVacationNames_AndTheirFlags()
        {
            var repo = Employees();
            var month = repo.GetEmployeeAttendance(30002, 2046, 3);
            // Only employee 30002's three rows come back, not 30001's.
            Assert.Equal(3, month.Count);
            // On a vacation day the name is read from the vacation type, here Annual for code
            // 30601.
            Assert.Equal("Annual", month.Single(d => d.Date.Day == 4).VacationTypeName);
            var flagged = repo.EmployeeAttendanceStatus(month);
            // The late flag follows ComeLateMinutes: 30 gives 1, while 0 and NULL both give 0.
            Assert.Equal(new[] { 1, 0, 0 }, flagged.Select(d => d.ComeLateHStrStatus));
            // Four rows result: three for 30002 plus one for 30001.
            Assert.Equal(4, repo.GetEmployeesAttendanceStatistics(new List<int> { 30001, 30002 }, 2046, 3).Count);
            // A date filter alone returns both employees' rows for that day.
            Assert.Equal(2, repo.GetEmployeeAttendanceBySectionAndDate(2046, 3, new List<string> { "2046-03-02" }, null).Count);
            // A section filter alone returns all four rows of section 3000.
            Assert.Equal(4, repo.GetEmployeeAttendanceBySectionAndDate(2046, 3, null, new List<string> { "3000" }).Count);
            // With neither dates nor sections given, nothing is returned rather than everything.
            Assert.Empty(repo.GetEmployeeAttendanceBySectionAndDate(2046, 3, null, null));
            Assert.Empty(repo.GetEmployeeAttendance(30002, 2046, 2));
            // Vacation code 3 on that day makes the name come from the HolidaysMap entry instead
            // of VacationType.
            Sql("INSERT INTO TimeAttend204603 (EmployeeCode, Date, ShiftCode, VacationCode, DVacationCode) VALUES (30002, '2046-03-05', 30601, 3, 3);"
                + "INSERT INTO HolidaysMap (DayDate, Name, Arabic_Name) VALUES ('2046-03-05', 'Eid', 'عيد')");
            Assert.Equal("Eid", repo.GetEmployeeAttendance(30002, 2046, 3).Single(d => d.Date.Day == 5).VacationTypeName);
            // Removes the holiday again so it does not reach other tests that read HolidaysMap.
            Sql("DELETE FROM HolidaysMap WHERE DayDate = '2046-03-05'");
        }

        [Fact]
        public void DailyShiftAndMinutes()
        {
            // With the Arabic language the shift name comes from Arabic_Name.
            var repo = Employees(Languages.Arabic);
            Assert.Equal("صباحي", repo.GetEmployeeShiftType(30002, Day, 1));
            Assert.Equal(60, repo.GetEmployeeOverMinutes(30002, Day, 1));
            var over = repo.GetEmployeeOverTimeMinutes(30002, Day, 1);
            // Overtime runs from the shift end 16:00 to the actual time out 17:00, with the day's
            // 540 worked minutes and the flexible flag set.
            Assert.Equal(("16:00", "17:00", 540.0, true), (over.overTimeFrom, over.overTimeTo, over.WorkMinutes, over.ShifFlexible));
            Assert.Equal(("08:00", 540.0), (repo.GetEmployeeWorkMinutes(30002, Day, 1).AcTimeIn, repo.GetEmployeeWorkMinutes(30002, Day, 1).WorkMinutes));
            Dated("TimeAttend", "204604"); // from the start day (20) on, a day belongs to the next month's table
            Sql("DELETE FROM TimeAttend204604; INSERT INTO TimeAttend204604 (EmployeeCode, Date, OverMinutes) VALUES (30002, '2046-03-21', 15)");
            // With start day 20, day 21 is read from the next month's table and gives 15. With
            // start day 1 it is read from TimeAttend204603, which has no such row, and gives 0.
            Assert.Equal((15.0, 0.0), (repo.GetEmployeeOverMinutes(30002, new DateTime(2046, 3, 21), 20), repo.GetEmployeeOverMinutes(30002, new DateTime(2046, 3, 21), 1)));
            var byDate = repo.GetEmployeeAttendanceByDate("3000", 30002, new DateTime(2046, 3, 2), 1);
            // Both section-3000 employees present that day come back with their Arabic names.
            Assert.Equal(new[] { "عمر عادل", "نور علي" }, byDate.Select(d => d.EmployeeArabic_Name).OrderBy(n => n));
            var schedule = repo.GetEmployeeAttendanceForSchedule(30002, Day, 1);
            // A worked day's title is built from the actual in and out times, and the vacation
            // day's title and colour come from its vacation type.
            Assert.Equal((" From 08:00 To 17:00", "#348dc9"), (schedule.Single(s => s.Start == Day).Title, schedule.Single(s => s.Start == Day).MyColor));
            Assert.Equal(("اعتيادية", "#FF0000"), (schedule.Single(s => s.Start.Day == 4).Title, schedule.Single(s => s.Start.Day == 4).MyColor));
        }

        [Fact]
        public void WorkingHoursSummary_LessTheDaysOffAndHolidays()
        {
            var repo = Employees();
            var month = repo.GetEmployeeAttendance(30002, 2046, 3).OrderBy(d => d.Date).ToList();
            var info = repo.EmployeeAttendanceInfo(month, new List<VacationTypeModel> { new VacationTypeModel { VacationCode = 30601, IncludeWorkingHour = true } },
                new List<Models.WorkFlow.TimePermissionsTypeModel>());
            // Three days at 8 shift hours require 24 hours. Worked minutes 450 + 540 = 990 give
            // 16.5 hours, and the vacation counts 8 more because IncludeWorkingHour is set, making
            // 24.5. The 30 late minutes sum to 00:30.
            Assert.Equal((3, 24.0, 24.5m, "00:30"), (info.DaysCount, info.RequiredWorkingHours, info.Total, info.ComeLateHSumString));
            Sql("INSERT INTO HolidaysMap (DayDate) VALUES ('2046-03-03')");
            // Marking the long day a holiday drops it from the profile, leaving 2 days.
            Assert.Equal(2, repo.GetEmployeeAttandanceProfile(month, 16, 8).DaysCount);
            Assert.Equal(100, repo.GetEmployeeAttandanceProfile(month, 16, 8).PercentageWorking);
            Sql("DELETE FROM HolidaysMap WHERE DayDate = '2046-03-03'");
        }

        [Fact]
        public void Punches_LeaveTransactions_AndNetPay()
        {
            // The second punch falls in the next month and the second leave in the previous year,
            // so date and year filters can be seen excluding them.
            Sql("INSERT INTO TimeCheckInOutPureData (EmployeeCode, MyDate, InOut) VALUES (30002, '2046-03-02 08:30', 0), (30002, '2046-04-02 08:30', 0);"
                + "INSERT INTO LeaveTransaction (EmployeeCode, VacationCode, FromDate, ToDate, DaysCount, Comment) VALUES (30002, 30601, '2046-03-04', '2046-03-04', 1, 'rest'), (30002, 30601, '2045-03-04', '2045-03-05', 2, NULL)");
            var repo = Employees();
            // Only the punch inside the given range is returned.
            Assert.Single(repo.GetEmployeeAttendancePureData(30002, new DateTime(2046, 3, 1), new DateTime(2046, 3, 31)));
            var leave = repo.GetEmployeeVacationLeaveTransaction(30002, 2046, null, true).Single();
            Assert.Equal(("Annual", "rest", "#FF0000", 1.0), (leave.Title, leave.Description, leave.MyColor, leave.DaysCount));
            // Without a year filter but with a vacation code, both leave rows match.
            Assert.Equal(2, repo.GetEmployeeVacationLeaveTransaction(30002, null, 30601, false).Count);

            Dated("ResultNet", "2046");
            Sql("INSERT INTO ResultNet2046 (EmployeeCode, PYear, Period, Net) VALUES (30002, 2046, 3, 1750.5); INSERT INTO ResultNetExtension (EmployeeCode, PYear, Period, Net2) VALUES (30002, 2046, 3, 99)");
            // Type 1 reads Net from the year's ResultNet table and type 2 reads Net2 from
            // ResultNetExtension. A year with no row gives 0.
            Assert.Equal((1750.5, 99.0, 0.0), (repo.GetEmployeeResultNet(30002, 2046, 3, 1), repo.GetEmployeeResultNet(30002, 2046, 3, 2), repo.GetEmployeeResultNet(30002, 2047, 3, 1)));
        }

        [Fact]
        public void SalaryDetails_OfAPayrollResultTable_ByTheCollectingBand()
        {
            // Band 3061 has SystemEffect 1 and band 3062 has -1. The third result line repeats
            // band 3061 with Hide set.
            Sql("MERGE INTO Basis (BandCode, Name, Arabic_Name, SystemEffect) KEY (BandCode) VALUES (3061, 'Basic', 'أساسي', 1), (3062, 'Tax', 'ضريبة', -1);"
                + "CREATE TABLE IF NOT EXISTS PayResult30601 (EmployeeCode int, LineValue float, BandCode int, LE_Share float, CurrencyCode int, Hide bit, CollectIn int, CollectInEx int, CalculateNumber tinyint);"
                + "DELETE FROM PayResult30601; INSERT INTO PayResult30601 VALUES (30002, 1000.4, 3061, 1000.4, 0, 0, 3061, NULL, 1), (30002, 50, 3062, 50, 0, 0, 3062, NULL, 1), (30002, 7, 3061, 7, 0, 1, 3061, NULL, 1)");
            var earned = Employees().GetEmpSalaryDetails(30002, "PayResult30601", 1, true, true);
            // Only the visible basic line is returned, and 1000.4 comes back as 1000. The hidden 7
            // is not included.
            Assert.Equal((3061, 1000.0), (earned.Single().BandCode, earned.Single().BandValue));
            // With 0 and both flags false, only the tax band is returned.
            Assert.Equal(3062, Employees().GetEmpSalaryDetails(30002, "PayResult30601", 0, false, false).Single().BandCode);
            // An absent result table yields an empty list, not an exception.
            Assert.Empty(Employees().GetEmpSalaryDetails(30002, "NoSuchTable", 0, true, false));
            Sql("INSERT INTO PayResult30601 VALUES (30002, NULL, 3061, NULL, 0, 0, 3061, NULL, 1)"); // a line without its value
            // A NULL LineValue makes the call throw InvalidOperationException instead of skipping
            // the line.
            Assert.Throws<InvalidOperationException>(() => Employees().GetEmpSalaryDetails(30002, "PayResult30601", 1, true, true));
        }
    }
}
