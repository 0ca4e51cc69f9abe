/*
 * Holds a security user and its search filters. SecurityUserModel joins the user row to its
 * employee, user type and security group names. It also carries four child lists tied to it by
 * SecurityUserCode: locations, general types, branches and default pages. SecurityUserSearch
 * gathers the list filters, with single-value filters as nullable values and multi-value filters
 * as lists.
 */
using System;
using System.Collections.Generic;

namespace Models.Common
{
    /// <summary>
    /// A system user with its display names, login settings and the locations, general types and
    /// branches it may work on. The property names double as the Dapper parameters of the branch
    /// and client-user SQL.
    /// </summary>
    public class SecurityUserModel
    {
        /// <summary>
        /// Nullable, while every child row's SecurityUserCode is a plain int, so child rows can
        /// only be linked once the user has a code.
        /// </summary>
        public int? SecurityUserCode { get; set; }
        public int SecurityGroupCode { get; set; }
        public string SecurityGroupName { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
        public bool IsAdmin { get; set; }
        public bool IsActive { get; set; }
        public bool IsEditable { get; set; }
        public bool IsGeneral { get; set; }
        public bool IsFirstLogin { get; set; }
        public int? EmployeeCode { get; set; }
        public string EmployeeName { get; set; }
        public int? UserTypeCode { get; set; }
        public string UserTypeName { get; set; }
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
        /// <summary>
        /// The numeric status and its text form in RandomPasswordStatusStr are separate properties,
        /// and nothing here keeps them matching.
        /// </summary>
        public int RandomPasswordStatus { get; set; }
        public string RandomPasswordStatusStr { get; set; }
        public int? ClientUserCode { get; set; }
        public int? DefaultBranchId { get; set; }
        public int? PrivilageFromUserCode { get; set; }
        public string AppConnectionString { get; set; }
        public DateTime? HiringDate { get; set; }
        /// <summary>
        /// The full employee sits next to EmployeeCode and EmployeeName, which are filled
        /// independently of it.
        /// </summary>
        public Models.BasicData.EmployeeModel Employee { get; set; }
        /// <summary>
        /// The four lists have no initializer and stay null until assigned.
        /// </summary>
        public List<SecurityUserLocationModel> SecurityUserLocations { get; set; }
        public List<SecUserGeneralTypeModel> SecUserGeneralTypes { get; set; }
        public List<SecurityUserBranchModel> SecurityUserBranches { get; set; }
        public List<DefaultPagesForParentMenuModel> DefaultPagesForParentMenu { get; set; }
    }

    public class SecurityUserLocationModel
    {
        public int SecurityUserCode { get; set; }
        /// <summary>
        /// A byte, so location codes run from 0 to 255, which matches the element type of
        /// SrchLocationCodeList.
        /// </summary>
        public byte LocationCode { get; set; }
        public string LocationName { get; set; }
        public string LocationNameAr { get; set; }
        /// <summary>
        /// Marks the main location, though nothing in the model stops several rows from setting it.
        /// </summary>
        public bool IsMainLocation { get; set; }
    }

    public class SecUserGeneralTypeModel
    {
        public int SecurityUserCode { get; set; }
        public byte GeneralTypeCode { get; set; }
    }

    public class SecurityUserBranchModel
    {
        public int SecurityUserCode { get; set; }
        public int BranchCode { get; set; }
        public bool IsConsolidated { get; set; }
    }

    public class DefaultPagesForParentMenuModel
    {
        public int SecurityUserCode { get; set; }
    }

    /// <summary>
    /// Filters of the user list. The Srch* flags are 0/1 with null meaning "any"; SrchUserCode is
    /// the searching user, and 1 (the system administrator) sees every user.
    /// </summary>
    public class SecurityUserSearch
    {
        /// <summary>
        /// Not nullable, so it is 0 when unset, which is not the administrator value 1.
        /// </summary>
        public int SrchUserCode { get; set; }
        public string SrchUserName { get; set; }
        public int? SrchSecurityGroupCode { get; set; }
        /// <summary>
        /// The flags are int? rather than bool?. For example, SrchIsActive 1 asks for active users,
        /// 0 for inactive ones and null for both.
        /// </summary>
        public int? SrchIsAdmin { get; set; }
        public int? SrchIsActive { get; set; }
        public int? SrchUserTypeCode { get; set; }
        public int? SrchEmpCode { get; set; }
        public string SrchDivitionCode { get; set; }
        public int? SrchRandomPasswordStatus { get; set; }
        /// <summary>
        /// Repeats QuickSearchModel's two properties without inheriting from it.
        /// </summary>
        public bool IsQuickSearch { get; set; }
        public string SrchQuickSearch { get; set; }
        /// <summary>
        /// LevelCodes holds byte? items and SrchUserEmployees int? items, so either list can
        /// contain nulls. SrchLocationCodeList holds plain bytes.
        /// </summary>
        public List<byte?> LevelCodes { get; set; }
        public List<int?> SrchUserEmployees { get; set; }
        public List<byte> SrchLocationCodeList { get; set; }
    }
}
