/*
 * Builds self-service profile views, salary-band lookup lists and payslip-visibility checks for an
 * employee. Profile data comes from two sources: raw SQL run with Dapper on a new SqlConnection
 * (health insurance card, full profile), and stored-procedure methods on _dbContext (contract,
 * relatives' medical cards, salary items, day-off counts). GetMyProfile depends on
 * GetEmployeeProfile and turns its paired Arabic/English columns into single values chosen by
 * LanguageId. The band lookups query the Bases set with different filters: the Basic flag,
 * SystemEffect, or an exclusion list. CheckSendedNotificationForSalary reads three configuration
 * parameters to decide whether a payslip month may be shown.
 */
using Dapper;
using DAL.Personal;
using Models.Attendance;
using Models.Personal;
using Models.WorkFlow;
using BLL.Base;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using Models.Base;
using BLL.Common;
using Models.Base.Resources;
using DAL.Common;

namespace BLL.Personal
{
    public partial class EmployeeRepository : BaseRepository, IRepository<EmployeeModel, int>, IDisposable
    {
        #region profile 

        /// <summary>
        /// Returns one row holding the employee's health insurance card fields and the insurance
        /// type name. Both joins are left joins, so an employee without a card still yields a model
        /// with EmpCode set and null card fields. An unknown employee code yields null. Any
        /// exception, including a connection failure, is swallowed and also returns null. If
        /// several card rows exist, the first row returned is used; the query has no ORDER BY, so
        /// which row that is is not fixed.
        /// </summary>
        public MyProfileModel GetMedicalInsuranceFromHealthInsuranceCard(int empCode)
        {
            try
            {
                // The connection is created closed. Dapper opens it for the query and closes it
                // afterwards, and the using block disposes it.
                using (IDbConnection db = new SqlConnection(CommonFunctions.GetConnectionStringByConfig()))
                {
                    var sb = new StringBuilder();
                    sb.AppendLine("select  e.EmployeeCode as EmpCode ,healthInsuranceCard.IssuePlace as EmpExtendIssuePlace ");
                    sb.AppendLine(",healthInsuranceCard.IssueDate as EmpExtendIssueDate,healthInsuranceCard.IssueDateHijri as EmpExtendIssueDateHijri ");
                    sb.AppendLine(",healthInsuranceCard.ExpireDate as EmpExtendExpireDate,healthInsuranceCard.ExpireDateHijri as EmpExtendExpireDateHijri");
                    sb.AppendLine(",CardNumber  as EmpExtendCardNumber, ");
                    // The language choice is made in SQL. When the langCode parameter equals 1,
                    // the Arabic name is returned; otherwise the English one. The value passed in
                    // is LanguageId cast to int.
                    sb.AppendLine("case when @langCode = 1 then HealthInsuranceTypes.[Arabic_Name]  else HealthInsuranceTypes.[Name] end  as MedicalInsuranceType");
                    sb.AppendLine("from [dbo].[Employees] e ");
                    sb.AppendLine("left join [dbo].HealthInsuranceCard healthInsuranceCard on healthInsuranceCard.EmployeeCode = e.EmployeeCode");
                    sb.AppendLine("left join [dbo].[HealthInsuranceTypes]  as HealthInsuranceTypes on HealthInsuranceTypes.HealthInsuranceTypeCode = healthInsuranceCard.HealthInsuranceTypeCode");
                    sb.AppendLine("where e.[EmployeeCode] = @EmployeeCode;");
                    // The anonymous object's property names bind to the @EmployeeCode and
                    // @langCode parameters. FirstOrDefault gives null when no row matches.
                    var emp = db.Query<MyProfileModel>(sb.ToString(), new { EmployeeCode = empCode, langCode = (int)LanguageId }).FirstOrDefault();
                    return emp;
                }
            }
            catch (Exception)
            {

                return null;
            }
        }

        /// <summary>
        /// Maps the first row from Emp_GetEmployeeProfile into the contract and date fields only,
        /// and returns null when the procedure yields no row. Currency and contract names are
        /// Arabic only when LanguageId is Arabic; every other language gets the English names.
        /// </summary>
        public MyProfileModel GetMyContract(int? empCode)
        {
            var model = _dbContext.Emp_GetEmployeeProfile(empCode).Select(e => new MyProfileModel
            {
                EmpCode = e.EmployeeCode,
                Currency = LanguageId == Languages.Arabic ? e.CurrenciesNameAr : e.CurrenciesNameEn,
                Contract = LanguageId == Languages.Arabic ? e.ContractNameAr : e.ContractNameEn,
                HiringDate = e.HiringDate,
                HiringDateHijri = e.HiringDateHijri,
                ProbationDate = e.ProbationDate,
                ProbationDateHijri = e.ProbationDateHijri,
                ContractDate = e.ContractDate,
                ContractDateHijri = e.ContractDateHijri,
                ContractExpireDate = e.ContractExpireDate,
                ContractExpireDateHijri = e.ContractExpireDateHijri

            }).FirstOrDefault();

            return model;
        }

        /// <summary>
        /// Never returns null. When GetEmployeeProfile fails for any reason, it returns an empty
        /// MyProfileModel with default EmpCode. Those reasons include no SecurityUser row, a
        /// missing config key or a database error.
        /// </summary>
        public MyProfileModel GetMyProfile(int? empCode)
        {
            var emp = GetEmployeeProfile(empCode);
            if (emp == null)
                return new MyProfileModel();

            MyProfileModel model;
            model = new MyProfileModel
            {
                EmpCode = emp.EmployeeCode,
            };

            // Name and Arabic_Name may already carry a title prefix, added by the query in
            // GetEmployeeProfile when DisplayEmployeeTitle is set.
            model.Name = LanguageId == Languages.Arabic ? emp.Arabic_Name : emp.Name;

            // Arabic always gets the Arabic address. Other languages get the English address
            // unless it is null, empty or whitespace, in which case they fall back to the Arabic
            // one. For example, an EngFullAddress of "  " shows ArabicFullAddress.
            model.Address = LanguageId == Languages.Arabic ? emp.ArabicFullAddress :
               string.IsNullOrWhiteSpace(emp.EngFullAddress) ? emp.ArabicFullAddress : emp.EngFullAddress;

            model.Phone = emp.Telephone;
            model.Mobile = emp.Mobile;
            model.Email = emp.EMail;
            model.EMail2 = emp.EMail2;
            model.BirthDate = emp.BirthDate;
            model.BirthDateHijri = emp.BirthDateHijri;
            model.Org5Name = LanguageId == Languages.Arabic ? emp.Org5NameAr : emp.Org5NameEn;
            model.Org4Name = LanguageId == Languages.Arabic ? emp.Org4NameAr : emp.Org4NameEn;
            model.DivisionName = LanguageId == Languages.Arabic ? emp.DivisionsNameAr : emp.DivisionsNameEn;
            model.DepartmentName = LanguageId == Languages.Arabic ? emp.DepartmentsNameAr : emp.DepartmentsNameEn;
            model.SectionName = LanguageId == Languages.Arabic ? emp.SectionsNameAr : emp.SectionsNameEn;
            model.Position = LanguageId == Languages.Arabic ? emp.PositionsNameAr : emp.PositionsNameEn;
            model.LevelName = LanguageId == Languages.Arabic ? emp.LevelsNameAr : emp.LevelsNameEn;
            model.Location = LanguageId == Languages.Arabic ? emp.LocationNameAr : emp.LocationNameEn;
            model.Education = emp.EducationDescription;
            model.MaritalStatus = LanguageId == Languages.Arabic ? emp.MaritalStatusNameAr : emp.MaritalStatusNameEn;
            // Only a Sex value of true gives the Male resource text; any other value gives Female.
            model.Gender = emp.Sex == true ? CommonRes.Male : CommonRes.Female;
            model.Nationality = LanguageId == Languages.Arabic ? emp.NationalityNameAr : emp.NationalityNameEn;
            model.Currency = LanguageId == Languages.Arabic ? emp.CurrenciesNameAr : emp.CurrenciesNameEn;
            model.UserImage = emp.UserImage;
            model.UserName = emp.UserName;
            model.GeneralTypeName = LanguageId == Languages.Arabic ? emp.GeneralTypesNameAr : emp.GeneralTypesNameEn;
            model.EmpExtendExtensionNumber = emp.ExtensionNumber;
            model.PositionCode = emp.PositionCode;
            model.JobDescriptionFileName = emp.JobDescriptionFileName;
            model.ExperienceDate = emp.ExperienceDate;
            model.SpecialID = emp.SpecialID;
            // The raw Sex value is copied as well, next to the localized Gender label.
            model.Sex = emp.Sex;
            model.EmployeeGuide = emp.EmployeeGuide;
            // The manager comes from the EmployeesExtend.ManagerCode join, so it is null when the
            // employee has no extend row or no manager set.
            model.Manager = LanguageId == Languages.Arabic ? emp.ManagerArabic_Name : emp.ManagerName;

            return model;
        }

        /// <summary>
        /// Reads the DisplayEmployeeTitle setting and then runs one large query. The query starts
        /// from SecurityUser and left-joins everything else, so only an employee code with a
        /// SecurityUser row returns a profile. Any exception is written to the console and turns
        /// into a null result.
        /// </summary>
        public EmployeeProfileResult GetEmployeeProfile(int? employeeCode)
        {
            EmployeeProfileResult profile = null;

            try
            {
                using (IDbConnection db = new SqlConnection(ConnectionString))
                {
                    db.Open();

                    // Single throws when the key is missing or appears more than once. That
                    // exception, like a failed Convert.ToBoolean on the value, is caught below and
                    // makes the method return null.
                    var DisplayEmployeeTitle = dbContext.ConfigParameters.Single(p => p.ConfigKey == "DisplayEmployeeTitle");
                    var ShowTitle = Convert.ToBoolean(DisplayEmployeeTitle.ConfigValue);
                    var sb = new StringBuilder();
                    #region query
                    sb.AppendLine(" SELECT ");
                    // With the title flag on, the prefix short name and a space are put before the
                    // name. COALESCE turns a missing prefix into an empty string. So prefix "Dr."
                    // with name "Sam" gives "Dr. Sam", while no prefix gives " Sam" with a leading
                    // space.
                    sb.AppendLine(" CASE  WHEN @DisplayEmployeeTitle = 1  THEN COALESCE(Prefix.ShortArabicName, '') + ' ' + e.Arabic_Name ELSE  e.Arabic_Name END AS Arabic_Name, ");
                    sb.AppendLine(" CASE  WHEN @DisplayEmployeeTitle = 1  THEN COALESCE(Prefix.ShortName, '') + ' ' + e.Name ELSE  e.Name END AS Name, ");
                    sb.AppendLine(" e.[EmployeeCode],e.[EmployeeGuide], e.[ExperienceDate], e.[Sex], e.[BirthDate] ");
                    sb.AppendLine(" ,e.[BirthCityCode], e.[BirthDestination], e.[BirthDestinationArabic], e.PositionCode, e.[LokerNumber], e.[IDTypeCode] ");
                    sb.AppendLine(" ,e.[IdIssueFrom], e.[IdIssueFromArabic], e.[IdNumber], e.[IDpolice_station], e.[IdCityCode], e.[IdIssueDate], e.[IdExpireDate], e.[SpecialID] ");
                    sb.AppendLine(" ,e.[Children_Number], e.[HiringDate], e.[ContractDate], e.[ContractExpireDate], e.[InsuranceNumber], e.[ReligionCode], e.[ResignationCode] ");
                    sb.AppendLine(" ,e.[ResignationDate], e.[Active], e.[CityCode], e.[EngFullAddress], e.[ArabicFullAddress], e.[OldFullAddress] ");
                    sb.AppendLine(" ,e.[Police_Station], e.[EngArea], e.[EngPolice_Station], e.[MotherName], e.[Telephone], e.[Mobile], e.[EMail] ");
                    sb.AppendLine(" ,e.[CurrPercent], e.[Hidden], e.[Transfer], e.[VacationCalcCode], e.[DayRate], e.[WorkHoures], e.[RoomNumber], e.[BasicSalary] ");
                    sb.AppendLine(" ,e.[StopSalaryReason], e.[NotApplicableToTransportationAllowance], e.[StopSalary], e.[ResignationPostingDate], e.[EmployeeType] ");
                    sb.AppendLine(" ,e.[BirthDateHijri], e.[ContractDateHijri], e.[ContractExpireDateHijri], e.[HiringDateHijri], e.[ProbationDate], e.[ProbationDateHijri] ");
                    sb.AppendLine(" ,e.[ExperienceDateHijri], e.[LastWageHijri], e.[InsureDateHijri], e.[ResignationDateHijri], e.[ResignationPostingDateHijri] ");
                    sb.AppendLine(" ,loc.[Name] AS LocationNameEn, loc.[Arabic_Name] AS LocationNameAr ");
                    sb.AppendLine(" ,si.[BasicEmployeeShare], si.[BasicCompanyShare], si.[VariableEmployeeShare], si.[VariableCompanyShare], si.[InsuranceDate], si.[InsuranceDateHijri], si.MaxBasic ");
                    sb.AppendLine(" ,ins.[Name] AS InsurerNameEn, ins.[Arabic_Name] AS InsurerNameAr, it.[Name] AS InsuranceTypesNameEn, it.[Arabic_Name] AS InsuranceTypesNameAr ");
                    sb.AppendLine(" ,sec.Name AS SectionsNameEn, sec.Arabic_Name AS SectionsNameAr, dep.Name AS DepartmentsNameEn, dep.Arabic_Name AS DepartmentsNameAr ");
                    sb.AppendLine(" ,div.Name AS DivisionsNameEn, div.Arabic_Name AS DivisionsNameAr, org4.Name AS Org4NameEn, org4.Arabic_Name AS Org4NameAr ");
                    sb.AppendLine(" ,org5.Name AS Org5NameEn, org5.Arabic_Name AS Org5NameAr, nat.[Name] AS NationalityNameEn, nat.[Arabic_Name] AS NationalityNameAr ");
                    sb.AppendLine(" ,nat.[CountryName], nat.[CountryArabic_Name], ms.[Name] AS MaritalStatusNameEn, ms.[Arabic_Name] AS MaritalStatusNameAr ");
                    sb.AppendLine(" ,edu.[EducationDescription], con.[Name] AS ContractNameEn, con.[Arabic_Name] AS ContractNameAr, cur.[Name] AS CurrenciesNameEn, cur.[Arabic_Name] AS CurrenciesNameAr ");
                    sb.AppendLine(" ,lev.Name AS LevelsNameEn, lev.Arabic_Name AS LevelsNameAr, pos.Name AS PositionsNameEn, pos.Arabic_Name AS PositionsNameAr, pos.JobDescriptionFileName ");
                    sb.AppendLine(" ,gt.[Name] AS GeneralTypesNameEn, gt.[Arabic_Name] AS GeneralTypesNameAr ");
                    sb.AppendLine(" ,secUser.UserImage, secUser.RecieveEmailNotifications, secUser.UserName ");
                    sb.AppendLine(" ,EmpManager.Arabic_Name AS ManagerArabic_Name ");
                    sb.AppendLine("  ,EmpManager.Name AS ManagerName ,emp_ext.ExtensionNumber ");
                    // Every table after SecurityUser is left-joined. If any joined table has
                    // several rows for the employee (education, social insurance, security users),
                    // several rows come back, and FirstOrDefault below keeps only the first.
                    sb.AppendLine(" FROM dbo.SecurityUser AS secUser ");
                    sb.AppendLine(" LEFT JOIN dbo.Employees e ON secUser.EmployeeCode = e.EmployeeCode ");
                    sb.AppendLine(" LEFT JOIN dbo.EmployeesExtend emp_ext ON emp_ext.EmployeeExtendCode = e.EmployeeCode  ");
                    sb.AppendLine(" LEFT JOIN dbo.Employees AS EmpManager ON emp_ext.ManagerCode = EmpManager.EmployeeCode  ");
                    sb.AppendLine(" LEFT JOIN dbo.Location loc ON loc.LocationCode = e.LocationCode ");
                    sb.AppendLine(" LEFT JOIN dbo.SocialInsurance si ON si.EmployeeCode = e.EmployeeCode ");
                    sb.AppendLine(" LEFT JOIN dbo.Insurer ins ON ins.InsurerCode = si.InsurerCode ");
                    sb.AppendLine(" LEFT JOIN dbo.InsuranceTypes it ON it.InsuranceCode = e.InsuranceCode ");
                    sb.AppendLine(" LEFT JOIN dbo.Sections sec ON sec.SectionCode = e.SectionCode ");
                    // The organization chain runs section, department, division, Org4, then Org5
                    // through FatherCode. A missing link leaves every level above it null.
                    sb.AppendLine(" LEFT JOIN dbo.Departments dep ON dep.DepartmentCode = sec.DepartmentCode ");
                    sb.AppendLine(" LEFT JOIN dbo.Divisions div ON div.DivisionCode = dep.DivisionCode ");
                    sb.AppendLine(" LEFT JOIN dbo.Org4 org4 ON org4.Org4Code = div.FatherCode ");
                    sb.AppendLine(" LEFT JOIN dbo.Org5 org5 ON org5.Org5Code = org4.FatherCode ");
                    sb.AppendLine(" LEFT JOIN dbo.Nationality nat ON nat.NationalityCode = e.NationalityCode ");
                    sb.AppendLine(" LEFT JOIN dbo.MaritalStatus ms ON ms.MaritalCode = e.MaritalCode ");
                    sb.AppendLine(" LEFT JOIN dbo.EmployeeEducationData edu ON edu.EmployeeCode = e.EmployeeCode ");
                    sb.AppendLine(" LEFT JOIN dbo.Contract con ON con.ContractCode = e.ContractCode ");
                    sb.AppendLine(" LEFT JOIN dbo.Currencies cur ON cur.CurrencyCode = e.CurrencyCode ");
                    sb.AppendLine(" LEFT JOIN dbo.Levels lev ON lev.LevelCode = e.LevelCode ");
                    sb.AppendLine(" LEFT JOIN dbo.GeneralTypes gt ON gt.GeneralTypeCode = e.GeneralTypeCode ");
                    sb.AppendLine(" LEFT JOIN dbo.Positions pos ON pos.PositionCode = e.PositionCode ");
                    sb.AppendLine(" LEFT JOIN EmployeesData EmpData ON e.EmployeeCode = EmpData.EmployeeCode");
                    // The title prefix is reached through EmployeesData.PrefixTypeCode, not
                    // through Employees directly.
                    sb.AppendLine(" LEFT JOIN PrefixTypes Prefix ON EmpData.PrefixTypeCode = Prefix.PrefixTypeCode");
                    sb.AppendLine(" WHERE secUser.EmployeeCode = @EmployeeCode ");
                    #endregion
                    // ShowTitle is passed as a boolean parameter and compared with 1 in the CASE
                    // expressions, so false drops the prefix.
                    profile = db.Query<EmployeeProfileResult>(sb.ToString(), new { EmployeeCode = employeeCode, DisplayEmployeeTitle = ShowTitle}).FirstOrDefault();
                }
            }
            catch (Exception ex)
            {
                // The error only goes to the console; callers see just the null result.
                Console.WriteLine("Error: " + ex.Message);
                profile = null;
            }
            return profile;
        }

        /// <summary>
        /// Returns the relatives' medical insurance cards from Emp_GetEmployeeMedicalIssue. The
        /// result is an empty list when there are none. Relative type and name use the Arabic
        /// columns only when LanguageId is Arabic.
        /// </summary>
        public List<IssueRelativeModel> GetIssueRelative(int? empCode)
        {
            var issues = _dbContext.Emp_GetEmployeeMedicalIssue(empCode).Select(e => new IssueRelativeModel
            {
                IssuePlace = e.MedicalIssuePlace,
                MedicalInsuranceNumber = e.MedicalCardNumber,
                IssueDate = e.MedicalIssueDate,
                IssueDateHijri = e.MedicalIssueDateHijri,
                IssueExpireDate = e.MedicalExpireDate,
                IssueExpireDateHijri = e.MedicalExpireDateHijri,
                RelativeType = LanguageId == Languages.Arabic ? e.RelativeTypeNameAr : e.RelativeTypeNameEn,
                RelativeName = LanguageId == Languages.Arabic ? e.RelativesNameAr : e.RelativesNameEn
            }).ToList();

            return issues;
        }
        #endregion

        #region EmployeesDataSalary

        /// <summary>
        /// Both ItemValue and NewItemValue start from the same Amount, so the two differ only after
        /// a caller changes NewItemValue. Item names follow LanguageId like the other lookups.
        /// </summary>
        public List<SalaryItemModel> GetEmployeeSalaryDetails(int? empCode)
        {
            var salaryData = _dbContext.Emp_GetEmployeeSalaryDetails(empCode).Select(e => new SalaryItemModel
            {
                BandCode = e.BandCode,
                ItemValue = e.Amount,
                NewItemValue = e.Amount,
                ItemName = LanguageId == Languages.Arabic ? e.BasisNameAr : e.BasisNameEn
            }).ToList();

            return salaryData;
        }


        /// <summary>
        /// Only bands whose Basic flag is true are returned. IsEffect is true only when
        /// SystemEffect equals 1; other values, such as -1 for deduction bands, give false.
        /// </summary>
        public List<SalaryItemDetailModel> GetAllSalaryDetails()
        {
            return _dbContext.Bases.Where(P => P.Basic.Value == true).
                Select(p => new SalaryItemDetailModel
                {
                    BandCode = p.BandCode,
                    BandNameAr = p.Arabic_Name,
                    BandNameEn = p.Name,
                    IsEffect = p.SystemEffect == 1
                }).ToList();
        }
        /// <summary>
        /// The label is the band code, a hyphen and the localized name. For example, band 5 named
        /// "Housing" in English gives "5 - Housing". As in GetAllSalaryDetails, only bands flagged
        /// Basic are included.
        /// </summary>
        public List<LookupModel> GetAllBandSalary()
        {
            return _dbContext.Bases.Where(P => P.Basic.Value == true).
                Select(p => new LookupModel
                {
                    LookupCode = p.BandCode,
                    LookupName = p.BandCode + " - " + (LanguageId == Languages.Arabic ? p.Arabic_Name : p.Name)
                }).ToList();
        }

        /// <summary>
        /// Same label format as GetAllBandSalary, but every band in Bases is listed, whatever its
        /// Basic flag or SystemEffect.
        /// </summary>
        public List<LookupModel> GetAllBandSalaryWithoutFilter()
        {
            return _dbContext.Bases.
                Select(p => new LookupModel
                {
                    LookupCode = p.BandCode,
                    LookupName = p.BandCode + " - " + (LanguageId == Languages.Arabic ? p.Arabic_Name : p.Name)
                }).ToList();
        }
        /// <summary>
        /// Selects bands by SystemEffect equal to -1 alone, without checking the Basic flag.
        /// </summary>
        public List<LookupModel> GetAllDeductionsBandSalary()
        {
            return _dbContext.Bases.Where(p => p.SystemEffect == -1).
                 Select(p => new LookupModel
                 {
                     LookupCode = p.BandCode,
                     LookupName = p.BandCode + " - " + (LanguageId == Languages.Arabic ? p.Arabic_Name : p.Name)
                 }).ToList();
        }

        /// <summary>
        /// Lists bands flagged Basic, minus any whose BandCode appears in CompareTypeItemsExclude.
        /// An empty list excludes nothing, giving the same result as GetAllBandSalary.
        /// </summary>
        public List<LookupModel> GetBandSalaryForBudget(List<int>CompareTypeItemsExclude)
        {
            return _dbContext.Bases.Where(p => p.Basic.Value && !CompareTypeItemsExclude.Contains(p.BandCode)).
                           Select(p => new LookupModel
                           {
                               LookupCode = p.BandCode,
                               LookupName = p.BandCode + " - " + (LanguageId == Languages.Arabic ? p.Arabic_Name : p.Name)
                           }).ToList();
        }

        #endregion


        /// <summary>
        /// Returns the first value produced by Emp_GetDayOffAndHoliday for the range, or null when
        /// the procedure returns no row.
        /// </summary>
        public int? GetDayOffandHolidayCount(DateTime startDate, DateTime endDate, int employeeCode)
        {

            return _dbContext.Emp_GetDayOffAndHoliday(startDate, endDate, employeeCode).FirstOrDefault();
        }



        /// <summary>
        /// Same pattern as GetDayOffandHolidayCount, but calls Emp_GetHolidayCount. It yields null
        /// when no value comes back.
        /// </summary>
        public int? GetEmpHolidayCount(DateTime startDate, DateTime endDate, int employeeCode)
        {

            return _dbContext.Emp_GetHolidayCount(startDate, endDate, employeeCode).FirstOrDefault();
        }


        /// <summary>
        /// Same pattern again, using Emp_GetDayOffCount. It yields null when no value comes back.
        /// </summary>
        public int? GetEmpDayOffCount(DateTime startDate, DateTime endDate, int employeeCode)
        {

            return _dbContext.Emp_GetDayOffCount(startDate, endDate, employeeCode).FirstOrDefault();
        }

        /// <summary>
        /// Decides whether the payslip for a year and month can be shown. The send-notification
        /// setting takes precedence. If it is off, the closing-month setting applies. If both are
        /// off, the result depends on today's day of month. All three settings are read first, so
        /// DisplayPaySlipFromDayInMonth must convert to Int16 even when the other settings decide
        /// the result.
        /// </summary>
        public bool CheckSendedNotificationForSalary(int year, int month)
        {
            ConfigParameterRepository config = new ConfigParameterRepository(ConnectionString,LanguageId);
            PaySlipNotificationRepository PaySlipRepository = new PaySlipNotificationRepository(ConnectionString, LanguageId);
            bool IsPeriodSendNotif = Convert.ToBoolean(config.GetById("DisplayPaySlipAfterSendNotif").ConfigValue);
            bool IsClosingPeriod = Convert.ToBoolean(config.GetById("DisplayPaySlipAfterClosingMonth").ConfigValue);
            Int16 dayInMonth = Convert.ToInt16(config.GetById("DisplayPaySlipFromDayInMonth").ConfigValue);
            if (IsPeriodSendNotif)
            {
                // When the send-notification setting is on, the answer is exactly what
                // CheckIsSendNotification returns for the same year and month; the closing setting
                // is not consulted.
                var result = PaySlipRepository.CheckIsSendNotification(year, month);
                return result;
            }
            else if (IsClosingPeriod)
            {
                // This branch returns the same value that CheckClosingPeriod gives for the year
                // and month.
                if (CheckClosingPeriod(year, month))
                    return true;
                else
                    return false;
            }
            else if (!IsClosingPeriod && !IsPeriodSendNotif)
            {
                // This branch looks only at the current date's day, not at the year or month
                // arguments. For example, with a threshold of 25, the 20th of any month returns
                // false, and the 25th or later returns true.
                var dayOfMonth = DateTime.Now.Day;
                if (dayInMonth > dayOfMonth)
                    return false;
                else
                    return true;
            }
            else
                return false;


        }
    }
}
