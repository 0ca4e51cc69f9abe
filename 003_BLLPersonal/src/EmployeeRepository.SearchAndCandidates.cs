/*
 * Builds employee lists for search boxes and pickers, and answers single-employee lookups for
 * organisational unit codes, locations, cost centre names and insurance details. The four list
 * methods share one pattern. They first load the active HR status codes with a Dapper query, then
 * chain Entity Framework filters over Employees: visibility lists from EmployeeSearch, an activity
 * rule, and a location rule driven by _isLocationMandatory. They end by projecting to
 * EmployeeModel with names prefixed by the employee code. Location, cost centre and section
 * lookups read the context directly, and the insurance lookups read a profile row and pick Arabic
 * or English names by LanguageId.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.Entity;
using System.Linq;
using System.Text;
using System.Web;
using DAL.Personal;
using DALTATOArchitectureBase.ExtensionMethods;
using DALTATO.Utilities;
using Models.Personal;
using DAL.Common;
using BLL.Base;
using Models.Common;
using DALTATOWeb.Helper;
using Dapper;

namespace BLL.Personal
{
    public partial class EmployeeRepository : BaseRepository, IRepository<Models.Personal.EmployeeModel, int>
    {
        /// <summary>
        /// Returns employees visible to the caller, optionally limited to a payroll period given by
        /// year and month. The period's start day comes from WFStartPeriodTransaction, and
        /// AttendDisplayResignationEmployee decides whether employees who resigned during the
        /// period stay in the list. Passing year or month as zero skips all period and resignation
        /// filtering. With a zero, the activity filter's condition is also true, so only active
        /// employees are kept.
        /// </summary>
        public List<EmployeeModel> GetEmployeesBySearch(EmployeeSearch employeeSearch, string country, string filter = "", int year = 0, int month = 0)
        {
            // using active status
            List<int> statusList;
            // Active status codes are read into memory through a separate connection that uses the
            // context's connection string. The in-memory list can then appear inside the EF
            // predicate as a Contains, which is sent to SQL as an IN list.
            using (IDbConnection db = new SqlConnection(_dbContext.Database.Connection.ConnectionString))
            {
                statusList = db.Query<int>(@"SELECT HRStatusCode from HRStatus where HRActive=1").ToList();
            }
            DateTime beginDate = DateTime.Today;
            DateTime endDate = DateTime.Today;
            // Single throws if the configuration key is missing or appears more than once.
            // Convert.ToBoolean throws unless the stored text parses as a boolean.
            var resigCfgParam = dbContext.ConfigParameters.Single(p => p.ConfigKey == "AttendDisplayResignationEmployee");
            bool AttendDisplayResignationEmployee = Convert.ToBoolean(resigCfgParam.ConfigValue);
            var period = dbContext.ConfigParameters.Single(p => p.ConfigKey == "WFStartPeriodTransaction");
            // Convert.ToInt32 throws if the stored value is not a number. The value is used below
            // as a day of the month, so it must be a valid day.
            int startPeriodTransaction = Convert.ToInt32(period.ConfigValue);
            // When the period starts on day 1 it lies inside the requested month. Otherwise it
            // starts in the previous month, with January wrapping to December of the previous
            // year. For example, start day 21, month 1 and year Y give monthPeriod 12 and
            // yearPeriod Y-1.
            int monthPeriod = (startPeriodTransaction == 1) ? month : month == 1 ? 12 : month - 1;
            int yearPeriod = (startPeriodTransaction == 1 || month != 1) ? year : year - 1;

            // Both dates stay at today when no period is given. They are only read by the
            // resignation filters, which are guarded by the same year and month check.
            if (year > 0 && month > 0)
            {
                beginDate = new DateTime(yearPeriod, monthPeriod, startPeriodTransaction);
                // Continuing the example with start day 21, month 1 and year Y: beginDate is 21
                // December of Y-1 and endDate is 20 January of Y. With start day 1 and month 3,
                // the period runs from 1 March to 1 April.
                endDate = startPeriodTransaction == 1 ? new DateTime(year, month, startPeriodTransaction).AddMonths(1) : new DateTime(year, month, startPeriodTransaction - 1); ;
            }

            // Because && binds tighter than ||, an employee whose code equals EmpCode passes the
            // first filter even outside the section and user lists. The filters after it still
            // apply. With the resignation setting on, employees who resigned on or after beginDate
            // are kept whatever their status. With it off, active employees who resigned after
            // endDate are kept. The location rule works like this: when location is mandatory, a
            // null search location means no restriction, otherwise the location must match; when
            // it is not mandatory, only employees that have some location are returned. The text
            // filter matches against "code - name" in either language.
            var employees = _dbContext.Employees.Where(p => employeeSearch.SectionCode.Contains(p.SectionCode)
                                                && employeeSearch.UserEmployees.Contains(p.EmployeeCode) || p.EmployeeCode == employeeSearch.EmpCode)

            .WhereIf(employeeSearch.UserEmployeesFullOption != null, p => employeeSearch.UserEmployeesFullOption.Contains(p.EmployeeCode))
             .WhereIf(!(AttendDisplayResignationEmployee && year != 0 && month != 0), p => country == "EG" ? p.Active == 1 : statusList.Contains(p.HRStatusCode.Value))
             .WhereIf(AttendDisplayResignationEmployee && year > 0 && month > 0, p => p.ResignationDate == null || p.ResignationDate >= beginDate)
             .WhereIf(!AttendDisplayResignationEmployee && year > 0 && month > 0, p => p.ResignationDate == null || p.ResignationDate > endDate)
              .Where(p => _isLocationMandatory ? employeeSearch.LocationCode == null || p.LocationCode == employeeSearch.LocationCode : p.LocationCode != null)
            .Where(p => string.IsNullOrEmpty(filter) || (p.EmployeeCode + " - " + p.Arabic_Name).ToLower().Contains(filter.ToLower())
             || (p.EmployeeCode + " - " + p.Name).Contains(filter.ToLower()))
              .Select(s => new EmployeeModel
              {
                  EmployeeCode = s.EmployeeCode,
                  Name = s.EmployeeCode + " - " + s.Name,
                  Arabic_Name = s.EmployeeCode + " - " + s.Arabic_Name,
                  PositionCode = s.PositionCode,
                  LevelCode = s.LevelCode,
                  BankCode = s.BankCode,
                  UserId = s.SecurityUsers.Select(p => p.SecurityUserCode).FirstOrDefault()
              }).ToList();


            // UserId is the first security user code linked to the employee, or null when the
            // employee has none.
            return employees;
        }

        /// <summary>
        /// Like GetEmployeesBySearch but without any period logic, so the activity rule always
        /// applies. For country "EG" the activity rule checks the Active flag; for any other
        /// country it checks HRStatusCode against the active status list. The full-option list is
        /// applied only when financialPriv is true. Division and department filters are applied
        /// only for non-empty search codes.
        /// </summary>
        public List<EmployeeModel> GetEmployeesByFilter(EmployeeSearch employeeSearch, string country, bool financialPriv, string filter = "")
        {
            List<int> statusList;
            using (IDbConnection db = new SqlConnection(_dbContext.Database.Connection.ConnectionString))
            {
                statusList = db.Query<int>(@"SELECT HRStatusCode from HRStatus where HRActive=1").ToList();
            }
            // An employee whose code equals EmpCode passes this first filter even if absent from
            // UserEmployees. The later filters still narrow the list.
            var employees = _dbContext.Employees.Where(p => employeeSearch.UserEmployees.Contains(p.EmployeeCode) || p.EmployeeCode == employeeSearch.EmpCode)
                                        .WhereIf(financialPriv, p => employeeSearch.UserEmployeesFullOption.Contains(p.EmployeeCode))
                .WhereIf(!string.IsNullOrEmpty(employeeSearch.SrchDivisionCode), p => employeeSearch.SrchDivisionCode == p.DivisionCode)
                                        .WhereIf(!string.IsNullOrEmpty(employeeSearch.SrchDepartmentCode), p => employeeSearch.SrchDepartmentCode == p.DepartmentCode)
                                        .Where(p => country == "EG" ? p.Active == 1 : statusList.Contains(p.HRStatusCode.Value))
                                        .Where(p => _isLocationMandatory ? employeeSearch.LocationCode == null || p.LocationCode == employeeSearch.LocationCode : p.LocationCode != null)
                                        .Where(p => string.IsNullOrEmpty(filter) ||
                                        (p.EmployeeCode + " - " + p.Arabic_Name).ToLower().Contains(filter.ToLower())
                                        || (p.EmployeeCode + " - " + p.Name).Contains(filter.ToLower()))
                                        .Select(s => new EmployeeModel
                                        {
                                            EmployeeCode = s.EmployeeCode,
                                            Name = s.EmployeeCode + " - " + s.Name,
                                            Arabic_Name = s.EmployeeCode + " - " + s.Arabic_Name,
                                            PositionCode = s.PositionCode,
                                            UserId = s.SecurityUsers.Select(p => p.SecurityUserCode).FirstOrDefault()
                                        }).ToList();
            // The projection sets no LevelCode or BankCode, unlike GetEmployeesBySearch, so
            // callers must not rely on those here.
            return employees;
        }

        /// <summary>
        /// Finds replacement candidates in any of the given organisational units. A row matches if
        /// it matches at least one unit. Each single-code branch is skipped when its search code is
        /// null, while the Org4 to Org9 and UserEmployees lists are checked by membership.
        /// </summary>
        public List<EmployeeModel> GetEmployeesReplacement(EmployeeSearch employeeSearch, string country, bool isSearchByLocation)
        {
            List<int> statusList;
            using (IDbConnection db = new SqlConnection(_dbContext.Database.Connection.ConnectionString))
            {
                // Same active status list as the other search methods, used for non-"EG"
                // countries.
                statusList = db.Query<int>(@"SELECT HRStatusCode from HRStatus where HRActive=1").ToList();
            }
            // When isSearchByLocation is true, only employees at exactly
            // employeeSearch.LocationCode are kept, and the mandatory-location rule is not
            // applied. When it is false, the usual mandatory-location rule applies instead.
            var existsEmps = _dbContext.Employees
                                        .Where(p => employeeSearch.SrchSectionCode != null && employeeSearch.SrchSectionCode == p.SectionCode
                                                || employeeSearch.SrchDepartmentCode != null && employeeSearch.SrchDepartmentCode == p.DepartmentCode
                                                || employeeSearch.SrchDivisionCode != null && employeeSearch.SrchDivisionCode == p.DivisionCode
                                                || employeeSearch.Org4.Contains(p.Org4Code)
                                                || employeeSearch.Org5.Contains(p.Org5Code)
                                                || employeeSearch.Org6.Contains(p.Org6Code)
                                                || employeeSearch.Org7.Contains(p.Org7Code)
                                                || employeeSearch.Org8.Contains(p.Org8Code)
                                                || employeeSearch.Org9.Contains(p.Org9Code)
                                                || employeeSearch.UserEmployees.Contains(p.EmployeeCode))
                                        .Where(p => country == "EG" ? p.Active == 1 : statusList.Contains(p.HRStatusCode.Value))
                                        .WhereIf(!isSearchByLocation, p => _isLocationMandatory ? employeeSearch.LocationCode == null || p.LocationCode == employeeSearch.LocationCode : p.LocationCode != null)
                                        .WhereIf(isSearchByLocation, p => p.LocationCode == employeeSearch.LocationCode)
                                        .Select(s => new EmployeeModel
                                        {
                                            EmployeeCode = s.EmployeeCode,
                                            Name = s.EmployeeCode + " - " + s.Name,
                                            Arabic_Name = s.EmployeeCode + " - " + s.Arabic_Name,
                                            PositionCode = s.PositionCode,
                                            UserId = s.SecurityUsers.Select(p => p.SecurityUserCode).FirstOrDefault()
                                        }).ToList();
            // Results are not ordered, so the order follows whatever the database returns.
            return existsEmps;
        }

        /// <summary>
        /// Finds guarantor candidates, excluding the requesting employee. EmpCode must have a
        /// value, because reading .Value on a null EmpCode throws before the query runs.
        /// </summary>
        public List<EmployeeModel> GetEmployeesGuarantor(EmployeeSearch employeeSearch, string country, bool isByLocation)
        {
            List<int> statusList;
            using (IDbConnection db = new SqlConnection(_dbContext.Database.Connection.ConnectionString))
            {
                statusList = db.Query<int>(@"SELECT HRStatusCode from HRStatus where HRActive=1").ToList();
            }
            // Without location search, candidates must belong to one of the listed sections,
            // departments or divisions. With location search the unit lists are ignored, and the
            // employee's location must be in SrchUserLocations.
            var existsEmps = _dbContext.Employees
                                        .WhereIf(!isByLocation, p => employeeSearch.SectionCode.Contains(p.SectionCode)
                                                || employeeSearch.DepartmentCode.Contains(p.DepartmentCode)
                                                || employeeSearch.DivisionCode.Contains(p.DivisionCode))
                                        .Where(p => country == "EG" ? p.Active == 1 : statusList.Contains(p.HRStatusCode.Value))
                                        .Where(p => p.EmployeeCode != employeeSearch.EmpCode.Value)
                                        .WhereIf(!isByLocation, p => _isLocationMandatory ? employeeSearch.LocationCode == null || p.LocationCode == employeeSearch.LocationCode : p.LocationCode != null)
                                        .WhereIf(isByLocation, p => employeeSearch.SrchUserLocations.Contains(p.LocationCode.Value))
                                        .Select(s => new EmployeeModel
                                        {
                                            EmployeeCode = s.EmployeeCode,
                                            Name = s.EmployeeCode + " - " + s.Name,
                                            Arabic_Name = s.EmployeeCode + " - " + s.Arabic_Name,
                                            PositionCode = s.PositionCode,
                                            UserId = s.SecurityUsers.Select(p => p.SecurityUserCode).FirstOrDefault()
                                        }).ToList();
            // As in the other search methods, Name and Arabic_Name carry the "code - " prefix, so
            // callers that need the bare name must strip it.
            return existsEmps;
        }

        /// <summary>
        /// Returns the code of the employee's organisational unit chosen by the replacement type.
        /// Despite its name, sectionCode holds whichever unit code was selected.
        /// </summary>
        public string GetEmpInfoByVacReplacement(int? empCode, byte vacEmployeeReplacementType)
        {
            string sectionCode = string.Empty;
            // An unrecognised type falls through every case and returns an empty string. When the
            // employee is missing, the string-code cases return null. The numeric cases go through
            // Convert.ToString of a null object and return an empty string.
            switch (vacEmployeeReplacementType)
            {
                case (byte)Enums.HRRequestDetails.EmployeeDivision:
                    var employeeDivision = _dbContext.Employees.FirstOrDefault(p => p.EmployeeCode == empCode);
                    sectionCode = employeeDivision?.DivisionCode;
                    break;
                case (byte)Enums.HRRequestDetails.EmployeeDepartment:
                    var employeeDept = _dbContext.Employees.FirstOrDefault(p => p.EmployeeCode == empCode);
                    sectionCode = employeeDept?.DepartmentCode;
                    break;
                case (byte)Enums.HRRequestDetails.EmployeeSection:
                    var employeeSection = _dbContext.Employees.FirstOrDefault(p => p.EmployeeCode == empCode);
                    sectionCode = employeeSection?.SectionCode;
                    break;
                // Location and Org4 to Org9 codes are numeric, so they are converted to text to
                // match the string return type.
                case (byte)Enums.HRRequestDetails.EmployeeLocationVacReplacement:
                    var employeeLoc = _dbContext.Employees.FirstOrDefault(p => p.EmployeeCode == empCode);
                    sectionCode = Convert.ToString(employeeLoc?.LocationCode);
                    break;
                case (byte)Enums.HRRequestDetails.EmployeeOrg4VacReplacement:
                    var employeeOrg4 = _dbContext.Employees.FirstOrDefault(p => p.EmployeeCode == empCode);
                    sectionCode = Convert.ToString(employeeOrg4?.Org4Code);
                    break;
                case (byte)Enums.HRRequestDetails.EmployeeOrg5VacReplacement:
                    var employeeOrg5 = _dbContext.Employees.FirstOrDefault(p => p.EmployeeCode == empCode);
                    sectionCode = Convert.ToString(employeeOrg5?.Org5Code);
                    break;
                case (byte)Enums.HRRequestDetails.EmployeeOrg6VacReplacement:
                    var employeeOrg6 = _dbContext.Employees.FirstOrDefault(p => p.EmployeeCode == empCode);
                    sectionCode = Convert.ToString(employeeOrg6?.Org6Code);
                    break;
                case (byte)Enums.HRRequestDetails.EmployeeOrg7VacReplacement:
                    var employeeOrg7 = _dbContext.Employees.FirstOrDefault(p => p.EmployeeCode == empCode);
                    sectionCode = Convert.ToString(employeeOrg7?.Org7Code);
                    break;
                case (byte)Enums.HRRequestDetails.EmployeeOrg8VacReplacement:
                    var employeeOrg8 = _dbContext.Employees.FirstOrDefault(p => p.EmployeeCode == empCode);
                    sectionCode = Convert.ToString(employeeOrg8?.Org8Code);
                    break;
                case (byte)Enums.HRRequestDetails.EmployeeOrg9VacReplacement:
                    var employeeOrg9 = _dbContext.Employees.FirstOrDefault(p => p.EmployeeCode == empCode);
                    sectionCode = Convert.ToString(employeeOrg9?.Org9Code);
                    break;
            }
            // Callers comparing the result must treat both null and empty string as "no unit
            // found".
            return sectionCode;
        }

        /// <summary>
        /// Guarantor counterpart of GetEmpInfoByVacReplacement, limited to division, department and
        /// section. Any other type returns an empty string, and a missing employee returns null.
        /// </summary>
        public string GetEmpInfoByWFGuarantor(int? empCode, byte EmpGuarantorType)
        {
            string sectionCode = string.Empty;
            switch (EmpGuarantorType)
            {
                case (byte)Enums.HRRequestDetails.EmployeeDivisionGuarantor:
                    var employeeDivision = _dbContext.Employees.FirstOrDefault(p => p.EmployeeCode == empCode);
                    sectionCode = employeeDivision?.DivisionCode;
                    break;
                case (byte)Enums.HRRequestDetails.EmployeeDepartmentGuarantor:
                    var employeeDept = _dbContext.Employees.FirstOrDefault(p => p.EmployeeCode == empCode);
                    sectionCode = employeeDept?.DepartmentCode;
                    break;
                case (byte)Enums.HRRequestDetails.EmployeeSectionGuarantor:
                    var employeeSection = _dbContext.Employees.FirstOrDefault(p => p.EmployeeCode == empCode);
                    sectionCode = employeeSection?.SectionCode;
                    break;
            }
            return sectionCode;
        }

        /// <summary>
        /// Returns the locations that bound searches for an employee. When location is mandatory,
        /// the result is just the passed empLocation, and empCode is not used. Otherwise it is the
        /// locations assigned to the employee's active security user.
        /// </summary>
        public List<byte> GetEmpLocations(int empCode, byte empLocation)
        {
            var empLocations = new List<byte>();
            if (_isLocationMandatory)
            {
                empLocations.Add(empLocation);
            }
            else
            {
                // Allows at most one active security user for the employee. SingleOrDefault
                // throws on duplicates; when none exists no locations are returned.
                var securityUserCode = dbContext.SecurityUsers.SingleOrDefault(p => p.IsActive
                                                                      && p.EmployeeCode == empCode)?.SecurityUserCode;

                // The projection builds full location models, but only their location codes reach
                // the result.
                var securityLocations = dbContext.SecurityUserLocations
                                                .Where(p => p.SecurityUserCode == securityUserCode)
                                                .Select(p => new SecurityUserLocationModel { LocationCode = p.LocationCode, LocationName = p.Location.Name, LocationNameAr=p.Location.Arabic_Name, IsMainLocation = p.Location.IsMain == null ? false : p.Location.IsMain.Value })
                                                .ToList();

                // An employee whose security user has no assigned locations gets an empty list.
                empLocations.AddRange(securityLocations.Select(p => p.LocationCode).ToList());
            }
            return empLocations;
        }

        /// <summary>
        /// Returns the distinct combinations of location, section, department, division, level and
        /// position for the given employees, not one row per employee. Two employees with identical
        /// placements produce a single entry. Codes with no matching employee simply contribute
        /// nothing, and the result carries no employee codes.
        /// </summary>
        public List<EmployeeModel> GetEmployeeByLstIdz(List<int> employeeIdz)
        {
            var employees = _dbContext.Employees.Where(p => employeeIdz.Contains(p.EmployeeCode))
                                                .Select(p => new EmployeeModel
                                                {
                                                    LocationCode = p.LocationCode,
                                                    SectionCode = p.SectionCode,
                                                    DepartmentCode = p.DepartmentCode,
                                                    DivisionCode = p.DivisionCode,
                                                    LevelCode = p.LevelCode,
                                                    PositionCode = p.PositionCode
                                                }).Distinct().ToList();
            return employees;
        }

        public string GetEmployeeSectionCode(int employeeId)
        {
            // FirstOrDefault returns null when no employee has this code, so callers must handle a
            // null section.
            var sectionCode = _dbContext.Employees.Where(p => p.EmployeeCode == employeeId)
                                                    .Select(s => s.SectionCode).FirstOrDefault();


            return sectionCode;
        }

        public string GetEmployeeCostCenter(int employeeId)
        {
            // Same lookup shape as GetEmployeeSectionCode. The result is null when the employee is
            // missing or has no cost centre.
            var CostCenter = _dbContext.Employees.Where(p => p.EmployeeCode == employeeId)
                                                    .Select(s => s.CostCenter).FirstOrDefault();


            return CostCenter;
        }

        /// <summary>
        /// Looks up a cost centre's display name through a parameterised Dapper query. It picks the
        /// Arabic name when the language id cast to int equals 1, otherwise the English name. It
        /// returns null when no cost centre matches. This method uses the ConnectionString property
        /// rather than the context's connection string.
        /// </summary>
        public string GetEmployeeCostCenterName(string CostCenter)
        {
            using (IDbConnection db = new SqlConnection(ConnectionString))
            {
                var sql = new StringBuilder();
                sql.AppendLine("select case when @langCode = 1 then cost.Arabic_Name else cost.Name end CostCenterName");
                sql.AppendLine("from  CostCenter as cost  where cost.CostCenter=@CostCenter ");
                var result = db.Query<string>(sql.ToString(), new { langCode = (int)LanguageId, CostCenter }).FirstOrDefault();
                return result;
            }
        }

        public MyProfileModel GetSocialInsurance(int? empCode)
        {
            // Takes the first row of the employee profile result. The result is null when the
            // profile returns no rows. Insurance type and insurer names follow the current
            // language.
            var socialInsurance = _dbContext.Emp_GetEmployeeProfile(empCode).Select(e => new MyProfileModel
            {
                EmpCode = e.EmployeeCode,
                InsuranceType = LanguageId == Models.Base.Languages.Arabic ? e.InsuranceTypesNameAr : e.InsuranceTypesNameEn,
                BasicEmployeeShare = e.BasicEmployeeShare,
                BasicCompanyShare = e.BasicCompanyShare,
                Insurer = LanguageId == Models.Base.Languages.Arabic ? e.InsurerNameAr : e.InsurerNameEn,
                InsuranceDate = e.InsuranceDate,
                InsuranceDateHijri = e.InsuranceDateHijri,
                InsuranceNumber = e.InsuranceNumber,
                MaxBasic = e.MaxBasic
            }).FirstOrDefault();

            return socialInsurance;
        }

        public MyProfileModel GetMedicalInsurance(int? empCode)
        {
            // A non-null result from the health insurance card lookup takes priority over the
            // profile. A null empCode reaches that lookup as 0, while the profile call below still
            // receives null.
            var medicalInsuranceHealth = GetMedicalInsuranceFromHealthInsuranceCard(empCode.GetValueOrDefault());
            if(medicalInsuranceHealth != null)
            {
                return medicalInsuranceHealth;
            }

            // Fallback path: medical insurance details come from the first profile row, with the
            // type name chosen by language. The result is null when there is no row.
            var medicalInsurance = _dbContext.Emp_GetEmployeeProfile(empCode).Select(e => new MyProfileModel
            {
                EmpCode = e.EmployeeCode,
                MedicalInsuranceType = LanguageId == Models.Base.Languages.Arabic ? e.MedicalInsuranceTypeNameAr : e.MedicalInsuranceTypeNameEn,
                EmpExtendIssuePlace = e.EmpExtendIssuePlace,
                EmpExtendIssueDate = e.EmpExtendIssueDate,
                EmpExtendExpireDate = e.EmpExtendExpireDate,
                EmpExtendIssueDateHijri = e.EmpExtendIssueDateHijri,
                EmpExtendExpireDateHijri = e.EmpExtendExpireDateHijri,
                EmpExtendCardNumber = e.EmpExtendCardNumber
            }).FirstOrDefault();
            return medicalInsurance;
        }
    }
}
