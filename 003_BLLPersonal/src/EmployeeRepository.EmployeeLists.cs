/*
 * Builds short employee lists for lookups by filtering the Employees set and projecting each row
 * into an EmployeeModel. Every search method except the authority-based one starts from the same
 * scope rule taken from the EmployeeSearch. The two status-aware methods first read HRStatus codes
 * with Dapper on a separate connection. That list is then captured by the LINQ query, so it is
 * sent to the database as an IN filter. The location rule in those methods depends on the
 * repository's _isLocationMandatory field.
 */
using BLL.Base;
using BLL.Common;
using Dapper;
using DAL.Common;
using DAL.Personal;
using Models.Common;
using Models.Personal;
using DALTATO.Utilities;
using DALTATOArchitectureBase.ExtensionMethods;
using DALTATOWeb.Helper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace BLL.Personal
{
    public partial class EmployeeRepository : BaseRepository, IRepository<EmployeeModel, int>, IDisposable
    {
        #region Methods

        /// <summary>
        /// Applies scope, status, location, division, text and general-type filters and returns at
        /// most 20 rows; no ordering is applied, so which 20 come back is left to the database.
        /// </summary>
        public List<EmployeeModel> GetEmployeesLst(EmployeeSearch employeeSearch, string country, string filter = "", bool isActive = true)
        {
            // Must be filled before the query below is built because the status predicates capture
            // it; the connection is closed as soon as the codes are loaded.
            List<int> statusList;
            using (IDbConnection connection = new SqlConnection(_dbContext.Database.Connection.ConnectionString))
            {
            
                if (isActive)
                {
                    statusList = connection.Query<int>("SELECT HRStatusCode from HRStatus where HRActive=1").ToList();
                }
                else
                {
                    statusList = connection.Query<int>("SELECT HRStatusCode from HRStatus where HRActive = 0").ToList();
                }
            }
            // Because && binds tighter than ||, an employee passes when it is both in the section
            // list and in the user's employee list, or when its code equals EmpCode even outside
            // those lists.
            var empList = _dbContext.Employees
                .Where(p => (employeeSearch.SectionCode.Contains(p.SectionCode) &&employeeSearch.UserEmployees.Contains(p.EmployeeCode)
                || p.EmployeeCode == employeeSearch.EmpCode ))
                .WhereIf(isActive,p => country=="EG"?(p.Active==1):(statusList.Contains(p.HRStatusCode.Value)))
                .WhereIf(!isActive, p => country == "EG" ? (p.Active !=1) : (statusList.Contains(p.HRStatusCode.Value))) // in no active 
                .Where(p => _isLocationMandatory ? (employeeSearch.LocationCode == null || p.LocationCode == employeeSearch.LocationCode.Value) : employeeSearch.SrchUserLocations.Contains(p.LocationCode))
                .Where(p=>(string.IsNullOrEmpty(employeeSearch.SrchDivisionCode) || p.DivisionCode== employeeSearch.SrchDivisionCode))
                .Where(p => (string.IsNullOrEmpty(filter) || (p.EmployeeCode + " - " + p.Arabic_Name).ToLower().Contains(filter.ToLower()) || (p.EmployeeCode + " - " + p.Name).Contains(filter.ToLower())))
                .WhereIf(employeeSearch.SrchGeneralTypeCode != null, p => p.GeneralTypeCode == employeeSearch.SrchGeneralTypeCode);
                
          
                
            // Name and Arabic_Name carry the code as a prefix, e.g. code 105 gives "105 - "
            // followed by the name; UserId takes the first linked security user code.
            List<EmployeeModel> retEmployees = empList.Select(s => new EmployeeModel
            {
                EmployeeCode = s.EmployeeCode,
                Name = s.EmployeeCode + " - " + s.Name,
                Arabic_Name = s.EmployeeCode + " - " + s.Arabic_Name,
                PositionCode = s.PositionCode,
                SectionCode = s.SectionCode,
                HiringDate=s.HiringDate,
                HiringDateHijri=s.HiringDateHijri,
                UserId= s.SecurityUsers.Select(p=>p.SecurityUserCode).FirstOrDefault()
            }).Take(20).ToList();
            return retEmployees;
        }
        /// <summary>
        /// Keeps the scope, location, division and general-type rules of GetEmployeesLst but always
        /// uses active statuses, matches the filter only against the code text, and returns at most
        /// 20 code-only models.
        /// </summary>
        public List<EmployeeModel> GetLstEmployeesCodeOnly(EmployeeSearch employeeSearch, string country,string filter = "")
        {
            List<int> statusList;
            using (IDbConnection connection = new SqlConnection(_dbContext.Database.Connection.ConnectionString))
            {
                statusList = connection.Query<int>("SELECT HRStatusCode from HRStatus where HRActive=1").ToList();
            }
            var empList = _dbContext.Employees
                .Where(p => (employeeSearch.SectionCode.Contains(p.SectionCode) && employeeSearch.UserEmployees.Contains(p.EmployeeCode)
                || p.EmployeeCode == employeeSearch.EmpCode))
                .Where(p => country == "EG" ? p.Active == 1 : statusList.Contains(p.HRStatusCode.Value))
                .Where(p => _isLocationMandatory ? (employeeSearch.LocationCode == null || p.LocationCode == employeeSearch.LocationCode.Value) : employeeSearch.SrchUserLocations.Contains(p.LocationCode))
                .Where(p => (string.IsNullOrEmpty(employeeSearch.SrchDivisionCode) || p.DivisionCode == employeeSearch.SrchDivisionCode))
                .Where(p => (string.IsNullOrEmpty(filter) || p.EmployeeCode.ToString().ToLower()
                             .Contains(filter.ToLower())))
                .WhereIf(employeeSearch.SrchGeneralTypeCode != null, p => p.GeneralTypeCode == employeeSearch.SrchGeneralTypeCode);



            List<EmployeeModel> retEmployees = empList.Select(s => new EmployeeModel
            {
                EmployeeCode = s.EmployeeCode
            }).Take(20).ToList();
            return retEmployees;
        }
        /// <summary>
        /// Works in three steps, each run with ToList so the next query can use it as an IN list:
        /// the user's export authority codes, then the security users holding any of them, then
        /// those users' employee codes.
        /// </summary>
        public List<EmployeeModel> GetEmpsFilterForAdminCommByAuthourtyPriv(EmployeeSearch employeeSearch, int userCode, string filter = "")
        {
            List<int> authorityCodeList = dbContext.AC_SecurityUserExportAuthority.Where(x => x.SecurityUserCode == userCode).Select(x => x.AuthorityCode).ToList();
            // The authority's location must equal LocationCode only when location is mandatory and
            // a LocationCode is given; otherwise all holders are kept.
            var userAuthorityModel = dbContext.SecurityUserAuthorities.Where(p => authorityCodeList.Contains(p.AuthorityCode))
                 .WhereIf(_isLocationMandatory && employeeSearch.LocationCode.HasValue, p => p.AC_Authority.LocationCode == employeeSearch.LocationCode)
                 .Select(p => p.SecurityUserCode).ToList();
            var empcodeList = dbContext.SecurityUsers.Where(p => userAuthorityModel.Contains(p.SecurityUserCode)).Select(p => p.EmployeeCode).ToList();
            // Applies the same code-and-name text filter as GetEmployeesLst but has no 20-row cap,
            // so every matching employee is returned.
            List<EmployeeModel> retEmployees = _dbContext.Employees.Where(p => empcodeList.Contains(p.EmployeeCode)).Where(p => (string.IsNullOrEmpty(filter) || (p.EmployeeCode + " - " + p.Arabic_Name).ToLower().Contains(filter.ToLower()) || (p.EmployeeCode + " - " + p.Name).Contains(filter.ToLower()))).Select(s => new EmployeeModel
            {
                EmployeeCode = s.EmployeeCode,
                Name = s.EmployeeCode + " - " + s.Name,
                Arabic_Name = s.EmployeeCode + " - " + s.Arabic_Name,
                UserId = s.SecurityUsers.Select(p => p.SecurityUserCode).FirstOrDefault()
            }).ToList();
            return retEmployees;
        }
        /// <summary>
        /// Applies only the scope rule, with no status, location or text filter and no row cap.
        /// </summary>
        public List<EmployeeModel> GetEmployeesBySection(EmployeeSearch employeeSearch)
        {
            var empList = _dbContext.Employees
                .Where(p => (employeeSearch.SectionCode.Contains(p.SectionCode) && employeeSearch.UserEmployees.Contains(p.EmployeeCode)
                || p.EmployeeCode == employeeSearch.EmpCode));

                

            // PositionName is read by a subquery on Positions for each employee's PositionCode, so
            // it is empty when no position matches.
            List<EmployeeModel> retEmployees = empList.Select(s => new EmployeeModel
            {
                EmployeeCode = s.EmployeeCode,
                Name = s.EmployeeCode + " - " + s.Name,
                Arabic_Name = s.EmployeeCode + " - " + s.Arabic_Name,
                PositionCode = s.PositionCode,
                SectionCode = s.SectionCode,
                HiringDate = s.HiringDate,
                HiringDateHijri = s.HiringDateHijri,
                PositionName = _dbContext.Positions.Where(x => x.PositionCode == s.PositionCode).Select(x => x.Name).FirstOrDefault(),
                UserId = s.SecurityUsers.Select(p => p.SecurityUserCode).FirstOrDefault()
            }).ToList();
            return retEmployees;
        }
        #endregion
    }
}
