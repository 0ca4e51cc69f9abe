/*
 * Entity Framework 6 context for the common tables, built from a connection string that the caller
 * supplies. It registers a DbSet for each listed table and names tables after the entity class,
 * because pluralizing is turned off. Types reached only through navigation properties, such as
 * SecurityGroup, Location, AC_Authority and SecurityUserFavoriteMenu, are mapped as well, without
 * a set of their own.
 */
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration.Conventions;

namespace DAL.Common
{
    /// <summary>
    /// Code-first context over the existing common tables (security, reports, settings,
    /// attendance closing); the database is never created or migrated from it.
    /// </summary>
    [DbConfigurationType(typeof(DalDbConfiguration))]
    public class CommonEntities : DbContext
    {
        /// <summary>
        /// Runs once per process, before the first context is built; a null initializer stops
        /// Entity Framework from creating, checking or seeding the database, so an existing schema
        /// that differs from the model is left as it is.
        /// </summary>
        static CommonEntities()
        {
            Database.SetInitializer<CommonEntities>(null);
        }

        /// <summary>
        /// Handed to DbContext, which accepts either a full connection string or a name= entry of
        /// the config file.
        /// </summary>
        public CommonEntities(string connectionString)
            : base(connectionString)
        {
        }

        public DbSet<AC_SecurityUserExportAuthority> AC_SecurityUserExportAuthority { get; set; }
        public DbSet<Basis> Basis { get; set; }
        public DbSet<CandidacySetup> CandidacySetups { get; set; }
        public DbSet<CandidacySetupMonth> CandidacySetupMonths { get; set; }
        /// <summary>
        /// Table names come from the class, not from the property: this set reads table
        /// CloseAttendance, and Employees reads Employees only because of the Table attribute on
        /// Employee.
        /// </summary>
        public DbSet<CloseAttendance> CloseAttendances { get; set; }
        public DbSet<CloseAttendanceDetail> CloseAttendanceDetails { get; set; }
        public DbSet<ConfigParameter> ConfigParameters { get; set; }
        public DbSet<Contract> Contracts { get; set; }
        public DbSet<DefaultPagesForParentMenu> DefaultPagesForParentMenu { get; set; }
        public DbSet<EmailTemplateType> EmailTemplateTypes { get; set; }
        public DbSet<EmployeeFiltering> EmployeeFilterings { get; set; }
        public DbSet<EmployeeMobileAppData> EmployeeMobileAppDatas { get; set; }
        public DbSet<Employee> Employees { get; set; }
        public DbSet<Personal.EmployeesExtend> EmployeesExtend { get; set; }
        public DbSet<HRStatus> HRStatus { get; set; }
        public DbSet<LookupTable> LookupTables { get; set; }
        public DbSet<MobileDevice> MobileDevices { get; set; }
        public DbSet<MobileNotificationTemplate> MobileNotificationTemplates { get; set; }
        public DbSet<MobileNotificationType> MobileNotificationTypes { get; set; }
        public DbSet<Personal.Nationality> Nationalities { get; set; }
        public DbSet<Notification> Notifications { get; set; }
        public DbSet<NotificationUser> NotificationUsers { get; set; }
        public DbSet<Parameter> Parameters { get; set; }
        public DbSet<ParameterReport> ParameterReports { get; set; }
        public DbSet<PaySlipNotification> PaySlipNotifications { get; set; }
        public DbSet<Personal.Position> Positions { get; set; }
        public DbSet<PositionsGroup> PositionsGroups { get; set; }
        public DbSet<ReportCountry> ReportCountries { get; set; }
        public DbSet<ReportGroupColumn> ReportGroupColumns { get; set; }
        public DbSet<ReportGroupTable> ReportGroupTables { get; set; }
        public DbSet<Reports> Reports { get; set; }
        public DbSet<ReportsAppModule> ReportsAppModules { get; set; }
        public DbSet<ReportsClient> ReportsClients { get; set; }
        public DbSet<ReportSortTable> ReportSortTables { get; set; }
        public DbSet<ReportsExceptCountry> ReportsExceptCountries { get; set; }
        public DbSet<ReportsFormula> ReportsFormulas { get; set; }
        public DbSet<ReportsGroup> ReportsGroups { get; set; }
        public DbSet<ReportVariableFormula> ReportVariableFormulas { get; set; }
        public DbSet<SecurityGroupDetail> SecurityGroupDetails { get; set; }
        public DbSet<SecurityUserAuthority> SecurityUserAuthorities { get; set; }
        public DbSet<SecurityUser> SecurityUsers { get; set; }
        public DbSet<SecurityUserBranch> SecurityUserBranches { get; set; }
        public DbSet<SecurityUserDetail> SecurityUserDetails { get; set; }
        public DbSet<SecurityUserEmailNotification> SecurityUserEmailNotification { get; set; }
        public DbSet<SecurityUserEmployee> SecurityUserEmployees { get; set; }
        public DbSet<SecurityUserLocation> SecurityUserLocations { get; set; }
        public DbSet<SecUserGeneralType> SecUserGeneralTypes { get; set; }
        public DbSet<Tasks> Tasks { get; set; }
        public DbSet<TimeSheet> TimeSheets { get; set; }
        public DbSet<UserModifyAttendance> UserModifyAttendances { get; set; }
        public DbSet<UserType> UserTypes { get; set; }

        /// <summary>
        /// Without this removal, classes such as SecurityUser and CloseAttendance would map to the
        /// pluralized tables SecurityUsers and CloseAttendances.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            modelBuilder.Conventions.Remove<PluralizingTableNameConvention>();
        }
    }
}
