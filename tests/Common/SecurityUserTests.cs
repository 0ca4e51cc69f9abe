/*
 * Exercises SecurityUserRepository against the seed users named in the class summary. NewUser
 * inserts a user row directly, and Model builds the object that the repository's own Add and Edit
 * receive. Some tests change shared seed rows or settings and set them back at the end. The branch
 * tests point a Branches row at this same database and poll with WaitFor, because the copy
 * finishes on a background thread. The wipe test runs inside Preserving so the tables it clears
 * are put back afterwards.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading;
using BLL.Common;
using DALTATOArchitectureBase.Paging;
using Models.Base;
using Models.Common;
using Tests.Database;
using Xunit;

namespace Tests.Common
{
    /// <summary>
    /// SecurityUserRepository (codes 68xx). Seed users: 1 admin, 2 support, 6001 ann (employee 6001,
    /// group 2, type Manager, HR, location 1), 6002 bob (employee 6002, type HR, location 2).
    /// </summary>
    public class SecurityUserTests : CommonDb
    {
        public SecurityUserTests(SqlServerFixture db) : base(db) { }

        SecurityUserRepository Repo(Languages language = Languages.English) => new SecurityUserRepository(Cs, language);

        /// <summary>
        /// Any earlier user with the same name is removed first, so a test can run again. extra and
        /// values are spliced into the column list and the VALUES list, so each must start with a
        /// comma and the two must match in count. SCOPE_IDENTITY returns the code generated by this
        /// batch's insert.
        /// </summary>
        int NewUser(string name, int? employee = null, int group = 2, string extra = "", string values = "")
        {
            Sql("DELETE FROM SecurityUser WHERE UserName = @name", new { name });
            return Sql<int>($"INSERT INTO SecurityUser (SecurityGroupCode, UserName, Name, Arabic_Name, EmployeeCode{extra}) VALUES (@group, @name, @en, @ar, @employee{values}); SELECT CAST(SCOPE_IDENTITY() AS int)",
                new { group, name, en = name + " en", ar = name + " ar", employee });
        }

        /// <summary>
        /// The location list is always present and holds location 1. AppConnectionString is left
        /// null; tests that need the central client-user handling set it themselves.
        /// </summary>
        static SecurityUserModel Model(string name, int? employee) => new SecurityUserModel
        {
            UserName = name, Password = "secret", Name = name, Arabic_Name = name, SecurityGroupCode = 2, IsActive = true, IsEditable = true, EmployeeCode = employee,
            SecurityUserLocations = new List<SecurityUserLocationModel> { new SecurityUserLocationModel { LocationCode = 1 } },
            SecUserGeneralTypes = new List<SecUserGeneralTypeModel>(), AppConnectionString = null
        };

        [Fact]
        public void Maintenance_AddEditDelete_RefusesATakenNameOrEmployee()
        {
            // Clears users left by earlier runs, since the names below must be free.
            Sql("DELETE FROM SecurityUser WHERE UserName LIKE 'u68%'");
            var repo = Repo();
            int id = repo.Add(Model("u6801", null));
            Assert.True(id > 0);
            Assert.Equal("secret", Repo().GetById(id).Password);
            // GetById returns the plain password, but the stored column differs from it, so Add
            // transforms the password before saving.
            Assert.NotEqual("secret", Sql<string>("SELECT Password FROM SecurityUser WHERE SecurityUserCode = @id", new { id }));
            // A taken user name makes Add return 0 and set OperationResult to -1.
            Assert.Equal((0, -1), (repo.Add(Model("u6801", null)), repo.OperationResult));
            // Employee 6001 already belongs to a seed user; that clash is reported as -2.
            Assert.Equal((0, -2), (repo.Add(Model("u6802", 6001)), repo.OperationResult));
            var edit = Model("u6801b", null);
            edit.SecurityUserCode = id;
            edit.SecurityUserLocations[0].LocationCode = 2;
            repo.Edit(edit);
            var saved = Repo().GetById(id);
            // The edit's single location 2 replaces the stored location 1. LocationCode is a byte,
            // hence the cast in the expected value.
            Assert.Equal(("u6801b", (byte)2), (saved.UserName, saved.SecurityUserLocations.Single().LocationCode));
            Repo().Delete(id);
            Assert.Equal(0, Sql<int>("SELECT COUNT(*) FROM SecurityUser WHERE SecurityUserCode = @id", new { id }));
        }

        [Fact]
        public void SearchLists_FilterByNameGroupAndScope()
        {
            var repo = Repo();
            // Only user 6001 matches the name "ann" among active users.
            Assert.Equal(new int?[] { 6001 }, repo.GetAll(new SecurityUserSearch { SrchUserCode = 1, SrchUserName = "ann", SrchIsActive = 1 }).Select(u => u.SecurityUserCode));
            // The employee list allows both seed users, but the location list keeps only location
            // 2, so just user 6002 remains.
            var scoped = new SecurityUserSearch { SrchUserCode = 6001, SrchUserEmployees = new List<int?> { 6001, 6002 }, SrchLocationCodeList = new List<byte> { 2 } };
            var list = repo.GetAllByLocationList(scoped);
            Assert.Equal(("bob", "HR"), (list.Single().UserName, list.Single().UserTypeName));
            Assert.NotNull(list.Single().RandomPasswordStatusStr);
            // The quick-search text matches only user 6002 among the seed rows. The page holds up
            // to 5 rows sorted by code, and its TotalCount counts all matches.
            var page = repo.GetAllByLocationList(new SecurityUserSearch { SrchUserCode = 1, IsQuickSearch = true, SrchQuickSearch = "Alex" },
                new PagingRequest { PageSize = 5, Sort = new[] { new SortObject { ColumnName = "SecurityUserCode" } } });
            Assert.Equal((1, (int?)6002), (page.TotalCount, page.Items.Single().SecurityUserCode));
            Assert.Contains(repo.GetAll(), u => u.UserName == "admin");
        }

        [Fact]
        public void CentralClientLoginAccounts_AddUpdateList_AndGeneralUsersGetOne()
        {
            var model = Model("u6810", null);
            model.AppConnectionString = Cs;
            // AddClientUser returns the new client code. UpdateClientUser finds the row by that
            // ClientUserCode and renames it.
            int code = Repo().AddClientUser(model);
            model.ClientUserCode = code;
            model.UserName = "u6810b";
            Repo().UpdateClientUser(model);
            Assert.Contains(Repo().GetClientUser(Cs), u => u.UserName == "u6810b" && u.ClientUserCode == code);
            Sql("DELETE FROM SecurityUser WHERE UserName = 'u6811'");
            var general = Model("u6811", null);
            // With IsGeneral set and AppConnectionString given, Add also creates a
            // ClientSecurityUser row under the same user name and links it through ClientUserCode.
            general.IsGeneral = true;
            general.AppConnectionString = Cs;
            int id = Repo().Add(general);
            Assert.Equal("u6811", Sql<string>("SELECT c.UserName FROM SecurityUser s JOIN ClientSecurityUser c ON c.ClientUserCode = s.ClientUserCode WHERE s.SecurityUserCode = @id", new { id }));
        }

        [Fact]
        public void BranchLists_OfTheClientAndOfTheUser()
        {
            // User 6002 holds branch 6802 unconsolidated and branch 6801 consolidated.
            Sql("INSERT INTO Branches (BranchId, ClientCode, Name, NameAr) VALUES (6801, 68, 'North', 'الشمال'), (6802, 68, 'South', 'الجنوب');"
                + "INSERT INTO SecurityUserBranch (SecurityUserCode, BranchCode, IsConsolidated) VALUES (6002, 6802, 0), (6002, 6801, 1)");
            Assert.Equal(new[] { "الشمال", "الجنوب" }, Repo().GetClientBranchs(Cs, 68).OrderBy(b => b.BranchId).Select(b => b.Arabic_Name));
            // Only 6802 comes back, so consolidated links are left out of the user's branch list.
            Assert.Equal(6802, Repo().GetSecurityUserBranchs(Cs, 6002).Single().BranchId);
            Assert.Empty(Repo().GetSecurityUserBranchs(Cs, 6001));
        }

        /// <summary>Each branch is a database reached by server name; here the branch is this database itself.</summary>
        [Fact]
        public void CopyToBranches_AddsTheUserToTheOtherBranches_AndUpdatesThemByClientUser()
        {
            // DataSource is the server of the test connection, so the branch row resolves to this
            // server.
            string server = new SqlConnectionStringBuilder(Cs).DataSource;
            Sql("DELETE FROM Branches WHERE ClientCode = 69; INSERT INTO Branches (BranchId, ClientCode, ServerName, DatabaseName, IsVisible) VALUES (6901, 69, @server, 'HRWorkflow', 1)", new { server });
            var model = Model("u6820", null);
            model.IsGeneral = true;
            model.ClientUserCode = 6820;
            model.AppConnectionString = Cs;
            // Client code 69 is passed as a string, matching the Branches rows seeded above; the
            // copy finishes asynchronously, which is why every check below polls.
            Repo().AddUserToAllBranches(model, "69", 6900);
            // The copy is found through the ClientUserCode, since its SecurityUserCode is newly
            // generated.
            int copy = WaitFor(() => Sql<int>("SELECT SecurityUserCode FROM SecurityUser WHERE ClientUserCode = 6820"));
            Assert.Equal(1, WaitFor(() => Sql<int>("SELECT COUNT(*) FROM SecurityUserLocation WHERE SecurityUserCode = @copy AND LocationCode = 1", new { copy })));
            WaitFor(() => Sql<int>("SELECT COUNT(*) FROM SecurityUserSection WHERE SecurityUserCode = @copy", new { copy }));
            // Sections are checked only after the count poll shows at least one has arrived.
            Assert.Contains("100", Rows<string>("SELECT SectionCode FROM SecurityUserSection WHERE SecurityUserCode = @copy", new { copy }));
            Thread.Sleep(500); // the copy's last step (its employees) runs on the background thread
            model.UserName = "u6820b";
            Repo().UpdateUserToAllBranches(model, "69", 6900);
            // The update reaches the branch copy through the shared ClientUserCode; polling ends
            // once the new name appears.
            WaitFor(() => Sql<int>("SELECT COUNT(*) FROM SecurityUser WHERE UserName = 'u6820b'"));
        }

        /// <summary>
        /// Calls the probe up to 100 times, sleeping 100 ms after each miss, which gives roughly
        /// ten seconds in all. It returns the first positive value; zero or a negative value counts
        /// as not yet arrived. A TimeoutException ends the wait.
        /// </summary>
        static int WaitFor(Func<int> probe)
        {
            for (int i = 0; i < 100; i++, Thread.Sleep(100))
            {
                int v = probe();
                if (v > 0)
                    return v;
            }
            throw new TimeoutException("the branch copy did not arrive");
        }

        [Fact]
        public void PreferencesImagesAndQuickEdits()
        {
            int id = NewUser("u6830");
            // Adds one favorite menu, one default page for parent menu 1, and one mobile device
            // row for the new user.
            Sql("INSERT INTO SecurityUserFavoriteMenu VALUES (@id, 5); INSERT INTO DefaultPagesForParentMenu VALUES (@id, 1, 7); INSERT INTO MobileDevice (SecurityUserCode) VALUES (@id)", new { id });
            Assert.Single(Repo().GetSecurityUserWithFavoriteMenusById(id).DefaultPagesForParentMenu);
            var repo = Repo();
            repo.UpdateUserImage(id, "me.png");
            repo.ActivateUser(id, false);
            repo.ResetUserDeviceId(id);
            Assert.Equal(("me.png", false), (Sql<string>("SELECT UserImage FROM SecurityUser WHERE SecurityUserCode = @id", new { id }), Sql<bool>("SELECT IsActive FROM SecurityUser WHERE SecurityUserCode = @id", new { id })));
            // ResetUserDeviceId deletes the user's device row rather than clearing a field on it.
            Assert.Equal(0, Sql<int>("SELECT COUNT(*) FROM MobileDevice WHERE SecurityUserCode = @id", new { id }));
            var images = Repo(Languages.Arabic).GetAllImageForUser(new SecurityUserSearch());
            // The Arabic repository returns Arabic names. Employee, with its EmployeeGuide, is
            // filled only for users tied to an employee; the user from NewUser has none, so it is
            // null.
            Assert.Equal(("آن لي", "G-6001"), (images.Single(u => u.SecurityUserCode == 6001).Name, images.Single(u => u.SecurityUserCode == 6001).Employee.EmployeeGuide));
            Assert.Null(images.Single(u => u.SecurityUserCode == id).Employee);
        }

        [Fact]
        public void FirstLoginAndDefaultPassword()
        {
            int id = NewUser("u6840");
            // A user inserted directly is not flagged for first login, so it also appears in the
            // not-first-login list.
            Assert.False(Repo().ChickUserIsFirstLogin(id));
            Assert.Contains(Repo().GetAllNotIsFirstLogin(), u => u.UserName == "u6840");
            // The default password is stored exactly as given, unlike Add, and it flags the user
            // for first login.
            Repo().UpdateUserToDefualtPassword(id, "1234");
            Assert.True(Repo().ChickUserIsFirstLogin(id));
            Assert.Equal("1234", Sql<string>("SELECT Password FROM SecurityUser WHERE SecurityUserCode = @id", new { id }));
        }

        [Fact]
        public void SignerDetails()
        {
            Sql("UPDATE SecurityUser SET SignaturePhoto = 'sig' WHERE SecurityUserCode = 6002");
            var repo = Repo();
            Assert.Equal(("sig", "Bob Ray", "بوب راي"), (repo.GetSignatureImageById(6002), repo.GetSignatureUserNameById(6002), repo.GetSignatureUserNameArById(6002)));
            Assert.Equal("بوب راي", Repo(Languages.Arabic).GetSignatureUserNameById(6002));
            // User 6002 has type 2, whose English and Arabic names are read by type code.
            Assert.Equal((2, "HR", "الموارد البشرية"), (repo.GetUserTypeId(6002), repo.GetSignatureUserTypeNameById(2), repo.GetSignatureUserTypeNameArById(2)));
            // A null code gives empty strings rather than an exception.
            Assert.Equal(("", "", "Bob Ray", "بوب راي"), (repo.GetSignatureUserTypeNameById(null), repo.GetSignatureUserNameEnById(null), repo.GetSignatureUserNameEnById(6002), repo.GetSignatureUserNameArById((int?)6002)));
            // ThrowsAny also accepts subclasses of InvalidOperationException for an unknown user.
            Assert.ThrowsAny<InvalidOperationException>(() => repo.GetSignatureImageById(-1));
        }

        [Theory]
        [InlineData("user", true)]
        [InlineData("group", true)]
        [InlineData("none", false)]
        public void PrivilegeInUse_ByAUserOrAGroup(string holder, bool expected)
        {
            // Both holder tables are cleared, so each case starts with privilege 6850 unused.
            Sql("DELETE FROM SecurityUserDetail WHERE PrivilegeID = 6850; DELETE FROM SecurityGroupDetail WHERE PrivilegeID = 6850");
            if (holder == "user")
                Sql("INSERT INTO SecurityUserDetail VALUES (6001, 6850)");
            if (holder == "group")
                Sql("INSERT INTO SecurityGroupDetail VALUES (2, 6850)");
            Assert.Equal(expected, Repo().CheckPrivilageExist(6850));
        }

        [Fact]
        public void EmployeeScope_AndUserEmployeeCodeMapping()
        {
            Sql("INSERT INTO SecurityUserEmployee (SecurityUserCode, EmployeeCode, LocationCode) VALUES (6002, 6002, 2), (6002, 6003, 1)");
            var repo = Repo();
            // Of 6002's scope rows, only employee 6003 is in location 1.
            Assert.Equal(new[] { 6003 }, repo.GetUserEmployees(6002, 1));
            Assert.True(repo.CheckEmployeePrivilage(6002, new List<int> { 6003 }));
            Assert.False(repo.CheckEmployeePrivilage(6002, new List<int> { 6001 }));
            // The expected 6002 is user 6002's own employee, not the 6003 scope row.
            Assert.Equal(new int?[] { 6002 }, repo.GetSecUserEmpCods(6002));
            // Employee 6003 has no user, so the lookup gives null and GetSecurityUsersCode gives
            // 0.
            Assert.Equal(((int?)6001, (int?)6001, (int?)null, 6002, 0), (repo.GetUserCodeByEmployeeCode(6001), repo.GetEmployeeCodeByUserCode(6001), repo.GetUserCodeByEmployeeCode(6003), repo.GetSecurityUsersCode(6002), repo.GetSecurityUsersCode(6003)));
            Assert.Equal(new int?[] { 6001, 6002 }, repo.GetUserCodeListByEmployeeCode(new List<int> { 6001, 6002 }).Select(u => u.SecurityUserCode).OrderBy(c => c));
        }

        [Fact]
        public void Pickers_ByGroupLocationAndRole()
        {
            var repo = Repo();
            // Asserts that one code is present and another absent in the same result.
            void Has(IEnumerable<int?> codes, int yes, int no) { Assert.Contains(yes, codes); Assert.DoesNotContain(no, codes); }
            Has(repo.GetUsersByGroup(1, 2).Select(c => (int?)c), 6001, 6002);
            // Names in these pickers are formatted as user name, then " - ", then the display
            // name.
            Assert.Equal("bob - Bob Ray", repo.GetUsersByGroupIdz(2, new List<int> { 2 }).Single(u => u.SecurityUserCode == 6002).Name);
            Has(repo.FindUsersByGroup(2, 6001, 2).Select(u => u.SecurityUserCode), 6002, 6001);
            Has(repo.FindUsersByGroup(1, 6001, null, new List<int?> { 6001 }).Select(u => u.SecurityUserCode), 6001, 1);
            Has(repo.FindAllUsersActiveByGroup(1, 6001, 2, new List<int?> { 6001, 6003 }).Select(u => u.SecurityUserCode), 6001, 6002);
            Has(repo.FindAllUsersActive(2, 6001, 2, null, "bob").Select(u => u.SecurityUserCode), 6002, 6001);
            Has(repo.FindAllUsersByGroup(null, 6001, 2, null, "ann").Select(u => u.SecurityUserCode), 6001, 6002);
            Assert.Equal("ann - آن لي", repo.GetCurrentUser(6001).Single().Arabic_Name);
            // Active users are labelled code, then "-", then name.
            Assert.Contains(repo.GetActiveUsers(), u => u.Name == "6002-Bob Ray");
            // The flags are turned off again at the end so other tests see the seed state.
            Sql("UPDATE SecurityUser SET IsGeneral = 1, RecruitResponsibleInterview = 1 WHERE SecurityUserCode = 6002");
            Has(repo.GetGeneralUser().Select(u => u.SecurityUserCode), 6002, 6001);
            Has(repo.GetUsersForRecruitMent(2).Select(u => u.SecurityUserCode), 6002, 6001);
            Sql("UPDATE SecurityUser SET IsGeneral = 0, RecruitResponsibleInterview = 0 WHERE SecurityUserCode = 6002");
        }

        [Fact]
        public void NotificationRecipients_WithTheUsersOrEmployeesMail()
        {
            // Deletes before inserting so the subscription and general-type rows exist exactly
            // once.
            Sql("DELETE FROM SecurityUserEmailNotification WHERE EmailTemplateTypeCode = 6860; INSERT INTO SecurityUserEmailNotification VALUES (6002, 6860);"
                + "DELETE FROM SecUserGeneralType WHERE GeneralTypeCode = 86; INSERT INTO SecUserGeneralType VALUES (6001, 86)");
            var repo = Repo();
            // The list overload keeps only the users subscribed to template type 6860.
            Assert.Equal(new[] { 6002 }, repo.GetSecurityUseByEmailTemplateType(new List<int?> { 6001, 6002 }, 6860));
            // The single-user overload returns the user's code when subscribed and 0 otherwise.
            Assert.Equal((6002, 0), (repo.GetSecurityUseByEmailTemplateType(6002, 6860), repo.GetSecurityUseByEmailTemplateType(6001, 6860)));
            // User 6002's address here is the user's own mail, which differs from the employee
            // mail returned by EmployeeByEmployeeCode below.
            Assert.Equal(new[] { "ann@example.com", "bob.user@example.com" }, repo.GetEmployeesUsers(new List<int?> { 6001, 6002 }).OrderBy(u => u.SecurityUserCode).Select(u => u.Email));
            Assert.Contains(6001, repo.GetHrUsers());
            Assert.Equal("ann@example.com", repo.GetUsersIsHr().Single(u => u.SecurityUserCode == 6001).Email);
            // The unknown code -1 is simply absent from the result.
            Assert.Equal(new int?[] { 6002 }, repo.GetUsersByIds(new List<int> { 6002, -1 }).Select(u => u.SecurityUserCode));
            Assert.Equal("ann@example.com", repo.GetUsersByGeneralType(86).Single().Email);
            Assert.Equal("bob.user@example.com", repo.GetUserListByEmpCodeForNewAppraisalService(new List<int> { 6002 }).Single().Email);
            Assert.Equal("Ann Lee", repo.GetByIdForNewAppraisalService(6001).Name);
        }

        [Theory]
        [InlineData("false")]
        [InlineData("true")]
        public void EmployeeEmails_FromThisDatabaseOrThePayrollOne(string readFromPayroll)
        {
            // The setting is set back to false at the end; both sources are expected to give the
            // same employee mails.
            Config("ReadTimeAttandancePayRoll", readFromPayroll);
            var repo = Repo();
            Assert.Equal(bool.Parse(readFromPayroll), repo.IsReadFromPayRoll());
            Assert.Equal(new[] { "ann@example.com", "bob@example.com" }, repo.EmployeeByEmployeeCode(new List<int?> { 6001, 6002 }).OrderBy(e => e.EmployeeCode).Select(e => e.EMail));
            Config("ReadTimeAttandancePayRoll", "false");
        }

        [Fact]
        public void EmployeeFacts_ActiveUserCounts_AndNamesSyncedFromEmployees()
        {
            var repo = Repo();
            Assert.Equal(((DateTime?)new DateTime(2015, 3, 1), (bool?)true, (string)"Bob Ray"), (repo.GetHiringDate(6001).HiringDate, repo.GetSex(6002), repo.GetSecurityUserNameById(6002)));
            int active = repo.GetActiveUsersCount();
            Assert.Equal(Sql<int>("SELECT COUNT(*) FROM SecurityUser WHERE IsEditable = 1 AND IsActive = 1"), active);
            // With no Branch rows, the branch-wide count equals the local count.
            Assert.Equal(active, repo.GetBranchesActiveUsersCount());
            string server = new SqlConnectionStringBuilder(Cs).DataSource;
            // One branch is this database and one is an unreachable address with a one-second
            // timeout. The expected total stays equal to the local count, and the dead branch does
            // not make the call fail.
            Sql("INSERT INTO Branch (BranchCode, ServerName, DataBaseName) VALUES (6801, @server, 'HRWorkflow'), (6802, '127.0.0.1,1;Connect Timeout=1', 'Gone')", new { server });
            Assert.Equal(active, Repo().GetBranchesActiveUsersCount());
            Sql("DELETE FROM Branch WHERE BranchCode > 6800");
            // The employee name is changed to 'Zed Ko' first; UpdateSecurityUserFromEmployee then
            // copies it onto the linked user's Name.
            Sql("DELETE FROM Employees WHERE EmployeeCode = 6870; INSERT INTO Employees (EmployeeCode, Name) VALUES (6870, 'Zed Ko')");
            int id = NewUser("u6870", 6870);
            Assert.True(Repo().UpdateSecurityUserFromEmployee());
            Assert.Equal("Zed Ko", Sql<string>("SELECT Name FROM SecurityUser WHERE SecurityUserCode = @id", new { id }));
        }

        [Fact]
        public void WipeUsers_KeepsOnlyTheAdminAndSupport()
        {
            // Every table the wipe touches is listed, so Preserving can restore it afterwards.
            var tables = new[] { "SecurityUser", "SecurityUserDetail", "SecurityUserLocation", "SecurityUserSection", "SecurityUserFavoriteMenu", "WF_TrackDetail", "ConfigParameter",
                "SecurityUserAuthority", "SecurityLoginLog", "AuditAction", "SecurityUserEmailNotification", "NotificationUser", "SecurityUserEmployee", "SecUserGeneralType" };
            var after = Preserving(tables, () =>
            {
                Sql("INSERT INTO WF_TrackDetail (UserId) VALUES (6001); INSERT INTO AuditAction VALUES (6001), (2)");
                Repo().DeleteAllSecurityUser();
                Assert.Equal(new[] { 1, 2 }, Rows<int>("SELECT SecurityUserCode FROM SecurityUser ORDER BY 1"));
                // Track rows of user 6001 are removed, and only rows for user 1 remain.
                Assert.Equal(new[] { 1 }, Rows<int>("SELECT DISTINCT UserId FROM WF_TrackDetail"));
            });
            // The returned map is keyed by table name; the wipe should leave no location rows and
            // one AuditAction row.
            Assert.Equal((0, 1), (after["SecurityUserLocation"], after["AuditAction"]));
        }
    }
}
