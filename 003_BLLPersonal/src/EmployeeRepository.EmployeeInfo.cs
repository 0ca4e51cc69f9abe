/*
 * Loads one employee's profile into an EmployeeModel. The full form reads a title-display setting,
 * then runs a single raw SQL query through Dapper over a new connection built from the Entity
 * Framework context's connection string. The hierarchy form uses a LINQ projection over the
 * context instead, and then looks up the user id separately. Both use the repository's LanguageId:
 * the value 1 selects Arabic text and any other value selects English. Both return null when no
 * employee matches.
 */
using DAL.Common;
using DAL.Personal;
using Dapper;
using Models.Personal;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using BLL.Base;

namespace BLL.Personal
{
    public partial class EmployeeRepository : BaseRepository, Base.IRepository<EmployeeModel, int>
    {
        /// <summary>
        /// Builds the whole profile in one round trip, with lookup names, manager, user account,
        /// foundation and status. The country argument only changes how StatusEmp is worked out.
        /// </summary>
        public EmployeeModel GetEmployeeInfo(int employeeId, string country = null)
        {

            #region display employee tittle

            // Single throws if no DisplayEmployeeTitle row exists or if several do, so the method
            // fails before any SQL runs.
            var tittleConfig = dbContext.ConfigParameters.Single(p => p.ConfigKey == "DisplayEmployeeTitle");
              // A setting that cannot convert to bool throws here. The result becomes
              // @DisplayEmployeeTitle, which decides whether name columns get a title prefix.
              var value = Convert.ToBoolean(tittleConfig.ConfigValue);
            #endregion
            // The using block disposes the connection on return or on exception; Dapper opens a
            // closed connection for the call.
            using (IDbConnection cn = new SqlConnection(_dbContext.Database.Connection.ConnectionString))
            {
                StringBuilder query = new StringBuilder();
                // Name follows the language and may carry a title. For example, with titles on,
                // English selected, prefix ShortName 'Dr' and e.Name 'Ali', the result is 'Dr
                // Ali'. With no prefix row, COALESCE gives '' and the result is ' Ali', with a
                // leading space.
                query.AppendLine(" SELECT  CASE WHEN @LanguageId = 1 ");
                query.AppendLine(" THEN CASE WHEN @DisplayEmployeeTitle = 1 THEN COALESCE(Prefix.ShortArabicName, '') + ' ' ELSE '' END + e.Arabic_Name ");
                query.AppendLine(" ELSE CASE WHEN @DisplayEmployeeTitle = 1 THEN COALESCE(Prefix.ShortName, '') + ' ' ELSE '' END + e.Name END AS Name,");
                // English_Name and Arabic_Name ignore @LanguageId, so both forms are always
                // returned, with the same title rule as Name.
                query.AppendLine(" CASE WHEN @DisplayEmployeeTitle = 1 THEN COALESCE(Prefix.ShortName, '') + ' ' ELSE '' END + e.Name AS English_Name,  ");
                query.AppendLine(" CASE WHEN @DisplayEmployeeTitle = 1 THEN COALESCE(Prefix.ShortArabicName, '') + ' ' ELSE '' END + e.Arabic_Name AS Arabic_Name,  ");
                query.AppendLine(" CASE WHEN @LanguageId = 1 THEN l.Arabic_Name ELSE l.Name END AS LevelName, ");
                query.AppendLine(" CASE WHEN @LanguageId = 1 THEN d.Arabic_Name ELSE d.Name END AS DepartmentName,d.Name AS DepartmentNameEn,  d.Arabic_Name AS DepartmentNameAr,");
                query.AppendLine(" CASE WHEN @LanguageId = 1 THEN s.Arabic_Name ELSE s.Name END AS SectionName,");
                query.AppendLine(" CASE WHEN @LanguageId = 1 THEN g.Arabic_Name ELSE g.Name END AS GeneralTypeName,");
                query.AppendLine(" CASE WHEN @LanguageId = 1 THEN cc.Arabic_Name ELSE cc.Name END AS CostCenterName,");
                query.AppendLine(" s.Name AS SectionNameEn, s.Arabic_Name AS SectionNameAr, e.BirthDate,");
                query.AppendLine(" CASE WHEN @LanguageId = 1 THEN p.Arabic_Name ELSE p.Name END AS PositionName, p.Arabic_Name AS PositionNameAr,  ");
                // COALESCE turns a missing manager into an empty string rather than null.
                query.AppendLine(" COALESCE(dm.Name, '') AS DirectManagerName,");
                query.AppendLine(" COALESCE(dm.Arabic_Name, '') AS DirectManagerNameAr,  ");
                query.AppendLine(" CASE WHEN @LanguageId = 1 THEN loc.Arabic_Name ELSE loc.Name END AS LocationName,");
                query.AppendLine(" CASE WHEN @LanguageId = 1 THEN div.Arabic_Name ELSE div.Name END AS DivisionName,");
                query.AppendLine(" CASE WHEN @LanguageId = 1 THEN n.Arabic_Name ELSE n.Name END AS NationalityName,");
                query.AppendLine(" e.SectionCode,  e.LevelCode,e.EmployeeCode,e.HiringDate,  e.HiringDateHijri,e.DepartmentCode, ");
                query.AppendLine(" e.DivisionCode, e.BankCode, e.LocationCode, e.GeneralTypeCode, ");
                query.AppendLine(" e.CostCenter,e.PositionCode,  e.TotalSalary,  e.Sex,   e.Mobile,  ee.ResidenceNumber, ");
                query.AppendLine(" e.ContractCode,e.LocationCode,e.ContractDate,  e.ContractExpireDate,  e.ContractExpireDateHijri,");
                query.AppendLine(" COALESCE(e.OutofattendanceMachine, 0) AS OutofattendanceMachine,  ");
                query.AppendLine(" ee.ResidenceExpireDate,ee.ResidenceExpireDateHijri, ee.LastStartDate,  ee.LastStartDateHijri,");
                // The email on the linked security user is preferred; the employee's own EMail is
                // used only when that is null or there is no user row.
                query.AppendLine(" COALESCE(empUser.Email, e.EMail) AS EMail,");
                query.AppendLine(" empUser.SecurityUserCode AS UserId,");
                query.AppendLine(" CASE WHEN @LanguageId = 1 THEN foundation.Arabic_Name ELSE foundation.Name END AS FoundationName,");
                // When @Country is 'EG', the status text comes from the Active flag as fixed
                // strings, in Arabic when @LanguageId is 1. For any other country, including null,
                // it comes from HRStatus, and an employee with no HRStatus row gets an empty string.
                query.AppendLine(" CASE  WHEN @Country = 'EG' THEN   CASE   WHEN e.Active = 1 THEN CASE WHEN @LanguageId = 1 THEN N'نشط' ELSE 'Active' END ELSE  CASE WHEN @LanguageId = 1 THEN N'غير نشط' ELSE 'Inactive' END END ELSE  CASE WHEN @LanguageId = 1  THEN COALESCE(HRSt.Arabic_Name, '') ELSE COALESCE(HRSt.Name, '') END END AS StatusEmp");
                // Every join is a LEFT JOIN, so a missing lookup row gives null columns and does
                // not drop the employee.
                query.AppendLine(" FROM Employees e");
                query.AppendLine(" LEFT JOIN EmployeesExtend ee ON e.EmployeeCode = ee.EmployeeExtendCode");
                query.AppendLine(" LEFT JOIN Divisions div ON e.DivisionCode = div.DivisionCode");
                query.AppendLine(" LEFT JOIN Departments d ON e.DepartmentCode = d.DepartmentCode");
                query.AppendLine(" LEFT JOIN Sections s ON e.SectionCode = s.SectionCode");
                query.AppendLine(" LEFT JOIN Nationality n ON e.NationalityCode = n.NationalityCode");
                query.AppendLine(" LEFT JOIN Positions p ON e.PositionCode = p.PositionCode");
                query.AppendLine(" LEFT JOIN GeneralTypes g ON e.GeneralTypeCode = g.GeneralTypeCode");
                query.AppendLine(" LEFT JOIN Levels l ON e.LevelCode = l.LevelCode");
                query.AppendLine(" LEFT JOIN Location loc ON e.LocationCode = loc.LocationCode");
                query.AppendLine(" LEFT JOIN CostCenter cc ON e.CostCenter = cc.CostCenter");
                // The manager comes through EmployeesExtend.ManagerCode, so an employee without an
                // extend row has no manager name.
                query.AppendLine(" LEFT JOIN SecurityUser dm ON ee.ManagerCode = dm.EmployeeCode");
                query.AppendLine(" LEFT JOIN SecurityUser empUser ON e.EmployeeCode = empUser.EmployeeCode");
                query.AppendLine(" LEFT JOIN EmployeeLaborOffice laborOffice ON e.EmployeeCode = laborOffice.EmployeeCode");
                query.AppendLine(" LEFT JOIN Establishments establishment ON establishment.EstablishmentCode = laborOffice.EstablishmentCode");
                // The foundation is reached through the chain labor office, then establishment,
                // then foundation, and stays null if any link is missing.
                query.AppendLine(" LEFT JOIN Foundations foundation ON foundation.FoundationCode = establishment.FoundationCode");
                query.AppendLine(" LEFT JOIN EmployeesData EmpData ON e.EmployeeCode = EmpData.EmployeeCode");

                // The title prefix is joined through EmployeesData, not through Employees
                // directly.
                query.AppendLine(" LEFT JOIN PrefixTypes Prefix ON EmpData.PrefixTypeCode = Prefix.PrefixTypeCode");
                query.AppendLine("  LEFT JOIN HRStatus HRSt ON e.HRStatusCode = HRSt.HRStatusCode ");
                query.AppendLine(" WHERE e.EmployeeCode = @EmployeeId;");
                // Dapper maps each column to the EmployeeModel property of the same name. A null
                // country is sent as NULL, so the 'EG' branch does not match. If a join matches
                // more than one row, only the first row returned is kept, and no ORDER BY sets
                // which one it is.
                var employee = cn.Query<EmployeeModel>(query.ToString(),
                    new
                    {
                        @EmployeeId = employeeId,
                        @LanguageId = (int)LanguageId,
                        @DisplayEmployeeTitle = value,
                        @Country = country
                    }).FirstOrDefault();
                // This is null when no employee has the given code.
                return employee;
            }

        }



        /// <summary>
        /// Returns a smaller profile with codes, dates, salary and location name, but no title
        /// prefix and no department or manager names.
        /// </summary>
        public EmployeeModel GetHirarchyEmployeeInfo(int employeeId)
        {
            // The projection is translated to SQL, so only these columns are read. A null
            // OutofattendanceMachine becomes false, the same as the COALESCE in GetEmployeeInfo.
            var employee = _dbContext.Employees.Where(emp => emp.EmployeeCode == employeeId).Select(
                emp => new EmployeeModel
                {
                    Name = (int)LanguageId == 1 ? emp.Arabic_Name : emp.Name,
                    EmployeeCode = emp.EmployeeCode,
                    English_Name = emp.Name,
                    Arabic_Name = emp.Arabic_Name,
                    LevelCode = emp.LevelCode,
                    BirthDate = emp.BirthDate,
                    HiringDate = emp.HiringDate,
                    HiringDateHijri = emp.HiringDateHijri,
                    LocationName = (int)LanguageId == 1 ? emp.Location.Arabic_Name : emp.Location.Name,
                    SectionCode = emp.SectionCode,
                    DepartmentCode = emp.DepartmentCode,
                    DivisionCode = emp.DivisionCode,
                    BankCode = emp.BankCode,
                    LocationCode = emp.LocationCode,
                    PositionCode = emp.PositionCode,
                    TotalSalary = emp.TotalSalary,
                    Sex = emp.Sex,
                    OutofattendanceMachine = emp.OutofattendanceMachine == null ? false : (bool)emp.OutofattendanceMachine

                }).FirstOrDefault();
            // A second lookup runs only for a found employee. When no user id is found, UserId is
            // set to 0.
            if (employee != null) employee.UserId = GetUserIdByEmployeeCode(employeeId) ?? default(int);
            // This is null when no employee has the given code.
            return employee;
        }
    }
}
