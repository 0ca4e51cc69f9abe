/*
 * Runs the scheduled appraisal jobs against SQL Server through Dapper. It enrols employees into
 * evaluation periods, sends in-app notifications and SMTP mail to managers and to evaluated
 * employees, and scores two calculated categories, staff incentive and attendance. Periods move
 * through EvaluationPeriod.Status: StartEvaluation and StartAddEmployeeNotEvaluated turn 0 into 1,
 * ProcessAttendanceEvaluation sets the periods it selects to 3, and CalcStaffIncentiveEvaluation
 * reads 1 and 3. Most helpers open their own SqlConnection from the stored connection string.
 * Every scoring pass rewrites ActualPercentage on category rows, then
 * UpdatePercentageEvaluationEmployee sums them into the evaluation's total.
 */
using BLL.Base;
using BLL.Common;
using Dapper;
using Models.Appraisal;
using Models.Base;
using Models.Common;
using RazorEngine;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Text;
using System.Transactions;


namespace NotificationService.Appraisal.BLL
{
    /// <summary>
    /// Extends BaseRepository, which receives the connection string and language. LanguageId, used
    /// below but not declared in this class, comes from that base and is passed to every helper
    /// repository the jobs create.
    /// </summary>
    public class EvaluationRepositry : BaseRepository
    {
        /// <summary>
        /// Turns UtcNow into the reminder time for manager notifications. That time is both stored
        /// as the notification's CreationDate and compared with the previous CreationDate in the
        /// repeat check, so the two stay in one zone.
        /// </summary>
        private readonly TimeZoneInfo _timeZoneInfo;
        /// <summary>
        /// Base of the notification link. Its AdminComm segment is replaced with Appraisal before
        /// the page name is appended.
        /// </summary>
        private readonly string _domainName;
        /// <summary>
        /// Assigned only by the constructor. Every job and helper creates its own SqlConnection or
        /// helper repository from it.
        /// </summary>
        private string ConnectionString { get; set; }


        /// <summary>
        /// Only stores its arguments. No connection is opened until a job method runs.
        /// </summary>
        public EvaluationRepositry(string connectionString, Languages languageId,TimeZoneInfo timeZoneInfo, string domainName) : base(connectionString, languageId)
        {
            ConnectionString = connectionString;
            _timeZoneInfo = timeZoneInfo;
            _domainName = domainName;
        }

        /// <summary>
        /// Creates an EmployeeEvaluation row, plus one EmployeeEvaluationCategory row per weighted
        /// category, for each employee that a pending period (Status 0) selects, then hands over to
        /// StartAddEmployeeNotEvaluated. Returns false when the first stage throws, and the
        /// exception is only written to the console. A period left at Status 0 by a failure is read
        /// again on the next run, and the per-employee existence check stops the same evaluation
        /// from being inserted twice.
        /// </summary>
        public bool StartEvaluation(DateTime currentDate)
        {
            try
            {
                // While this connection is closed, Dapper opens and closes it around each query.
                // The lookups outside the transaction scope below therefore don't keep it open.
                using (IDbConnection db = new SqlConnection(ConnectionString))
                {
                    // Every Status 0 period is processed, whatever its dates. The list is loaded
                    // once, so status changes made inside the loop don't drop periods that were
                    // already read.
                    List<EvaluationPeriodModel> items = db.Query<EvaluationPeriodModel>("SELECT * from appraisal.EvaluationPeriod where Status=0", new { currDate = currentDate.Date }).ToList();
                    foreach (EvaluationPeriodModel item in items)
                    {
                        // FirstOrDefault leaves evaluationType null when no type matches.
                        // GeteEmployeInEvaluation then returns an empty list and no rows are
                        // created for that period.
                        EvaluationTypeModel evaluationType = db.Query<EvaluationTypeModel>("SELECT * from appraisal.EvaluationType where EvaluationTypeCode=@EvaluationTypeCode ", new { EvaluationTypeCode = item.EvaluationTypeCode }).FirstOrDefault();
                        List<EvaluationTypeEmployeeModel> employees = new List<EvaluationTypeEmployeeModel>();

                        employees = GeteEmployeInEvaluation(db, item, evaluationType);

                        foreach (EvaluationTypeEmployeeModel emp in employees)
                        {
                            // The model is filled first so that the same values drive both the
                            // duplicate check and the insert parameters.
                            EmployeeEvaluationModel empEval = new EmployeeEvaluationModel();
                            // GetValueOrDefault turns a missing type or period code into 0.
                            empEval.EvaluationTypeCode = item.EvaluationTypeCode.GetValueOrDefault();
                            empEval.EvaluationPeriodCode = item.EvaluationPeriodCode.GetValueOrDefault();
                            // Uses the server's local clock, not the configured time zone.
                            empEval.CreationDate = DateTime.Now;
                            empEval.CreatedBy = 1; // Default Service
                            empEval.CreationDateHijri = "";
                            // Org codes are copied from the selection source at creation time.
                            // Later changes to the employee's unit don't reach these rows.
                            empEval.DivisionCode = emp.DivisionCode;
                            empEval.DepartmentCode = emp.DepartmentCode;
                            empEval.SectionCode = emp.SectionCode;
                            empEval.EmployeeCode = emp.EmployeeCode;
                            empEval.Status = 0; // EvalutionPending=0
                            empEval.Percentage = 0;

                            // Only the row count matters here. Any existing evaluation for this
                            // employee, type and period, including one marked NotEvaluated, makes
                            // the employee be skipped.
                            int evaluationCount = db.Query<int>("SELECT * from appraisal.EmployeeEvaluation where EmployeeCode=@EmployeeCode and EvaluationTypeCode=@EvaluationTypeCode and EvaluationPeriodCode=@EvaluationPeriodCode ", new { EmployeeCode = empEval.EmployeeCode, EvaluationTypeCode = empEval.EvaluationTypeCode, EvaluationPeriodCode = empEval.EvaluationPeriodCode }).Count();
                            if (evaluationCount == 0)
                            {
                                // The evaluation row and its category rows commit together. If any
                                // statement throws before Complete, disposing the scope rolls them
                                // back and the exception reaches the outer catch. Employees
                                // handled earlier in the run stay committed.
                                using (TransactionScope ts = new TransactionScope(TransactionScopeOption.Required))
                                {
                                    // Opened in the scope and kept open until it ends: Mono's
                                    // SqlClient fails the scope's end when Dapper closed it first.
                                    db.Open();
                                    // SCOPE_IDENTITY returns the key this insert generated in the
                                    // same batch, and that key links the category rows below.
                                    // CreatedBy is written as the literal 1 in the SQL.
                                    int empEvalCode = db.Query<int>(
                                       @"insert into appraisal.EmployeeEvaluation (EmployeeCode,EvaluationTypeCode,DepartmentCode,SectionCode,DivisionCode,EvaluationPeriodCode,CreatedBy,CreationDate,Status,Percentage,CreationDateHijri) values (@EmployeeCode,@EvaluationTypeCode,@DepartmentCode,@SectionCode,@DivisionCode,@EvaluationPeriodCode,1,@CreationDate,@Status,@Percentage,@CreationDateHijri); SELECT CAST(SCOPE_IDENTITY() as int)",
                                       empEval).Single();

                                    // Only categories with a positive Percentage get a row. The
                                    // alias makes Dapper put that Percentage into
                                    // TargetPercentage. Example: a category set to 25 starts with
                                    // TargetPercentage 25 and ActualPercentage 0.
                                    var evalCatlist = db.Query<EmployeeEvaluationCategoryModel>("SELECT AppraisalCategoryCode as AppraisalCategoryCode,Percentage as TargetPercentage from appraisal.EvaluationTypeCategory where EvaluationTypeCode=@EvaluationTypeCode  and Percentage>0 ", new { EvaluationTypeCode = empEval.EvaluationTypeCode }).ToList();

                                    foreach (EmployeeEvaluationCategoryModel item2 in evalCatlist)
                                    {
                                        // Reads the competency and KPI weights from the same
                                        // EvaluationTypeCategory row that produced item2, matched
                                        // again by type and category code.
                                        var evalCatItem = db.Query<EmployeeEvaluationCategoryModel>("SELECT WeightCompetency as CategoryWeightCompetency, WeightKpi as CategoryWeightKpi from appraisal.EvaluationTypeCategory where EvaluationTypeCode=@EvaluationTypeCode  and AppraisalCategoryCode=@appraisalCategoryCode ", new { EvaluationTypeCode = empEval.EvaluationTypeCode, appraisalCategoryCode = item2.AppraisalCategoryCode }).FirstOrDefault();
                                        // Every new category row starts at 0. CalcStaffIncentive*
                                        // and ProcessAttendance* later overwrite ActualPercentage
                                        // for their own categories.
                                        item2.ActualPercentage = 0;
                                        item2.EmployeeEvaluationCode = empEvalCode;
                                        item2.CategoryWeightCompetency = evalCatItem.CategoryWeightCompetency;
                                        item2.CategoryWeightKpi = evalCatItem.CategoryWeightKpi;
                                        string Query = "insert into appraisal.EmployeeEvaluationCategory (EmployeeEvaluationCode,AppraisalCategoryCode,TargetPercentage,ActualPercentage,CategoryWeightCompetency,CategoryWeightKpi) values (@EmployeeEvaluationCode,@AppraisalCategoryCode,@TargetPercentage,@ActualPercentage,@CategoryWeightCompetency,@CategoryWeightKpi)";
                                        db.Execute(Query, item2);
                                    }

                                    // For all-employee types, the period leaves Status 0 as soon
                                    // as one evaluation is inserted. The update repeats for each
                                    // further employee but changes nothing after the first time.
                                    // Other types stay at 0 here; StartAddEmployeeNotEvaluated
                                    // sets them to 1.
                                    if (evaluationType.IsAllEmployees == true)
                                    {
                                        db.Execute("update appraisal.EvaluationPeriod set Status=1 where EvaluationPeriodCode=@evaluationPeriodCode", new { evaluationPeriodCode = item.EvaluationPeriodCode });
                                    }


                                    // Without Complete, the scope's disposal rolls back every
                                    // statement above for this employee.
                                    ts.Complete();
                                }
                                // Returns the connection to the closed state. The next employee's
                                // queries then open and close it on their own again.
                                db.Close();
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // The failure ends the whole job, including any later periods, and
                // StartAddEmployeeNotEvaluated does not run.
                Console.WriteLine(ex);
                return false;
            }
            try
            {
                // Runs even when no evaluation was inserted above, and sets every period still at
                // Status 0 to Status 1. Its bool result is not read. Because it catches its own
                // exceptions, this path returns true even when that stage reports false.
                StartAddEmployeeNotEvaluated(currentDate);
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return false;
            }

        }

        /// <summary>
        /// Picks the employees a period covers according to its type: the explicit
        /// EvaluationTypeEmployee list when IsSpecificEmployees is set, every active,
        /// not-yet-resigned employee when IsAllEmployees is set, otherwise the range and list
        /// filters stored on the type. IsSpecificEmployees wins when both flags are set. A null
        /// type yields an empty list. The passed connection serves only the explicit list and the
        /// repeat dates; the other two paths open their own.
        /// </summary>
        private List<EvaluationTypeEmployeeModel> GeteEmployeInEvaluation(IDbConnection db, EvaluationPeriodModel item, EvaluationTypeModel evaluationType)
        {
            List<EvaluationTypeEmployeeModel> employees = new List<EvaluationTypeEmployeeModel>();

            if (evaluationType != null && evaluationType.IsSpecificEmployees == true)
            {
                // The rows come straight from EvaluationTypeEmployee. The org codes later written
                // to each evaluation are whatever that table's matching columns hold, not values
                // read from Employees.
                employees = db.Query<EvaluationTypeEmployeeModel>("SELECT * from appraisal.EvaluationTypeEmployee where EvaluationTypeCode=@EvaluationTypeCode ", new { EvaluationTypeCode = item.EvaluationTypeCode }).ToList();

            }
            else if (evaluationType != null && evaluationType.IsAllEmployees == true)
            {
                // Uses the stored connection string rather than db, so this query runs on a
                // separate connection.
                employees = GetAllEmployeesDetails(ConnectionString);


            }
            else if (evaluationType != null)
            {
                // Copies every filter from the type. A range only takes effect when both its From
                // and To are set, while each date bound applies on its own (see
                // GetNotSpecificEmployeesDetails).
                EvaluationEmployeeSrch searchModel = new EvaluationEmployeeSrch()
                {
                    FromLocationCode = evaluationType.FromLocationCode,
                    ToLocationCode = evaluationType.ToLocationCode,
                    FromDivisionCode = evaluationType.FromDivisionCode,
                    ToDivisionCode = evaluationType.ToDivisionCode,
                    FromDepartmentCode = evaluationType.FromDepartmentCode,
                    ToDepartmentCode = evaluationType.ToDepartmentCode,
                    FromSectionCode = evaluationType.FromSectionCode,
                    ToSectionCode = evaluationType.ToSectionCode,
                    FromPositionCode = evaluationType.FromPositionCode,
                    ToPositionCode = evaluationType.ToPositionCode,
                    FromLevelCode = evaluationType.FromLevelCode,
                    ToLevelCode = evaluationType.ToLevelCode,
                    FromHiringDate = evaluationType.FromHiringDate,
                    ToHiringDate = evaluationType.ToHiringDate,
                    FromContractDate = evaluationType.FromContractDate,
                    ToContractDate = evaluationType.ToContractDate,
                    FromProbationDate = evaluationType.FromProbationDate,
                    ToProbationDate = evaluationType.ToProbationDate,
                    LocationCodes = evaluationType.LocationCodes,
                    DivisionCodes = evaluationType.DivisionCodes,
                    DepartmentCodes = evaluationType.DepartmentCodes,
                    SectionCodes = evaluationType.SectionCodes,
                    PositionCodes = evaluationType.PositionCodes,
                    LevelCodes = evaluationType.LevelCodes,
                    IsActiveOnly = evaluationType.IsActiveOnly
                };

                // For a repeated type past step 1, date ranges come from EvaluationRepeatDates for
                // that step instead of from the type. A range is replaced only when its From was
                // set on the type and a row of the matching DateType exists: 1 for hiring, 2 for
                // contract, 3 for probation. Example: at step 2 with FromHiringDate set and a
                // DateType 1 row, both hiring bounds take that row's dates, and the contract
                // bounds stay as on the type.
                if (evaluationType.IsRepeated == true && item.StepNumber > 1 && (searchModel.FromContractDate != null || searchModel.FromHiringDate != null || searchModel.FromProbationDate != null))
                {
                    // The step's repeat dates are read once and shared by the three checks below.
                    List<EvaluationRepeatDatesModel> Dates = db.Query<EvaluationRepeatDatesModel>("SELECT * from appraisal.EvaluationRepeatDates where EvaluationTypeCode=@EvaluationTypeCode and StepNumber=@StepNumber ", new { EvaluationTypeCode = item.EvaluationTypeCode, StepNumber = item.StepNumber }).ToList();
                    if (searchModel.FromHiringDate != null)
                    {
                        EvaluationRepeatDatesModel HiringDates = Dates.FirstOrDefault(p => p.DateType == 1);
                        if (HiringDates != null)
                        {
                            searchModel.FromHiringDate = HiringDates.FromDate;
                            searchModel.ToHiringDate = HiringDates.ToDate;
                        }

                    }
                    if (searchModel.FromContractDate != null)
                    {
                        EvaluationRepeatDatesModel ContractDates = Dates.FirstOrDefault(p => p.DateType == 2);
                        if (ContractDates != null)
                        {
                            searchModel.FromContractDate = ContractDates.FromDate;
                            searchModel.ToContractDate = ContractDates.ToDate;
                        }
                    }
                    if (searchModel.FromProbationDate != null)
                    {
                        EvaluationRepeatDatesModel ProbationDates = Dates.FirstOrDefault(p => p.DateType == 3);
                        if (ProbationDates != null)
                        {
                            searchModel.FromProbationDate = ProbationDates.FromDate;
                            searchModel.ToProbationDate = ProbationDates.ToDate;
                        }
                    }
                }
                // Runs on its own connection. The filtered search decides the result; the period
                // itself is not used again.
                employees = GetNotSpecificEmployeesDetails(searchModel, ConnectionString);

            }
            return employees;

        }

        /// <summary>
        /// Returns every employee flagged Active whose ResignationDate is empty or not yet past by
        /// the database server's clock. The argument is a connection string; the connection is
        /// opened here and disposed on return.
        /// </summary>
        private List<EvaluationTypeEmployeeModel> GetAllEmployeesDetails(String connection)
        {
            List<EvaluationTypeEmployeeModel> employees = new List<EvaluationTypeEmployeeModel>();
            using (IDbConnection db = new SqlConnection(connection))
            {
                StringBuilder sqlCommand = new StringBuilder();
                sqlCommand.AppendLine("Select EmployeeCode,DepartmentCode,SectionCode,DivisionCode ");
                sqlCommand.AppendLine("from Employees as emp ");
                sqlCommand.AppendLine("where (Active  = 1)");
                sqlCommand.AppendLine("and  (ResignationDate is null or ResignationDate  >= GETDATE()) ");
                // Dapper maps the four selected columns onto EvaluationTypeEmployeeModel by name.
                var empsList = db.Query<EvaluationTypeEmployeeModel>(sqlCommand.ToString()).ToList();
                employees.AddRange(empsList);
            }
            return employees;
        }

        /// <summary>
        /// Builds one SQL WHERE clause from the search, joining its parts with AND after the
        /// neutral 1=1. For each org dimension, the range and the code list combine with OR inside
        /// one parenthesised group, so an employee matching either passes; a dimension with neither
        /// adds nothing. Division, department, section and position ranges compare CAST(... AS
        /// int), while location and level compare the stored values. Resigned employees are always
        /// left out; inactive ones only when IsActiveOnly is true.
        /// </summary>
        private List<EvaluationTypeEmployeeModel> GetNotSpecificEmployeesDetails(EvaluationEmployeeSrch search, String connection)
        {
            List<EvaluationTypeEmployeeModel> employees = new List<EvaluationTypeEmployeeModel>();
            using (IDbConnection db = new SqlConnection(connection))
            {
                StringBuilder sqlCommand = new StringBuilder();
                sqlCommand.AppendLine("Select EmployeeCode,DepartmentCode,SectionCode,DivisionCode ");
                sqlCommand.AppendLine("from Employees as emp  where 1=1");
                // Each dimension is written in three appends so the parentheses balance in every
                // case. With both range and list, the text reads and ((range) or (list)). With
                // only the range, it reads and ((range)). With only the list, it reads and (list).
                // A range with only one of From or To set is dropped entirely.
                if (search.FromLocationCode != null && search.ToLocationCode != null)
                {
                    sqlCommand.AppendLine("and (((@FromLocationCode is null or  LocationCode >= @FromLocationCode) ");
                    sqlCommand.AppendLine("and (@ToLocationCode is null or  LocationCode <= @ToLocationCode))");
                    if (search.LocationCodes != null)
                        sqlCommand.AppendLine("or ");

                }
                else if (search.LocationCodes != null)
                {
                    sqlCommand.AppendLine("and");
                }
                if (search.LocationCodes != null)
                {
                    // The list is a comma-separated string, matched against the val values
                    // dbo.f_split returns for it.
                    sqlCommand.AppendLine("(@LocationCodes is null  or  LocationCode  IN(SELECT val FROM dbo.f_split(@LocationCodes, ',')))");
                }

                if (search.FromLocationCode != null && search.ToLocationCode != null)
                    sqlCommand.AppendLine(")");


                // Division ranges cast DivisionCode to int. Text codes such as "07" and "7"
                // compare equal, and a code SQL Server can't convert makes the query raise a
                // conversion error.
                if (search.FromDivisionCode != null && search.ToDivisionCode != null)
                {
                    // Example with FromDivisionCode 3, ToDivisionCode 7 and DivisionCodes "10,12":
                    // the clause reads and (((... >= 3) and (... <= 7)) or (DivisionCode IN the
                    // split list)). Divisions 3 to 7 and the listed ones all qualify.
                    sqlCommand.AppendLine("and (((@FromDivisionCode is null or  CAST(DivisionCode AS int) >= @FromDivisionCode) ");
                    sqlCommand.AppendLine("and (@ToDivisionCode is null or  CAST(DivisionCode AS int) <= @ToDivisionCode))");
                    if (search.DivisionCodes != null)
                        sqlCommand.AppendLine("or ");




                }
                else if (search.DivisionCodes != null)
                {
                    sqlCommand.AppendLine("and");
                }
                if (search.DivisionCodes != null)
                {

                    sqlCommand.AppendLine("(@DivisionCodes is null   or  DivisionCode  IN(SELECT val FROM dbo.f_split(@DivisionCodes, ',')))");

                }


                if (search.FromDivisionCode != null && search.ToDivisionCode != null)
                    sqlCommand.AppendLine(")");



                // Same three-part pattern as divisions, applied to department codes with the same
                // int cast.
                if (search.FromDepartmentCode != null && search.ToDepartmentCode != null)
                {

                    sqlCommand.AppendLine("and (((@FromDepartmentCode is null or  CAST(DepartmentCode AS int) >= @FromDepartmentCode) ");
                    sqlCommand.AppendLine("and (@ToDepartmentCode is null or  CAST(DepartmentCode AS int) <= @ToDepartmentCode))");
                    if (search.DepartmentCodes != null)
                        sqlCommand.AppendLine("or ");



                }
                else if (search.DepartmentCodes != null)
                {
                    sqlCommand.AppendLine("and");
                }
                if (search.DepartmentCodes != null)
                {

                    sqlCommand.AppendLine("(@DepartmentCodes is null or  DepartmentCode  IN(SELECT val FROM dbo.f_split(@DepartmentCodes, ',')))");

                }
                if (search.FromDepartmentCode != null && search.ToDepartmentCode != null)
                    sqlCommand.AppendLine(")");




                // Same pattern for sections.
                if (search.FromSectionCode != null && search.ToSectionCode != null)
                {

                    sqlCommand.AppendLine("and (((@FromSectionCode is null or  CAST(SectionCode AS int) >= @FromSectionCode) ");
                    sqlCommand.AppendLine("and (@ToSectionCode is null or  CAST(SectionCode AS int) <= @ToSectionCode))");
                    if (search.SectionCodes != null)
                        sqlCommand.AppendLine("or ");




                }
                else if (search.SectionCodes != null)
                {
                    sqlCommand.AppendLine("and");
                }
                if (search.SectionCodes != null)
                {

                    sqlCommand.AppendLine("(@SectionCodes is null   or  SectionCode  IN(SELECT val FROM dbo.f_split(@SectionCodes, ',')))");

                }

                if (search.FromSectionCode != null && search.ToSectionCode != null)
                    sqlCommand.AppendLine(")");



                // Same pattern for positions.
                if (search.FromPositionCode != null && search.ToPositionCode != null)
                {

                    sqlCommand.AppendLine("and (((@FromPositionCode is null or  CAST(PositionCode AS int) >= @FromPositionCode) ");
                    sqlCommand.AppendLine("and (@ToPositionCode is null or  CAST(PositionCode AS int) <= @ToPositionCode))");
                    if (search.PositionCodes != null)
                        sqlCommand.AppendLine("or ");


                }
                else if (search.PositionCodes != null)
                {
                    sqlCommand.AppendLine("and");
                }
                if (search.PositionCodes != null)
                {

                    sqlCommand.AppendLine("(@PositionCodes is null   or  PositionCode  IN(SELECT val FROM dbo.f_split(@PositionCodes, ',')))");

                }
                if (search.FromPositionCode != null && search.ToPositionCode != null)
                    sqlCommand.AppendLine(")");



                if (search.FromLevelCode != null && search.ToLevelCode != null)
                {

                    // Level ranges compare LevelCode without a CAST, unlike the
                    // division-to-position ranges above.
                    sqlCommand.AppendLine("and (((@FromLevelCode is null or  LevelCode  >= @FromLevelCode) ");
                    sqlCommand.AppendLine("and (@ToLevelCode is null or  LevelCode  <= @ToLevelCode))");
                    if (search.LevelCodes != null)
                        sqlCommand.AppendLine("or ");


                }
                else if (search.LevelCodes != null)
                {
                    sqlCommand.AppendLine("and");
                }
                if (search.LevelCodes != null)
                {

                    sqlCommand.AppendLine("(@LevelCodes is null     or  LevelCode  IN(SELECT val FROM dbo.f_split(@LevelCodes, ','))) ");

                }
                if (search.FromLevelCode != null && search.ToLevelCode != null)
                    sqlCommand.AppendLine(")");

                // Date bounds are independent of each other. Each bound that is set adds its own
                // condition, so a FromHiringDate alone keeps everyone hired on or after it.
                if (search.FromHiringDate != null)
                    sqlCommand.AppendLine("and (@FromHiringDate is null or  HiringDate  >= @FromHiringDate) ");
                if (search.ToHiringDate != null)
                    sqlCommand.AppendLine("and (@ToHiringDate is null or  HiringDate  <= @ToHiringDate)");
                if (search.FromContractDate != null)
                    sqlCommand.AppendLine("and (@FromContractDate is null or  ContractDate  >= @FromContractDate) ");
                if (search.ToContractDate != null)
                    sqlCommand.AppendLine("and (@ToContractDate is null or  ContractDate  <= @ToContractDate)");
                if (search.FromProbationDate != null)
                    sqlCommand.AppendLine("and (@FromProbationDate is null or  ProbationDate  >= @FromProbationDate) ");
                if (search.ToProbationDate != null)
                    sqlCommand.AppendLine("and (@ToProbationDate is null or  ProbationDate  <= @ToProbationDate)");
                // Only a true IsActiveOnly adds the Active filter. False or unset keeps inactive
                // employees that match everything else.
                if (search.IsActiveOnly == true)
                    sqlCommand.AppendLine("and (Active  = 1)");
                // Appended on every call. An employee whose ResignationDate is before the database
                // server's current time is never returned.
                sqlCommand.AppendLine("and  (ResignationDate is null or ResignationDate  >= GETDATE()) ");
                // One parameter object serves every combination of appended clauses, so every name
                // the generated text uses is always supplied.
                var empsList = db.Query<EvaluationTypeEmployeeModel>(sqlCommand.ToString(), new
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
                    search.LevelCodes
                }).ToList();
                employees.AddRange(empsList);
            }
            return employees;
        }



        #region [Notification For Manager To Push Elements]

        /// <summary>
        /// While a period sits between its StartNotificationDate and PeriodFromDate, notifies users
        /// with privilege 10077 who can access the period's employees. A period is skipped when its
        /// element categories were already sent to employees, when no user holds the privilege,
        /// when CheckEmployeePrivilage rejects every user, or when they were notified within
        /// RepetitionRate hours. Otherwise one notification is stored for them, plus HR users when
        /// stage 1 asks for it, and those who accept mail are emailed. Returns false only when an
        /// exception escapes.
        /// </summary>
        public bool SendNotifToMangerForPushElements()
        {
            // Keeps the time of day. The query compares only its date part.
            DateTime currDate = DateTime.Now;
            try
            {
                using (IDbConnection db = new SqlConnection(ConnectionString))
                {
                    StringBuilder sqlCommand = new StringBuilder();
                    sqlCommand.AppendLine("SELECT * from appraisal.EvaluationPeriod ");
                    // Selects periods whose notification window is open: StartNotificationDate on
                    // or before today and PeriodFromDate today or later, so a period starting
                    // today is still included.
                    sqlCommand.AppendLine("where StartNotificationDate<=@currDate and PeriodFromDate>=@currDate");
                    List<EvaluationPeriodModel> items = db.Query<EvaluationPeriodModel>(sqlCommand.ToString(), new { currDate = currDate.Date }).ToList();
                    foreach (EvaluationPeriodModel item in items)
                    {
                        StringBuilder sqlCommand2 = new StringBuilder();
                        sqlCommand2.AppendLine("SELECT * from appraisal.EvaluationType");
                        sqlCommand2.AppendLine(" where EvaluationTypeCode=@EvaluationTypeCode");
                        EvaluationTypeModel evaluationType = db.Query<EvaluationTypeModel>(sqlCommand2.ToString(), new { EvaluationTypeCode = item.EvaluationTypeCode }).FirstOrDefault();

                        StringBuilder sqlCommand3 = new StringBuilder();
                        sqlCommand3.AppendLine("SELECT * from appraisal.EvaluationTypeElementCategory");
                        sqlCommand3.AppendLine("where EvaluationTypeCode=@EvaluationTypeCode and EvaluationPeriodCode=@EvaluationPeriodCode");
                        EvaluationTypeElementCategoryModel elementCategory = db.Query<EvaluationTypeElementCategoryModel>(sqlCommand3.ToString(),
                            new { EvaluationTypeCode = item.EvaluationTypeCode, EvaluationPeriodCode = item.EvaluationPeriodCode }).FirstOrDefault();
                        // Only the first element-category row returned is checked. When it is
                        // already marked as sent to employees, nothing more happens for the
                        // period.
                        if (elementCategory != null && elementCategory.IsSentToEmployees)
                            continue;
                        if (item.StartNotificationDate != null && item.StartNotificationDate <= currDate)
                        {
                            #region Get users
                            // Security groups holding privilege 10077 are gathered first, and
                            // their members are added to the users holding it directly. A user
                            // found both ways appears twice in the list.
                            var securityGroups = db.Query<int>(@"select SecurityGroupID from SecurityGroupDetail where PrivilegeID='" + 10077 + "' ").ToList();
                            string SgCodes = string.Join(",", securityGroups.Distinct().ToList());
                            List<int> Groupusers = new List<int>();
                            // The member query runs only when at least one group holds the
                            // privilege.
                            if (!string.IsNullOrEmpty(SgCodes))
                                Groupusers = db.Query<int>("select SecurityUserCode from SecurityUser where SecurityGroupCode IN(SELECT val FROM dbo.f_split(@SgCodes, ','))", new { SgCodes = SgCodes }).ToList();
                            var users = db.Query<int>(@"select SecurityUserID  from SecurityUserDetail where PrivilegeID='" + 10077 + "' ").ToList();
                            users.AddRange(Groupusers);
                            // With no privileged users there is nobody to notify, so the period is
                            // left for a later run.
                            if (users.Count == 0)
                            {
                                continue;
                            }
                            #endregion

                            #region Check if have permission
                            List<EvaluationTypeEmployeeModel> employees = new List<EvaluationTypeEmployeeModel>();
                            // Employees are chosen by the same rules StartEvaluation uses when it
                            // creates evaluations, not by reading existing evaluation rows.
                            employees = GeteEmployeInEvaluation(db, item, evaluationType);

                            // Only the employee codes are passed to the privilege check.
                            List<int> EmployeeIds = employees.Select(x => x.EmployeeCode).ToList();

                            List<int> targetUsers = new List<int>();
                            // One repository serves both the privilege checks here and the HR
                            // lookup below.
                            SecurityUserRepository userRepository = new SecurityUserRepository(ConnectionString, LanguageId);
                            foreach (var userId in users)
                            {

                                // Each candidate user is checked against the whole employee list.
                                // A user is kept when CheckEmployeePrivilage returns true for that
                                // list.
                                if (userRepository.CheckEmployeePrivilage(userId, EmployeeIds))
                                    targetUsers.Add(userId);
                            }
                            if (targetUsers.Count == 0)
                            {
                                continue;
                            }
                            #endregion

                            // Full user records are loaded for the kept ids. The repeat check, the
                            // stored notification and the mail list all work from them.
                            List<SecurityUserModel> notifiedUsers = GetNotifiedUsers(targetUsers);
                            DateTime dtReminderDate = TimeZoneInfo.ConvertTime(DateTime.UtcNow, _timeZoneInfo);
                            // Stops when these users already received this template for the period
                            // less than RepetitionRate hours ago.
                            if (CheckIsSendNotificationUsers(item, dtReminderDate, notifiedUsers))
                                continue;

                            // Stage 1's IsSendToHr flag decides whether HR users are added.
                            // GetNotifEvaluationStageById gives null when no stage row exists, and
                            // an empty model when its query throws.
                            NotifEvaluationStageModel model = GetNotifEvaluationStageById(1);
                            if (model.IsSendToHr)
                            {
                                List<SecurityUserModel> HrUsers = userRepository.GetUsersIsHr();
                                // HR users are added after the repeat check, so only the
                                // privileged users are considered by that check. An HR user who is
                                // also a privileged user can appear twice.
                                notifiedUsers.AddRange(HrUsers);
                            }

                            // The body is rendered with the evaluation type names and the period
                            // dates before it is stored and mailed.
                            EmailTemplateModel emailTemplate = GetEmailTemplate(evaluationType, item);
                            // The link is the domain with AdminComm replaced by Appraisal,
                            // followed by the page name. Example: a domain ending in /AdminComm/
                            // gives /Appraisal/ApprovalEvaluationElementsEmployee.
                            SendEmailAndNotification(item, dtReminderDate, notifiedUsers, emailTemplate, (int)EmailTemplateCodes.AppApprovalEvaluationElementsEmployee,
                                        (_domainName.Replace("AdminComm", "Appraisal") + "ApprovalEvaluationElementsEmployee"));

                        }
                    }

                }
                return true;
            }
            catch (Exception ex)
            {
                // A failure abandons the remaining periods. Periods handled before it keep the
                // notifications already stored and mailed.
                Console.WriteLine(ex);
                return false;
            }
        }

        /// <summary>
        /// Loads user records for the given ids through SecurityUserRepository, using this
        /// repository's connection string and language.
        /// </summary>
        private List<SecurityUserModel> GetNotifiedUsers(List<int> Ids)
        {
            SecurityUserRepository userRepository = new SecurityUserRepository(ConnectionString, LanguageId);
            return userRepository.GetUsersByIds(Ids);
        }

        /// <summary>
        /// Finds the AppApprovalEvaluationElementsEmployee notification stored for this period and
        /// these users, and returns true when it was created fewer than RepetitionRate hours before
        /// dtReminderDate. Example: with RepetitionRate 24, a last notification at 08:00 and now
        /// 20:00 on the same day gives 12 hours, so sending is suppressed. At 09:00 the next day
        /// the gap is 25 hours and sending resumes. A missing RepetitionRate counts as 0, which
        /// never suppresses a notification created earlier.
        /// </summary>
        private bool CheckIsSendNotificationUsers(EvaluationPeriodModel evaluationPeriod, DateTime dtReminderDate, List<SecurityUserModel> notifiedUsers)
        {
            EmailTemplateCodes emailTemplateCode = EmailTemplateCodes.AppApprovalEvaluationElementsEmployee;
            List<int?> notifiedUserIds = notifiedUsers.Select(s => (int?)s.SecurityUserCode).ToList();
            NotificationRepository notificationRep = new NotificationRepository(ConnectionString, LanguageId);
            NotificationModel notification = notificationRep.GetNotificationUsers(evaluationPeriod.EvaluationPeriodCode.GetValueOrDefault(),
                         (int)emailTemplateCode, notifiedUserIds);

            if (notification != null)
            {
                // TotalHours keeps fractions, so 23.5 hours is still below a rate of 24.
                if ((dtReminderDate - notification.CreationDate).TotalHours < evaluationPeriod.RepetitionRate.GetValueOrDefault())
                {
                    return true;
                }

            }
            return false;
        }

        /// <summary>
        /// Stores the in-app notification first and sends mail only when that store reports
        /// success. The mail list goes in the cc argument with to left null, and
        /// SendMailWithEmbeddedImages puts cc addresses into Bcc, so no recipient's copy shows the
        /// others.
        /// </summary>
        private void SendEmailAndNotification(EvaluationPeriodModel evaluationPeriod, DateTime dtReminderDate, List<SecurityUserModel> notifiedUsers,
            EmailTemplateModel emailTemplate, int notificationTypeCode, string notificationUrl)
        {
            // An empty user list counts as success, but the mail list built from it is then empty
            // too, so no mail goes out.
            bool notificationCreated = SendNotificationToUsers(dtReminderDate, evaluationPeriod.EvaluationPeriodCode.GetValueOrDefault(), emailTemplate, notifiedUsers,
                                    notificationTypeCode, notificationUrl);

            if (notificationCreated)
            {
                // Users who opted out of email or have no address still got the in-app
                // notification above.
                List<MailAddress> toMailingList = GetToMailingList(notifiedUsers);
                if (toMailingList != null && toMailingList.Any())
                {
                    SendMailWithEmbeddedImagesAsync(null, toMailingList, null, emailTemplate.Subject, emailTemplate.Body);

                }
            }
        }
        /// <summary>
        /// Keeps users with RecieveEmailNotifications set and a non-empty Email, with Name as the
        /// display name. MailAddress throws FormatException for an address it can't parse, and that
        /// ends the calling job in its catch.
        /// </summary>
        private List<MailAddress> GetToMailingList(List<SecurityUserModel> users)
        {
            return users.Where(p => p.RecieveEmailNotifications && !string.IsNullOrEmpty(p.Email))
                           .Select(user => new MailAddress(user.Email, user.Name)).ToList();
        }
        /// <summary>
        /// Loads the AppApprovalEvaluationElementsEmployee template and renders its body with the
        /// type's Arabic and English names and the period dates formatted yyyy-MM-dd. A missing
        /// date renders as 0001-01-01 through GetValueOrDefault. The subject is kept as stored, and
        /// the returned model's Body holds the rendered text.
        /// </summary>
        private EmailTemplateModel GetEmailTemplate(EvaluationTypeModel evaluationType, EvaluationPeriodModel evaluationPeriod)
        {
            EmailTemplateCodes emailTemplateCode = EmailTemplateCodes.AppApprovalEvaluationElementsEmployee;
            var emailTemplateRep = new EmailTemplateRepository(ConnectionString, LanguageId);
            EmailTemplateModel emailTemplate = emailTemplateRep.GetEmailTemplate((int)emailTemplateCode);
            SendNotificationToMangerFields obj2 = new SendNotificationToMangerFields();
            obj2.EvaluationTypeAr = evaluationType.Arabic_Name;
            obj2.EvaluationTypeEn = evaluationType.Name;
            obj2.PeriodFromDate = evaluationPeriod.PeriodFromDate.GetValueOrDefault().ToString("yyyy-MM-dd");
            obj2.PeriodToDate = evaluationPeriod.PeriodToDate.GetValueOrDefault().ToString("yyyy-MM-dd");
            emailTemplate.Body = RazorParse(emailTemplate.Body, obj2);
            return emailTemplate;

        }
        private string RazorParse(string body, object model)
        {
            var bodyWithDirective = "@model " + model.GetType().FullName + Environment.NewLine + body;
            var parsedValue = Razor.Parse(bodyWithDirective, model);
            return parsedValue;
        }

        /// <summary>
        /// Builds one notification carrying the template subject and rendered body, CreatedBy 1 and
        /// the given client time, with one unread NotificationUserModel per user. It is saved
        /// through NotificationRepository, and success is read from OperationResult being positive
        /// after Add. A null or empty user list returns true without saving anything.
        /// </summary>
        private bool SendNotificationToUsers(DateTime clientDateTime, int entityCode, EmailTemplateModel emailTemplate, List<SecurityUserModel> users, int notificationTypeCode, string notificationUrl)
        {
            if (users == null || users.Count == 0)
            {
                return true;
            }

            NotificationModel notification = new NotificationModel()
            {
                NotificationTypeCode = notificationTypeCode,
                EntityCode = entityCode,
                Subject = emailTemplate.Subject,
                Body = emailTemplate.Body,
                CreatedBy = 1,
                CreationDate = clientDateTime,
                NotificationUrl = notificationUrl
            };


            foreach (SecurityUserModel user in users)
            {
                // A user with no SecurityUserCode is recorded as user 0 by GetValueOrDefault.
                notification.NotificationUsers.Add(new NotificationUserModel() { UserCode = user.SecurityUserCode.GetValueOrDefault(), IsReaded = false });
            }
            NotificationRepository notificationRep = new NotificationRepository(ConnectionString, LanguageId);
            notificationRep.Add(notification);

            return (notificationRep.OperationResult > 0);
        }


        /// <summary>
        /// Runs synchronously: it passes everything to SendMailWithEmbeddedImages with this
        /// repository's connection string and returns once the send has finished or failed.
        /// </summary>
        private void SendMailWithEmbeddedImagesAsync(List<MailAddress> to, List<MailAddress> cc,
            List<Attachment> attachments, string subject, string mailBody)
        {
            SendMailWithEmbeddedImages(ConnectionString, to, cc, attachments, subject, mailBody);
        }

        /// <summary>
        /// Reads MailHost, MailUserName, MailPassword, MailPort and MailSenderName from the
        /// SYSParameter config category, then sends one HTML message over SSL. The Single calls sit
        /// outside the try, so a missing or duplicated key throws to the caller. Every failure
        /// after that, including a non-numeric port, is swallowed without a trace. MailUserName is
        /// also used as the From address.
        /// </summary>
        private static void SendMailWithEmbeddedImages(string connectionString, List<MailAddress> to, List<MailAddress> cc,
                            List<Attachment> attachments, string subject, string mailBody)
        {
            ConfigParameterRepository confParamRep = new ConfigParameterRepository(connectionString);
            List<ConfigParameterModel> configParams = confParamRep.GetByCategory((int)ConfigParameterCatgories.SYSParameter);
            string MailHost = configParams.Single(p => p.ConfigKey == "MailHost").ConfigValue;
            string MailUserName = configParams.Single(p => p.ConfigKey == "MailUserName").ConfigValue;
            string MailPassword = configParams.Single(p => p.ConfigKey == "MailPassword").ConfigValue;
            string MailPort = configParams.Single(p => p.ConfigKey == "MailPort").ConfigValue;
            string MailSenderName = configParams.Single(p => p.ConfigKey == "MailSenderName").ConfigValue;

            try
            {
                using (SmtpClient smtp = new SmtpClient(MailHost, Convert.ToInt32(MailPort)))
                {
                    var mailMessage = new MailMessage();

                    mailMessage.From = new MailAddress(MailUserName, MailSenderName);

                    if (to != null)
                    {
                        foreach (MailAddress address in to)
                        {
                            mailMessage.To.Add(address);
                        }
                    }

                    if (cc != null)
                    {
                        foreach (MailAddress address in cc)
                        {
                            // cc entries are added as Bcc recipients, not as Cc.
                            mailMessage.Bcc.Add(address);
                        }
                    }

                    if (attachments != null)
                    {
                        foreach (Attachment attch in attachments)
                        {
                            mailMessage.Attachments.Add(attch);
                        }
                    }

                    mailMessage.Body = mailBody;
                    mailMessage.Subject = subject;
                    mailMessage.IsBodyHtml = true;

                    // For the SendGrid relay host, the credential set in this branch replaces the
                    // configured user name and password. Any other host uses the configured pair
                    // when both are non-empty, and otherwise no credentials are set.
                    if (MailHost == "smtp.sendgrid.net")
                    {
                        // send using sendgrid smtp server
                        smtp.UseDefaultCredentials = false;
                        smtp.Credentials = new NetworkCredential("apikey", "<SENDGRID_API_KEY>");
                    }
                    else if (!string.IsNullOrEmpty(MailUserName) && !string.IsNullOrEmpty(MailPassword))
                    {
                        smtp.UseDefaultCredentials = false;
                        smtp.Credentials = new NetworkCredential(MailUserName, MailPassword);
                    }


                    smtp.DeliveryMethod = SmtpDeliveryMethod.Network;
                    // EnableSsl applies to every host. A server that refuses the secure upgrade
                    // makes Send throw, and the empty catch below swallows it.
                    smtp.EnableSsl = true;
                    // int.MaxValue milliseconds is about 24.8 days, so a stalled server can block
                    // the job for that long.
                    smtp.Timeout = int.MaxValue;

                    smtp.Send(mailMessage);
                }
            }
            catch (Exception)
            {

            }
        }




        #endregion

        /// <summary>
        /// Returns the NotifEvaluationStage row with this code, or null when none exists. When the
        /// query throws, it returns a new model whose IsSendToHr keeps its default value.
        /// </summary>
        private NotifEvaluationStageModel GetNotifEvaluationStageById(int id)
        {
            try
            {
                using (IDbConnection db = new SqlConnection(ConnectionString))
                {
                    StringBuilder sqlCommand = new StringBuilder();
                    sqlCommand.AppendLine("select * from Appraisal.NotifEvaluationStage");
                    sqlCommand.AppendLine("where NotifEvaluationStageCode=@id");
                    NotifEvaluationStageModel result = db.Query<NotifEvaluationStageModel>(sqlCommand.ToString(), new { id }).FirstOrDefault();
                    return result;
                }

            }
            catch (Exception)
            {
                return new NotifEvaluationStageModel();
            }
        }

        /// <summary>
        /// For each period still at Status 0 whose type doesn't cover all employees, finds the
        /// people that normally enrolled employees would rate through the type's category
        /// relations. Those not yet enrolled are added as NotEvaluated evaluations with no category
        /// rows. Every period read, whatever its type, is then set to Status 1. Returns false when
        /// an exception escapes, which leaves that period and later ones at Status 0.
        /// </summary>
        public bool StartAddEmployeeNotEvaluated(DateTime currentDate)
        {
            try
            {
                using (IDbConnection db = new SqlConnection(ConnectionString))
                {
                    List<EvaluationPeriodModel> items = db.Query<EvaluationPeriodModel>("SELECT * from appraisal.EvaluationPeriod where Status=0", new { currDate = currentDate.Date }).ToList();
                    foreach (EvaluationPeriodModel item in items)
                    {
                        EvaluationTypeModel evaluationType = db.Query<EvaluationTypeModel>("SELECT * from appraisal.EvaluationType where EvaluationTypeCode=@EvaluationTypeCode ", new { EvaluationTypeCode = item.EvaluationTypeCode }).FirstOrDefault();
                        // All-employee types skip the search, because StartEvaluation enrolled
                        // every active, non-resigned employee for them. Only the status update
                        // below runs.
                        if (!evaluationType.IsAllEmployees)
                        {
                            // Starts from normal enrolments only. Rows already marked NotEvaluated
                            // are not a source, so people added here don't pull in further people
                            // on a later run.
                            List<int> EmployeeEvaluationList = db.Query<int>(@"SELECT EmployeeCode from appraisal.EmployeeEvaluation where NotEvaluated=0 and EvaluationTypeCode=@EvaluationTypeCode and EvaluationPeriodCode=@EvaluationPeriodCode ", new { EvaluationTypeCode = item.EvaluationTypeCode, EvaluationPeriodCode = item.EvaluationPeriodCode }).ToList();
                            // Uses the same Percentage>0 filter as the category rows
                            // StartEvaluation creates, so only weighted categories decide which
                            // relations are followed.
                            List<int> appraisalCategoryCodes = db.Query<int>(@"SELECT AppraisalCategoryCode as AppraisalCategoryCode from appraisal.EvaluationTypeCategory where EvaluationTypeCode=@EvaluationTypeCode  and Percentage>0 ", new { EvaluationTypeCode = evaluationType.EvaluationTypeCode }).ToList();
                            List<int> EmpList = new List<int>();
                            string appraisalCategoryCodeLst = string.Join(",", appraisalCategoryCodes);
                            // A category can map to several category types. The distinct type
                            // codes are what GetListTargetEmploee dispatches on.
                            List<AppraisalCategoryTypeModel> categoryTypeLst = db.Query<AppraisalCategoryTypeModel>(" SELECT CategoryTypeCode,AppraisalCategoryCode from appraisal.AppraisalCategoryType Where  AppraisalCategoryCode  IN(SELECT val FROM dbo.f_split(@appraisalCategoryCodes, ',')) ", new { appraisalCategoryCodes = appraisalCategoryCodeLst }).ToList();
                            List<short> categoryTypeCodeLst = categoryTypeLst.Select(x => x.CategoryTypeCode).Distinct().ToList();
                            foreach (var empcode in EmployeeEvaluationList)
                            {
                                // The role is computed once per employee and reused for every
                                // category type.
                                int userType = GetUserType(empcode);
                                foreach (var categoryTypeCode in categoryTypeCodeLst)
                                {
                                    // Returns the people on the other side of this relation from
                                    // the employee. Codes from different employees and types can
                                    // repeat, and Distinct below removes the repeats.
                                    List<int> employeeCodeLst = GetListTargetEmploee((int)categoryTypeCode, empcode, userType);
                                    EmpList.AddRange(employeeCodeLst);
                                }
                            }
                            EmpList = EmpList.Distinct().ToList();
                            if (EmpList.Count > 0)
                            {
                                // Removes anyone already enrolled normally, including each source
                                // employee, whom the same-department lookup returns among its
                                // colleagues.
                                EmpList = EmpList.Where(s => !EmployeeEvaluationList.Contains(s)).ToList();
                                List<EvaluationTypeEmployeeModel> employees = new List<EvaluationTypeEmployeeModel>();
                                // The remaining codes go as one comma-separated string to
                                // dbo.f_split. Only employees present in Employees come back, with
                                // their current org codes.
                                string employeeCodes = String.Join(",", EmpList);
                                StringBuilder sqlCommand = new StringBuilder();
                                sqlCommand.AppendLine("Select EmployeeCode,DepartmentCode,SectionCode,DivisionCode ");
                                sqlCommand.AppendLine("from Employees as emp ");
                                sqlCommand.AppendLine("Where  EmployeeCode  IN(SELECT val FROM dbo.f_split(@EmployeeCodes, ','))");
                                employees = db.Query<EvaluationTypeEmployeeModel>(sqlCommand.ToString(), new { EmployeeCodes = employeeCodes }).ToList();
                                foreach (EvaluationTypeEmployeeModel emp in employees)
                                {
                                    EmployeeEvaluationModel empEval = new EmployeeEvaluationModel();
                                    empEval.EvaluationTypeCode = item.EvaluationTypeCode.GetValueOrDefault();
                                    empEval.EvaluationPeriodCode = item.EvaluationPeriodCode.GetValueOrDefault();
                                    empEval.CreationDate = DateTime.Now;
                                    empEval.CreatedBy = 1; // Default Service
                                    empEval.CreationDateHijri = "";
                                    empEval.DivisionCode = emp.DivisionCode;
                                    empEval.DepartmentCode = emp.DepartmentCode;
                                    empEval.SectionCode = emp.SectionCode;
                                    empEval.EmployeeCode = emp.EmployeeCode;
                                    empEval.Status = 0; // EvalutionPending=0
                                    empEval.Percentage = 0;
                                    // Marks these rows as distinct from normal enrolments. No
                                    // EmployeeEvaluationCategory rows are inserted for them.
                                    empEval.NotEvaluated = true;


                                    // Any existing row for the employee, including an earlier
                                    // NotEvaluated one, blocks a second insert. The filter above
                                    // only removed normal enrolments.
                                    int evaluationCount = db.Query<int>("SELECT * from appraisal.EmployeeEvaluation where EmployeeCode=@EmployeeCode and EvaluationTypeCode=@EvaluationTypeCode and EvaluationPeriodCode=@EvaluationPeriodCode ", new { EmployeeCode = empEval.EmployeeCode, EvaluationTypeCode = empEval.EvaluationTypeCode, EvaluationPeriodCode = empEval.EvaluationPeriodCode }).Count();
                                    if (evaluationCount == 0)
                                    {
                                        // These inserts run outside any transaction. Rows written
                                        // before a failure stay in place while the period keeps
                                        // Status 0.
                                        int empEvalCode = db.Query<int>(
                                           @"insert into appraisal.EmployeeEvaluation (EmployeeCode,EvaluationTypeCode,DepartmentCode,SectionCode,DivisionCode,EvaluationPeriodCode,CreatedBy,CreationDate,Status,Percentage,CreationDateHijri,NotEvaluated) values (@EmployeeCode,@EvaluationTypeCode,@DepartmentCode,@SectionCode,@DivisionCode,@EvaluationPeriodCode,1,@CreationDate,@Status,@Percentage,@CreationDateHijri,@NotEvaluated); SELECT CAST(SCOPE_IDENTITY() as int)",
                                           empEval).Single();
                                    }
                                }

                            }
                        }

                        // Runs for every period read, including all-employee types and periods
                        // where nothing was added. This takes the period out of both enrolment
                        // jobs.
                        db.Execute("update appraisal.EvaluationPeriod set Status=1 where EvaluationPeriodCode=@evaluationPeriodCode", new { evaluationPeriodCode = item.EvaluationPeriodCode });
                    }

                }
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return false;
            }
        }

        /// <summary>
        /// Classifies an employee by the units they manage, checked in the order location,
        /// division, department, section, then EmployeesExtend supervision. The first match wins;
        /// matching none, or any query failure, gives Employee. Example: someone managing both a
        /// division and a section is DirectorOfDivision. The rows are mapped to
        /// EvaluationTypeModel, but only Any() decides the result.
        /// </summary>
        private int GetUserType(int employeeId)
        {
            try
            {
                using (IDbConnection db = new SqlConnection(ConnectionString))
                {
                    bool haveDirectLocation = db.Query<EvaluationTypeModel>(@"SELECT * from location where ManagerCode=@employeeId ", new { employeeId = employeeId }).Any();
                    if (haveDirectLocation)
                    {
                        return (int)EvaluationInfoType.DirectorOfBranch;
                    }
                    haveDirectLocation = db.Query<EvaluationTypeModel>(@"SELECT * from Divisions where ManagerCode=@employeeId ", new { employeeId = employeeId }).Any();
                    if (haveDirectLocation)
                    {
                        return (int)EvaluationInfoType.DirectorOfDivision;
                    }
                    haveDirectLocation = db.Query<EvaluationTypeModel>(@"SELECT * from Departments where ManagerCode=@employeeId ", new { employeeId = employeeId }).Any();
                    if (haveDirectLocation)
                    {
                        return (int)EvaluationInfoType.ManagerOfDepartment;
                    }
                    haveDirectLocation = db.Query<EvaluationTypeModel>(@"SELECT * from Sections where ManagerCode=@employeeId ", new { employeeId = employeeId }).Any();
                    if (haveDirectLocation)
                    {
                        return (int)EvaluationInfoType.Supervisor;
                    }
                    haveDirectLocation = db.Query<EvaluationTypeModel>(@"SELECT * from EmployeesExtend where ManagerCode=@employeeId ", new { employeeId = employeeId }).Any();
                    if (haveDirectLocation)
                    {
                        return (int)EvaluationInfoType.EmployeeSupervision;
                    }
                }
            }
            catch (Exception)
            {
                return (int)EvaluationInfoType.Employee;
            }
            return (int)EvaluationInfoType.Employee;
        }

        /// <summary>
        /// Dispatches on the category type code. DirectManager returns the managers above the
        /// employee, DirectSubordinates returns the active employees in units the employee manages,
        /// and the two colleague types return the matching colleagues. customer and every other
        /// code return an empty list.
        /// </summary>
        private List<int> GetListTargetEmploee(int categoryTypeCode, int employeeCode, int userTypeCode)
        {

            if (categoryTypeCode == (int)EvaluationInfoType.DirectManager)
            {
                return GetTargetEmployeeForEvaluationSubordinates(employeeCode, userTypeCode);

            }
            if (categoryTypeCode == (int)EvaluationInfoType.DirectSubordinates)
            {
                return GetTargetEmployeeForEvaluationPresidents(employeeCode, userTypeCode);
            }
            if (categoryTypeCode == (int)EvaluationInfoType.ColleaguesOfSameDepartment)
            {
                return GetTargetEmployeeColleaguesOfSameDepartment(employeeCode, userTypeCode);
            }
            if (categoryTypeCode == (int)EvaluationInfoType.ColleaguesOfOtherDepartment)
            {
                return GetTargetEmployeeColleaguesOfOtherDepartment(employeeCode, userTypeCode);
            }
            if (categoryTypeCode == (int)EvaluationInfoType.customer)
            {
                return new List<int>();
            }
            return new List<int>();

        }
        /// <summary>
        /// Returns departments related to the given one in either direction of
        /// DepartmentRelationship, with UNION removing duplicates. An empty list comes back both on
        /// any error and when no relation exists.
        /// </summary>
        private List<string> GetRelatedDepartmentCode(string departmentCode)
        {
            try
            {
                using (IDbConnection db = new SqlConnection(ConnectionString))
                {
                    StringBuilder sqlCommand = new StringBuilder();
                    sqlCommand.AppendLine(@"select DepartmentCode from [Appraisal].[DepartmentRelationship] where RelatedDepartmentCode=@departmentCode  union");
                    sqlCommand.AppendLine(@" select RelatedDepartmentCode from [Appraisal].[DepartmentRelationship] where DepartmentCode=@departmentCode");
                    var relatedDepartmentCodes = db.Query<string>(sqlCommand.ToString(), new { departmentCode }).ToList();
                    return relatedDepartmentCodes;
                }

            }
            catch (Exception)
            {
                return new List<string>();
            }
        }
        /// <summary>
        /// Returns the employee's DepartmentCode, null when the employee doesn't exist, and
        /// string.Empty when the query fails.
        /// </summary>
        private string GetDepartmentCode(int employeeCode)
        {
            try
            {
                using (IDbConnection db = new SqlConnection(ConnectionString))
                {
                    StringBuilder sqlCommand = new StringBuilder();
                    sqlCommand.AppendLine("Select emp.DepartmentCode");
                    sqlCommand.AppendLine("from Employees as emp ");
                    sqlCommand.AppendLine("where emp.EmployeeCode=@employeeCode");
                    string DepartmentCode = db.Query<string>(sqlCommand.ToString(), new { employeeCode }).FirstOrDefault();
                    return DepartmentCode;
                }

            }
            catch (Exception)
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// Returns the manager of the employee's location, but only when that manager exists in
        /// Employees with Active 1. Otherwise, or when the query fails, it returns null. The next
        /// four methods follow the same pattern for division, department, section and the
        /// EmployeesExtend manager.
        /// </summary>
        private Nullable<int> GetLocationMangerCode(int employeeCode)
        {
            try
            {
                using (IDbConnection db = new SqlConnection(ConnectionString))
                {
                    StringBuilder sqlCommand = new StringBuilder();
                    sqlCommand.AppendLine("Select loc.ManagerCode");
                    sqlCommand.AppendLine("from Employees as emp inner join Location as loc");
                    sqlCommand.AppendLine("on emp.LocationCode=loc.LocationCode");
                    sqlCommand.AppendLine("inner join Employees EmpMange");
                    sqlCommand.AppendLine("on EmpMange.EmployeeCode=loc.ManagerCode");
                    sqlCommand.AppendLine("where emp.EmployeeCode=@employeeCode");
                    sqlCommand.AppendLine("and loc.ManagerCode is not null and EmpMange.Active=1");
                    var parentManger = db.Query<int?>(sqlCommand.ToString(), new { employeeCode }).FirstOrDefault();
                    return parentManger;
                }

            }
            catch (Exception)
            {
                return null;
            }
        }
        private Nullable<int> GetDivisionMangerCode(int employeeCode)
        {
            try
            {
                using (IDbConnection db = new SqlConnection(ConnectionString))
                {
                    StringBuilder sqlCommand = new StringBuilder();
                    sqlCommand.AppendLine("Select div.ManagerCode");
                    sqlCommand.AppendLine("from Employees as emp inner join Divisions as div");
                    sqlCommand.AppendLine("on emp.DivisionCode=div.DivisionCode");
                    sqlCommand.AppendLine("inner join Employees EmpMange");
                    sqlCommand.AppendLine("on EmpMange.EmployeeCode=div.ManagerCode");
                    sqlCommand.AppendLine("where emp.EmployeeCode=@employeeCode");
                    sqlCommand.AppendLine("and div.ManagerCode is not null and EmpMange.Active=1");
                    var parentManger = db.Query<int?>(sqlCommand.ToString(), new { employeeCode }).FirstOrDefault();
                    return parentManger;
                }

            }
            catch (Exception)
            {
                return null;
            }
        }
        private Nullable<int> GetDepartmentMangerCode(int employeeCode)
        {
            try
            {
                using (IDbConnection db = new SqlConnection(ConnectionString))
                {
                    StringBuilder sqlCommand = new StringBuilder();
                    sqlCommand.AppendLine("Select dep.ManagerCode");
                    sqlCommand.AppendLine("from Employees as emp inner join Departments dep ");
                    sqlCommand.AppendLine("on emp.DepartmentCode=dep.DepartmentCode");
                    sqlCommand.AppendLine("inner join Employees EmpMange");
                    sqlCommand.AppendLine("on EmpMange.EmployeeCode=dep.ManagerCode");
                    sqlCommand.AppendLine("where emp.EmployeeCode=@employeeCode");
                    sqlCommand.AppendLine("and dep.ManagerCode is not null and EmpMange.Active=1");
                    var parentManger = db.Query<int?>(sqlCommand.ToString(), new { employeeCode }).FirstOrDefault();
                    return parentManger;
                }

            }
            catch (Exception)
            {
                return null;
            }
        }
        private Nullable<int> GetSectiontMangerCode(int employeeCode)
        {
            try
            {
                using (IDbConnection db = new SqlConnection(ConnectionString))
                {
                    StringBuilder sqlCommand = new StringBuilder();
                    sqlCommand.AppendLine("Select sec.ManagerCode");
                    sqlCommand.AppendLine("from Employees as emp inner join Sections sec  ");
                    sqlCommand.AppendLine("on emp.SectionCode=sec.SectionCode");
                    sqlCommand.AppendLine("inner join Employees EmpMange");
                    sqlCommand.AppendLine("on EmpMange.EmployeeCode=sec.ManagerCode");
                    sqlCommand.AppendLine("where emp.EmployeeCode=@employeeCode");
                    sqlCommand.AppendLine("and sec.ManagerCode is not null and EmpMange.Active=1");
                    var parentManger = db.Query<int?>(sqlCommand.ToString(), new { employeeCode }).FirstOrDefault();
                    return parentManger;
                }

            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// The direct manager comes from EmployeesExtend, whose EmployeeExtendCode holds the
        /// employee's code.
        /// </summary>
        private Nullable<int> GetEmployeeMangerCode(int employeeCode)
        {
            try
            {
                using (IDbConnection db = new SqlConnection(ConnectionString))
                {
                    StringBuilder sqlCommand = new StringBuilder();
                    sqlCommand.AppendLine("Select empEx.ManagerCode");
                    sqlCommand.AppendLine("from Employees as emp inner join EmployeesExtend empEx ");
                    sqlCommand.AppendLine("on emp.EmployeeCode=empEx.EmployeeExtendCode");
                    sqlCommand.AppendLine("inner join Employees EmpMange");
                    sqlCommand.AppendLine("on EmpMange.EmployeeCode=empEx.ManagerCode");
                    sqlCommand.AppendLine("where emp.EmployeeCode=@employeeCode");
                    sqlCommand.AppendLine("and empEx.ManagerCode is not null and EmpMange.Active=1");
                    var parentManger = db.Query<int?>(sqlCommand.ToString(), new { employeeCode }).FirstOrDefault();
                    return parentManger;
                }

            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Finds raters in departments related to the employee's department, at the employee's own
        /// tier. That means department managers for a department manager, section managers for a
        /// supervisor, and EmployeesExtend managers for an EmployeeSupervision role. A plain
        /// employee gets everyone there who manages none of those units. Branch and division
        /// directors fall through to an empty list, as does an employee whose department has no
        /// relations.
        /// </summary>
        private List<int> GetTargetEmployeeColleaguesOfOtherDepartment(int employeeCode, int userTypeCode)
        {
            List<int> employeEvaluationLst = new List<int>();
            try
            {
                using (IDbConnection db = new SqlConnection(ConnectionString))
                {

                    string departmentCode = GetDepartmentCode(employeeCode);
                    List<string> relatedDepartmentCodes = GetRelatedDepartmentCode(departmentCode);
                    if (relatedDepartmentCodes.Count == 0)
                    {
                        return employeEvaluationLst;
                    }
                    // The joined codes feed the f_split filter in whichever branch runs.
                    string relatedDepartmentCode = string.Join(",", relatedDepartmentCodes);
                    StringBuilder sqlCommand = new StringBuilder();


                    if (userTypeCode == (int)EvaluationInfoType.ManagerOfDepartment)
                    {
                        sqlCommand.AppendLine("Select ManagerCode from Departments");
                        sqlCommand.AppendLine("where DepartmentCode IN(SELECT val FROM dbo.f_split(@relatedDepartmentCodes, ','))");
                        sqlCommand.AppendLine("and ManagerCode is not null and  ManagerCode!=0 ");
                        List<int> employees = db.Query<int>(sqlCommand.ToString(), new { relatedDepartmentCodes = relatedDepartmentCode }).ToList();
                        return employees.Distinct().ToList();
                    }
                    if (userTypeCode == (int)EvaluationInfoType.Supervisor)
                    {
                        sqlCommand.AppendLine("Select ManagerCode from Sections");
                        sqlCommand.AppendLine("where DepartmentCode IN(SELECT val FROM dbo.f_split(@relatedDepartmentCodes, ','))");
                        sqlCommand.AppendLine("and ManagerCode is not null and  ManagerCode!=0 ");
                        List<int> employees = db.Query<int>(sqlCommand.ToString(), new { relatedDepartmentCodes = relatedDepartmentCode }).ToList();
                        return employees.Distinct().ToList();
                    }
                    if (userTypeCode == (int)EvaluationInfoType.EmployeeSupervision)
                    {
                        sqlCommand.AppendLine("select  ManagerCode from EmployeesExtend ");
                        sqlCommand.AppendLine("where EmployeeExtendCode in ( select  EmployeeCode from Employees where DepartmentCode IN(SELECT val FROM dbo.f_split(@relatedDepartmentCodes, ',')))");
                        sqlCommand.AppendLine("and ManagerCode is not null and  ManagerCode!=0 ");
                        List<int> employees = db.Query<int>(sqlCommand.ToString(), new { relatedDepartmentCodes = relatedDepartmentCode }).ToList();
                        return employees.Distinct().ToList();
                    }
                    if (userTypeCode == (int)EvaluationInfoType.Employee)
                    {
                        // The three NOT IN subqueries remove every section, department and
                        // EmployeesExtend manager in the related departments, leaving only
                        // non-managers. A NULL inside a NOT IN list would exclude every row, and
                        // the ManagerCode is not null filters keep NULLs out.
                        sqlCommand.AppendLine("Select EmployeeCode from Employees");
                        sqlCommand.AppendLine("where DepartmentCode IN(SELECT val FROM dbo.f_split(@relatedDepartmentCodes, ','))");
                        sqlCommand.AppendLine("and EmployeeCode  not in( select  ManagerCode from EmployeesExtend ");
                        sqlCommand.AppendLine("where EmployeeExtendCode in ( select  EmployeeCode from Employees where DepartmentCode IN(SELECT val FROM dbo.f_split(@relatedDepartmentCodes, ',')))");
                        sqlCommand.AppendLine("and ManagerCode is not null and  ManagerCode!=0 )");
                        sqlCommand.AppendLine("and EmployeeCode  not in( Select ManagerCode from Sections");
                        sqlCommand.AppendLine("where DepartmentCode IN(SELECT val FROM dbo.f_split(@relatedDepartmentCodes, ','))");
                        sqlCommand.AppendLine("and ManagerCode is not null and  ManagerCode!=0 )");
                        sqlCommand.AppendLine("and EmployeeCode  not in(Select ManagerCode from Departments");
                        sqlCommand.AppendLine("where DepartmentCode IN(SELECT val FROM dbo.f_split(@relatedDepartmentCodes, ','))");
                        sqlCommand.AppendLine("and ManagerCode is not null and  ManagerCode!=0 )");
                        List<int> employees = db.Query<int>(sqlCommand.ToString(), new { relatedDepartmentCodes = relatedDepartmentCode }).ToList();
                        return employees.Distinct().ToList();
                    }

                }
            }
            catch (Exception)
            {
                return employeEvaluationLst;
            }
            return employeEvaluationLst;
        }
        /// <summary>
        /// Returns the active employees of the employee's department minus the managers above that
        /// employee, removing more tiers the lower the role is. A supervisor drops the location,
        /// division and department managers, an EmployeeSupervision role also drops the section
        /// manager, and a plain employee also drops the direct manager. The employee's own code
        /// stays in the result. Location, division and department managers get an empty list.
        /// </summary>
        private List<int> GetTargetEmployeeColleaguesOfSameDepartment(int employeeCode, int userTypeCode)
        {
            List<int> employeEvaluationLst = new List<int>();
            try
            {
                using (IDbConnection db = new SqlConnection(ConnectionString))
                {
                    // Each lookup opens its own connection and returns null when a tier has no
                    // active manager. A null tier simply removes nobody from the list.
                    Nullable<int> locationManagerCode = GetLocationMangerCode(employeeCode);
                    Nullable<int> divisionManagerCode = GetDivisionMangerCode(employeeCode);
                    Nullable<int> depManagerCode = GetDepartmentMangerCode(employeeCode);
                    Nullable<int> secManagerCode = GetSectiontMangerCode(employeeCode);
                    Nullable<int> directManagerCode = GetEmployeeMangerCode(employeeCode);

                    StringBuilder sqlCommand = new StringBuilder();
                    sqlCommand.AppendLine("Select EmployeeCode");
                    sqlCommand.AppendLine("from Employees as emp ");
                    // The department comes from a subquery, so an employee with no department
                    // matches nobody.
                    sqlCommand.AppendLine("where  DepartmentCode in (select  DepartmentCode from Employees where EmployeeCode=@employeeCode)");
                    sqlCommand.AppendLine("and emp.Active=1");
                    var sameDepartmentEmpCodesLst = db.Query<int>(sqlCommand.ToString(), new { employeeCode }).ToList();
                    if (userTypeCode == (int)EvaluationInfoType.Supervisor)
                    {
                        if (locationManagerCode != null)
                        {
                            employeEvaluationLst.Add(locationManagerCode.GetValueOrDefault());
                        }
                        if (divisionManagerCode != null)
                        {
                            employeEvaluationLst.Add(divisionManagerCode.GetValueOrDefault());
                        }
                        if (depManagerCode != null)
                        {
                            employeEvaluationLst.Add(depManagerCode.GetValueOrDefault());
                        }
                        // Example: a supervisor whose department manager also belongs to the
                        // department won't list that manager as a colleague.
                        sameDepartmentEmpCodesLst = sameDepartmentEmpCodesLst.Where(x => !employeEvaluationLst.Contains(x)).ToList();
                        return sameDepartmentEmpCodesLst;
                    }
                    if (userTypeCode == (int)EvaluationInfoType.EmployeeSupervision)
                    {
                        if (locationManagerCode != null)
                        {
                            employeEvaluationLst.Add(locationManagerCode.GetValueOrDefault());
                        }
                        if (divisionManagerCode != null)
                        {
                            employeEvaluationLst.Add(divisionManagerCode.GetValueOrDefault());
                        }
                        if (depManagerCode != null)
                        {
                            employeEvaluationLst.Add(depManagerCode.GetValueOrDefault());
                        }
                        if (secManagerCode != null)
                        {
                            employeEvaluationLst.Add(secManagerCode.GetValueOrDefault());
                        }
                        sameDepartmentEmpCodesLst = sameDepartmentEmpCodesLst.Where(x => !employeEvaluationLst.Contains(x)).ToList();
                        return sameDepartmentEmpCodesLst;
                    }
                    if (userTypeCode == (int)EvaluationInfoType.Employee)
                    {
                        if (locationManagerCode != null)
                        {
                            employeEvaluationLst.Add(locationManagerCode.GetValueOrDefault());
                        }
                        if (divisionManagerCode != null)
                        {
                            employeEvaluationLst.Add(divisionManagerCode.GetValueOrDefault());
                        }
                        if (depManagerCode != null)
                        {
                            employeEvaluationLst.Add(depManagerCode.GetValueOrDefault());
                        }
                        if (secManagerCode != null)
                        {
                            employeEvaluationLst.Add(secManagerCode.GetValueOrDefault());
                        }
                        if (directManagerCode != null)
                        {
                            employeEvaluationLst.Add(directManagerCode.GetValueOrDefault());
                        }
                        sameDepartmentEmpCodesLst = sameDepartmentEmpCodesLst.Where(x => !employeEvaluationLst.Contains(x)).ToList();
                        return sameDepartmentEmpCodesLst;
                    }

                }

            }
            catch (Exception)
            {
                return employeEvaluationLst;
            }
            return employeEvaluationLst;

        }

        /// <summary>
        /// Returns the managers above the employee, choosing tiers by role. A division director
        /// gets the location and direct managers, a department manager also the division manager,
        /// and a supervisor also the department manager. EmployeeSupervision roles and plain
        /// employees get all five tiers, while a branch director gets an empty list. One person can
        /// be returned for two tiers, and the caller's Distinct removes the repeat.
        /// </summary>
        private List<int> GetTargetEmployeeForEvaluationSubordinates(int employeeCode, int userTypeCode)
        {
            List<int> employeEvaluationLst = new List<int>();
            try
            {
                using (IDbConnection db = new SqlConnection(ConnectionString))
                {
                    // All five lookups run for every role, even when the chosen branch uses fewer
                    // of them.
                    Nullable<int> locationManagerCode = GetLocationMangerCode(employeeCode);
                    Nullable<int> divisionManagerCode = GetDivisionMangerCode(employeeCode);
                    Nullable<int> depManagerCode = GetDepartmentMangerCode(employeeCode);
                    Nullable<int> secManagerCode = GetSectiontMangerCode(employeeCode);
                    Nullable<int> directManagerCode = GetEmployeeMangerCode(employeeCode);

                    if (userTypeCode == (int)EvaluationInfoType.DirectorOfDivision)
                    {
                        if (locationManagerCode != null)
                        {
                            employeEvaluationLst.Add(locationManagerCode.GetValueOrDefault());
                        }
                        if (directManagerCode != null)
                        {
                            employeEvaluationLst.Add(directManagerCode.GetValueOrDefault());
                        }
                        return employeEvaluationLst;
                    }
                    if (userTypeCode == (int)EvaluationInfoType.ManagerOfDepartment)
                    {
                        if (locationManagerCode != null)
                        {
                            employeEvaluationLst.Add(locationManagerCode.GetValueOrDefault());
                        }
                        if (divisionManagerCode != null)
                        {
                            employeEvaluationLst.Add(divisionManagerCode.GetValueOrDefault());
                        }
                        if (directManagerCode != null)
                        {
                            employeEvaluationLst.Add(directManagerCode.GetValueOrDefault());
                        }
                        return employeEvaluationLst;
                    }
                    if (userTypeCode == (int)EvaluationInfoType.Supervisor)
                    {
                        if (locationManagerCode != null)
                        {
                            employeEvaluationLst.Add(locationManagerCode.GetValueOrDefault());
                        }
                        if (divisionManagerCode != null)
                        {
                            employeEvaluationLst.Add(divisionManagerCode.GetValueOrDefault());
                        }
                        if (depManagerCode != null)
                        {
                            employeEvaluationLst.Add(depManagerCode.GetValueOrDefault());
                        }
                        if (directManagerCode != null)
                        {
                            employeEvaluationLst.Add(directManagerCode.GetValueOrDefault());
                        }
                        return employeEvaluationLst;
                    }
                    if (userTypeCode == (int)EvaluationInfoType.EmployeeSupervision)
                    {
                        if (locationManagerCode != null)
                        {
                            employeEvaluationLst.Add(locationManagerCode.GetValueOrDefault());
                        }
                        if (divisionManagerCode != null)
                        {
                            employeEvaluationLst.Add(divisionManagerCode.GetValueOrDefault());
                        }
                        if (depManagerCode != null)
                        {
                            employeEvaluationLst.Add(depManagerCode.GetValueOrDefault());
                        }
                        if (secManagerCode != null)
                        {
                            employeEvaluationLst.Add(secManagerCode.GetValueOrDefault());
                        }
                        if (directManagerCode != null)
                        {
                            employeEvaluationLst.Add(directManagerCode.GetValueOrDefault());
                        }
                        return employeEvaluationLst;
                    }

                    if (userTypeCode == (int)EvaluationInfoType.Employee)
                    {
                        if (locationManagerCode != null)
                        {
                            employeEvaluationLst.Add(locationManagerCode.GetValueOrDefault());
                        }
                        if (divisionManagerCode != null)
                        {
                            employeEvaluationLst.Add(divisionManagerCode.GetValueOrDefault());
                        }
                        if (depManagerCode != null)
                        {
                            employeEvaluationLst.Add(depManagerCode.GetValueOrDefault());
                        }
                        if (secManagerCode != null)
                        {
                            employeEvaluationLst.Add(secManagerCode.GetValueOrDefault());
                        }
                        if (directManagerCode != null)
                        {
                            employeEvaluationLst.Add(directManagerCode.GetValueOrDefault());
                        }
                        return employeEvaluationLst;
                    }
                }
            }
            catch (Exception)
            {
                return employeEvaluationLst;
            }

            return employeEvaluationLst;

        }
        /// <summary>
        /// Returns the active employees inside the unit the employee manages, joining the tier that
        /// matches the role: location, division, department, section, or EmployeesExtend
        /// supervision. A manager who belongs to the unit they manage appears in their own result.
        /// Plain employees get an empty list.
        /// </summary>
        private List<int> GetTargetEmployeeForEvaluationPresidents(int employeeCode, int userTypeCode)
        {
            List<int> employeEvaluationLst = new List<int>();
            try
            {
                using (IDbConnection db = new SqlConnection(ConnectionString))
                {
                    // The SELECT prefix is shared, and each role appends its own join and filter.
                    // Only one branch runs per call.
                    StringBuilder sqlCommand = new StringBuilder();
                    sqlCommand.AppendLine("Select EmployeeCode");
                    sqlCommand.AppendLine("from Employees as emp ");
                    if (userTypeCode == (int)EvaluationInfoType.DirectorOfBranch)
                    {
                        sqlCommand.AppendLine("inner join Location as loc");
                        sqlCommand.AppendLine("on emp.LocationCode=loc.LocationCode");
                        sqlCommand.AppendLine("where loc.ManagerCode=@employeeCode");
                        sqlCommand.AppendLine("and emp.Active=1");
                        employeEvaluationLst = db.Query<int>(sqlCommand.ToString(), new { employeeCode }).ToList();
                        return employeEvaluationLst;
                    }
                    if (userTypeCode == (int)EvaluationInfoType.DirectorOfDivision)
                    {
                        sqlCommand.AppendLine("inner join Divisions as div");
                        sqlCommand.AppendLine("on emp.DivisionCode=div.DivisionCode");
                        sqlCommand.AppendLine("where div.ManagerCode=@employeeCode");
                        sqlCommand.AppendLine("and emp.Active=1");
                        employeEvaluationLst = db.Query<int>(sqlCommand.ToString(), new { employeeCode }).ToList();
                        return employeEvaluationLst;

                    }
                    if (userTypeCode == (int)EvaluationInfoType.ManagerOfDepartment)
                    {
                        sqlCommand.AppendLine("inner join Departments as dep");
                        sqlCommand.AppendLine("on emp.DepartmentCode=dep.DepartmentCode");
                        sqlCommand.AppendLine("where dep.ManagerCode=@employeeCode");
                        sqlCommand.AppendLine("and emp.Active=1");
                        employeEvaluationLst = db.Query<int>(sqlCommand.ToString(), new { employeeCode }).ToList();
                        return employeEvaluationLst;

                    }
                    if (userTypeCode == (int)EvaluationInfoType.Supervisor)
                    {
                        sqlCommand.AppendLine("inner join Sections as sec");
                        sqlCommand.AppendLine("on emp.SectionCode=sec.SectionCode");
                        sqlCommand.AppendLine("where sec.ManagerCode=@employeeCode");
                        sqlCommand.AppendLine("and emp.Active=1");
                        employeEvaluationLst = db.Query<int>(sqlCommand.ToString(), new { employeeCode }).ToList();
                        return employeEvaluationLst;
                    }
                    if (userTypeCode == (int)EvaluationInfoType.EmployeeSupervision)
                    {
                        sqlCommand.AppendLine("inner join EmployeesExtend as empEx");
                        sqlCommand.AppendLine("on emp.EmployeeCode=empEx.EmployeeExtendCode");
                        sqlCommand.AppendLine("where empEx.ManagerCode=@employeeCode");
                        sqlCommand.AppendLine("and emp.Active=1");
                        employeEvaluationLst = db.Query<int>(sqlCommand.ToString(), new { employeeCode }).ToList();
                        return employeEvaluationLst;
                    }
                }
            }
            catch (Exception)
            {
                return employeEvaluationLst;
            }
            return employeEvaluationLst;

        }

        /// <summary>
        /// Recomputes the staff-incentive score for the listed evaluations of one type and period
        /// only. It zeroes their incentive rows and credits department managers through
        /// CalcForDepartmentManger. It then restores any other evaluations that call changed and
        /// adds each evaluator's shares to the evaluator's own incentive row. Errors are written to
        /// the console and swallowed, and no transaction scope groups these writes.
        /// </summary>
        public void CalcStaffIncentiveByEvaluationPeriodCode(List<int> lstEmployeeEvaluation, int evaluationTypeCode, int evaluationPeriodCode)
        {
            try
            {
                // The codes travel as one comma-separated string into dbo.f_split in every query
                // that limits work to the list.
                string employeeEvaluationCodeLst = string.Join(",", lstEmployeeEvaluation);
                using (IDbConnection db = new SqlConnection(ConnectionString))
                {
                    // The reset uses the first category of the type whose CalculationMethodCode is
                    // 3. When there is none, nothing is zeroed.
                    EvaluationTypeCategoryModel staffIncentiveEval = db.Query<EvaluationTypeCategoryModel>(@"SELECT * from appraisal.EvaluationTypeCategory as ev inner join Appraisal.AppraisalCategory as cat on ev.AppraisalCategoryCode=cat.AppraisalCategoryCode  where  EvaluationTypeCode=@evaluationTypeCode and CalculationMethodCode=3 ", new { evaluationTypeCode = evaluationTypeCode }).FirstOrDefault();
                    if (staffIncentiveEval!=null)
                    {
                        // Only the listed evaluations are zeroed. Incentive rows of other
                        // evaluations in the period keep their values.
                        db.Execute(@"update appraisal.EmployeeEvaluationCategory set ActualPercentage=0 where AppraisalCategoryCode=@AppraisalCategoryCode and (EmployeeEvaluationCode  IN(SELECT val FROM dbo.f_split(@employeeEvaluationCodeLst, ',')))",
                            new { AppraisalCategoryCode = staffIncentiveEval.AppraisalCategoryCode, employeeEvaluationCodeLst = employeeEvaluationCodeLst });
                    }
                    var evaluationPeriod = db.Query<EvaluationPeriodModel>(@"SELECT * from appraisal.EvaluationPeriod where  EvaluationPeriodCode=@evaluationPeriodCode and EvaluationTypeCode=@evaluationTypeCode ", new { evaluationPeriodCode = evaluationPeriodCode, evaluationTypeCode = evaluationTypeCode }).ToList();
                    foreach (EvaluationPeriodModel item in evaluationPeriod)
                    {
                        // Continues only when the type has a calculated staff-incentive category
                        // and at least one evaluable category other than DirectManager to read
                        // items from.
                        bool vaildEvalInfo = EvaluationHaveStaffIncentive(db, item, out bool vaildStaffIncentive, out int categoryCodeStaffIncentive, out List<int> categoryCodeEmpEvaluationLst);
                        if (vaildEvalInfo && vaildStaffIncentive == true)
                        {
                            try
                            {
                                // The setup supplies the percentages, minimum counts and placement
                                // flags used below. FirstOrDefault gives null when the type has no
                                // setup row.
                                EvaluationTypeSetupModel evaluationTypeSetup = db.Query<EvaluationTypeSetupModel>(@"SELECT * from appraisal.EvaluationTypeSetup where EvaluationTypeCode=@evaluationTypeCode ", new { evaluationTypeCode = item.EvaluationTypeCode }).FirstOrDefault();
                                string empEvaluationcategoryCodes = string.Join(",", categoryCodeEmpEvaluationLst);
                                // Department managers are credited first, from their own category
                                // rows, before the per-evaluator loop adds shares.
                                // Rows outside the given evaluations keep their stored incentive score.
                                List<EmployeeEvaluationCategoryModel> otherIncentiveRows = db.Query<EmployeeEvaluationCategoryModel>(@"SELECT Categories.* from appraisal.EmployeeEvaluationCategory as Categories inner join appraisal.EmployeeEvaluation as empEvaluation on empEvaluation.EmployeeEvaluationCode=Categories.EmployeeEvaluationCode where Categories.AppraisalCategoryCode=@appraisalCategoryCode and empEvaluation.EvaluationTypeCode=@evaluationTypeCode and empEvaluation.EvaluationPeriodCode=@evaluationPeriodCode and Categories.EmployeeEvaluationCode NOT IN(SELECT val FROM dbo.f_split(@employeeEvaluationCodeLst, ','))",
                                    new { appraisalCategoryCode = categoryCodeStaffIncentive, evaluationTypeCode = item.EvaluationTypeCode, evaluationPeriodCode = item.EvaluationPeriodCode, employeeEvaluationCodeLst = employeeEvaluationCodeLst }).ToList();
                                // CalcForDepartmentManger credits every department manager's
                                // evaluation in the period, not just the listed ones. That is why
                                // otherIncentiveRows was captured before this call and is written
                                // back right after it.
                                CalcForDepartmentManger(db, item, empEvaluationcategoryCodes, categoryCodeStaffIncentive, evaluationTypeSetup);
                                // Dapper runs the update once per list element, writing each
                                // captured ActualPercentage back by its row key.
                                db.Execute("update appraisal.EmployeeEvaluationCategory set ActualPercentage=@ActualPercentage where EmployeeEvaluationCategoryCode=@EmployeeEvaluationCategoryCode", otherIncentiveRows);
                                StringBuilder sqlCommand = new StringBuilder();
                                // Produces one row per evaluator and evaluable category with at
                                // least one item across the period's evaluations. An evaluator who
                                // rated ten employees in one category still yields a single row.
                                sqlCommand.AppendLine("Select Items.EvaluatedByEmpCode,Categories.AppraisalCategoryCode ");
                                sqlCommand.AppendLine("from appraisal.EmployeeEvaluation as empEvaluation ");
                                sqlCommand.AppendLine("inner join appraisal.EmployeeEvaluationCategory as Categories on empEvaluation.EmployeeEvaluationCode=Categories.EmployeeEvaluationCode");
                                sqlCommand.AppendLine("inner join appraisal.EmployeeEvaluationItem Items on Items.EmployeeEvaluationCategoryCode=Categories.EmployeeEvaluationCategoryCode");
                                sqlCommand.AppendLine("Where EvaluationTypeCode=@evaluationTypeCode and EvaluationPeriodCode =@evaluationPeriodCode");
                                sqlCommand.AppendLine("and (Categories.AppraisalCategoryCode  IN(SELECT val FROM dbo.f_split(@appraisalCategoryCodeLst, ',')))");
                                sqlCommand.AppendLine("group by Categories.AppraisalCategoryCode,Items.EvaluatedByEmpCode ");
                                List<IncentiveEmployeeEvaluation> empEvaluationItems = db.Query<IncentiveEmployeeEvaluation>(sqlCommand.ToString(), new { evaluationTypeCode = item.EvaluationTypeCode, evaluationPeriodCode = item.EvaluationPeriodCode, appraisalCategoryCodeLst = empEvaluationcategoryCodes }).ToList();

                                foreach (IncentiveEmployeeEvaluation empItem in empEvaluationItems)
                                {
                                    int appraisalCategoryCode = empItem.AppraisalCategoryCode;
                                    // A category linked to several category types is judged by the
                                    // first type returned.
                                    int categoryTypeCode = db.Query<int>("SELECT CategoryTypeCode from appraisal.AppraisalCategoryType where AppraisalCategoryCode=@AppraisalCategoryCode ", new { AppraisalCategoryCode = appraisalCategoryCode }).FirstOrDefault();
                                    // The evaluator is credited only when their own evaluation is
                                    // among the listed ones. Otherwise the result is 0 and the
                                    // pair is skipped.
                                    int empEvaluationCodeTarget = db.Query<int>(@"SELECT EmployeeEvaluationCode from appraisal.EmployeeEvaluation where EvaluationTypeCode=@evaluationTypeCode and EvaluationPeriodCode =@evaluationPeriodCode and EmployeeCode=@employeeCode and EmployeeEvaluationCode  IN(SELECT val FROM dbo.f_split(@employeeEvaluationCodeLst, ','))", new { evaluationTypeCode = item.EvaluationTypeCode, evaluationPeriodCode = item.EvaluationPeriodCode, employeeCode = empItem.EvaluatedByEmpCode,employeeEvaluationCodeLst= employeeEvaluationCodeLst }).FirstOrDefault();
                                    if (empEvaluationCodeTarget > 0)
                                    {
                                        // The evaluator's incentive row is read fresh for each
                                        // pair, so shares from several categories add up on it.
                                        EmployeeEvaluationCategoryModel model = db.Query<EmployeeEvaluationCategoryModel>(@"SELECT * from appraisal.EmployeeEvaluationCategory where AppraisalCategoryCode=@appraisalCategoryCode and EmployeeEvaluationCode=@employeeEvaluationCode",
                                        new { appraisalCategoryCode = categoryCodeStaffIncentive, employeeEvaluationCode = empEvaluationCodeTarget }).FirstOrDefault();
                                        int empEvaluatedByEmpCode = empItem.EvaluatedByEmpCode;
                                        if (model != null)
                                        {
                                            double actualPercentage = model.ActualPercentage;
                                            double targetPercentage = model.TargetPercentage;
                                            bool isVaildEval = false;
                                            // A subordinates category adds a fixed share of the
                                            // target. Example: TargetPercentage 10 and
                                            // SubordinatesPercentage 50 add 5.
                                            if (categoryTypeCode == (int)EvaluationInfoType.DirectSubordinates)
                                            {
                                                double subordinatesPercentage = evaluationTypeSetup.SubordinatesPercentage;
                                                actualPercentage += subordinatesPercentage * targetPercentage / 100;
                                                isVaildEval = true;
                                            }
                                            // The count is the number of distinct employees this
                                            // evaluator has items for in the category. It is
                                            // computed only for the two colleague types.
                                            int countEvalForSame = 0;
                                            if (categoryTypeCode == (int)EvaluationInfoType.ColleaguesOfSameDepartment || categoryTypeCode == (int)EvaluationInfoType.ColleaguesOfOtherDepartment)
                                            {
                                                List<IncentiveEmployeeEvaluation> empItemCountSame = IncentiveEmployeeEvaluations(db, item, empItem);
                                                countEvalForSame = empItemCountSame.Count;
                                            }
                                            // The evaluator's own department decides the
                                            // population that the minimum count is measured
                                            // against.
                                            string department = db.Query<string>(@"SELECT departmentCode from Employees where  EmployeeCode=@empCode",
                                            new { empCode = empEvaluatedByEmpCode }).FirstOrDefault();
                                            if (categoryTypeCode == (int)EvaluationInfoType.ColleaguesOfSameDepartment)
                                            {
                                                isVaildEval = true;


                                                // Counts every evaluation of the period in that
                                                // department, the evaluator's own included.
                                                int targetEmployee = db.Query<int>(@"  SELECT COUNT(EmployeeEvaluationCode) from Appraisal.EmployeeEvaluation where  EvaluationTypeCode=@evaluationTypeCode and EvaluationPeriodCode=@evaluationPeriodCode and  DepartmentCode=@departmentCode",
                                                                new { evaluationTypeCode = item.EvaluationTypeCode, evaluationPeriodCode = item.EvaluationPeriodCode, departmentCode = department }).FirstOrDefault();
                                                // With the Number setting, the minimum is derived
                                                // from the stored percentage: the ceiling of that
                                                // share of the department's evaluations, plus one.
                                                // Example: 20 with 12 evaluations gives ceil(2.4) +
                                                // 1 = 4. With any other setting, the stored value is
                                                // used directly as the count.
                                                double minCountSame = evaluationTypeSetup.MinStaffEvalBySameDepartmentType == (int)EvaluationTypeSetupValue.Number ? Math.Ceiling(evaluationTypeSetup.MinPercentageStaffEvalBySameDepartment * (double)targetEmployee / 100) + 1 : evaluationTypeSetup.MinPercentageStaffEvalBySameDepartment;
                                                double colleaguesOfSameDepartmentPercentage = evaluationTypeSetup.ColleaguesOfSameDepartmentPercentage;
                                                // Reaching the minimum earns the full share; below
                                                // it, placement grading gives a proportional share,
                                                // and otherwise nothing is added. Example with
                                                // target 10, share 30 and minimum 4: 4 ratings add
                                                // 3, while 2 ratings give 30 × 2 / 4 = 15 and so add
                                                // 1.5. A minimum of 0 is always reached, so the
                                                // division below never divides by zero.
                                                if (countEvalForSame >= minCountSame)
                                                {
                                                    
                                                    actualPercentage += colleaguesOfSameDepartmentPercentage * targetPercentage / 100;
                                                }
                                                else
                                                {
                                                    bool isPlacement = evaluationTypeSetup.PlacementGradesMinStaffEvalInSameDepartment;
                                                    if (isPlacement)
                                                    {
                                                        double percentage = (countEvalForSame * colleaguesOfSameDepartmentPercentage) / minCountSame;
                                                        actualPercentage += percentage * targetPercentage / 100;
                                                    }

                                                }

                                            }
                                            if (categoryTypeCode == (int)EvaluationInfoType.ColleaguesOfOtherDepartment)
                                            {
                                                isVaildEval = true;


                                                // Related departments are taken in both directions.
                                                // The target count covers evaluations whose
                                                // department is in that set, which excludes the
                                                // evaluator's own department unless it is related to
                                                // itself.
                                                List<string> relatedDepartmentCodes = db.Query<string>(@"  SELECT RelatedDepartmentCode from  Appraisal.DepartmentRelationship where DepartmentCode = @departmentCode union SELECT DepartmentCode from  Appraisal.DepartmentRelationship where RelatedDepartmentCode = @departmentCode", new { departmentCode = department }).ToList();
                                                string relatedDepartmentCode = String.Join(",", relatedDepartmentCodes);
                                                int targetEmployee = db.Query<int>(@"  SELECT COUNT(EmployeeEvaluationCode) from Appraisal.EmployeeEvaluation where  EvaluationTypeCode=@evaluationTypeCode and EvaluationPeriodCode=@evaluationPeriodCode and DepartmentCode  IN(SELECT val FROM dbo.f_split(@departmentCodes, ',')) ",
                                                                new { evaluationTypeCode = item.EvaluationTypeCode, evaluationPeriodCode = item.EvaluationPeriodCode, departmentCodes = relatedDepartmentCode }).FirstOrDefault();
                                                // Same rule as the same-department minimum, using
                                                // the other-department settings.
                                                double minCountDif = (evaluationTypeSetup.MinStaffEvalByOtherDepartmentType == (int)EvaluationTypeSetupValue.Number ? Math.Ceiling(evaluationTypeSetup.MinPercentageStaffEvalByOtherDepartment * (double)targetEmployee / 100) + 1 : evaluationTypeSetup.MinPercentageStaffEvalByOtherDepartment);
                                                double colleaguesOfOtherDepartmentPercentage = evaluationTypeSetup.ColleaguesOfOtherDepartmentPercentage;
                                                if (countEvalForSame >= minCountDif)
                                                {
                                                   
                                                    actualPercentage += colleaguesOfOtherDepartmentPercentage * targetPercentage / 100;
                                                }
                                                else
                                                {
                                                    bool isPlacement = evaluationTypeSetup.PlacementGradesMinStaffEvalByOtherDepartment;
                                                    if (isPlacement)
                                                    {
                                                        double percentage = (countEvalForSame * colleaguesOfOtherDepartmentPercentage) / minCountDif;
                                                        actualPercentage += percentage * targetPercentage / 100;
                                                    }

                                                }
                                            }

                                            // Only the three handled category types write. With
                                            // placement off and the count below the minimum, the
                                            // row is rewritten with its unchanged value.
                                            if (isVaildEval)
                                            {
                                                db.Execute("update appraisal.EmployeeEvaluationCategory set ActualPercentage=@actualPercentage where EmployeeEvaluationCategoryCode=@employeeEvaluationCategoryCode", new { actualPercentage = actualPercentage, employeeEvaluationCategoryCode = model.EmployeeEvaluationCategoryCode });
                                            }
                                        }
                                        // The evaluation total is summed again on a separate
                                        // connection, even when the evaluator has no incentive
                                        // row.
                                        UpdatePercentageEvaluationEmployee(empEvaluationCodeTarget);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // A failure inside one period's calculation is logged, and the
                                // loop moves to the next period. Rows already written stay in
                                // place.
                                Console.WriteLine(ex);
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Credits every department manager's evaluation in the period. Rows are limited to
        /// category types 2 and 3, and among them DirectSubordinates adds the subordinates share
        /// and ColleaguesOfSameDepartment adds the full same-department share, with no minimum
        /// count. The rows come from the manager's own evaluation categories, not from items the
        /// manager wrote, so a manager is credited whether or not they rated anyone.
        /// </summary>
        private static void CalcForDepartmentManger(IDbConnection db, EvaluationPeriodModel item, string empEvaluationcategoryCodes, int staffIncentiveCategoryCode, EvaluationTypeSetupModel evaluationTypeSetup)
        {
            StringBuilder sqlCommand = new StringBuilder();
            // Selecting the evaluation code lets each credit land on that evaluation's incentive
            // row.
            sqlCommand.AppendLine("Select empEvaluation.EmployeeCode,Categories.AppraisalCategoryCode,CategoryType.CategoryTypeCode,empEvaluation.EmployeeEvaluationCode ");
            sqlCommand.AppendLine("from appraisal.EmployeeEvaluation as empEvaluation ");
            sqlCommand.AppendLine("inner join appraisal.EmployeeEvaluationCategory as Categories on empEvaluation.EmployeeEvaluationCode=Categories.EmployeeEvaluationCode");
            sqlCommand.AppendLine("inner join appraisal.AppraisalCategory Category on Category.AppraisalCategoryCode=Categories.AppraisalCategoryCode");
            sqlCommand.AppendLine("inner join appraisal.AppraisalCategoryType CategoryType on Category.AppraisalCategoryCode=CategoryType.AppraisalCategoryCode");
            // Joining Departments on ManagerCode keeps only evaluations owned by department
            // managers. The GROUP BY collapses the extra rows a manager of several departments
            // would produce, leaving one row per evaluation, category and type.
            sqlCommand.AppendLine("inner join Departments dep on dep.ManagerCode=empEvaluation.EmployeeCode");
            sqlCommand.AppendLine("Where EvaluationTypeCode=@evaluationTypeCode and EvaluationPeriodCode =@evaluationPeriodCode");
            sqlCommand.AppendLine("and (Categories.AppraisalCategoryCode  IN(SELECT val FROM dbo.f_split(@appraisalCategoryCodeLst, ',')))");
            sqlCommand.AppendLine("and CategoryType.CategoryTypeCode in (2,3)");
            sqlCommand.AppendLine("group by Categories.AppraisalCategoryCode,empEvaluation.EmployeeCode,CategoryType.CategoryTypeCode,empEvaluation.EmployeeEvaluationCode ");
            List<IncentiveEmployeeEvaluation> empEvaluationCodeDePtManagerLst = db.Query<IncentiveEmployeeEvaluation>(sqlCommand.ToString(), new { evaluationTypeCode = item.EvaluationTypeCode, evaluationPeriodCode = item.EvaluationPeriodCode, appraisalCategoryCodeLst = empEvaluationcategoryCodes }).ToList();
            foreach (IncentiveEmployeeEvaluation empCodeDePtManager in empEvaluationCodeDePtManagerLst)
            {

                // Read again for each row, so credits for several categories of one manager add
                // up.
                EmployeeEvaluationCategoryModel model = db.Query<EmployeeEvaluationCategoryModel>(@"SELECT * from appraisal.EmployeeEvaluationCategory where AppraisalCategoryCode=@appraisalCategoryCode and EmployeeEvaluationCode=@employeeEvaluationCode",
                                        new { appraisalCategoryCode = staffIncentiveCategoryCode, employeeEvaluationCode = empCodeDePtManager.EmployeeEvaluationCode }).FirstOrDefault();
                if (model != null)
                {
                    double actualPercentage = model.ActualPercentage;
                    double targetPercentage = model.TargetPercentage;
                    if (empCodeDePtManager.CategoryTypeCode == (int)EvaluationInfoType.DirectSubordinates)
                    {
                        double subordinatesPercentage = evaluationTypeSetup.SubordinatesPercentage;
                        actualPercentage += subordinatesPercentage * targetPercentage / 100;
                    }
                    if (empCodeDePtManager.CategoryTypeCode == (int)EvaluationInfoType.ColleaguesOfSameDepartment)
                    {
                        double colleaguesOfSameDepartmentPercentage = evaluationTypeSetup.ColleaguesOfSameDepartmentPercentage;
                        actualPercentage += colleaguesOfSameDepartmentPercentage * targetPercentage / 100;
                    }
                    // This write adds to the stored value; both callers reset the rows they
                    // rescore to 0 beforehand, and the per-list caller puts back the others.
                    db.Execute("update appraisal.EmployeeEvaluationCategory set ActualPercentage=@actualPercentage where EmployeeEvaluationCategoryCode=@employeeEvaluationCategoryCode", new { actualPercentage = actualPercentage, employeeEvaluationCategoryCode = model.EmployeeEvaluationCategoryCode });
                }
            }
        }

        /// <summary>
        /// Returns one row per distinct employee whose evaluation in this period has items written
        /// by the given evaluator in the given category. Callers use only the count.
        /// </summary>
        private static List<IncentiveEmployeeEvaluation> IncentiveEmployeeEvaluations(IDbConnection db, EvaluationPeriodModel item,IncentiveEmployeeEvaluation incentiveEmployeeEvaluation)
        {
            StringBuilder sqlCommand = new StringBuilder();
            sqlCommand.AppendLine("Select empEvaluation.EmployeeCode");
            sqlCommand.AppendLine("from appraisal.EmployeeEvaluation as empEvaluation ");
            sqlCommand.AppendLine("inner join appraisal.EmployeeEvaluationCategory as Categories on empEvaluation.EmployeeEvaluationCode=Categories.EmployeeEvaluationCode");
            sqlCommand.AppendLine("inner join appraisal.EmployeeEvaluationItem Items on Items.EmployeeEvaluationCategoryCode=Categories.EmployeeEvaluationCategoryCode");
            sqlCommand.AppendLine("Where EvaluationTypeCode=@evaluationTypeCode and EvaluationPeriodCode =@evaluationPeriodCode");
            sqlCommand.AppendLine("and EvaluatedByEmpCode=@evaluatedByEmpCode and AppraisalCategoryCode=@appraisalCategoryCode ");
            sqlCommand.AppendLine("group by empEvaluation.EmployeeCode");
            List<IncentiveEmployeeEvaluation> empItems = db.Query<IncentiveEmployeeEvaluation>(sqlCommand.ToString(), new
            {
                evaluationTypeCode = item.EvaluationTypeCode,
                evaluationPeriodCode = item.EvaluationPeriodCode,
                evaluatedByEmpCode= incentiveEmployeeEvaluation.EvaluatedByEmpCode,
                appraisalCategoryCode= incentiveEmployeeEvaluation.AppraisalCategoryCode
            }).ToList();
            return empItems;
        }

        /// <summary>
        /// Returns true when at least one department lists the employee as its manager. A query
        /// failure yields false.
        /// </summary>
        private bool CheckIsDepartmentManger(int empCode)
        {
            try
            {
                using (IDbConnection db = new SqlConnection(ConnectionString))
                {
                    List<int> employeeCode = db.Query<int>(@"select EmployeeCode from Employees inner join Departments on Departments.ManagerCode=Employees.EmployeeCode and Employees.EmployeeCode=@EmployeeCode ", new { EmployeeCode = empCode }).ToList();
                    if (employeeCode.Count>0)
                    {
                        return true;
                    }
                }

            }
            catch (Exception)
            {
                return false;
            }
            return false;
        }
        /// <summary>
        /// Recomputes staff-incentive scores for whole periods, each inside its own transaction
        /// scope. The period's incentive rows are zeroed, department managers are credited, and
        /// every evaluator's shares are added to their own incentive row using the same rules as
        /// CalcStaffIncentiveByEvaluationPeriodCode. Any exception ends the job: the period in
        /// progress rolls back and earlier periods stay committed.
        /// </summary>
        public void CalcStaffIncentiveEvaluation(DateTime currentDate)
        {
            try
            {
                using (IDbConnection db = new SqlConnection(ConnectionString))
                {
                    // AND binds tighter than OR. The query selects ended periods at Status 1
                    // together with every Status 3 period, whatever its end date; Status 3 is the
                    // value ProcessAttendanceEvaluation sets.
                    List<EvaluationPeriodModel> evaluationPeriod = db.Query<EvaluationPeriodModel>(@"SELECT * from appraisal.EvaluationPeriod where  PeriodToDate < @currentDate and Status=1 or Status=3 ", new { currentDate = currentDate.Date }).ToList();
                    foreach (EvaluationPeriodModel item in evaluationPeriod)
                    {

                        // Periods without a calculated incentive category, or without evaluable
                        // categories, are left unchanged.
                        bool vaildEvalInfo = EvaluationHaveStaffIncentive(db, item, out bool vaildStaffIncentive, out int categoryCodeStaffIncentive, out List<int> categoryCodeEmpEvaluationLst);
                        if (vaildEvalInfo && vaildStaffIncentive == true)
                        {
                            using (TransactionScope ts = new TransactionScope(TransactionScopeOption.Required))
                            {
                                // The period's staff-incentive scores are reset to 0 first, because
                                // the shares below are added to ActualPercentage on every run.
                                db.Execute(@"update appraisal.EmployeeEvaluationCategory set ActualPercentage=0 where AppraisalCategoryCode=@appraisalCategoryCode and EmployeeEvaluationCode IN (SELECT EmployeeEvaluationCode from appraisal.EmployeeEvaluation where EvaluationTypeCode=@evaluationTypeCode and EvaluationPeriodCode=@evaluationPeriodCode)",
                                    new { appraisalCategoryCode = categoryCodeStaffIncentive, evaluationTypeCode = item.EvaluationTypeCode, evaluationPeriodCode = item.EvaluationPeriodCode });
                                string empEvaluationcategoryCodes = string.Join(",", categoryCodeEmpEvaluationLst);
                                // Loaded once per period and used for every evaluator.
                                EvaluationTypeSetupModel evaluationTypeSetup = db.Query<EvaluationTypeSetupModel>(@"SELECT * from appraisal.EvaluationTypeSetup where EvaluationTypeCode=@evaluationTypeCode ", new { evaluationTypeCode = item.EvaluationTypeCode }).FirstOrDefault();
                                CalcForDepartmentManger(db, item, empEvaluationcategoryCodes, categoryCodeStaffIncentive, evaluationTypeSetup);
                                StringBuilder sqlCommand = new StringBuilder();
                                sqlCommand.AppendLine("Select Items.EvaluatedByEmpCode,Categories.AppraisalCategoryCode ");
                                sqlCommand.AppendLine("from appraisal.EmployeeEvaluation as empEvaluation ");
                                sqlCommand.AppendLine("inner join appraisal.EmployeeEvaluationCategory as Categories on empEvaluation.EmployeeEvaluationCode=Categories.EmployeeEvaluationCode");
                                sqlCommand.AppendLine("inner join appraisal.EmployeeEvaluationItem Items on Items.EmployeeEvaluationCategoryCode=Categories.EmployeeEvaluationCategoryCode");
                                sqlCommand.AppendLine("Where EvaluationTypeCode=@evaluationTypeCode and EvaluationPeriodCode =@evaluationPeriodCode");
                                sqlCommand.AppendLine("and (Categories.AppraisalCategoryCode  IN(SELECT val FROM dbo.f_split(@appraisalCategoryCodeLst, ',')))");
                                sqlCommand.AppendLine("group by Categories.AppraisalCategoryCode,Items.EvaluatedByEmpCode ");

                                List<IncentiveEmployeeEvaluation> empEvaluationItems = db.Query<IncentiveEmployeeEvaluation>(sqlCommand.ToString(), new { evaluationTypeCode = item.EvaluationTypeCode, evaluationPeriodCode = item.EvaluationPeriodCode, appraisalCategoryCodeLst = empEvaluationcategoryCodes }).ToList();
                                foreach (IncentiveEmployeeEvaluation empItem in empEvaluationItems)
                                {
                                    int appraisalCategoryCode = empItem.AppraisalCategoryCode;
                                    int categoryTypeCode = db.Query<int>("SELECT CategoryTypeCode from appraisal.AppraisalCategoryType where AppraisalCategoryCode=@AppraisalCategoryCode ", new { AppraisalCategoryCode = appraisalCategoryCode }).FirstOrDefault();
                                    // Unlike the per-list version, any evaluation the evaluator
                                    // owns in the period is credited.
                                    int empEvaluationCodeTarget = db.Query<int>(@"SELECT EmployeeEvaluationCode from appraisal.EmployeeEvaluation where EvaluationTypeCode=@evaluationTypeCode and EvaluationPeriodCode =@evaluationPeriodCode and EmployeeCode=@employeeCode",
                                            new { evaluationTypeCode = item.EvaluationTypeCode, evaluationPeriodCode = item.EvaluationPeriodCode, employeeCode = empItem.EvaluatedByEmpCode }).FirstOrDefault();
                                    if (empEvaluationCodeTarget > 0)
                                    {
                                        EmployeeEvaluationCategoryModel model = db.Query<EmployeeEvaluationCategoryModel>(@"SELECT * from appraisal.EmployeeEvaluationCategory where AppraisalCategoryCode=@appraisalCategoryCode and EmployeeEvaluationCode=@employeeEvaluationCode",
                                        new { appraisalCategoryCode = categoryCodeStaffIncentive, employeeEvaluationCode = empEvaluationCodeTarget }).FirstOrDefault();
                                        if (model != null)
                                        {
                                            int empEvaluatedByEmpCode = empItem.EvaluatedByEmpCode;
                                            double actualPercentage = model.ActualPercentage;
                                            double targetPercentage = model.TargetPercentage;
                                            bool isVaildEval = false;
                                            if (categoryTypeCode == (int)EvaluationInfoType.DirectSubordinates)
                                            {
                                                double subordinatesPercentage = evaluationTypeSetup.SubordinatesPercentage;
                                                actualPercentage += subordinatesPercentage * targetPercentage / 100;
                                                isVaildEval = true;

                                            }
                                            int countEvalForSame = 0;

                                            // The same distinct-employee count
                                            // IncentiveEmployeeEvaluations computes, written
                                            // inline here.
                                            if (categoryTypeCode == (int)EvaluationInfoType.ColleaguesOfSameDepartment || categoryTypeCode == (int)EvaluationInfoType.ColleaguesOfOtherDepartment)
                                            {
                                                #region Load Count Evaluation For Same Category
                                                StringBuilder sqlCommanda = new StringBuilder();
                                                sqlCommanda.AppendLine("Select empEvaluation.EmployeeCode");
                                                sqlCommanda.AppendLine("from appraisal.EmployeeEvaluation as empEvaluation ");
                                                sqlCommanda.AppendLine("inner join appraisal.EmployeeEvaluationCategory as Categories on empEvaluation.EmployeeEvaluationCode=Categories.EmployeeEvaluationCode");
                                                sqlCommanda.AppendLine("inner join appraisal.EmployeeEvaluationItem Items on Items.EmployeeEvaluationCategoryCode=Categories.EmployeeEvaluationCategoryCode");
                                                sqlCommanda.AppendLine("Where EvaluationTypeCode=@evaluationTypeCode and EvaluationPeriodCode =@evaluationPeriodCode");
                                                sqlCommanda.AppendLine("and EvaluatedByEmpCode=@evaluatedByEmpCode and AppraisalCategoryCode=@appraisalCategoryCode ");
                                                sqlCommanda.AppendLine("group by empEvaluation.EmployeeCode");

                                                List<IncentiveEmployeeEvaluation> empEvaluationItemsCountSame = db.Query<IncentiveEmployeeEvaluation>(sqlCommanda.ToString(),
                                                    new
                                                    {
                                                        evaluationTypeCode = item.EvaluationTypeCode,
                                                        evaluationPeriodCode = item.EvaluationPeriodCode,
                                                        evaluatedByEmpCode = empItem.EvaluatedByEmpCode,
                                                        appraisalCategoryCode = empItem.AppraisalCategoryCode
                                                    }
                                                    ).ToList();
                                                countEvalForSame = empEvaluationItemsCountSame.Count;
                                                #endregion
                                            }
                                            string department = db.Query<string>(@"SELECT departmentCode from Employees where  EmployeeCode=@empCode",
                                            new { empCode = empEvaluatedByEmpCode }).FirstOrDefault();
                                            if (categoryTypeCode == (int)EvaluationInfoType.ColleaguesOfSameDepartment)
                                            {
                                                isVaildEval = true;


                                                int targetEmployee = db.Query<int>(@"  SELECT COUNT(EmployeeEvaluationCode) from Appraisal.EmployeeEvaluation where  EvaluationTypeCode=@evaluationTypeCode and EvaluationPeriodCode=@evaluationPeriodCode and  DepartmentCode=@departmentCode",
                                                                new { evaluationTypeCode = item.EvaluationTypeCode, evaluationPeriodCode = item.EvaluationPeriodCode, departmentCode = department }).FirstOrDefault();
                                                // Example with the Number setting, 10 stored and 25
                                                // evaluations in the department: ceil(2.5) + 1 = 4
                                                // ratings are needed for the full share.
                                                double minCountSame = evaluationTypeSetup.MinStaffEvalBySameDepartmentType == (int)EvaluationTypeSetupValue.Number ? Math.Ceiling(evaluationTypeSetup.MinPercentageStaffEvalBySameDepartment * (double)targetEmployee / 100) + 1 : evaluationTypeSetup.MinPercentageStaffEvalBySameDepartment;
                                                double colleaguesOfSameDepartmentPercentage = evaluationTypeSetup.ColleaguesOfSameDepartmentPercentage;
                                                if (countEvalForSame >= minCountSame)
                                                {
                                                    
                                                    actualPercentage += (colleaguesOfSameDepartmentPercentage * targetPercentage / 100);
                                                }
                                                else
                                                {
                                                    bool isPlacement = evaluationTypeSetup.PlacementGradesMinStaffEvalInSameDepartment;
                                                    if (isPlacement)
                                                    {
                                                        // Example: share 30, minimum 4 and 3 ratings give
                                                        // 22.5, which with TargetPercentage 8 adds 1.8.
                                                        double percentage = (countEvalForSame * colleaguesOfSameDepartmentPercentage) / minCountSame;
                                                        actualPercentage += percentage * targetPercentage / 100;
                                                    }

                                                }

                                            }
                                            if (categoryTypeCode == (int)EvaluationInfoType.ColleaguesOfOtherDepartment)
                                            {
                                                isVaildEval = true;
                                                List<string> relatedDepartmentCodes = db.Query<string>(@"  SELECT RelatedDepartmentCode from  Appraisal.DepartmentRelationship where DepartmentCode = @departmentCode union SELECT DepartmentCode from  Appraisal.DepartmentRelationship where RelatedDepartmentCode = @departmentCode", new { departmentCode = department }).ToList();
                                                string relatedDepartmentCode = String.Join(",", relatedDepartmentCodes);
                                                #region Get Count Target Employee 
                                                int targetEmployee = db.Query<int>(@"  SELECT COUNT(EmployeeEvaluationCode) from Appraisal.EmployeeEvaluation where  EvaluationTypeCode=@evaluationTypeCode and EvaluationPeriodCode=@evaluationPeriodCode and DepartmentCode  IN(SELECT val FROM dbo.f_split(@departmentCodes, ',')) ",
                                                                new { evaluationTypeCode = item.EvaluationTypeCode, evaluationPeriodCode = item.EvaluationPeriodCode, departmentCodes = relatedDepartmentCode }).FirstOrDefault();
                                                #endregion
                                                // Same rule as the same-department minimum, using
                                                // the other-department settings.
                                                double minCountDif = (evaluationTypeSetup.MinStaffEvalByOtherDepartmentType == (int)EvaluationTypeSetupValue.Number ? Math.Ceiling(evaluationTypeSetup.MinPercentageStaffEvalByOtherDepartment * (double)targetEmployee / 100) + 1 : evaluationTypeSetup.MinPercentageStaffEvalByOtherDepartment);
                                                double colleaguesOfOtherDepartmentPercentage = evaluationTypeSetup.ColleaguesOfOtherDepartmentPercentage;
                                                if (countEvalForSame >= minCountDif)
                                                {
                                                    actualPercentage += (colleaguesOfOtherDepartmentPercentage * targetPercentage / 100);
                                                }
                                                else
                                                {
                                                    bool isPlacement = evaluationTypeSetup.PlacementGradesMinStaffEvalByOtherDepartment;
                                                    if (isPlacement)
                                                    {
                                                        double percentage = (countEvalForSame * colleaguesOfOtherDepartmentPercentage) / minCountDif;
                                                        actualPercentage += percentage * targetPercentage / 100;
                                                    }

                                                }
                                            }

                                            if (isVaildEval)
                                            {
                                                db.Execute("update appraisal.EmployeeEvaluationCategory set ActualPercentage=@actualPercentage where EmployeeEvaluationCategoryCode=@employeeEvaluationCategoryCode", new { actualPercentage = actualPercentage, employeeEvaluationCategoryCode = model.EmployeeEvaluationCategoryCode });
                                            }
                                        }
                                        // Runs on its own connection. Being opened inside the
                                        // ambient scope, it enlists in the same transaction as the
                                        // other connections opened here.
                                        UpdatePercentageEvaluationEmployee(empEvaluationCodeTarget);
                                    }
                                }
                                // Completing per period commits its reset and credits together. An
                                // exception before this point leaves the scope incomplete, so its
                                // writes roll back.
                                ts.Complete();
                            }
                        }
                    }


                }

            }
            catch (Exception ex)
            {
                // The catch sits outside the loop, so one failing period stops the ones after it.
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Sets the evaluation's Percentage to the sum of ActualPercentage over all its category
        /// rows. Example: rows at 7.5, 12 and 3 give 22.5. Errors are swallowed and leave the
        /// previous total in place.
        /// </summary>
        private void UpdatePercentageEvaluationEmployee(int employeeEvaluationCode)
        {
            try
            {
                using (IDbConnection db = new SqlConnection(ConnectionString))
                {
                    List<EmployeeEvaluationCategoryModel> items = db.Query<EmployeeEvaluationCategoryModel>("SELECT * from appraisal.EmployeeEvaluationCategory where  EmployeeEvaluationCode=@employeeEvaluationCode", new { employeeEvaluationCode = employeeEvaluationCode }).ToList();
                    double actualPercentage = 0, targetPercentage = 0;
                    foreach (EmployeeEvaluationCategoryModel item in items)
                    {
                        actualPercentage += item.ActualPercentage;
                        targetPercentage += item.TargetPercentage;
                    }
                    db.Execute("update appraisal.EmployeeEvaluation set Percentage=@actualPercentage where EmployeeEvaluationCode=@employeeEvaluationCode", new { employeeEvaluationCode = employeeEvaluationCode, actualPercentage = actualPercentage });

                }
            }
            catch (Exception)
            {


            }

        }

        /// <summary>
        /// Scans the type's categories once. A calculated category using the StaffIncentive method
        /// sets the result and its code, and the last such category wins. A non-calculated category
        /// whose first category type is not DirectManager joins the evaluable list and sets
        /// vaildEvaluateStaffIncentive. Categories missing from AppraisalCategory are ignored.
        /// Returns whether an incentive category was found; callers also require the evaluable
        /// flag.
        /// </summary>
        private bool EvaluationHaveStaffIncentive(IDbConnection db, EvaluationPeriodModel item, out bool vaildEvaluateStaffIncentive, out int staffIncentiveCategoryCode, out List<int> categoryCodeEmpEvaluationLst)
        {
            List<EvaluationTypeCategoryModel> evalTypeCategoryLst = db.Query<EvaluationTypeCategoryModel>(@"SELECT * from appraisal.EvaluationTypeCategory where EvaluationTypeCode=@EvaluationTypeCode ", new { EvaluationTypeCode = item.EvaluationTypeCode }).ToList();
            bool isHaveStaffIncentive = false;
            vaildEvaluateStaffIncentive = false;
            staffIncentiveCategoryCode = 0;
            categoryCodeEmpEvaluationLst = new List<int>();
            foreach (EvaluationTypeCategoryModel cat in evalTypeCategoryLst)
            {
                AppraisalCategoryModel appraisalCategory = db.Query<AppraisalCategoryModel>("SELECT * from appraisal.AppraisalCategory where AppraisalCategoryCode=@AppraisalCategoryCode ", new { AppraisalCategoryCode = cat.AppraisalCategoryCode }).FirstOrDefault();
                if (appraisalCategory != null && appraisalCategory.IsCalculated == true && appraisalCategory.CalculationMethodCode== (short)ProcessCategoryCalMethod.StaffIncentive)
                {
                    isHaveStaffIncentive = true;
                    staffIncentiveCategoryCode = appraisalCategory.AppraisalCategoryCode.GetValueOrDefault();
                }
                if (appraisalCategory != null && appraisalCategory.IsCalculated == false)
                {
                    int categoryCode = db.Query<int>("SELECT CategoryTypeCode from appraisal.AppraisalCategoryType where AppraisalCategoryCode=@AppraisalCategoryCode ", new { AppraisalCategoryCode = cat.AppraisalCategoryCode }).FirstOrDefault();
                    if (categoryCode!= (int)EvaluationInfoType.DirectManager)
                    {
                        vaildEvaluateStaffIncentive = true;
                        categoryCodeEmpEvaluationLst.Add(appraisalCategory.AppraisalCategoryCode.GetValueOrDefault());
                    }
                }
            }
            return isHaveStaffIncentive;
        }

        /// <summary>
        /// Scores the attendance category for the listed evaluations of one type and period, in one
        /// transaction scope per period. Each evaluation's remaining points become a share of the
        /// category target, written as ActualPercentage, and then its total is summed again. Unlike
        /// ProcessAttendanceEvaluation, this leaves the period's Status unchanged.
        /// </summary>
        public void ProcessAttendanceByEvaluationPeriodCode(List<int> lstEmployeeEvaluation, int evaluationTypeCode, int evaluationPeriodCode)
        {
            try
            {
                using (IDbConnection db = new SqlConnection(ConnectionString))
                {
                    List<EvaluationPeriodModel> evaluationPeriod = db.Query<EvaluationPeriodModel>(@"SELECT * from appraisal.EvaluationPeriod where  EvaluationPeriodCode=@evaluationPeriodCode and EvaluationTypeCode=@evaluationTypeCode ", new { evaluationPeriodCode = evaluationPeriodCode, evaluationTypeCode = evaluationTypeCode }).ToList();
                    foreach (EvaluationPeriodModel item in evaluationPeriod)
                    {

                        // The attendance category is the first of the type with IsCalculated 1 and
                        // CalculationMethodCode 1. A period without one is skipped.
                        bool vaildEvalInfo = EvaluationHaveAttendance(db, item, out int attendanceCategoryCode, out int attendancePointSetupCode);
                        if (vaildEvalInfo)
                        {
                            string employeeEvaluationCodeLst = string.Join(",", lstEmployeeEvaluation);
                            using (TransactionScope ts = new TransactionScope(TransactionScopeOption.Required))
                            {
                                StringBuilder sqlCommand = new StringBuilder();
                                // Only listed evaluations that own a row for the attendance
                                // category are scored.
                                sqlCommand.AppendLine(" Select empEvaluation.EmployeeEvaluationCode,empEvaluation.EmployeeCode,Categories.EmployeeEvaluationCategoryCode");
                                sqlCommand.AppendLine("from appraisal.EmployeeEvaluation as empEvaluation ");
                                sqlCommand.AppendLine("inner join appraisal.EmployeeEvaluationCategory as Categories on empEvaluation.EmployeeEvaluationCode=Categories.EmployeeEvaluationCode");
                                sqlCommand.AppendLine("Where EvaluationTypeCode=@evaluationTypeCode and EvaluationPeriodCode =@evaluationPeriodCode");
                                sqlCommand.AppendLine("and Categories.AppraisalCategoryCode  =@appraisalCategoryCode");
                                sqlCommand.AppendLine("and (empEvaluation.EmployeeEvaluationCode  IN(SELECT val FROM dbo.f_split(@employeeEvaluationCodeLst, ',')))");
                                sqlCommand.AppendLine("group by empEvaluation.EmployeeEvaluationCode,empEvaluation.EmployeeCode,Categories.EmployeeEvaluationCategoryCode ");
                                List<AttendanceEmployeeEvaluation> empEvaluationItems = db.Query<AttendanceEmployeeEvaluation>(sqlCommand.ToString(), new { evaluationTypeCode = item.EvaluationTypeCode, evaluationPeriodCode = item.EvaluationPeriodCode, appraisalCategoryCode = attendanceCategoryCode, employeeEvaluationCodeLst = employeeEvaluationCodeLst }).ToList();
                                // Distinct years of the period's months. The lookups read at most
                                // the first two years, and the path without a point setup needs at
                                // least one.
                                List<int> yearLst = db.Query<int>(@"SELECT Year from appraisal.EvaluationPeriodMonth where  EvaluationPeriodCode = @evaluationPeriodCode Group by Year ", new { evaluationPeriodCode = item.EvaluationPeriodCode }).ToList();
                                // The points total that remaining points are measured against. 0
                                // comes back when the category row is missing.
                                double appraisalGrade = db.Query<double>(@"SELECT AppraisalGrade from appraisal.AppraisalCategory where AppraisalCategoryCode=@appraisalCategoryCode ", new { appraisalCategoryCode = attendanceCategoryCode }).FirstOrDefault();
                                foreach (AttendanceEmployeeEvaluation empItem in empEvaluationItems)
                                {
                                    double pointAttendance = 0;
                                    double remainingPoints;
                                    // With a point setup, GetPointEvaluationSetup returns the
                                    // remaining points directly. Without one, the recorded points
                                    // are read from TimeAttendanceEvaluationYealy and subtracted
                                    // from the grade.
                                    if (attendancePointSetupCode > 0)
                                    {
                                        pointAttendance = GetPointEvaluationSetup(attendancePointSetupCode, empItem.EmployeeCode, yearLst, appraisalGrade, item.EvaluationTypeCode.GetValueOrDefault(), item.EvaluationPeriodCode.GetValueOrDefault());
                                        remainingPoints = pointAttendance;

                                    }
                                    else
                                    {
                                        // The configuration row is read again for every employee.
                                        ConfigParameterRepository ConfigRep = new ConfigParameterRepository(ConnectionString);
                                        // When AppCalculationAttendancePoints is true, the points
                                        // of the first matching row are taken; when false, all
                                        // matching rows are summed. Text that Convert.ToBoolean
                                        // can't read as a boolean throws.
                                        bool isCalc = Convert.ToBoolean(ConfigRep.GetById(ConfigKeys.AppCalculationAttendancePoints).ConfigValue);
                                        // yearLst[0] throws when the period has no months, and
                                        // that ends the whole job through the catch.
                                        List<int> periodLst = db.Query<int>(@"SELECT Month from appraisal.EvaluationPeriodMonth where  EvaluationPeriodCode = @evaluationPeriodCode and Year=@periodYear", new { evaluationPeriodCode = item.EvaluationPeriodCode, periodYear = yearLst[0] }).ToList();
                                        if (periodLst.Count > 0)
                                        {
                                            string periodCodes = string.Join(",", periodLst);
                                            if (isCalc)
                                            {
                                                pointAttendance += db.Query<double>(@"SELECT COALESCE (points,0.0) as point from TimeAttendanceEvaluationYealy where EmployeeCode=@employeeCode and Period  IN(SELECT val FROM dbo.f_split(@periodLst, ','))  and PYear=@periodYear and Exemption=0 ", new { employeeCode = empItem.EmployeeCode, periodYear = yearLst[0], periodLst = periodCodes }).FirstOrDefault();

                                            }
                                            else
                                            {
                                                pointAttendance += db.Query<double>(@"SELECT COALESCE (sum(points),0.0) as point from TimeAttendanceEvaluationYealy where EmployeeCode=@employeeCode and Period  IN(SELECT val FROM dbo.f_split(@periodLst, ','))  and PYear=@periodYear and Exemption=0 ", new { employeeCode = empItem.EmployeeCode, periodYear = yearLst[0], periodLst = periodCodes }).FirstOrDefault();

                                            }
                                        }
                                        // A second year adds its months' points. Any third year in
                                        // yearLst is not read.
                                        if (yearLst.Count > 1)
                                        {
                                            List<int> periodLst2 = db.Query<int>(@"SELECT Month from appraisal.EvaluationPeriodMonth where  EvaluationPeriodCode = @evaluationPeriodCode and Year=@periodYear", new { evaluationPeriodCode = item.EvaluationPeriodCode, periodYear = yearLst[1] }).ToList();
                                            if (periodLst2.Count > 0)
                                            {
                                                string periodCodes2 = string.Join(",", periodLst2);
                                                if (isCalc)
                                                {
                                                    pointAttendance += db.Query<double>(@"SELECT COALESCE (points,0.0) as point from TimeAttendanceEvaluationYealy where EmployeeCode=@employeeCode and Period  IN(SELECT val FROM dbo.f_split(@periodLst, ','))  and PYear=@periodYear and Exemption=0 ", new { employeeCode = empItem.EmployeeCode, periodYear = yearLst[1], periodLst = periodCodes2 }).FirstOrDefault();

                                                }
                                                else
                                                {
                                                    pointAttendance += db.Query<double>(@"SELECT COALESCE (sum(points),0.0) as point from TimeAttendanceEvaluationYealy where EmployeeCode=@employeeCode and Period  IN(SELECT val FROM dbo.f_split(@periodLst, ','))  and PYear=@periodYear and Exemption=0 ", new { employeeCode = empItem.EmployeeCode, periodYear = yearLst[1], periodLst = periodCodes2 }).FirstOrDefault();

                                                }
                                            }
                                        }
                                        // Example: a grade of 20 with 5 points recorded leaves 15.
                                        remainingPoints = appraisalGrade - pointAttendance;
                                    }
                                    EmployeeEvaluationCategoryModel empEvaluationCategory = db.Query<EmployeeEvaluationCategoryModel>(@"SELECT * from appraisal.EmployeeEvaluationCategory where EmployeeEvaluationCategoryCode=@employeeEvaluationCategoryCode", new { employeeEvaluationCategoryCode= empItem.EmployeeEvaluationCategoryCode }).FirstOrDefault();
                                    if (empEvaluationCategory != null)
                                    {
                                        double percentage = empEvaluationCategory.TargetPercentage;
                                        // Example: 15 of 20 remaining is 75%, so with
                                        // TargetPercentage 10 the row gets Math.Round(7.5, 2) =
                                        // 7.5. Points beyond the grade make the result negative,
                                        // and it is then set to 0.01 rather than 0.
                                        double actualPercentage = (remainingPoints / appraisalGrade) * 100;
                                        double actualTotalPercentage = Math.Round(actualPercentage * percentage / 100,2);
                                        if (actualTotalPercentage < 0)
                                        {
                                            actualTotalPercentage = 0.01;
                                        }

                                        db.Execute("update appraisal.EmployeeEvaluationCategory set ActualPercentage=@actualPercentage where EmployeeEvaluationCategoryCode=@employeeEvaluationCategoryCode", new { actualPercentage = actualTotalPercentage, employeeEvaluationCategoryCode = empEvaluationCategory.EmployeeEvaluationCategoryCode });
                                    }
                                    // The total is summed again after each employee, whether or
                                    // not a category row was found.
                                    UpdatePercentageEvaluationEmployee(empItem.EmployeeEvaluationCode);

                                }
                                ts.Complete();
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Scores the attendance category for every evaluation of each selected period, then sets
        /// the period to Status 3 whether or not it has an attendance category. Scoring runs inside
        /// a transaction scope; the status update comes after the scope and is not part of it. Any
        /// exception stops the remaining periods.
        /// </summary>
        public void ProcessAttendanceEvaluation(DateTime currendDate)
        {
            try
            {
                using (IDbConnection db = new SqlConnection(ConnectionString))
                {
                    // AND binds tighter than OR, so this selects ended periods at Status 1 plus
                    // every Status 2 period, whatever its end date.
                    List<EvaluationPeriodModel> evaluationPeriod = db.Query<EvaluationPeriodModel>("SELECT * from appraisal.EvaluationPeriod where  PeriodToDate < @currDate and Status=1 or Status=2 ", new { currDate = currendDate.Date }).ToList();
                    foreach (EvaluationPeriodModel item in evaluationPeriod)
                    {

                        bool vaildEvalInfo = EvaluationHaveAttendance(db, item, out int attendanceCategoryCode,out int attendancePointSetupCode);
                        if (vaildEvalInfo)
                        {
                            using (TransactionScope ts = new TransactionScope(TransactionScopeOption.Required))
                            {
                                StringBuilder sqlCommand = new StringBuilder();
                                sqlCommand.AppendLine(" Select empEvaluation.EmployeeEvaluationCode,empEvaluation.EmployeeCode,Categories.EmployeeEvaluationCategoryCode");
                                sqlCommand.AppendLine("from appraisal.EmployeeEvaluation as empEvaluation ");
                                sqlCommand.AppendLine("inner join appraisal.EmployeeEvaluationCategory as Categories on empEvaluation.EmployeeEvaluationCode=Categories.EmployeeEvaluationCode");
                                sqlCommand.AppendLine("Where EvaluationTypeCode=@evaluationTypeCode and EvaluationPeriodCode =@evaluationPeriodCode");
                                sqlCommand.AppendLine("and Categories.AppraisalCategoryCode  =@appraisalCategoryCode");
                                sqlCommand.AppendLine("group by empEvaluation.EmployeeEvaluationCode,empEvaluation.EmployeeCode,Categories.EmployeeEvaluationCategoryCode ");
                                // Every evaluation of the period that has an attendance category
                                // row is scored, with no list restriction.
                                List<AttendanceEmployeeEvaluation> empEvaluationItems = db.Query<AttendanceEmployeeEvaluation>(sqlCommand.ToString(), new { evaluationTypeCode = item.EvaluationTypeCode, evaluationPeriodCode = item.EvaluationPeriodCode, appraisalCategoryCode = attendanceCategoryCode }).ToList();
                                List<int> yearLst = db.Query<int>(@"SELECT Year from appraisal.EvaluationPeriodMonth where  EvaluationPeriodCode = @evaluationPeriodCode Group by Year ", new { evaluationPeriodCode = item.EvaluationPeriodCode }).ToList();

                                double appraisalGrade = db.Query<double>(@"SELECT AppraisalGrade from appraisal.AppraisalCategory where AppraisalCategoryCode=@appraisalCategoryCode ", new { appraisalCategoryCode = attendanceCategoryCode }).FirstOrDefault();
                                foreach (AttendanceEmployeeEvaluation empItem in empEvaluationItems)
                                {
                                    double pointAttendance = 0;
                                    double remainingPoints;
                                    if (attendancePointSetupCode > 0)
                                    {
                                        pointAttendance = GetPointEvaluationSetup(attendancePointSetupCode, empItem.EmployeeCode, yearLst, appraisalGrade, item.EvaluationTypeCode.GetValueOrDefault(), item.EvaluationPeriodCode.GetValueOrDefault());
                                        remainingPoints = pointAttendance;

                                    }
                                    else
                                    {
                                        ConfigParameterRepository ConfigRep = new ConfigParameterRepository(ConnectionString);
                                        bool isCalc = Convert.ToBoolean(ConfigRep.GetById(ConfigKeys.AppCalculationAttendancePoints).ConfigValue);
                                        List<int> periodLst = db.Query<int>(@"SELECT Month from appraisal.EvaluationPeriodMonth where  EvaluationPeriodCode = @evaluationPeriodCode and Year=@periodYear", new { evaluationPeriodCode = item.EvaluationPeriodCode, periodYear = yearLst[0] }).ToList();
                                        if (periodLst.Count > 0)
                                        {
                                            string periodCodes = string.Join(",", periodLst);
                                            if (isCalc)
                                            {
                                                pointAttendance += db.Query<double>(@"SELECT COALESCE (points,0.0) as point from TimeAttendanceEvaluationYealy where EmployeeCode=@employeeCode and Period  IN(SELECT val FROM dbo.f_split(@periodLst, ','))  and PYear=@periodYear and Exemption=0 ", new { employeeCode = empItem.EmployeeCode, periodYear = yearLst[0], periodLst = periodCodes }).FirstOrDefault();

                                            }
                                            else
                                            {
                                                pointAttendance += db.Query<double>(@"SELECT COALESCE (sum(points),0.0) as point from TimeAttendanceEvaluationYealy where EmployeeCode=@employeeCode and Period  IN(SELECT val FROM dbo.f_split(@periodLst, ','))  and PYear=@periodYear and Exemption=0 ", new { employeeCode = empItem.EmployeeCode, periodYear = yearLst[0], periodLst = periodCodes }).FirstOrDefault();

                                            }
                                        }
                                        if (yearLst.Count > 1)
                                        {
                                            List<int> periodLst2 = db.Query<int>(@"SELECT Month from appraisal.EvaluationPeriodMonth where  EvaluationPeriodCode = @evaluationPeriodCode and Year=@periodYear", new { evaluationPeriodCode = item.EvaluationPeriodCode, periodYear = yearLst[1] }).ToList();
                                            if (periodLst2.Count > 0)
                                            {
                                                string periodCodes2 = string.Join(",", periodLst2);
                                                if (isCalc)
                                                {
                                                    pointAttendance += db.Query<double>(@"SELECT COALESCE (points,0.0) as point from TimeAttendanceEvaluationYealy where EmployeeCode=@employeeCode and Period  IN(SELECT val FROM dbo.f_split(@periodLst, ','))  and PYear=@periodYear and Exemption=0 ", new { employeeCode = empItem.EmployeeCode, periodYear = yearLst[1], periodLst = periodCodes2 }).FirstOrDefault();

                                                }
                                                else
                                                {
                                                    pointAttendance += db.Query<double>(@"SELECT COALESCE (sum(points),0.0) as point from TimeAttendanceEvaluationYealy where EmployeeCode=@employeeCode and Period  IN(SELECT val FROM dbo.f_split(@periodLst, ','))  and PYear=@periodYear and Exemption=0 ", new { employeeCode = empItem.EmployeeCode, periodYear = yearLst[1], periodLst = periodCodes2 }).FirstOrDefault();

                                                }
                                            }
                                        }
                                        remainingPoints = appraisalGrade - pointAttendance;
                                    }
                                    EmployeeEvaluationCategoryModel empEvaluationCategory = db.Query<EmployeeEvaluationCategoryModel>(@"SELECT * from appraisal.EmployeeEvaluationCategory where EmployeeEvaluationCategoryCode=@employeeEvaluationCategoryCode", new { employeeEvaluationCategoryCode= empItem.EmployeeEvaluationCategoryCode }).FirstOrDefault();
                                    if (empEvaluationCategory != null)
                                    {
                                        double percentage = empEvaluationCategory.TargetPercentage;
                                        double actualPercentage = (remainingPoints / appraisalGrade) * 100;
                                        double actualTotalPercentage = Math.Round(actualPercentage * percentage / 100,2);
                                        if (actualTotalPercentage < 0)
                                        {
                                            actualTotalPercentage = 0.01;
                                        }

                                        db.Execute("update appraisal.EmployeeEvaluationCategory set ActualPercentage=@actualPercentage where EmployeeEvaluationCategoryCode=@employeeEvaluationCategoryCode", new { actualPercentage = actualTotalPercentage, employeeEvaluationCategoryCode = empEvaluationCategory.EmployeeEvaluationCategoryCode });
                                    }
                                    UpdatePercentageEvaluationEmployee(empItem.EmployeeEvaluationCode);


                                }
                                ts.Complete();
                            }
                        }
                        // Status 3 takes the period out of this query and into
                        // CalcStaffIncentiveEvaluation's, which reads Status 3 regardless of date.
                        db.Execute("update appraisal.EvaluationPeriod set Status=3 where EvaluationPeriodCode=@evaluationPeriodCode", new { evaluationPeriodCode = item.EvaluationPeriodCode });
                    }
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Takes the first category of the type that is calculated with method code 1 and reports
        /// its code and AttendancePointSetupCode. A missing setup code becomes 0, which callers
        /// treat as the path without a point setup.
        /// </summary>
        private bool EvaluationHaveAttendance(IDbConnection db, EvaluationPeriodModel item, out int attendanceCategoryCode, out int attendancePointSetupCode)
        {
            bool hasVaildAttendance = false;
            attendanceCategoryCode = 0;
            attendancePointSetupCode = 0;
            StringBuilder sqlCommand = new StringBuilder();
            sqlCommand.AppendLine(" SELECT eval.AppraisalCategoryCode,eval.AttendancePointSetupCode ");
            sqlCommand.AppendLine("from appraisal.EvaluationTypeCategory as eval ");
            sqlCommand.AppendLine(" inner join [Appraisal].[AppraisalCategory] as cat ");
            sqlCommand.AppendLine("on eval.AppraisalCategoryCode=cat.AppraisalCategoryCode");
            sqlCommand.AppendLine("  where eval.EvaluationTypeCode=@EvaluationTypeCode  and cat.IsCalculated=1 and cat.CalculationMethodCode=1");

            EvaluationTypeCategoryModel cat = db.Query<EvaluationTypeCategoryModel>(sqlCommand.ToString(), new { EvaluationTypeCode = item.EvaluationTypeCode }).FirstOrDefault();
            if (cat != null)
            {
                hasVaildAttendance = true;
                attendanceCategoryCode = cat.AppraisalCategoryCode;
                attendancePointSetupCode = cat.AttendancePointSetupCode ?? 0;
            }
            return hasVaildAttendance;
        }

        /// <summary>
        /// Returns the points an employee keeps out of appraisalGrade under a point setup. The
        /// grade is split into up to six budgets (vacation, late, short, missing fingerprint, time
        /// permission and penalty), each the setup's percentage of the grade. Each budget loses the
        /// points recorded for its kind, is floored at 0, and the budgets are summed. Example:
        /// grade 20 with late at 25% gives a budget of 5; 2 late points leave 3, while 7 would
        /// leave 0.
        /// </summary>
        private double GetPointEvaluationSetup(int attendancePointSetupCode, int employeeCode, List<int> yearLst, double appraisalGrade, int evaluationTypeCode, int evaluationPeriodCode)
        {
            double point = 0;
            using (IDbConnection db = new SqlConnection(ConnectionString))
            {
                // The rows are loaded once and then filtered in memory for each kind.
                List<TimeAttendanceEvaluationModel> AllEvaluation = GetAllAttendanceEvaluation(employeeCode, yearLst, evaluationTypeCode, evaluationPeriodCode);
                double vacationPoints = 0;
                double latePoints = 0;
                double shortPoints = 0;
                double missingFingerprintPoints = 0;
                double timePermissionPoints = 0;
                double penaltyPoints = 0;
                // First() throws when the setup code has no row, and the exception aborts the
                // caller's job through its catch.
                AttendancePointSetupModel attendanceSetup = db.Query<AttendancePointSetupModel>(@"SELECT *  from [Appraisal].[AttendancePointSetup] where AttendancePointSetupCode=@attendancePointSetupCode ", new { attendancePointSetupCode = attendancePointSetupCode }).First();
                ConfigParameterRepository ConfigRep = new ConfigParameterRepository(ConnectionString);
                // Same setting as on the path without a setup: true takes the first matching row's
                // points, false sums all matching rows.
                bool isCalc = Convert.ToBoolean(ConfigRep.GetById(ConfigKeys.AppCalculationAttendancePoints).ConfigValue);
                if (attendanceSetup.PointVacationPercentage > 0)
                {
                    // The vacation budget is charged with AttendanceAbsence points. A percentage
                    // of 0 or less leaves this budget at 0.
                    vacationPoints = (appraisalGrade * attendanceSetup.PointVacationPercentage) / 100;
                    double vacationPointCount = 0;
                    if (isCalc)
                    {
                        vacationPointCount = AllEvaluation.Where(p => p.CategoryId == (int)AttendanceCategoryCodes.AttendanceAbsence).Select(p => p.Points).FirstOrDefault();
                    }
                    else
                    {
                        vacationPointCount = AllEvaluation.Where(p => p.CategoryId == (int)AttendanceCategoryCodes.AttendanceAbsence).Select(p => p.Points).Sum();
                    }
                    vacationPoints -= vacationPointCount;
                    vacationPoints = vacationPoints < 0 ? 0 : vacationPoints;

                }
                if (attendanceSetup.PointLatePercentage > 0)
                {
                    latePoints = (appraisalGrade * attendanceSetup.PointLatePercentage) / 100;
                    double latePointCount = 0;
                    if (isCalc)
                    {
                        latePointCount = AllEvaluation.Where(p => p.CategoryId == (int)AttendanceCategoryCodes.AttendanceLate).Select(p => p.Points).FirstOrDefault();
                    }
                    else
                    {
                        latePointCount = AllEvaluation.Where(p => p.CategoryId == (int)AttendanceCategoryCodes.AttendanceLate).Select(p => p.Points).Sum();
                    }
                    latePoints -= latePointCount;
                    latePoints = latePoints < 0 ? 0 : latePoints;

                }
                if (attendanceSetup.PointShortPercentage > 0)
                {
                    shortPoints = (appraisalGrade * attendanceSetup.PointShortPercentage) / 100;
                    double shortPointCount = 0;
                    if (isCalc)
                    {
                        shortPointCount = AllEvaluation.Where(p => p.CategoryId == (int)AttendanceCategoryCodes.AttendanceShort).Select(p => p.Points).FirstOrDefault();
                    }
                    else
                    {
                        shortPointCount = AllEvaluation.Where(p => p.CategoryId == (int)AttendanceCategoryCodes.AttendanceShort).Select(p => p.Points).Sum();
                    }
                    shortPoints -= shortPointCount;
                    shortPoints = shortPoints < 0 ? 0 : shortPoints;

                }
                if (attendanceSetup.PointMissingFingerprintPercentage > 0)
                {
                    double missingFingerA = 0;
                    double missingFingerO = 0;
                    missingFingerprintPoints = (appraisalGrade * attendanceSetup.PointMissingFingerprintPercentage) / 100;
                    if (isCalc)
                    {
                        missingFingerA = AllEvaluation.Where(p => p.CategoryId == (int)AttendanceCategoryCodes.AttendanceFingerprintAdd).Select(p => p.Points).FirstOrDefault();
                        missingFingerO = AllEvaluation.Where(p => p.CategoryId == (int)AttendanceCategoryCodes.AttendanceFingerprintReduce).Select(p => p.Points).FirstOrDefault();
                    }
                    else
                    {
                        missingFingerA = AllEvaluation.Where(p => p.CategoryId == (int)AttendanceCategoryCodes.AttendanceFingerprintAdd).Select(p => p.Points).Sum();
                        missingFingerO = AllEvaluation.Where(p => p.CategoryId == (int)AttendanceCategoryCodes.AttendanceFingerprintReduce).Select(p => p.Points).Sum();
                    }
                    // Both fingerprint categories, add and reduce, are charged to the single
                    // fingerprint budget.
                    missingFingerprintPoints -= (missingFingerA + missingFingerO);
                    missingFingerprintPoints = missingFingerprintPoints < 0 ? 0 : missingFingerprintPoints;

                }
                if (attendanceSetup.PointTimePermissionPercentage > 0)
                {
                    double mission = 0;
                    timePermissionPoints = (appraisalGrade * attendanceSetup.PointTimePermissionPercentage) / 100;
                    if (isCalc)
                    {
                        mission = AllEvaluation.Where(p => p.CategoryId == (int)AttendanceCategoryCodes.AttendanceTimePermission).Select(p => p.Points).FirstOrDefault();
                    }
                    else
                    {
                        mission = AllEvaluation.Where(p => p.CategoryId == (int)AttendanceCategoryCodes.AttendanceTimePermission).Select(p => p.Points).Sum();
                    }
                    timePermissionPoints -= mission;
                    timePermissionPoints = timePermissionPoints < 0 ? 0 : timePermissionPoints;

                }
                if (attendanceSetup.PointPenaltyPercentage > 0)
                {
                    penaltyPoints = (appraisalGrade * attendanceSetup.PointPenaltyPercentage) / 100;
                    double penaltyCount = 0;
                    if (isCalc)
                    {
                        penaltyCount = AllEvaluation.Where(p => p.CategoryId == (int)AttendanceCategoryCodes.AttendancePunishmentsRewards).Select(p => p.Points).FirstOrDefault();

                    }
                    else
                    {
                        penaltyCount = AllEvaluation.Where(p => p.CategoryId == (int)AttendanceCategoryCodes.AttendancePunishmentsRewards).Select(p => p.Points).Sum();

                    }
                    penaltyPoints -= penaltyCount;
                    penaltyPoints = penaltyPoints < 0 ? 0 : penaltyPoints;

                }
                // When the setup percentages add up to 100, the result ranges from 0 to the grade.
                // The caller turns it into a share of the category target.
                point = vacationPoints + latePoints + shortPoints + missingFingerprintPoints + timePermissionPoints + penaltyPoints;
            }
            return point;
        }
        /// <summary>
        /// Collects the employee's non-exempt TimeAttendanceEvaluation rows for this type and
        /// period, limited to the period's months in the first one or two years of yearLst. yearLst
        /// must hold at least one year, or the index throws.
        /// </summary>
        private List<TimeAttendanceEvaluationModel> GetAllAttendanceEvaluation(int employeeCode, List<int> yearLst, int evaluationTypeCode, int evaluationPeriodCode)
        {
            List<TimeAttendanceEvaluationModel> timeAttendanceEvaluations = new List<TimeAttendanceEvaluationModel>();
            using (IDbConnection db = new SqlConnection(ConnectionString))
            {
                List<int> periodLst = db.Query<int>(@"SELECT Month from appraisal.EvaluationPeriodMonth where  EvaluationPeriodCode = @evaluationPeriodCode and Year=@periodYear", new { evaluationPeriodCode = evaluationPeriodCode, periodYear = yearLst[0] }).ToList();
                if (periodLst.Count > 0)
                {
                    string periodCodes = string.Join(",", periodLst);
                    List<TimeAttendanceEvaluationModel> AttendanceEvaluationsYearOne = db.Query<TimeAttendanceEvaluationModel>(@"SELECT * from [Appraisal].[TimeAttendanceEvaluation] where EvaluationTypeCode=@EvaluationTypeCode and EvaluationPeriodCode=@EvaluationPeriodCode and EmployeeCode=@employeeCode and Month  IN(SELECT val FROM dbo.f_split(@periodLst, ','))  and Year=@periodYear and Exemption=0 ", new { employeeCode = employeeCode, periodYear = yearLst[0], periodLst = periodCodes, EvaluationTypeCode = evaluationTypeCode, EvaluationPeriodCode = evaluationPeriodCode }).ToList();
                    timeAttendanceEvaluations.AddRange(AttendanceEvaluationsYearOne);

                }
                if (yearLst.Count > 1)
                {
                    List<int> periodLst2 = db.Query<int>(@"SELECT Month from appraisal.EvaluationPeriodMonth where  EvaluationPeriodCode = @evaluationPeriodCode and Year=@periodYear", new { evaluationPeriodCode = evaluationPeriodCode, periodYear = yearLst[1] }).ToList();
                    if (periodLst2.Count > 0)
                    {
                        string periodCodes2 = string.Join(",", periodLst2);
                        List<TimeAttendanceEvaluationModel> AttendanceEvaluationsYearTwo = db.Query<TimeAttendanceEvaluationModel>(@"SELECT * from [Appraisal].[TimeAttendanceEvaluation] where EvaluationTypeCode=@EvaluationTypeCode and EvaluationPeriodCode=@EvaluationPeriodCode and EmployeeCode=@employeeCode and Month  IN(SELECT val FROM dbo.f_split(@periodLst, ','))  and Year=@periodYear and Exemption=0 ", new { employeeCode = employeeCode, periodYear = yearLst[1], periodLst = periodCodes2, EvaluationTypeCode = evaluationTypeCode, EvaluationPeriodCode = evaluationPeriodCode }).ToList();
                        timeAttendanceEvaluations.AddRange(AttendanceEvaluationsYearTwo);
                    }
                }

            }
            return timeAttendanceEvaluations;
        }

        /// <summary>
        /// While a Status 1 period is running, notifies the user accounts of its enrolled
        /// employees. A NotifyPendingEvaluated notice goes out once; later, on the day before or
        /// the day the period ends, a NotifyCompletedEvaluated notice also goes out once. Both
        /// carry an empty link and use the local clock as creation time. The pending notice is
        /// checked first, so a run that sends it doesn't also send the completion notice, even on
        /// the last day.
        /// </summary>
        public void SendNotificationToEmployeesInEvaluation()
        {
            DateTime currDate = DateTime.Now;
            try
            {
                using (IDbConnection db = new SqlConnection(ConnectionString))
                {
                    StringBuilder sqlCommand = new StringBuilder();
                    sqlCommand.AppendLine("SELECT * from appraisal.EvaluationPeriod ");
                    sqlCommand.AppendLine("where  PeriodFromDate<=@currDate and PeriodToDate>=@currDate and Status=1 ");
                    // The period is included from its first day through its last, compared against
                    // midnight of today.
                    List<EvaluationPeriodModel> items = db.Query<EvaluationPeriodModel>(sqlCommand.ToString(), new { currDate = currDate.Date }).ToList();
                    foreach (EvaluationPeriodModel item in items)
                    {
                        StringBuilder sqlCommand2 = new StringBuilder();
                        sqlCommand2.AppendLine("SELECT * from appraisal.EvaluationType");
                        sqlCommand2.AppendLine(" where EvaluationTypeCode=@EvaluationTypeCode");
                        EvaluationTypeModel evaluationType = db.Query<EvaluationTypeModel>(sqlCommand2.ToString(), new { EvaluationTypeCode = item.EvaluationTypeCode }).FirstOrDefault();
                        // Every enrolled employee counts, including NotEvaluated ones, since the
                        // query doesn't filter on that flag.
                        List<int> employees = db.Query<int>(@"SELECT EmployeeCode from appraisal.EmployeeEvaluation where  EvaluationTypeCode=@EvaluationTypeCode and EvaluationPeriodCode=@EvaluationPeriodCode ", new { EvaluationTypeCode = evaluationType.EvaluationTypeCode, EvaluationPeriodCode = item.EvaluationPeriodCode }).ToList();

                        var userrepo = new SecurityUserRepository(ConnectionString, LanguageId);
                        // Employees without a user account drop out here. A period whose employees
                        // have none is skipped.
                        List<SecurityUserModel> createdUser = userrepo.GetUserCodeListByEmployeeCode(employees);
                        if (createdUser.Count == 0) continue;
                        List<int> targetUsers = createdUser.Select(x => x.SecurityUserCode.Value).ToList();
                        List<SecurityUserModel> notifiedUsers = GetNotifiedUsers(targetUsers);
                        EmailTemplateCodes checkSendEmailTemplateCode = EmailTemplateCodes.NotifyPendingEvaluated;
                        EmailTemplateCodes isSendEmailtTemplateCode = EmailTemplateCodes.NotifyCompletedEvaluated;
                        // "Sent" means any earlier notification of that type for the period and
                        // these users, of any age. No RepetitionRate check applies here.
                        if (!CheckNotificationIsSentToUsers(item, notifiedUsers, (int)checkSendEmailTemplateCode))
                        {
                            EmailTemplateModel emailTemplate = GetEmailTemplateByNotifType(evaluationType, item, (int)checkSendEmailTemplateCode);
                            SendEmailAndNotification(item, currDate, notifiedUsers, emailTemplate, (int)checkSendEmailTemplateCode,"");
                        }
                        else if (item.PeriodToDate.GetValueOrDefault().Date == DateTime.Now.AddDays(1).Date
                                || item.PeriodToDate.GetValueOrDefault().Date == DateTime.Now.Date)
                        {
                            if (CheckNotificationIsSentToUsers(item, notifiedUsers, (int)isSendEmailtTemplateCode)==false)
                            {
                                EmailTemplateModel emailTemplate = GetEmailTemplateByNotifType(evaluationType, item, (int)isSendEmailtTemplateCode);
                                SendEmailAndNotification(item, currDate, notifiedUsers, emailTemplate, (int)isSendEmailtTemplateCode,"");
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }
        /// <summary>
        /// Returns true when NotificationRepository finds a notification of this type stored for
        /// the period and users, whatever its age.
        /// </summary>
        private bool CheckNotificationIsSentToUsers(EvaluationPeriodModel evaluationPeriod, List<SecurityUserModel> notifiedUsers, int notificationType)
        {
            List<int?> notifiedUserIds = notifiedUsers.Select(s => (int?)s.SecurityUserCode).ToList();
            NotificationRepository notificationRep = new NotificationRepository(ConnectionString, LanguageId);
            NotificationModel notification = notificationRep.GetNotificationUsers(evaluationPeriod.EvaluationPeriodCode.GetValueOrDefault(),
                        notificationType, notifiedUserIds);
            if (notification != null)
                return true;
            return false;

        }

        /// <summary>
        /// Same rendering as GetEmailTemplate, but for any template code and with
        /// SendNotificationToEvaluatioFields as the Razor model.
        /// </summary>
        private EmailTemplateModel GetEmailTemplateByNotifType(EvaluationTypeModel evaluationType, EvaluationPeriodModel evaluationPeriod, int emailTemplateCode)
        {
            var emailTemplateRep = new EmailTemplateRepository(ConnectionString, LanguageId);
            EmailTemplateModel emailTemplate = emailTemplateRep.GetEmailTemplate(emailTemplateCode);
            SendNotificationToEvaluatioFields obj2 = new SendNotificationToEvaluatioFields();
            obj2.EvaluationTypeAr = evaluationType.Arabic_Name;
            obj2.EvaluationTypeEn = evaluationType.Name;
            obj2.PeriodFromDate = evaluationPeriod.PeriodFromDate.GetValueOrDefault().ToString("yyyy-MM-dd");
            obj2.PeriodToDate = evaluationPeriod.PeriodToDate.GetValueOrDefault().ToString("yyyy-MM-dd");
            emailTemplate.Body = RazorParse(emailTemplate.Body, obj2);
            return emailTemplate;

        }
    }

}
