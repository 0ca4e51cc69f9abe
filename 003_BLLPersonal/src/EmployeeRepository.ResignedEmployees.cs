/*
 * Queries the employee table for two purposes: a filtered list of employees treated as resigned,
 * and one employee's contract expiry date as text. Both read through the shared _dbContext. The
 * list query also depends on the _isLocationMandatory flag and projects each row into an
 * EmployeeModel with code-prefixed names, the position name and the first linked security user
 * code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DAL.Personal;
using BLL.Common;
using DALTATO.Utilities;
using DALTATOWeb.Helper;
using System.Data.Entity;
using BLL.Base;
using Models.Personal;
using DAL.Common;
namespace BLL.Personal
{
    public partial class EmployeeRepository : BaseRepository, IRepository<EmployeeModel, int>
    {
        #region Public Functions

        #region List of Resigned Employees

        public List<EmployeeModel> GetResignedEmployees(EmployeeSearch employeeSearch, string country, string filter = "")
        {
            // Rows whose ResignationDate differs from this fixed value are included whatever their
            // status.
            var resignationDate = Convert.ToDateTime("2112-12-12 00:00:00.000");
            // An employee qualifies only if its section and code are in the search lists, and
            // either the country rule holds (for "EG", Active is not 1; otherwise HRStatusCode is
            // 2) or the resignation date check passes.
            return _dbContext.Employees.Where(p => employeeSearch.SectionCode.Contains(p.SectionCode)
                && employeeSearch.UserEmployees.Contains(p.EmployeeCode)
                && ((country == "EG" ? p.Active != 1 : p.HRStatusCode.Value == 2)
                || p.ResignationDate != resignationDate))
                .Where(p => _isLocationMandatory ? employeeSearch.LocationCode == null || p.LocationCode == employeeSearch.LocationCode : p.LocationCode != null)
                .Where(p => string.IsNullOrEmpty(employeeSearch.SrchDivisionCode) || p.DivisionCode == employeeSearch.SrchDivisionCode)
                .Where(p => string.IsNullOrEmpty(filter) || (p.EmployeeCode + " - " + p.Arabic_Name).ToLower().Contains(filter.ToLower()) || (p.EmployeeCode + " - " + p.Name).Contains(filter.ToLower()))
                .Select(s => new EmployeeModel
                {
                    EmployeeCode = s.EmployeeCode,
                    Name = s.EmployeeCode + " - " + s.Name,
                    Arabic_Name = s.EmployeeCode + " - " + s.Arabic_Name,
                    PositionCode = s.PositionCode,
                    SectionCode = s.SectionCode,
                    HiringDate = s.HiringDate,
                    HiringDateHijri = s.HiringDateHijri,
                    PositionName = _dbContext.Positions.FirstOrDefault(x => x.PositionCode == s.PositionCode).Name,
                    UserId = s.SecurityUsers.Select(p => p.SecurityUserCode).FirstOrDefault()
                }).ToList();
        }
        #endregion

        #region
        public string GetEmployeesContractExpireDate(int employeeCode)
        {
            // FirstOrDefault yields null when no employee has this code, so a missing employee and
            // a missing date both return null.
            var date = _dbContext.Employees.Where(x => x.EmployeeCode == employeeCode).Select(x => x.ContractExpireDate).FirstOrDefault();

            if (!date.HasValue)
            {
                return null;
            }
            // The slash is a custom format character, so the current culture's date separator may
            // replace it.
            return date.Value.ToString("yyyy/MM/dd");
        }
        #endregion

        #endregion
    }
}
