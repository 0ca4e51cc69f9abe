using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DAL.Common
{
    // Common tables that BLL.Personal reads through CommonEntities.

    public class HRStatus
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public byte HRStatusCode { get; set; }
        public byte HRActive { get; set; }
    }

    public class PositionsGroup
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int PositionGroupCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
        public bool? Closed { get; set; }
    }

    /// <summary>
    /// A task assigned to an employee for a date.
    /// </summary>
    public class Tasks
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int TaskCode { get; set; }
        public int? EmployeeCode { get; set; }
        public DateTime? Date { get; set; }
    }

    public class EmployeeMobileAppData
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int EmployeeCode { get; set; }
        public string WhatsappNumberKey { get; set; }
        public string WhatsappNumber { get; set; }
    }

    /// <summary>
    /// An administrative-communication authority of a location.
    /// </summary>
    public class AC_Authority
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int AuthorityCode { get; set; }
        public byte? LocationCode { get; set; }
    }

    /// <summary>
    /// The authorities a user may export administrative communications to.
    /// </summary>
    public class AC_SecurityUserExportAuthority
    {
        [Key, Column(Order = 0)]
        public int SecurityUserCode { get; set; }
        [Key, Column(Order = 1)]
        public int AuthorityCode { get; set; }
    }

    /// <summary>
    /// The users that belong to an authority.
    /// </summary>
    public class SecurityUserAuthority
    {
        [Key, Column(Order = 0)]
        public int SecurityUserCode { get; set; }
        [Key, Column(Order = 1)]
        public int AuthorityCode { get; set; }

        [ForeignKey("AuthorityCode")]
        public virtual AC_Authority AC_Authority { get; set; }
    }
}
