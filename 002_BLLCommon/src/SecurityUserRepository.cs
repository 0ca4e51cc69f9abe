/*
 * Reads and maintains security user accounts. A single Entity Framework context (CommonEntities)
 * serves filtered lists, lookups and edits of users with their locations, general types and
 * branches, while Dapper runs raw SQL against the app database that holds ClientSecurityUser and
 * Branches, and against each branch database. Methods report status through the inherited
 * OperationResult field: -1 or -2 when validation or deletion fails, otherwise a save count that
 * several updates raise to at least 1. For a general user, Add or Edit first writes its
 * ClientSecurityUser row, and AddUserToAllBranches or UpdateUserToAllBranches then copy it to the
 * other branch databases on a background thread. The current LanguageId picks Arabic_Name or Name
 * columns throughout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Models.Common;
using AutoMapper;
using System.Data.Entity;
using System.Threading;
using DALTATOArchitectureBase.Paging;
using System.Data.SqlClient;
using DALTATOArchitectureBase.ExtensionMethods;
using System.Data;
using Dapper;
using Models.BasicData;
using DAL.Base45;
using Models.Personal;
using Models.DALTATOWebClients;
using DAL.WorkFlow;
using Models.WorkFlow.Common.Enum;
using DALTATOWeb.Helper;
using Models.Common.Resources;
using Models.Base;
using Models.ConsolidatedDashboard;
using System.Text;
using DAL.Common;

namespace BLL.Common
{
    /// <summary>
    /// Repository for SecurityUser rows and their child tables (locations, general types, branches,
    /// details). Callers read OperationResult after Add, Edit, Delete and the update methods,
    /// because those methods return void or only a code. User code 1 is treated specially in many
    /// filters: it sees non-editable users and skips employee and location scoping.
    /// </summary>
    public class SecurityUserRepository : Base.BaseRepository, Base.IRepository<SecurityUserModel, int>
    {
        /// <summary>
        /// Guards Dispose so the context is disposed at most once, however many times Dispose is
        /// called.
        /// </summary>
        private bool disposed = false;
        /// <summary>
        /// One context per repository instance. Every EF query and every SaveChanges below goes
        /// through it, so tracked entities from one call stay attached for the next.
        /// </summary>
        private readonly CommonEntities dbContext;

        /// <summary>
        /// The same connection string feeds both the base class (ConnectionString, used by the
        /// Dapper methods) and the EF context, so both reach the same database.
        /// </summary>
        public SecurityUserRepository(string connectionString, Languages language)
            : base(connectionString, language)
        {
            dbContext = new CommonEntities(connectionString);
        }


        /// <summary>
        /// Standard dispose pattern: the managed context is released only when called from
        /// Dispose(), not from a finalizer. The flag is set either way.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    dbContext.Dispose();
                }
            }
            this.disposed = true;
        }

        /// <summary>
        /// Releases the EF context. After this, any IQueryable returned by
        /// GetAllByLocationQueryable can no longer be enumerated.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }


        #region Get Method

        /// <summary>
        /// Each search field, when null, disables its filter through the "|| field == null" half of
        /// the predicate. For example, SrchIsAdmin = null and SrchIsActive = 1 returns admins and
        /// non-admins, but active users only.
        /// </summary>
        public List<SecurityUserModel> GetAll(SecurityUserSearch securityUser)
        {
            // SrchIsAdmin is turned into a bool before the query because Convert.ToBoolean cannot
            // be translated to SQL: any non-zero value becomes true, and null becomes false, which
            // the null check in the predicate then ignores.
            bool isAdmin = securityUser.SrchIsAdmin != null && Convert.ToBoolean(securityUser.SrchIsAdmin);
            bool isActive = securityUser.SrchIsActive != null && Convert.ToBoolean(securityUser.SrchIsActive);

            // Non-editable users appear only when the searching user code is 1. The user name
            // filter matches a substring, and localized names come from the user, group, employee
            // and user type navigations.
            List<SecurityUserModel> lstSecurityUserModel = dbContext.SecurityUsers.Where(p => p.IsEditable || securityUser.SrchUserCode == 1).Where(p => string.IsNullOrEmpty(securityUser.SrchUserName) || p.UserName.Contains(securityUser.SrchUserName))
                .Where(p => p.SecurityGroupCode == securityUser.SrchSecurityGroupCode || securityUser.SrchSecurityGroupCode == null)
                .Where(p => p.IsAdmin == isAdmin || securityUser.SrchIsAdmin == null)
                .Where(p => p.IsActive == isActive || securityUser.SrchIsActive == null)
                .Where(p => p.UserTypeCode == securityUser.SrchUserTypeCode || securityUser.SrchUserTypeCode == null)
                .Where(p => p.EmployeeCode == securityUser.SrchEmpCode || securityUser.SrchEmpCode == null)
                 .Select(p => new SecurityUserModel()
                 {
                     SecurityUserCode = p.SecurityUserCode,
                     UserName = p.UserName,
                     Name = (int)this.LanguageId == (int)Languages.arabic ? p.Arabic_Name : p.Name,
                     SecurityGroupName = (int)this.LanguageId == (int)Languages.arabic ? p.SecurityGroup.Arabic_Name : p.SecurityGroup.Name,
                     IsAdmin = p.IsAdmin,
                     IsActive = p.IsActive,
                     IsEditable = p.IsEditable,
                     EmployeeCode = p.EmployeeCode,
                     EmployeeName = (int)this.LanguageId == (int)Languages.arabic ? p.Employee.Arabic_Name : p.Employee.Name,
                     UserTypeName = (int)this.LanguageId == (int)Languages.arabic ? p.UserType.Arabic_Name : p.UserType.Name
                 }).ToList();

            return lstSecurityUserModel;
        }

        /// <summary>
        /// Returns true when the privilege is granted directly to any user (SecurityUserDetails) or
        /// to any group (SecurityGroupDetails). The user table is checked first, so the group query
        /// runs only when no user grant exists.
        /// </summary>
        public bool CheckPrivilageExist(int privilegeCode)
        {

            if (dbContext.SecurityUserDetails.Any(x => x.PrivilegeID == privilegeCode)) return true;
            else if (dbContext.SecurityGroupDetails.Any(x => x.PrivilegeID == privilegeCode)) return true;
            else return false;


        }
        /// <summary>
        /// Builds, but does not run, the filtered user query behind the location-based grids. The
        /// caller enumerates it, so the repository's context must still be alive at that point.
        /// Quick-search mode ignores the detailed filters except the random-password status and the
        /// scoping filters for non-admin users.
        /// </summary>
        public IQueryable<SecurityUserModel> GetAllByLocationQueryable(SecurityUserSearch securityUser)
        {

            // Starts empty so that, when no division is given, the later division filter has a
            // list to reference even though its guard is false.
            var empByDivition = new List<int>();

            // The division's employee codes are loaded into memory first. The query below then
            // uses them through Contains, which EF turns into an IN list.
            if (!string.IsNullOrEmpty(securityUser.SrchDivitionCode))
                empByDivition = dbContext.Employees.Where(p => p.DivisionCode == securityUser.SrchDivitionCode).Select(p => p.EmployeeCode).ToList();

            // Each WhereIf pairs a guard, evaluated here in C# from the search object, with a
            // predicate. For a searching user other than 1, results are limited to users whose
            // employee is in SrchUserEmployees, who share at least one location in
            // SrchLocationCodeList, and who are editable. In quick search, one text is matched
            // against user name, group, user type, location and employee names in both languages.
            var queryable = dbContext.SecurityUsers.WhereIf(!securityUser.IsQuickSearch && !string.IsNullOrEmpty(securityUser.SrchUserName), p => p.UserName.Contains(securityUser.SrchUserName))
                .WhereIf(!securityUser.IsQuickSearch && securityUser.SrchSecurityGroupCode != null, p => p.SecurityGroupCode == securityUser.SrchSecurityGroupCode)
                .WhereIf(!securityUser.IsQuickSearch && securityUser.SrchIsActive != null, p => p.IsActive == (securityUser.SrchIsActive == 1))
                .WhereIf(!securityUser.IsQuickSearch && securityUser.SrchUserTypeCode != null, p => p.UserTypeCode == securityUser.SrchUserTypeCode)
                .WhereIf(!securityUser.IsQuickSearch && securityUser.SrchEmpCode != null && securityUser.SrchUserCode != 1, p => p.EmployeeCode == securityUser.SrchEmpCode)
                .WhereIf(securityUser.SrchRandomPasswordStatus != null, p => (int)p.RandomPasswordStatus == securityUser.SrchRandomPasswordStatus)
                 .WhereIf(!securityUser.IsQuickSearch && !string.IsNullOrEmpty(securityUser.SrchDivitionCode), p => empByDivition.Contains((int)p.EmployeeCode))
                .WhereIf(!securityUser.IsQuickSearch && securityUser.LevelCodes != null && securityUser.LevelCodes.Count > 0, x => securityUser.LevelCodes.Contains(x.Employee.LevelCode))
                .WhereIf(securityUser.IsQuickSearch && !string.IsNullOrEmpty(securityUser.SrchQuickSearch), p => p.UserName.Contains(securityUser.SrchQuickSearch) || p.SecurityGroup.Arabic_Name.Contains(securityUser.SrchQuickSearch) || p.SecurityGroup.Name.Contains(securityUser.SrchQuickSearch) || p.UserType.Name.Contains(securityUser.SrchQuickSearch) || p.UserType.Arabic_Name.Contains(securityUser.SrchQuickSearch) || p.SecurityUserLocations.Any(x => x.Location.Arabic_Name.Contains(securityUser.SrchQuickSearch)) || p.SecurityUserLocations.Any(x => x.Location.Name.Contains(securityUser.SrchQuickSearch))
                || p.Employee.Name.Contains(securityUser.SrchQuickSearch) || p.Employee.Arabic_Name.Contains(securityUser.SrchQuickSearch))
                .WhereIf(securityUser.SrchUserCode != 1, p => securityUser.SrchUserEmployees.Contains(p.EmployeeCode))
                .WhereIf(securityUser.SrchUserCode != 1, p => p.SecurityUserLocations.Any(a => securityUser.SrchLocationCodeList.Contains(a.LocationCode)))
                .WhereIf(securityUser.SrchUserCode != 1, p => p.IsEditable);
            // Unlike GetAll, Name is always the English column here, and Arabic_Name is returned
            // separately. The stored Password value, Email, RandomPasswordStatus and IsFirstLogin
            // are projected for the grid.
            return queryable.Select(p => new SecurityUserModel()
            {
                SecurityUserCode = p.SecurityUserCode,
                UserName = p.UserName,
                Name = p.Name,
                SecurityGroupName = (int)this.LanguageId == (int)Languages.arabic ? p.SecurityGroup.Arabic_Name : p.SecurityGroup.Name,
                IsAdmin = p.IsAdmin,
                IsActive = p.IsActive,
                IsEditable = p.IsEditable,
                EmployeeCode = p.EmployeeCode,
                Password = p.Password,
                Email = p.Email,
                Arabic_Name = p.Arabic_Name,
                RandomPasswordStatus = p.RandomPasswordStatus,
                IsFirstLogin = p.IsFirstLogin,

                EmployeeName = (int)this.LanguageId == (int)Languages.arabic ? p.Employee.Arabic_Name : p.Employee.Name,
                UserTypeName = (int)this.LanguageId == (int)Languages.arabic ? p.UserType.Arabic_Name : p.UserType.Name
            });
        }

        /// <summary>
        /// Paged variant: the shared queryable is handed to ToPagingResult together with the paging
        /// request.
        /// </summary>
        public PagingResult<SecurityUserModel> GetAllByLocationList(SecurityUserSearch securityUser, PagingRequest pagingRequest)
        {
            var pagingResult = GetAllByLocationQueryable(securityUser).ToPagingResult(pagingRequest);
            return pagingResult;
        }


        /// <summary>
        /// Non-paged list. When SrchIsAdmin is 1, it also appends users without an employee link
        /// (except code 1) that the location queryable did not return. Queryable rows come first
        /// and the appended rows follow.
        /// </summary>
        public List<SecurityUserModel> GetAllByLocationList(SecurityUserSearch securityUser)
        {


            List<SecurityUserModel> lstSecurityUserModel = new List<SecurityUserModel>();
            // This extra query runs only when SrchIsAdmin equals 1; otherwise the extra list stays
            // empty and the method returns the queryable results alone.
            if (securityUser.SrchIsAdmin == 1)
            {
                // Restricted to users without an employee link, other than code 1. It repeats most
                // of the queryable's filters, but its quick search matches user name, both names,
                // the employee code text and email. The user name filter appears twice, once
                // without the quick-search guard.
                lstSecurityUserModel = dbContext.SecurityUsers.Where(p => p.SecurityUserCode != 1 && p.EmployeeCode == null)
                .WhereIf(!string.IsNullOrEmpty(securityUser.SrchUserName), p => p.UserName.Contains(securityUser.SrchUserName))
                .WhereIf(securityUser.SrchUserCode != 1, p => p.SecurityUserLocations.Any(a => securityUser.SrchLocationCodeList.Contains(a.LocationCode)))
                .WhereIf(!securityUser.IsQuickSearch && !string.IsNullOrEmpty(securityUser.SrchUserName), p => p.UserName.Contains(securityUser.SrchUserName))
                .WhereIf(!securityUser.IsQuickSearch && securityUser.SrchSecurityGroupCode != null, p => p.SecurityGroupCode == securityUser.SrchSecurityGroupCode)
                .WhereIf(!securityUser.IsQuickSearch && securityUser.SrchIsActive != null, p => p.IsActive == (securityUser.SrchIsActive == 1))
                .WhereIf(securityUser.SrchRandomPasswordStatus != null, p => (int)p.RandomPasswordStatus == securityUser.SrchRandomPasswordStatus)
                .WhereIf(!securityUser.IsQuickSearch && securityUser.SrchUserTypeCode != null, p => p.UserTypeCode == securityUser.SrchUserTypeCode)
                .WhereIf(!securityUser.IsQuickSearch && securityUser.SrchEmpCode != null && securityUser.SrchUserCode != 1, p => p.EmployeeCode == securityUser.SrchEmpCode)
                .WhereIf(!securityUser.IsQuickSearch && securityUser.LevelCodes != null && securityUser.LevelCodes.Count > 0, x => securityUser.LevelCodes.Contains(x.Employee.LevelCode))
                .WhereIf(securityUser.IsQuickSearch && !string.IsNullOrEmpty(securityUser.SrchQuickSearch), p => p.UserName.Contains(securityUser.SrchQuickSearch) || p.Name.Contains(securityUser.SrchQuickSearch)
                                      || p.Arabic_Name.Contains(securityUser.SrchQuickSearch) || (p.EmployeeCode != null && p.EmployeeCode .Value.ToString().Contains(securityUser.SrchQuickSearch)) || p.Email.Contains(securityUser.SrchQuickSearch))
                .Select(p => new SecurityUserModel()
                {
                    SecurityUserCode = p.SecurityUserCode,
                    UserName = p.UserName,
                    Name = (int)this.LanguageId == (int)Languages.arabic ? p.Arabic_Name : p.Name,
                    SecurityGroupName = (int)this.LanguageId == (int)Languages.arabic ? p.SecurityGroup.Arabic_Name : p.SecurityGroup.Name,
                    IsAdmin = p.IsAdmin,
                    IsActive = p.IsActive,
                    IsEditable = p.IsEditable,
                    EmployeeCode = p.EmployeeCode,
                    Password = p.Password,
                    Email = p.Email,
                    Arabic_Name = p.Arabic_Name,
                    IsFirstLogin = p.IsFirstLogin,
                    RandomPasswordStatus = p.RandomPasswordStatus,
                    EmployeeName = (int)this.LanguageId == (int)Languages.arabic ? p.Employee.Arabic_Name : p.Employee.Name,
                    UserTypeName = (int)this.LanguageId == (int)Languages.arabic ? p.UserType.Arabic_Name : p.UserType.Name
                }).ToList();
            }
            // Runs the shared location query. Only these rows get RandomPasswordStatusStr in the
            // loop below.
            List<SecurityUserModel> lstSecurityUsersModel = GetAllByLocationQueryable(securityUser).ToList();
            foreach (SecurityUserModel securityUserModel in lstSecurityUsersModel)
            {
                // Translates the numeric status into localized text through
                // GetRandomPasswordStatusStr.
                securityUserModel.RandomPasswordStatusStr = GetRandomPasswordStatusStr(securityUserModel.RandomPasswordStatus);
            }
            // Drops extra rows whose SecurityUserCode the queryable already returned. For example,
            // queryable codes 5 and 7 and extra codes 3 and 5 give a final list of 5, 7, 3.
            lstSecurityUserModel = lstSecurityUserModel.Where(x => !lstSecurityUsersModel.Select(w => w.SecurityUserCode).ToList().Contains(x.SecurityUserCode)).ToList();
            lstSecurityUsersModel.AddRange(lstSecurityUserModel);
            return lstSecurityUsersModel;
        }

        /// <summary>
        /// Maps RandomPasswordStatus values 0 to 4 to SecurityUserRes resource strings. Any other
        /// value yields an empty string.
        /// </summary>
        private string GetRandomPasswordStatusStr(int status)
        {
            if (status == 0)
                return SecurityUserRes.RandomPasswordHasNotBeenSentPreviously;
            else if (status == 1)
                return SecurityUserRes.PasswordNotPreviouslySet;
            else if (status == 2)
                return SecurityUserRes.PasswordSetForAdmin;
            else if (status == 3)
                return SecurityUserRes.LoggedInPasswordChanged;
            else if (status == 4)
                return SecurityUserRes.FailedToSendResetEmail;
            else
                return "";
        }

        /// <summary>
        /// Loads every SecurityUser row and maps it with AutoMapper, using whatever mapping is
        /// configured for the entity and model pair.
        /// </summary>
        public List<SecurityUserModel> GetAll()
        {
            List<SecurityUser> securityUserList = dbContext.SecurityUsers.ToList();
            return Mapper.Map<List<SecurityUser>, List<SecurityUserModel>>(securityUserList);
        }

        /// <summary>
        /// Returns the subset of the given user codes that have a notification subscription for the
        /// template type. Codes without one are dropped, so an empty result means no one is
        /// subscribed.
        /// </summary>
        public List<int> GetSecurityUseByEmailTemplateType(List<int?> idz, int emailTemplateTypeCode)
        {
            var result = dbContext.SecurityUserEmailNotification.Where(p => idz.Contains(p.SecurityUserCode) && p.EmailTemplateTypeCode == emailTemplateTypeCode)
                                        .Select(p => p.SecurityUserCode).ToList();
            return result;
        }

        /// <summary>
        /// Returns the same code when the user has a subscription for the template type. Otherwise
        /// it returns 0, the int default from FirstOrDefault.
        /// </summary>
        public int GetSecurityUseByEmailTemplateType(int idz, int emailTemplateTypeCode)
        {

            var result = dbContext.SecurityUserEmailNotification.Where(p => idz == p.SecurityUserCode && p.EmailTemplateTypeCode == emailTemplateTypeCode)
                                     .Select(p => p.SecurityUserCode).FirstOrDefault();
            return result;
        }

        /// <summary>
        /// Single throws when no user has this code. Favorite menus and email notifications are
        /// eagerly loaded so the mapper can fill them.
        /// </summary>
        public SecurityUserModel GetSecurityUserWithFavoriteMenusById(int id)
        {
            var securityUserList = dbContext.SecurityUsers.Include(p => p.SecurityUserFavoriteMenus).Include(p => p.SecurityUserEmailNotification).Single(p => p.SecurityUserCode == id);
            var securityUserModel = Mapper.Map<SecurityUser, SecurityUserModel>(securityUserList);

            // Default pages per parent menu are not a navigation on the user here, so they are
            // loaded with a separate query and mapped onto the model.
            securityUserModel.DefaultPagesForParentMenu = Mapper.Map<List<DefaultPagesForParentMenu>, List<DefaultPagesForParentMenuModel>>(dbContext.DefaultPagesForParentMenu.Where(p => p.SecurityUserCode == id).ToList());
            return securityUserModel;
        }

        /// <summary>
        /// Loads the user with locations, employee, general types and branches for the edit form.
        /// Single throws when the code does not exist.
        /// </summary>
        public SecurityUserModel GetById(int id)
        {
            var securityUserList = dbContext.SecurityUsers.Include(p => p.SecurityUserLocations).Include(x => x.Employee).Include(p => p.SecUserGeneralTypes).Include(p => p.SecurityUserBranches).Single(p => p.SecurityUserCode == id);
            var securityUserModel = Mapper.Map<SecurityUser, SecurityUserModel>(securityUserList);
            // The stored password is decrypted for the returned model. Edit encrypts it again
            // before saving, so the model must round-trip in plain form.
            securityUserModel.Password = Base.EncryptionManager.Decrypt(securityUserModel.Password);
            return securityUserModel;
        }

        /// <summary>
        /// Returns the stored SignaturePhoto value, or throws through Single when the user is
        /// missing.
        /// </summary>
        public string GetSignatureImageById(int id)
        {
            var user = dbContext.SecurityUsers.Single(p => p.SecurityUserCode == id);
            return user.SignaturePhoto;
        }
        /// <summary>
        /// Deletes every mobile device row registered for the user, with one SaveChanges. ToList
        /// never returns null, so the check effectively skips saving when the user has no devices.
        /// </summary>
        public void ResetUserDeviceId(int id)
        {
            var mobileDevices = dbContext.MobileDevices.Where(p => p.SecurityUserCode == id).ToList();
            if (mobileDevices != null && mobileDevices.Count > 0)
            {
                dbContext.MobileDevices.RemoveRange(mobileDevices);
                dbContext.SaveChanges();
            }
            // Reports success even when there were no devices to remove.
            OperationResult = 1;
        }
        /// <summary>
        /// Localized display name. The language check picks which of two separate Single queries
        /// runs, and either throws when the user is missing.
        /// </summary>
        public string GetSignatureUserNameById(int id)
        {
            string user = LanguageId == Languages.arabic ? dbContext.SecurityUsers.Single(p => p.SecurityUserCode == id).Arabic_Name : dbContext.SecurityUsers.Single(p => p.SecurityUserCode == id).Name;
            return user;
        }
        /// <summary>
        /// Arabic name only, regardless of LanguageId.
        /// </summary>
        public string GetSignatureUserNameArById(int id)
        {
            string user = dbContext.SecurityUsers.Single(p => p.SecurityUserCode == id).Arabic_Name;
            return user;
        }
        /// <summary>
        /// Returns the user's type code, which may be null. Single throws for an unknown user.
        /// </summary>
        public int? GetUserTypeId(int id)
        {
            var user = dbContext.SecurityUsers.Single(p => p.SecurityUserCode == id);
            return user.UserTypeCode;
        }
        /// <summary>
        /// A null type code returns an empty string without querying. A non-null code that does not
        /// exist throws through Single.
        /// </summary>
        public string GetSignatureUserTypeNameById(int? userTypeCode)
        {
            string userType = string.Empty;
            if (userTypeCode != null)
            {
                userType = dbContext.UserTypes.Single(p => p.UserTypeCode == userTypeCode).Name;
            }

            return userType;
        }
        /// <summary>
        /// Arabic counterpart of GetSignatureUserTypeNameById, with the same empty-string result
        /// for a null code.
        /// </summary>
        public string GetSignatureUserTypeNameArById(int? userTypeCode)
        {
            string userType = string.Empty;
            if (userTypeCode != null)
            {
                userType = dbContext.UserTypes.Single(p => p.UserTypeCode == userTypeCode).Arabic_Name;
            }

            return userType;
        }
        /// <summary>
        /// Nullable-id variant: null returns an empty string, and an unknown id throws through
        /// Single.
        /// </summary>
        public string GetSignatureUserNameEnById(int? userId)
        {
            string user = string.Empty;
            if (userId != null)
            {
                user = dbContext.SecurityUsers.Single(p => p.SecurityUserCode == userId).Name;
            }

            return user;
        }
        /// <summary>
        /// Same rules as the English variant, returning Arabic_Name.
        /// </summary>
        public string GetSignatureUserNameArById(int? userId)
        {
            string user = string.Empty;
            if (userId != null)
            {
                user = dbContext.SecurityUsers.Single(p => p.SecurityUserCode == userId).Arabic_Name;
            }

            return user;
        }
        #endregion

        #region Pull Method

        /// <summary>
        /// Returns the new SecurityUserCode, or 0 when validation fails. In that case
        /// OperationResult is -1 for a duplicate user name or -2 for an employee already linked to
        /// another user.
        /// </summary>
        public int Add(SecurityUserModel model)
        {
            //check If Exist Code OR Name
            if (ValidateSecurityUser(model.UserName, model.SecurityUserCode, model.EmployeeCode))
            {
                // The caller's model is changed in place, so everything after this line, including
                // AddClientUser and later branch copies using the same model, sees the encrypted
                // password.
                model.Password = Base.EncryptionManager.Encrypt(model.Password);

                // A general user first gets a ClientSecurityUser row in the app database, and its
                // identity is stored on the model so the local row links to it.
                if (model.IsGeneral)
                    model.ClientUserCode = AddClientUser(model);


                // The local row is mapped from the model after ClientUserCode is set, so the link
                // is saved with it.
                SecurityUser item = Mapper.Map<SecurityUserModel, SecurityUser>(model);
                dbContext.SecurityUsers.Add(item);
                // OperationResult receives the number of rows written by SaveChanges.
                OperationResult = dbContext.SaveChanges();
                // After SaveChanges, EF has filled the identity value on the entity, and that
                // value is returned.
                return item.SecurityUserCode;
            }
            else return 0;
        }


        /// <summary>
        /// Runs only for general users. It copies the user into every visible branch database of
        /// the client on a background thread and grants privileges there. It returns immediately,
        /// so the caller gets no result or error from the copy.
        /// </summary>
        public void AddUserToAllBranches(SecurityUserModel model, string clientCode, int selectedBranchId)
        {
            if (model.IsGeneral)
            {/* to get userCode to copy from privilage user*/
                // When a source user is given, its ClientUserCode is read now, on the calling
                // thread. Each branch then finds its own copy of that source user by this shared
                // code.
                int? privilageClientUserCode = null;
                if (model.PrivilageFromUserCode != null)
                    privilageClientUserCode = dbContext.SecurityUsers.FirstOrDefault(x => x.SecurityUserCode == model.PrivilageFromUserCode).ClientUserCode;

                // The lambda captures model, clientCode and selectedBranchId and reads them after
                // this method has returned, so callers should not change the model afterwards.
                Thread thr = new Thread(new ParameterizedThreadStart((t) =>
                {
                    // Branch list comes from the app database named in model.AppConnectionString,
                    // filtered to visible branches of this client.
                    var lstBranchModel = DapperDataLayer.Query<Models.DALTATOWebClients.BranchModel>(model.AppConnectionString, "SELECT * FROM Branches WHERE IsVisible=1 and [ClientCode]=@ClientCode", new Dictionary<string, object> { { "ClientCode", clientCode } });

                    foreach (var branch in lstBranchModel)
                    {
                        try
                        {
                            int securityUserCode = 0;

                            // Connection string for the branch, built from the branch's server,
                            // database and credentials fields.
                            var branchConnection = "data source=" + branch.ServerName + ";initial catalog=" + branch.DatabaseName + ";persist security info=True;user id=daltato;password=" + branch._password + "; MultipleActiveResultSets=True;App=EntityFramework;";

                            // The selected branch already holds the user (from Add), so only the
                            // other branches get an insert.
                            if (branch.BranchId != selectedBranchId)
                            {

                                using (IDbConnection conn = new SqlConnection(branchConnection))
                                {
                                    // Inserts the user with security group 100, copying the
                                    // profile fields and ClientUserCode from the model.
                                    // SCOPE_IDENTITY returns the new branch-local code.
                                    string sqlQuery = "insert into dbo.SecurityUser (SecurityGroupCode,UserName,Password,IsActive,Lang,Skin,Name,Arabic_Name,UserImage,IsEditable,Email,RecieveEmailNotifications,SecurityLevel,SignaturePhoto,MobileLang,RecieveWhatsAppNotifications,Mobile,ClientUserCode,IsGeneral,IsAdmin) " +
                                        "values (100,@UserName,@Password,@IsActive,@Lang,@Skin,@Name,@Arabic_Name,@UserImage,@IsEditable,@Email,@RecieveEmailNotifications, @SecurityLevel,@SignaturePhoto,@MobileLang,@RecieveWhatsAppNotifications,@Mobile,@ClientUserCode,@IsGeneral,@IsAdmin) ; SELECT CAST(SCOPE_IDENTITY() as int)";


                                    // Dapper maps the @ parameters from same-named properties of
                                    // the model. Single expects exactly one identity row.
                                    securityUserCode = conn.Query<int>(sqlQuery, model).Single();


                                }
                            }
                            else
                            {
                                // For the selected branch, the model's SecurityUserCode is used,
                                // so the caller must have set it to the local code. A null value
                                // becomes 0.
                                securityUserCode = model.SecurityUserCode.GetValueOrDefault();
                            }



                            // Two privilege modes: copy from the source user's branch copy, or
                            // grant everything in the branch.
                            if (privilageClientUserCode != null)
                            {
                                // Finds the source user's code in this branch through the shared
                                // ClientUserCode. If none exists, FirstOrDefault gives 0, and the
                                // copy statements below then select rows for code 0.
                                var privlageBranchSecurityUserCode = DapperDataLayer.Query<int>(branchConnection,
                                    string.Format("select SecurityUserCode from SecurityUser where ClientUserCode='{0}'", privilageClientUserCode)).FirstOrDefault();
                                //copy userLocation from old user in specific branch
                                var sqlQueryUserLocation = "insert into SecurityUserLocation (SecurityUserCode,LocationCode)" + string.Format("select {0},LocationCode from SecurityUserLocation where SecurityUserCode={1}", securityUserCode, privlageBranchSecurityUserCode);
                                // Each copy is an INSERT ... SELECT that duplicates the source
                                // user's rows under the new code, one statement per table:
                                // locations, then sections, then employees.
                                DapperDataLayer.Execute(branchConnection, sqlQueryUserLocation);

                                // Sections keep their LocationCode, FullOption and Salaries values
                                // from the source user.
                                var sqlQueryUserSection = "insert into SecurityUserSection (SecurityUserCode,SectionCode,LocationCode,FullOption,Salaries)" + string.Format("select {0},SectionCode,LocationCode,FullOption,Salaries from SecurityUserSection where SecurityUserCode={1}", securityUserCode, privlageBranchSecurityUserCode);
                                DapperDataLayer.Execute(branchConnection, sqlQueryUserSection);

                                var sqlQueryUserEmployee = "insert into SecurityUserEmployee (SecurityUserCode,EmployeeCode,LocationCode,FullOption)" + string.Format("select {0},EmployeeCode,LocationCode,FullOption from SecurityUserEmployee where SecurityUserCode={1}", securityUserCode, privlageBranchSecurityUserCode);
                                DapperDataLayer.Execute(branchConnection, sqlQueryUserEmployee);

                            }
                            else
                            {
                                //send to all location new user
                                var sqlQueryUserLocation = "insert into SecurityUserLocation (SecurityUserCode,LocationCode)" + string.Format("select {0},LocationCode from Location ", securityUserCode);
                                // Without a source user, the new user is granted every row of
                                // Location in the branch.
                                DapperDataLayer.Execute(branchConnection, sqlQueryUserLocation);

                                //send to all section when have mandatoryLocation
                                var sqlQueryUserSection = "insert into SecurityUserSection (SecurityUserCode,SectionCode,LocationCode)" + string.Format("select {0},SectionCode,Divisions.MandatoryLocation from Sections", securityUserCode)
                                    + " inner join  Departments on Departments.DepartmentCode=Sections.DepartmentCode inner join Divisions on Divisions.DivisionCode=Departments.DivisionCode where Divisions.MandatoryLocation is not null";
                                // Sections are granted only when their division has a
                                // MandatoryLocation, which is used as the section's LocationCode.
                                DapperDataLayer.Execute(branchConnection, sqlQueryUserSection);

                                //send to all employees
                                var sqlQueryUserEmployee = "insert into SecurityUserEmployee (SecurityUserCode,EmployeeCode,LocationCode)" + string.Format("select {0},EmployeeCode,LocationCode from Employees ", securityUserCode);
                                // Every employee in the branch is granted, with the employee's own
                                // LocationCode.
                                DapperDataLayer.Execute(branchConnection, sqlQueryUserEmployee);

                            }


                        }
                        catch (Exception ex)
                        {

                        }
                    }
                }));
                // A background thread does not keep the process alive, so the copy may stop if the
                // host shuts down first. Any exception in a branch is caught, and the loop moves
                // on to the next branch.
                thr.IsBackground = true;
                thr.Start();
            }
        }

        /// <summary>
        /// Pushes the user's name, password, active flag and email to every other visible branch of
        /// the client on a background thread, matching rows by ClientUserCode. Nothing is inserted,
        /// so branches without a copy are left unchanged.
        /// </summary>
        public void UpdateUserToAllBranches(SecurityUserModel model, string clientCode, int selectedBranchId)
        {
            Thread thr = new Thread(new ParameterizedThreadStart((t) =>
            {
                // The selected branch is excluded in SQL because the caller updates it through
                // Edit.
                var lstBranchModel = DapperDataLayer.Query<Models.DALTATOWebClients.BranchModel>(model.AppConnectionString, "SELECT * FROM Branches WHERE IsVisible=1 and [ClientCode]=@ClientCode and [BranchId]!=@BranchId", new Dictionary<string, object> { { "ClientCode", clientCode }, { "BranchId", selectedBranchId } });

                foreach (var branch in lstBranchModel)
                {
                    try
                    {

                        string branchConnection = "data source=" + branch.ServerName + ";initial catalog=" + branch.DatabaseName + ";persist security info=True;user id=daltato;password=" + branch._password + "; MultipleActiveResultSets=True;App=EntityFramework;";

                        using (IDbConnection conn = new SqlConnection(branchConnection))
                        {
                            // The password written is model.Password as it stands, which after
                            // Edit is the encrypted value. Branch rows with a null ClientUserCode
                            // never match.
                            string sqlQuery = "update dbo.SecurityUser set UserName=@UserName,Password=@Password,IsActive=@IsActive,Email=@Email Where ClientUserCode=@ClientUserCode";
                            conn.Query(sqlQuery, model);
                        }
                    }
                    catch (Exception ex)
                    {

                    }
                }
            }));
            thr.IsBackground = true;
            thr.Start();
        }

        /// <summary>
        /// Returns every ClientSecurityUser row from the given connection, mapped by column name
        /// onto SecurityUserModel.
        /// </summary>
        public List<SecurityUserModel> GetClientUser(string conn)
        {
            var sqlQuery = "SELECT * FROM ClientSecurityUser ";
            return DapperDataLayer.Query<SecurityUserModel>(conn, sqlQuery).ToList();
        }
        /// <summary>
        /// Inserts the app-level user and returns its identity through SCOPE_IDENTITY. Called from
        /// Add and Edit when a general user has no ClientSecurityUser row yet.
        /// </summary>
        public int AddClientUser(SecurityUserModel model)
        {
            int clientUserCode = 0;
            using (IDbConnection conn = new SqlConnection(model.AppConnectionString))
            {
                string sqlQuery = "insert into dbo.ClientSecurityUser (UserName,Password,IsActive,DefaultBranchId) values (@UserName,@Password,@IsActive,@DefaultBranchId); SELECT CAST(SCOPE_IDENTITY() as int)";
                clientUserCode = conn.Query<int>(sqlQuery, model).Single();


            }
            return clientUserCode;
        }

        /// <summary>
        /// Updates the app-level user identified by model.ClientUserCode. No error is raised when
        /// no row matches.
        /// </summary>
        public void UpdateClientUser(SecurityUserModel model)
        {
            using (IDbConnection conn = new SqlConnection(model.AppConnectionString))
            {
                string sqlQuery = "update dbo.ClientSecurityUser set UserName=@UserName ,Password=@Password,IsActive=@IsActive ,DefaultBranchId=@DefaultBranchId where ClientUserCode=@ClientUserCode";
                conn.Query(sqlQuery, model);
            }



        }

        /// <summary>
        /// Validates, encrypts the password, syncs the ClientSecurityUser row for general users,
        /// then overwrites the local row and fully replaces its locations, general types and
        /// (optionally) branches from the model. OperationResult is -1 or -2 on validation failure,
        /// as in Add.
        /// </summary>
        public void Edit(SecurityUserModel model)
        {
            //check If Exist Code OR Name
            if (ValidateSecurityUser(model.UserName, model.SecurityUserCode, model.EmployeeCode))
            {
                // As in Add, the model is changed in place, and the value given to GetById's
                // decrypted form is encrypted again here.
                model.Password = Base.EncryptionManager.Encrypt(model.Password);

                // A general user with an existing link is updated. One without a link gets a new
                // ClientSecurityUser row, and the new code is saved below through SetValues.
                if (model.IsGeneral && model.ClientUserCode != null)
                    UpdateClientUser(model);
                else if (model.IsGeneral)
                    model.ClientUserCode = AddClientUser(model);


                // The tracked entity is loaded with the collections that are about to be replaced,
                // so the RemoveRange calls see the current rows.
                SecurityUser securityUser = dbContext.SecurityUsers.Include(p => p.SecurityUserLocations).Include(p => p.SecUserGeneralTypes).Single(p => p.SecurityUserCode == model.SecurityUserCode);
                // SetValues copies every scalar property of the model whose name matches an entity
                // property, so any such model property left empty overwrites the stored value.
                dbContext.Entry(securityUser).CurrentValues.SetValues(model);


                // Replace-all strategy: existing locations are removed, and one row is added per
                // model location. An empty model list leaves the user with no locations.
                dbContext.SecurityUserLocations.RemoveRange(securityUser.SecurityUserLocations.Where(p => p.SecurityUserCode == model.SecurityUserCode));

                foreach (SecurityUserLocationModel securityUserLocationModel in model.SecurityUserLocations)
                {
                    SecurityUserLocation securityUserLocation = Mapper.Map<SecurityUserLocationModel, SecurityUserLocation>(securityUserLocationModel);
                    securityUser.SecurityUserLocations.Add(securityUserLocation);
                }

                //add generalType
                dbContext.SecUserGeneralTypes.RemoveRange(securityUser.SecUserGeneralTypes.Where(p => p.SecurityUserCode == model.SecurityUserCode));

                // General types follow the same remove-then-add replacement as locations.
                foreach (SecUserGeneralTypeModel securityUserLocationModel in model.SecUserGeneralTypes)
                {
                    SecUserGeneralType securityUserLocation = Mapper.Map<SecUserGeneralTypeModel, SecUserGeneralType>(securityUserLocationModel);
                    securityUser.SecUserGeneralTypes.Add(securityUserLocation);
                }

                // Branch assignments are replaced only when config Rec_WorkByCentralRecruitment is
                // true. Single throws if the key is missing, and Convert.ToBoolean throws for text
                // other than true or false.
                bool IsWorkByCentralRecruitment = Convert.ToBoolean(dbContext.ConfigParameters.Single(p => p.ConfigKey == "Rec_WorkByCentralRecruitment").ConfigValue);
                if (IsWorkByCentralRecruitment)
                {
                    // Existing branches are removed even when the model's list is null. A null
                    // list therefore clears all branch assignments.
                    dbContext.SecurityUserBranches.RemoveRange(securityUser.SecurityUserBranches.Where(p => p.SecurityUserCode == model.SecurityUserCode));
                    if (model.SecurityUserBranches != null)
                    {
                        foreach (SecurityUserBranchModel securityUserBranchModel in model.SecurityUserBranches)
                        {
                            SecurityUserBranch securityUserBranch = Mapper.Map<SecurityUserBranchModel, SecurityUserBranch>(securityUserBranchModel);
                            securityUser.SecurityUserBranches.Add(securityUserBranch);
                        }
                    }
                }


                // Explicit change detection before saving, so collection additions and removals
                // made above are picked up.
                dbContext.ChangeTracker.DetectChanges();
                OperationResult = dbContext.SaveChanges();
                // A save that changed nothing returns 0; it is reported as 1 so callers treat an
                // unchanged edit as success.
                if (OperationResult == 0)
                    OperationResult = 1;
            }
        }

        /// <summary>
        /// Checks uniqueness while ignoring the user being validated. For example, renaming user 7
        /// to a name held by user 9 sets -1. Linking user 7 to an employee already linked to user 9
        /// sets -2.
        /// </summary>
        private bool ValidateSecurityUser(string userName, int? userCode, int? empCode)
        {
            // The user name check runs first, so when both conflicts exist OperationResult reports
            // -1.
            bool check = dbContext.SecurityUsers.Any(p => (p.UserName == userName) && p.SecurityUserCode != userCode);
            if (check)
            {
                OperationResult = -1;
                return false;
            }

            // Users without an employee link skip the employee uniqueness check.
            if (empCode != null)
            {
                check = dbContext.SecurityUsers.Any(p => (p.EmployeeCode == empCode) && p.SecurityUserCode != userCode);
                if (check)
                {
                    OperationResult = -2;
                    return false;
                }
            }
            // OperationResult is left untouched on success; the caller's save sets it afterwards.
            return true;
        }

        /// <summary>
        /// Removes the user's privilege details, locations and the user row in one SaveChanges.
        /// Single, outside the try, throws for an unknown code.
        /// </summary>
        public void Delete(int id)
        {
            SecurityUser securityUser = dbContext.SecurityUsers.Include(p => p.SecurityUserDetails).Include(p => p.SecurityUserLocations).Single(p => p.SecurityUserCode == id);
            // Children are removed before the user so the save deletes dependent rows together
            // with the parent.
            try
            {
                dbContext.SecurityUserDetails.RemoveRange(securityUser.SecurityUserDetails);
                dbContext.SecurityUserLocations.RemoveRange(securityUser.SecurityUserLocations);
                dbContext.SecurityUsers.Remove(securityUser);
                OperationResult = dbContext.SaveChanges();
            }
            catch (Exception ex)
            {
                // Any save failure, for example rows in other tables still referencing the user,
                // is reported as -1 instead of thrown.
                OperationResult = -1;
            }

        }

        /// <summary>
        /// Sets UserImage to the given value and saves. A save with no change is reported as 1.
        /// </summary>
        public void UpdateUserImage(int userCode, string userImage)
        {
            SecurityUser securityUser = dbContext.SecurityUsers.Single(p => p.SecurityUserCode == userCode);

            securityUser.UserImage = userImage;

            dbContext.Entry(securityUser).State = EntityState.Modified;
            OperationResult = dbContext.SaveChanges();
            if (OperationResult == 0)
                OperationResult = 1;
        }

        #endregion

        #region Sub Methods
        /// <summary>
        /// Codes of active, editable users in the given group who have the given location.
        /// </summary>
        public List<int> GetUsersByGroup(int locationCode, int groupCode)
        {
            List<int> result = dbContext.SecurityUsers.Where(p => p.IsEditable && p.IsActive)
                .Where(p => p.SecurityGroupCode == groupCode)
                .Where(p => p.SecurityUserLocations.Any(s => s.LocationCode == locationCode))
                .Select(p => p.SecurityUserCode).ToList();
            return result;
        }
        /// <summary>
        /// Same filter as GetUsersByGroup but for several groups, returning display labels such as
        /// "jdoe - John Doe" in both languages.
        /// </summary>
        public List<SecurityUserModel> GetUsersByGroupIdz(int locationCode, List<int> groupIdz)
        {
            List<SecurityUserModel> result = dbContext.SecurityUsers.Where(p => p.IsEditable && p.IsActive)
                .Where(p => groupIdz.Contains(p.SecurityGroupCode))
                .Where(p => p.SecurityUserLocations.Any(s => s.LocationCode == locationCode))
                .Select(p => new SecurityUserModel()
                {
                    SecurityUserCode = p.SecurityUserCode,
                    Arabic_Name = p.UserName + " - " + p.Arabic_Name,
                    Name = p.UserName + " - " + p.Name,
                }).ToList();
            return result;
        }
        /// <summary>
        /// Active users for a picker. Non-editable users appear only for user code 1, a null group
        /// means all groups, and the location filter applies only when config LocationManadatory is
        /// true.
        /// </summary>
        public List<SecurityUserModel> FindUsersByGroup(int locationCode, int userCode, int? groupCode)
        {
            // Single throws if the config key is missing, and Convert.ToBoolean throws for
            // non-boolean text.
            ConfigParameter configParameter = dbContext.ConfigParameters.Single(p => p.ConfigKey == "LocationManadatory");
            bool isLocationManadatory = Convert.ToBoolean(configParameter.ConfigValue);
            // isLocationManadatory is a local bool, so when it is false the location subquery is
            // disabled inside the SQL predicate.
            List<SecurityUserModel> result = dbContext.SecurityUsers.Where(p => p.IsActive).Where(p => p.IsEditable || userCode == 1)
                .Where(p => groupCode == null || p.SecurityGroupCode == groupCode)
                .Where(p => isLocationManadatory == false || p.SecurityUserLocations.Any(s => s.LocationCode == locationCode))
                .Select(p => new SecurityUserModel()
                {
                    SecurityUserCode = p.SecurityUserCode,
                    Arabic_Name = p.UserName + " - " + p.Arabic_Name,
                    Name = p.UserName + " - " + p.Name,
                }).ToList();
            return result;
        }


        /// <summary>
        /// Active general users as "UserName - name" labels.
        /// </summary>
        public List<SecurityUserModel> GetGeneralUser()
        {
            List<SecurityUserModel> result = dbContext.SecurityUsers.Where(p => p.IsActive && p.IsGeneral)
                   .Select(p => new SecurityUserModel()
                   {
                       SecurityUserCode = p.SecurityUserCode,
                       Arabic_Name = p.UserName + " - " + p.Arabic_Name,
                       Name = p.UserName + " - " + p.Name,
                   }).ToList();
            return result;
        }

        /// <summary>
        /// Active users flagged RecruitResponsibleInterview, filtered by location only when
        /// LocationManadatory is true.
        /// </summary>
        public List<SecurityUserModel> GetUsersForRecruitMent(int locationCode)
        {
            ConfigParameter configParameter = dbContext.ConfigParameters.Single(p => p.ConfigKey == "LocationManadatory");
            bool isLocationManadatory = Convert.ToBoolean(configParameter.ConfigValue);
            List<SecurityUserModel> result = dbContext.SecurityUsers.Where(p => p.IsActive).Where(p => p.RecruitResponsibleInterview)
                .Where(p => isLocationManadatory == false || p.SecurityUserLocations.Any(s => s.LocationCode == locationCode))
                .Select(p => new SecurityUserModel()
                {
                    SecurityUserCode = p.SecurityUserCode,
                    Arabic_Name = p.UserName + " - " + p.Arabic_Name,
                    Name = p.UserName + " - " + p.Name,
                }).ToList();
            return result;
        }


        /// <summary>
        /// Variant that always requires the location. For users other than code 1, it limits
        /// results to users whose employee is in userEmployees.
        /// </summary>
        public List<SecurityUserModel> FindUsersByGroup(int locationCode, int userCode, int? groupCode, List<int?> userEmployees)
        {
            List<SecurityUserModel> result = dbContext.SecurityUsers.Where(p => p.IsActive).Where(p => p.IsEditable || userCode == 1)
                .Where(p => groupCode == null || p.SecurityGroupCode == groupCode)
                .Where(p => p.SecurityUserLocations.Any(s => s.LocationCode == locationCode))
                .Where(p => userCode == 1 || userEmployees.Contains(p.EmployeeCode))
                .Select(p => new SecurityUserModel()
                {
                    SecurityUserCode = p.SecurityUserCode,
                    Arabic_Name = p.UserName + " - " + p.Arabic_Name,
                    Name = p.UserName + " - " + p.Name,
                }).ToList();
            return result;
        }

        /// <summary>
        /// Active users whose linked employee is also active, with the same group, location and
        /// scope rules as FindUsersByGroup. When userEmployees is null, employee scoping is
        /// dropped. The filter is a substring match on the "UserName - name" labels.
        /// </summary>
        public List<SecurityUserModel> FindAllUsersActiveByGroup(int locationCode, int userCode, int? groupCode, List<int?> userEmployees, string filter = "", string country = "EG")
        {
            // Active HR status codes are read up front with Dapper on the context's own connection
            // string, so the EF query can use them in an IN list.
            List<int> statusList = new List<int>();
            using (IDbConnection conn = new SqlConnection(dbContext.Database.Connection.ConnectionString))
            {
                statusList = conn.Query<int>($@"SELECT HRStatusCode from HRStatus where HRActive=1").ToList();
            }
            // When country is "EG", employee activity is Employee.Active == 1. For any other
            // country, the employee's HRStatusCode must be one of the codes read above.
            var result = dbContext.SecurityUsers.Include(x => x.Employee)
                .Where(p => p.IsActive)
                .Where(p => country == "EG" ? p.Employee.Active == 1 : statusList.Contains((int)p.Employee.HRStatusCode))
                .Where(p => p.IsEditable || userCode == 1)
                .Where(p => groupCode == null || p.SecurityGroupCode == groupCode)
                .Where(p => p.SecurityUserLocations.Any(s => s.LocationCode == locationCode))
                .WhereIf(userEmployees != null, p => userEmployees.Contains(p.EmployeeCode))
                .Where(p => string.IsNullOrEmpty(filter) || (p.UserName + " - " + p.Arabic_Name).ToLower().Contains(filter.ToLower()) || (p.UserName + " - " + p.Name).Contains(filter.ToLower()))
                .Select(p => new SecurityUserModel()
                {
                    SecurityUserCode = p.SecurityUserCode,
                    Arabic_Name = p.UserName + " - " + p.Arabic_Name,
                    Name = p.UserName + " - " + p.Name,
                }).ToList();
            return result;
        }
        /// <summary>
        /// Active users by group and location with a label filter. This variant does not check the
        /// linked employee's status.
        /// </summary>
        public List<SecurityUserModel> FindAllUsersActive(int locationCode, int userCode, int? groupCode, List<int?> userEmployees, string filter = "", string country = "EG")
        {
            List<SecurityUserModel> result = dbContext.SecurityUsers.Where(p => p.IsActive).Where(p => p.IsEditable || userCode == 1)
                .Where(p => groupCode == null || p.SecurityGroupCode == groupCode)
                .Where(p => p.SecurityUserLocations.Any(s => s.LocationCode == locationCode))
                .Where(p => string.IsNullOrEmpty(filter) || (p.UserName + " - " + p.Arabic_Name).ToLower().Contains(filter.ToLower()) || (p.UserName + " - " + p.Name).Contains(filter.ToLower()))
                .Select(p => new SecurityUserModel()
                {
                    SecurityUserCode = p.SecurityUserCode,
                    Arabic_Name = p.UserName + " - " + p.Arabic_Name,
                    Name = p.UserName + " - " + p.Name,
                }).ToList();
            return result;
        }

        /// <summary>
        /// Includes inactive users. A null locationCode or null groupCode turns that filter off,
        /// and a null userEmployees turns off employee scoping.
        /// </summary>
        public List<SecurityUserModel> FindAllUsersByGroup(int? locationCode, int userCode, int? groupCode, List<int?> userEmployees, string filter = "")
        {
            List<SecurityUserModel> result = dbContext.SecurityUsers.WhereIf(userEmployees != null, p => userEmployees.Contains(p.EmployeeCode)).Where(p => p.IsEditable || userCode == 1)
                .Where(p => groupCode == null || p.SecurityGroupCode == groupCode)
                .Where(p => locationCode == null || p.SecurityUserLocations.Any(s => s.LocationCode == locationCode))
                .Where(p => string.IsNullOrEmpty(filter) || (p.UserName + " - " + p.Arabic_Name).ToLower().Contains(filter.ToLower()) || (p.UserName + " - " + p.Name).Contains(filter.ToLower()))
                .Include(x => x.Employee)
                .Select(p => new SecurityUserModel()
                {
                    SecurityUserCode = p.SecurityUserCode,
                    Arabic_Name = p.UserName + " - " + p.Arabic_Name,
                    Name = p.UserName + " - " + p.Name,
                }).ToList();
            return result;
        }

        /// <summary>
        /// Codes of active, editable users flagged IsHr.
        /// </summary>
        public List<int> GetHrUsers()
        {
            return dbContext.SecurityUsers.Where(p => p.IsEditable && p.IsActive && p.IsHr).Select(x => x.SecurityUserCode).ToList();

        }

        /// <summary>
        /// HR users for notifications. Email falls back to the linked employee's email when the
        /// user has none.
        /// </summary>
        public List<SecurityUserModel> GetUsersIsHr()
        {
            return dbContext.SecurityUsers.Where(x => x.IsActive && x.IsEditable && x.IsHr).Select(p => new SecurityUserModel()
            {
                SecurityUserCode = p.SecurityUserCode,
                Name = LanguageId == Languages.arabic ? p.Arabic_Name : p.Name,
                Email = p.Email ?? p.Employee.EMail,
                RecieveEmailNotifications = p.RecieveEmailNotifications

            }).ToList();
        }

        /// <summary>
        /// Returns only active users among the given codes. Unknown or inactive codes are omitted,
        /// so the result may be shorter than ids.
        /// </summary>
        public List<SecurityUserModel> GetUsersByIds(List<int> ids)
        {
            return dbContext.SecurityUsers.Where(x => x.IsActive && ids.Contains(x.SecurityUserCode)).Select(p => new SecurityUserModel()
            {
                SecurityUserCode = p.SecurityUserCode,
                Name = LanguageId == Languages.arabic ? p.Arabic_Name : p.Name,
                Email = p.Email ?? p.Employee.EMail,
                RecieveEmailNotifications = p.RecieveEmailNotifications

            }).ToList();
        }
        /// <summary>
        /// Users linked to the given general type, with name, email (falling back to the
        /// employee's) and notification flag. SecurityUserCode is not projected and stays at its
        /// default.
        /// </summary>
        public List<SecurityUserModel> GetUsersByGeneralType(byte generalTypeCode)
        {
            List<SecurityUserModel> result = dbContext.SecurityUsers.Include(x => x.SecUserGeneralTypes)
               .Where(x => x.SecUserGeneralTypes.Any(p => p.GeneralTypeCode == generalTypeCode)).Select(p =>
               new SecurityUserModel()
               {
                   Name = LanguageId == Languages.arabic ? p.Arabic_Name : p.Name,
                   Email = p.Email ?? p.Employee.EMail,
                   RecieveEmailNotifications = p.RecieveEmailNotifications

               }).ToList();
            return result;
        }


        #endregion

        #region Helper Methods


        /// <summary>
        /// Runs one SQL batch that removes every user except codes 1 and 2, together with their
        /// dependent rows across security, audit, notification and accounting tables.
        /// </summary>
        public void DeleteAllSecurityUser()
        {
            try
            {
                var builder = new StringBuilder();

                // Dependent tables are cleared before SecurityUser, the last statement, so the
                // final delete is not blocked by child rows.
                builder.AppendLine(" Delete from SecurityUserDetail where [SecurityUserID] NOT IN ( 1,2 )");
                builder.AppendLine(" Delete from SecurityUserLocation where [SecurityUserCode] NOT IN ( 1,2 )");
                builder.AppendLine(" Delete from SecurityUserSection where [SecurityUserCode] NOT IN ( 1,2 )");
                builder.AppendLine(" Delete from SecurityUserFavoriteMenu where [SecurityUserCode] NOT IN ( 1,2 )");
                // Workflow tracking and config audit columns are pointed at user 1 for all rows,
                // so no reference to a deleted user remains there.
                builder.AppendLine(" update WF_TrackDetail set UserId = 1");
                builder.AppendLine("  update  ConfigParameter set ModifiedBy=1");
                builder.AppendLine(" Delete from AC_SecurityUserExportAuthority where [SecurityUserCode] NOT IN ( 1,2 )");
                builder.AppendLine(" Delete from AC_SecurityUserTemplate where [SecurityUserCode] NOT IN ( 1,2)");
                builder.AppendLine(" Delete from AC_SecurityUserLevel where [SecurityUserCode] NOT IN ( 1,2 )");
                builder.AppendLine(" Delete from AC_SecurityUserTransType where [SecurityUserCode] NOT IN ( 1,2 )");
                builder.AppendLine(" Delete from SecurityUserAuthority where [SecurityUserCode] NOT IN ( 1,2)");
                builder.AppendLine(" Delete from SecurityLoginLog where [SecurityUserCode] NOT IN ( 1,2)");
                builder.AppendLine(" Delete from AuditAction where [UserCode] NOT IN ( 1,2 )");
                builder.AppendLine(" Delete from SecurityUserEmailNotification where [SecurityUserCode] NOT IN ( 1,2 )");
                builder.AppendLine(" Delete from NotificationUser where [UserCode] NOT IN ( 1,2 )");
                builder.AppendLine(" Delete from SecurityUserEmployee where [SecurityUserCode] NOT IN ( 1,2 )");
                builder.AppendLine(" Delete from  SecUserGeneralType where[SecurityUserCode] NOT IN(1,2 )");
                builder.AppendLine(" Delete from  SecurityUser where [SecurityUserCode] NOT IN (1,2 )");

                // Runs on the base ConnectionString with Dapper's Execute as a single command.
                using (IDbConnection conn = new SqlConnection(ConnectionString))
                {
                    conn.Execute(builder.ToString());
                }
            }
            catch (Exception ex)
            {
                // The exception is rethrown with its original stack, so callers see the SQL
                // failure.
                throw;
            }
        }
        /// <summary>
        /// Users linked to any of the given employee codes, with localized name, email falling back
        /// to the employee's, and notification flag.
        /// </summary>
        public List<SecurityUserModel> GetEmployeesUsers(List<int?> ids)
        {
            List<SecurityUserModel> result = dbContext.SecurityUsers.Where(x => ids.Contains(x.EmployeeCode)).Select(p =>
               new SecurityUserModel()
               {
                   Name = LanguageId == Languages.arabic ? p.Arabic_Name : p.Name,
                   Email = p.Email ?? p.Employee.EMail,
                   RecieveEmailNotifications = p.RecieveEmailNotifications,
                   SecurityUserCode = p.SecurityUserCode
               }).ToList();
            return result;
        }


        /// <summary>
        /// First user linked to the employee, or null when none exists.
        /// </summary>
        public int? GetUserCodeByEmployeeCode(int employeeCode)
        {
            return dbContext.SecurityUsers.FirstOrDefault(p => p.EmployeeCode == employeeCode)?.SecurityUserCode;
        }
        /// <summary>
        /// Null when the user does not exist or has no employee link.
        /// </summary>
        public int? GetEmployeeCodeByUserCode(int userCode)
        {
            return dbContext.SecurityUsers.FirstOrDefault(p => p.SecurityUserCode == userCode)?.EmployeeCode;
        }
        /// <summary>
        /// Same criteria (editable and active) as GetActiveUserForBranch, counted through EF on
        /// this database only.
        /// </summary>
        public int GetActiveUsersCount()
        {
            int count = dbContext.SecurityUsers.Count(p => p.IsEditable && p.IsActive);
            return count;
        }

        /// <summary>
        /// Labels combine employee code and localized name, for example 15 and "Ali" give "15-Ali".
        /// </summary>
        public List<SecurityUserModel> GetActiveUsers()
        {
            List<SecurityUserModel> result = dbContext.SecurityUsers.Where(p => p.IsEditable && p.IsActive).Select(
                p => new SecurityUserModel()
                {
                    SecurityUserCode = p.SecurityUserCode,
                    Name = p.EmployeeCode + "-" + (LanguageId == Languages.arabic ? p.Arabic_Name : p.Name),
                    EmployeeCode = p.EmployeeCode,
                }).ToList();
            return result;
        }

        /// <summary>
        /// Sums active editable users across every row of the Branch table, falling back to the
        /// local count when that table is empty. For example, branches returning 10, failing, and 5
        /// give 15.
        /// </summary>
        public int GetBranchesActiveUsersCount()
        {
            int retVal = 0;
            string connection;
            using (IDbConnection conn = new SqlConnection(ConnectionString))
            {
                var lstBranch = conn.Query<Models.ConsolidatedDashboard.BranchModel>("SELECT * from Branch ").ToList();
                // An empty branch list means a single-database setup, so the EF count of this
                // database is returned directly.
                if (lstBranch.Count == 0)
                    return dbContext.SecurityUsers.Count(p => p.IsEditable && p.IsActive);

                foreach (var branch in lstBranch)
                {
                    try
                    {
                        // Connection string built from each branch's server and database name.
                        connection = @"data source=" + branch.ServerName + ";initial catalog=" + branch.DataBaseName + ";persist security info=True;user id=daltato;password=YOUR_PASSWORD; MultipleActiveResultSets=True;App=EntityFramework;";
                        retVal += GetActiveUserForBranch(connection);
                    }
                    catch
                    {
                        // A branch that cannot be reached or queried adds nothing, and the loop
                        // continues.
                        continue;
                    }
                }

            }

            return retVal;
        }

        /// <summary>
        /// Counts editable, active users in the database behind the given connection.
        /// FirstOrDefault yields 0 if the query returns no row.
        /// </summary>
        private int GetActiveUserForBranch(string connection)
        {
            int result = 0;
            using (IDbConnection conn = new SqlConnection(connection))
            {
                var builder = new StringBuilder();
                builder.AppendLine("select count(SecurityUserCode) ");
                builder.AppendLine("from SecurityUser");
                builder.AppendLine("where IsEditable=1 and IsActive=1");
                result = conn.Query<int>(builder.ToString()).FirstOrDefault();
            }


            return result;
        }

        /// <summary>
        /// Sets IsActive and saves, reporting an unchanged save as 1. Single throws for an unknown
        /// code.
        /// </summary>
        public void ActivateUser(int userCode, bool isActive)
        {
            SecurityUser securityUser = dbContext.SecurityUsers.Single(p => p.SecurityUserCode == userCode);

            securityUser.IsActive = isActive;

            dbContext.Entry(securityUser).State = EntityState.Modified;
            OperationResult = dbContext.SaveChanges();
            if (OperationResult == 0)
                OperationResult = 1;
        }

        /// <summary>
        /// Returns every user with localized name, image and a minimal employee model (sex, code,
        /// guide). Employee is null for users without an employee link.
        /// </summary>
        public List<SecurityUserModel> GetAllImageForUser(SecurityUserSearch securityUser)
        {
            bool isActive = securityUser.SrchIsActive != null && Convert.ToBoolean(securityUser.SrchIsActive);

            List<SecurityUserModel> lstSecurityUserModel = dbContext.SecurityUsers.Include(x => x.Employee).Select(p => new SecurityUserModel()
            {
                SecurityUserCode = p.SecurityUserCode,
                Name = (int)this.LanguageId == (int)Languages.arabic ? p.Arabic_Name : p.Name,
                EmployeeCode = p.EmployeeCode,
                UserImage = p.UserImage,
                Employee = p.Employee == null ? null :
                new Models.BasicData.EmployeeModel()
                {
                    Sex = p.Employee.Sex,
                    EmployeeCode = p.Employee.EmployeeCode,
                    EmployeeGuide = p.Employee.EmployeeGuide,
                }
            }).ToList();
            return lstSecurityUserModel;
        }

        /// <summary>
        /// User code linked to the employee code, or 0 when no user matches.
        /// </summary>
        public int GetSecurityUsersCode(int? employeeCode)
        {
            var result = dbContext.SecurityUsers.Where(p => p.EmployeeCode == employeeCode).Select(p => p.SecurityUserCode).FirstOrDefault();
            return result;
        }
        /// <summary>
        /// Returns the user's IsFirstLogin flag, or false when the user does not exist.
        /// </summary>
        public bool ChickUserIsFirstLogin(int userCode)
        {
            var result = dbContext.SecurityUsers.Where(p => p.SecurityUserCode == userCode).Select(p => p.IsFirstLogin).FirstOrDefault();
            return result;
        }

        /// <summary>
        /// Full entities for the given employee codes, mapped with AutoMapper.
        /// </summary>
        public List<SecurityUserModel> GetUserCodeListByEmployeeCode(List<int> listEmployeeCode)
        {
            var securityUserList = dbContext.SecurityUsers.Where(p => listEmployeeCode.Contains((int)p.EmployeeCode)).ToList();
            var securityUserModel = Mapper.Map<List<SecurityUser>, List<SecurityUserModel>>(securityUserList);
            return securityUserModel;
        }
        /// <summary>
        /// Light projection for the same lookup: code, both names, notification flag and email,
        /// with no fallback to the employee email.
        /// </summary>
        public List<SecurityUserModel> GetUserListByEmpCodeForNewAppraisalService(List<int> listEmployeeCode)
        {
            var securityUserModelList = dbContext.SecurityUsers.Where(p => listEmployeeCode.Contains((int)p.EmployeeCode)).Select(p => new SecurityUserModel()
            {
                SecurityUserCode = p.SecurityUserCode,
                Name = p.Name,
                Arabic_Name = p.Arabic_Name,
                RecieveEmailNotifications = p.RecieveEmailNotifications,
                Email = p.Email,
            }).ToList();
            return securityUserModelList;
        }

        /// <summary>
        /// Light projection of one user, or null when the code does not exist.
        /// </summary>
        public SecurityUserModel GetByIdForNewAppraisalService(int id)
        {
            var securityUserModel = dbContext.SecurityUsers.Where(p => p.SecurityUserCode == id).Select(p => new SecurityUserModel()
            {
                SecurityUserCode = p.SecurityUserCode,
                Name = p.Name,
                Arabic_Name = p.Arabic_Name,
                RecieveEmailNotifications = p.RecieveEmailNotifications,
                Email = p.Email,
            }).FirstOrDefault();
            return securityUserModel;
        }

        /// <summary>
        /// Returns a list with zero or one entry holding the "UserName - name" labels of the given
        /// user.
        /// </summary>
        public List<SecurityUserModel> GetCurrentUser(int userCode)
        {
            return dbContext.SecurityUsers.Where(p => p.SecurityUserCode == userCode).Select(p => new SecurityUserModel()
            {
                SecurityUserCode = p.SecurityUserCode,
                Arabic_Name = p.UserName + " - " + p.Arabic_Name,
                Name = p.UserName + " - " + p.Name,
            }).ToList();
        }

        /// <summary>
        /// Zero or one element; the element is null when the user has no employee link.
        /// </summary>
        public List<int?> GetSecUserEmpCods(int userCode)
        {
            var lstEmp = dbContext.SecurityUsers.Where(p => p.SecurityUserCode == userCode).Select(p => p.EmployeeCode).ToList();
            return lstEmp;
        }
        /// <summary>
        /// Employees granted to the user at one location through SecurityUserEmployee rows, the
        /// same table AddUserToAllBranches fills in branch databases.
        /// </summary>
        public List<int> GetUserEmployees(int securityUserCode, byte locationCode)
        {
            var employees = dbContext.SecurityUserEmployees.Where(p => p.SecurityUserCode == securityUserCode).Where(p => p.LocationCode == locationCode).Select(p => p.EmployeeCode).ToList();

            return employees;
        }
        /// <summary>
        /// True when at least one listed employee is granted to the user. An empty list always
        /// gives false.
        /// </summary>
        public bool CheckEmployeePrivilage(int securityUserCode, List<int> listEmpPrivilage)
        {
            return dbContext.SecurityUserEmployees.Where(p => p.SecurityUserCode == securityUserCode).Where(x => listEmpPrivilage.Contains(x.EmployeeCode)).Any();
        }
        /// <summary>
        /// Users whose IsFirstLogin is false, excluding user 1, with user name and both names only.
        /// </summary>
        public List<SecurityUserModel> GetAllNotIsFirstLogin()
        {
            return dbContext.SecurityUsers.Where(p => p.IsFirstLogin == false && p.SecurityUserCode != 1)
             .Select(p => new SecurityUserModel()
             {
                 UserName = p.UserName,
                 Arabic_Name = p.Arabic_Name,
                 Name = p.Name,
             }).ToList();
        }

        /// <summary>
        /// Wraps the employee's hiring date in a SecurityUserModel. Returns null when the employee
        /// does not exist.
        /// </summary>
        public SecurityUserModel GetHiringDate(int employeeCode)
        {
            var getHiringDate = dbContext.Employees.Where(x => x.EmployeeCode == employeeCode).Select(h => new SecurityUserModel()
            {
                HiringDate = h.HiringDate
            }).FirstOrDefault();

            return getHiringDate;

        }


        /// <summary>
        /// Localized name of the user, or null when the code does not exist.
        /// </summary>
        public string GetSecurityUserNameById(int securityUserCode)
        {
            var x = dbContext.SecurityUsers.Where(p => p.SecurityUserCode == securityUserCode)
                .Select(p => LanguageId == Languages.arabic ? p.Arabic_Name : p.Name).FirstOrDefault();
            return x;
        }


        /// <summary>
        /// Copies Name and Arabic_Name from each linked employee onto the user. All changes go in
        /// one SaveChanges, so a failure anywhere returns false and saves nothing.
        /// </summary>
        public bool UpdateSecurityUserFromEmployee()
        {
            try
            {
                var securityUser = dbContext.SecurityUsers.ToList();

                foreach (var securityuser in securityUser)
                {
                    // Users without an employee link keep their own names.
                    if (securityuser.EmployeeCode != null)
                    {
                        var employee = dbContext.Employees.Where(x => x.EmployeeCode == securityuser.EmployeeCode).FirstOrDefault();
                        securityuser.Name = employee.Name;
                        securityuser.Arabic_Name = employee.Arabic_Name;
                        dbContext.Entry(securityuser).State = EntityState.Modified;

                    }
                }
                // A single save at the end commits every modified user together.
                dbContext.SaveChanges();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Employee's sex flag; null when the employee is missing or has no value.
        /// </summary>
        public bool? GetSex(int employeeCode)
        {
            var sex = dbContext.Employees.Where(x => x.EmployeeCode == employeeCode).Select(h => h.Sex).FirstOrDefault();
            return sex;
        }
        /// <summary>
        /// Reads config ReadTimeAttandancePayRoll through Dapper. A missing row gives a null
        /// string, which Convert.ToBoolean turns into false.
        /// </summary>
        public bool IsReadFromPayRoll()
        {
            try
            {
                using (IDbConnection conn = new SqlConnection(ConnectionString))
                {
                    string returnVal = conn.Query<string>($"select ConfigValue from ConfigParameter where ConfigKey='ReadTimeAttandancePayRoll'").FirstOrDefault();
                    // Text other than true or false makes Convert.ToBoolean throw, and the catch
                    // below turns that into false.
                    return Convert.ToBoolean(returnVal);
                }
            }
            catch (Exception ex)
            {
                return false;
            }

        }
        /// <summary>
        /// Loads employee codes and emails from the payroll database when IsReadFromPayRoll is
        /// true, otherwise from this database.
        /// </summary>
        public List<Models.Personal.EmployeeModel> EmployeeByEmployeeCode(List<int?> employeeCodes)
        {
            // Calls IsReadFromPayRoll, which opens its own connection for the config lookup before
            // the main query.
            string connction = IsReadFromPayRoll() ? AppBranchProperties.PayrollAppConnection : ConnectionString;
            using (IDbConnection conn = new SqlConnection(connction))
            {
                // Codes are sent as one comma-separated parameter that the SQL splits through
                // dbo.f_split. For example, codes 3, 8 and null become "3,8,".
                var qeurystring = string.Join(",", employeeCodes);
                 var builder = new StringBuilder();
                builder.AppendLine("SELECT EmployeeCode, EMail FROM Employees WHERE EmployeeCode IN(SELECT val FROM dbo.f_split(@employeeCodes, ','))");
                
                var result = conn.Query<Models.Personal.EmployeeModel>(builder.ToString(), new { employeeCodes = qeurystring }).ToList();

                return result;
            }
        }

        /// <summary>
        /// Branches of the given client from the database at conn. NameAr is aliased to Arabic_Name
        /// so Dapper fills that property.
        /// </summary>
        public List<ClientBranchModel> GetClientBranchs(string conn, int clientCode)
        {
            return DapperDataLayer.Query<ClientBranchModel>(conn, $@"SELECT [BranchId],[Name],[NameAr] as Arabic_Name FROM [Branches] where ClientCode={clientCode} ").ToList();

        }
        /// <summary>
        /// Non-consolidated branch codes of the user come from this database, and the branch
        /// details are read from the database at conn.
        /// </summary>
        public List<ClientBranchModel> GetSecurityUserBranchs(string conn, int userCode)
        {
            var brancheCodes = dbContext.SecurityUserBranches.Where(p => p.SecurityUserCode == userCode && !p.IsConsolidated).Select(p => p.BranchCode).ToList();
            // With no assigned branches, an empty list is returned and the second database is not
            // queried.
            if (brancheCodes.Count == 0 || brancheCodes == null) return new List<ClientBranchModel>();
            // Codes are joined into the IN list; for example, codes 2 and 5 give "in(2,5)".
            var qeurystring = string.Join(",", brancheCodes);
            return DapperDataLayer.Query<ClientBranchModel>(conn, "SELECT [BranchId],[Name],[NameAr] as Arabic_Name FROM [Branches] where BranchId in(" + qeurystring + ") ").ToList();

        }

        /// <summary>
        /// Stores the given password value exactly as passed and sets IsFirstLogin to true. Add and
        /// Edit call Encrypt, but this method does not, so callers pass the stored form.
        /// </summary>
        public void UpdateUserToDefualtPassword(int securityUserCode, string defualtPassword)
        {
            SecurityUser securityUser = dbContext.SecurityUsers.Single(p => p.SecurityUserCode == securityUserCode);

            securityUser.Password = defualtPassword;
            securityUser.IsFirstLogin = true;

            dbContext.Entry(securityUser).State = EntityState.Modified;
            OperationResult = dbContext.SaveChanges();
            if (OperationResult == 0)
                OperationResult = 1;
        }
        #endregion
    }
}
