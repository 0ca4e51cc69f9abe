/*
 * Manages employee groups and their membership rows in the Personal entity context: creating,
 * editing and deleting groups, listing them with optional quick search and paging, and listing or
 * replacing a group's employees. Add and Edit allow at most one default group, and they signal a
 * conflict by setting OperationResult to -2 instead of saving. GetEmployees reads a configuration
 * parameter through ConfigParameterRepository to decide whether employees already in another group
 * are offered. Each instance owns one context, which Dispose releases.
 */
using AutoMapper;
using BLL.Base;
using DAL.Personal;
using Models.Personal;
using Models.Base;
using System.Collections.Generic;
using System.Linq;
using System;
using Models.Common;
using BLL.Common;
using DALTATOArchitectureBase.ExtensionMethods;
using DALTATOArchitectureBase.Paging;

namespace BLL.Personal
{
    public class EmployeeGroupRepositry : BaseRepository,IRepository<EmployeeGroupModel, int>
    {
        private bool _disposed;
        private readonly PersonalEntities _dbContext;
        public EmployeeGroupRepositry(string connectionString, Languages languageId)
            : base(connectionString, languageId)
        {
            _dbContext = new PersonalEntities(connectionString);
        }

        public int Add(EmployeeGroupModel model)
        {
            EmployeeGroup obj = Mapper.Map<EmployeeGroupModel, EmployeeGroup>(model);
            // A new default group is refused while any default group exists: OperationResult and
            // the return value both become -2, and nothing is saved.
            int count = _dbContext.EmployeeGroups.Where(s => s.IsDefault == true).Count();
            if (count > 0 && model.IsDefault) return OperationResult = -2;

            _dbContext.EmployeeGroups.Add(obj);
            OperationResult = _dbContext.SaveChanges();
            // The code is read after SaveChanges, so the returned value is the one the entity
            // holds once saved.
            return obj.EmployeeGroupCode;

        }
        public void Delete(int id)
        {
            // Membership rows and the group are removed in the same SaveChanges, so the group's
            // links go together with it.
            var obj = _dbContext.EmployeeGroups.Where(p => p.EmployeeGroupCode == id);
            var obj_EmpGrp = _dbContext.Employee_EmployeeGroup.Where(p => p.EmployeeGroupCode == id).ToList();
            _dbContext.Employee_EmployeeGroup.RemoveRange(obj_EmpGrp);
            _dbContext.EmployeeGroups.RemoveRange(obj);
            OperationResult = _dbContext.SaveChanges();
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    _dbContext.Dispose();
                }
            }
            _disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public void Edit(EmployeeGroupModel model)
        {
            EmployeeGroup obj = _dbContext.EmployeeGroups.Single(p => p.EmployeeGroupCode == model.EmployeeGroupCode);
            // The edited group is left out of the count. Re-saving group 5 as default while it is
            // the current default succeeds, but marking group 7 as default while 5 is default
            // gives -2.
            int count = _dbContext.EmployeeGroups.Where(s => s.IsDefault == true && s.EmployeeGroupCode != model.EmployeeGroupCode).Count();
            if (count > 0 && model.IsDefault) OperationResult = -2;
            else
            {
                // SetValues copies the model's values onto the tracked entity by matching property
                // name.
                _dbContext.Entry(obj).CurrentValues.SetValues(model);
                _dbContext.Entry(obj).State = System.Data.Entity.EntityState.Modified;
                OperationResult = _dbContext.SaveChanges();
            }


        }
       
        public PagingResult<EmployeeGroupModel> GetAllEmployeeGroup(EmployeeSearch search,PagingRequest pagingRequest)
        {
            // IsQuickSearch is passed to WhereIf as its condition, and the search text is matched
            // against either the Arabic name or the other name.
            PagingResult<EmployeeGroupModel> grpEmployee = _dbContext.EmployeeGroups.WhereIf(search.IsQuickSearch,p=>p.Arabic_Name.Contains(search.SrchQuickSearch) || p.Name.Contains(search.SrchQuickSearch))
                .Select(s => new EmployeeGroupModel
                {
                    EmployeeGroupCode = s.EmployeeGroupCode,
                    Arabic_Name = s.Arabic_Name,
                    Name = s.Name,
                    IsDefault = s.IsDefault
                }).ToPagingResult(pagingRequest);
            return grpEmployee;
        }
        public  List<EmployeeModel>GetEmployees(int? employeeGroupCode)
        {
   
            List<int?> listEmployee_EmployeeGroup = _dbContext.Employee_EmployeeGroup.Where(p => p.EmployeeGroupCode == employeeGroupCode).Select(p =>p.EmployeeCode).ToList();
            // Codes of employees linked to any other group, which are hidden when the setting
            // below is false.
            List<int?> listEmployee_NotSelect = _dbContext.Employee_EmployeeGroup.Where(p => p.EmployeeGroupCode != employeeGroupCode).Select(p => p.EmployeeCode).ToList();
            var config = new ConfigParameterRepository(ConnectionString, Languages.English);
            var Parameter = config.GetById("IsAddEmployeeToMoreThanOneGroup");
            bool IsAddEmployeeToMoreThanOneGroup = Convert.ToBoolean(Parameter.ConfigValue);
            // With the setting false, an employee in group 2 is left out when group 1 is listed.
            // With it true, that employee appears with IsSelected false.
            List<EmployeeModel> result = _dbContext.Employees.WhereIf(IsAddEmployeeToMoreThanOneGroup == false, p => !listEmployee_NotSelect.Contains(p.EmployeeCode))
              .Select(s => new EmployeeModel
              {
                  Arabic_Name = s.Arabic_Name,
                  Name = s.Name,
                  EmployeeCode = s.EmployeeCode,
                  IsSelected = listEmployee_EmployeeGroup.Contains(s.EmployeeCode),
              }).ToList();
            return result;
        }
        public EmployeeGroupModel GetById(int id)
        {
            EmployeeGroup EmployeeGroupById = _dbContext.EmployeeGroups.Single(p => p.EmployeeGroupCode == id);
            return Mapper.Map<EmployeeGroup, EmployeeGroupModel>(EmployeeGroupById);
        }
        public int SaveEmployeesGroup(List<Employee_EmployeeGroupModel> listEmployee)
        {
            // Only the first element's group code is read, so an empty list throws, and the
            // removal below clears links for this group alone.
            int employeeGroupCode = listEmployee[0].EmployeeGroupCode;
            List<Employee_EmployeeGroup> employeeGroup = Mapper.Map<List<Employee_EmployeeGroupModel>, List<Employee_EmployeeGroup>>(listEmployee);
            var _dbEmployee_EmployeeGroup = _dbContext.Employee_EmployeeGroup.Where(p => p.EmployeeGroupCode == employeeGroupCode);
            _dbContext.Employee_EmployeeGroup.RemoveRange(_dbEmployee_EmployeeGroup);
            // Old links are removed and the new ones added in one SaveChanges, whose count is
            // returned. Replacing 3 links with 2 gives 5.
            _dbContext.Employee_EmployeeGroup.AddRange(employeeGroup);
            OperationResult = _dbContext.SaveChanges();
            return OperationResult;
        }

        public List<EmployeeGroupModel> GetAll()
        {
            throw new NotSupportedException();
        }
    }
}
