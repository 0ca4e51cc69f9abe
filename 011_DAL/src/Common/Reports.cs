/*
 * Report catalogue entities. A report has link rows for its parameters, app modules, clients,
 * excluded countries and formulas, each keyed by ReportCode plus the linked code. Entity Framework
 * ties these collections to Reports because each child's ReportCode matches the parent's key name.
 * ParameterReport also carries navigations to both its report and its parameter.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DAL.Common
{
    public class Reports
    {
        /// <summary>
        /// Identity key: the database assigns the code on insert.
        /// </summary>
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int ReportCode { get; set; }
        public string ReportName { get; set; }
        public string ReportNameEn { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
        public int? SecurityPrivilegeCode { get; set; }

        /// <summary>
        /// These start as empty sets, so a report built in code can take children without a null
        /// check.
        /// </summary>
        public virtual ICollection<ParameterReport> ParameterReports { get; set; } = new HashSet<ParameterReport>();
        public virtual ICollection<ReportsAppModule> ReportsAppModules { get; set; } = new HashSet<ReportsAppModule>();
        public virtual ICollection<ReportsClient> ReportsClients { get; set; } = new HashSet<ReportsClient>();
        public virtual ICollection<ReportsExceptCountry> ReportsExceptCountries { get; set; } = new HashSet<ReportsExceptCountry>();
        public virtual ICollection<ReportsFormula> ReportsFormulas { get; set; } = new HashSet<ReportsFormula>();
    }

    public class ReportsAppModule
    {
        [Key, Column(Order = 0)]
        public int ReportCode { get; set; }
        [Key, Column(Order = 1)]
        public int AppModuleCode { get; set; }
    }

    public class ReportsClient
    {
        [Key, Column(Order = 0)]
        public int ReportCode { get; set; }
        [Key, Column(Order = 1)]
        public int ClientCode { get; set; }
    }

    /// <summary>
    /// Composite key, so a report lists each ReportCountryCode at most once.
    /// </summary>
    public class ReportsExceptCountry
    {
        [Key, Column(Order = 0)]
        public int ReportCode { get; set; }
        [Key, Column(Order = 1)]
        public int ReportCountryCode { get; set; }
    }

    public class ReportsFormula
    {
        [Key, Column(Order = 0)]
        public int ReportCode { get; set; }
        [Key, Column(Order = 1)]
        public int ReportVariableFormulaCode { get; set; }
    }

    public class ReportsGroup
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int ReportGroupCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
    }

    public class ReportCountry
    {
        /// <summary>
        /// A single integer key with no DatabaseGenerated attribute is treated by Entity Framework
        /// 6 as an identity column. Inserts here, and in Parameter, LookupTable and the other
        /// single-key classes below, therefore leave the code to the database.
        /// </summary>
        [Key]
        public int ReportCountryCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
    }

    public class Parameter
    {
        [Key]
        public int ParameterCode { get; set; }
        public string ParameterName { get; set; }
        public string DescriptionAr { get; set; }
        public string DescriptionEn { get; set; }
        public string DataType { get; set; }
        public bool IsString { get; set; }
        public int? LookupTableId { get; set; }
    }

    /// <summary>
    /// A parameter chosen for a report, with its per-report settings.
    /// </summary>
    public class ParameterReport
    {
        /// <summary>
        /// The pair (ReportCode, ParameterCode) is unique, so a parameter appears at most once per
        /// report, with one set of required, multi-select and default-range settings.
        /// </summary>
        [Key, Column(Order = 0)]
        public int ReportCode { get; set; }
        [Key, Column(Order = 1)]
        public int ParameterCode { get; set; }
        public bool IsRequired { get; set; }
        public bool DisplayMultiSelect { get; set; }
        public string DefaultValueFrom { get; set; }
        public string DefaultValueTo { get; set; }
        public int? SelectionTable { get; set; }

        /// <summary>
        /// Both navigations bind to the key columns above by name: ReportCode matches the key of
        /// Reports, and ParameterCode matches the key of Parameter.
        /// </summary>
        public virtual Reports Report { get; set; }
        public virtual Parameter Parameter { get; set; }
    }

    public class LookupTable
    {
        [Key]
        public int LookupTableId { get; set; }
        public string TableName { get; set; }
        public string ControllerName { get; set; }
        public string ActionName { get; set; }
        public string DataValueField { get; set; }
        public string DataTextFieldEn { get; set; }
        public string DataTextFieldAr { get; set; }
        public int? CategoryCode { get; set; }
    }

    public class ReportVariableFormula
    {
        [Key]
        public int ReportVariableFormulaCode { get; set; }
    }

    public class ReportSortTable
    {
        [Key]
        public int ReportSortTableCode { get; set; }
    }

    public class ReportGroupTable
    {
        [Key]
        public int ReportGroupTableCode { get; set; }
    }

    public class ReportGroupColumn
    {
        [Key]
        public int ReportGroupColumnCode { get; set; }
    }
}
