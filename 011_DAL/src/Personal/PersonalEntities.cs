/*
 * Gives callers one DbContext over the personnel tables, plus six typed wrappers for stored
 * procedures. DbConfigurationType makes EF use DalDbConfiguration for this context. The static
 * constructor turns schema initialization off, and OnModelCreating adjusts the conventions the
 * model is built with. Every Emp_* wrapper passes a procedure name and named arguments to
 * Procedure<T>, which runs them on the context's own connection and converts the rows with
 * ObjectContext.Translate.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.ModelConfiguration.Conventions;
using System.Data.SqlClient;
using System.Linq;
using DAL.Common;

namespace DAL.Personal
{
    /// <summary>
    /// Code-first context over the existing personnel tables (employees, organisation units,
    /// delegations, groups, budgets, machines); the database is never created or migrated from it.
    /// The Emp_* methods call the stored procedures of the same name.
    /// </summary>
    [DbConfigurationType(typeof(DalDbConfiguration))]
    public class PersonalEntities : DbContext
    {
        /// <summary>
        /// Runs once, before the type is first used. A null initializer means EF neither creates
        /// nor checks the schema, so the classes must be kept in line with the existing tables by
        /// hand.
        /// </summary>
        static PersonalEntities()
        {
            Database.SetInitializer<PersonalEntities>(null);
        }

        /// <summary>
        /// DbContext accepts either a full connection string or a "name=..." entry from the config
        /// file.
        /// </summary>
        public PersonalEntities(string connectionString)
            : base(connectionString)
        {
        }

        public DbSet<Basis> Bases { get; set; }
        public DbSet<Budget> Budgets { get; set; }
        public DbSet<ConfigParameter> ConfigParameters { get; set; }
        public DbSet<Contract> Contracts { get; set; }
        public DbSet<Currency> Currencies { get; set; }
        public DbSet<Department> Departments { get; set; }
        public DbSet<Division> Divisions { get; set; }
        public DbSet<Emp_Delegation> Emp_Delegation { get; set; }
        public DbSet<Emp_DelegationDetail> Emp_DelegationDetail { get; set; }
        public DbSet<Emp_DelegationSection> Emp_DelegationSection { get; set; }
        public DbSet<Employee_EmployeeGroup> Employee_EmployeeGroup { get; set; }
        public DbSet<EmployeeGroup> EmployeeGroups { get; set; }
        public DbSet<EmployeeLaborOffice> EmployeeLaborOffices { get; set; }
        public DbSet<Employee> Employees { get; set; }
        public DbSet<EmployeesExtend> EmployeesExtends { get; set; }
        public DbSet<Establishment> Establishments { get; set; }
        public DbSet<Foundation> Foundations { get; set; }
        public DbSet<GeneralType> GeneralTypes { get; set; }
        public DbSet<Level> Levels { get; set; }
        public DbSet<Location> Locations { get; set; }
        public DbSet<Machine> Machines { get; set; }
        public DbSet<Nationality> Nationalities { get; set; }
        public DbSet<Position> Positions { get; set; }
        public DbSet<Section> Sections { get; set; }
        public DbSet<SecurityUserLocation> SecurityUserLocations { get; set; }
        public DbSet<SecurityUser> SecurityUsers { get; set; }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Without pluralizing, a set maps to its class name, so Bases reads table Basis, not
            // Bases. The relationship below makes EmployeesExtend the dependent side: it can exist
            // only for an existing employee, while an employee may lack one.
            modelBuilder.Conventions.Remove<PluralizingTableNameConvention>();
            // EmployeesExtend shares the employee's key.
            modelBuilder.Entity<Employee>().HasOptional(e => e.EmployeesExtend).WithRequired();
        }

        /// <summary>
        /// Each of the three count wrappers returns one int? per row the procedure yields, read
        /// from the first column; a null startDate, endDate or employeeCode is sent as SQL NULL.
        /// </summary>
        public IEnumerable<int?> Emp_GetDayOffAndHoliday(DateTime? startDate, DateTime? endDate, int? employeeCode)
        {
            return Procedure<int?>("Emp_GetDayOffAndHoliday", ("StartDate", startDate), ("EndDate", endDate), ("EmployeeCode", employeeCode));
        }

        public IEnumerable<int?> Emp_GetHolidayCount(DateTime? startDate, DateTime? endDate, int? employeeCode)
        {
            return Procedure<int?>("Emp_GetHolidayCount", ("StartDate", startDate), ("EndDate", endDate), ("EmployeeCode", employeeCode));
        }

        public IEnumerable<int?> Emp_GetDayOffCount(DateTime? startDate, DateTime? endDate, int? employeeCode)
        {
            return Procedure<int?>("Emp_GetDayOffCount", ("StartDate", startDate), ("EndDate", endDate), ("EmployeeCode", employeeCode));
        }

        /// <summary>
        /// Returns every row the procedure yields for the employee, already read into a list, so
        /// the connection is released before the caller enumerates it.
        /// </summary>
        public IEnumerable<Emp_GetEmployeeProfile_Result> Emp_GetEmployeeProfile(int? employeeCode)
        {
            return Procedure<Emp_GetEmployeeProfile_Result>("Emp_GetEmployeeProfile", ("EmployeeCode", employeeCode));
        }

        public IEnumerable<Emp_GetEmployeeMedicalIssue_Result> Emp_GetEmployeeMedicalIssue(int? employeeCode)
        {
            return Procedure<Emp_GetEmployeeMedicalIssue_Result>("Emp_GetEmployeeMedicalIssue", ("EmployeeCode", employeeCode));
        }

        public IEnumerable<Emp_GetEmployeeSalaryDetails_Result> Emp_GetEmployeeSalaryDetails(int? employeeCode)
        {
            return Procedure<Emp_GetEmployeeSalaryDetails_Result>("Emp_GetEmployeeSalaryDetails", ("EmployeeCode", employeeCode));
        }

        /// <summary>
        /// Runs a stored procedure with its arguments in order (null sent as DBNull) and reads its
        /// rows: the first column for a scalar result, columns by property name otherwise.
        /// </summary>
        private List<T> Procedure<T>(string name, params (string Name, object Value)[] arguments)
        {
            var connection = Database.Connection;
            // Records whether this call opened the connection, so the finally block closes only a
            // connection it opened and leaves open one that EF or the caller opened.
            bool opened = connection.State != ConnectionState.Open;
            if (opened)
                connection.Open();
            try
            {
                using (var command = connection.CreateCommand())
                {
                    // The name goes into CommandText unchanged, so it must be a procedure name;
                    // the wrappers pass only fixed names.
                    command.CommandText = name;
                    command.CommandType = CommandType.StoredProcedure;
                    foreach (var argument in arguments)
                    {
                        var parameter = command.CreateParameter();
                        // SqlClient binds stored-procedure parameters by name, so each name, with
                        // the @ added here, must match a parameter of the procedure.
                        parameter.ParameterName = "@" + argument.Name;
                        // ADO.NET treats a parameter whose Value is null as not supplied, so the
                        // procedure would use its default or fail; DBNull sends an explicit NULL
                        // instead.
                        parameter.Value = argument.Value ?? DBNull.Value;
                        command.Parameters.Add(parameter);
                    }
                    using (var reader = command.ExecuteReader())
                    {
                        // ToList reads every row while the reader is still open; returning
                        // Translate's lazy sequence would enumerate it after the using block had
                        // disposed the reader. The cast reaches the ObjectContext that DbContext
                        // wraps.
                        return ((IObjectContextAdapter)this).ObjectContext.Translate<T>(reader).ToList();
                    }
                }
            }
            finally
            {
                if (opened)
                    connection.Close();
            }
        }
    }
}
