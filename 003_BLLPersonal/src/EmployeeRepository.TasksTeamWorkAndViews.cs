/*
 * Reads employee data for screens about tasks, team members, calendars and an employee's record
 * history, each method opening its own query and returning plain models. Entity Framework queries
 * through the two data contexts cover task assignment, direct reports and HR-user checks. Dapper
 * queries built as SQL text cover contracts, promotions, health cards, health insurance,
 * qualifications and time permissions. GetTeamWorkEvents builds on GetTeamWork, and no other state
 * passes between the methods. Display names are built as "code - name", and LanguageId picks the
 * Arabic or English text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using BLL.Base;
using BLL.Common;
using DAL.Personal;
using Dapper;
using Models.Common;
using Models.Personal;
using DAL.Common;
using Models.Base;
using DALTATOArchitectureBase.ExtensionMethods;
using System.Data.SqlClient;
using Models.Attendance;
using DAL.Base45;

namespace BLL.Personal
{
    public partial class EmployeeRepository : BaseRepository, IRepository<EmployeeModel, int>, IDisposable
    {
        /// <summary>
        /// Returns employees from userEmployee filtered by whether they have tasks, by status, and
        /// optionally by department and section, with only codes and display names filled in. With
        /// empNotTask false it keeps employees who have a task. With it true it keeps those who
        /// have none. taskDate narrows which tasks count, and when it is null every task row
        /// counts. Each WhereIf adds its filter only when its condition holds.
        /// </summary>
        public List<EmployeeModel> GetEmployeesHaveTasks(List<int> userEmployee, string country,
         bool active, string departmentCode, string sectionCode, bool empNotTask, DateTime? taskDate)
        {
            // Holds the codes of active HR statuses. They are only used in the active filter for
            // countries other than "EG".
            List<int> statusList;
            using (IDbConnection connection = new SqlConnection(ConnectionString))
            {
                // Read with Dapper on its own connection before the EF query runs, so the list is
                // already in memory when the query captures it.
                statusList = connection.Query<int>("SELECT HRStatusCode from HRStatus where HRActive=1", (object)null, null, true).ToList();
            }
            // Compared with ResignationDate by both the active and the inactive filter, so each
            // treats a resignation dated today as matching.
            DateTime todayDate = DateTime.Today.Date;
            // Materialized first so the employee query can test membership against a local list. A
            // code can appear once per task, and repeats do not change the Contains test.
            List<int?> listEmployeeCodeHaveTasks = dbContext.Tasks
                .WhereIf(taskDate != null, x => x.Date == taskDate).Select(p => p.EmployeeCode).ToList();
            // An employee with no resignation date passes the date filter whether active is true
            // or false. With active false, no status filter is applied at all.
            List<EmployeeModel> employeeList = _dbContext.Employees
             .Where(p => userEmployee.Contains(p.EmployeeCode))
            .WhereIf(!empNotTask, p => listEmployeeCodeHaveTasks.Contains(p.EmployeeCode))
            .WhereIf(empNotTask, p => !listEmployeeCodeHaveTasks.Contains(p.EmployeeCode))
            .WhereIf(active, p => country == "EG" ? p.Active == 1 : statusList.Contains(p.HRStatusCode.Value))
            .WhereIf(active, p => p.ResignationDate == null || p.ResignationDate >= todayDate)
            .WhereIf(!active, p => p.ResignationDate == null || p.ResignationDate <= todayDate)
            .WhereIf(departmentCode != "", d => d.DepartmentCode == departmentCode)
            .WhereIf(sectionCode != "", s => s.SectionCode == sectionCode)
            .Select(s => new EmployeeModel()
            {
                EmployeeCode = s.EmployeeCode,
                Name = s.EmployeeCode + " - " + s.Name,
                Arabic_Name = s.EmployeeCode + " - " + s.Arabic_Name,
                UserFullName = LanguageId == Languages.Arabic ? s.EmployeeCode + " - " + s.Arabic_Name : s.EmployeeCode + " - " + s.Name
            }).ToList();
            // For employee 1024 named "Ali", Name comes out as "1024 - Ali", and UserFullName
            // repeats either the English or the Arabic form depending on LanguageId.
            return employeeList;
        }

        /// <summary>
        /// Returns the employees whose EmployeesExtend row names employeeCode as manager, with
        /// contact details, birth date and a position name in the current language. An employee
        /// with no such reports gets an empty list.
        /// </summary>
        public List<EmployeeModel> GetTeamWork(int employeeCode)
        {

            // Only direct reports are found here. Reports of those reports are not followed.
            var listEmployeeCodes = dbContext.EmployeesExtend.Where(p => p.ManagerCode == employeeCode).Select(p => p.EmployeeExtendCode).ToList();
            // The list of report codes is in memory, so this runs as one query for all of them
            // rather than one per member.
            var teamWork = _dbContext.Employees.Where(p => listEmployeeCodes.Contains(p.EmployeeCode)).Select(p => new EmployeeModel()
            {
                EmployeeCode = p.EmployeeCode,
                Name = p.EmployeeCode + " - " + p.Name,
                Arabic_Name = p.EmployeeCode + " - " + p.Arabic_Name,
                UserFullName = LanguageId == Languages.Arabic ? (p.EmployeeCode + " - " + p.Arabic_Name) : (p.EmployeeCode + " - " + p.Name),
                Mobile = p.Mobile,
                EMail = p.EMail,
                PositionCode = p.PositionCode,
                BirthDate = p.BirthDate
            }).ToList();
            // A code repeated across members is passed more than once, which does not change which
            // position rows match.
            var listPositionsCodes = teamWork.Select(x => x.PositionCode).ToList();
            // All needed positions are loaded in one query and matched to members in memory below.
            var listPositions = _dbContext.Positions.Where(p => listPositionsCodes.Contains(p.PositionCode)).ToList();
            teamWork.ForEach(p =>
            {
                // Each member is matched to the position row with the same code from the list just
                // loaded; a member with no such row keeps no position name.
                p.PositionName = LanguageId == Languages.Arabic ? listPositions.FirstOrDefault(x => x.PositionCode == p.PositionCode)?.Arabic_Name : listPositions.FirstOrDefault(x => x.PositionCode == p.PositionCode)?.Name;
            });

            // The same list is reused by GetTeamWorkEvents, which reads UserFullName and BirthDate
            // from it.
            return teamWork;
        }
        /// <summary>
        /// Builds calendar events that combine each direct report's birthday in the current year
        /// with every row of HolidaysMap. Birthdays are colored "Green" and holidays carry the
        /// color value "Holiday".
        /// </summary>
        public List<EventModel> GetTeamWorkEvents(int employeeCode)
        {
            // Uses the already-localized UserFullName from GetTeamWork as each birthday event's
            // title.
            var teamWork = GetTeamWork(employeeCode);

            // The birth date is shifted by the year difference, so a birth date of 1990-05-10
            // becomes 2024-05-10 when today is in 2024. With AddYears, a 29 February birth date
            // falls on 28 February in a non-leap year. A null birth date becomes
            // DateTime.MinValue, which shifts to 1 January of the current year.
            var events = teamWork.Select(p => new EventModel()
            {
                Title = p.UserFullName,
                Start = p.BirthDate.GetValueOrDefault().AddYears(DateTime.Today.Year - p.BirthDate.GetValueOrDefault().Year),
                End = p.BirthDate.GetValueOrDefault().AddYears(DateTime.Today.Year - p.BirthDate.GetValueOrDefault().Year),
                IsAllDay = true,
                Color = "Green"
            }).ToList();
            // Uses DapperDataLayer and the configured connection string rather than
            // ConnectionString. It reads every holiday row with no date filter, so holidays of any
            // year are included.
            var Holidays = DapperDataLayer.Query<HolidaysMapModel>(CommonFunctions.GetConnectionStringByConfig(), "SELECT * FROM HolidaysMap");
            // Events for holidays with no DayDate get DateTime.MinValue as both start and end.
            events.AddRange(Holidays.Select(p => new EventModel()
            {
                Title = LanguageId == Languages.Arabic ? p.Arabic_Name : p.Name,
                Start = p.DayDate.GetValueOrDefault(),
                End = p.DayDate.GetValueOrDefault(),
                IsAllDay = true,
                Color = "Holiday"
            }));
            // Birthday events come first, followed by holidays in the order the query returned
            // them.
            return events;
        }

        #region Employee Subcontract

        /// <summary>
        /// Returns the employee's main contract as the first rows, followed by one row for each
        /// subcontract, all in the same view shape. With financialAuthority false, neither query
        /// selects Amount, so that property keeps its default value.
        /// </summary>
        public List<EmployeesSubContractsView> GetAllEmployeesSubContractsView(int? EmployeeCode, bool financialAuthority = true)
        {
            var EmployeesSubContractsView = new List<EmployeesSubContractsView>();
            try
            {
                // Both queries share this one connection, built from ConnectionString rather than
                // the configured string used by the methods below.
                using (IDbConnection connection = new SqlConnection(ConnectionString))
                {
                    StringBuilder StrQuery = new StringBuilder();

                    StrQuery.AppendLine("SELECT Employee.Name as Employee_NameEN,Employee.Arabic_Name as Employee_NameAR,");
                    StrQuery.AppendLine("Employee.ContractDate as ContractDate,Employee.ContractExpireDate as ContractExpireDate,");
                    // The trailing comma here, and the absence of one on the line it follows, keep
                    // the select list valid with or without the column.
                    if (financialAuthority) StrQuery.AppendLine("Employee.TotalSalary as Amount, ");
                    StrQuery.AppendLine("CostCenter.Name as CostCenterNameEN,CostCenter.Arabic_Name as CostCenterNameAR,");
                    StrQuery.AppendLine("Cont.Name as Contract_NameEN,Cont.Arabic_Name as Contract_NameAR,Cont.ContractCode as ContractCode,");
                    StrQuery.AppendLine("Section.Name as Section_NameEN,Section.Arabic_Name as Section_NameAR,");
                    StrQuery.AppendLine("Position.Name as Position_NameEN,Position.Arabic_Name as Position_NameAR,");
                    StrQuery.AppendLine("Currencie.Name as Currencie_NameEN,Currencie.Arabic_Name as Currencie_NameAR,");
                    StrQuery.AppendLine("empMang.Name as Mangar_NameEN,empMang.Arabic_Name as  Mangar_NameAR,");
                    StrQuery.AppendLine("ContractGroup.Name as ConGr_NameEN,ContractGroup.Arabic_Name as  ConGr_NameAR");

                    StrQuery.AppendLine("FROM Employees Employee");
                    // These inner joins drop the main contract row if the employee has no matching
                    // contract, section, position or EmployeesExtend row. The left joins only
                    // leave the joined names empty.
                    StrQuery.AppendLine("INNER JOIN Contract Cont ON Employee.ContractCode = Cont.ContractCode");
                    StrQuery.AppendLine("INNER JOIN Sections Section ON Employee.SectionCode = Section.SectionCode");
                    StrQuery.AppendLine("INNER JOIN Positions Position ON Employee.PositionCode = Position.PositionCode");
                    StrQuery.AppendLine("left JOIN Currencies Currencie ON Employee.CurrencyCode = Currencie.CurrencyCode");
                    StrQuery.AppendLine("INNER JOIN EmployeesExtend EmployeesExtend ON EmployeesExtend.EmployeeExtendCode = Employee.EmployeeCode");
                    StrQuery.AppendLine("left JOIN Employees as empMang ON empMang.EmployeeCode = EmployeesExtend.ManagerCode");
                    // For the main contract, the group comes from the contract's
                    // ContractGroupCode. For subcontracts, it comes from the subcontract's own
                    // SubContractGroupCode.
                    StrQuery.AppendLine("left JOIN SubContractGroups as ContractGroup ON ContractGroup.SubContractGroupCode = Cont.ContractGroupCode");
                    StrQuery.AppendLine("left JOIN CostCenter as CostCenter ON CostCenter.CostCenter = Employee.CostCenter");



                    StrQuery.AppendLine("WHERE Employee.EmployeeCode=@EmployeeCode");

                    // Assigned before the subcontract query runs, so if the second query fails,
                    // the catch still returns these main rows.
                    EmployeesSubContractsView = connection.Query<EmployeesSubContractsView>(StrQuery.ToString(), new { EmployeeCode }, null, true).ToList();

                    StringBuilder StrQuerySub = new StringBuilder();

                    StrQuerySub.AppendLine("SELECT EmSub.SubContractDate as ContractDate,EmSub.SubContractExpireDate as ContractExpireDate,");
                    if (financialAuthority) StrQuerySub.AppendLine("EmSub.Amount as Amount,");
                    StrQuerySub.AppendLine("SubConGr.Name as ConGr_NameEN,SubConGr.Arabic_Name as ConGr_NameAR,");
                    StrQuerySub.AppendLine("Cont.Name as Contract_NameEN,Cont.Arabic_Name as Contract_NameAR,Cont.ContractCode as ContractCode,");
                    StrQuerySub.AppendLine("Section.Name as Section_NameEN,Section.Arabic_Name as Section_NameAR,");
                    StrQuerySub.AppendLine("Position.Name as Position_NameEN,Position.Arabic_Name as Position_NameAR,");
                    StrQuerySub.AppendLine("Currencie.Name as Currencie_NameEN,Currencie.Arabic_Name as Currencie_NameAR,");
                    StrQuerySub.AppendLine("Employee.Name as Employee_NameEN,Employee.Arabic_Name as Employee_NameAR,");
                    StrQuerySub.AppendLine("CostCenter.Name as CostCenterNameEN,CostCenter.Arabic_Name as CostCenterNameAR,");
                    StrQuerySub.AppendLine("manger.Name as Mangar_NameEN,manger.Arabic_Name as Mangar_NameAR");

                    StrQuerySub.AppendLine("FROM EmployeesSubContracts EmSub");
                    // Only the contract join is inner here, so a subcontract row is dropped only
                    // when its SubContractCode has no contract.
                    StrQuerySub.AppendLine("INNER JOIN Contract Cont ON EmSub.SubContractCode = Cont.ContractCode");
                    StrQuerySub.AppendLine("left JOIN SubContractGroups SubConGr ON EmSub.SubContractGroupCode = SubConGr.SubContractGroupCode");
                    StrQuerySub.AppendLine("left JOIN Sections Section ON EmSub.SectionCode = Section.SectionCode");
                    StrQuerySub.AppendLine("left JOIN Positions Position ON EmSub.SubContractPositionCode = Position.PositionCode");
                    StrQuerySub.AppendLine("left JOIN Currencies Currencie ON EmSub.CurrencyCode = Currencie.CurrencyCode");
                    StrQuerySub.AppendLine("left JOIN Employees Employee ON EmSub.EmployeeCode = Employee.EmployeeCode");
                    StrQuerySub.AppendLine("left JOIN Employees manger ON EmSub.ManagerCode = manger.EmployeeCode");
                    StrQuerySub.AppendLine("left JOIN CostCenter as CostCenter ON CostCenter.CostCenter = EmSub.CostCenter");


                    StrQuerySub.AppendLine("WHERE EmSub.EmployeeCode=@EmployeeCode");

                    var EmployeesSubContractsViewSub = connection.Query<EmployeesSubContractsView>(StrQuerySub.ToString(), new { EmployeeCode }, null, true).ToList();

                    // Appending keeps the main contract row ahead of the subcontract rows.
                    EmployeesSubContractsView.AddRange(EmployeesSubContractsViewSub);
                }
            }
            catch (Exception ex)
            {
                // Any exception ends the method with whatever rows were gathered so far, which is
                // empty if the first query failed.
                return EmployeesSubContractsView;
            }

            return EmployeesSubContractsView;
        }

        #endregion
        /// <summary>
        /// Returns every promotion row of the employee with old and new level, section, position
        /// and location names. Salaries are included only when financialAuthority is true. Any
        /// exception yields an empty list.
        /// </summary>
        public List<EmployeesPromotionsView> GetEmployeesPromotionView(int? EmployeeCode, bool financialAuthority)
        {

            try
            {
                using (IDbConnection connection = new SqlConnection(CommonFunctions.GetConnectionStringByConfig()))
                {
                    StringBuilder StrQuery = new StringBuilder();
                    StrQuery.AppendLine("SELECT Promotion.PromotionDate , Promotion.OldLevel ,Promotion.NewLevel,");
                    // Leaving out the salary columns leaves OldSalary and NewSalary at their
                    // defaults in the returned models.
                    if (financialAuthority) StrQuery.AppendLine("Promotion.OldSalary , Promotion.NewSalary ,");
                    StrQuery.AppendLine("OldSection.Name as OldSection_NameEN,OldSection.Arabic_Name as OldSection_NameAR,");
                    StrQuery.AppendLine("NewSection.Name as NewSection_NameEN,NewSection.Arabic_Name as NewSection_NameAR,");
                    StrQuery.AppendLine("OldPosition.Name as OldPosition_NameEN,OldPosition.Arabic_Name as OldPosition_NameAR,");
                    StrQuery.AppendLine("NewPosition.Name as NewPosition_NameEN,NewPosition.Arabic_Name as NewPosition_NameAR,");
                    StrQuery.AppendLine("OldLocation.Name as OldLocation_NameEN ,OldLocation.Arabic_Name as OldLocation_NameAR,");
                    StrQuery.AppendLine("NewLocation.Name as NewLocation_NameEN ,NewLocation.Arabic_Name as NewLocation_NameAR");

                    StrQuery.AppendLine("FROM Promotions Promotion");
                    // All six joins are inner, so a promotion whose old or new section, position
                    // or location has no matching row is left out entirely.
                    StrQuery.AppendLine("INNER JOIN Sections OldSection ON Promotion.OldSection = OldSection.SectionCode");
                    StrQuery.AppendLine("INNER JOIN Sections NewSection ON Promotion.NewSection = NewSection.SectionCode");
                    StrQuery.AppendLine("INNER JOIN Positions NewPosition ON Promotion.NewPosition = NewPosition.PositionCode");
                    StrQuery.AppendLine("INNER JOIN Positions OldPosition ON Promotion.OldPosition = OldPosition.PositionCode");
                    StrQuery.AppendLine("INNER JOIN Location OldLocation ON Promotion.OldLocation = OldLocation.LocationCode");
                    StrQuery.AppendLine("INNER JOIN Location NewLocation ON Promotion.NewLocation = NewLocation.LocationCode");

                    StrQuery.AppendLine("WHERE Promotion.EmployeeCode=@EmployeeCode");


                    var EmployeesPromotionsView = connection.Query<EmployeesPromotionsView>(StrQuery.ToString(), new { EmployeeCode }, null, true).ToList();

                    return EmployeesPromotionsView;
                }
            }
            catch (Exception ex)
            {
                return new List<EmployeesPromotionsView>();
            }
        }
        /// <summary>
        /// Returns the employee's first health card row. When there is none, the result is null.
        /// When the query throws, the result is a new empty model, so callers have to handle both
        /// shapes.
        /// </summary>
        public HealthCardModel GetEmployeeHealthCard(int? EmployeeCode)
        {

            try
            {
                using (IDbConnection connection = new SqlConnection(CommonFunctions.GetConnectionStringByConfig()))
                {
                    StringBuilder StrQuery = new StringBuilder();
                    StrQuery.AppendLine("SELECT EmployeeCode,CardNumber,IssueDate,ExpireDate,IssuePlace");
                    StrQuery.AppendLine("From HealthCard");
                    StrQuery.AppendLine("WHERE EmployeeCode=@EmployeeCode");

                    // FirstOrDefault takes only one row, and no ORDER BY decides which one when
                    // the employee has several.
                    var EmployeeHealthCard = connection.Query<HealthCardModel>(StrQuery.ToString(), new { EmployeeCode }, null, true).FirstOrDefault();

                    return EmployeeHealthCard;
                }
            }
            catch (Exception ex)
            {
                return new HealthCardModel();
            }
        }
        /// <summary>
        /// Returns one comprehensive health insurance row with its type names, following the same
        /// rules as the health card: null when no row matches, and an empty model when the query
        /// throws.
        /// </summary>
        public ComprehensiveHealthInsuranceModel GetComprehensiveHealthInsuranceData(int? EmployeeCode)
        {

            try
            {
                using (IDbConnection connection = new SqlConnection(CommonFunctions.GetConnectionStringByConfig()))
                {
                    StringBuilder StrQuery = new StringBuilder();
                    StrQuery.AppendLine("select HealthInsurance.EmployeeCode ,HealthInsurance.ComprehensiveHealthInsuranceTypeCode,");
                    StrQuery.AppendLine("HealthInsurance.ComprehensiveHealthInsuranceSalary,HealthInsurance.ComprehensiveHealthInsuranceCompanyShare,");
                    StrQuery.AppendLine("HealthInsurance.ComprehensiveHealthInsuranceEmployeeShare,HealthInsurance.ComprehensiveHealthInsuranceWifeShare,");
                    StrQuery.AppendLine("HealthInsurance.ComprehensiveHealthInsuranceDependentsShare,HealthInsurance.ComprehensiveHealthInsuranceIssueDate,");
                    StrQuery.AppendLine("HealthInsurance.ComprehensiveHealthInsuranceIDNumber,HealthInsurance.ComprehensiveHealthInsuranceIssuePlace,");
                    StrQuery.AppendLine("InsuranceType.Name as InsuranceTypeName,InsuranceType.Arabic_Name as InsuranceTypeArabic_Name");
                    StrQuery.AppendLine("from EmployeeComprehensiveHealthInsurance HealthInsurance ");
                    // An inner join, so an insurance row whose type code has no type row is not
                    // returned.
                    StrQuery.AppendLine("join ComprehensiveHealthInsuranceTypes  InsuranceType on  InsuranceType.ComprehensiveHealthInsuranceTypeCode=HealthInsurance.ComprehensiveHealthInsuranceTypeCode");
                    StrQuery.AppendLine("WHERE EmployeeCode=@EmployeeCode");

                    var EmployeeHealthInsurance = connection.Query<ComprehensiveHealthInsuranceModel>(StrQuery.ToString(), new { EmployeeCode }, null, true).FirstOrDefault();

                    return EmployeeHealthInsurance;
                }
            }
            catch (Exception ex)
            {
                return new ComprehensiveHealthInsuranceModel();
            }
        }
        /// <summary>
        /// Returns the employee's education rows with names for university, faculty, qualification,
        /// specialization and grade. The source table depends on configuration. Any exception
        /// during the query yields an empty list.
        /// </summary>
        public List<EmployeesQualificationsView> GetEmployeesQualificationView(int? EmployeeCode)
        {

            //if feature is actived get qualification data from payroll database
            var configParameterRepository = new ConfigParameterRepository(ConnectionString, LanguageId);
            // Read outside the try block, so a failure while loading or converting this config
            // value propagates to the caller instead of returning an empty list.
            int feature = Convert.ToInt32(configParameterRepository.GetById("QualificationsRead").ConfigValue);
            // True only when the config value equals 91 and CommonFunctions.IsReadFromPayRoll also
            // returns true. Any other combination reads EmployeeEducationData.
            bool isOriginalPayrollDatabase = feature == 91 && CommonFunctions.IsReadFromPayRoll();

            try
            {
                using (IDbConnection connection = new SqlConnection(CommonFunctions.GetConnectionStringByConfig()))
                {
                    StringBuilder StrQuery = new StringBuilder();
                    StrQuery.AppendLine("SELECT");
                    StrQuery.AppendLine("University.Name as University_NameEN,University.Arabic_Name as University_NameAR,");
                    StrQuery.AppendLine("Faculty.Name as Faculty_NameEN,Faculty.Arabic_Name as Faculty_NameAR,");
                    StrQuery.AppendLine("Qualification.Name as Qualification_NameEN,Qualification.Arabic_Name as Qualification_NameAR,");
                    StrQuery.AppendLine("Specialization.Name as Specialization_NameEN ,Specialization.Arabic_Name as Specialization_NameAR,");
                    StrQuery.AppendLine("Grade.Name as Grade_NameEN ,Grade.Arabic_Name as Grade_NameAR,");
                    // No trailing comma here, because the optional fine specialization line starts
                    // with its own comma.
                    StrQuery.AppendLine("EmployeeEducation.gradeYear as GradeYear ");
                    if (!isOriginalPayrollDatabase)
                    {
                        StrQuery.AppendLine(",FineSpecialization.Name as FineSpecialization_NameEN ,FineSpecialization.Arabic_Name as FineSpecialization_NameAR");
                        StrQuery.AppendLine("FROM EmployeeEducationData EmployeeEducation");
                    }
                    else
                    {
                        // In this branch there are no fine specialization columns or join, so
                        // those properties keep their defaults.
                        StrQuery.AppendLine("FROM EmployeeEducationFullData EmployeeEducation");
                    }
                    // All lookups are left joins, so an education row is kept even when a code has
                    // no matching name row.
                    StrQuery.AppendLine("Left JOIN Universities University ON EmployeeEducation.UniversityCode = University.UniversityCode");
                    StrQuery.AppendLine("Left JOIN Faculties Faculty ON EmployeeEducation.FacultyCode = Faculty.FacultyCode");
                    StrQuery.AppendLine("Left JOIN Qualifications Qualification ON EmployeeEducation.QualificationCode = Qualification.QualificationCode");
                    StrQuery.AppendLine("Left JOIN Specializations Specialization ON EmployeeEducation.SpecializationCode = Specialization.SpecializationCode");
                    StrQuery.AppendLine("Left JOIN Grades Grade ON EmployeeEducation.GradeCode = Grade.GradeCode");
                    if (!isOriginalPayrollDatabase) StrQuery.AppendLine("Left JOIN FineSpecializations FineSpecialization ON EmployeeEducation.FineSpecializationCode = FineSpecialization.FineSpecializationCode");
                    StrQuery.AppendLine(" WHERE EmployeeEducation.EmployeeCode=@EmployeeCode");


                    var EmployeeproView = connection.Query<EmployeesQualificationsView>(StrQuery.ToString(), new { EmployeeCode }, null, true).ToList();

                    return EmployeeproView;
                }
            }
            catch (Exception ex)
            {
                return new List<EmployeesQualificationsView>();
            }
        }
        /// <summary>
        /// Returns the employee's time permissions with type and kind names. It is narrowed by
        /// permission type and by year only when those arguments are not null. Any exception yields
        /// an empty list.
        /// </summary>
        public List<EmployeesPermissionsView> GetEmployeesPermissions(int? EmployeeCode, byte? timePermissionTypeCode, int? year)
        {

            try
            {
                using (IDbConnection connection = new SqlConnection(CommonFunctions.GetConnectionStringByConfig()))
                {
                    StringBuilder StrQuery = new StringBuilder();
                    StrQuery.AppendLine("SELECT");
                    StrQuery.AppendLine("TimePermission.PermissionsDate ,TimePermission.TimeFrom ,");
                    StrQuery.AppendLine("TimePermission.TimeTo ,TimePermission.TotalMinutes,");
                    StrQuery.AppendLine("PermissionsType.Name as PermissionType_NameEN,PermissionsType.Arabic_Name as PermissionType_NameAR,");
                    StrQuery.AppendLine("PermissionsKind.Name as PermissionsKind_NameEN,PermissionsKind.Arabic_Name as PermissionsKind_NameAR,Reason");

                    StrQuery.AppendLine("FROM TimePermissions TimePermission");
                    StrQuery.AppendLine("INNER JOIN TimePermissionsTypes PermissionsType ON TimePermission.TimePermissionCode = PermissionsType.TimePermissionCode");
                    // Both joins are inner, so a permission whose type or kind has no lookup row
                    // is dropped.
                    StrQuery.AppendLine("INNER JOIN TimePermissionsKinds PermissionsKind ON TimePermission.ComeLateOrOutEarly = PermissionsKind.ComeLateOrOutEarly");
                    StrQuery.AppendLine("WHERE TimePermission.EmployeeCode=@EmployeeCode ");
                    // Null adds no clause, so permissions of every type are returned.
                    if (timePermissionTypeCode != null)
                    {
                        StrQuery.AppendLine("and TimePermission.TimePermissionCode=@TimePermissionCode");

                    }
                    // PYear is matched against year, for example 2024. Null returns all years.
                    if (year != null)
                    {
                        StrQuery.AppendLine(" and  TimePermission.PYear=@year");
                    }
                    // The parameter object always carries all three values, while the SQL only
                    // references those whose clauses were appended above.
                    var EmployeeproView = connection.Query<EmployeesPermissionsView>(StrQuery.ToString(), new { EmployeeCode, TimePermissionCode = timePermissionTypeCode, year }, null, true).ToList();

                    return EmployeeproView;
                }
            }
            catch (Exception ex)
            {
                return new List<EmployeesPermissionsView>();
            }
        }

        /// <summary>
        /// True when at least one security user of the HR user type is linked to this employee
        /// code.
        /// </summary>
        public bool IsHrManger(int employeeCode)
        {
            bool result = _dbContext.SecurityUsers.Any(w => w.UserTypeCode == (byte)UserType.HR && w.EmployeeCode == employeeCode);

            return result;
        }

        /// <summary>
        /// Returns organization codes and hiring dates for the listed employee codes, with no name
        /// fields filled. Codes that match no employee are skipped, so the result can be shorter
        /// than the input, and its order is whatever the query returns.
        /// </summary>
        public List<EmployeeModel> GetEmployeesByEmpCodesList(List<int> empList)
        {
            List<EmployeeModel> empsList = _dbContext.Employees.Where(p => empList.Contains(p.EmployeeCode)).Select(s => new EmployeeModel()
            {
                EmployeeCode = s.EmployeeCode,
                PositionCode = s.PositionCode,
                SectionCode = s.SectionCode,
                LevelCode = s.LevelCode,
                HiringDate = s.HiringDate,
                HiringDateHijri = s.HiringDateHijri,
                LocationCode = s.LocationCode
            }).ToList();
            return empsList;
        }

    }
}
