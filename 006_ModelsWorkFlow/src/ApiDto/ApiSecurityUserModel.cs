/*
 * Holds a security user as seen by the workflow API, with login, display, notification and
 * employee-link fields. ApiMasterRequestsModel uses it for its creator and modifier navigations.
 */
using System;
using Models.Personal;
using Models.BasicData;
namespace Models.WorkFlow.ApiDto
{
    public class ApiSecurityUserModel
    {
        #region ==== Properties =====
        /// <summary>
        /// Nullable, unlike SecurityGroupCode, so an instance can exist without a user code.
        /// </summary>
        public Nullable<int> SecurityUserCode { get; set; }
        public int SecurityGroupCode { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public bool IsActive { get; set; }
        public bool IsAdmin { get; set; }
        public string Lang { get; set; }
        public string Skin { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
        public string UserImage { get; set; }
        public bool IsEditable { get; set; }
        public string Email { get; set; }
        public bool RecieveEmailNotifications { get; set; }
        public Nullable<int> EmployeeCode { get; set; }
        public Nullable<int> UserTypeCode { get; set; }
        public Nullable<int> DefaultMenuCode { get; set; }
        public Nullable<int> MaxStorageSize { get; set; }
        public int SecurityLevel { get; set; }
        public string SignaturePhoto { get; set; }
        public bool? IsFirstLogin { get; set; }
        #endregion

        #region
        /// <summary>
        /// Qualified with Models.BasicData because Models.Personal, also imported, holds an
        /// EmployeeModel too.
        /// </summary>
        public virtual Models.BasicData.EmployeeModel EmployeeCodeNavigation { get; set; }
        #endregion
        #region
        public virtual UserTypeModel UserTypeCodeNavigation { get; set; }
        #endregion

    }
}
