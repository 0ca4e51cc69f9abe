/*
 * Data models for attendance: a daily time-attendance row, raw punches, machines, overtime and
 * work-minute rows, an attendance profile, leave transactions shaped as calendar events, vacation
 * types, events and holidays. Only TimeAttendanceModel computes anything. It derives late and
 * short hours from its minute counts, both as rounded decimals and as "hh:mm" text, and derives
 * working hours from its two in/out punch pairs. Because punches are text, a private parser first
 * tries TimeSpan forms, then any invariant-culture date/time string. Blank or unparseable text
 * counts as a missing punch. The remaining classes are plain property bags.
 */
using System;
using System.Globalization;

namespace Models.Attendance
{
    /// <summary>
    /// One day of an employee in a monthly TimeAttend table: punches ("HH:mm" text, empty when
    /// missing), late/short minutes, vacation and permissions of the day, and the shift. The
    /// *Status flags are set to 1 by the attendance check for days that need attention.
    /// </summary>
    public class TimeAttendanceModel
    {
        public int? EmployeeCode { get; set; }
        public string EmployeeName { get; set; }
        public string EmployeeArabic_Name { get; set; }
        public DateTime Date { get; set; }
        public string DateHijri { get; set; }
        /// <summary>
        /// dWorkingHour reads AcTimeIn/AcTimeOut as the first work period and TimeIn2/TimeOut2 as
        /// the second. Each pair is measured on its own and the two are added.
        /// </summary>
        public string AcTimeIn { get; set; }
        public string AcTimeOut { get; set; }
        public string TimeIn2 { get; set; }
        public string TimeOut2 { get; set; }
        /// <summary>
        /// These minute counts are nullable. ComeLateH, ShortH and their string forms treat null as
        /// 0, so a day with no value shows 0 and "00:00".
        /// </summary>
        public int? ComeLateMinutes { get; set; }
        public int? LeaveEarlyMinutes { get; set; }
        public int? ShortMinutes { get; set; }
        public int? OverMinutes { get; set; }
        public int? WorkMinutes { get; set; }
        /// <summary>
        /// VacationCode is non-nullable and reads 0 when unset, while DVacationCode can be null.
        /// </summary>
        public int VacationCode { get; set; }
        public int? DVacationCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
        public string VacationTypeName { get; set; }
        public string VacationNameEN { get; set; }
        public string VacationNameAR { get; set; }
        public int? MYColor { get; set; }
        public int? LateComeTimePermissionCode { get; set; }
        public string PermLateComeNameAr { get; set; }
        public string PermLateComeNameEn { get; set; }
        public int? PermLateComeTotalMinutes { get; set; }
        public int? EarlyLeaveTimePermissionCode { get; set; }
        public string PermEarlyLeaveNameAr { get; set; }
        public string PermEarlyLeaveNameEn { get; set; }
        public int? PermEarlyLeaveTotalMinutes { get; set; }
        public string PermNameAr { get; set; }
        public string PermNameEn { get; set; }
        public int? TotalMinutes { get; set; }
        public int? ShiftCode { get; set; }
        public byte? ShiftTimeTypeCode { get; set; }
        public string ShiftTimeFrom { get; set; }
        public string ShiftTimeTo { get; set; }
        public double? ShiftWorkingHours { get; set; }
        public bool? IgnoreMinutesBeforeTimeIn { get; set; }
        public decimal WFDailyWorkingHours { get; set; }
        public int FingerprintStatus { get; set; }
        public int AcTimeInStatus { get; set; }
        public int AcTimeOutStatus { get; set; }
        public int ComeLateHStrStatus { get; set; }
        public int ShortHStrStatus { get; set; }

        /// <summary>
        /// Converts minutes to hours and rounds to two decimals with Math.Round's default to-even
        /// rule. For example, 50 minutes gives 0.8333… and rounds to 0.83.
        /// </summary>
        public decimal ComeLateH => Math.Round((ComeLateMinutes ?? 0) / 60m, 2);
        public decimal ShortH => Math.Round((ShortMinutes ?? 0) / 60m, 2);
        /// <summary>
        /// Unlike ComeLateH there is no rounding; the text shows whole hours and leftover minutes.
        /// For example, 135 gives "02:15", and 6000 gives "100:00" because the hours aren't capped
        /// at two digits.
        /// </summary>
        public string ComeLateHStr => ToTime(ComeLateMinutes ?? 0);
        public string ShortHStr => ToTime(ShortMinutes ?? 0);

        /// <summary>
        /// Hours between the day's in and out punches (both periods; an out before its in crosses
        /// midnight), 0 when a punch is missing.
        /// </summary>
        public decimal dWorkingHour => Math.Round((decimal)(Span(AcTimeIn, AcTimeOut) + Span(TimeIn2, TimeOut2)).TotalHours, 2);

        /// <summary>
        /// Integer division and remainder split the count into hours and minutes, each padded to at
        /// least two digits.
        /// </summary>
        private static string ToTime(int minutes)
        {
            return (minutes / 60).ToString("00") + ":" + (minutes % 60).ToString("00");
        }

        /// <summary>
        /// Returns out minus in. If either punch fails to parse, the pair adds zero, so one missing
        /// punch drops that whole period from dWorkingHour. Example: 08:00–12:30 plus 13:00–17:15
        /// gives 4.5 + 4.25 = 8.75 hours.
        /// </summary>
        private static TimeSpan Span(string timeIn, string timeOut)
        {
            if (!TryParseTime(timeIn, out var from) || !TryParseTime(timeOut, out var to))
                return TimeSpan.Zero;
            // An out earlier than its in is read as crossing midnight. For example, in 22:00 and
            // out 06:00 gives 06:00 + 1 day − 22:00 = 8 hours. Equal punches give zero.
            return to >= from ? to - from : to.Add(TimeSpan.FromDays(1)) - from;
        }

        private static bool TryParseTime(string text, out TimeSpan time)
        {
            // time is reset first, so every false return leaves it at Zero.
            time = TimeSpan.Zero;
            if (string.IsNullOrWhiteSpace(text))
                return false;
            // TimeSpan parsing with the invariant culture handles "HH:mm" and "HH:mm:ss" text.
            // Anything it rejects falls through to the DateTime attempt below.
            if (TimeSpan.TryParse(text.Trim(), CultureInfo.InvariantCulture, out time))
                return true;
            // Fallback for text such as "08:30 PM" or a full date and time. Only the time of day
            // is kept and the date part is dropped, so "08:30 PM" becomes 20:30.
            if (!DateTime.TryParse(text.Trim(), CultureInfo.InvariantCulture, DateTimeStyles.None, out var dateTime))
                return false;
            time = dateTime.TimeOfDay;
            return true;
        }
    }

    /// <summary>
    /// A punch registered from the web (WebCheckInOut) or read from the machines.
    /// </summary>
    public class TimeCheckInOutPureDataModel
    {
        public int EmployeeCode { get; set; }
        public string EmployeeNameAr { get; set; }
        public string EmployeeNameEn { get; set; }
        public DateTime? MyDate { get; set; }
        public string MyDateHijri { get; set; }
        public string MyTime { get; set; }
        public string CHECKTIMEText { get; set; }
        public byte? InOut { get; set; }
        public string MachineNumber { get; set; }
        public string MachineName { get; set; }
        public DateTime? MDT { get; set; }
        public int? AddBy { get; set; }
        public DateTime? AddDate { get; set; }
        public bool IsSelected { get; set; }
    }

    public class MachineModel
    {
        public int MachineCode { get; set; }
    }

    public class EmployeeOverTimeAttandace
    {
        public string AcTimeIn { get; set; }
        public string ShiftTimeFrom { get; set; }
        public string overTimeFrom { get; set; }
        public string overTimeTo { get; set; }
        public int? ShiftCode { get; set; }
        public byte? ShiftTimeTypeCode { get; set; }
        public bool ShifFlexible { get; set; }
        public double? ShiftWorkingHours { get; set; }
        public bool? IgnoreMinutesBeforeTimeIn { get; set; }
        /// <summary>
        /// The minute fields here are double, while TimeAttendanceModel keeps its minute counts as
        /// int?, so copying between the two needs a conversion.
        /// </summary>
        public double overMinutes { get; set; }
        public double WorkMinutes { get; set; }
    }

    public class EmployeeWorkMinuteDto
    {
        /// <summary>
        /// WorkMinutes is a double next to two text punches, the same text form TimeAttendanceModel
        /// parses.
        /// </summary>
        public double WorkMinutes { get; set; }
        public string AcTimeIn { get; set; }
        public string AcTimeOut { get; set; }
    }

    /// <summary>
    /// Worked against required hours of an employee over a list of days; the *Time and *String
    /// fields show hours as "hh:mm".
    /// </summary>
    public class EmployeeAttandanceProfile
    {
        public int DaysCount { get; set; }
        public double RequiredWorkingHours { get; set; }
        public double RemainingHours { get; set; }
        public string RemainingHoursTime { get; set; }
        public double PercentageWorking { get; set; }
        /// <summary>
        /// Total, ComeLateHSum and ShortHSum are decimal, like TimeAttendanceModel's ComeLateH and
        /// ShortH, so those daily values can be added without conversion. The required and
        /// remaining hours are double instead.
        /// </summary>
        public decimal Total { get; set; }
        public string TotalTime { get; set; }
        public decimal ComeLateHSum { get; set; }
        public string ComeLateHSumString { get; set; }
        public decimal ShortHSum { get; set; }
        public string ShortHSumString { get; set; }
    }

    /// <summary>
    /// A leave (LeaveTransaction row) or attendance day, also shaped as a calendar event (Title,
    /// Start, End, Description and the "#RRGGBB" MyColor built from the vacation type's MYColor).
    /// </summary>
    public class LeaveTransactionModel
    {
        public int Serial { get; set; }
        public int EmployeeCode { get; set; }
        public int VacationCode { get; set; }
        public string VacationNameEN { get; set; }
        public string VacationNameAR { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime? ToDate { get; set; }
        /// <summary>
        /// A double, so fractional day counts fit.
        /// </summary>
        public double DaysCount { get; set; }
        public string Comment { get; set; }
        /// <summary>
        /// MYColor (int?) and MyColor (string) differ only in letter case. C# treats them as two
        /// separate properties, so setting one leaves the other unchanged.
        /// </summary>
        public int? MYColor { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// Start and End are non-nullable, while ToDate can be null, so an unset End reads as
        /// DateTime.MinValue.
        /// </summary>
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public string Description { get; set; }
        public string MyColor { get; set; }
    }

    public class VacationTypeModel
    {
        public int VacationCode { get; set; }
        public bool IncludeWorkingHour { get; set; }
    }

    public class EventModel
    {
        public string Title { get; set; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public bool IsAllDay { get; set; }
        public string Color { get; set; }
    }

    public class HolidaysMapModel
    {
        /// <summary>
        /// DayDate is nullable, so a holiday row can exist without a date.
        /// </summary>
        public DateTime? DayDate { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
    }
}
