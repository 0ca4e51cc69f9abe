/*
 * Builds the employee pick-list for a search, optionally limited to a payroll month. GetEmployees
 * first reads the active HR status codes with Dapper, then two config values that decide how
 * resigned staff are treated and on which day a period starts. It turns year and month into a
 * begin and end date, filters employees on search scope, status, resignation, location, type,
 * division and text, then puts any explicitly requested employees at the front.
 */
#region

using AutoMapper;
using BLL.Base;
using DAL.Personal;
using Models.Personal;
using DALTATOArchitectureBase.ExtensionMethods;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Dapper;
using System.Linq;
using System.Linq.Expressions;
using DAL.Common;

#endregion

namespace BLL.Personal
{
    public partial class EmployeeRepository : BaseRepository, IRepository<EmployeeModel, int>, IDisposable
    {
        /// <summary>
        /// Passing year or month as 0 leaves both period dates at today and drops the
        /// resignation-date filters.
        /// </summary>
        public List<EmployeeModel> GetEmployees(EmployeeSearch employeeSearch, string country, List<int> employeeCodes = null, string filter = "", int year = 0, int month = 0)
        {

            List<int> statusList;
            DateTime  beginDate = DateTime.Today;
            DateTime endDate = DateTime.Today;

            using (SqlConnection con = new SqlConnection(_dbContext.Database.Connection.ConnectionString))
            {
                string sqlCommand = "SELECT HRStatusCode from HRStatus where HRActive=1";
                // Holds the active status codes, used for every country except "EG".
                statusList = con.Query<int>(sqlCommand).ToList();

            }

            List<EmployeeModel> employees = new List<EmployeeModel>();

            // Single throws if either config key is missing or appears more than once.
            var displayResignation = dbContext.ConfigParameters.Single(p => p.ConfigKey == "AttendDisplayResignationEmployee");
            var DisplayResignationEmployee = Convert.ToBoolean(displayResignation.ConfigValue);

            var startPeriodTransaction = dbContext.ConfigParameters.Single(p => p.ConfigKey == "WFStartPeriodTransaction");
            var startPeriod = Convert.ToInt32(startPeriodTransaction.ConfigValue);
            // A period starting on a day other than 1 begins in the previous month. For example,
            // startPeriod 21, month 1, year Y gives monthTemp 12 and yearTemp Y-1.
            var monthTemp = (startPeriod == 1) ? month : ((month == 1) ? 12 : month-1);
            var yearTemp = (startPeriod == 1 || month != 1) ? year : ( year - 1 );
          
            if (year>0 && month>0)
            {
                
                // With startPeriod 21, month 1 and year Y, beginDate is 21 Dec Y-1.
                beginDate = new DateTime(yearTemp,monthTemp, startPeriod);
                // With startPeriod 1, endDate is the first of the next month. Otherwise it is the
                // day before startPeriod in the given month, such as 20 Jan Y in the example
                // above.
                endDate = (startPeriod == 1) ? new DateTime(year, month, startPeriod).AddMonths(1) : new DateTime(year, month, (startPeriod-1)); ;
            }

            // The requested codes are mapped like the results below but without LevelCode and
            // BankCode. No filters apply to them, and null gives an empty list.
            employees = (employeeCodes == null) ? new List<EmployeeModel>() : _dbContext.Employees.Where(p => employeeCodes.Contains(p.EmployeeCode)).Select(s => new EmployeeModel
            {
                EmployeeCode = s.EmployeeCode,
                Name = s.EmployeeCode + " - " + s.Name,
                Arabic_Name = s.EmployeeCode + " - " + s.Arabic_Name,
                PositionCode = s.PositionCode,
                SectionCode = s.SectionCode,
                DivisionCode = s.DivisionCode,
                HiringDate = s.HiringDate,
                HiringDateHijri = s.HiringDateHijri,
                PositionName = _dbContext.Positions.FirstOrDefault(x =>x.PositionCode == s.PositionCode).Name,
                UserId = s.SecurityUsers.Select(p => p.SecurityUserCode).FirstOrDefault(),
            }).ToList();

            // The status filter is skipped only when resigned staff are shown and both year and
            // month are set. Then anyone resigning on or after beginDate is kept. When resigned
            // staff are hidden, only those resigning after endDate stay. The location check
            // depends on _isLocationMandatory: either the single searched location (or any when
            // none is given) or the user's location list.
            var results = _dbContext.Employees
                .Where(p => employeeSearch.SectionCode.Contains(p.SectionCode) && employeeSearch.UserEmployees.Contains(p.EmployeeCode) || p.EmployeeCode == employeeSearch.EmpCode)
                .WhereIf(!(DisplayResignationEmployee && year != 0) || month == 0, p => (country == "EG") ? p.Active == 1 : statusList.Contains((int)p.HRStatusCode))
                .WhereIf(DisplayResignationEmployee && year > 0 && month > 0, p => p.ResignationDate == null || p.ResignationDate >= beginDate)
                .WhereIf(!DisplayResignationEmployee && year > 0 && month > 0, p => p.ResignationDate == null || p.ResignationDate > endDate)
                .Where(p => _isLocationMandatory ? (employeeSearch.LocationCode == null || p.LocationCode == (int)employeeSearch.LocationCode.Value) : employeeSearch.SrchUserLocations.Contains((byte)p.LocationCode))
                .WhereIf(employeeSearch.SrchGeneralTypeCode != null, p => p.GeneralTypeCode == employeeSearch.SrchGeneralTypeCode)
                .Where(p => string.IsNullOrEmpty(employeeSearch.SrchDivisionCode) || p.DivisionCode == employeeSearch.SrchDivisionCode)
                .Where(p => string.IsNullOrEmpty(filter) || ((p.EmployeeCode + " - " + p.Arabic_Name).ToLower().Contains(filter.ToLower())) || ((p.EmployeeCode +" - "+ p.Name ).Contains(filter.ToLower())))

                .Select(s => new EmployeeModel
                {
                    EmployeeCode = s.EmployeeCode,
                    Name = s.EmployeeCode + " - " + s.Name,
                    Arabic_Name = s.EmployeeCode + " - " + s.Arabic_Name,
                    PositionCode = s.PositionCode,
                    SectionCode = s.SectionCode,
                    DivisionCode = s.DivisionCode,
                    HiringDate = s.HiringDate,
                    HiringDateHijri = s.HiringDateHijri,
                    PositionName = _dbContext.Positions.FirstOrDefault(x => x.PositionCode == s.PositionCode).Name,
                    UserId = s.SecurityUsers.Select(p => p.SecurityUserCode).FirstOrDefault(),
                    LevelCode = s.LevelCode,
                    BankCode = s.BankCode
                })
                .ToList();

            // Each requested employee missing from results is inserted at index 0, so requested A
            // then B end up as B, A at the top.
            if (employeeCodes != null)
                employees.ForEach(p =>
                {
                    if (!results.Any(x => x.EmployeeCode == p.EmployeeCode))
                        results.Insert(0, p);
                });

            return results;
        }

        }
    }
