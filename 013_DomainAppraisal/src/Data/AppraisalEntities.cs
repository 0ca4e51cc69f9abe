/*
 * Entity Framework 6 context for the appraisal tables, plus slim maps of the employee, position,
 * level, department and division tables they point to. The static constructor turns off database
 * initialisation, and OnModelCreating keeps table names equal to class names.
 */
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration.Conventions;
using DAL;
using Domain.Appraisal.DomainModels;

namespace Domain.Appraisal
{
    /// <summary>
    /// Code-first context over the existing appraisal tables and the organisation tables they
    /// name; the database is never created or migrated from it.
    /// </summary>
    [DbConfigurationType(typeof(DalDbConfiguration))]
    public class AppraisalEntities : DbContext
    {
        static AppraisalEntities()
        {
            Database.SetInitializer<AppraisalEntities>(null);
        }

        public AppraisalEntities(string connectionString)
            : base(connectionString)
        {
        }

        public DbSet<PromotionStatus> PromotionStatus { get; set; }
        public DbSet<EmployeeEvaluation> EmployeeEvaluation { get; set; }
        public DbSet<EmployeeEvaluationCategory> EmployeeEvaluationCategory { get; set; }
        public DbSet<EmployeeEvaluationItem> EmployeeEvaluationItem { get; set; }
        public DbSet<Employee> Employee { get; set; }
        public DbSet<Position> Position { get; set; }
        public DbSet<Level> Level { get; set; }
        public DbSet<Department> Department { get; set; }
        public DbSet<Division> Division { get; set; }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Without this EF would pluralize table names. Every class here except PromotionStatus
            // also carries a Table attribute, which sets the name either way.
            modelBuilder.Conventions.Remove<PluralizingTableNameConvention>();
        }
    }
}
