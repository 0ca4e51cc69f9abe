/*
 * Manages geofenced attendance areas and the links between areas and employees, over an Entity
 * Framework context that each instance creates and owns. Reads map entities to view models through
 * AutoMapper. Writes stage their changes on the context and save them once, storing the saved row
 * count in the inherited OperationResult, where -1 means the input was rejected before any
 * database work. Delete also opens a separate SQL connection through Dapper and refuses to remove
 * an area that already has check-point logs. Employee search methods combine context queries with
 * raw SQL to decide which employees count as active.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using AutoMapper;
using BLL.Base;
using BLL.Common;
using BLL.Personal;
using DAL.WorkFlow;
using Models.Base;
using Models.Personal;
using Models.WorkFlow;
using Models.WorkFlow.Resources;
using Dapper;
using System.Data.SqlClient;
using DALTATOArchitectureBase.ExtensionMethods;
using DALTATOWeb.Helper;

namespace BLL.WorkFlow
{
    /// <summary>
    /// Repository for finger areas keyed by an int FingerAreaCode. Every public method works
    /// through the single context below, so a caller should dispose the repository when done, and
    /// changes staged by one method are saved by that method's own SaveChanges call.
    /// </summary>
    public class FingerAreaRepository : BaseRepository, IRepository<FingerAreaModel, int>
    {
       
        #region Properties
        /// <summary>
        /// Set on the first Dispose call so that later calls do nothing.
        /// </summary>
        private bool _disposed;
        /// <summary>
        /// Created in the constructor from the same connection string passed to the base class, and
        /// disposed only by Dispose(true).
        /// </summary>
        private readonly WorkFlowEntities _dbContext;
        #endregion

        #region Constructors

        /// <summary>
        /// constructor of class FingerAreaRepository
        /// </summary>
        /// <param name="connectionString">
        /// Database connection
        /// </param>
        /// <param name="languageId">
        /// Current Language
        /// </param>
        public FingerAreaRepository(string connectionString, Languages languageId)
            : base(connectionString, languageId)
        {
            // Each repository gets its own context, so entities it tracks are never shared with
            // another repository instance.
            _dbContext = new WorkFlowEntities(connectionString);
        }
        

        #endregion

        #region IDisposable

        /// <summary>
        /// To implement IDisposable
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {


            // The context is released only when called from Dispose(); a finalizer-style call with
            // false just marks the object as disposed.
            if (!this._disposed)
                if (disposing)
                    _dbContext.Dispose();
            this._disposed = true;
        }

        /// <summary>
        /// To Dispose
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // No unmanaged state remains after Dispose(true), so finalization is skipped.
            GC.SuppressFinalize(this);
        }
        #endregion

        #region IRepository

        /// <summary>
        /// To Get All Objects
        /// </summary>
        /// <returns></returns>
        public List<FingerAreaModel> GetAll(FingerAreaProjectsSerchModel searchModel)
        {
            // Points are eagerly loaded so the mapped models carry their vertices. The query stays
            // composable so the filters below are added to the same SQL statement.
            var data = _dbContext.FingerAreas.Include(x=>x.FingerAreaPoints).AsQueryable();
            var o = data.ToList();
            List<FingerAreaModel> result;
            // Advanced search ANDs each filter that is filled in. For example, with SrchName
            // "Gate" and Status 2, only hidden areas named "gate" in any letter case are returned.
            if (!searchModel.IsQuickSearch)
            {
                
                // Name and Arabic name comparisons are exact but case-insensitive through ToLower,
                // and the area code must match exactly. Status 1 keeps visible areas, Status 2
                // keeps hidden areas, and any other value keeps both.
                var query = data
                    .WhereIf(!string.IsNullOrEmpty(searchModel.SrchArabicName), x => x.Arabic_Name.ToLower() == searchModel.SrchArabicName.ToLower())
                    .WhereIf(!string.IsNullOrEmpty(searchModel.SrchName), x => x.Name.ToLower() == searchModel.SrchName.ToLower())
                    .WhereIf(!string.IsNullOrEmpty(searchModel.SrchAreaCode), x => x.AreaCode == searchModel.SrchAreaCode)
                    .WhereIf(searchModel.Status == 1,x=>x.IsVisible).WhereIf(searchModel.Status == 2, x => !x.IsVisible);
                data = query;
            }
            else
            {
                // When quick search is on but its text is empty, no filter is applied and every
                // area is returned.
                if(searchModel.IsQuickSearch && !string.IsNullOrEmpty(searchModel.SrchQuickSearch))
                  data = ApplayQuickSearch(searchModel, data);
            }
           // The query runs here, once, with every filter that was composed above.
           result = Mapper.Map<List<FingerArea>,List<FingerAreaModel>>(data.ToList());
            return result;
        }
        /// <summary>
        /// Matches areas whose Arabic or English name contains the text, or whose area code equals
        /// it exactly. For example, "N1" matches code "N1" and also a name "Zone N1 East", but not
        /// code "N10".
        /// </summary>
        private IQueryable<FingerArea> ApplayQuickSearch(FingerAreaProjectsSerchModel search, IQueryable<FingerArea> fingerAreaProjects)
        {
            fingerAreaProjects = fingerAreaProjects.Where(p => p.Arabic_Name.Contains(search.SrchQuickSearch) || p.Name.Contains(search.SrchQuickSearch)
                   || p.AreaCode == search.SrchQuickSearch);
                    
           return  fingerAreaProjects;
        }
        public List<FingerAreaModel> GetAll()
        {
              
            // Returns every area, visible or not, together with its points.
            var data = _dbContext.FingerAreas.Include(x => x.FingerAreaPoints).ToList();
            var result = Mapper.Map<List<FingerArea>, List<FingerAreaModel>>(data);

            return result;
        }
        public List<FingerAreaModel> GetAllActiveArea()
        {
              
            // Only visible areas are returned, and their points are not eagerly loaded.
            var data = _dbContext.FingerAreas.Where(x => x.IsVisible).ToList();
            var result = Mapper.Map<List<FingerArea>, List<FingerAreaModel>>(data);
            return result;
        }
        public List<FingerAreaCodeAndShortNameModel> GetAllActiveAreaForLists()
        {
            // ToList runs first, so the label concatenation happens in memory and not in SQL. For
            // example, AreaCode "N1" and ShortName "Gate" give the label "N1 Gate".
            var result = _dbContext.FingerAreas.Where(x => x.IsVisible).ToList().Select(p => new FingerAreaCodeAndShortNameModel()
            {
                FingerAreaCode = p.FingerAreaCode,
                Name = p.AreaCode + " " + p.ShortName
            }).ToList();
            return result;
        }
        private string RemoveWhitespace(string name)
        {
            // Collapses runs of spaces to one and trims the ends. For example, "  North   Gate "
            // becomes "North Gate", and null or empty input gives an empty string.
            return string.IsNullOrEmpty(name) ? string.Empty : string.Join(" ", name.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
        }
        public List<FingerAreaModel> GetAllActiveAreabyEmployeecode(int employeeCode)
        {

            // This stays a deferred query, so the Contains below becomes a subquery inside the
            // single SQL statement for the areas.
            var fingerAreaEmployee = _dbContext.FingerAreaEmployees.Where(p => p.EmployeeCode == employeeCode)
            .Select(p=> p.FingerAreaCode);

            // Returns every area linked to the employee whatever its IsVisible value, and an empty
            // list when the employee has no links.
            var data = _dbContext.FingerAreas
                .Where(x => fingerAreaEmployee.Contains(x.FingerAreaCode)).ToList();
            var result = Mapper.Map<List<FingerArea>, List<FingerAreaModel>>(data);
            return result;
        }
        public List<FingerAreaModel> GetAllActiveAreaWithCode()
        {

              
            // The projection runs in SQL and fills only the code and the two names. All other
            // model fields keep their defaults. For example, code "N1" and name "Gate" give
            // "N1-Gate".
            return _dbContext.FingerAreas.Where(x => x.IsVisible).Select(x => new FingerAreaModel()
            {
                FingerAreaCode = x.FingerAreaCode,
                Arabic_Name = x.AreaCode+"-"+x.Arabic_Name,
                Name = x.AreaCode + "-" + x.Name
            }).ToList();

        }

        /// <summary>
        /// This is an inner join, so a link row whose employee code has no Employees row is
        /// dropped. Distinct then collapses repeated link rows for the same employee into one
        /// entry.
        /// </summary>
        public List<EmployeeModel> GetEmployeesIdZInAreaByFingerAreaId(int id)
        {
              
            var fingerAreaEmployee = _dbContext.FingerAreaEmployees.Where(p => p.FingerAreaCode == id);
            var employees = _dbContext.Employees.AsQueryable();
            var empList= fingerAreaEmployee.Join(employees,
                fingerAreaEmployee => fingerAreaEmployee.EmployeeCode,
                employee => employee.EmployeeCode,
                (fingerAreaEmployee, employee) =>
                new EmployeeModel()
                {
                    EmployeeCode = fingerAreaEmployee.EmployeeCode,
                    Arabic_Name = employee.Arabic_Name,
                    Name = employee.Name,
                }).Distinct().ToList();
            return empList;
        }
        /// <summary>
        /// To Get Object by ID
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public FingerAreaModel GetById(int id)
        {

            // Loads points and project details with the area. Single throws
            // InvalidOperationException when no area has this code.
            var data = _dbContext.FingerAreas.Include(p=>p.FingerAreaPoints).Include(p => p.FingerAreaProjectDetails).Single(p => p.FingerAreaCode == id);
            return Mapper.Map<FingerArea, FingerAreaModel>(data);
        }
        public FingerAreaModel GetFingerArea(int id)
        {

            // Same lookup as GetById, but without related collections, and it also throws when no
            // area matches.
            var data = _dbContext.FingerAreas.Single(p => p.FingerAreaCode == id);
            return Mapper.Map<FingerArea, FingerAreaModel>(data);
        }

        public void UpdateAreaConditions(int id,string areaConditions)
        {

            // Loads the tracked row so that AreaConditions is the only value changed, and the
            // other columns are written back as stored.
            var data = _dbContext.FingerAreas.Single(p => p.FingerAreaCode == id);
            data.AreaConditions = areaConditions;
            _dbContext.Entry(data).State = System.Data.Entity.EntityState.Modified;
            OperationResult = _dbContext.SaveChanges();
        }

        /// <summary>
        /// To Insert
        /// </summary>
        /// <param name="model"></param>
        public int Add(FingerAreaModel model)
        {

            // An area needs at least three points. A shorter or null list sets OperationResult to
            // -1 and returns 0 without touching the database.
            if (model.FingerAreaPoints == null || !model.FingerAreaPoints.Any() || model.FingerAreaPoints.Count < 3)
            {
                this.OperationResult = -1;
                return 0;
            }
            var fingerArea = Mapper.Map<FingerAreaModel, FingerArea>(model);
            // The points and the area are both added to the context, so one SaveChanges inserts
            // the area and its vertices together.
            _dbContext.FingerAreaPoints.AddRange(fingerArea.FingerAreaPoints);
            _dbContext.FingerAreas.Add(fingerArea);
            OperationResult = _dbContext.SaveChanges();
            // Read after SaveChanges, because that is when Entity Framework writes a
            // store-generated key back onto the entity.
            return fingerArea.FingerAreaCode;
        }
        /// <summary>
        /// To Insert
        /// </summary>
        /// <param name="models"></param>
        public int AddList(List<FingerAreaModel> models)
        {

            // One invalid model rejects the whole batch, so nothing is saved unless every model
            // has at least three points. A null list is rejected the same way.
            if (models == null || models.Any(model => model.FingerAreaPoints == null || model.FingerAreaPoints.Count < 3))
            {
                this.OperationResult = -1;
                return 0;
            }
            // Unlike Add, each area's project details are inserted along with its points.
            foreach (var item in models)
            {
                var fingerArea = Mapper.Map<FingerAreaModel, FingerArea>(item);
                _dbContext.FingerAreaPoints.AddRange(fingerArea.FingerAreaPoints);
                _dbContext.FingerAreaProjectDetails.AddRange(fingerArea.FingerAreaProjectDetails);
                _dbContext.FingerAreas.Add(fingerArea);
              
            }
            // One SaveChanges inserts the whole batch. The value returned is the affected row
            // count, not an area code.
            this.OperationResult = _dbContext.SaveChanges();
            return this.OperationResult;
        }
        /// <summary>
        /// To Update
        /// </summary>
        /// <param name="model"></param>
        public void Edit(FingerAreaModel model)
        {
            // Same three-point rule as Add. On rejection nothing is loaded or changed.
            if (model.FingerAreaPoints == null || !model.FingerAreaPoints.Any() || model.FingerAreaPoints.Count < 3)
            {
                this.OperationResult = -1;
            }
            else
            {
                // Removes only the listed employees' links to this area. Their links to other
                // areas stay.
                if (model.ListRemovedEmployeesFromArea != null)
                {
                    var exceptEmpFromArea = _dbContext.FingerAreaEmployees
                        .Where(p => p.FingerAreaCode == model.FingerAreaCode && model.ListRemovedEmployeesFromArea.Contains(p.EmployeeCode)).ToList();
                    _dbContext.FingerAreaEmployees.RemoveRange(exceptEmpFromArea);
                }
                var fingerAreaLog = _dbContext.FingerAreas.Include(p=>p.FingerAreaProjectDetails).Include(p => p.FingerAreaPoints).Single(p => p.FingerAreaCode == model.FingerAreaCode);
                // The audit fields are copied from the stored row onto the model first, so
                // SetValues, which copies every matching property by name, cannot overwrite them
                // with the model's values.
                model.CreatedBy = fingerAreaLog.CreatedBy;
                model.CreationDate = fingerAreaLog.CreationDate;
                _dbContext.Entry(fingerAreaLog).CurrentValues.SetValues(model);
                // Points are replaced wholesale, not matched one by one: all stored points are
                // deleted and the posted ones inserted.
                _dbContext.FingerAreaPoints.RemoveRange(fingerAreaLog.FingerAreaPoints);
                var fingerAreaPoints = Mapper.Map<IEnumerable<FingerAreaPointModel>, IEnumerable<FingerAreaPoint>>(model.FingerAreaPoints);
                // Each new point is tied to this area. A null FingerAreaCode on the model becomes
                // 0 here.
                fingerAreaPoints.ToList().ForEach(p => p.FingerAreaCode = model.FingerAreaCode.GetValueOrDefault());
                _dbContext.FingerAreaPoints.AddRange(fingerAreaPoints);

                // Project details are also replaced wholesale. Posting null details leaves the
                // area with none.
                if(fingerAreaLog.FingerAreaProjectDetails.Count  > 0) _dbContext.FingerAreaProjectDetails.RemoveRange(fingerAreaLog.FingerAreaProjectDetails);
                if (model.FingerAreaProjectDetails != null)
                {
                    var fingerAreaProjects = Mapper.Map<IEnumerable<FingerAreaProjectDetailModel>, IEnumerable<FingerAreaProjectDetail>>(model.FingerAreaProjectDetails);
                    _dbContext.FingerAreaProjectDetails.AddRange(fingerAreaProjects);
                }


                // Runs change detection explicitly so that the SetValues edits and the collection
                // changes are all staged before saving.
                _dbContext.ChangeTracker.DetectChanges();
                this.OperationResult = _dbContext.SaveChanges();

                // An edit that changes no rows still reports 1, so callers that test
                // OperationResult for a positive value treat it as success.
                if (OperationResult == 0) OperationResult = 1;
            }


        }

        /// <summary>
        /// To Delete
        /// </summary>
        /// <param name="id"></param>
        public void Delete(int id)
        {

            // Children are loaded so they can be removed before the area row in the same save.
            var model = _dbContext.FingerAreas.Include(p => p.FingerAreaPoints)
                .Include(p => p.FingerAreaEmployees)
                .Include(p=>p.FingerAreaProjectDetails)
                .Single(p => p.FingerAreaCode == id);

            // Logs are checked through a separate Dapper connection, on the branch connection
            // string, before anything is staged for removal on the context.
            using (SqlConnection objConnection = new SqlConnection(AppBranchProperties.BranchAppConnection))
            {
                string strSelect = "SELECT * FROM FingerAreaCheckPointLogs WHERE FingerAreaCode = @FingerAreaCode";

                var hasFingerLogs = objConnection.Query<FingerAreaCheckPointLogModel>(strSelect, new
                {
                    FingerAreaCode = id
                }).ToList();

                if (hasFingerLogs.Any())
                {
                    // Any log row for the area aborts the delete with the localized message, so
                    // nothing is removed.
                    throw new System.Reflection.CustomAttributeFormatException(AttendanceRes.MsgCantRemoveFingerAreaHadFingerLogs);
                }
            }

            // Children are removed first, then the area, and one SaveChanges deletes them all.
            _dbContext.FingerAreaProjectDetails.RemoveRange(model.FingerAreaProjectDetails);
            _dbContext.FingerAreaEmployees.RemoveRange(model.FingerAreaEmployees);
            _dbContext.FingerAreaPoints.RemoveRange(model.FingerAreaPoints);
            _dbContext.FingerAreas.Remove(model);
            OperationResult = _dbContext.SaveChanges();
        }

        
        #endregion

        #region finger area for employee
        /// <summary>
        /// Every item is assumed to belong to the area of the first item. An empty list throws
        /// ArgumentOutOfRangeException at the index below.
        /// </summary>
        public void SaveFingerAreaForEmployeeLst(List<FingerAreaEmployeeModel> fingerAreaEmployeeLst)
        {
            var empCodes = fingerAreaEmployeeLst.Select(x => x.EmployeeCode).ToList();
            int fingerAreaCode = fingerAreaEmployeeLst[0].FingerAreaCode;
            //  Delete old finger areas 
            var points =
                _dbContext.FingerAreaEmployees.Where(
                    p => p.FingerAreaCode == fingerAreaCode && empCodes.Contains(p.EmployeeCode));
            // Existing links for these employees in this area are removed before the posted ones
            // are added, so posting the same pair again replaces it and does not add a second row.
            _dbContext.FingerAreaEmployees.RemoveRange(points);
            // Links for this area to employees who are not in the list are left untouched.
            var fingerAreaLst = Mapper.Map<List<FingerAreaEmployeeModel>, List<FingerAreaEmployee>>(fingerAreaEmployeeLst);            
            _dbContext.FingerAreaEmployees.AddRange(fingerAreaLst);            
            // The removals and inserts are saved together in one SaveChanges call.
            OperationResult = _dbContext.SaveChanges();

        }

        
        #endregion

        #region Inner

       
        public int GetLastSerialNo()
        {
            // The cast to int? lets an empty table yield null, which becomes 1. For example,
            // serials 4 and 9 return 9, and no areas return 1.
            return _dbContext.FingerAreas
                .OrderByDescending(x => (int?)x.SerialNo).Select(x => (int?)x.SerialNo).FirstOrDefault() ?? 1;
        }


        /// <summary>
        /// Same query as GetEmployeesIdZInAreaByFingerAreaId: the distinct employees linked to the
        /// given area.
        /// </summary>
        public List<EmployeeModel> GetEmployeesFiltere(int id)
        {
            var fingerAreaEmployee = _dbContext.FingerAreaEmployees.Where(p => p.FingerAreaCode == id);
            var employees = _dbContext.Employees.AsQueryable();
            var empList = fingerAreaEmployee.Join(employees,
                fingerAreaEmployee => fingerAreaEmployee.EmployeeCode,
                employee => employee.EmployeeCode,
                (fingerAreaEmployee, employee) =>
                new EmployeeModel()
                {
                    EmployeeCode = fingerAreaEmployee.EmployeeCode,
                    Arabic_Name = employee.Arabic_Name,
                    Name = employee.Name,
                }).Distinct().ToList();
            return empList;
        }
        public List<EmployeeModel> GetEmployeesFilteres(EmployeeSearchModel employeeSearch, string country)
        {
            List<int> statusList;
            List<int> empIds = new List<int>();
            // Link data is loaded only when a status filter is set. Only the value 2 is used
            // below, to exclude employees who already have any area.
            if (employeeSearch.SrchFingerAreaStatus > 0)
            {
                empIds = _dbContext.FingerAreaEmployees.Select(p => p.EmployeeCode).ToList();
            }
            // The active HR status codes are read with Dapper over the context's own connection
            // string, then used as an in-memory list inside the LINQ query.
            using (System.Data.IDbConnection db = new SqlConnection(_dbContext.Database.Connection.ConnectionString))
            {
                // get all allow status to show employee which has this status
                statusList = db.Query<int>("SELECT HRStatusCode from HRStatus where HRActive=1").ToList();
            }
            // For country "EG" an employee counts as active when Active is 1. Otherwise the
            // employee's HR status must be one of the active codes.
            var employees = _dbContext.Employees.Where(p => country == "EG" ? p.Active == 1 : statusList.Contains(p.HRStatusCode.Value))
                .WhereIf(employeeSearch.SrchFingerAreaStatus == 2, p => !empIds.Contains(p.EmployeeCode));
            // Each filter that is filled in narrows the set with AND. The display names are
            // prefixed with the code, for example "15 - Sami".
            var empLst = employees
                .WhereIf(employeeSearch.EmpCode != null, p => p.EmployeeCode == employeeSearch.EmpCode)
                .WhereIf(employeeSearch.SrchSectionCodeLst != null && employeeSearch.SrchSectionCodeLst.Count > 0, p => employeeSearch.SrchSectionCodeLst.Contains(p.SectionCode))
                .Where(p => employeeSearch.SrchDepartmentCode == null || p.DepartmentCode == employeeSearch.SrchDepartmentCode)
                .Where(p => employeeSearch.SrchDivisionCode == null || p.DivisionCode == employeeSearch.SrchDivisionCode)
                .Where(p => employeeSearch.SrchLocationCode == null || p.LocationCode == employeeSearch.SrchLocationCode)
                .Select(s => new EmployeeModel()
                {
                    EmployeeCode = s.EmployeeCode,
                    Name = s.EmployeeCode + " - " + s.Name,
                    Arabic_Name = s.EmployeeCode + " - " + s.Arabic_Name,
                    PositionCode = s.PositionCode,
                    SectionCode = s.SectionCode
                }).ToList();
             
            return empLst;
        }


        /// <summary>
        /// The branches pick the candidate employee codes: an employee within one area, an employee
        /// in any area, one area's employees, or everyone linked to some area.
        /// </summary>
        public List<EmployeeFingerAreaModel> GetEmployeesFilteresForEdit(EmployeeSearchModel employeeSearch)
        {
             
            List<int> employeeIds = new List<int>();
            
            // When both an employee and an area are given, the result holds only that employee,
            // and only if linked to that area. Otherwise the result is an empty list.
            if (employeeSearch.SrchFingerAreaStatus > 0 && employeeSearch.SchFingerArea.HasValue && employeeSearch.EmpCode.HasValue)
            {
                employeeIds = _dbContext.FingerAreaEmployees
                                            .Where(p => p.FingerAreaCode == employeeSearch.SchFingerArea.Value)
                                            .Where(p => p.EmployeeCode == employeeSearch.EmpCode.Value)
                                            .Select(p => p.EmployeeCode).ToList();
                if (employeeIds.Count == 0)
                    return new List<EmployeeFingerAreaModel>();
            }
            else if (employeeSearch.EmpCode.HasValue)
            {
                // An employee without any area link returns an empty list here.
                employeeIds = _dbContext.FingerAreaEmployees
                                            .Where(p => p.EmployeeCode == employeeSearch.EmpCode.Value)
                                            .Select(p => p.EmployeeCode).ToList();
                if (employeeIds.Count == 0)
                    return new List<EmployeeFingerAreaModel>();
            }
            else if (employeeSearch.SrchFingerAreaStatus > 0 && employeeSearch.SchFingerArea.HasValue)
            {
                // Used when the status is set and an area is chosen. An area with no employees
                // returns an empty list.
                employeeIds = _dbContext.FingerAreaEmployees
                                            .Where(p => p.FingerAreaCode == employeeSearch.SchFingerArea.Value)
                                            .Select(p => p.EmployeeCode).ToList();
                if (employeeIds.Count == 0)
                    return new List<EmployeeFingerAreaModel>();
            }
            else
                employeeIds = _dbContext.FingerAreaEmployees
                                        .Select(p => p.EmployeeCode).ToList();


            // When employeeIds is empty, which happens only when no employee has any area, the id
            // filter is skipped and all employees matching the other criteria are returned.
            var employees = _dbContext.Employees
                .WhereIf(employeeIds.Count != 0, p => employeeIds.Contains(p.EmployeeCode))
                .WhereIf(employeeSearch.SrchSectionCodeLst != null && employeeSearch.SrchSectionCodeLst.Count > 0, p => employeeSearch.SrchSectionCodeLst.Contains(p.SectionCode))
                .Where(p => employeeSearch.SrchDepartmentCode == null || p.DepartmentCode == employeeSearch.SrchDepartmentCode)
                .Where(p => employeeSearch.SrchDivisionCode == null || p.DivisionCode == employeeSearch.SrchDivisionCode)
                .Where(p => employeeSearch.SrchLocationCode == null || p.LocationCode == employeeSearch.SrchLocationCode);


            
            // Each row also carries every area code the employee is linked to, gathered by a
            // correlated subquery in the same statement.
            var empLst = employees
                .Select(g => new EmployeeFingerAreaModel()
                {
                    EmployeeCode = g.EmployeeCode,
                    Name = g.EmployeeCode + " - " + g.Name,
                    Arabic_Name = g.EmployeeCode + " - " + g.Arabic_Name,
                    PositionCode = g.PositionCode,
                    SectionCode = g.SectionCode,
                    FingerAreaCodes = _dbContext.FingerAreaEmployees.Where(x => x.EmployeeCode == g.EmployeeCode).Select(x => x.FingerAreaCode).Distinct().ToList()
                }).ToList();
            return empLst;

        }

        public List<FingerAreaModel> GetAllActiveAreaSelected(List<string> fingerAreaCodesArray)
        {

            // Only the first string is read. Quotes are stripped and it is split on commas, so the
            // element "\"3,7\"" gives [3, 7]. A non-numeric part throws FormatException, and an
            // empty list throws at index 0.
            var selectedFingerAreasLst = fingerAreaCodesArray != null
                ? fingerAreaCodesArray[0].Replace("\"", "").Split(',').Select(int.Parse).ToList()
                : new List<int>();
            // A null argument gives an empty list, so no query is run.
            if (selectedFingerAreasLst.Count() > 0)
            {
                var data = _dbContext.FingerAreas
                        .Where(y => selectedFingerAreasLst.Contains(y.FingerAreaCode)).ToList();

                var result = Mapper.Map<List<FingerArea>, List<FingerAreaModel>>(data);
                return result;
            }
            else
            {
                return new List<FingerAreaModel>();
            }

        }


        /// <summary>
        /// For each employee, every link to any area is removed and the posted codes are added. A
        /// null code list leaves that employee with no areas.
        /// </summary>
        public void EditFingerAreaForEmployeeLst(List<FingerAreaEmployeesPostModel> fingerAreaEmployeeLst)
        {
            foreach (var item in fingerAreaEmployeeLst)
            {
                // Delete old finger areas 
                var points =
                _dbContext.FingerAreaEmployees.Where(
                    p => p.EmployeeCode == item.EmployeeCode);
                _dbContext.FingerAreaEmployees.RemoveRange(points);
                if (item.FingerAreaCodes != null)
                {
                    foreach (var fingerArea in item.FingerAreaCodes)
                    {
                        // A new link row is built directly, without AutoMapper, from the employee
                        // code and one area code.
                        var empFinertArea = new FingerAreaEmployee();

                        empFinertArea.EmployeeCode = item.EmployeeCode;
                        empFinertArea.FingerAreaCode = fingerArea;

                        _dbContext.FingerAreaEmployees.Add(empFinertArea);
                    }
                }
            }
            // All employees' removals and inserts are saved in one SaveChanges call at the end.
            OperationResult = _dbContext.SaveChanges();

        }
        #endregion
    }

}
