/*
 * Repository methods for employee records: listing employee codes that have no guide value,
 * changing one employee's two short-name fields, and resolving an employee's guide with a fallback
 * to the code. The first two work through _dbContext and the guide lookup reads through dbContext.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Timers;
using BLL.Base;
using DAL.Personal;
using Models.Base;
using Models.Common;
using Models.Personal;
using DALTATOArchitectureBase.ExtensionMethods;
using DAL.Common;
using DALTATOWeb.Helper;
using Models.WorkFlow;
using BLL.Common;

namespace BLL.Personal
{
    public partial class EmployeeRepository : BaseRepository, IRepository<EmployeeModel, int>
    {

        /// <summary>
        /// AsEnumerable loads every employee row and filters in memory. An empty employeeCodes list
        /// skips the code filter, so every employee with a null or empty guide is returned.
        /// </summary>
        public List<int> GetEmployeesCode(List<int> employeeCodes)
        {
            return _dbContext.Employees.AsEnumerable().Where(x => string.IsNullOrEmpty(x.EmployeeGuide))
                .WhereIf(employeeCodes.Count > 0, x => employeeCodes.Contains(x.EmployeeCode))
                .Select(x => x.EmployeeCode).ToList();
        }
        public void UpdateEmployee(EmployeeUpdateModel model)
        {


            // Single throws when no employee, or more than one, has this code.
            var oldRecord = _dbContext.Employees.Single(p => p.EmployeeCode == model.EmployeeCode);
            oldRecord.ShortName = model.ShortName;
            oldRecord.ShortNameAr = model.ShortNameAr;

            // Flagging both properties as modified makes the save include these columns.
            _dbContext.Entry(oldRecord).Property(p => p.ShortName).IsModified = true;
            _dbContext.Entry(oldRecord).Property(p => p.ShortNameAr).IsModified = true;


            this.OperationResult = _dbContext.SaveChanges();
            // SaveChanges returns the count of rows written. A count of 0 is reported as a success
            // result rather than as zero.
            if (this.OperationResult == 0)
                this.OperationResult = (int)ResultTypes.SuccessMessage;

        }

        public string GetEmployeeGuideByEmpCode(int employeeCode)
        {
            // A missing employee or an empty guide falls back to the code as text. For example,
            // code 1205 with no guide returns "1205".
            string employeeGuide = dbContext.Employees.SingleOrDefault(p => p.EmployeeCode == employeeCode)?.EmployeeGuide;
            if (string.IsNullOrEmpty(employeeGuide))
                employeeGuide = employeeCode.ToString();
            return employeeGuide;
        }
    }

}
