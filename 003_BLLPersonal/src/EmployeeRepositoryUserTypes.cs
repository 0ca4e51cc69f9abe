using System.Collections.Generic;
using System.Linq;
using BLL.Base;
using Models.Base;
using Models.Personal;

namespace BLL.Personal
{
    /// <summary>
    /// User types that BLL.Personal names by themselves; HR is the HR user role of the UserType
    /// table (BLL.Common.UserTypes.HRUser).
    /// </summary>
    public enum UserType
    {
        HR = Common.UserTypes.HRUser
    }

    // The approver and evaluator lookups that the other EmployeeRepository parts call.
    public partial class EmployeeRepository
    {
        /// <summary>
        /// The employee who approves a request of employeeId as userType: type 0 is the employee
        /// himself, any other type is resolved in sectionCode (the employee's own section when
        /// empty) by GetEmployeeTypeBySection. With a country other than "EG", Active reports
        /// whether the employee's HR status is an active one (1) or not (0), as the lists do.
        /// </summary>
        public EmployeeModel GetEmployeeByUserType(int employeeId, int userType, int? userId, string sectionCode, string country)
        {
            var employee = userType == 0
                ? GetEmployeeTargetByEmployee(employeeId)
                : GetEmployeeTypeBySection(string.IsNullOrEmpty(sectionCode) ? GetEmployeeSectionCode(employeeId) : sectionCode, userType, userId);
            if (employee != null && employee.EmployeeCode != 0 && !string.IsNullOrEmpty(country) && country != "EG")
            {
                var activeStatus = dbContext.HRStatus.Where(s => s.HRActive == 1).Select(s => s.HRStatusCode).ToList();
                var statusCode = _dbContext.Employees.Where(e => e.EmployeeCode == employee.EmployeeCode).Select(e => e.HRStatusCode).FirstOrDefault();
                employee.Active = (byte)(statusCode != null && activeStatus.Contains(statusCode.Value) ? 1 : 0);
            }
            return employee;
        }

        /// <summary>
        /// The employee with the given code and his first user account; null when there is none.
        /// </summary>
        private EmployeeModel GetEmployeeTargetByEmployee(int? employeeCode)
        {
            return _dbContext.Employees.Where(e => e.EmployeeCode == employeeCode).Select(e => new EmployeeModel
            {
                EmployeeCode = e.EmployeeCode,
                Name = LanguageId == Languages.Arabic ? e.Arabic_Name : e.Name,
                English_Name = e.Name,
                Arabic_Name = e.Arabic_Name,
                EMail = e.EMail,
                Mobile = e.Mobile,
                SectionCode = e.SectionCode,
                LevelCode = e.LevelCode,
                Active = e.Active,
                UserId = e.SecurityUsers.Select(u => u.SecurityUserCode).FirstOrDefault()
            }).FirstOrDefault();
        }

        /// <summary>
        /// The employee of a user account, with that account as UserId; a user without an employee
        /// is returned from the account itself (EmployeeCode 0, Active from IsActive). Null when
        /// the user does not exist.
        /// </summary>
        private EmployeeModel GetEmployeeTargetByUser(int? userId)
        {
            var user = _dbContext.SecurityUsers.FirstOrDefault(u => u.SecurityUserCode == userId);
            if (user == null)
                return null;
            var employee = user.EmployeeCode == null ? null : GetEmployeeTargetByEmployee(user.EmployeeCode);
            if (employee == null)
            {
                employee = new EmployeeModel
                {
                    Name = LanguageId == Languages.Arabic ? user.Arabic_Name : user.Name,
                    English_Name = user.Name,
                    Arabic_Name = user.Arabic_Name,
                    EMail = user.Email,
                    Active = (byte)(user.IsActive ? 1 : 0)
                };
            }
            employee.UserId = user.SecurityUserCode;
            return employee;
        }

        /// <summary>
        /// The evaluator roles an employee holds, highest first, as Enums.UserTypesEvaluationTypes
        /// codes: location (18), division (17), department (16) and section (1) manager, and
        /// direct manager of someone (2). The roles do not depend on the category.
        /// </summary>
        private List<int> GetUserTypeLst(int employeeCode, int categoryTypeCode)
        {
            var userTypes = new List<int>();
            if (_dbContext.Locations.Any(p => p.ManagerCode == employeeCode))
                userTypes.Add((int)Enums.UserTypesEvaluationTypes.President_EG);
            if (_dbContext.Divisions.Any(p => p.ManagerCode == employeeCode))
                userTypes.Add((int)Enums.UserTypesEvaluationTypes.NetworkManager);
            if (_dbContext.Departments.Any(p => p.ManagerCode == employeeCode))
                userTypes.Add((int)Enums.UserTypesEvaluationTypes.DepartmentHead);
            if (_dbContext.Sections.Any(p => p.ManagerCode == employeeCode))
                userTypes.Add((int)Enums.UserTypesEvaluationTypes.SectionHead);
            if (_dbContext.EmployeesExtends.Any(p => p.ManagerCode == employeeCode))
                userTypes.Add((int)Enums.UserTypesEvaluationTypes.SupervisorLevel);
            return userTypes;
        }

        /// <summary>
        /// The highest evaluator role of the employee (see GetUserTypeLst); an employee who manages
        /// nobody is EUserTypes.Director (0).
        /// </summary>
        private int GetUserType(int employeeCode, int categoryTypeCode)
        {
            return GetUserTypeLst(employeeCode, categoryTypeCode).DefaultIfEmpty((int)EUserTypes.Director).First();
        }
    }
}
