/*
 * Looks up the manager codes attached to an employee, section, department, division or location,
 * and builds the lists of employees a given evaluator may evaluate. Each evaluation list method
 * first reads the active HR status codes over a separate Dapper connection that uses the context's
 * connection string. It then filters _dbContext.Employees by country and by the supplied
 * allowed-ID list. GetTargetEmployeeForEvaluation picks a branch by category type and hands that
 * filtered query to the private helpers. The helpers narrow it further by the user type from
 * GetUserType, using manager codes from the lookup methods. Results are EmployeeModel rows whose
 * Name and Arabic_Name are prefixed with the employee code, as in "1042 - name".
 */
using System;
using BLL.Base;
using AutoMapper;
using DAL.Personal;
using System.Linq;
using Models.Personal;
using Models.WorkFlow;
using System.Data;
using System.Data.SqlClient;
using Dapper;
using System.Collections.Generic;
using SSTWeb.Helper;
using Models.Base;
namespace BLL.Personal
{
    #region public

    public partial class EmployeeRepository : BaseRepository, IRepository<EmployeeModel, int>, IDisposable
    {
        #region Methods
        /// <summary>
        /// Projects only DepartmentCode from the first employee whose code matches, so the result
        /// is null when no employee has that code.
        /// </summary>
        public string GetDepartmentCodeEmpCode(int employeeCode)
        {

            var q = (from p in _dbContext.Employees.Where(p => p.EmployeeCode == employeeCode) select p.DepartmentCode).FirstOrDefault();
            return q;
        }
        /// <summary>
        /// Same shape as the department lookup, returning the section code or null when the
        /// employee is not found.
        /// </summary>
        public string GetSectionCodeEmpCode(int employeeCode)
        {

            var q = (from p in _dbContext.Employees.Where(p => p.EmployeeCode == employeeCode) select p.SectionCode).FirstOrDefault();
            return q;
        }
        /// <summary>
        /// Reads every employee, with no active or HR status filter, and fills only SectionCode,
        /// EmployeeCode and CostCenter in each model.
        /// </summary>
        public List<EmployeeModel> GetEmpDataLst()
        {
            var empLst = _dbContext.Employees.Select(a => new EmployeeModel { SectionCode = a.SectionCode, EmployeeCode = a.EmployeeCode, CostCenter = a.CostCenter }).ToList();

            return empLst;

        }
        /// <summary>
        /// Reads ManagerCode from the EmployeesExtends row keyed by the employee code. The helpers
        /// treat this as the evaluator's direct manager. Null means either no extend row exists or
        /// the row has no manager.
        /// </summary>
        public int? GetMangerCodeByEmployee(int employeeCode)
        {

            var q = (from p in _dbContext.EmployeesExtends.Where(p => p.EmployeeExtendCode == employeeCode) select p.ManagerCode).FirstOrDefault();
            return q;
        }
          /// <summary>
          /// Returns the ManagerCode of the first section with this code, or null when no section
          /// matches or none is set.
          /// </summary>
          public int? GetMangerCodeBySectionCode(string sectionCode)
        {

            var q = (from p in _dbContext.Sections.Where(p => p.SectionCode == sectionCode) select p.ManagerCode).FirstOrDefault();
            return q;
        }
           /// <summary>
           /// Department counterpart of the section lookup. The helpers use it to exclude the
           /// department manager, or to return it as a target.
           /// </summary>
           public int? GetMangerCodeByDepCode(string departmentCode)
        {

            var q = (from p in _dbContext.Departments.Where(p => p.DepartmentCode == departmentCode) select p.ManagerCode).FirstOrDefault();
            return q;
        }
           /// <summary>
           /// Division counterpart, used only by the subordinates helper after it has resolved the
           /// department's division.
           /// </summary>
           public int? GetMangerCodeByDivisionCode(string divisionCode)
        {

            var q = (from p in _dbContext.Divisions.Where(p => p.DivisionCode == divisionCode) select p.ManagerCode).FirstOrDefault();
            return q;
        }
             /// <summary>
             /// Location counterpart. The subordinates helper passes 0 here when the division has
             /// no mandatory location.
             /// </summary>
             public int? GetMangerCodeByLocationCode(byte locationCode)
        {

            var q = (from p in _dbContext.Locations.Where(p => p.LocationCode == locationCode) select p.ManagerCode).FirstOrDefault();
            return q;
        }

        /// <summary>
        /// Returns the allowed employees other than the evaluator, with no level or department
        /// restriction.
        /// </summary>
        public List<EmployeeModel> GetAllowedEvaluateForEvaluation(List<int> availableEvaluationEmployeeIdz, string country, int employeeCode)
        {
            List<int> statusList;
            using (IDbConnection _db = new SqlConnection(_dbContext.Database.Connection.ConnectionString))
            {
                // The active status list is read into memory before the EF query runs.
                // statusList.Contains then becomes an IN list over these codes in the generated
                // SQL.
                statusList = _db.Query<int>("SELECT HRStatusCode from HRStatus where HRActive=1").ToList();

            }
            // For country "EG", an employee is kept when Active == 1, whatever its HR status. For
            // any other country, its HRStatusCode must be one of the active codes. In both cases
            // the code must be in availableEvaluationEmployeeIdz and differ from employeeCode.
            var employeeLst = _dbContext.Employees
                .Where(p => country == "EG" ? p.Active == 1 : (statusList.Contains(p.HRStatusCode.Value)))
                    .Where(p => availableEvaluationEmployeeIdz.Contains(p.EmployeeCode) && p.EmployeeCode != employeeCode).AsQueryable();

            var result = employeeLst.Select(s => new EmployeeModel
            {
                EmployeeCode = s.EmployeeCode,
                Name = s.EmployeeCode + " - " + s.Name,
                Arabic_Name = s.EmployeeCode + " - " + s.Arabic_Name,
                DepartmentCode = s.DepartmentCode
            }).ToList();

            return result;
        }
        /// <summary>
        /// Unlike the overload below, this one keeps the evaluator if they appear in the allowed
        /// list. It compares levels with &gt;= and has no explicit guard for a null levelCode.
        /// </summary>
        public List<EmployeeModel> GetAllowedEvaluateByLevelCode(
            List<int> availableEvaluationEmployeeIdz
            , string country, byte? levelCode
        )
        {
            List<int> statusList;
            using (IDbConnection _db = new SqlConnection(_dbContext.Database.Connection.ConnectionString))
            {
                statusList = _db.Query<int>("SELECT HRStatusCode from HRStatus where HRActive=1").ToList();

            }
            // With levelCode 3, employees at level 3 and above are kept.
            var employeeLst = _dbContext.Employees
                                .Where(p => (country == "EG" ? p.Active == 1 : (statusList.Contains(p.HRStatusCode.Value))))
                                .Where(p => availableEvaluationEmployeeIdz.Contains(p.EmployeeCode))
                                .Where(p => (p.LevelCode >= levelCode));
            var result = employeeLst.Select(s => new EmployeeModel
            {
                EmployeeCode = s.EmployeeCode,
                Name = s.EmployeeCode + " - " + s.Name,
                Arabic_Name = s.EmployeeCode + " - " + s.Arabic_Name,
                DepartmentCode = s.DepartmentCode,
                LevelCode = s.LevelCode
            }).ToList();

            return result;
        }

        /// <summary>
        /// Every restriction after the allowed-ID list is optional. A null employeeCode keeps the
        /// evaluator, a null or empty departmentCode keeps all departments, and a null levelCode
        /// skips the level test.
        /// </summary>
        public List<EmployeeModel> GetAllowedEvaluateByLevelCode(
            List<int> availableEvaluationEmployeeIdz, string country,
            int? employeeCode,
            byte? levelCode,
            string departmentCode = "")
        {
            List<int> statusList;
            using (IDbConnection _db = new SqlConnection(_dbContext.Database.Connection.ConnectionString))
            {
                statusList = _db.Query<int>("SELECT HRStatusCode from HRStatus where HRActive=1").ToList();

            }
            // The level test here is strict: with levelCode 3, levels 4 and up are kept and level
            // 3 is dropped, whereas the other overload keeps it.
            var employeeLst = _dbContext.Employees
                                .Where(p => (country == "EG" ? p.Active == 1 : (statusList.Contains(p.HRStatusCode.Value))))
                                .Where(p => availableEvaluationEmployeeIdz.Contains(p.EmployeeCode))
                                .Where(p => employeeCode == null || p.EmployeeCode != employeeCode)
                                .Where(p => string.IsNullOrEmpty(departmentCode) || p.DepartmentCode == departmentCode)
                                .Where(p => levelCode == null || (p.LevelCode > levelCode));
            var result = employeeLst.Select(s => new EmployeeModel
            {
                EmployeeCode = s.EmployeeCode
                ,
                Name = s.EmployeeCode + " - " + s.Name
                ,
                Arabic_Name = s.EmployeeCode + " - " + s.Arabic_Name
                ,
                DepartmentCode = s.DepartmentCode,
                LevelCode = s.LevelCode
            }).ToList();

            return result;
        }

        /// <summary>
        /// Builds the base query of active, allowed employees other than the evaluator, then
        /// branches on categoryTypeCode. Unknown category types return an empty list.
        /// strEvaluationDepartmentCode and strEvaluationSectionCode are used only by the
        /// subordinates and same-department branches.
        /// </summary>
        public List<EmployeeModel> GetTargetEmployeeForEvaluation(
            List<int> availableEvaluationEmployeeIdz,
            int categoryTypeCode, int employeeCode, List<string> relatedSectionLst,
            string country, string strEvaluationDepartmentCode, string strEvaluationSectionCode
        )
        {
            List<int> statusList;
            using (IDbConnection _db = new SqlConnection(_dbContext.Database.Connection.ConnectionString))
            {
                statusList = _db.Query<int>("SELECT HRStatusCode from HRStatus where HRActive=1").ToList();

            }
            // Left as an unexecuted IQueryable, so each branch and helper adds its own filters and
            // the database does the filtering.
            var employeeLst = _dbContext.Employees
                                .Where(p => (country == "EG" ? p.Active == 1 : (statusList.Contains(p.HRStatusCode.Value))))
                                .Where(p => availableEvaluationEmployeeIdz.Contains(p.EmployeeCode) && p.EmployeeCode != employeeCode).AsQueryable();

            // Computed once for every category. The presidents branch and the related-department
            // branch do not use it.
            int userTypeCode = GetUserType(employeeCode, categoryTypeCode);

            if (categoryTypeCode == (int)ECategoryType.ByPresidents)
            {

                // For the presidents category, every user type the evaluator holds contributes its
                // own target codes. The per-type lists are concatenated, so a code may appear more
                // than once.
                List<int> emplst = new List<int>();
                var usrLst = GetUserTypeLst(employeeCode, categoryTypeCode);
                foreach (int id in usrLst)
                {
                    // Each call receives the same base query, so the presidents helper works only
                    // within active, allowed employees.
                    var emplstTemp = GetTargetEmployeeForEvaluationPresidents(employeeCode, id, employeeLst);

                    emplst.AddRange(emplstTemp);
                }
                // The final filter runs against the base query again, so duplicate codes in emplst
                // do not produce duplicate rows.
                var result = employeeLst.Where(p => emplst.Contains(p.EmployeeCode)).Select(s => new EmployeeModel
                {
                    EmployeeCode = s.EmployeeCode,
                    Name = s.EmployeeCode + " - " + s.Name,
                    Arabic_Name = s.EmployeeCode + " - " + s.Arabic_Name,
                    DepartmentCode = s.DepartmentCode
                }).ToList();

                return result;

            }
            else if (categoryTypeCode == (int)ECategoryType.BySubordinates)
            {
                // The subordinates category returns managers above the evaluation department,
                // chosen by the evaluator's user type.
                var result = GetTargetEmployeeForEvaluationSubordinates(employeeCode, userTypeCode, employeeLst, strEvaluationDepartmentCode, strEvaluationSectionCode);
                return result;
            }
            else if (categoryTypeCode == (int)ECategoryType.BySameDepartment)
            {
                var result = GetTargetEmployeeColleaguesOfSameDepartment(employeeCode, userTypeCode, employeeLst, strEvaluationDepartmentCode, strEvaluationSectionCode);

                return result;
            }
            else if (categoryTypeCode == (int)ECategoryType.ByRelatedDepartment)
            {
                // Keeps employees whose section is in relatedSectionLst. An empty list gives an
                // empty result.
                var result = employeeLst.Where(p => relatedSectionLst.Contains(p.SectionCode)).Select(s => new EmployeeModel
                {
                    EmployeeCode = s.EmployeeCode,
                    Name = s.EmployeeCode + " - " + s.Name,
                    Arabic_Name = s.EmployeeCode + " - " + s.Arabic_Name,
                    DepartmentCode = s.DepartmentCode
                }).ToList();
                return result;
            }
            else
                return new List<EmployeeModel>();
        }

        #region private

        /// <summary>
        /// Lists colleagues in the evaluation department and leaves out the managers the evaluator
        /// should not rate as a peer. The rows excluded depend on the user type. User types other
        /// than PresidentAdmin, ManagerAdmin and Director get an empty list.
        /// </summary>
        private List<EmployeeModel> GetTargetEmployeeColleaguesOfSameDepartment(
            int employeeCode,
            int userTypeCode, IQueryable<DAL.Personal.Employee> query,
            string strEvaluationDepartmentCode, string strEvaluationSectionCode
            )
        {
            // A PresidentAdmin sees everyone in the evaluation department except that department's
            // manager.
            if (userTypeCode == (int)EUserTypes.PresidentAdmin)
            {
                var mangercode = GetMangerCodeByDepCode(strEvaluationDepartmentCode);
                var result = query.Where(p => p.DepartmentCode == strEvaluationDepartmentCode
                           && p.EmployeeCode != mangercode).Select(s => new EmployeeModel
                           {
                               EmployeeCode = s.EmployeeCode,
                               Name = s.EmployeeCode + " - " + s.Name,
                               Arabic_Name = s.EmployeeCode + " - " + s.Arabic_Name,
                               DepartmentCode = s.DepartmentCode
                           }).ToList();
                return result;

            }
            else if (userTypeCode == (int)EUserTypes.ManagerAdmin)
            {
                // A ManagerAdmin also loses the evaluation section's manager. It also loses every
                // employee whose EmployeesExtend.ManagerCode equals the evaluator, so their own
                // direct reports are not listed as colleagues.
                var departMangercode = GetMangerCodeByDepCode(strEvaluationDepartmentCode);

                var sectionMangercode = GetMangerCodeBySectionCode(strEvaluationSectionCode);

                var result = query.Where(p => p.DepartmentCode == strEvaluationDepartmentCode && p.EmployeesExtend.ManagerCode != employeeCode
                           && p.EmployeeCode != departMangercode && p.EmployeeCode != sectionMangercode).Select(s => new EmployeeModel
                           {
                               EmployeeCode = s.EmployeeCode,
                               Name = s.EmployeeCode + " - " + s.Name,
                               Arabic_Name = s.EmployeeCode + " - " + s.Arabic_Name,
                               DepartmentCode = s.DepartmentCode
                           }).ToList();
                return result;
            }
            else if (userTypeCode == (int)EUserTypes.Director)
            {
                // A Director loses the department manager, the section manager and their own
                // direct manager, but keeps their direct reports.
                var departMangercode = GetMangerCodeByDepCode(strEvaluationDepartmentCode);
                var sectionMangercode = GetMangerCodeBySectionCode(strEvaluationSectionCode);
                var directManagerCode = GetMangerCodeByEmployee(employeeCode);
                var result = query.Where(p => p.DepartmentCode == strEvaluationDepartmentCode)
                    .Where(p => p.EmployeeCode != departMangercode && p.EmployeeCode != sectionMangercode && p.EmployeeCode != directManagerCode).Select(s => new EmployeeModel
                    {
                        EmployeeCode = s.EmployeeCode,
                        Name = s.EmployeeCode + " - " + s.Name,
                        Arabic_Name = s.EmployeeCode + " - " + s.Arabic_Name,
                        DepartmentCode = s.DepartmentCode
                    }).ToList();
                return result;

            }
            else
                return new List<EmployeeModel>();
        }

        /// <summary>
        /// Returns the managers above the evaluation department. The lower the user type, the more
        /// levels of that chain are included: VP gets only the location manager, GM adds the
        /// division manager, and PresidentAdmin adds the department manager. ManagerAdmin adds the
        /// section manager, and Director adds their own direct manager. Any other user type gets an
        /// empty list.
        /// </summary>
        private List<EmployeeModel> GetTargetEmployeeForEvaluationSubordinates(int employeeCode, int userTypeCode, IQueryable<DAL.Personal.Employee> query,
           string strEvaluationDepartmentCode, string strEvaluationSectionCode
        )
        {

            // The chain runs from the department to its DivisionCode, then to that division's
            // MandatoryLocation and the location's manager. If the department is not found,
            // divisionCode is null and the later lookups match nothing.
            var divisionCode = _dbContext.Departments.Where(p => p.DepartmentCode == strEvaluationDepartmentCode).Select(a => a.DivisionCode).FirstOrDefault();
            var location = _dbContext.Divisions.Where(p => p.DivisionCode == divisionCode).Select(a => a.MandatoryLocation).FirstOrDefault();
            // A missing MandatoryLocation becomes 0 through GetValueOrDefault, so location 0's
            // manager is looked up.
            var locationMangerCode = GetMangerCodeByLocationCode((byte)location.GetValueOrDefault());
            var divisionMangerCode = GetMangerCodeByDivisionCode(divisionCode);
            // All five manager codes are resolved before branching, even when the chosen branch
            // uses only some of them.
            var departMangerCode = GetMangerCodeByDepCode(strEvaluationDepartmentCode);

            var sectionMangerCode = GetMangerCodeBySectionCode(strEvaluationSectionCode);
            var directManagerCode = GetMangerCodeByEmployee(employeeCode);

            // Targets are matched inside the base query. A manager who is inactive, outside the
            // allowed IDs or the evaluator themself is therefore not returned.
            if (userTypeCode == (int)EUserTypes.VP)
            {
                var result = query.Where(p => p.EmployeeCode == locationMangerCode).Select(s => new EmployeeModel
                {
                    EmployeeCode = s.EmployeeCode,
                    Name = s.EmployeeCode + " - " + s.Name,
                    Arabic_Name = s.EmployeeCode + " - " + s.Arabic_Name,
                    DepartmentCode = s.DepartmentCode
                }).ToList();
                return result;

            }
            else if (userTypeCode == (int)EUserTypes.GM)
            {
                // When one person manages both the division and the location, they appear once,
                // because the query returns employee rows rather than codes.
                var result = query.Where(p => (p.EmployeeCode == divisionMangerCode || p.EmployeeCode == locationMangerCode)).Select(s => new EmployeeModel
                {
                    EmployeeCode = s.EmployeeCode,
                    Name = s.EmployeeCode + " - " + s.Name,
                    Arabic_Name = s.EmployeeCode + " - " + s.Arabic_Name,
                    DepartmentCode = s.DepartmentCode
                }).ToList();
                return result;

            }
            else if (userTypeCode == (int)EUserTypes.PresidentAdmin)
            {
                var result = query.Where
                          (p => (p.EmployeeCode == departMangerCode || p.EmployeeCode == divisionMangerCode || p.EmployeeCode == locationMangerCode)
                         ).Select(s => new EmployeeModel
                         {
                             EmployeeCode = s.EmployeeCode,
                             Name = s.EmployeeCode + " - " + s.Name,
                             Arabic_Name = s.EmployeeCode + " - " + s.Arabic_Name,
                             DepartmentCode = s.DepartmentCode
                         }).ToList();
                return result;

            }
            else if (userTypeCode == (int)EUserTypes.ManagerAdmin)
            {
                var result = query.Where
                          (p => (p.EmployeeCode == departMangerCode || p.EmployeeCode == sectionMangerCode || p.EmployeeCode == divisionMangerCode || p.EmployeeCode == locationMangerCode)
                         ).Select(s => new EmployeeModel
                         {
                             EmployeeCode = s.EmployeeCode,
                             Name = s.EmployeeCode + " - " + s.Name,
                             Arabic_Name = s.EmployeeCode + " - " + s.Arabic_Name,
                             DepartmentCode = s.DepartmentCode
                         }).ToList();
                return result;
            }
            else if (userTypeCode == (int)EUserTypes.Director)
            {
                var result = query.Where
                           (p => (p.EmployeeCode == departMangerCode || p.EmployeeCode == sectionMangerCode || p.EmployeeCode == directManagerCode || p.EmployeeCode == divisionMangerCode || p.EmployeeCode == locationMangerCode)
                           ).Select(s => new EmployeeModel
                           {
                               EmployeeCode = s.EmployeeCode,
                               Name = s.EmployeeCode + " - " + s.Name,
                               Arabic_Name = s.EmployeeCode + " - " + s.Arabic_Name,
                               DepartmentCode = s.DepartmentCode
                           }).ToList();
                return result;
            }
            else
                return new List<EmployeeModel>();
        }

        #endregion

        #endregion
    }
    #endregion
}
