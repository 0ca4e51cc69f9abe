/*
 * Entity classes for attendance and payroll-period tables. Several have composite keys; their
 * Column Order values give the key order that Entity Framework 6 requires when a key is declared
 * by attributes on more than one property.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DAL.Common
{
    public class TimeSheet
    {
        [Key, Column(Order = 0)]
        public int EmployeeCode { get; set; }
        [Key, Column(Order = 1)]
        public short PYear { get; set; }
        [Key, Column(Order = 2)]
        public byte Period { get; set; }
    }

    /// <summary>
    /// Attendance closing of one section for a period, with the employees it closed.
    /// </summary>
    public class CloseAttendance
    {
        /// <summary>
        /// The database assigns the code on insert; a value set before saving is not sent.
        /// </summary>
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int CloseAttendanceCode { get; set; }
        public string SectionCode { get; set; }
        public byte Period { get; set; }
        public short PYear { get; set; }
        public int CreatedBy { get; set; }
        public DateTime CreationDate { get; set; }

        /// <summary>
        /// Details bind to this class through CloseAttendanceCode, the name of its key, which
        /// Entity Framework's convention takes as the foreign key.
        /// </summary>
        public virtual ICollection<CloseAttendanceDetail> CloseAttendanceDetails { get; set; } = new HashSet<CloseAttendanceDetail>();
    }

    public class CloseAttendanceDetail
    {
        [Key, Column(Order = 0)]
        public int CloseAttendanceCode { get; set; }
        [Key, Column(Order = 1)]
        public int EmployeeCode { get; set; }
    }

    public class UserModifyAttendance
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int UserModifyAttendanceCode { get; set; }
        public int SecurityUserCode { get; set; }
        public int CreatedBy { get; set; }
        public DateTime CreationDate { get; set; }
        public int? ModifiedBy { get; set; }
        public DateTime? ModificationDate { get; set; }
    }

    /// <summary>
    /// Keyed by year and period only, so each period has at most one row.
    /// </summary>
    public class PaySlipNotification
    {
        [Key, Column(Order = 0)]
        public short PYear { get; set; }
        [Key, Column(Order = 1)]
        public byte Period { get; set; }
    }
}
