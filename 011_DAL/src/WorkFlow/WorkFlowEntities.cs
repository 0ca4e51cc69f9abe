/*
 * Entity Framework 6 context that maps the workflow tables and the employee, user, level and
 * delegation tables they refer to, for reading and saving through one connection. Each DbSet names
 * an entity class, and OnModelCreating keeps table names equal to class names. It also ties each
 * Employee to at most one EmployeesExtend row. The static constructor turns database
 * initialisation off before any instance exists, so a class that does not match its table shows up
 * only as a failing query.
 */
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration.Conventions;
using DAL.Common;
using DAL.Personal;

namespace DAL.WorkFlow
{
    /// <summary>
    /// Code-first context over the existing workflow tables (tracks, requests and their
    /// signatures, finger areas, workflow settings); the database is never created or migrated
    /// from it.
    /// </summary>
    [DbConfigurationType(typeof(DalDbConfiguration))]
    public class WorkFlowEntities : DbContext
    {
        /// <summary>
        /// A static constructor runs once, before the first instance is made. Passing null removes
        /// EF's default initializer, which would otherwise try to create a missing database on
        /// first use.
        /// </summary>
        static WorkFlowEntities()
        {
            Database.SetInitializer<WorkFlowEntities>(null);
        }

        /// <summary>
        /// The text goes unchanged to DbContext, which accepts either a full connection string or a
        /// name=... entry of the config file.
        /// </summary>
        public WorkFlowEntities(string connectionString)
            : base(connectionString)
        {
        }

        public DbSet<Closing> Closings { get; set; }
        public DbSet<ConfigParameter> ConfigParameters { get; set; }
        public DbSet<Emp_Delegation> Emp_Delegation { get; set; }
        public DbSet<Personal.Employee> Employees { get; set; }
        public DbSet<FingerArea> FingerAreas { get; set; }
        public DbSet<FingerAreaEmployee> FingerAreaEmployees { get; set; }
        public DbSet<FingerAreaPoint> FingerAreaPoints { get; set; }
        public DbSet<FingerAreaProjectDetail> FingerAreaProjectDetails { get; set; }
        public DbSet<Level> Levels { get; set; }
        public DbSet<ProjectContract> ProjectContracts { get; set; }
        public DbSet<SecurityUserEmployee> SecurityUserEmployees { get; set; }
        public DbSet<Personal.SecurityUser> SecurityUsers { get; set; }
        public DbSet<TimePermissionsType> TimePermissionsTypes { get; set; }
        public DbSet<UserType> UserTypes { get; set; }
        public DbSet<WF_DisclaimerRequestSignature> WF_DisclaimerRequestSignature { get; set; }
        public DbSet<WF_LetterAuthority> WF_LetterAuthority { get; set; }
        public DbSet<WF_letterTypes> WF_letterTypes { get; set; }
        public DbSet<WF_LoanRequest> WF_LoanRequest { get; set; }
        public DbSet<WF_LoanRequestSignature> WF_LoanRequestSignature { get; set; }
        public DbSet<WF_LoanRequestSplitDetail> WF_LoanRequestSplitDetail { get; set; }
        public DbSet<WF_OvertimeType> WF_OvertimeType { get; set; }
        public DbSet<WF_RequestsFile> WF_RequestsFile { get; set; }
        public DbSet<WF_RequestType> WF_RequestType { get; set; }
        public DbSet<WF_TaskForceDirection> WF_TaskForceDirection { get; set; }
        public DbSet<WF_Track> WF_Track { get; set; }
        public DbSet<WF_TrackDetail> WF_TrackDetail { get; set; }
        public DbSet<WF_TrackGeneralTypes> WF_TrackGeneralTypes { get; set; }
        public DbSet<WF_TrackLevels> WF_TrackLevels { get; set; }
        public DbSet<WF_TrackMaxDays> WF_TrackMaxDays { get; set; }
        public DbSet<WF_TrackMaxDaysDetail> WF_TrackMaxDaysDetail { get; set; }
        public DbSet<WF_TrackNationalities> WF_TrackNationalities { get; set; }
        public DbSet<WF_VacationRequest> WF_VacationRequest { get; set; }
        public DbSet<WF_VacationRequestSignature> WF_VacationRequestSignature { get; set; }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Without this removal EF would look for plural table names such as WF_Tracks. Now
            // WF_Track maps to WF_Track, and only classes with a Table attribute, such as
            // TimePermissionsType, map to another name.
            modelBuilder.Conventions.Remove<PluralizingTableNameConvention>();
            // EmployeesExtend shares the employee's key.
            modelBuilder.Entity<Personal.Employee>().HasOptional(e => e.EmployeesExtend).WithRequired();
        }
    }
}
