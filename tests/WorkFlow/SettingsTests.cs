/*
 * Runs add, edit, list and delete through the lookup repositories for letter types, letter
 * authorities, task-force directions and project contracts. It then checks the permission-type
 * settings repository against rows it inserts for itself. Each repository is built on the test
 * connection in English. Edits and reads usually go through new instances, so each value checked
 * is read back from the stored row.
 */
using System.Collections.Generic;
using System.Linq;
using BLL.WorkFlow;
using Models.Base;
using Models.WorkFlow;
using Tests.Database;
using Xunit;

namespace Tests.WorkFlow
{
    /// <summary>Letter types and authorities, task-force directions, project contracts and permission types (codes 44xxx).</summary>
    public class SettingsTests : WorkFlowDb
    {
        public SettingsTests(SqlServerFixture db) : base(db) { }

        [Fact]
        public void LetterTypes_AddEditListDelete()
        {
            // The same instance later runs the listing and the delete, so its OperationResult
            // reflects the delete.
            var repo = new letterTypesRepository(Cs, Languages.English);
            int code = repo.Add(new letterTypeModel { Name = "Salary letter", Arabic_Name = "تعريف" });
            new letterTypesRepository(Cs, Languages.English).Edit(new letterTypeModel { letterTypeCode = code, Name = "Salary letter 2" });
            var edited = new letterTypesRepository(Cs, Languages.English).GetById(code);
            // The edit model leaves Arabic_Name unset, and the stored name reads back as null. So
            // Edit writes every field of the model, not only the fields that were given.
            Assert.Equal(("Salary letter 2", null), (edited.Name, edited.Arabic_Name));
            Assert.Contains(repo.GetLetterTypes(), t => t.letterTypeCode == code);
            Assert.Contains(repo.GetAll(), t => t.letterTypeCode == code);
            repo.Delete(code);
            // A delete that succeeds leaves OperationResult at 1.
            Assert.Equal(1, repo.OperationResult);
        }

        [Fact]
        public void LetterAuthorities_AddEditListDelete()
        {
            var repo = new LetterAuthorityRepository(Cs, Languages.English);
            int code = repo.Add(new LetterAuthorityModel { Name = "Embassy", Arabic_Name = "سفارة" });
            new LetterAuthorityRepository(Cs, Languages.English).Edit(new LetterAuthorityModel { LetterAuthorityCode = code, Name = "Bank", Arabic_Name = "بنك" });
            Assert.Equal("Bank", new LetterAuthorityRepository(Cs, Languages.English).GetById(code).Name);
            // The list must carry the Arabic name written by the edit, not the one from Add.
            Assert.Contains(repo.GetLetterAuthority(), a => a.LetterAuthorityCode == code && a.Arabic_Name == "بنك");
            Assert.Contains(repo.GetAll(), a => a.LetterAuthorityCode == code);
            repo.Delete(code);
            // Here the delete is proved by counting rows rather than by OperationResult.
            Assert.Equal(0, Sql<int>("SELECT COUNT(*) FROM WF_LetterAuthority WHERE LetterAuthorityCode = @code", new { code }));
        }

        [Fact]
        public void TaskForceDirections_AddEditListDelete()
        {
            var repo = new TaskForceDirectionRepository(Cs, Languages.English);
            int code = repo.Add(new TaskForceDirectionModel { Name = "North", Arabic_Name = "شمال" });
            new TaskForceDirectionRepository(Cs, Languages.English).Edit(new TaskForceDirectionModel { TaskForceDirectionCode = code, Name = "South", Arabic_Name = "جنوب" });
            Assert.Equal("South", new TaskForceDirectionRepository(Cs, Languages.English).GetById(code).Name);
            Assert.Contains(repo.GetTaskForceDirection(), d => d.TaskForceDirectionCode == code);
            Assert.Contains(repo.GetAll(), d => d.TaskForceDirectionCode == code);
            repo.Delete(code);
            Assert.Equal(0, Sql<int>("SELECT COUNT(*) FROM WF_TaskForceDirection WHERE TaskForceDirectionCode = @code", new { code }));
        }

        [Fact]
        public void ProjectContracts_AddEditListByContractDelete()
        {
            var repo = new ProjectContractRepository(Cs, Languages.English);
            // ContractCode ties the project to contract 44001, which GetAllByContractId filters
            // on.
            int code = repo.Add(new ProjectsContractModel { ContractCode = 44001, Name = "Tower" });
            new ProjectContractRepository(Cs, Languages.English).Edit(new ProjectsContractModel { ProjectContractCode = code, ContractCode = 44001, Name = "Bridge" });
            Assert.Equal("Bridge", new ProjectContractRepository(Cs, Languages.English).GetById(code).Name);
            Assert.Equal(code, Assert.Single(repo.GetAllByContractId(44001)).ProjectContractCode);
            Assert.Contains(repo.GetAll(), p => p.ProjectContractCode == code);
            repo.Delete(code);
            // After the delete, the contract lists no projects.
            Assert.Empty(new ProjectContractRepository(Cs, Languages.English).GetAllByContractId(44001));
        }

        [Fact]
        public void PermissionTypes_ListOpenDepartmentTypesAndSaveTheirSettings()
        {
            // 44001 is open, offered in the department interface and shown in vacation requests.
            // 44002 is closed, and 44003 is not offered in the department interface.
            Sql("INSERT INTO TimePermissionsTypes (TimePermissionCode, Name, Arabic_Name, DepartmentInterfaceAvailable, Closed, ShowInVacationsRequest) VALUES"
                + " (44001, 'Errand', 'مأمورية', 1, 0, 1), (44002, 'Late', 'تأخير', 1, 1, 0), (44003, 'Other', 'أخرى', 0, 0, 0)");
            var repo = new PermissionsTypeConfigRepository(Cs, Languages.English);
            Assert.Equal("Errand", repo.GetAll().Single(t => t.TimePermissionCode == 44001).PermissionTypeName);
            // Only codes above 44000 are compared, so seed types do not affect the result. The
            // list leaves out 44002, which is closed, and 44003, which has no department
            // interface.
            Assert.Equal(new[] { 44001 }, repo.GetTimePermissionsTypeList().Select(t => t.TimePermissionCode).Where(c => c > 44000));
            // Only 44001 was inserted with ShowInVacationsRequest set.
            Assert.Equal(new[] { 44001 }, repo.GetPermissionsTypesIsShowInVacationsReq().Select(t => t.TimePermissionCode).Where(c => c > 44000));
            // EditTimePermissionsType updates one type, and SaveTimePermissionsType takes a list.
            // The reads below check that each saved its fields.
            repo.EditTimePermissionsType(new TimePermissionsTypeModel { TimePermissionCode = 44002, ReasonRequired = true, ShowInVacationsRequest = true, HiringFromMonths = 3 });
            repo.SaveTimePermissionsType(new List<TimePermissionsTypeModel> { new TimePermissionsTypeModel { TimePermissionCode = 44003, HaveOverTime = true } });
            var saved = new PermissionsTypeConfigRepository(Cs, Languages.English);
            Assert.Equal((true, true, 3), (saved.GetById(44002).ReasonRequired.Value, saved.GetById(44002).ShowInVacationsRequest.Value, saved.GetById(44002).HiringFromMonths.Value));
            var other = saved.GetPermissionsTypeDetials(44003);
            Assert.Equal((true, "Other"), (other.HaveOverTime.Value, other.Name));
            // A code with no row gives null rather than an empty model.
            Assert.Null(saved.GetPermissionsTypeDetials(44999));
        }
    }
}
