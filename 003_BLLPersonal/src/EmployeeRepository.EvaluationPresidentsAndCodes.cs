/*
 * Provides employee-code lookups on the shared _dbContext for evaluation and employee setup. It
 * covers which employees a manager evaluates by role, filtering codes by department, the next free
 * employee code, listing section staff, and listing department managers. Most queries run through
 * the context. The active HR status list is instead read with Dapper over a new SqlConnection that
 * reuses the context's connection string. Every method materializes its result with ToList before
 * returning.
 */
using Dapper;
using DAL.Personal;
using Models.Personal;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace BLL.Personal
{
    public partial class EmployeeRepository : BLL.Base.BaseRepository, BLL.Base.IRepository<EmployeeModel, int>, IDisposable
    {
        /// <summary>
        /// Picks the manager link by userTypeCode and returns codes from the caller-supplied query
        /// that match it. For example, SectionHead matches on the section's manager, while
        /// NetworkManager matches on the division's manager. Any other type code yields an empty
        /// list.
        /// </summary>
        private List<int> GetTargetEmployeeForEvaluationPresidents(int employeeCode, int userTypeCode, IQueryable<Employee> query)
        {
            if (userTypeCode == (byte)Enums.UserTypesEvaluationTypes.President_EG)
            {
                // Location codes are loaded first so the later Contains filter works on a fixed
                // list of values.
                var locCodes = _dbContext.Locations.Where(x => x.ManagerCode == employeeCode).Select(x => x.LocationCode).ToList();
                var empList = query.Where(p => locCodes.Contains((byte)p.LocationCode)).Select(s => s.EmployeeCode).ToList();
                return empList;
            }
            else if (userTypeCode == (byte)Enums.UserTypesEvaluationTypes.NetworkManager)/// المديرين بتوعى 
                return query.Where(p => p.Section.Department.Division.ManagerCode == employeeCode).Select(s => s.EmployeeCode).ToList();
            else if (userTypeCode == (byte)Enums.UserTypesEvaluationTypes.DepartmentHead)
                return query.Where(p => p.Section.Department.ManagerCode == employeeCode).Select(s => s.EmployeeCode).ToList();
            else if (userTypeCode == (byte)Enums.UserTypesEvaluationTypes.SectionHead)
                return query.Where(p => p.Section.ManagerCode == employeeCode).Select(s => s.EmployeeCode).ToList();
            else if (userTypeCode == (byte)Enums.UserTypesEvaluationTypes.SupervisorLevel)
                return query.Where(p => p.EmployeesExtend.ManagerCode == employeeCode).Select(s => s.EmployeeCode).ToList();
            else
                return new List<int>();
        }

        public List<int> GetEmployeeCodeList(string departmentCode, List<int> empList)
        {
            // Keeps only codes that are both in empList and in the department, so an empty empList
            // returns an empty list.
            var employees = _dbContext.Employees.Where(p => p.DepartmentCode == departmentCode && empList.Contains((int)p.EmployeeCode)).Select(p => p.EmployeeCode).ToList();
            return employees;
        }

        public int GetNextEmployeeCode()
        {
            // DefaultIfEmpty(0) lets Max work on an empty table, so the first code is 1; a highest
            // code of 250 gives 251.
            var employeeCode = _dbContext.Employees.Select(p => p.EmployeeCode).DefaultIfEmpty(0).Max();
            int nextCode = employeeCode + 1;
            return nextCode;
        }

        public List<EmployeeModel> GetEmployeesBySectionCode(string sectionCode)
        {
            // Names are prefixed with the code, so code 12 shows as "12 - " followed by the name.
            // UserId takes the first linked security user code.
            var employees = _dbContext.Employees.Where(p => p.SectionCode == sectionCode).Select(s => new EmployeeModel { EmployeeCode = s.EmployeeCode, Name = s.EmployeeCode + " - " + s.Name, Arabic_Name = s.EmployeeCode + " - " + s.Arabic_Name, PositionCode = s.PositionCode, UserId = s.SecurityUsers.Select(p => p.SecurityUserCode).FirstOrDefault() }).ToList();
            return employees;
        }

        public List<EmployeeModel> GetDepartmentMangerForEvaluation(List<int> availableEvaluationEmployeeIdz,
            int employeeCode, string country)
        {
            List<int> statusList;
            using (IDbConnection cn = new SqlConnection(_dbContext.Database.Connection.ConnectionString))
            {
                // These statuses count as active for countries other than "EG".
                statusList = cn.Query<int>("SELECT HRStatusCode from HRStatus where HRActive=1").ToList();
            }
            // Narrows the candidate codes to those recorded as a department manager.
            var lstEmployeeCode = _dbContext.Departments.Where(p => availableEvaluationEmployeeIdz.Contains((int)p.ManagerCode))
                .Select(p => p.ManagerCode).ToList();
            // For "EG", employees must have Active == 1; for other countries, their HRStatusCode
            // must be in the active list. The requesting employee is always excluded.
            var pre = _dbContext.Employees.Where(p => (country == "EG" ? p.Active == 1 : statusList.Contains((int)p.HRStatusCode)))
                .Where(p => lstEmployeeCode.Contains(p.EmployeeCode) && p.EmployeeCode != employeeCode).AsQueryable();

            var employees = pre.Select(s => new EmployeeModel
            {
                EmployeeCode = s.EmployeeCode,
                Name = s.EmployeeCode + " - " + s.Name,
                Arabic_Name = s.EmployeeCode + " - " + s.Arabic_Name,
                DepartmentCode = s.DepartmentCode,
            }).ToList();
            return employees;
        }
    }
}
