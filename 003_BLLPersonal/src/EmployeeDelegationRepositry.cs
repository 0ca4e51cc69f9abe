/*
 * Stores and queries employee delegations: a main row naming an employee and a delegator for a
 * date range, with detail rows per delegated request type and optional section rows. Add and Edit
 * map incoming models with AutoMapper and keep only checked detail items. Delete removes
 * add-request rows physically and marks other rows as deleted. Listing goes through one shared
 * filter query that hides deleted rows and limits results to the caller's sections. GetDelegatorId
 * finds who acts for an employee on a given date and request type. The constructor reads a
 * location setting that the employee lookup methods use.
 */
#region NameSpaces

using System;
using System.Linq;
using BLL.Base;
using DAL.Personal;
using Models.Base;
using Models.Personal;
using System.Collections.Generic;
using SSTArchitectureBase.Paging;
using System.Data.Entity;
using AutoMapper;
using DAL.Common;
using Models.WorkFlow;
using SSTArchitectureBase.ExtensionMethods;
using System.Data.Entity.SqlServer;
using Models.Common;
using Models.Common.DynamicForm;

#endregion


namespace BLL.Personal
{
    public class EmployeeDelegationRepositry : BaseRepository, IRepository<EmpDelegationModel, int>
    {
        #region Variables
        /// <summary>
        /// Set by Dispose(bool) so that repeated Dispose calls do nothing.
        /// </summary>
        private bool _disposed;
        /// <summary>
        /// Personal context behind every query and save in this class, and the context that Dispose
        /// releases.
        /// </summary>
        private readonly PersonalEntities dbContext;
        /// <summary>
        /// Read only in the constructor, to load the location configuration row.
        /// </summary>
        private readonly CommonEntities _dbContext;
        /// <summary>
        /// Read once at construction. When true, the employee lookups keep only security users
        /// whose location row matches the given location code.
        /// </summary>
        private readonly bool _isLocationMandatory;
        #endregion Variables

        #region Constructors
        public EmployeeDelegationRepositry(string connectionString, Languages languageId)
            : base(connectionString, languageId)
        {
            dbContext = new PersonalEntities(connectionString);
            _dbContext = new CommonEntities(connectionString);
            // Single throws unless exactly one row has this key, so the repository cannot be built
            // without it. Convert.ToBoolean accepts "True"/"False" in any case, returns false for
            // null, and throws FormatException for other text.
            ConfigParameter locationConfig = _dbContext.ConfigParameters.Single(p => p.ConfigKey == "LocationManadatory");
            _isLocationMandatory = Convert.ToBoolean(locationConfig.ConfigValue);
        }
        #endregion

        #region IRepository<EmpDelegationModel,int> Members

        /// <summary>
        /// Saves a new delegation with its children and returns the key that the database
        /// generates.
        /// </summary>
        public int Add(EmpDelegationModel model)
        {
            Emp_Delegation empDelegation = Mapper.Map<EmpDelegationModel, Emp_Delegation>(model);
            dbContext.Emp_Delegation.Add(empDelegation);
            foreach (EmpDelegationDetailModel item in model.Emp_DelegationDetail)
            {
                // Null entries in the detail list are skipped, so they do not fail the mapping.
                if (item is null)
                    continue;
                if (item.Ischecked == true)
                {
                    Emp_DelegationDetail empDelegationDetail = Mapper.Map<EmpDelegationDetailModel, Emp_DelegationDetail>(item);
                    // Children go into the parent's navigation collection, so on save they take
                    // the parent's generated DelegationId.
                    empDelegation.Emp_DelegationDetail.Add(empDelegationDetail);
                }
            }
            // Every section item is stored, while detail items are stored only when checked.
            foreach (EmpDelegationSectionModel item in model.Emp_DelegationSection)
            {
                Emp_DelegationSection empDelegationSection = Mapper.Map<EmpDelegationSectionModel, Emp_DelegationSection>(item);
                empDelegation.Emp_DelegationSection.Add(empDelegationSection);

            }
            // Makes the change tracker see the children added to the navigation collections before
            // saving.
            dbContext.ChangeTracker.DetectChanges();
            // SaveChanges returns the number of state entries written. For example, one delegation
            // with two checked details and one section gives 4.
            OperationResult = dbContext.SaveChanges();
            // DelegationId is filled in from the database only after SaveChanges has run.
            return empDelegation.DelegationId;
        }

        /// <summary>
        /// Single throws when the id does not exist.
        /// </summary>
        public void Delete(int id)
        {
            Emp_Delegation empDelegation = dbContext.Emp_Delegation.Single(p => p.DelegationId == id);
            // Add-request delegations are removed together with their detail and section rows.
            // Other delegations stay in the table with a Deleted status.
            if (empDelegation.IsAddRequest)
            {
                List<Emp_DelegationDetail> lstEmp_DelegationDetail = dbContext.Emp_DelegationDetail.Where(p => p.DelegationId == id).ToList();
                List<Emp_DelegationSection> lstEmp_DelegationSection =
                    dbContext.Emp_DelegationSection.Where(p => p.DelegationId == id).ToList();
                // The count checks skip RemoveRange when there are no child rows.
                if (lstEmp_DelegationDetail.Count > 0)
                {
                    dbContext.Emp_DelegationDetail.RemoveRange(lstEmp_DelegationDetail);
                }
                if (lstEmp_DelegationSection.Count > 0)
                {
                    dbContext.Emp_DelegationSection.RemoveRange(lstEmp_DelegationSection);
                }
                // The parent and its children are removed in the same SaveChanges at the end.
                dbContext.Emp_Delegation.Remove(empDelegation);

            }
            else
            {
                // Soft delete: the listing query, CheckDelegationFound and GetDelegatorId all
                // filter out this status.
                empDelegation.RowStatusCode = (byte)Status.Deleted;
                dbContext.Entry(empDelegation).State = EntityState.Modified;
            }

            OperationResult = dbContext.SaveChanges();
        }

        public bool CheckIsAddRequest(int id)
        {
            // Returns false when no row has this id, because FirstOrDefault on a bool gives its
            // default value.
            return dbContext.Emp_Delegation.Where(p => p.DelegationId == id).Select(p => p.IsAddRequest).FirstOrDefault();
        }

        public void Edit(EmpDelegationModel model)
        {
            // Both child collections are loaded eagerly, so the removals below can work on the
            // loaded entities.
            Emp_Delegation empDelegation = dbContext.Emp_Delegation.Include(p => p.Emp_DelegationDetail)
                .Include(p => p.Emp_DelegationSection).Single(p => p.DelegationId == model.DelegationId);
            // SetValues copies only the scalar properties whose names match the entity. The child
            // collections are rebuilt below.
            dbContext.Entry(empDelegation).CurrentValues.SetValues(model);

            // All existing details are dropped and re-created from the checked items, so a type
            // left unchecked disappears on save.
            dbContext.Emp_DelegationDetail.RemoveRange(empDelegation.Emp_DelegationDetail.Where(w => w.DelegationId == model.DelegationId));
            foreach (EmpDelegationDetailModel item in model.Emp_DelegationDetail)
            {
                if (item is null)
                    continue;
                if (item.Ischecked == true)
                {
                    Emp_DelegationDetail empDelegationDetail = Mapper.Map<EmpDelegationDetailModel, Emp_DelegationDetail>(item);
                    empDelegation.Emp_DelegationDetail.Add(empDelegationDetail);
                }
            }
            // Sections are replaced the same way, with no checked flag: every incoming section is
            // stored again.
            dbContext.Emp_DelegationSection.RemoveRange(empDelegation.Emp_DelegationSection.Where(w => w.DelegationId == model.DelegationId));

            foreach (EmpDelegationSectionModel item in model.Emp_DelegationSection)
            {
                Emp_DelegationSection empDelegationSection = Mapper.Map<EmpDelegationSectionModel, Emp_DelegationSection>(item);
                empDelegation.Emp_DelegationSection.Add(empDelegationSection);

            }
            dbContext.ChangeTracker.DetectChanges();


            OperationResult = dbContext.SaveChanges();
        }

        public PagingResult<EmpDelegationModel> GetAll(SerchEmpTrackModel employeeSearch, PagingRequest pagingRequest)
        {
            // With no sort given, the newest CreationDate comes first.
            if (pagingRequest.Sort == null)
            {
                SortObject[] sort = { new SortObject() { ColumnName = "CreationDate", SortDirection = SortDirection.DESC } };
                pagingRequest.Sort = sort;
            }

            IQueryable<Emp_Delegation> empDelegation;
            empDelegation = GetEmpDelegationQueryable(employeeSearch);
            // The count runs on the entity query. When it is zero, an empty result returns without
            // building the projection.
            int count = empDelegation.Count();
            if (count == 0)
                return new PagingResult<EmpDelegationModel>();

            // GetAllQueryable rebuilds the same filter and projects it. ToPagingResult then pages
            // it using the count already computed.
            PagingResult<EmpDelegationModel> retVal = GetAllQueryable(employeeSearch).ToPagingResult(pagingRequest, count);
            return retVal;
        }

        public IQueryable<EmpDelegationModel> GetAllQueryable(SerchEmpTrackModel searchModel)
        {
            IQueryable<Emp_Delegation> query = GetEmpDelegationQueryable(searchModel);

            // A projection with no child collections. LanguageId 1 selects the Arabic names of
            // both employee and delegator, and any other language selects Name.
            IQueryable<EmpDelegationModel> query2 = query.Select(p => new EmpDelegationModel
            {
                DelegationId = p.DelegationId,
                EmployeeId = p.EmployeeId,
                DelegatorId = p.DelegatorId,
                FromDate = p.FromDate,
                ToDate = p.ToDate,

                CreationDate = p.CreationDate,
                EmployeeName = (int)LanguageId == 1
                                    ? p.Employee.Arabic_Name
                                    : p.Employee.Name,
                DelegationName = (int)LanguageId == 1
                                    ? p.DelegatorEmployee.Arabic_Name
                                    : p.DelegatorEmployee.Name,
                IsAddRequest = p.IsAddRequest
            });
            return query2;
        }

        private IQueryable<Emp_Delegation> GetEmpDelegationQueryable(SerchEmpTrackModel employeeSearch)
        {
            // Deleted rows are hidden unless they are add requests.
            IQueryable<Emp_Delegation> query = dbContext.Emp_Delegation
                                                .AsQueryable().Where(p => p.RowStatusCode != (byte)Status.Deleted || p.IsAddRequest);
            if (!employeeSearch.IsQuickSearch)
            {
                // Each criterion applies only when its value is present. The dates require the
                // whole delegation to fall inside the range: searching 1–31 March finds 5–10 March
                // but not 25 March–5 April.
                query = query.WhereIf(employeeSearch.SchEmployeeCode.HasValue, p => p.EmployeeId == employeeSearch.SchEmployeeCode).
                    WhereIf(employeeSearch.SchEmployeeDelegationCode.HasValue, p => p.DelegatorId == employeeSearch.SchEmployeeDelegationCode).
                    WhereIf(employeeSearch.SchDelegationDateFrom.HasValue,
                                    p => p.FromDate >= employeeSearch.SchDelegationDateFrom).
                    WhereIf(employeeSearch.SchDelegationDateTo.HasValue,
                                    p => p.ToDate <= employeeSearch.SchDelegationDateTo);
            }
            else
            {
                // A quick search with empty text applies no text filter, so only the status and
                // section limits remain.
                if (employeeSearch.IsQuickSearch && !string.IsNullOrEmpty(employeeSearch.SrchQuickSearch))
                    query = ApplayQuickSearch(employeeSearch, query);
            }
            // Always applied: the employee's section must be in CurrentEmpSectionCode, or the
            // employee must be the current employee. This applies whichever search mode is used.
            query = query.Where(w => employeeSearch.CurrentEmpSectionCode.Contains(w.Employee.SectionCode) || w.EmployeeId == employeeSearch.CurrentEmployeeCode);

            return query;
        }
        private IQueryable<Emp_Delegation> ApplayQuickSearch(SerchEmpTrackModel search, IQueryable<Emp_Delegation> lstTracksModel)
        {
            // The search text is also tried as a date, for comparison with the delegation dates.
            DateTime? dateNewFromat = CommonFunctions.TryParseStringToDate(search.SrchQuickSearch);

            // Names in both languages match by substring, for both the employee and the delegator.
            // Ids match only by exact text equality. A row matches if any single condition holds.
            lstTracksModel = lstTracksModel.Where(
                    p =>
                    p.Employee.Arabic_Name.Contains(search.SrchQuickSearch) ||
                    p.Employee.Name.Contains(search.SrchQuickSearch) ||
                    p.EmployeeId.ToString() == search.SrchQuickSearch ||
                    p.DelegatorEmployee.Arabic_Name.Contains(search.SrchQuickSearch) ||
                    p.DelegatorEmployee.Name.Contains(search.SrchQuickSearch) ||
                    p.DelegationId.ToString() == search.SrchQuickSearch ||
                    DbFunctions.TruncateTime(p.FromDate) == dateNewFromat
                    || DbFunctions.TruncateTime(p.ToDate) == dateNewFromat
                );

            return lstTracksModel.AsQueryable();
        }

        /// <summary>
        /// Loads the full graph, with sections and details, and maps it. Single throws when the id
        /// is missing.
        /// </summary>
        public EmpDelegationModel GetById(int id)
        {
            Emp_Delegation empDelegation = dbContext.Emp_Delegation.Include(p => p.Emp_DelegationSection).Include(p => p.Emp_DelegationDetail).
            Single(p => p.DelegationId == id);

            EmpDelegationModel model = Mapper.Map<Emp_Delegation, EmpDelegationModel>(empDelegation);

            return model;
        }

        public EmpDelegationModel GetDetialById(int id)
        {
            // A lightweight projection with names by language and no child collections. It returns
            // null when the id is not found.
            EmpDelegationModel empDelegation = dbContext.Emp_Delegation.Where(p => p.DelegationId == id).Select(
                p => new EmpDelegationModel()
                {
                    DelegationId = p.DelegationId,
                    EmployeeId = p.EmployeeId,
                    DelegatorId = p.DelegatorId,
                    FromDate = p.FromDate,
                    ToDate = p.ToDate,
                    EmployeeName = (int)LanguageId == 1
                                    ? p.Employee.Arabic_Name
                                    : p.Employee.Name,
                    DelegationName = (int)LanguageId == 1
                                    ? p.DelegatorEmployee.Arabic_Name
                                    : p.DelegatorEmployee.Name,
                }).FirstOrDefault();
            return empDelegation;
        }


        protected virtual void Dispose(bool disposing)
        {
            // _disposed is set even when disposing is false, so a later Dispose(true) will not
            // release the context.
            if (!_disposed)
                if (disposing)
                    dbContext.Dispose();
            _disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            // Tells the runtime that no finalizer needs to run for this object.
            GC.SuppressFinalize(this);
        }

        #endregion

        public List<EmpDelegationDetailModel> GetDelegationRequestTypes(int delegationId)
        {
            // Returns the type id of every detail row for the delegation, with no status filter.
            return dbContext.Emp_DelegationDetail.Where(w => w.DelegationId == delegationId)
                                                 .Select(p => new EmpDelegationDetailModel()
                                                 {
                                                     DelegationId = p.DelegationId,
                                                     DelegationTypeId = p.DelegationTypeId
                                                 })
                                                 .ToList();
        }

        /// <summary>
        /// Returns true when another non-deleted delegation of the same employee overlaps the dates
        /// and shares at least one checked request type.
        /// </summary>
        public bool CheckDelegationFound(EmpDelegationModel empDelegation)
        {
            bool result;
            // Convert.ToString gives an empty string for a null id, as with a new record. The
            // self-exclusion clause then passes for every row.
            string delegationString = Convert.ToString(empDelegation.DelegationId) ?? "";
            // Only checked items with a type id count. If none remain, the final Any matches
            // nothing and the result is false.
            List<int> requestTypes = empDelegation.Emp_DelegationDetail.Where(item => item.Ischecked).Where(item => item.DelegationTypeId.HasValue).Select(item => item.DelegationTypeId.Value).ToList();
            result = dbContext.Emp_Delegation.Where(p => p.RowStatusCode != (byte)Status.Deleted).Any(a => a.EmployeeId == empDelegation.EmployeeId
                                                                                    && ((a.FromDate == empDelegation.FromDate || a.ToDate == empDelegation.FromDate
                                                                                        || a.FromDate < empDelegation.FromDate && a.ToDate > empDelegation.FromDate)

                                                                                        || (a.ToDate == empDelegation.ToDate || a.FromDate == empDelegation.ToDate
                                                                                        || a.FromDate < empDelegation.ToDate && a.ToDate > empDelegation.ToDate)

                                                                                        || (a.FromDate >= empDelegation.FromDate && a.FromDate <= empDelegation.ToDate)
                                                                                        || (a.ToDate >= empDelegation.FromDate && a.ToDate <= empDelegation.ToDate))
                                                                                        && (string.IsNullOrEmpty(delegationString) || a.DelegationId != empDelegation.DelegationId.Value)
                                                                                        &&
                                                                                         a.Emp_DelegationDetail.Any(
                                                                                             w =>
                                                                                             requestTypes.Contains(
                                                                                                 w.DelegationTypeId.Value)));
            return result;
        }

        /// <summary>
        /// Returns the delegator for an employee's request on a date, or null when none applies.
        /// The UserId is filled from the security users.
        /// </summary>
        public EmployeeModel GetDelegatorId(DateTime requestDate, int employeeId, RequestType requestType, int? employeeCode)
        {

            // The enum's numeric value is compared with DelegationTypeId in the detail rows.
            int requestTypeId = (int)requestType;

            EmployeeModel delegatorEmployee = dbContext.Emp_Delegation
                                                .Include(p => p.Emp_DelegationSection)
                                                .Where(p => p.RowStatusCode != (byte)Status.Deleted)
                                                .Where(w => w.EmployeeId == employeeId &&
                                                            DbFunctions.TruncateTime(requestDate) >= DbFunctions.TruncateTime(w.FromDate) &&
                                                            DbFunctions.TruncateTime(requestDate) <= DbFunctions.TruncateTime(w.ToDate))
                                                .Where(w => w.Emp_DelegationDetail.Any(p => p.DelegationTypeId == requestTypeId))
                                                .Select(a => new EmployeeModel()
                                               {
                                                   EmployeeCode = a.DelegatorId,
                                                   EMail = a.DelegatorEmployee.EMail,
                                                   Name = (int)LanguageId == 1
                                                            ? a.DelegatorEmployee.Arabic_Name
                                                            : a.DelegatorEmployee.Name,
                                                   English_Name = a.DelegatorEmployee.Name,
                                                   Arabic_Name = a.DelegatorEmployee.Arabic_Name,
                                                   LevelCode = a.DelegatorEmployee.LevelCode,
                                                   DelegationId = a.DelegationId,
                                                   Mobile = a.DelegatorEmployee.Mobile,
                                                   Active = a.DelegatorEmployee.Active
                                               }).SingleOrDefault();
            if (delegatorEmployee == null)
            {
                return null;
            }
            // The section check runs only when an employee code is passed.
            if (employeeCode.HasValue)
            {
                #region Check  delegation Sections

                // A delegation with no section rows applies to every section. With section rows,
                // the given employee's section must be among them, or no delegator is returned.
                if (dbContext.Emp_DelegationSection.Any(x => x.DelegationId == delegatorEmployee.DelegationId))
                {
                    //Section of Delegator Employee Sections
                    List<string> delegatorEmployeeSections = dbContext.Emp_DelegationSection.Where(x => x.DelegationId == delegatorEmployee.DelegationId)
                                                    .Select(p => p.SectionCode).ToList();
                    //Section of Logged In Employee
                    string employeeSection = dbContext.Employees.Where(p => p.EmployeeCode == employeeCode)
                              .Select(a => a.SectionCode).FirstOrDefault();
                    if (!delegatorEmployeeSections.Contains(employeeSection))
                    {
                        return null;
                    }
                }

                #endregion


            }



            // FirstOrDefault gives 0 when the delegator has no security user row.
            int securityUserId = dbContext.SecurityUsers.Where(p => p.EmployeeCode == delegatorEmployee.EmployeeCode)
                                    .Select(a => a.SecurityUserCode).FirstOrDefault();
            delegatorEmployee.UserId = securityUserId;
            return delegatorEmployee;
        }


        /// <summary>
        /// Lists active security users that have an employee, optionally filtered by division and
        /// by text. Display names carry a "code - name" prefix.
        /// </summary>
        public List<EmployeeModel> GetEmployeesDelegation(byte locationCode, string filter = "", string divisionCode = "")
        {
            IQueryable<int> secUsers = dbContext.SecurityUserLocations
                                            .Where(p => _isLocationMandatory ? p.LocationCode == locationCode : true)
                                            .Select(p => p.SecurityUserCode).AsQueryable();
            return dbContext.SecurityUsers.Include(x => x.Employee).Where(p => p.EmployeeCode != null && p.IsActive == true).
                    WhereIf(!string.IsNullOrEmpty(divisionCode), p => p.Employee.DivisionCode == divisionCode).
                    Where(w => secUsers.Contains(w.SecurityUserCode)).
                    Where(p => string.IsNullOrEmpty(filter) || (p.EmployeeCode + " - " + p.Arabic_Name).ToLower().Contains(filter.ToLower()) ||
                    ((object)p.EmployeeCode + " - " + p.Name).Contains(filter.ToLower())).Select(s => new EmployeeModel()
                   {
                       EmployeeCode = s.Employee.EmployeeCode,
                       Name = s.EmployeeCode + " - " + s.Employee.Name,
                       Arabic_Name = s.EmployeeCode + " - " + s.Employee.Arabic_Name
                   }).ToList();
        }

        /// <summary>
        /// The same location and activity rules as GetEmployeesDelegation, limited to one employee
        /// code. The list is empty when that employee fails any rule.
        /// </summary>
        public List<EmployeeModel> GetEmployeeDelegation(byte locationCode, int empCode)
        {
            IQueryable<int> secUsers =
            dbContext.SecurityUserLocations.Where(
                p => _isLocationMandatory ? p.LocationCode == locationCode : true).Select(p => p.SecurityUserCode).AsQueryable();
            return
                dbContext.SecurityUsers.Where(p => p.EmployeeCode != null && p.IsActive == true).Where(w => secUsers.Contains(w.SecurityUserCode))
                         .Where(p => p.EmployeeCode == empCode).Select(s => new EmployeeModel()
                         {
                             EmployeeCode = s.Employee.EmployeeCode,
                             Name = s.EmployeeCode + " - " + s.Employee.Name,
                             Arabic_Name = s.EmployeeCode + " - " + s.Employee.Arabic_Name
                         }).ToList();
        }

        public EmpDelegationModel GetDelegationForLog(int id)
        {
            // Details are included but sections are not, so the mapped model carries only the
            // detail collection. Single throws when the id is missing.
            Emp_Delegation delegation =
                dbContext.Emp_Delegation.Include(p => p.Emp_DelegationDetail).Single(p => p.DelegationId == id);


            #region
            EmpDelegationModel delegationModel = Mapper.Map<Emp_Delegation, EmpDelegationModel>(delegation);
            #endregion
            return delegationModel;
        }

        public EmpDelegationModel GetDelegationDetalsForReqSignById(int id, List<Models.WorkFlow.RequestTypeModel> RequestTypeList)
        {
            // Builds a display model with names by language. Only details with a type id are kept,
            // and section names are also chosen by language.
            EmpDelegationModel delegationModel = dbContext.Emp_Delegation.Include(p => p.Employee).
            Include(p => p.DelegatorEmployee).Include(p => p.Emp_DelegationSection).Include(p => p.Emp_DelegationDetail)
                .Where(p => p.DelegationId == id).Select(a => new EmpDelegationModel
                {
                    EmployeeName = (int)LanguageId == 1
                                      ? a.Employee.Arabic_Name
                                      : a.Employee.Name,
                    DelegationName =
                      (int)LanguageId == 1
                          ? a.DelegatorEmployee.Arabic_Name
                          : a.DelegatorEmployee.Name,
                    FromDate = a.FromDate,
                    ToDate = a.ToDate,

                    Emp_DelegationDetail = a.Emp_DelegationDetail.Where(x => x.DelegationTypeId != null).Select(x => new
                        EmpDelegationDetailModel
                    {
                        DelegationId = x.DelegationId,
                        DelegationDetailId = x.DelegationDetailId,
                        DelegationTypeId = x.DelegationTypeId

                    }).ToList(),


                    Emp_DelegationSection = a.Emp_DelegationSection.Select(x => new EmpDelegationSectionModel
                    {
                        SectionCode = x.SectionCode,
                        SectionName = (int)LanguageId == 1
                                               ? x.Section.Arabic_Name
                                               : x.Section.Name,
                    }).ToList()
                }).FirstOrDefault();
            // Request type names are resolved in memory from the passed list: the Arabic name for
            // Arabic and the English name otherwise. A type with no match in the list gets null.
            delegationModel.Emp_DelegationDetail.ForEach(x => x.RequestTypeName = RequestTypeList.Where(p => p.RequestTypeId == x.DelegationTypeId).Select(p => LanguageId == Languages.Arabic ? p.RequestTypeName : p.RequestTypeNameEn).FirstOrDefault()
                                                                            );
            return delegationModel;
        }
    }
}
