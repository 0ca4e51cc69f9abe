/*
 * Returns the employees a search may show, by building one Entity Framework query over Employees,
 * narrowing it step by step and then projecting the rows to EmployeeModel. The location step
 * depends on the class's _isLocationMandatory flag. Nothing reaches the database until the final
 * ToList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BLL.Base;
using DAL.Personal;
using System.Linq.Expressions;
using Models.Personal;
using System.Data.Entity;
using BLL.Common;
using DALTATOArchitectureBase.ExtensionMethods;

namespace BLL.Personal
{
    public partial class EmployeeRepository : BaseRepository, IRepository<EmployeeModel, int>, IDisposable
    {
        public List<EmployeeModel> GetAllEmployeesByPrivilage(EmployeeSearch employeeSearch, bool financialPriv, string filter = "", bool searchByDivisionList = false)
        {
            // The base set is employees in an allowed section who are also in the user's employee
            // list, plus the EmpCode employee whatever its section.
            var emps = _dbContext.Employees.Where(p => (employeeSearch.SectionCode.Contains(p.SectionCode) && employeeSearch.UserEmployees.Contains(p.EmployeeCode)) || p.EmployeeCode == employeeSearch.EmpCode);

            // search mandatory location
            emps = emps.Where(p => _isLocationMandatory
                ? employeeSearch.LocationCode == null || (employeeSearch.LocationCode != null && p.LocationCode == employeeSearch.LocationCode.Value)
                : employeeSearch.SrchUserLocations.Contains(p.LocationCode));

            // Only one division step applies: the single SrchDivisionCode here, or the
            // DivisionCode list below. A null or empty list adds no division filter.
            emps = emps.WhereIf(!searchByDivisionList, p => string.IsNullOrEmpty(employeeSearch.SrchDivisionCode) || p.DivisionCode == employeeSearch.SrchDivisionCode);
            emps = emps.WhereIf(searchByDivisionList && employeeSearch.DivisionCode != null && employeeSearch.DivisionCode.Count > 0, p => employeeSearch.DivisionCode.Contains(p.DivisionCode));
            emps = emps.Where(p => string.IsNullOrEmpty(employeeSearch.SrchDepartmentCode) || p.DepartmentCode == employeeSearch.SrchDepartmentCode);
            emps = emps.Where(p => string.IsNullOrEmpty(employeeSearch.SrchSectionCode) || p.SectionCode == employeeSearch.SrchSectionCode);
            // Matching is case-insensitive on "code - name" text, so "12 - a" matches code 12 with
            // a name starting "A", in either name.
            emps = emps.Where(p => string.IsNullOrEmpty(filter) || ((p.EmployeeCode + " - " + p.Arabic_Name).ToLower().Contains(filter.ToLower()) || (p.EmployeeCode + " - " + p.Name).ToLower().Contains(filter.ToLower())));
            emps = emps.WhereIf(employeeSearch.SrchGeneralTypeCode != null, p => p.GeneralTypeCode == employeeSearch.SrchGeneralTypeCode);

            // With financialPriv, rows must also be in UserEmployeesFullOption.
            emps = emps.WhereIf(financialPriv==true, p => employeeSearch.UserEmployeesFullOption.Contains(p.EmployeeCode));

            // Both name fields are prefixed with the code. PositionName comes from the first
            // matching position, and UserId from the first linked security user.
            var retEmps = emps.Select(s => new EmployeeModel
            {
                EmployeeCode = s.EmployeeCode,
                Name = s.EmployeeCode + " - " + s.Name,
                Arabic_Name = s.EmployeeCode + " - " + s.Arabic_Name,
                PositionCode = s.PositionCode,
                SectionCode = s.SectionCode,
                HiringDate = s.HiringDate,
                HiringDateHijri = s.HiringDateHijri,
                PositionName=_dbContext.Positions.FirstOrDefault(x=>x.PositionCode == s.PositionCode).Name,
                UserId = s.SecurityUsers.Select(p=>p.SecurityUserCode).FirstOrDefault()
            }).ToList();
            
            return retEmps;
        }
    }
}
