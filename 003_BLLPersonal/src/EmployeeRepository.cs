/*
 * Reads employee lists and single-employee details for pickers and lookups, using a personal-data
 * context for employees and security users and a common-data context for configuration and
 * mobile-app data. The constructor reads one configuration flag, and every location-aware query
 * relies on it. Most list queries first load the active HR status codes over a separate Dapper
 * connection built from the same connection string. They then filter employees in one LINQ to
 * Entities query, choosing between the Active flag and that status list by country code. Most
 * lists return names prefixed with the employee code as "code - name"; the position-based lists
 * return plain names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using BLL.Base;
using DAL.Personal;
using Models.Base;
using Models.Personal;
using System.Data;
using System.Data.SqlClient;
using Dapper;
using System.Diagnostics.CodeAnalysis;
using DALTATOArchitectureBase.ExtensionMethods;
using DAL.Common;

namespace BLL.Personal
{
    public partial class EmployeeRepository : BaseRepository, IRepository<EmployeeModel, int>
    {
        private bool _disposed;
        /// <summary>
        /// Holds Employees and SecurityUsers; it is the only context released by Dispose.
        /// </summary>
        private readonly PersonalEntities _dbContext;     
        /// <summary>
        /// Holds ConfigParameters and EmployeeMobileAppDatas; the constructor and GetEmpMiniInfo
        /// read from it.
        /// </summary>
        private readonly CommonEntities dbContext;
        /// <summary>
        /// Set once in the constructor and read inside the location predicates, which change
        /// meaning depending on it.
        /// </summary>
        readonly bool _isLocationMandatory = false;

        public EmployeeRepository(string connectionString, Languages language)
            : base(connectionString, language)
        {
            _dbContext = new PersonalEntities(connectionString);
            dbContext = new CommonEntities(connectionString);

            // Single throws if no row, or more than one row, has this key (spelled exactly as
            // written), so construction fails without that configuration entry.
            var ConfigParameter = dbContext.ConfigParameters.Single(p => p.ConfigKey == "LocationManadatory");
            // The stored value must convert to a boolean, or construction throws here.
            _isLocationMandatory = Convert.ToBoolean(ConfigParameter.ConfigValue);

        }

        protected virtual void Dispose(bool disposing)
        {
            // Guards the disposal so a second call does nothing more.
            if (!_disposed)
            {
                if (disposing)
                {
                    _dbContext.Dispose();
                }
            }
            // Set even when disposing is false, so a later Dispose(true) will not release the
            // context.
            _disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            // Tells the runtime no finalizer work remains once managed resources are released.
            GC.SuppressFinalize(this);
        }

        public List<EmployeeModel> GetAll()
        {
            // Reads every employee with no filter; the concatenation runs inside the projection,
            // so employee 7 named Ali comes back with Name "7 - Ali".
            List<EmployeeModel> myList = _dbContext.Employees.Select(s => new EmployeeModel
            {
                EmployeeCode = s.EmployeeCode,
                Name = s.EmployeeCode + " - " + s.Name,
                Arabic_Name = s.EmployeeCode + " - " + s.Arabic_Name
            }).ToList();

            return myList;
        }

        public List<EmployeeModel> GetAllEmployeeByFilter(string filter = "")
        {
            // An empty or null filter makes the first condition true and returns every employee.
            // Otherwise the filter is searched inside the same "code - name" text that is
            // returned, so filter "12" matches employee 123 by its code prefix "123 - ".
            List<EmployeeModel> myList = _dbContext.Employees
                .Where(p => string.IsNullOrEmpty(filter) || (p.EmployeeCode + " - " + p.Arabic_Name).ToLower().Contains(filter.ToLower()) ||
                                   (p.EmployeeCode + " - " + p.Name).Contains(filter.ToLower()))
                .Select(s => new EmployeeModel
            {
                EmployeeCode = s.EmployeeCode,
                Name = s.EmployeeCode + " - " + s.Name,
                Arabic_Name = s.EmployeeCode + " - " + s.Arabic_Name
            }).ToList();

            return myList;
        }

        public List<EmployeeModel> GetAllFilter(List<int> userEmployee, string filter = "")
        {
            // Unlike GetAllEmployeeByFilter, there is no empty-filter shortcut: an empty string is
            // contained in every text, so it still matches all rows. The results are then narrowed
            // to the codes in userEmployee, so an empty list returns no employees.
            List<EmployeeModel> myList = _dbContext.Employees.Where(p => (p.EmployeeCode + " - " + p.Arabic_Name).ToLower().Contains(filter.ToLower()) ||
                                   (p.EmployeeCode + " - " + p.Name).Contains(filter.ToLower()))
                                   .Where(p => userEmployee.Contains((int)p.EmployeeCode) )
                .Select(s => new EmployeeModel
                {
                    EmployeeCode = s.EmployeeCode,
                    Name = s.EmployeeCode + " - " + s.Name,
                    Arabic_Name = s.EmployeeCode + " - " + s.Arabic_Name
                }).ToList();

            return myList;
        }

        public List<EmployeeModel> GetEmployeesByLocations(List<byte?> locationCodes, string country)
        {
            // The HR status codes are loaded into memory first so the later Contains on a local
            // list can be sent to the database as a value list inside the entity query.
            var statusList = new System.Collections.Generic.List<int>();

            using (IDbConnection db = new SqlConnection(_dbContext.Database.Connection.ConnectionString))
            {
                // Only statuses flagged HRActive=1 count as active; the list is loaded even when
                // country is "EG" and not used.
                statusList = db.Query<int>("SELECT HRStatusCode from HRStatus where HRActive=1").ToList();
            }

            // Keeps employees whose LocationCode is in locationCodes. For country "EG" an employee
            // counts as active when Active equals 1; for any other country, when its HRStatusCode
            // is among the loaded codes.
            List<EmployeeModel> myList = _dbContext.Employees.Where(p => locationCodes.Contains(p.LocationCode))
                                                             .Where(p => country == "EG" ? p.Active == 1 : statusList.Contains((int)p.HRStatusCode))
                                                             .Select(s => new EmployeeModel
                                                                {
                                                                    EmployeeCode = s.EmployeeCode,
                                                                    Name = s.EmployeeCode + " - " + s.Name,
                                                                    Arabic_Name = s.EmployeeCode + " - " + s.Arabic_Name
                                                                }).ToList();

            return myList;
        }

        public List<EmployeeModel> GetEmployeesByPositions(List<string> positions, string country)
        {
            // Same active-status preload as GetEmployeesByLocations.
            var statusList = new System.Collections.Generic.List<int>();

            using (IDbConnection db = new SqlConnection(_dbContext.Database.Connection.ConnectionString))
            {
                statusList = db.Query<int>("SELECT HRStatusCode from HRStatus where HRActive=1").ToList();
            }

            // Filters by position code and then by the same country-dependent activity rule. Name
            // and Arabic_Name are returned without the code prefix.
            List<EmployeeModel> myList = _dbContext.Employees.Where(p => positions.Contains(p.PositionCode))
                                                             .Where(p => country == "EG" ? p.Active == 1 : statusList.Contains((int)p.HRStatusCode))
                                                             .Select(s => new EmployeeModel
                                                    {
                                                        EmployeeCode = s.EmployeeCode,
                                                        Name = s.Name,
                                                        Arabic_Name = s.Arabic_Name
                                                    }).ToList();

            return myList;
        }


        public List<EmployeeModel> GetEmployeesByPositionsAndSections(List<string> positions, List<string> sectionCodes, string country)
        {
            // Same active-status preload; the list must be materialized before the entity query
            // uses it.
            var statusList = new System.Collections.Generic.List<int>();

            using (IDbConnection db = new SqlConnection(_dbContext.Database.Connection.ConnectionString))
            {
                statusList = db.Query<int>("SELECT HRStatusCode from HRStatus where HRActive=1").ToList();
            }

            // Every condition must hold: position in positions, section in sectionCodes, and
            // active by the country rule. An empty list in either parameter returns nothing.
            List<EmployeeModel> myList = _dbContext.Employees.Where(p => positions.Contains(p.PositionCode))
                                                             .Where(p => sectionCodes.Contains(p.SectionCode))
                                                             .Where(p => country == "EG" ? p.Active == 1 : statusList.Contains((int)p.HRStatusCode))
                                                             .Select(s => new EmployeeModel
                                                    {
                                                        EmployeeCode = s.EmployeeCode,
                                                        Name = s.Name,
                                                        Arabic_Name = s.Arabic_Name
                                                    }).ToList();

            return myList;
        }

        public List<EmployeeModel> GetEmployeesByPositionsAndLevel(List<string> sections, List<string> positions,
                                                                   List<byte> levels, string country)
        {
            // Same active-status preload as the other list queries.
            var statusList = new System.Collections.Generic.List<int>();

            using (IDbConnection db = new SqlConnection(_dbContext.Database.Connection.ConnectionString))
            {
                statusList = db.Query<int>("SELECT HRStatusCode from HRStatus where HRActive=1").ToList();
            }

            // Sections use a plain Where, so an empty sections list yields no rows. Positions and
            // levels go through WhereIf with their count > 0 as the condition. LevelCode is cast
            // to byte to compare with the levels list.
            List<EmployeeModel> myList = _dbContext.Employees.Where(p => sections.Contains(p.SectionCode))
                                                             .WhereIf(positions.Count > 0, p => positions.Contains(p.PositionCode))
                                                             .WhereIf(levels.Count > 0, p => levels.Contains((byte)p.LevelCode))
                                                             .Where(p => country == "EG" ? p.Active == 1 : statusList.Contains((int)p.HRStatusCode))
                                                             .Select(s => new EmployeeModel
                                                             {
                                                                 EmployeeCode = s.EmployeeCode,
                                                                 Name = s.Name,
                                                                 Arabic_Name = s.Arabic_Name
                                                             }).ToList();

            return myList;
        }

        public List<EmployeeModel> GetEmployeesByFilter(byte? locationCode, string country, string filter)
        {
            // Same active-status preload as the other list queries.
            var statusList = new System.Collections.Generic.List<int>();

            using (IDbConnection db = new SqlConnection(_dbContext.Database.Connection.ConnectionString))
            {
                statusList = db.Query<int>("SELECT HRStatusCode from HRStatus where HRActive=1").ToList();
            }

            // With _isLocationMandatory true, a null locationCode keeps every location and a value
            // keeps only that location. With it false, locationCode is ignored and any employee
            // with a non-null location passes. For example, locationCode 3 returns only location 3
            // in the first case, and every located employee in the second.
            List<EmployeeModel> myList = _dbContext.Employees
                                                    .Where(p => _isLocationMandatory ? (locationCode == null || p.LocationCode == locationCode) : p.LocationCode != null)
                                                    .Where(p => country == "EG" ? p.Active == 1 : statusList.Contains((int)p.HRStatusCode))
                                                    .Where(p => (p.EmployeeCode + " - " + p.Arabic_Name).ToLower().Contains(filter.ToLower()) ||
                                                                (p.EmployeeCode + " - " + p.Name).Contains(filter.ToLower()))
                                                   .Select(s => new EmployeeModel
                                                   {
                                                       EmployeeCode = s.EmployeeCode,
                                                       Name = s.EmployeeCode + " - " + s.Name,
                                                       Arabic_Name = s.EmployeeCode + " - " + s.Arabic_Name
                                                   }).ToList();

            return myList;
        }

        public List<EmployeeModel> GetEmployeesBySecEmpAndFilter(List<int> empUser, byte? locationCode, string country,
                                                                 string filter)
        {
            // Same active-status preload as the other list queries.
            var statusList = new System.Collections.Generic.List<int>();

            using (IDbConnection db = new SqlConnection(_dbContext.Database.Connection.ConnectionString))
            {
                statusList = db.Query<int>("SELECT HRStatusCode from HRStatus where HRActive=1").ToList();
            }

            // Combines GetEmployeesByFilter's location, activity and text rules with a final
            // restriction to the codes in empUser, so an empty empUser returns nothing.
            List<EmployeeModel> myList = _dbContext.Employees.Where(p => _isLocationMandatory ? (locationCode == null || p.LocationCode == locationCode) : p.LocationCode != null)
                                                              .Where(p => country == "EG" ? p.Active == 1 : statusList.Contains((int)p.HRStatusCode))
                                                              .Where(p => (p.EmployeeCode + " - " + p.Arabic_Name).ToLower().Contains(filter.ToLower()) ||
                                                                (p.EmployeeCode + " - " + p.Name).Contains(filter.ToLower()))
                                                              .Where(p => empUser.Contains((int)p.EmployeeCode))
                                                   .Select(s => new EmployeeModel
                                                   {
                                                       EmployeeCode = s.EmployeeCode,
                                                       Name = s.EmployeeCode + " - " + s.Name,
                                                       Arabic_Name = s.EmployeeCode + " - " + s.Arabic_Name
                                                   }).ToList();

            return myList;
        }

        public List<EmployeeModel> GetEmployeesBySecEmp(List<int> empUser, byte? locationCode, string country)
        {
            // Same active-status preload as the other list queries.
            var statusList = new System.Collections.Generic.List<int>();

            using (IDbConnection db = new SqlConnection(_dbContext.Database.Connection.ConnectionString))
            {
                statusList = db.Query<int>("SELECT HRStatusCode from HRStatus where HRActive=1").ToList();
            }

            // Same as GetEmployeesBySecEmpAndFilter without the text filter: location rule,
            // country activity rule, then membership in empUser.
            List<EmployeeModel> myList = _dbContext.Employees.Where(p => _isLocationMandatory ? (locationCode == null || p.LocationCode == locationCode) : p.LocationCode != null)
                                                            .Where(p => country == "EG" ? p.Active == 1 : statusList.Contains((int)p.HRStatusCode))
                                                            .Where(p => empUser.Contains((int)p.EmployeeCode))
                                                   .Select(s => new EmployeeModel
                                                                {
                                                                    EmployeeCode = s.EmployeeCode,
                                                                    Name = s.EmployeeCode + " - " + s.Name,
                                                                    Arabic_Name = s.EmployeeCode + " - " + s.Arabic_Name
                                                                }).ToList();

            return myList;
        }

        public List<EmployeeModel> GetEmployeesByLocation(byte? locationCode, string country)
        {
            // Same active-status preload as the other list queries.
            var statusList = new System.Collections.Generic.List<int>();

            using (IDbConnection db = new SqlConnection(_dbContext.Database.Connection.ConnectionString))
            {
                statusList = db.Query<int>("SELECT HRStatusCode from HRStatus where HRActive=1").ToList();
            }
            // Applies only the flag-dependent location rule and the country activity rule, so when
            // the flag is false every active employee with a location is returned whatever
            // locationCode is passed.
            List<EmployeeModel> myList = _dbContext.Employees.Where(p => _isLocationMandatory ? (locationCode == null || p.LocationCode == locationCode) : p.LocationCode != null)
                                                          .Where(p => country == "EG" ? p.Active == 1 : statusList.Contains((int)p.HRStatusCode))
                                                   .Select(s => new EmployeeModel
                                                    {
                                                        EmployeeCode = s.EmployeeCode,
                                                        Name = s.EmployeeCode + " - " + s.Name,
                                                        Arabic_Name = s.EmployeeCode + " - " + s.Arabic_Name
                                                    }).ToList();

            return myList;
        }

        public EmployeeModel GetEmployeeName(int employeeId)
        {
            // Returns null when no employee has this code. The result carries names only, with no
            // code prefix and EmployeeCode left unset; English_Name and Name hold the same value.
            var employee = _dbContext.Employees
                .Where(p => p.EmployeeCode == employeeId)
                .Select(s => new EmployeeModel
                {
                    English_Name = s.Name,
                    Name = s.Name,
                    Arabic_Name = s.Arabic_Name,

                }).FirstOrDefault();
            return employee;

        }

        public EmployeeModel GetEmployeeNameByUserCode(int userCode)
        {
            // Looks up the security user's own Name and Arabic_Name, not the linked employee's,
            // and maps them into an EmployeeModel; returns null when the user code is unknown.
            var user = _dbContext.SecurityUsers
                .Where(p => p.SecurityUserCode == userCode)
                .Select(s => new EmployeeModel
                {
                    English_Name = s.Name,
                    Name = s.Name,
                    Arabic_Name = s.Arabic_Name,

                }).FirstOrDefault();
            return user;
        }
        public EmployeeModel GetEmpMiniInfo(int empCode)
        {
            // Projects the employee's organisational and contact fields in one query. UserId takes
            // the first linked security user's code, or the type's default when there is none.
            var employee = _dbContext.Employees
                .Where(p => p.EmployeeCode == empCode)
                .Select(e => new EmployeeModel
                {
                    EmployeeCode = e.EmployeeCode,
                    DivisionCode = e.DivisionCode,
                    SectionCode = e.SectionCode,
                    English_Name = e.Name,
                    Arabic_Name = e.Arabic_Name,
                    EMail = e.EMail,
                    LevelCode = e.LevelCode,
                    UserId = e.SecurityUsers.Select(p => p.SecurityUserCode).FirstOrDefault(),
                    Mobile = e.Mobile
                }).FirstOrDefault();

            // Reads the mobile-app record from the common context by the same employee code, as a
            // second, separate query.
            EmployeeMobileAppData employeeAppData = dbContext.EmployeeMobileAppDatas
                                                       .Where(x => x.EmployeeCode == empCode).FirstOrDefault();
            // When an app record exists, Mobile is replaced by WhatsappNumberKey combined with
            // WhatsappNumber; otherwise the Mobile value from the employee row stays.
            if (employeeAppData != null)
                employee.Mobile = employeeAppData.WhatsappNumberKey + employeeAppData.WhatsappNumber;

            return employee;
        }

    }
}
