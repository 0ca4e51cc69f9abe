/*
 * Finds the employee who fills a given role for a section, and looks up employee records by
 * employee code or by security user id. GetEmployeeTypeBySection first picks an employee code.
 * Depending on the role, it comes from the manager fields along the section, department, division
 * and location chain, or from the security users table. It then passes that code, or the caller's
 * user id, to GetEmployeeTargetByEmployee or GetEmployeeTargetByUser. The remaining methods query
 * _dbContext.Employees and project rows into EmployeeModel, with names prefixed by the employee
 * code.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using BLL.Base;
using DAL.Personal;
using Models.Personal;
using Models.WorkFlow;
using AutoMapper;
using Models.Base;
using System.Data.Entity.Core.Objects;
using AutoMapper.QueryableExtensions;
using BLL.Common;
using DAL.Common;
namespace BLL.Personal
{
    public partial class EmployeeRepository : BaseRepository, IRepository<EmployeeModel, int>, IDisposable
    {
        /// <summary>
        /// Each section-based case reads the manager field through the first employee found in
        /// sectionCode, not through the section row itself. If the section has no employees,
        /// FirstOrDefault yields the default, so employeeCode ends as 0 or null; the branches below
        /// treat both alike. For example, SectionManager with a populated section returns that
        /// section's ManagerCode, which is then resolved by GetEmployeeTargetByEmployee.
        /// </summary>
        public Models.Personal.EmployeeModel GetEmployeeTypeBySection(string sectionCode, int userType, int? userId)
        {
            //سوف يكون هذا الرقم هو الكود الأساسي للموظف المرتبط سواء مع المستخدم أو بالقسم حسب النوع
            int? employeeCode = 0;
            switch (userType)
            {
                case (int)Common.UserTypes.SectionManager:
                    employeeCode = _dbContext.Employees.Where(w=>w.SectionCode == sectionCode).Select(e => e.Section.ManagerCode).FirstOrDefault();
                    break;
                // These role-wide types ignore sectionCode and userId. Every section therefore
                // gets the same employee: the first security user holding that user type. With
                // several such users and no OrderBy, which one comes back depends on database
                // order.
                case (int)Common.UserTypes.HRUserOper://-- HR General Information
                case (int)Common.UserTypes.HRUser://-- HR General Information
                case (int)Common.UserTypes.OPSupervisor: //-- حضور وانصراف
                case (int)Common.UserTypes.POSUser://--نقاط البيع
                    employeeCode = _dbContext.SecurityUsers.Where(w => w.UserTypeCode == userType).Select(a => a.EmployeeCode).FirstOrDefault();
                    break;
                case (int)Common.UserTypes.EmployeeUser:
                    // Only this case and the default's fallback use userId, resolving the caller's
                    // own linked employee code.
                    employeeCode = _dbContext.SecurityUsers.Where(w => w.SecurityUserCode == userId).Select(s => s.EmployeeCode).FirstOrDefault();
                    break;
                case (int)Common.UserTypes.DepartmentManager:
                    employeeCode = _dbContext.Employees.Where(w => w.SectionCode == sectionCode).Select(e => e.Section.Department.ManagerCode).FirstOrDefault();
                    break;
                case (int)Common.UserTypes.DivisionManager:
                    employeeCode = _dbContext.Employees.Where(w => w.SectionCode == sectionCode).Select(e => e.Section.Department.Division.ManagerCode).FirstOrDefault();
                    break;
                case (int)Common.UserTypes.LocationManager:
                    employeeCode = _dbContext.Employees.Where(w => w.SectionCode == sectionCode).Select(e => e.Location.ManagerCode).FirstOrDefault();
                    break;
                case (int)Common.UserTypes.PersonalManager:
                    employeeCode = _dbContext.Employees.Where(w => w.SectionCode == sectionCode).Select(e => e.Section.Department.Division.PersonalManagerCode).FirstOrDefault();
                    break;
                case (int)Common.UserTypes.HRManager:
                    employeeCode = _dbContext.Employees.Where(w => w.SectionCode == sectionCode).Select(e => e.Section.Department.Division.HRManagerCode).FirstOrDefault();
                    break;
                case (int)Common.UserTypes.ChiefAccountant:
                    employeeCode = _dbContext.Employees.Where(w => w.SectionCode == sectionCode).Select(e => e.Section.Department.Division.ChiefAccountantCode).FirstOrDefault();
                    break;
                case (int)Common.UserTypes.FinancialControler:
                    employeeCode = _dbContext.Employees.Where(w => w.SectionCode == sectionCode).Select(e => e.Section.Department.Division.FinancialControlerCode).FirstOrDefault();
                    break;
                case (int)Common.UserTypes.GeneralManager:
                    employeeCode = _dbContext.Employees.Where(w => w.SectionCode == sectionCode).Select(e => e.Section.Department.Division.GeneralManagerCode).FirstOrDefault();
                    break;
                case (int)Common.UserTypes.GovernmentRelationsOfficer:
                    employeeCode = _dbContext.Employees.Where(w => w.SectionCode == sectionCode).Select(e => e.Section.Department.Division.GovernmentRelationsOfficer).FirstOrDefault();
                    break;
                case (int)Common.UserTypes.DirectorOfHumanResources:
                    employeeCode = _dbContext.Employees.Where(w => w.SectionCode == sectionCode).Select(e => e.Section.Department.Division.DirectorOfHumanResourcesCode).FirstOrDefault();
                    break;
                case (int)Common.UserTypes.Accountant:
                    employeeCode = _dbContext.Employees.Where(w => w.SectionCode == sectionCode).Select(e => e.Section.Department.Division.AccountantCode).FirstOrDefault();
                    break;
                case (int)Common.UserTypes.ClaimToStopHighManagementWorkFlow:
                    // This case reads the section's second manager field, ManagerCode2, rather
                    // than ManagerCode.
                    employeeCode = _dbContext.Employees.Where(w => w.SectionCode == sectionCode).Select(e => e.Section.ManagerCode2).FirstOrDefault();
                    break;
                default:
                    // Unlisted types numbered above CompanyDepartments are resolved like the
                    // role-wide types, through security users of that type. Unlisted types at or
                    // below it get 0.
                    if (userType > (int)Common.UserTypes.CompanyDepartments)
                    {
                        employeeCode = _dbContext.SecurityUsers.Where(w => w.UserTypeCode == userType).Select(a => a.EmployeeCode).FirstOrDefault();
                    }
                    else
                    {
                        employeeCode = 0;
                    }
                    break;
            }
            // This placeholder is always replaced, because exactly one of the three branches below
            // assigns employee.
            EmployeeModel employee = new EmployeeModel();
            // This branch is reached only when a type above CompanyDepartments found no employee
            // code. With HaveEmployee set, the empty code is still passed on to
            // GetEmployeeTargetByEmployee; otherwise the user id is used. A type above
            // CompanyDepartments that did find a code skips this branch and falls to the final
            // else.
            if (userType > (int)Common.UserTypes.CompanyDepartments && (employeeCode == 0 ||  employeeCode == null))
            {
                //إذا كان رقم لموظف رقم فارغ فهذا معناه أن رقم الموظف جاء من المستخدم والتأكد من أن هناك شاشات أخرى متعلقة بهذا النوع من المستخدمين
               var haveEmployee =  dbContext.UserTypes.Any(w => w.UserTypeCode == userType && w.HaveEmployee == true);
               if (haveEmployee)
               {
                   employee = GetEmployeeTargetByEmployee(employeeCode);
               }
               else
               { 
                   employee = GetEmployeeTargetByUser(userId);
               }
            }
            else if (userType == (int)Common.UserTypes.EmployeeUser && (employeeCode == 0 || employeeCode == null))
            {
                employee = GetEmployeeTargetByUser(userId);
            }
            else
            {
                // All remaining cases land here, including section-based roles whose lookup gave 0
                // or null; that empty code is passed through unchanged.
                employee = GetEmployeeTargetByEmployee(employeeCode);
            }
            return employee;
        }


        /// <summary>
        /// Returns every employee row with this code, or an empty list when none match. Names are
        /// display strings: code 15 with name A gives "15 - A", and the Arabic name is prefixed the
        /// same way.
        /// </summary>
        public List<EmployeeModel> GetCurrentEmployeeUser(int empCode)
        {
           var emp = _dbContext.Employees.Where(p => p.EmployeeCode == empCode).Select(
                s => new EmployeeModel
                {
                    EmployeeCode = s.EmployeeCode,
                    Name = s.EmployeeCode + " - " + s.Name,
                    Arabic_Name = s.EmployeeCode + " - " + s.Arabic_Name,
                    PositionCode = s.PositionCode,
                    SectionCode = s.SectionCode,
                    HiringDate = s.HiringDate,
                    HiringDateHijri = s.HiringDateHijri,
                }).ToList();
            return emp;
        }
        /// <summary>
        /// Uses the same projection as GetCurrentEmployeeUser, but also fills DivisionCode.
        /// </summary>
        public List<EmployeeModel> GetCurrentEmployees(int empCode)
        {
            var emp = _dbContext.Employees.Where(p => p.EmployeeCode == empCode).Select(
                s => new EmployeeModel
                {
                    EmployeeCode = s.EmployeeCode,
                    Name = s.EmployeeCode + " - " + s.Name,
                    Arabic_Name = s.EmployeeCode + " - " + s.Arabic_Name,
                    PositionCode = s.PositionCode,
                    SectionCode = s.SectionCode,
                    DivisionCode = s.DivisionCode,
                    HiringDate = s.HiringDate,
                    HiringDateHijri = s.HiringDateHijri,
                }).ToList();
            return emp;
        }
        public List<EmployeeModel> GetCurrentUser(int userId)
        {
            // The projection runs over all employees and filters afterwards on UserId. UserId
            // holds only the first security user linked to each employee. A user id matching an
            // employee's second or later link therefore finds nothing, and employees with no link
            // get the default value.
            var emp = _dbContext.Employees.Select(
                s => new EmployeeModel
                {
                    EmployeeCode = s.EmployeeCode,
                    Name = s.EmployeeCode + " - " + s.Name,
                    Arabic_Name = s.EmployeeCode + " - " + s.Arabic_Name,
                    PositionCode = s.PositionCode,
                    SectionCode = s.SectionCode,
                    HiringDate = s.HiringDate,
                    HiringDateHijri = s.HiringDateHijri,
                    UserId = s.SecurityUsers.Select(p => p.SecurityUserCode).FirstOrDefault()
                }).Where(p => p.UserId == userId).ToList();
            return emp;
        }
        /// <summary>
        /// The same first-linked-user rule applies here. When no employee matches, the int result
        /// is 0, so callers cannot tell "not found" apart from an employee whose code is 0.
        /// </summary>
        public int GetEmployeeCodeByUserId(int userId)
        {
            var emp = _dbContext.Employees.Where(p => p.SecurityUsers.Select(x => x.SecurityUserCode).FirstOrDefault() == userId).Select(
                s => s.EmployeeCode).FirstOrDefault();
            return emp;
        }
        /// <summary>
        /// Returns null when no employee's first linked security user matches userId. Unlike the
        /// list methods, this projection also carries EMail but leaves DivisionCode unset.
        /// </summary>
        public Models.Personal.EmployeeModel GetEmployeeByUserId(int userId)
        {
            var emp = _dbContext.Employees.Where(p => p.SecurityUsers.Select(x => x.SecurityUserCode).FirstOrDefault() == userId).Select(
                s => new EmployeeModel
                {
                    EmployeeCode = s.EmployeeCode,
                    Name = s.EmployeeCode + " - " + s.Name,
                    Arabic_Name = s.EmployeeCode + " - " + s.Arabic_Name,
                    PositionCode = s.PositionCode,
                    SectionCode = s.SectionCode,
                    HiringDate = s.HiringDate,
                    HiringDateHijri = s.HiringDateHijri,
                    EMail=s.EMail,
                }).FirstOrDefault();
            return emp;
        }

    }
}
