/*
 * User, permission and lookup entities for security. A SecurityUser links to its group, employee
 * and user type, and owns link rows for locations, general types, branches, privileges, favourite
 * menus and e-mail notifications. Most link tables use a composite key of the user code and the
 * linked code, so each pair is stored once. User and device codes come from the database, while
 * Employee codes are supplied by the application.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DAL.Common
{
    public class SecurityUser
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int SecurityUserCode { get; set; }
        /// <summary>
        /// Not nullable, so together with the SecurityGroup navigation it forms a required
        /// relationship: every user must refer to an existing group.
        /// </summary>
        public int SecurityGroupCode { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
        public bool IsAdmin { get; set; }
        public bool IsActive { get; set; }
        public bool IsEditable { get; set; }
        public bool IsGeneral { get; set; }
        public bool IsHr { get; set; }
        public bool IsFirstLogin { get; set; }
        public bool RecruitResponsibleInterview { get; set; }
        /// <summary>
        /// Nullable, so a user may have no employee; it binds to the Employee navigation because it
        /// matches Employee's key name, as UserTypeCode does for UserType.
        /// </summary>
        public int? EmployeeCode { get; set; }
        public int? UserTypeCode { get; set; }
        public string Email { get; set; }
        public bool RecieveEmailNotifications { get; set; }
        public bool RecieveWhatsAppNotifications { get; set; }
        public string Mobile { get; set; }
        public string Lang { get; set; }
        public string MobileLang { get; set; }
        public string Skin { get; set; }
        public int SecurityLevel { get; set; }
        public string UserImage { get; set; }
        public string SignaturePhoto { get; set; }
        public int RandomPasswordStatus { get; set; }
        public int? ClientUserCode { get; set; }

        public virtual SecurityGroup SecurityGroup { get; set; }
        public virtual Employee Employee { get; set; }
        public virtual UserType UserType { get; set; }
        /// <summary>
        /// Each collection binds to its link class through that class's SecurityUserCode, except
        /// SecurityUserDetails, which binds through SecurityUserID.
        /// </summary>
        public virtual ICollection<SecurityUserLocation> SecurityUserLocations { get; set; } = new HashSet<SecurityUserLocation>();
        public virtual ICollection<SecUserGeneralType> SecUserGeneralTypes { get; set; } = new HashSet<SecUserGeneralType>();
        public virtual ICollection<SecurityUserBranch> SecurityUserBranches { get; set; } = new HashSet<SecurityUserBranch>();
        public virtual ICollection<SecurityUserDetail> SecurityUserDetails { get; set; } = new HashSet<SecurityUserDetail>();
        public virtual ICollection<SecurityUserFavoriteMenu> SecurityUserFavoriteMenus { get; set; } = new HashSet<SecurityUserFavoriteMenu>();
        public virtual ICollection<SecurityUserEmailNotification> SecurityUserEmailNotification { get; set; } = new HashSet<SecurityUserEmailNotification>();
    }

    public class SecurityGroup
    {
        /// <summary>
        /// A single integer key, so Entity Framework treats the code as an identity column by
        /// convention.
        /// </summary>
        [Key]
        public int SecurityGroupCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
    }

    public class SecurityGroupDetail
    {
        [Key, Column(Order = 0)]
        public int SecurityGroupID { get; set; }
        [Key, Column(Order = 1)]
        public int PrivilegeID { get; set; }
    }

    /// <summary>
    /// A privilege granted to one user; the user column is SecurityUserID.
    /// </summary>
    public class SecurityUserDetail
    {
        /// <summary>
        /// The ForeignKey attribute is needed because SecurityUserID does not match SecurityUser's
        /// key name; without it, Entity Framework would add its own foreign key column and leave
        /// this one unrelated.
        /// </summary>
        [Key, Column(Order = 0), ForeignKey("SecurityUser")]
        public int SecurityUserID { get; set; }
        [Key, Column(Order = 1)]
        public int PrivilegeID { get; set; }

        public virtual SecurityUser SecurityUser { get; set; }
    }

    public class SecurityUserLocation
    {
        [Key, Column(Order = 0)]
        public int SecurityUserCode { get; set; }
        [Key, Column(Order = 1)]
        public byte LocationCode { get; set; }

        /// <summary>
        /// Binds through LocationCode, the name of Location's key.
        /// </summary>
        public virtual Location Location { get; set; }
    }

    public class SecurityUserEmployee
    {
        [Key, Column(Order = 0)]
        public int SecurityUserCode { get; set; }
        [Key, Column(Order = 1)]
        public int EmployeeCode { get; set; }
        /// <summary>
        /// Location is part of the key, so the same user and employee can appear once per location.
        /// </summary>
        [Key, Column(Order = 2)]
        public byte LocationCode { get; set; }
    }

    public class SecurityUserBranch
    {
        [Key, Column(Order = 0)]
        public int SecurityUserCode { get; set; }
        [Key, Column(Order = 1)]
        public int BranchCode { get; set; }
        /// <summary>
        /// Part of the row, not of the key: a user has one flag per branch.
        /// </summary>
        public bool IsConsolidated { get; set; }
    }

    public class SecUserGeneralType
    {
        [Key, Column(Order = 0)]
        public int SecurityUserCode { get; set; }
        [Key, Column(Order = 1)]
        public byte GeneralTypeCode { get; set; }
    }

    public class SecurityUserEmailNotification
    {
        [Key, Column(Order = 0)]
        public int SecurityUserCode { get; set; }
        [Key, Column(Order = 1)]
        public int EmailTemplateTypeCode { get; set; }
    }

    public class SecurityUserFavoriteMenu
    {
        [Key, Column(Order = 0)]
        public int SecurityUserCode { get; set; }
        [Key, Column(Order = 1)]
        public int MenuCode { get; set; }
    }

    public class DefaultPagesForParentMenu
    {
        /// <summary>
        /// Keyed by user and parent menu, so each user has at most one default MenuCode per parent
        /// menu.
        /// </summary>
        [Key, Column(Order = 0)]
        public int SecurityUserCode { get; set; }
        [Key, Column(Order = 1)]
        public int ParentMenuCode { get; set; }
        public int MenuCode { get; set; }
    }

    public class UserType
    {
        [Key]
        public int UserTypeCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
        public bool? HaveEmployee { get; set; }
    }

    public class MobileDevice
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int MobileDeviceCode { get; set; }
        /// <summary>
        /// Not a key column, so a user can have several devices.
        /// </summary>
        public int SecurityUserCode { get; set; }
    }

    /// <summary>
    /// The table name is set explicitly because the context maps class names without pluralizing,
    /// which would otherwise look for a table named Employee.
    /// </summary>
    [Table("Employees")]
    public class Employee
    {
        /// <summary>
        /// The database does not generate codes here; the application must set EmployeeCode before
        /// inserting.
        /// </summary>
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int EmployeeCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
        public string EMail { get; set; }
        public bool? Sex { get; set; }
        public string EmployeeGuide { get; set; }
        public DateTime? HiringDate { get; set; }
        public byte? Active { get; set; }
        public byte? HRStatusCode { get; set; }
        public string DivisionCode { get; set; }
        public byte? LevelCode { get; set; }
        public string SectionCode { get; set; }
        public int? NationalityCode { get; set; }
        public DateTime? ResignationDate { get; set; }
    }

    public class Location
    {
        [Key]
        public byte LocationCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
        public bool? IsMain { get; set; }
        public int? ManagerCode { get; set; }
    }
}
