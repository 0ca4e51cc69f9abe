/*
 * Loads one employee by code and projects it into an EmployeeModel, filling code fields straight
 * from the employee row and display names from lookup sets on the same context. LanguageId decides
 * both the row filter and which name column each lookup returns. The whole projection, lookups
 * included, stays an unexecuted query until the single-result call at the end.
 */
using System.Linq;
using DAL.Personal;
using System.Data.Entity;

using Models.Personal;

using SSTArchitectureBase;
using BLL.Base;

namespace BLL.Personal
{
    public partial class EmployeeRepository : BaseRepository, IRepository<EmployeeModel, int>
    {



        #region "Basic Functions"
        public EmployeeModel GetById(int id)
        {
            // When LanguageId is 1 only the code is matched; for any other value the employee must
            // also have a non-null Arabic_Name, so such a row yields no result.
            var records = (int)LanguageId == 1? _dbContext.Employees.Where(p => p.EmployeeCode == id): _dbContext.Employees.Where(p => p.EmployeeCode == id && p.Arabic_Name != null);
            // Each lookup uses FirstOrDefault, so a missing contract, location, level or similar
            // row leaves that name null instead of failing. When LanguageId is 1 the lookups
            // return Arabic_Name, otherwise Name. ManagerSectionName follows the section's
            // ManagerCode to that employee and joins code and name with a dash, e.g. code 42 and
            // name Sam give "42-Sam". ResidenceNumber and ManagerCode come from the extend row
            // whose EmployeeExtendCode equals the employee code, while StandardNet goes through
            // the EmployeesExtend navigation property.
            IQueryable<EmployeeModel> model = records.Select(s => new EmployeeModel
            {
                LocationCode =s.LocationCode,
                EmployeeCode = s.EmployeeCode,
                Name = s.Name,
                Arabic_Name = s.Arabic_Name,
                SectionCode = s.SectionCode,
                DepartmentCode = s.DepartmentCode,
                DivisionCode = s.DivisionCode,
                PositionCode = s.PositionCode,
                TotalSalary = s.TotalSalary,
                CurrencyCode =s.CurrencyCode,
                StandardNet = s.EmployeesExtend.StandardNet,
                HiringDate = s.HiringDate,
                HiringDateHijri = s.HiringDateHijri,
                ContractExpireDate = s.ContractExpireDate,
                ContractDate = s.ContractDate,
                ContractName =_dbContext.Contracts.Where(p => p.ContractCode == (int?)s.ContractCode).Select(p=>(int)LanguageId == 1? p.Arabic_Name:p.Name).FirstOrDefault(),

                LevelCode =s.LevelCode,
                ContractCode = s.ContractCode,
                CostCenter = s.CostCenter,
                ShortName = s.ShortName,
                ShortNameAr = s.ShortNameAr,
                ResidenceNumber =_dbContext.EmployeesExtends.Where(x=> x.EmployeeExtendCode == s.EmployeeCode).Select(e => e.ResidenceNumber).FirstOrDefault(),
                ManagerCode = _dbContext.EmployeesExtends.Where(x => x.EmployeeExtendCode == s.EmployeeCode).Select(e => e.ManagerCode).FirstOrDefault(),

                LocationName = _dbContext.Locations.Where(p => p.LocationCode == (int?)s.LocationCode).Select(p => (int)LanguageId == 1 ? p.Arabic_Name : p.Name).FirstOrDefault(),
                LevelName = _dbContext.Levels.Where(p => p.LevelCode == (int?)s.LevelCode).Select(p => (int)LanguageId == 1 ? p.Arabic_Name : p.Name).FirstOrDefault(),
                PositionName = _dbContext.Positions.Where(p => p.PositionCode == s.PositionCode).Select(p => (int)LanguageId == 1 ? p.Arabic_Name : p.Name).FirstOrDefault(),
                NationalityName = (int)LanguageId == 1 ? _dbContext.Nationalities.Where(p => p.NationalityCode == (int?)s.NationalityCode).Select(p => p.Arabic_Name).FirstOrDefault() : _dbContext.Nationalities.Where(p => p.NationalityCode == (int?)s.NationalityCode).Select(p => p.Name).FirstOrDefault(),
                DivisionName = _dbContext.Divisions.Where(p => p.DivisionCode == s.DivisionCode).Select(p => (int)LanguageId == 1 ? p.Arabic_Name : p.Name).FirstOrDefault() ,
                DepartmentName = _dbContext.Departments.Where(p => p.DepartmentCode == s.DepartmentCode).Select(p => (int)LanguageId == 1 ? p.Arabic_Name : p.Name).FirstOrDefault(),
                SectionName = _dbContext.Sections.Where(p => p.SectionCode == s.SectionCode).Select(p => (int)LanguageId == 1 ? p.Arabic_Name : p.Name).FirstOrDefault(),
                ManagerSectionName = _dbContext.Sections.Where(p => p.SectionCode == s.SectionCode).Select(p => p.ManagerCode).Select(managerCode => _dbContext.Employees.Where(employee => employee.EmployeeCode == managerCode).Select(employee => (int)LanguageId == 1 ? employee.EmployeeCode + "-" + employee.Arabic_Name : employee.EmployeeCode + "-" + employee.Name).FirstOrDefault()).FirstOrDefault()
            });
            // Runs the query: returns null when no row matches and throws if more than one
            // employee shares the code.
            return model.SingleOrDefault();
        }
   

        #endregion "Basic Functions"
    }
}
