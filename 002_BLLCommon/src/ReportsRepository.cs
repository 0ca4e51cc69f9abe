/*
 * Reads and writes report definitions and their lookup data through one Entity Framework context,
 * CommonEntities, which each instance builds from its connection string and releases in Dispose.
 * Queries either load entities and map them to models with AutoMapper's static Mapper, or project
 * straight into models inside the query. A report owns five child sets: parameter links, app
 * modules, clients, excluded countries and formulas. Add, Edit and Delete change these together
 * with the report row in one SaveChanges and put its row count in OperationResult.
 * GetAllReportParameters and GetReportFilters join a report's parameter links with the parameter
 * and lookup tables.
 */
using AutoMapper;
using BLL.Base;
using DAL.Common;
using Models.Base;
using Models.Common;
using DALTATOArchitectureBase.ExtensionMethods;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;

namespace BLL.Common
{
    public class ReportsRepository : BaseRepository, IRepository<ReportsModel, int>
    {
        /// <summary>
        /// Set by the first Dispose call, so later calls skip disposing the context again.
        /// </summary>
        private bool _disposed;
        /// <summary>
        /// Owned by this instance: created in the constructor and disposed only through
        /// Dispose(true), so one repository and its context share a lifetime.
        /// </summary>
        private readonly CommonEntities _dbContext;
        public ReportsRepository(string connectionString, Languages language) : base(connectionString, language)
        {
            _dbContext = new CommonEntities(connectionString);
        }

        /// <summary>
        /// The context is released only when disposing is true; with false nothing is freed, but
        /// the object is still marked disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    _dbContext.Dispose();
                }
            }
            _disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #region General Methods
        public List<ReportsModel> GetAll()
        {
            // Loads every report row with no Include, then maps the whole list in one call.
            var data = _dbContext.Reports.ToList();
            var retrunData = Mapper.Map<List<Reports>, List<ReportsModel>>(data);
            return retrunData;
        }
        public ReportsModel GetById(int id)
        {
            // The five Includes load all child collections in the same query so the mapped model
            // carries them. Single throws when no report, or more than one, has this code.
            var data = _dbContext.Reports
                .Include(x => x.ParameterReports)
                .Include(x => x.ReportsAppModules)
                .Include(x => x.ReportsExceptCountries)
                .Include(x => x.ReportsFormulas)
                .Include(x => x.ReportsClients)
                .Single(p => p.ReportCode == id);
            return Mapper.Map<Reports, ReportsModel>(data);
        }
        public int Add(ReportsModel model)
        {
            // Mapping the model builds a Reports graph; Add marks it and any child entities
            // reached from it as new, so they are inserted in the same SaveChanges.
            var reports = Mapper.Map<ReportsModel, Reports>(model);
            _dbContext.Reports.Add(reports);
            OperationResult = _dbContext.SaveChanges();
            // ReportCode is read from the entity after SaveChanges, so a key filled in by the save
            // is what the caller receives.
            return reports.ReportCode;
        }
        /// <summary>
        /// Returns -1 when another report already uses the same ReportName, or the same
        /// ReportNameEn when that is set, and 1 otherwise. The exclusion of the model's own
        /// ReportCode is handed to WhereIf only when ReportCode has a value, so an edited report is
        /// not counted against itself. Example: renaming report 4 to the name report 9 already has
        /// gives -1.
        /// </summary>
        public int CheckValidate(ReportsModel model)
        {
            var value = _dbContext.Reports.WhereIf(model.ReportCode != null, x => x.ReportCode != model.ReportCode).Any(x => x.ReportName == model.ReportName || (model.ReportNameEn != null && x.ReportNameEn == model.ReportNameEn));
            if (value)
                return -1;
            return 1;
        }
        public void Edit(ReportsModel model)
        {
            // model.ReportCode must match an existing report; SingleOrDefault gives null otherwise
            // and the RemoveRange calls below throw on it.
            var existReport = _dbContext.Reports
                .Include(x => x.ParameterReports)
                .Include(x => x.ReportsAppModules)
                .Include(x => x.ReportsClients)
                .Include(x => x.ReportsExceptCountries)
                .Include(x => x.ReportsFormulas)
                .SingleOrDefault(p => p.ReportCode == model.ReportCode);

            // Old child rows are removed before the mapped ones are added, so the save replaces
            // each child set as a whole instead of merging it.
            _dbContext.ReportsExceptCountries.RemoveRange(existReport.ReportsExceptCountries);
            _dbContext.ParameterReports.RemoveRange(existReport.ParameterReports);
            _dbContext.ReportsAppModules.RemoveRange(existReport.ReportsAppModules);
            _dbContext.ReportsClients.RemoveRange(existReport.ReportsClients);
            _dbContext.ReportsFormulas.RemoveRange(existReport.ReportsFormulas);

            // The mapped entity is not attached as a report; only its child collections are added
            // to their sets, and its scalar values are copied below.
            Reports updateModel = Mapper.Map<ReportsModel, Reports>(model);
            _dbContext.ParameterReports.AddRange(updateModel.ParameterReports);
            _dbContext.ReportsAppModules.AddRange(updateModel.ReportsAppModules);
            _dbContext.ReportsClients.AddRange(updateModel.ReportsClients);
            _dbContext.ReportsExceptCountries.AddRange(updateModel.ReportsExceptCountries);
            _dbContext.ReportsFormulas.AddRange(updateModel.ReportsFormulas);
            // SetValues copies only scalar properties onto the tracked report; navigation
            // collections are not copied, which is why the children are added one set at a time
            // above.
            _dbContext.Entry(existReport).CurrentValues.SetValues(updateModel);
            OperationResult = _dbContext.SaveChanges();

            // When the save reports zero changed rows, OperationResult is still set to 1.
            if (OperationResult == 0)
                OperationResult = 1;
        }
        /// <summary>
        /// Single throws when no report has this code. Parameters, modules, clients, excluded
        /// countries and formulas are removed by ReportCode before the report row, and all of it is
        /// saved in one SaveChanges.
        /// </summary>
        public void Delete(int id)
        {
            var data = _dbContext.Reports.Single(p => p.ReportCode == id);
            _dbContext.ParameterReports.RemoveRange(_dbContext.ParameterReports.Where(p => p.ReportCode == id));
            _dbContext.ReportsAppModules.RemoveRange(_dbContext.ReportsAppModules.Where(p => p.ReportCode == id));
            _dbContext.ReportsClients.RemoveRange(_dbContext.ReportsClients.Where(p => p.ReportCode == id));
            _dbContext.ReportsExceptCountries.RemoveRange(_dbContext.ReportsExceptCountries.Where(p => p.ReportCode == id));
            _dbContext.ReportsFormulas.RemoveRange(_dbContext.ReportsFormulas.Where(p => p.ReportCode == id));
            _dbContext.Reports.Remove(data);
            OperationResult = _dbContext.SaveChanges();
        }

        public List<ReportsModel> GetReports(int appModuleCode)
        {
            // Matches reports linked to the module through ReportsAppModules. Only five fields are
            // filled; the rest of each model keeps its default values.
            return _dbContext.Reports
                .Where(p => p.ReportsAppModules.Select(x => x.AppModuleCode).Contains(appModuleCode))
                .Select(s => new ReportsModel
                {
                    ReportCode = s.ReportCode,
                    Name = s.Name,
                    Arabic_Name = s.Arabic_Name,
                    ReportName = s.ReportName,
                    SecurityPrivilegeCode = s.SecurityPrivilegeCode
                }).ToList();
        }

        public List<ReportCountryModel> GetReportCountry()
        {
            return _dbContext.ReportCountries.Select(s => new ReportCountryModel
            {
                ReportCountryCode = s.ReportCountryCode,
                Name = s.Name,
                Arabic_Name = s.Arabic_Name,
            }).ToList();
        }
        public List<ParameterModel> GetAllParameters()
        {
            var data = _dbContext.Parameters.ToList();
            var returnData = Mapper.Map<List<Parameter>, List<ParameterModel>>(data);
            return returnData;
        }

        public List<ParameterReportModel> GetAllReportParameters(int reportCode)
        {
            // Starts from every parameter in the table, not only the report's, with IsSelected and
            // the other link settings left at their defaults.
            var data = _dbContext.Parameters.Select(x => new ParameterReportModel
            {
                ParameterCode = x.ParameterCode,
                Parameter = new ParameterModel
                {
                    ParameterCode = x.ParameterCode,
                    ParameterName = x.ParameterName,
                    DescriptionAr = x.DescriptionAr,
                    DescriptionEn = x.DescriptionEn,
                    DataType = x.DataType,
                    LookupTableId = x.LookupTableId
                }
            }).ToList();

            // When the report has no parameter links, the list goes back untouched, and
            // SelectionTable keeps the model's default instead of the LookupTableId fallback
            // below.
            var any = _dbContext.ParameterReports.Any(p => p.ReportCode == reportCode);
            if (any)
            {
                var parameterReports = _dbContext.ParameterReports.Where(p => p.ReportCode == reportCode).ToList();
                data.ForEach(p =>
                {
                    // Each setting below is taken from the report's link for the same
                    // ParameterCode, or a fallback when the parameter is not linked.
                    p.IsSelected = parameterReports.Any(x => x.ParameterCode == p.ParameterCode);
                    p.IsRequired = @parameterReports.Any(x => x.ParameterCode == p.ParameterCode)
                        ? @parameterReports.FirstOrDefault(x => x.ParameterCode == p.ParameterCode).IsRequired
                        : false;
                    p.DisplayMultiSelect =
                        @parameterReports.Any(x => x.ParameterCode == p.ParameterCode)
                            ? @parameterReports.FirstOrDefault(x => x.ParameterCode == p.ParameterCode)
                                .DisplayMultiSelect
                            : false;
                    p.DefaultValueFrom =
                        @parameterReports.Any(x => x.ParameterCode == p.ParameterCode)
                            ? @parameterReports.FirstOrDefault(x => x.ParameterCode == p.ParameterCode).DefaultValueFrom
                            : null;
                    p.DefaultValueTo =
                        @parameterReports.Any(x => x.ParameterCode == p.ParameterCode)
                            ? @parameterReports.FirstOrDefault(x => x.ParameterCode == p.ParameterCode).DefaultValueTo
                            : null;
                    // A linked parameter gets its link's SelectionTable or 0 when that is null; an
                    // unlinked one gets its own LookupTableId or 0. Example: link for parameter 2
                    // with null SelectionTable gives 0, while unlinked parameter 1 with
                    // LookupTableId 7 gives 7.
                    p.SelectionTable = @parameterReports.Any(x => x.ParameterCode == p.ParameterCode)
                        ? @parameterReports.FirstOrDefault(x => x.ParameterCode == p.ParameterCode).SelectionTable ?? 0
                        : p.Parameter.LookupTableId ?? 0;
                });

            }
            return data;
        }

        public List<ParameterReportModel> GetReportParameters(int reportCode)
        {
            // Returns only the link rows of this report, mapped without the parameter details that
            // GetAllReportParameters adds.
            var data = _dbContext.ParameterReports.Where(p => p.ReportCode == reportCode).ToList();
            return Mapper.Map<List<ParameterReport>, List<ParameterReportModel>>(data);
        }
        public ReportsModel GetReportFilters(int reportCode)
        {
            // Code 0 returns an empty model without touching the database; any other code goes
            // through GetById, which throws when the report is missing.
            if (reportCode == 0)
                return new ReportsModel();
            var report = GetById(reportCode);
            // Each filter row is built in the query: FilterTableName comes from the lookup table
            // chosen by the link's SelectionTable, and LookupTable from the one named by the
            // parameter's own LookupTableId, so the two can differ.
            report.ReportFilterList = _dbContext.ParameterReports
                .Include(x => x.Report)
                .Include(x => x.Parameter)
                .Where(p => p.ReportCode == reportCode)
                .Select(x => new ReportFilterModel
                {
                    ReportCode = x.ReportCode,
                    ParameterCode = x.ParameterCode,
                    DescriptionAr = x.Parameter.DescriptionAr,
                    DescriptionEn = x.Parameter.DescriptionEn,
                    ParameterName = x.Parameter.ParameterName,
                    ParameterIsString = x.Parameter.IsString,
                    DataType = x.Parameter.DataType,
                    IsRequired = x.IsRequired,
                    DisplayMultiSelect = x.DisplayMultiSelect,
                    DefaultValueFrom = x.DefaultValueFrom,
                    DefaultValueTo = x.DefaultValueTo,
                    SelectionTable = x.SelectionTable,
                    FilterTableName = _dbContext.LookupTables.FirstOrDefault(w => w.LookupTableId == x.SelectionTable).TableName,
                    LookupTable = _dbContext.LookupTables.Where(w => w.LookupTableId == x.Parameter.LookupTableId).Select(w =>
                         new LookupTableModel
                         {
                             LookupTableId = w.LookupTableId,
                             TableName = w.TableName,
                             ControllerName = w.ControllerName,
                             ActionName = w.ActionName,
                             DataValueField = w.DataValueField,
                             DataTextFieldEn = w.DataTextFieldEn,
                             DataTextFieldAr = w.DataTextFieldAr,
                             CategoryCode = w.CategoryCode
                         }).FirstOrDefault()
                }).ToList();
            return report;
        }

        public ReportsModel GetReportById(int reportCode)
        {
            // Unlike GetById, a missing code gives null here, and only four fields are filled with
            // no child collections.
            return _dbContext.Reports.Where(p => p.ReportCode == reportCode).Select(s => new ReportsModel
            {
                ReportCode = s.ReportCode,
                Name = s.Name,
                Arabic_Name = s.Arabic_Name,
                ReportName = s.ReportName,
            }).FirstOrDefault();
        }
        public List<LookupTableModel> GetAllLookupTable()
        {
            var data = _dbContext.LookupTables.ToList();
            var returnData = Mapper.Map<List<LookupTable>, List<LookupTableModel>>(data);
            return returnData;
        }
        public List<LookupTableModel> GetLookupTableByCategory(int categoryCode)
        {
            // When categoryCode is not 1, rows of that category and of category 1 are returned
            // together; for example, 5 yields categories 5 and 1.
            var data = _dbContext.LookupTables
                  .WhereIf(categoryCode != 1, x => x.CategoryCode == categoryCode || x.CategoryCode == 1).ToList();
            var returnData = Mapper.Map<List<LookupTable>, List<LookupTableModel>>(data);
            return returnData;
        }

        public List<ReportVariableFormulaModel> GetReportVariableFormulaByCodes(List<int> idz)
        {
            // Contains turns into a membership test over the given codes, so an empty list matches
            // no rows.
            var data = _dbContext.ReportVariableFormulas.Where(x => idz.Contains(x.ReportVariableFormulaCode)).ToList();
            return Mapper.Map<List<ReportVariableFormula>, List<ReportVariableFormulaModel>>(data);
        }
        public ReportVariableFormulaModel GetReportVariableFormulaByCode(int id)
        {
            // When no formula has this code, data is null and is passed to Mapper as it is.
            var data = _dbContext.ReportVariableFormulas.Where(x=>x.ReportVariableFormulaCode == id).FirstOrDefault();
            return Mapper.Map<ReportVariableFormula, ReportVariableFormulaModel>(data);
        }
        public List<ReportVariableFormulaModel> GetReportVariableFormula()
        {
            var data = _dbContext.ReportVariableFormulas.ToList();
            return Mapper.Map<List<ReportVariableFormula>, List<ReportVariableFormulaModel>>(data);
        }

        public List<ReportSortTableModel> GetReportSortTable()
        {
            var data = _dbContext.ReportSortTables.ToList();
            return Mapper.Map<List<ReportSortTable>, List<ReportSortTableModel>>(data);
        }

        public ReportSortTableModel GetReportSortTableById(int id)
        {
            // Gives null as data when the code is not found, and maps it as it is.
            var data = _dbContext.ReportSortTables.Where(x => x.ReportSortTableCode == id).FirstOrDefault();
            return Mapper.Map<ReportSortTable, ReportSortTableModel>(data);
        }

        public ReportGroupTableModel GetGroupTableById(int id)
        {
            // Same lookup pattern by ReportGroupTableCode; a missing code leaves data null before
            // mapping.
            var data = _dbContext.ReportGroupTables.Where(x => x.ReportGroupTableCode == id).FirstOrDefault();
            return Mapper.Map<ReportGroupTable, ReportGroupTableModel>(data);
        }

        public List<ReportGroupTableModel> GetLookupGroupTable()
        {
            var data = _dbContext.ReportGroupTables.ToList();
            var returnData = Mapper.Map<List<ReportGroupTable>, List<ReportGroupTableModel>>(data);
            return returnData;
        }

        public List<ReportGroupColumnModel> GetLookupGroupColumn()
        {
            var data = _dbContext.ReportGroupColumns.ToList();
            var returnData = Mapper.Map<List<ReportGroupColumn>, List<ReportGroupColumnModel>>(data);
            return returnData;
        }

        public ReportGroupColumnModel GetGroupColumnById(int id)
        {
            // Same lookup pattern by ReportGroupColumnCode; a missing code leaves data null before
            // mapping.
            var data = _dbContext.ReportGroupColumns.Where(x => x.ReportGroupColumnCode == id).FirstOrDefault();
            return Mapper.Map<ReportGroupColumn, ReportGroupColumnModel>(data);
        }
        #endregion
    }
}
