/*
 * Creates and maintains employee appraisal records. It saves edited evaluations, reads and deletes
 * evaluation items, and, for a given evaluation type and period, selects employees from the
 * Employees table and inserts one EmployeeEvaluation row plus its category rows for each employee.
 * Two data paths sit side by side: Save, DeleteEvaluation and GetEmployeeEvaluationItem go through
 * the injected repositories and _appraisalUoW, while UpdateEmployeeEvaluation and the private
 * helpers open their own SqlConnection from a passed connection string and run SQL with Dapper.
 * GetListTargetEmploee first ranks an employee with GetUserType and then calls one of four target
 * builders, which use the per-level manager lookups. Most helpers catch every exception and return
 * an empty, zero or null result, so a failed query looks the same as no data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using AutoMapper;
using Dapper;
using Domain.Appraisal;
using Domain.Appraisal.DomainModels;
using Domain.Appraisal.Services;
using Models.Appraisal;
using DALTATOArchitectureBase.Domain.Repositories;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace BLL.Appraisal.AppServices
{
    public partial class UpdateEvaluationDataService : IUpdateEvaluationDataService
    {
        /// <summary>
        /// The repositories and the unit of work serve only the repository-based methods. The
        /// Dapper methods below write through their own connections, so their inserts are not part
        /// of any _appraisalUoW.Commit.
        /// </summary>
        private readonly IRepository<EmployeeEvaluation> _employeeEvaluationRepository;
        private readonly IRepository<Employee> _employeeRepository;
        private readonly IRepository<Position> _positionRepository;
        private readonly IRepository<Level> _levelRepository;
        private readonly IUpdateEvaluationDataDomainService _updateEvaluationDataDomainService;
        private readonly IAppraisalUoW _appraisalUoW;
        private readonly IRepository<EmployeeEvaluationCategory> _employeeEvaluationCategoryRepository;
        private readonly IRepository<EmployeeEvaluationItem> _employeeEvaluationItemRepository;
        /// <summary>
        /// Stores each injected dependency as given, without null checks, so a dependency that was
        /// not supplied only surfaces when a method that uses it runs.
        /// </summary>
        public UpdateEvaluationDataService(IRepository<Employee> employeeRepository,
                                   IRepository<EmployeeEvaluation> employeeEvaluationRepository,
                                   IRepository<Position> positionRepository,
                                   IRepository<Level> levelRepository,
                                   IRepository<EmployeeEvaluationCategory> employeeEvaluationCategoryRepository,
                                   IRepository<EmployeeEvaluationItem> employeeEvaluationItemRepository,
                                   IAppraisalUoW appraisalUoW,
                                   IUpdateEvaluationDataDomainService updateEvaluationDataDomainService
            )
        {
            _appraisalUoW = appraisalUoW;
            _employeeEvaluationRepository = employeeEvaluationRepository;
            _employeeRepository = employeeRepository;
            _positionRepository = positionRepository;
            _levelRepository = levelRepository;
            _updateEvaluationDataDomainService = updateEvaluationDataDomainService;
            _employeeEvaluationCategoryRepository = employeeEvaluationCategoryRepository;
            _employeeEvaluationItemRepository = employeeEvaluationItemRepository;
        }


        /// <summary>
        /// Maps the incoming models to domain objects with the static AutoMapper mapper, which
        /// needs a map from EmployeeEvaluationModel to EmployeeEvaluation configured beforehand. It
        /// then hands the list to the domain service's EditList and commits the unit of work,
        /// returning Commit's result unchanged. An empty list still passes through both EditList
        /// and Commit.
        /// </summary>
        public int Save(List<EmployeeEvaluationModel> model)
        {
            var domain = AutoMapper.Mapper.Map<List<EmployeeEvaluationModel>, List<EmployeeEvaluation>>(model);
            _updateEvaluationDataDomainService.EditList(domain);
            var val = _appraisalUoW.Commit();
            return val;
        }

        /// <summary>
        /// Removes only EmployeeEvaluationItem rows, found in two steps: first the codes of every
        /// category whose EmployeeEvaluationCode equals the argument, then every item whose
        /// category code is among them. The category rows and the EmployeeEvaluation row itself are
        /// left in place, and the method returns Commit's result.
        /// </summary>
        public int DeleteEvaluation(int? EmployeeEvaluationCode)
        {
            int val = 0;
            // ToList fixes the category codes into a plain list, so the delete predicate below
            // tests membership against a set of values that does not change.
            var employeeEvaluationCategoryCodes = _employeeEvaluationCategoryRepository.GetAll().Where(x => x.EmployeeEvaluationCode == EmployeeEvaluationCode).Select(x => x.EmployeeEvaluationCategoryCode).ToList();
            if (employeeEvaluationCategoryCodes != null)
            {
                _employeeEvaluationItemRepository.Delete(p => employeeEvaluationCategoryCodes.Contains(p.EmployeeEvaluationCategoryCode));
                val = _appraisalUoW.Commit();
            }

            return val;
        }

        /// <summary>
        /// Uses the same two-step lookup as DeleteEvaluation, but only reads. An evaluation with no
        /// categories gives an empty code list, so no item matches and an empty model list comes
        /// back. The mapping needs the EmployeeEvaluationItem to EmployeeEvaluationItemModel map
        /// configured.
        /// </summary>
        public List<EmployeeEvaluationItemModel> GetEmployeeEvaluationItem(int EmployeeEvaluationCode)
        {
            var employeeEvaluationCategoryCodes = _employeeEvaluationCategoryRepository.GetAll().Where(x => x.EmployeeEvaluationCode == EmployeeEvaluationCode).Select(x => x.EmployeeEvaluationCategoryCode).ToList();
            var ent = _employeeEvaluationItemRepository.GetAll().Where(p => employeeEvaluationCategoryCodes.Contains(p.EmployeeEvaluationCategoryCode)).ToList();
            var model = AutoMapper.Mapper.Map<List<EmployeeEvaluationItem>, List<EmployeeEvaluationItemModel>>(ent);
            return model;
        }

        /// <summary>
        /// Creates evaluation rows for every employee the evaluation type selects who has no
        /// evaluation yet, working directly against SQL Server with Dapper. It returns true when it
        /// runs to the end, including when the type row is not found or no employee is selected. It
        /// returns false when any exception is thrown, and the error is only written to the
        /// console.
        /// </summary>
        public bool UpdateEmployeeEvaluation(string ConnectionString, int evaluationTypeCode, int evaluationPeriodCode)
        {
            try
            {
                using (IDbConnection db = new SqlConnection(ConnectionString))
                {
                    // Only the period's StepNumber is used, and only on the repeated-type path
                    // that swaps in step-specific date ranges.
                    var Period = db.Query<EvaluationPeriodModel>("SELECT * from appraisal.EvaluationPeriod where EvaluationPeriodCode=@evaluationPeriodCode ", new { evaluationPeriodCode = evaluationPeriodCode }).FirstOrDefault();
                    var type = db.Query<EvaluationTypeModel>("SELECT * from appraisal.EvaluationType where EvaluationTypeCode=@evaluationTypeCode ", new { evaluationTypeCode = evaluationTypeCode }).FirstOrDefault();
                    List<EvaluationTypeEmployeeModel> employees = new List<EvaluationTypeEmployeeModel>();
                    //1.If Hr Human resources selected specific employees if EmployeeCode In EvaluationTypeEmployees
                    if (type != null && type.IsSpecificEmployees)
                    {
                        // IsSpecificEmployees is tested before IsAllEmployees, so a type flagged
                        // both ways uses only the hand-picked rows of EvaluationTypeEmployee. The
                        // division, department and section codes later copied into each evaluation
                        // come from whichever columns of that table match the model's property
                        // names.
                        employees = db.Query<EvaluationTypeEmployeeModel>("SELECT * from appraisal.EvaluationTypeEmployee where EvaluationTypeCode=@EvaluationTypeCode ", new { EvaluationTypeCode = evaluationTypeCode }).ToList();
                    }
                    //2.If Hr Human resources Not selected specific employees only All=? if EmployeeCode not In EvaluationTypeEmployees
                    else if (type != null && type.IsAllEmployees)
                    {
                        // Every range and list filter on the type is ignored on this path; only
                        // the active and not-resigned test in GetAllEmployeesDetails applies.
                        employees = GetAllEmployeesDetails(ConnectionString);
                    }
                    else
                    {
                        //3.if Not All and Not Specific Get InfoExtract
                        //4.Apply Filter
                        //get Employee
                        if (type != null)
                        {
                            // The type's filter fields are copied one-to-one into a separate
                            // search object, so the date ranges can be overridden below without
                            // changing type.
                            EvaluationEmployeeSrch search = new EvaluationEmployeeSrch
                            {
                                FromLocationCode = type.FromLocationCode,
                                ToLocationCode = type.ToLocationCode,
                                FromDivisionCode = type.FromDivisionCode,
                                ToDivisionCode = type.ToDivisionCode,
                                FromDepartmentCode = type.FromDepartmentCode,
                                ToDepartmentCode = type.ToDepartmentCode,
                                FromSectionCode = type.FromSectionCode,
                                ToSectionCode = type.ToSectionCode,
                                FromPositionCode = type.FromPositionCode,
                                ToPositionCode = type.ToPositionCode,
                                FromLevelCode = type.FromLevelCode,
                                ToLevelCode = type.ToLevelCode,
                                FromHiringDate = type.FromHiringDate,
                                ToHiringDate = type.ToHiringDate,
                                FromContractDate = type.FromContractDate,
                                ToContractDate = type.ToContractDate,
                                FromProbationDate = type.FromProbationDate,
                                ToProbationDate = type.ToProbationDate,
                                LocationCodes = type.LocationCodes,
                                DivisionCodes = type.DivisionCodes,
                                DepartmentCodes = type.DepartmentCodes,
                                SectionCodes = type.SectionCodes,
                                PositionCodes = type.PositionCodes,
                                LevelCodes = type.LevelCodes,
                                IsActiveOnly = type.IsActiveOnly,
                            };
                            // A repeated type past its first step may evaluate different date
                            // windows in each step. The swap needs at least one From date on the
                            // type, so a type with only To dates keeps its ranges. Example:
                            // StepNumber 3, FromHiringDate set, and EvaluationRepeatDates holds a
                            // row for this type, step 3 and DateType 1; both hiring bounds then
                            // become that row's FromDate and ToDate.
                            if (type.IsRepeated && Period.StepNumber > 1 && (search.FromContractDate != null || search.FromHiringDate != null || search.FromProbationDate != null))
                            {
                                var repeatDates = db.Query<EvaluationRepeatDatesModel>("SELECT * from appraisal.EvaluationRepeatDates where EvaluationTypeCode=@EvaluationTypeCode and StepNumber=@StepNumber ", new { EvaluationTypeCode = evaluationTypeCode, StepNumber = Period.StepNumber }).ToList();
                                // Each date kind is replaced only when its own From bound was set
                                // on the type and a row of that kind exists for the step.
                                // Otherwise the type's range stays. If several rows share a kind,
                                // FirstOrDefault takes the first one returned.
                                if (search.FromHiringDate.HasValue)
                                {
                                    var obj = repeatDates.FirstOrDefault(p => p.DateType == 1); //HiringDate
                                    if (obj != null)
                                    {
                                        search.FromHiringDate = obj.FromDate;
                                        search.ToHiringDate = obj.ToDate;
                                    }
                                }
                                if (search.FromContractDate.HasValue)
                                {
                                    var obj = repeatDates.FirstOrDefault(p => p.DateType == 2); //ContractDate
                                    if (obj != null)
                                    {
                                        search.FromContractDate = obj.FromDate;
                                        search.ToContractDate = obj.ToDate;
                                    }
                                }
                                if (search.FromProbationDate.HasValue)
                                {
                                    var obj = repeatDates.FirstOrDefault(p => p.DateType == 3); //ProbationDate
                                    if (obj != null)
                                    {
                                        search.FromProbationDate = obj.FromDate;
                                        search.ToProbationDate = obj.ToDate;
                                    }
                                }
                            }

                            // The filtered query runs on a connection of its own, opened and
                            // closed inside GetNotSpecificEmployeesDetails.
                            employees = GetNotSpecificEmployeesDetails(search, ConnectionString);
                        }
                    }
                    // Any existing evaluation for this type removes the employee, whatever its
                    // period, unless the type is repeated: then only an evaluation for this period
                    // does, so each later period evaluates the employees again.
                    var empExist = db.Query<int>("SELECT EmployeeCode from appraisal.EmployeeEvaluation where EvaluationTypeCode=@EvaluationTypeCode " + (type != null && type.IsRepeated ? "and EvaluationPeriodCode=@EvaluationPeriodCode " : ""), new { EvaluationTypeCode = evaluationTypeCode, EvaluationPeriodCode = evaluationPeriodCode }).ToList();
                    // The exclusion read just above is applied in memory with List.Contains.
                    // Example: selected employees 5, 8 and 12 with empExist [8] leave 5 and 12 to
                    // be processed.
                    employees = employees.Where(x => !empExist.Contains(x.EmployeeCode)).ToList();

                    // Each employee gets a separate transaction. An exception rolls back only the
                    // current employee's rows and ends the loop through the outer catch, while
                    // employees already handled keep their committed rows even though the method
                    // returns false.
                    foreach (var employee in employees)
                    {
                        //5.Save Employee Evaluation
                        var domain = new EmployeeEvaluationModel
                        {
                            EvaluationTypeCode = evaluationTypeCode,
                            EvaluationPeriodCode = evaluationPeriodCode,
                            CreationDate = DateTime.Now,
                            CreatedBy = 1,
                            CreationDateHijri = "",
                            DivisionCode = employee.DivisionCode,
                            DepartmentCode = employee.DepartmentCode,
                            SectionCode = employee.SectionCode,
                            EmployeeCode = employee.EmployeeCode,
                            Status = 0,
                            Percentage = 0,
                        };
                        // Counts the rows for this exact employee, type and period just before
                        // inserting; only a count of zero leads to an insert. Because other
                        // periods are not part of the test, it never alone blocks a later period
                        // of a repeated type.
                        var Count = db.Query<int>(
                            "SELECT * from appraisal.EmployeeEvaluation where EmployeeCode=@EmployeeCode and EvaluationTypeCode=@EvaluationTypeCode and EvaluationPeriodCode=@EvaluationPeriodCode ",
                            new
                            {
                                domain.EmployeeCode,
                                domain.EvaluationTypeCode,
                                domain.EvaluationPeriodCode
                            }).Count();
                        if (Count == 0)
                        {
                            // TransactionScopeOption.Required joins a caller's ambient transaction
                            // if one exists and otherwise starts a new one. Leaving the using
                            // block without reaching Complete rolls back the EmployeeEvaluation
                            // row and any category rows already inserted for this employee.
                            using (TransactionScope scope = new TransactionScope(TransactionScopeOption.Required))
                            {
                                // Opened in the scope and kept open until it ends: Mono's
                                // SqlClient fails the scope's end when Dapper closed it first.
                                db.Open();
                                // The insert and SCOPE_IDENTITY run as one batch, so the identity
                                // read back is the one this insert created in this scope.
                                // CreatedBy is written as the literal 1, and the other values are
                                // bound from domain by property name. Single throws unless exactly
                                // one value comes back.
                                string sqlQueryMain = "insert into appraisal.EmployeeEvaluation (EmployeeCode,EvaluationTypeCode,DepartmentCode,SectionCode,DivisionCode,EvaluationPeriodCode,CreatedBy,CreationDate,Status,Percentage,CreationDateHijri) values (@EmployeeCode,@EvaluationTypeCode,@DepartmentCode,@SectionCode,@DivisionCode,@EvaluationPeriodCode,1,@CreationDate,@Status,@Percentage,@CreationDateHijri); SELECT CAST(SCOPE_IDENTITY() as int)";
                                var employeeEvaluationCode = db.Query<int>(sqlQueryMain, domain).Single();

                                // Copies the type's category setup into the new evaluation,
                                // keeping only categories whose Percentage is above zero. The
                                // alias puts Percentage into TargetPercentage, which becomes the
                                // category's target. Example: a type with categories at 60, 40 and
                                // 0 percent gives two category rows, with targets 60 and 40.
                                var EmployeeEvaluationCategories = db.Query<EmployeeEvaluationCategoryModel>("SELECT AppraisalCategoryCode as AppraisalCategoryCode,Percentage as TargetPercentage from appraisal.EvaluationTypeCategory where EvaluationTypeCode=@EvaluationTypeCode  and Percentage>0 ", new { domain.EvaluationTypeCode }).ToList();
                                foreach (var item in EmployeeEvaluationCategories)
                                {
                                    // Reads the weight columns for this one category. It filters
                                    // on the same type and category code as the row the outer
                                    // query returned, and runs on the same open connection inside
                                    // the scope.
                                    var EvaluationTypeCategorie = db.Query<EmployeeEvaluationCategoryModel>("SELECT WeightCompetency as CategoryWeightCompetency, WeightKpi as CategoryWeightKpi from appraisal.EvaluationTypeCategory where EvaluationTypeCode=@EvaluationTypeCode  and AppraisalCategoryCode=@appraisalCategoryCode ", new { domain.EvaluationTypeCode, appraisalCategoryCode = item.AppraisalCategoryCode }).FirstOrDefault();

                                    // ActualPercentage starts at zero for a new evaluation, and
                                    // EmployeeEvaluationCode ties each category row to the
                                    // evaluation just inserted.
                                    item.ActualPercentage = 0;
                                    item.EmployeeEvaluationCode = employeeEvaluationCode;
                                    item.CategoryWeightCompetency = EvaluationTypeCategorie.CategoryWeightCompetency;
                                    item.CategoryWeightKpi = EvaluationTypeCategorie.CategoryWeightKpi;
                                    string sqlQuery = "insert into appraisal.EmployeeEvaluationCategory (EmployeeEvaluationCode,AppraisalCategoryCode,TargetPercentage,ActualPercentage,CategoryWeightCompetency,CategoryWeightKpi) values (@EmployeeEvaluationCode,@AppraisalCategoryCode,@TargetPercentage,@ActualPercentage,@CategoryWeightCompetency,@CategoryWeightKpi)";
                                    // Execute binds every @name in the insert from the item's
                                    // properties of the same name.
                                    db.Execute(sqlQuery, item);
                                }

                                // Complete only marks the scope for commit; the commit itself
                                // happens when the using block disposes the scope.
                                scope.Complete();
                            }
                            // Closing here lets the next employee's db.Open succeed, since
                            // SqlConnection.Open throws on a connection that is already open.
                            db.Close();
                        }
                    }
                }

                // True means the loop finished, not that any row was inserted.
                return true;
            }
            catch (Exception ex)
            {
                // The exception is written to the console and swallowed, so the caller learns only
                // that the run did not finish.
                Console.WriteLine(ex);
                return false;
            }
        }
        /// <summary>
        /// Returns the employee code and the division, department and section codes of every active
        /// employee whose resignation date is empty or not yet passed. GETDATE includes the time of
        /// day, so a resignation stored as today at midnight is already earlier than GETDATE()
        /// during the day, and that employee is left out.
        /// </summary>
        private List<EvaluationTypeEmployeeModel> GetAllEmployeesDetails(string connection)
        {
            List<EvaluationTypeEmployeeModel> evaluationTypeEmployeeModels = new List<EvaluationTypeEmployeeModel>();
            using (IDbConnection dbConnection = new SqlConnection(connection))
            {
                StringBuilder sql2 = new StringBuilder();
                sql2.AppendLine("Select EmployeeCode,DepartmentCode,SectionCode,DivisionCode ");
                sql2.AppendLine("from Employees as emp ");
                sql2.AppendLine("where (Active  = 1)");
                sql2.AppendLine("and  (ResignationDate is null or ResignationDate  >= GETDATE()) ");
                // Dapper fills EvaluationTypeEmployeeModel from the four selected columns by name;
                // its other properties keep their default values.
                var empList = dbConnection.Query<EvaluationTypeEmployeeModel>(sql2.ToString()).ToList();
                evaluationTypeEmployeeModels.AddRange(empList);
            }
            return evaluationTypeEmployeeModels;
        }
        /// <summary>
        /// This builds one filter group per organisation level. Each group is "(inside the From/To
        /// range) OR (in the comma list)". The list clause is appended only when that list is
        /// non-null. A null bound makes its half of the range true; with both bounds null the range
        /// part lets every row through only when there is no list, so DepartmentCodes "4,7" with no
        /// department bounds selects departments 4 and 7.
        /// </summary>
        private List<EvaluationTypeEmployeeModel> GetNotSpecificEmployeesDetails(EvaluationEmployeeSrch search, string connection)
        {
            List<EvaluationTypeEmployeeModel> evaluationTypeEmployeeModels = new List<EvaluationTypeEmployeeModel>();
            using (IDbConnection dbConnection = new SqlConnection(connection))
            {
                StringBuilder sql2 = new StringBuilder();
                sql2.AppendLine("Select EmployeeCode,DepartmentCode,SectionCode,DivisionCode ");
                sql2.AppendLine("from Employees as emp ");
                // Location codes are compared as stored, with no CAST. Example: FromLocationCode
                // 2, ToLocationCode 4 and LocationCodes null make the first clause true and keep
                // locations 2 to 4.
                sql2.AppendLine("where (((@FromLocationCode is not null or @ToLocationCode is not null or @LocationCodes is null) and (@FromLocationCode is null or  LocationCode >= @FromLocationCode) ");
                sql2.AppendLine("and (@ToLocationCode is null or  LocationCode <= @ToLocationCode))");
                // With both a range and a list given, the appended OR makes the group a union.
                // Example: FromLocationCode 1, ToLocationCode 3 and LocationCodes "7" keep
                // locations 1, 2, 3 and 7. The list is split by dbo.f_split, and its val column
                // feeds the IN.
                if (search.LocationCodes != null)
                {
                    sql2.AppendLine("or (@LocationCodes is null  or  LocationCode  IN(SELECT val FROM dbo.f_split(@LocationCodes, ',')))");
                }

                // Each closing parenthesis ends one group, and the groups are joined with AND, so
                // an employee must pass the location, division, department, section, position and
                // level groups together.
                sql2.AppendLine(")");
                // Division, department, section and position ranges cast the column to int, so the
                // bounds compare as numbers. The list branches compare the column uncast against
                // the split values.
                sql2.AppendLine("and (((@FromDivisionCode is not null or @ToDivisionCode is not null or @DivisionCodes is null) and (@FromDivisionCode is null or  CAST(DivisionCode AS int) >= @FromDivisionCode) ");
                sql2.AppendLine("and (@ToDivisionCode is null or  CAST(DivisionCode AS int) <= @ToDivisionCode))");
                if (search.DivisionCodes != null)
                {
                    sql2.AppendLine("or (@DivisionCodes is null   or  DivisionCode  IN(SELECT val FROM dbo.f_split(@DivisionCodes, ',')))");
                }
                sql2.AppendLine(")");
                sql2.AppendLine("and (((@FromDepartmentCode is not null or @ToDepartmentCode is not null or @DepartmentCodes is null) and (@FromDepartmentCode is null or  CAST(DepartmentCode AS int) >= @FromDepartmentCode) ");
                sql2.AppendLine("and (@ToDepartmentCode is null or  CAST(DepartmentCode AS int) <= @ToDepartmentCode))");
                if (search.DepartmentCodes != null)
                {
                    sql2.AppendLine("or (@DepartmentCodes is null or  DepartmentCode  IN(SELECT val FROM dbo.f_split(@DepartmentCodes, ',')))");
                }

                sql2.AppendLine(")");
                sql2.AppendLine("and (((@FromSectionCode is not null or @ToSectionCode is not null or @SectionCodes is null) and (@FromSectionCode is null or  CAST(SectionCode AS int) >= @FromSectionCode) ");
                sql2.AppendLine("and (@ToSectionCode is null or  CAST(SectionCode AS int) <= @ToSectionCode))");
                if (search.SectionCodes != null)
                {
                    sql2.AppendLine("or (@SectionCodes is null   or  SectionCode  IN(SELECT val FROM dbo.f_split(@SectionCodes, ',')))");
                }
                sql2.AppendLine(")");
                sql2.AppendLine("and (((@FromPositionCode is not null or @ToPositionCode is not null or @PositionCodes is null) and (@FromPositionCode is null or  CAST(PositionCode AS int) >= @FromPositionCode) ");
                sql2.AppendLine("and (@ToPositionCode is null or  CAST(PositionCode AS int) <= @ToPositionCode))");
                if (search.PositionCodes != null)
                {
                    sql2.AppendLine("or (@PositionCodes is null   or  PositionCode  IN(SELECT val FROM dbo.f_split(@PositionCodes, ',')))");
                }

                sql2.AppendLine(")");
                // Level, like location, is compared without a CAST in both the range and the list
                // branch.
                sql2.AppendLine("and (((@FromLevelCode is not null or @ToLevelCode is not null or @LevelCodes is null) and (@FromLevelCode is null or  LevelCode  >= @FromLevelCode) ");
                sql2.AppendLine("and (@ToLevelCode is null or  LevelCode  <= @ToLevelCode))");
                if (search.LevelCodes != null)
                {
                    sql2.AppendLine("or (@LevelCodes is null     or  LevelCode  IN(SELECT val FROM dbo.f_split(@LevelCodes, ','))) ");
                }
                sql2.AppendLine(")");
                // The date ranges have no list alternative; a null bound drops its half. For a
                // repeated type past step one they may hold the step's dates from
                // EvaluationRepeatDates.
                sql2.AppendLine("and (@FromHiringDate is null or  HiringDate  >= @FromHiringDate) ");
                sql2.AppendLine("and (@ToHiringDate is null or  HiringDate  <= @ToHiringDate)");
                sql2.AppendLine("and (@FromContractDate is null or  ContractDate  >= @FromContractDate) ");
                sql2.AppendLine("and (@ToContractDate is null or  ContractDate  <= @ToContractDate)");
                sql2.AppendLine("and (@FromProbationDate is null or  ProbationDate  >= @FromProbationDate) ");
                sql2.AppendLine("and (@ToProbationDate is null or  ProbationDate  <= @ToProbationDate)");
                // Inactive employees pass unless IsActiveOnly is set, whereas
                // GetAllEmployeesDetails always requires Active = 1. The resignation test after
                // this applies in both cases.
                if (search.IsActiveOnly)
                {
                    sql2.AppendLine("and (Active  = 1)");
                }
                sql2.AppendLine("and  (ResignationDate is null or ResignationDate  >= GETDATE()) ");

                // Dapper sends every member of the anonymous object as a parameter, even a list
                // whose clause was not appended. Each member name must match its @name in the SQL
                // text.
                var empList = dbConnection.Query<EvaluationTypeEmployeeModel>(sql2.ToString(), new
                {
                    search.FromLocationCode,
                    search.ToLocationCode,
                    search.FromDivisionCode,
                    search.ToDivisionCode,
                    search.FromDepartmentCode,
                    search.ToDepartmentCode,
                    search.FromSectionCode,
                    search.ToSectionCode,
                    search.FromPositionCode,
                    search.ToPositionCode,
                    search.FromLevelCode,
                    search.ToLevelCode,
                    search.FromHiringDate,
                    search.ToHiringDate,
                    search.FromContractDate,
                    search.ToContractDate,
                    search.FromProbationDate,
                    search.ToProbationDate,
                    search.LocationCodes,
                    search.DivisionCodes,
                    search.DepartmentCodes,
                    search.SectionCodes,
                    search.PositionCodes,
                    search.LevelCodes,
                }).ToList();
                evaluationTypeEmployeeModels.AddRange(empList);
            }
            return evaluationTypeEmployeeModels;
        }
        /// <summary>
        /// Ranks an employee by the first table that lists them as ManagerCode, checked in order:
        /// location 18, division 17, department 16, section 1, EmployeesExtend 2. Anyone else gets
        /// 0, as does any run that throws. Example: someone who manages both a department and a
        /// section gets 16, because departments are checked first.
        /// </summary>
        private int GetUserType(string ConnectionString, int employeeId)
        {
            try
            {
                using (IDbConnection db = new SqlConnection(ConnectionString))
                {
                    // The rows are mapped to EvaluationTypeModel only to be tested; Any just tells
                    // whether at least one came back.
                    var managerLocation = db.Query<EvaluationTypeModel>("SELECT * from location where ManagerCode=@employeeId ", new { employeeId }).Any();
                    if (managerLocation)
                    {
                        // master president
                        return 18;
                    }
                    var managerDivision = db.Query<EvaluationTypeModel>("SELECT * from Divisions where ManagerCode=@employeeId ", new { employeeId }).Any();
                    if (managerDivision)
                    {
                        //president
                        return 17;
                    }
                    var managerDepartment = db.Query<EvaluationTypeModel>("SELECT * from Departments where ManagerCode=@employeeId ", new { employeeId }).Any();
                    if (managerDepartment)
                    {
                        //vice president
                        return 16;
                    }

                    var managerSection = db.Query<EvaluationTypeModel>("SELECT * from Sections where ManagerCode=@employeeId ", new { employeeId }).Any();
                    if (managerSection)
                    {
                        //manager
                        return 1;
                    }

                    var managerEmployee = db.Query<EvaluationTypeModel>("SELECT * from EmployeesExtend where ManagerCode=@employeeId ", new { employeeId }).Any();
                    if (managerEmployee)
                    {
                        //supervisor
                        return 2;
                    }

                }
            }
            catch (Exception ex)
            {
                return 0;
            }

            // employee
            return 0;
        }
        /// <summary>
        /// Ranks the employee with GetUserType, then dispatches on categoryTypeCode compared with
        /// the CategoryType members cast to int. Any other category code returns an empty list.
        /// </summary>
        private List<int> GetListTargetEmploee(string ConnectionString, int categoryTypeCode, int employeeCode)
        {
            var userType = GetUserType(ConnectionString, employeeCode);
            //1 subordinates
            if (categoryTypeCode == (int)CategoryType.Subordinates)
            {
                return GetTargetEmployeeForEvaluationSubordinates(ConnectionString, employeeCode, userType);
            }
            //2 presidents
            else if (categoryTypeCode == (int)CategoryType.Presidents)
            {
                return GetTargetEmployeeForEvaluationPresidents(ConnectionString, employeeCode, userType);
            }
            //3 colleagues of the same department
            else if (categoryTypeCode == (int)CategoryType.ColleaguesOfSameDepartment)
            {
                return GetTargetEmployeeColleaguesOfSameDepartment(ConnectionString, employeeCode, userType);

            }
            //4 colleagues of the other related departments
            else if (categoryTypeCode == (int)CategoryType.ColleaguesOfOtherDepartment)
            {
                return GetTargetEmployeeColleaguesOfOtherDepartment(ConnectionString, employeeCode, userType);
            }

            return new List<int>();
        }
        /// <summary>
        /// Department relationships are read in both directions and joined with UNION, which also
        /// drops duplicates. Example: rows (A, B) and (C, A) give A the related codes B and C. Any
        /// exception yields an empty list.
        /// </summary>
        private List<string> GetRelatedDepartmentCode(string ConnectionString, string departmentCode)
        {
            try
            {
                using (IDbConnection db = new SqlConnection(ConnectionString))
                {
                    StringBuilder sql = new StringBuilder();
                    sql.AppendLine("select DepartmentCode from [Appraisal].[DepartmentRelationship] where RelatedDepartmentCode=@departmentCode  union");
                    sql.AppendLine(" select RelatedDepartmentCode from [Appraisal].[DepartmentRelationship] where DepartmentCode=@departmentCode");
                    var Lst = db.Query<string>(sql.ToString(), new { departmentCode }).ToList();
                    return Lst;
                }
            }
            catch (Exception ex)
            {
                return new List<string>();
            }
        }
        /// <summary>
        /// Returns null when no employee has that code, since FirstOrDefault finds no row, and
        /// string.Empty when the query throws.
        /// </summary>
        private string GetDepartmentCode(string ConnectionString, int employeeCode)
        {
            try
            {
                using (IDbConnection db = new SqlConnection(ConnectionString))
                {
                    StringBuilder sql = new StringBuilder();
                    sql.AppendLine("Select emp.DepartmentCode");
                    sql.AppendLine("from Employees as emp ");
                    sql.AppendLine("where emp.EmployeeCode=@employeeCode");
                    var employee = db.Query<string>(sql.ToString(), new { employeeCode }).FirstOrDefault();
                    return employee;
                }
            }
            catch (Exception ex)
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// The five manager lookups share one shape: join the employee to one organisational unit
        /// and read that unit's ManagerCode. The inner join yields null when the employee or the
        /// unit is not found, as does a null ManagerCode or any exception.
        /// </summary>
        private int? GetLocationMangerCode(string ConnectionString, int employeeCode)
        {
            try
            {
                using (IDbConnection db = new SqlConnection(ConnectionString))
                {
                    StringBuilder sql = new StringBuilder();
                    sql.AppendLine("Select loc.ManagerCode");
                    sql.AppendLine("from Employees as emp inner join Location as loc");
                    sql.AppendLine("on emp.LocationCode=loc.LocationCode");
                    sql.AppendLine("where emp.EmployeeCode=@employeeCode");
                    var employee = db.Query<int?>(sql.ToString(), new { employeeCode }).FirstOrDefault();
                    return employee;
                }
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// Same shape as the location lookup, through the employee's division.
        /// </summary>
        private int? GetDivisionMangerCode(string ConnectionString, int employeeCode)
        {
            try
            {
                using (IDbConnection db = new SqlConnection(ConnectionString))
                {
                    StringBuilder sql = new StringBuilder();
                    sql.AppendLine("Select div.ManagerCode");
                    sql.AppendLine("from Employees as emp inner join Divisions as div");
                    sql.AppendLine("on emp.DivisionCode=div.DivisionCode");
                    sql.AppendLine("where emp.EmployeeCode=@employeeCode");
                    var employee = db.Query<int?>(sql.ToString(), new { employeeCode }).FirstOrDefault();
                    return employee;
                }
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// Same shape, through the employee's department.
        /// </summary>
        private int? GetDepartmentMangerCode(string ConnectionString, int employeeCode)
        {
            try
            {
                using (IDbConnection db = new SqlConnection(ConnectionString))
                {
                    StringBuilder sql = new StringBuilder();
                    sql.AppendLine("Select dep.ManagerCode");
                    sql.AppendLine("from Employees as emp inner join Departments dep ");
                    sql.AppendLine("on emp.DepartmentCode=dep.DepartmentCode");
                    sql.AppendLine("where emp.EmployeeCode=@employeeCode");
                    var employee = db.Query<int?>(sql.ToString(), new { employeeCode }).FirstOrDefault();
                    return employee;
                }
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// Same shape, through the employee's section.
        /// </summary>
        private int? GetSectiontMangerCode(string ConnectionString, int employeeCode)
        {
            try
            {
                using (IDbConnection db = new SqlConnection(ConnectionString))
                {
                    StringBuilder sql = new StringBuilder();
                    sql.AppendLine("Select sec.ManagerCode");
                    sql.AppendLine("from Employees as emp inner join Sections sec  ");
                    sql.AppendLine("on emp.SectionCode=sec.SectionCode");
                    sql.AppendLine("where emp.EmployeeCode=@employeeCode");
                    var employee = db.Query<int?>(sql.ToString(), new { employeeCode }).FirstOrDefault();
                    return employee;
                }
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// EmployeesExtend is joined on EmployeeExtendCode equal to EmployeeCode, so this reads the
        /// manager recorded directly against the employee.
        /// </summary>
        private int? GetEmployeeMangerCode(string ConnectionString, int employeeCode)
        {
            try
            {
                using (IDbConnection db = new SqlConnection(ConnectionString))
                {
                    StringBuilder sql = new StringBuilder();
                    sql.AppendLine("Select empEx.ManagerCode");
                    sql.AppendLine("from Employees as emp inner join EmployeesExtend empEx ");
                    sql.AppendLine("on emp.EmployeeCode=empEx.EmployeeExtendCode");
                    sql.AppendLine("where emp.EmployeeCode=@employeeCode");
                    var employee = db.Query<int?>(sql.ToString(), new { employeeCode }).FirstOrDefault();
                    return employee;
                }
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// Builds, for a ranked employee, the people in departments related to theirs who match
        /// that rank. Rank 16 gets the department managers, 1 the section managers, 2 the managers
        /// recorded in EmployeesExtend, and 0 the staff who manage nothing at any of those three
        /// levels. Ranks 17 and 18 match no branch and get an empty list.
        /// </summary>
        private List<int> GetTargetEmployeeColleaguesOfOtherDepartment(string ConnectionString, int employeeCode, int userTypeCode)
        {
            List<int> employeEvaluationLst = new List<int>();
            try
            {
                //4 colleagues of the other department
                using (IDbConnection db = new SqlConnection(ConnectionString))
                {
                    // A null or empty department code matches no relationship row, so the related
                    // list is empty and the method returns early.
                    var departmentCode = GetDepartmentCode(ConnectionString, employeeCode);
                    var relatedDepartmentCodes = GetRelatedDepartmentCode(ConnectionString, departmentCode);
                    if (relatedDepartmentCodes.Count == 0)
                    {
                        return employeEvaluationLst;
                    }

                    // The codes are joined into one comma list for dbo.f_split; for example ["3",
                    // "5"] becomes "3,5".
                    var relatedDepartmentCodesStr = string.Join(",", relatedDepartmentCodes);
                    StringBuilder sql = new StringBuilder();
                    if (userTypeCode == 16)//vice president
                    {
                        sql.AppendLine("Select ManagerCode from Departments");
                        sql.AppendLine("where DepartmentCode IN(SELECT val FROM dbo.f_split(@relatedDepartmentCodes, ','))");
                        sql.AppendLine("and ManagerCode is not null and  ManagerCode!=0 ");
                        var Employ = db.Query<int>(sql.ToString(), new { relatedDepartmentCodes = relatedDepartmentCodesStr }).ToList();
                        // Distinct is needed because one person can manage several related
                        // departments.
                        return Employ.Distinct().ToList();
                    }
                    else if (userTypeCode == 1) //manager
                    {
                        // Section rows are picked by their own DepartmentCode column, so sections
                        // belonging to any related department count.
                        sql.AppendLine("Select ManagerCode from Sections");
                        sql.AppendLine("where DepartmentCode IN(SELECT val FROM dbo.f_split(@relatedDepartmentCodes, ','))");
                        sql.AppendLine("and ManagerCode is not null and  ManagerCode!=0 ");
                        var Employ = db.Query<int>(sql.ToString(), new { relatedDepartmentCodes = relatedDepartmentCodesStr }).ToList();
                        return Employ.Distinct().ToList();
                    }
                    else if (userTypeCode == 2) //supervisor
                    {
                        // Reads the direct managers recorded for everyone working in the related
                        // departments, so two supervisors of related staff both appear.
                        sql.AppendLine("select  ManagerCode from EmployeesExtend ");
                        sql.AppendLine("where EmployeeExtendCode in ( select  EmployeeCode from Employees where DepartmentCode IN(SELECT val FROM dbo.f_split(@relatedDepartmentCodes, ',')))");
                        sql.AppendLine("and ManagerCode is not null and  ManagerCode!=0 ");
                        var Employ = db.Query<int>(sql.ToString(), new { relatedDepartmentCodes = relatedDepartmentCodesStr }).ToList();
                        return Employ.Distinct().ToList();
                    }
                    else if (userTypeCode == 0) //employee
                    {
                        // Starts from all staff of the related departments, then removes anyone
                        // who is a direct manager, a section manager or a department manager
                        // there, leaving only plain employees.
                        sql.AppendLine("Select EmployeeCode from Employees");
                        sql.AppendLine("where DepartmentCode IN(SELECT val FROM dbo.f_split(@relatedDepartmentCodes, ','))");
                        sql.AppendLine("and EmployeeCode  not in( select  ManagerCode from EmployeesExtend ");
                        sql.AppendLine("where EmployeeExtendCode in ( select  EmployeeCode from Employees where DepartmentCode IN(SELECT val FROM dbo.f_split(@relatedDepartmentCodes, ',')))");
                        sql.AppendLine("and ManagerCode is not null and  ManagerCode!=0 )");
                        sql.AppendLine("and EmployeeCode  not in( Select ManagerCode from Sections");
                        sql.AppendLine("where DepartmentCode IN(SELECT val FROM dbo.f_split(@relatedDepartmentCodes, ','))");
                        sql.AppendLine("and ManagerCode is not null and  ManagerCode!=0 )");
                        sql.AppendLine("and EmployeeCode  not in(Select ManagerCode from Departments");
                        sql.AppendLine("where DepartmentCode IN(SELECT val FROM dbo.f_split(@relatedDepartmentCodes, ','))");
                        sql.AppendLine("and ManagerCode is not null and  ManagerCode!=0 )");
                        var Employ = db.Query<int>(sql.ToString(), new { relatedDepartmentCodes = relatedDepartmentCodesStr }).ToList();
                        return Employ.Distinct().ToList();
                    }

                }

            }
            catch (Exception ex)
            {
                return employeEvaluationLst;
            }

            // Reached for ranks that match no branch above.
            return employeEvaluationLst;
        }
        /// <summary>
        /// Returns the active colleagues in the employee's own department, minus the managers above
        /// them. The list of managers removed grows with lower rank: managers take out the
        /// location, division and department managers, supervisors also the section manager, and
        /// employees also their direct manager. Ranks 16, 17 and 18 get an empty list.
        /// </summary>
        private List<int> GetTargetEmployeeColleaguesOfSameDepartment(string ConnectionString, int employeeCode, int userTypeCode)
        {
            List<int> employeEvaluationLst = new List<int>();
            try
            {
                //3 colleagues of the same department
                using (IDbConnection db = new SqlConnection(ConnectionString))
                {
                    // All five manager lookups run for every rank, each on its own connection,
                    // before the department query.
                    var managerDepLocationCode = GetLocationMangerCode(ConnectionString, employeeCode);
                    var managerDepDivisionCode = GetDivisionMangerCode(ConnectionString, employeeCode);
                    var managerDepDepartmentCode = GetDepartmentMangerCode(ConnectionString, employeeCode);
                    var managerDepSectionCode = GetSectiontMangerCode(ConnectionString, employeeCode);
                    var managerDepEmployeeCode = GetEmployeeMangerCode(ConnectionString, employeeCode);

                    StringBuilder sql = new StringBuilder();
                    sql.AppendLine("Select EmployeeCode");
                    sql.AppendLine("from Employees as emp ");
                    // The department is found by subquery, and only active employees are kept. The
                    // employee's own code is not removed here.
                    sql.AppendLine("where  DepartmentCode in (select  DepartmentCode from Employees where EmployeeCode=@employeeCode)");
                    sql.AppendLine("and emp.Active=1");
                    var Employ = db.Query<int>(sql.ToString(), new { employeeCode }).ToList();
                    // employeEvaluationLst serves as the exclusion list; each branch returns
                    // Employ minus that list, not the list itself.
                    if (userTypeCode == 1)//manager
                    {
                        if (managerDepLocationCode != null)
                            employeEvaluationLst.Add((int)managerDepLocationCode);
                        if (managerDepDivisionCode != null)
                            employeEvaluationLst.Add((int)managerDepDivisionCode);
                        if (managerDepDepartmentCode != null)
                            employeEvaluationLst.Add((int)managerDepDepartmentCode);

                        return Employ.Where(x => !employeEvaluationLst.Contains(x)).ToList();
                    }
                    else if (userTypeCode == 2)//supervisor
                    {
                        if (managerDepLocationCode != null)
                            employeEvaluationLst.Add((int)managerDepLocationCode);
                        if (managerDepDivisionCode != null)
                            employeEvaluationLst.Add((int)managerDepDivisionCode);
                        if (managerDepDepartmentCode != null)
                            employeEvaluationLst.Add((int)managerDepDepartmentCode);
                        if (managerDepSectionCode != null)
                            employeEvaluationLst.Add((int)managerDepSectionCode);

                        return Employ.Where(x => !employeEvaluationLst.Contains(x)).ToList();
                    }
                    else if (userTypeCode == 0) //employee
                    {
                        if (managerDepLocationCode != null)
                            employeEvaluationLst.Add((int)managerDepLocationCode);
                        if (managerDepDivisionCode != null)
                            employeEvaluationLst.Add((int)managerDepDivisionCode);
                        if (managerDepDepartmentCode != null)
                            employeEvaluationLst.Add((int)managerDepDepartmentCode);
                        if (managerDepSectionCode != null)
                            employeEvaluationLst.Add((int)managerDepSectionCode);
                        if (managerDepEmployeeCode != null)
                            employeEvaluationLst.Add((int)managerDepEmployeeCode);

                        // Example: a department with active staff 1, 2, 3 and 9, where 3 is the
                        // section manager and 9 the direct manager, gives an employee ranked 0 the
                        // list 1 and 2.
                        return Employ.Where(x => !employeEvaluationLst.Contains(x)).ToList();
                    }

                }

            }
            catch (Exception ex)
            {
                return employeEvaluationLst;
            }

            // Reached for ranks 16, 17 and 18, with employeEvaluationLst still empty.
            return employeEvaluationLst;
        }
        /// <summary>
        /// Returns the chain of managers above the employee, cut off at their own rank. Rank 17
        /// gets the location manager, 16 also the division manager, 1 also the department manager,
        /// 2 also the section manager, and 0 also their direct manager. Null codes are skipped and
        /// duplicates are kept, so one person managing two levels appears twice. Rank 18 gets an
        /// empty list.
        /// </summary>
        private List<int> GetTargetEmployeeForEvaluationSubordinates(string ConnectionString, int employeeCode, int userTypeCode)
        {
            List<int> employeEvaluationLst = new List<int>();
            try
            {
                using (IDbConnection db = new SqlConnection(ConnectionString))
                {
                    var managerDepLocationCode = GetLocationMangerCode(ConnectionString, employeeCode);
                    var managerDepDivisionCode = GetDivisionMangerCode(ConnectionString, employeeCode);
                    var managerDepDepartmentCode = GetDepartmentMangerCode(ConnectionString, employeeCode);
                    var managerDepSectionCode = GetSectiontMangerCode(ConnectionString, employeeCode);
                    var managerDepEmployeeCode = GetEmployeeMangerCode(ConnectionString, employeeCode);

                    // Each branch starts from the location manager and adds one level more than
                    // the branch above it.
                    if (userTypeCode == 17) //President
                    {
                        if (managerDepLocationCode != null)
                            employeEvaluationLst.Add((int)managerDepLocationCode);
                        return employeEvaluationLst;
                    }
                    else if (userTypeCode == 16) //Vice President
                    {
                        if (managerDepLocationCode != null)
                            employeEvaluationLst.Add((int)managerDepLocationCode);
                        if (managerDepDivisionCode != null)
                            employeEvaluationLst.Add((int)managerDepDivisionCode);

                        return employeEvaluationLst;
                    }
                    else if (userTypeCode == 1) //manager
                    {
                        if (managerDepLocationCode != null)
                            employeEvaluationLst.Add((int)managerDepLocationCode);
                        if (managerDepDivisionCode != null)
                            employeEvaluationLst.Add((int)managerDepDivisionCode);
                        if (managerDepDepartmentCode != null)
                            employeEvaluationLst.Add((int)managerDepDepartmentCode);

                        return employeEvaluationLst;
                    }
                    else if (userTypeCode == 2) //supervisor
                    {
                        if (managerDepLocationCode != null)
                            employeEvaluationLst.Add((int)managerDepLocationCode);
                        if (managerDepDivisionCode != null)
                            employeEvaluationLst.Add((int)managerDepDivisionCode);
                        if (managerDepDepartmentCode != null)
                            employeEvaluationLst.Add((int)managerDepDepartmentCode);
                        if (managerDepSectionCode != null)
                            employeEvaluationLst.Add((int)managerDepSectionCode);
                        return employeEvaluationLst;
                    }
                    else if (userTypeCode == 0) //employee
                    {
                        if (managerDepLocationCode != null)
                            employeEvaluationLst.Add((int)managerDepLocationCode);
                        if (managerDepDivisionCode != null)
                            employeEvaluationLst.Add((int)managerDepDivisionCode);
                        if (managerDepDepartmentCode != null)
                            employeEvaluationLst.Add((int)managerDepDepartmentCode);
                        if (managerDepSectionCode != null)
                            employeEvaluationLst.Add((int)managerDepSectionCode);
                        if (managerDepEmployeeCode != null)
                            employeEvaluationLst.Add((int)managerDepEmployeeCode);
                        return employeEvaluationLst;
                    }

                }

            }
            catch (Exception ex)
            {
                return employeEvaluationLst;
            }

            return employeEvaluationLst;
        }
        /// <summary>
        /// Works in the opposite direction to the subordinates builder. It returns the active
        /// employees inside the unit the given employee manages: the location for rank 18, the
        /// division for 17, the department for 16, the section for 1, and direct reports in
        /// EmployeesExtend for 2. Rank 0 and any other rank get an empty list.
        /// </summary>
        private List<int> GetTargetEmployeeForEvaluationPresidents(string ConnectionString, int employeeCode, int userTypeCode)
        {
            List<int> employeEvaluationLst = new List<int>();
            try
            {
                using (IDbConnection db = new SqlConnection(ConnectionString))
                {
                    StringBuilder sql = new StringBuilder();
                    sql.AppendLine("Select EmployeeCode");
                    sql.AppendLine("from Employees as emp ");
                    // Each branch appends its own join and manager test to the shared SELECT, so
                    // only one unit type is searched per call.
                    if (userTypeCode == 18) //Master President
                    {
                        sql.AppendLine("inner join Location as loc");
                        sql.AppendLine("on emp.LocationCode=loc.LocationCode");
                        sql.AppendLine("where loc.ManagerCode=@employeeCode");
                        sql.AppendLine("and emp.Active=1");
                        employeEvaluationLst = db.Query<int>(sql.ToString(), new { employeeCode }).ToList();
                        return employeEvaluationLst;
                    }
                    else if (userTypeCode == 17)//President
                    {
                        sql.AppendLine("inner join Divisions as div");
                        sql.AppendLine("on emp.DivisionCode=div.DivisionCode");
                        sql.AppendLine("where div.ManagerCode=@employeeCode");
                        sql.AppendLine("and emp.Active=1");
                        employeEvaluationLst = db.Query<int>(sql.ToString(), new { employeeCode }).ToList();
                        return employeEvaluationLst;

                    }
                    else if (userTypeCode == 16)//Vice President
                    {
                        sql.AppendLine("inner join Departments as dep");
                        sql.AppendLine("on emp.DepartmentCode=dep.DepartmentCode");
                        sql.AppendLine("where dep.ManagerCode=@employeeCode");
                        sql.AppendLine("and emp.Active=1");
                        employeEvaluationLst = db.Query<int>(sql.ToString(), new { employeeCode }).ToList();
                        return employeEvaluationLst;

                    }
                    else if (userTypeCode == 1) //manager
                    {
                        sql.AppendLine("inner join Sections as sec");
                        sql.AppendLine("on emp.SectionCode=sec.SectionCode");
                        sql.AppendLine("where sec.ManagerCode=@employeeCode");
                        sql.AppendLine("and emp.Active=1");
                        employeEvaluationLst = db.Query<int>(sql.ToString(), new { employeeCode }).ToList();
                        return employeEvaluationLst;

                    }
                    else if (userTypeCode == 2) //supervisor
                    {
                        sql.AppendLine("inner join EmployeesExtend as empEx");
                        sql.AppendLine("on emp.EmployeeCode=empEx.EmployeeExtendCode");
                        sql.AppendLine("where empEx.ManagerCode=@employeeCode");
                        sql.AppendLine("and emp.Active=1");
                        employeEvaluationLst = db.Query<int>(sql.ToString(), new { employeeCode }).ToList();
                        return employeEvaluationLst;
                    }
                }

            }
            catch (Exception ex)
            {
                return employeEvaluationLst;
            }

            // Reached for rank 0 and any rank without a branch.
            return employeEvaluationLst;
        }



    }
}
