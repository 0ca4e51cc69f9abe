using System;
using System.Collections.Generic;

namespace Models.Common
{
    public class TimeSheetModel
    {
        public int EmployeeCode { get; set; }
        public byte Period { get; set; }
        public short PYear { get; set; }
    }

    /// <summary>
    /// Attendance closing of one section for a period; the details list the closed employees.
    /// </summary>
    public class CloseAttendanceModel
    {
        public int CloseAttendanceCode { get; set; }
        public string SectionCode { get; set; }
        public byte Period { get; set; }
        public short PYear { get; set; }
        public int CreatedBy { get; set; }
        public DateTime CreationDate { get; set; }
        public List<CloseAttendanceDetailModel> CloseAttendanceDetail { get; set; }
    }

    public class CloseAttendanceDetailModel
    {
        public int CloseAttendanceCode { get; set; }
        public int EmployeeCode { get; set; }
    }

    /// <summary>
    /// Attendance edit rights of one security user.
    /// </summary>
    public class UserModifyAttendanceModel
    {
        public int UserModifyAttendanceCode { get; set; }
        public int SecurityUserCode { get; set; }
        public int CreatedBy { get; set; }
        public DateTime CreationDate { get; set; }
        public int? ModifiedBy { get; set; }
        public DateTime? ModificationDate { get; set; }
    }

    /// <summary>
    /// Latest closed payroll year and period; StartPeriodTransaction and CloseDate are filled only
    /// on request.
    /// </summary>
    public class ClosingModel
    {
        public int PYear { get; set; }
        public byte Period { get; set; }
        public int StartPeriodTransaction { get; set; }
        public DateTime? CloseDate { get; set; }
    }

    public class PaySlipNotificationModel
    {
        public short PYear { get; set; }
        public byte Period { get; set; }
    }
}
