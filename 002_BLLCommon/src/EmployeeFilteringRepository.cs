/*
 * Saves, reads and builds employee filter settings, keyed by a type code and a reference id.
 * GetEmployeesSearch turns a filter model into a SQL fragment of "and ..." conditions over
 * employee columns. UpdateEmployeeConditions writes such a fragment into a table chosen by the
 * type code, and for code 5 also runs it to insert the matching employees. The Entity Framework
 * context is created in the constructor, used by the read and save methods, and released by
 * Dispose. UpdateEmployeeConditions opens its own SqlConnection through Dapper instead.
 */
using AutoMapper;
using BLL.Base;
using Dapper;
using DAL.Common;
using Models.Base;
using Models.Common;
using System;
using System.Linq;
using System.Data;
using System.Text;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Globalization;

namespace BLL.Common
{
    public class EmployeeFilteringRepository : BaseRepository
    {
        /// <summary>
        /// Set after the first Dispose call so later calls skip disposing the context again.
        /// </summary>
        private bool _disposed;
        private readonly CommonEntities _dbContext;

        public EmployeeFilteringRepository(string connectionString, Languages language)
            : base(connectionString, language)
        {
            // Uses the same connection string given to the base class; this instance owns the
            // context and disposes it.
            _dbContext = new CommonEntities(connectionString);
        }

        /// <summary>
        /// With disposing false only the flag is set and the context is left alone.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                    _dbContext.Dispose();
            }
            _disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        public EmployeeFilteringModel ViewEmployeesFiltering(int id, int refID)
        {
            try
            {
                // SingleOrDefault gives null when no row matches the pair and throws when more
                // than one row matches.
                var employeeFiltering = _dbContext.EmployeeFilterings.SingleOrDefault(p => p.TypeCode == id && p.ReferenceId == refID);
                var employeeFilteringModel = Mapper.Map<EmployeeFilteringModel>(employeeFiltering);
                return employeeFilteringModel;
            }
            catch (Exception)
            {
                // Any failure, including a duplicate match, reaches the caller as a plain
                // Exception with no message and no inner exception.
                throw new Exception();
            }
        }
        /// <summary>
        /// Every condition starts with "and", so the result has to follow a WHERE clause that
        /// already holds a condition, such as the "where 1=1" used in UpdateEmployeeConditions;
        /// with no criteria set it returns an empty string.
        /// </summary>
        public string GetEmployeesSearch(EmployeeFilteringModel search)
        {
            StringBuilder query = new StringBuilder();

            // A range counts only when both bounds are set; with one bound it is ignored. When a
            // range and a list are both given they are joined by OR inside one outer group, e.g. 1
            // to 5 plus "7,9" gives "and (((LocationCode >= 1) and (LocationCode <= 5)) or
            // (LocationCode IN(...f_split('7,9', ','))))".
            if (search.FromLocationCode != null && search.ToLocationCode != null)
            {
                if (search.FromLocationCode != null)
                    query.AppendLine($"and (((  LocationCode >= {SqlNumber(search.FromLocationCode)}) ");
                if (search.ToLocationCode != null)
                    query.AppendLine($"and ( LocationCode <= {SqlNumber(search.ToLocationCode)}))");
                if (search.LocationCodes != null)
                    query.AppendLine("or ");
            }
            else if (search.LocationCodes != null)
            {
                query.AppendLine("and");
            }
            if (search.LocationCodes != null)
            {
                // The list travels as one comma-separated string literal split by dbo.f_split;
                // doubling single quotes keeps the literal closed.
                query.AppendLine($"( LocationCode  IN(SELECT val FROM dbo.f_split('{search.LocationCodes.Replace("'", "''")}', ',')))");
            }
            // Closes the extra outer parenthesis opened by the range's "(((", so the OR stays
            // inside this one condition.
            if (search.FromLocationCode != null && search.ToLocationCode != null)
                query.AppendLine(")");


            if (search.FromDivisionCode != null && search.ToDivisionCode != null)
            {

                // Division, department, section and position codes are compared after CAST to int,
                // so if the column holds text, '010' compares as 10 and falls within 5 to 10.
                // Location and level codes are compared without a cast.
                query.AppendLine("and (((  CAST(DivisionCode AS int) >= " + SqlNumber(search.FromDivisionCode) + ") ");
                query.AppendLine("and (  CAST(DivisionCode AS int) <= " + SqlNumber(search.ToDivisionCode) + "))");
                if (search.DivisionCodes != null)
                    query.AppendLine("or ");
            }
            else if (search.DivisionCodes != null)
            {
                query.AppendLine("and");
            }
            if (search.DivisionCodes != null)
            {
                query.AppendLine($"( DivisionCode  IN(SELECT val FROM dbo.f_split('{search.DivisionCodes.Replace("'", "''")}', ',')))");
            }
            if (search.FromDivisionCode != null && search.ToDivisionCode != null)
                query.AppendLine(")");

            if (search.FromDepartmentCode != null && search.ToDepartmentCode != null)
            {
                query.AppendLine("and (((  CAST(DepartmentCode AS int) >= " + SqlNumber(search.FromDepartmentCode) + ") ");
                query.AppendLine("and (  CAST(DepartmentCode AS int) <=  " + SqlNumber(search.ToDepartmentCode) + "))");
                if (search.DepartmentCodes != null)
                    query.AppendLine("or ");
            }
            else if (search.DepartmentCodes != null)
            {
                query.AppendLine("and");
            }
            if (search.DepartmentCodes != null)
            {
                query.AppendLine($"(  DepartmentCode  IN(SELECT val FROM dbo.f_split('{search.DepartmentCodes.Replace("'", "''")}', ',')))");
            }
            if (search.FromDepartmentCode != null && search.ToDepartmentCode != null)
                query.AppendLine(")");

            if (search.FromSectionCode != null && search.ToSectionCode != null)
            {
                query.AppendLine("and (((  CAST(SectionCode AS int) >= " + SqlNumber(search.FromSectionCode) + ") ");
                query.AppendLine("and (  CAST(SectionCode AS int) <= " + SqlNumber(search.ToSectionCode) + "))");
                if (search.SectionCodes != null)
                    query.AppendLine("or ");
            }
            else if (search.SectionCodes != null)
            {
                query.AppendLine("and");
            }
            if (search.SectionCodes != null)
            {
                query.AppendLine($"( SectionCode  IN(SELECT val FROM dbo.f_split('{search.SectionCodes.Replace("'", "''")}', ',')))");
            }
            if (search.FromSectionCode != null && search.ToSectionCode != null)
                query.AppendLine(")");

            if (search.FromPositionCode != null && search.ToPositionCode != null)
            {
                query.AppendLine("and (((  CAST(PositionCode AS int) >= " + SqlNumber(search.FromPositionCode) + ") ");
                query.AppendLine("and ( CAST(PositionCode AS int) <=" + SqlNumber(search.ToPositionCode) + "))");
                if (search.PositionCodes != null)
                    query.AppendLine("or ");
            }
            else if (search.PositionCodes != null)
            {
                query.AppendLine("and");
            }
            if (search.PositionCodes != null)
            {
                query.AppendLine($"(  PositionCode  IN(SELECT val FROM dbo.f_split('{search.PositionCodes.Replace("'", "''")}', ',')))");
            }
            if (search.FromPositionCode != null && search.ToPositionCode != null)
                query.AppendLine(")");


            if (search.FromLevelCode != null && search.ToLevelCode != null)
            {
                query.AppendLine($"and (((  LevelCode  >= {SqlNumber(search.FromLevelCode)}) ");
                query.AppendLine($"and ( LevelCode  <= {SqlNumber(search.ToLevelCode)}))");
                if (search.LevelCodes != null)
                    query.AppendLine("or ");
            }
            else if (search.LevelCodes != null)
            {
                query.AppendLine("and");
            }
            if (search.LevelCodes != null)
            {
                query.AppendLine($"( LevelCode  IN(SELECT val FROM dbo.f_split('{search.LevelCodes.Replace("'", "''")}', ','))) ");
            }
            if (search.FromLevelCode != null && search.ToLevelCode != null)
                query.AppendLine(")");

            // The column is qualified with [EmployeesExtend], so the query this fragment joins
            // must expose that table name. Together with the next check, a value of 3 gives "and
            // (( [EmployeesExtend].[SalaryPayWayCode] = 3) )".
            if (search.SalaryPayWayCode != null) 
            {
                query.AppendLine($"and (( [EmployeesExtend].[SalaryPayWayCode]  = {SqlNumber(search.SalaryPayWayCode)}) ");
            }

            if (search.SalaryPayWayCode != null)
                query.AppendLine(")");
            //VUEXY
            if(search.IsFromVuexy)
            {
                // Date bounds apply only on this path. Unlike the code ranges, each bound works on
                // its own, and dates are written as 'yyyy-MM-dd' literals.
                if (search.FromHiringDate != null )
                {
                    string fromHiringDate = search.FromHiringDate.Value.ToString("yyyy-MM-dd");
                    query.AppendLine("and ( HiringDate >= '" + fromHiringDate + "') ");
                }
                if ( search.ToHiringDate != null)
                {
                    string toHiringDate = search.ToHiringDate.Value.ToString("yyyy-MM-dd");
                    query.AppendLine("and ( HiringDate <= '" + toHiringDate + "') ");
                }
                if (search.FromProbationDate != null)
                {
                    string fromProbationDate = search.FromProbationDate.Value.ToString("yyyy-MM-dd");
                    query.AppendLine("and ( ProbationDate >= '" + fromProbationDate + "') ");
                }
                if (search.ToProbationDate != null)
                {
                    string toProbationDate = search.ToProbationDate.Value.ToString("yyyy-MM-dd");
                    query.AppendLine("and ( ProbationDate <= '" + toProbationDate + "') ");
                }
                if (search.FromContractDate != null)
                {
                    string fromContractDate = search.FromContractDate.Value.ToString("yyyy-MM-dd");
                    query.AppendLine("and ( ContractDate >= '" + fromContractDate + "') ");
                }
                if(search.ToContractDate != null)
                {
                    string toContractDate = search.ToContractDate.Value.ToString("yyyy-MM-dd");
                    query.AppendLine("and ( ContractDate <= '" + toContractDate + "') ");
                }
                if (search.FromContractExpireDate != null)
                {
                    string fromContractEpireDate = search.FromContractExpireDate.Value.ToString("yyyy-MM-dd");
                    query.AppendLine("and ( ContractExpireDate >= '" + fromContractEpireDate + "') ");
                }
                if(search.ToContractExpireDate != null)
                {
                    string toContractEpireDate = search.ToContractExpireDate.Value.ToString("yyyy-MM-dd");
                    query.AppendLine("and ( ContractExpireDate <= '" + toContractEpireDate + "') ");
                }
                // On this path one of the two Active conditions is always added, so the search
                // returns either active or inactive employees, never both.
                if (search.IsActive)
                    query.AppendLine("and (Active =1) ");
                else
                    query.AppendLine("and (Active = 0) ");

            }
            return query.ToString();
        }
        /// <summary>
        /// Turns the value into invariant text, parses it as a decimal and writes it back, so only
        /// a number reaches the SQL text. " 1,000.50" becomes "1000.50", and text that is not a
        /// number throws FormatException.
        /// </summary>
        private static string SqlNumber(object value)
        {
            return decimal.Parse(Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Number, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// Upsert keyed on TypeCode and ReferenceId. OperationResult receives the row count from
        /// SaveChanges.
        /// </summary>
        public void SaveEmployeesFilters(EmployeeFilteringModel model)
        {
            var entities = _dbContext.EmployeeFilterings.SingleOrDefault(p => p.TypeCode == model.TypeCode && p.ReferenceId == model.ReferenceId);
            if (entities == null)
            {
                var emailConfig = Mapper.Map<EmployeeFiltering>(model);
                _dbContext.EmployeeFilterings.Add(emailConfig);
            }
            else
            {
                // Copies the stored key into the model first, so SetValues does not overwrite the
                // row's key with the model's value.
                model.EmployeeFiltersId = entities.EmployeeFiltersId;
                _dbContext.Entry(entities).CurrentValues.SetValues(model);
                // Marking the whole entry Modified makes SaveChanges write every mapped column,
                // not only the ones SetValues changed.
                _dbContext.Entry(entities).State = EntityState.Modified;
            }
            OperationResult = _dbContext.SaveChanges();
        }
        /// <summary>
        /// typeCode selects the target: 1 request type, 2 finger area, 3 notification template
        /// type, 4 appraisal setting detail, 5 circulars decision, 6 workflow track. Any other code
        /// leaves the command text empty.
        /// </summary>
        public void UpdateEmployeeConditions(int refID, string employeeFilter, byte typeCode)
        {
            using (IDbConnection db = new SqlConnection(ConnectionString))
            {
                StringBuilder query = new StringBuilder();
                // For these UPDATEs the filter text and refID are bound as the parameters
                // @EmployeeFilter and @RefID.
                if (typeCode == 1)
                    query.AppendLine("UPDATE [Wf_RequestType] SET EmployeeFilter = @EmployeeFilter WHERE RequestTypeId = @RefID");
                else if (typeCode == 3)
                    query.AppendLine("UPDATE [NotificationTemplateType] SET NotificationTypeCondition = @EmployeeFilter WHERE NotificationTemplateTypeCode = @RefID");
                else if (typeCode == 2)
                    query.AppendLine("UPDATE [FingerArea] SET AreaConditions = @EmployeeFilter WHERE FingerAreaCode = @RefID");
                else if (typeCode == 4)
                    query.AppendLine("UPDATE PMS.AppraisalSettingDetails SET EmployeeFilter = @EmployeeFilter WHERE AppraisalSettingDetailCode = @RefID");
                else if (typeCode == 5)
                {
                    // Code 5 also inserts rows for the decision. That insert runs as a separate
                    // command before the UPDATE at the end.
                    query.AppendLine("UPDATE CircularsDecision SET EmployeeFilter = @EmployeeFilter WHERE CircularsDecisionCode = @RefID");
                    var query2 = new StringBuilder();
                    query2.AppendLine(" insert CircularsDecisionEmployee  ");
                    // No column list is given, so the values fill CircularsDecisionEmployee
                    // columns in table order: refID, the employee code, then the constants 0, 1,
                    // 0.
                    query2.AppendLine($" SELECT {refID},EmployeeCode ,0,1,0 FROM Employees  ");
                    query2.AppendLine(" where 1=1  ");
                    // Employees the decision already holds keep their row; only new ones are added.
                    query2.AppendLine($" and EmployeeCode not in (SELECT EmployeeCode FROM CircularsDecisionEmployee WHERE CircularsDecisionCode = {refID}) ");
                    // The filter is appended as raw SQL after "where 1=1", so it must begin with
                    // "and", as GetEmployeesSearch output does. An empty filter adds every
                    // employee not yet linked.
                    query2.AppendLine(employeeFilter);
                    db.Execute(query2.ToString());
                }
                else if(typeCode == 6)
                    query.AppendLine("UPDATE [WF_Track] SET EmployeeFilter = @EmployeeFilter WHERE TrackId = @RefID");

                // Runs whichever UPDATE was chosen. For code 5 this comes after the insert above
                // has already run.
                db.Execute(query.ToString(), new { EmployeeFilter = employeeFilter, RefID = refID });
            }
        }

    }
}
