/*
 * Searches employee evaluations: each evaluation is joined to its employee and, where one exists,
 * to that employee's position, then narrowed by whichever search fields are set and ordered by
 * evaluation code. Filtering and ordering run in the query, while the mapping to models and the
 * choice of names by language run in memory after ToList.
 */
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using Domain.Appraisal.DomainModels;
using Models.Appraisal;
using Models.Base;

namespace BLL.Appraisal.AppServices
{
    public partial class UpdateEvaluationDataService
    {
        /// <summary>
        /// The evaluations matching the search, in creation order, with the employee's position
        /// and the evaluation's department and division named in the chosen language (Arabic or
        /// English); a missing name stays null.
        /// </summary>
        public IList<EmployeeEvaluationModel> GetUpdateEvaluationData(PositionsAppraisalElementSrch srch, Languages languageId)
        {
            // A null search acts as an empty one, so no filter applies and every joined evaluation
            // is returned.
            srch = srch ?? new PositionsAppraisalElementSrch();
            // The employee join is inner, so an evaluation whose EmployeeCode matches no employee
            // is dropped; the position join is left, so position is null when no position matches.
            var query = from evaluation in _employeeEvaluationRepository.GetAll()
                        join employee in _employeeRepository.GetAll() on evaluation.EmployeeCode equals employee.EmployeeCode
                        join position in _positionRepository.GetAll() on employee.PositionCode equals position.PositionCode into positions
                        from position in positions.DefaultIfEmpty()
                        select new { evaluation, employee.PositionCode, position, evaluation.Department, evaluation.Division };
            if (srch.EvaluationTypeCode.HasValue)
                query = query.Where(p => p.evaluation.EvaluationTypeCode == srch.EvaluationTypeCode.Value);
            if (srch.EvaluationPeriodCode.HasValue)
                query = query.Where(p => p.evaluation.EvaluationPeriodCode == srch.EvaluationPeriodCode.Value);
            if (!string.IsNullOrEmpty(srch.DepartmentCode))
                query = query.Where(p => p.evaluation.DepartmentCode == srch.DepartmentCode);
            // This compares the employee's own PositionCode, not the joined position, so it still
            // filters when no position row exists.
            if (!string.IsNullOrEmpty(srch.PositionCode))
                query = query.Where(p => p.PositionCode == srch.PositionCode);

            // Any language other than Arabic gets the Name column.
            var arabic = languageId == Languages.Arabic;
            return query.OrderBy(p => p.evaluation.EmployeeEvaluationCode).ToList().Select(p =>
            {
                // The map leaves the three name properties unset, so they are filled just below.
                var model = Mapper.Map<EmployeeEvaluation, EmployeeEvaluationModel>(p.evaluation);
                model.PositionName = p.position == null ? null : arabic ? p.position.Arabic_Name : p.position.Name;
                model.DepartmentName = p.Department == null ? null : arabic ? p.Department.Arabic_Name : p.Department.Name;
                model.DivisionName = p.Division == null ? null : arabic ? p.Division.Arabic_Name : p.Division.Name;
                return model;
            }).ToList();
        }
    }
}
