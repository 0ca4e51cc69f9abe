/*
 * Serves the payroll, e-mailed payslip and employee lookup queries of the employee repository.
 * GetEmployeeNetSalary reads a year's net salary rows for employees with an e-mail address.
 * GetEmployeeNetSalaryNotSendMail filters them against the EmailPaySlipLog rows from
 * GetEmployeeFromEmailPaySlipLog. SaveEmailPaySlipLog and UpdateEmailPaySlipLog write those log
 * rows, and GetEmailPaySlipLog and CheckMailisSentBefore read them back. The remaining methods are
 * independent lookups, some through Dapper and raw SQL on several connection strings and some
 * through the Entity Framework contexts _dbContext and dbContext. Many methods catch every
 * exception and return false, null or an empty list, so callers cannot tell a failure from an
 * empty result.
 */
using BLL.Base;
using DAL.Personal;
using Dapper;
using Models.Personal;
using SSTArchitectureBase.ExtensionMethods;
using SSTWeb.Helper;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using Models.Attendance;
using Models.Common;
using DAL.Common;
using System.Data;
using System.Data.Entity;
using Models.Base;

namespace BLL.Personal
{
    public partial class EmployeeRepository : BaseRepository, IRepository<EmployeeModel, int>
    {
        /// <summary>
        /// Reports whether the month of the year counts as closed: it is closed when a Closing row
        /// has a CloseDate, or, in payroll-read mode, when a MultiClose row exists for the period.
        /// </summary>
        public bool CheckClosingPeriod(int year, int month)
        {
            try
            {
                using (IDbConnection db = new SqlConnection(CommonFunctions.GetConnectionStringByConfig()))
                {
                    StringBuilder sbSql = new StringBuilder();
                    sbSql.AppendLine("Select * from Closing where period=@month and PYear=@year and  CloseDate IS NOT NULL");
                    // Only the number of returned rows is used; @month binds to the period column
                    // and @year to PYear.
                    int count = db.Query<int>(sbSql.ToString(), new { month, year }).Count();
                    if (count > 0)
                    {
                        return true;
                    }
                    else
                    {
                        // Without a closed Closing row, MultiClose is checked only when data is
                        // read from payroll; otherwise the period is treated as open.
                        if (CommonFunctions.IsReadFromPayRoll() == true)
                        {
                            StringBuilder sbSqlInz = new StringBuilder();
                            sbSqlInz.AppendLine("select * from MultiClose where PYear=@year and Period=@month");
                            int count2 = db.Query<int>(sbSqlInz.ToString(), new { month, year }).Count();
                            return count2 > 0;
                        }
                        return false;
                    }
                }
            }
            catch (Exception)
            {

                // A connection or query error also yields false, so an error looks the same as an
                // open period.
                return false;
            }

        }
        /// <summary>
        /// Passes straight through to GetEmployeeNetSalary and makes no closing check itself; any
        /// exception becomes a null result instead of propagating.
        /// </summary>
        public List<ResultNetModel> GetEmployeeNetSalaryCheckPeriod(int year, int month, int userCode)
        {
            try
            {
                List<ResultNetModel> results = GetEmployeeNetSalary(year, month, userCode);

                return results;
            }
            catch (Exception)
            {
                return null;
            }
        }
        public List<ResultNetModel> GetEmployeeNetSalaryNotSendMail(int year, int month, int userCode)
        {
            List<ResultNetModel> results;

            try
            {
                results = new List<ResultNetModel>();
                // The empty list created above is replaced at once by the query result.
                results = GetEmployeeNetSalary(year, month, userCode);
                if (results == null) return null;
                // If the log query fails it returns null, the Where below then throws, and the
                // catch turns that into a null result.
                List<ResultNetModel> empPaySlipLogs = GetEmployeeFromEmailPaySlipLog(year, month);
                // An employee is still due a mail either when a log row for the period has Status
                // false or when there is no log row at all; the two groups are merged here and on
                // the next line.
                List<int> listEmpNotSendMailYet = empPaySlipLogs.Where(p => p.Status == false).Select(p => p.EmployeeCode).ToList();
                List<int> listEmpPaySlipLogs = empPaySlipLogs.Select(x => x.EmployeeCode).ToList();
                listEmpNotSendMailYet.AddRange(results.Where(p => !listEmpPaySlipLogs.Contains(p.EmployeeCode)).Select(p => p.EmployeeCode).ToList());
                // Example: net rows for employees 1, 2 and 3, with log rows 1 (Status true) and 2
                // (Status false), give the list [2] plus 3 (unlogged), so rows 2 and 3 are
                // returned.
                List<ResultNetModel> resultNets = results.Where(p => listEmpNotSendMailYet.Contains(p.EmployeeCode)).ToList();

                return resultNets;
            }
            catch (Exception)
            {
                return null;
            }

        }

        /// <summary>
        /// Has no try/catch, so a missing table or SQL error reaches the public callers, which
        /// catch it.
        /// </summary>
        private List<ResultNetModel> GetEmployeeNetSalary(int year, int month, int userCode)
        {
            List<ResultNetModel> list;

            using (IDbConnection db = new SqlConnection(CommonFunctions.GetConnectionStringByConfig()))
            {

                StringBuilder sbSql = new StringBuilder();
                // Each year's results are in their own table, named ResultNet followed by the
                // year, so the year picks the table name.
                string tableName = string.Format("ResultNet{0}", year);
                // The two sources keep names in different columns; both are aliased to
                // ShortNameEnglish and ShortNameArabic so ResultNetModel is filled the same way in
                // either mode.
                if (CommonFunctions.IsReadFromPayRoll() == true)
                    sbSql.AppendLine("Select Employees.EMail, Employees.EmployeeCode,ResultNet.Net,Employees.Name as ShortNameEnglish,Employees.Arabic_Name as  ShortNameArabic");
                else
                    sbSql.AppendLine("Select Employees.EMail, Employees.EmployeeCode,ResultNet.Net,Employees.ShortName as ShortNameEnglish,Employees.ShortNameAr as  ShortNameArabic");
                sbSql.AppendLine("from " + tableName + " as ResultNet");
                sbSql.AppendLine("inner JOIN Employees ON Employees.EmployeeCode =ResultNet.EmployeeCode");
                sbSql.AppendLine(string.Format("where ResultNet.Period={0} and ResultNet.PYear={1}  ", month, year));
                // Rows without an e-mail address are dropped, so only employees who can receive a
                // payslip mail are returned.
                sbSql.AppendLine("and EMail !='' and EMail is not null ");
                list = db.Query<ResultNetModel>(sbSql.ToString()).ToList();
            }
            return list;
        }

        /// <summary>
        /// Returns only EmployeeCode and Status of each log row for the month, mapped onto
        /// ResultNetModel; null on any error.
        /// </summary>
        public List<ResultNetModel> GetEmployeeFromEmailPaySlipLog(int year, int month)
        {
            try
            {
                using (IDbConnection db = new SqlConnection(ConnectionString))
                {
                    StringBuilder sbSql = new StringBuilder();
                    sbSql.AppendLine("Select EmployeeCode,Status from EmailPaySlipLog ");
                    sbSql.AppendLine(string.Format("where Month={0} and Year={1}   ", month, year));
                    List<ResultNetModel> empPaySlipLogs = db.Query<ResultNetModel>(sbSql.ToString()).ToList();
                    return empPaySlipLogs;
                }
            }
            catch (Exception)
            {
                return null;
            }

        }

        public void SaveEmailPaySlipLog(EmailPaySlipLogModel model)
        {
            try
            {
                // The bool Status is stored as 1 or 0, the values GetEmailPaySlipLog tests when it
                // turns status into text.
                int status = model.Status ? 1 : 0;
                StringBuilder sbSql = new StringBuilder();
                sbSql.AppendLine("insert into EmailPaySlipLog");
                // CreationDate comes from the database server clock through GETDATE() and not from
                // the model.
                sbSql.AppendLine("([ToUser] ,[EmployeeCode],[Status] ,[ErrorMessage],[Month],[Year] ,[CreationDate],[CreatedBy],Net)  values");
                sbSql.AppendLine("(@ToUser,@EmployeeCode,@Status,@ErrorMessage,@Month,@Year ,GETDATE(),@CreatedBy,@Net)");
                using (IDbConnection db = new SqlConnection(ConnectionString))
                {
                    // The insert result is not checked, and the empty catch below hides any
                    // failure, so a log row may silently be missing.
                    var response = db.Execute(sbSql.ToString(), new
                    {
                        model.ToUser,
                        model.EmployeeCode,
                        Status = status,
                        model.ErrorMessage,
                        model.Month,
                        model.Year,
                        model.CreatedBy,
                        model.Net
                    });

                }
            }
            catch (Exception)
            {
            }

        }

        public void UpdateEmailPaySlipLog(EmailPaySlipLogModel model)
        {
            try
            {
                // Same 1/0 mapping of Status as in SaveEmailPaySlipLog.
                int status = model.Status ? 1 : 0;
                StringBuilder sbSql = new StringBuilder();
                sbSql.AppendLine("update EmailPaySlipLog set");
                sbSql.AppendLine("[ToUser]=@ToUser,[EmployeeCode]=@EmployeeCode,[Status]=@Status ,[ErrorMessage]=@ErrorMessage,");
                // CreationDate is reset to the server's current time, so after an update it holds
                // the time of the latest attempt rather than the first.
                sbSql.AppendLine("[Month]=@Month,[Year]=@Year ,[CreationDate]=GETDATE(),[CreatedBy]=@CreatedBy,Net=@Net");
                // Only the employee's row of that month and year is rewritten.
                sbSql.AppendLine("where EmployeeCode=@EmployeeCode and [Month]=@Month and [Year]=@Year");
                using (IDbConnection db = new SqlConnection(ConnectionString))
                {
                    var response = db.Execute(sbSql.ToString(), new
                    {
                        model.ToUser,
                        model.EmployeeCode,
                        Status = status,
                        model.ErrorMessage,
                        model.Month,
                        model.Year,
                        model.CreatedBy,
                        model.Net
                    });

                }
            }
            catch (Exception)
            {
            }

        }
        public List<EmailPaySlipLogModel> GetEmailPaySlipLog(int year, int month)
        {
            List<EmailPaySlipLogModel> lst;
            try
            {
                using (IDbConnection db = new SqlConnection(ConnectionString))
                {
                    StringBuilder sbSql = new StringBuilder();
                    sbSql.AppendLine("SELECT");
                    // Srial numbers the rows from the newest CreationDate down, so 1 is the most
                    // recent send attempt.
                    sbSql.AppendLine("row_number() Over (Order by  logs.CreationDate DESC) as Srial,logs.EmployeeCode,");
                    // A language code of 1 selects the Arabic_Name columns; any other value
                    // selects Name.
                    sbSql.AppendLine("case when @langCode = 1 then emp.Arabic_Name else emp.Name end  as EmployeesName,logs.ToUser as Email,Month,Year,");
                    sbSql.AppendLine("case when @langCode = 1 then CreatedName.Arabic_Name else CreatedName.Name end  as SendByName,logs.CreationDate,");
                    // Status text is chosen by both status and language; a status other than 1 or
                    // 0 yields a null StatusName.
                    sbSql.AppendLine("case  logs.Status");
                    sbSql.AppendLine("when  1  then case when @langCode = 1 then N'تم الاسال' else N'Has Been Sent' end ");
                    sbSql.AppendLine("when  0 then  case when @langCode = 1 then N'لم يتم الاسال' else N'Not Sent' end  ");
                    sbSql.AppendLine("end  as StatusName , logs.Status");
                    sbSql.AppendLine("from  EmailPaySlipLog logs ");
                    sbSql.AppendLine("Inner Join [dbo].[Employees] emp on emp.EmployeeCode = logs.EmployeeCode");
                    // Both joins are inner joins, so a log row whose employee or creating security
                    // user is not found is left out of the list.
                    sbSql.AppendLine("Inner join SecurityUser as CreatedName on CreatedName.SecurityUserCode=logs.CreatedBy");
                    // No WHERE keyword is written, so the year and month conditions join the ON
                    // clause of the SecurityUser join; for an inner join this filters the result
                    // just as a WHERE would.
                    sbSql.AppendLine(string.Format(" and Year={0} and month={1}", year, month));
                    
                    // LanguageId is cast to int and bound to @langCode, which every CASE above
                    // uses.
                    lst = db.Query<EmailPaySlipLogModel>(sbSql.ToString(), (new { langCode = (int)LanguageId })).ToList();
                    return lst;
                }
            }
            catch (Exception)
            {
                // Any error yields an empty list, never null.
                lst = new List<EmailPaySlipLogModel>();
            }
            return lst;

        }
        /// <summary>
        /// True once any log row exists for the month and year, whatever its Status, so failed
        /// sends also count as sent before; an error returns false.
        /// </summary>
        public bool CheckMailisSentBefore(int year, int month)
        {
            try
            {
                using (IDbConnection db = new SqlConnection(ConnectionString))
                {
                    StringBuilder sbSql = new StringBuilder();
                    sbSql.AppendLine("Select *");
                    sbSql.AppendLine("from EmailPaySlipLog");
                    sbSql.AppendLine(string.Format("where Month={0} and Year={1}", month, year));
                    var response = db.Query<int>(sbSql.ToString()).Count();
                    return response > 0;
                }
            }
            catch (Exception)
            {
                return false;

            }

        }
        public List<EmployeeModel> GetEmployeesForMeasureSetting(byte locationCode, string country, List<string> divisionCodes, List<string> departmentCodes, List<string> sectionCodes, List<string> positionCodes, List<byte> levelCodes)
        {
            List<EmployeeModel> lst = new List<EmployeeModel>();
            try
            {
                List<int> statusList;
                using (IDbConnection db = new SqlConnection(ConnectionString))
                {
                    // Active HR status codes are loaded first, so the Entity Framework query below
                    // can test membership with an in-memory list.
                    statusList = db.Query<int>("SELECT HRStatusCode from HRStatus where HRActive=1").ToList();
                }
                // For country "EG" the Active flag decides; for other countries the HR status must
                // be one of the active codes. When location is mandatory it must equal
                // locationCode; otherwise any employee with a location qualifies.
                lst = _dbContext.Employees.Where(p => country == "EG" ? p.Active == 1 : statusList.Contains(p.HRStatusCode.Value))
                .Where(p => (_isLocationMandatory) ? p.LocationCode == locationCode : p.LocationCode != null)
                .WhereIf(divisionCodes != null, p => divisionCodes.Contains(p.DivisionCode))
                .WhereIf(departmentCodes != null, p => departmentCodes.Contains(p.DepartmentCode))
                .WhereIf(sectionCodes != null, p => sectionCodes.Contains(p.SectionCode))
                .WhereIf(positionCodes != null, p => positionCodes.Contains(p.PositionCode))
                .WhereIf(levelCodes != null, p => levelCodes.Contains(p.LevelCode.Value))
                .Select(s => new EmployeeModel()
                {
                    EmployeeCode = s.EmployeeCode,
                    Name = s.Name,
                    Arabic_Name = s.Arabic_Name
                }).ToList();
            }
            catch (Exception)
            {
            }
            // On any error, the empty list created at the start is returned.
            return lst;

        }
        public List<EmployeeModel> GetEmployeeNameByIdz(List<int> employeeCodes)
        {

            // Codes with no matching employee are simply absent, so the result may be shorter than
            // the input list.
            var employees = _dbContext.Employees.Where(p => employeeCodes.Contains(p.EmployeeCode)).Select(p => new EmployeeModel()
            {
                EmployeeCode = p.EmployeeCode,
                Name = p.Name,
                Arabic_Name = p.Arabic_Name
            }).ToList();
            return employees;

        }
        public int UpdateAttendWorkingHours(List<EmployeeModel> model)
        {
            // Each employee is loaded and marked Modified one at a time; nothing is written until
            // SaveChanges below.
            model.ForEach(request =>
            {
                // SingleOrDefault throws when two employees share the code, and a code that
                // matches no employee leaves entity null, so the next line throws.
                var entity = _dbContext.Employees.SingleOrDefault(x => x.EmployeeCode == request.EmployeeCode);
                entity.AttendWorkingHours = request.AttendWorkingHours;
                _dbContext.Entry(entity).State = System.Data.Entity.EntityState.Modified;

            });
            // All changes are saved together; the number of rows written is stored in
            // OperationResult and returned.
            OperationResult = _dbContext.SaveChanges();
            return OperationResult;
        }
        public int? GetNationalityTypeForEmp(int employeeCode)
        {
            // Looks up the employee's nationality code first and then that nationality's type, in
            // two queries against dbContext.
            var empNationalityCode = dbContext.Employees.Where(w => w.EmployeeCode == employeeCode)
                   .Select(p => p.NationalityCode).FirstOrDefault();
            // If the employee or the nationality is not found, FirstOrDefault gives the default
            // value.
            var empNationalityType = dbContext.Nationalities.Where(p => (int)p.NationalityCode == empNationalityCode)
                .Select(p => p.NationalityType).FirstOrDefault();
            return empNationalityType;
        }

        #region New
        public List<MedicalCareModel> GetMedicalCareData(int? employeeCode, int? medicalTypeCode)
        {
            List<MedicalCareModel> medicalInvoicesData;
            try
            {
                // Reads from the payroll application's database, not from the connection used by
                // the rest of this class.
                using (IDbConnection db = new SqlConnection(AppBranchProperties.PayrollAppConnection))
                {
                    StringBuilder sbSql = new StringBuilder();
                    sbSql.AppendLine("SELECT [Serial],medicalInvoices.EmployeeCode ,[InvoiceNumber],[Date] ,[Amount] ,[Comment] ");
                    // The language is written into the SQL text: 1 selects the Arabic medical type
                    // name, any other value the English one.
                    sbSql.AppendLine(string.Format(",case when {0} = 1 then medicalType.Arabic_Name else medicalType.Name end  as MedicalTypeName", (int)LanguageId));
                    sbSql.AppendLine(",MedicalCareBalance.CalculatedBalanceValue,MedicalCareBalance.ConsumptionValue");
                    // Remaining is the balance minus the consumption after converting both to int;
                    // for example, a balance of 500 and a consumption of 120 give 380.
                    sbSql.AppendLine(",(convert(int, MedicalCareBalance.CalculatedBalanceValue) - convert(int, MedicalCareBalance.ConsumptionValue)) as Remaining");
                    sbSql.AppendLine(" FROM MedicalInvoices medicalInvoices");
                    sbSql.AppendLine(" Inner Join MedicalTypes medicalType on medicalType.MedicalTypeCode = medicalInvoices.MedicalTypeCode");
                    // The left join keeps invoices that have no balance row; for those, the
                    // balance columns and Remaining are null.
                    sbSql.AppendLine("left Join MedicalCareBalances MedicalCareBalance on MedicalCareBalance.MedicalTypeCode = medicalType.MedicalTypeCode");
                    sbSql.AppendLine(" and  MedicalCareBalance.EmployeeCode = medicalInvoices.EmployeeCode");
                    // WHERE 1=1 lets each optional filter below start with "and" whether or not
                    // the other is present.
                    sbSql.AppendLine("where 1=1");
                    if (medicalTypeCode.HasValue)
                        sbSql.AppendLine(string.Format("and medicalInvoices.MedicalTypeCode={0}", medicalTypeCode));
                    if (employeeCode.HasValue)
                        sbSql.AppendLine(string.Format("and medicalInvoices.EmployeeCode={0}", employeeCode));
                    medicalInvoicesData = db.Query<MedicalCareModel>(sbSql.ToString()).ToList();
                }
            }
            catch (Exception)
            {
                // Any error gives an empty list instead of an exception.
                medicalInvoicesData = new List<MedicalCareModel>();
            }
            return medicalInvoicesData;
        }



        /// <summary>
        /// GetMedicalTypes
        /// </summary>
        public List<LookupModel> GetMedicalTypes()
        {
            // Maps medical types onto LookupModel fields; there is no try/catch, so errors reach
            // the caller.
            List<LookupModel> medicalInvoicesData;
            using (IDbConnection db = new SqlConnection(AppBranchProperties.PayrollAppConnection))
            {
                StringBuilder sbSql = new StringBuilder();
                sbSql.AppendLine("Select MedicalTypeCode as LookupCode, Arabic_Name as LookupNameAr,Name as LookupName");
                sbSql.AppendLine("from MedicalTypes");
                medicalInvoicesData = db.Query<LookupModel>(sbSql.ToString()).ToList();
            }

            return medicalInvoicesData;
        }


        public List<int> GetEmployeesByRequestType(int? requestTypeId)
        {
            List<int> employeeCodes = new List<int>();
            using (IDbConnection db = new SqlConnection(AppBranchProperties.BranchAppConnection))
            {
                // Each request type stores an SQL condition fragment in EmployeeFilter; only the
                // first row's value is used.
                var filter = db.Query<string>($"SELECT EmployeeFilter FROM WF_RequestType WHERE RequestTypeId = {requestTypeId}").FirstOrDefault();

                if (filter != null)
                {
                    // The stored fragment is appended after WHERE 1=1, so it must continue the
                    // condition, for example by starting with AND. The left join on
                    // EmployeesExtend lets the fragment also test extension columns.
                    var sql = $"SELECT EmployeeCode FROM Employees left join EmployeesExtend on Employees.EmployeeCode = EmployeesExtend.EmployeeExtendCode WHERE 1=1 {filter} ";
                    employeeCodes = db.Query<int>(sql).ToList();
                }
            }
            // An unknown request type or a null filter yields an empty list.
            return employeeCodes;
        }

        /// <summary>
        /// Checks whether the requested employees, other than the given employee, include any employee under the security user's privilege in the requested active state.
        /// </summary>
        /// <param name="securityUserCode">The code of the security user using the application.</param>
        /// <param name="employeeCode">The code of the employee left out of the check.</param>
        /// <returns>True if no other employee is requested or at least one of them is privileged.</returns>
        public bool CheckEmployeePrivilageRequest(int securityUserCode, int employeeCode, List<int>emplpyeeCodeLst , string country, bool isActive = true)
        {
            List<int> userEmployeeCodes;
            // The given employee is removed from the requested list; if nobody else remains, the
            // check passes at once.
            var emplpyeeCodes = emplpyeeCodeLst.Where(x => x != employeeCode).ToList();
            if (!emplpyeeCodes.Any())
                return true;

            var requestedEmployeesQuery = dbContext.Employees
                .Where(x => emplpyeeCodes.Contains(x.EmployeeCode))
                .AsQueryable();
            {
                // The codes of employees linked to the security user are loaded into memory, and
                // the filter below uses them as a Contains test.
                userEmployeeCodes = dbContext.SecurityUserEmployees.Where(sec => sec.SecurityUserCode == securityUserCode).Select(sec => sec.EmployeeCode).Distinct().ToList();
            }

            requestedEmployeesQuery = requestedEmployeesQuery.Where(x => userEmployeeCodes.Contains(x.EmployeeCode));

            if (isActive)
            {
                if (country == "EG")
                {
                    // For "EG", active means Active equals 1 and either no resignation date or one
                    // that, compared by date only, falls on or after today.
                    requestedEmployeesQuery = requestedEmployeesQuery.Where(x => x.Active == 1 && (x.ResignationDate == null || DbFunctions.TruncateTime(x.ResignationDate) >= DbFunctions.TruncateTime(DateTime.Now)));
                }
                else
                {
                    var activeStatuses = dbContext.HRStatus.Where(hr => hr.HRActive == 1).Select(hr => hr.HRStatusCode).ToList();
                    // For other countries, an employee with no HR status is treated as status 0,
                    // which counts as active only if 0 is an active HR status code.
                    requestedEmployeesQuery = requestedEmployeesQuery.Where(x => activeStatuses.Contains(x.HRStatusCode ?? 0));
                }
            }
            else
            {
                if (country == "EG")
                {
                    // For "EG", inactive means any Active value other than 1.
                    requestedEmployeesQuery = requestedEmployeesQuery.Where(x => x.Active != 1);
                }
                else
                {
                    var inactiveStatuses = dbContext.HRStatus.Where(hr => hr.HRActive == 0).Select(hr => hr.HRStatusCode).ToList();
                    requestedEmployeesQuery = requestedEmployeesQuery.Where(x => inactiveStatuses.Contains(x.HRStatusCode ?? 0));
                }

                // Inactive employees must also have resigned before today by date; the comparison
                // is not true for a null ResignationDate, so those employees are excluded.
                requestedEmployeesQuery = requestedEmployeesQuery.Where(x => DbFunctions.TruncateTime(x.ResignationDate) < DbFunctions.TruncateTime(DateTime.Now));


            }

            // True when at least one remaining requested employee is linked to the user and has
            // the requested state.
            return requestedEmployeesQuery.Any();
        }

        public List<GeneralTypeModel> GetGeneralTypeByCode(List<byte> listGeneralTypeCode)
        {
            // Returns code and both names for each requested general type; codes with no match are
            // left out.
            var listModel = _dbContext.GeneralTypes.Where(w => listGeneralTypeCode.Contains(w.GeneralTypeCode))
                .Select(s => new GeneralTypeModel()
                {
                    GeneralTypeCode = s.GeneralTypeCode,
                    Name = s.Name,
                    Arabic_Name = s.Arabic_Name
                }).ToList();
            return listModel;
        }

        public List<int> GetMalesEmployeesCode(List<int> employeeCodes)
        {
            // Returns those of the given codes whose employee has Sex set to true; codes with no
            // matching employee are dropped.
            return _dbContext.Employees.Where(p => p.Sex == true)
                .Where(p => employeeCodes.Contains(p.EmployeeCode))
                .Select(p => p.EmployeeCode).ToList();
        }

        #endregion
    }
}
