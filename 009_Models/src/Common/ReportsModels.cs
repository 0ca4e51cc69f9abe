/*
 * Describes reports for editing and display. ReportsModel holds a report's names and privilege
 * code plus six child lists. Each list ties the report through ReportCode to one kind of row:
 * parameters, app modules, clients, excepted countries, formulas and criteria filters.
 * ParameterReportModel embeds the ParameterModel it refers to. ReportFilterModel flattens
 * parameter fields into one row and may carry a LookupTableModel, which holds a table name,
 * controller and action names, and value and text fields.
 */
using System.Collections.Generic;

namespace Models.Common
{
    /// <summary>
    /// A report definition with the child rows that Edit replaces wholesale.
    /// </summary>
    public class ReportsModel
    {
        /// <summary>
        /// Nullable, so a report can exist before it has a code. Every child row's ReportCode is a
        /// plain int and cannot hold null, so children need this value set first.
        /// </summary>
        public int? ReportCode { get; set; }
        public string ReportName { get; set; }
        public string ReportNameEn { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
        public int? SecurityPrivilegeCode { get; set; }
        /// <summary>
        /// None of the six lists has an initializer, so each is null, not empty, until assigned.
        /// </summary>
        public List<ParameterReportModel> ParameterReports { get; set; }
        public List<ReportsAppModuleModel> ReportsAppModules { get; set; }
        public List<ReportsClientModel> ReportsClients { get; set; }
        /// <summary>
        /// ReportCountryCode in these rows matches the key of ReportCountryModel.
        /// </summary>
        public List<ReportsExceptCountryModel> ReportsExceptCountries { get; set; }
        public List<ReportsFormulaModel> ReportsFormulas { get; set; }
        public List<ReportFilterModel> ReportFilterList { get; set; }
    }

    public class ReportsAppModuleModel
    {
        public int ReportCode { get; set; }
        public int AppModuleCode { get; set; }
    }

    public class ReportsClientModel
    {
        public int ReportCode { get; set; }
        public int ClientCode { get; set; }
    }

    public class ReportsExceptCountryModel
    {
        public int ReportCode { get; set; }
        public int ReportCountryCode { get; set; }
    }

    public class ReportsFormulaModel
    {
        public int ReportCode { get; set; }
        public int ReportVariableFormulaCode { get; set; }
    }

    public class ReportsGroupModel
    {
        public int ReportGroupCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
    }

    public class ReportCountryModel
    {
        public int ReportCountryCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
    }

    public class ParameterModel
    {
        public int ParameterCode { get; set; }
        public string ParameterName { get; set; }
        public string DescriptionAr { get; set; }
        public string DescriptionEn { get; set; }
        public string DataType { get; set; }
        /// <summary>
        /// Null when the parameter has no lookup table; otherwise it matches
        /// LookupTableModel.LookupTableId.
        /// </summary>
        public int? LookupTableId { get; set; }
    }

    /// <summary>
    /// A parameter of a report with its per-report settings.
    /// </summary>
    public class ParameterReportModel
    {
        public int ReportCode { get; set; }
        public int ParameterCode { get; set; }
        /// <summary>
        /// Holds the whole ParameterModel next to ParameterCode, and nothing here keeps the two
        /// naming the same parameter.
        /// </summary>
        public ParameterModel Parameter { get; set; }
        public bool IsSelected { get; set; }
        public bool IsRequired { get; set; }
        public bool DisplayMultiSelect { get; set; }
        public string DefaultValueFrom { get; set; }
        public string DefaultValueTo { get; set; }
        /// <summary>
        /// A plain int here but int? on ReportFilterModel, so copying a filter's value into this
        /// field needs a fallback for null.
        /// </summary>
        public int SelectionTable { get; set; }
    }

    /// <summary>
    /// A filter shown on a report's criteria form, with its lookup table when it has one.
    /// </summary>
    public class ReportFilterModel
    {
        public int ReportCode { get; set; }
        public int ParameterCode { get; set; }
        public string ParameterName { get; set; }
        public string DescriptionAr { get; set; }
        public string DescriptionEn { get; set; }
        /// <summary>
        /// A precomputed flag kept beside the raw DataType text. The model does nothing to keep the
        /// two in step.
        /// </summary>
        public bool ParameterIsString { get; set; }
        public string DataType { get; set; }
        public bool IsRequired { get; set; }
        public bool DisplayMultiSelect { get; set; }
        public string DefaultValueFrom { get; set; }
        public string DefaultValueTo { get; set; }
        /// <summary>
        /// Nullable here, unlike ParameterReportModel.SelectionTable, so a filter can carry no
        /// selection table.
        /// </summary>
        public int? SelectionTable { get; set; }
        public string FilterTableName { get; set; }
        /// <summary>
        /// Null when the filter has no lookup table. FilterTableName is a separate string and is
        /// not derived from the lookup's TableName.
        /// </summary>
        public LookupTableModel LookupTable { get; set; }
    }

    public class LookupTableModel
    {
        public int LookupTableId { get; set; }
        public string TableName { get; set; }
        public string ControllerName { get; set; }
        public string ActionName { get; set; }
        public string DataValueField { get; set; }
        public string DataTextFieldEn { get; set; }
        public string DataTextFieldAr { get; set; }
        /// <summary>
        /// Nullable, so a lookup table need not belong to any category.
        /// </summary>
        public int? CategoryCode { get; set; }
    }

    public class ReportVariableFormulaModel
    {
        public int ReportVariableFormulaCode { get; set; }
    }

    public class ReportSortTableModel
    {
        public int ReportSortTableCode { get; set; }
    }

    public class ReportGroupTableModel
    {
        public int ReportGroupTableCode { get; set; }
    }

    public class ReportGroupColumnModel
    {
        public int ReportGroupColumnCode { get; set; }
    }

    /// <summary>
    /// Report parameter value; named apart from the reporting library's own ReportParameter.
    /// </summary>
    public class ReportParameterModel
    {
    }
}
