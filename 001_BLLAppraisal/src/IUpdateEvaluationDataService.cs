/*
 * Declares an application-service contract for employee evaluations: query by search criteria and
 * language, save a batch, delete or read items by evaluation code, and update by type and period.
 */
using AutoMapper;
using Domain.Appraisal;
using Models.Appraisal;
using Models.Base;
using Models.Common;
using SSTArchitectureBase.Application.Services;
using System.Collections.Generic;

namespace BLL.Appraisal
{
    public interface IUpdateEvaluationDataService : IApplicationService
    {
        IList<EmployeeEvaluationModel> GetUpdateEvaluationData(PositionsAppraisalElementSrch srch, Languages languageId);
        int Save(List<EmployeeEvaluationModel> model);
        /// <summary>
        /// The evaluation code may be null here, unlike in GetEmployeeEvaluationItem.
        /// </summary>
        int DeleteEvaluation(int? EmployeeEvaluationCode);
        List<EmployeeEvaluationItemModel> GetEmployeeEvaluationItem(int EmployeeEvaluationCode);
        bool UpdateEmployeeEvaluation(string ConnectionString, int evaluationTypeCode, int evaluationPeriodCode);
    }
}
