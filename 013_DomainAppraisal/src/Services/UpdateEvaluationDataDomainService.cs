/*
 * Marks a list of existing employee evaluations as modified through one repository, so that a
 * later commit on the caller's unit of work writes them all together. It never adds or deletes
 * rows.
 */
using System.Collections.Generic;
using Domain.Appraisal.DomainModels;
using DALTATOArchitectureBase.Domain.Repositories;

namespace Domain.Appraisal.Services
{
    public interface IUpdateEvaluationDataDomainService
    {
        void EditList(List<EmployeeEvaluation> employeeEvaluations);
    }

    /// <summary>
    /// Bulk edit of existing evaluations; the caller's unit of work writes them.
    /// </summary>
    public class UpdateEvaluationDataDomainService : IUpdateEvaluationDataDomainService
    {
        private readonly IRepository<EmployeeEvaluation> _employeeEvaluationRepository;

        public UpdateEvaluationDataDomainService(IRepository<EmployeeEvaluation> employeeEvaluationRepository)
        {
            _employeeEvaluationRepository = employeeEvaluationRepository;
        }

        public void EditList(List<EmployeeEvaluation> employeeEvaluations)
        {
            // Each evaluation goes to Update one by one; an empty list does nothing, and a null
            // list throws when foreach enumerates it.
            foreach (var employeeEvaluation in employeeEvaluations)
            {
                _employeeEvaluationRepository.Update(employeeEvaluation);
            }
        }
    }
}
