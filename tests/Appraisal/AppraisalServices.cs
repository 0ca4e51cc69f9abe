using System;
using System.Linq;
using BLL.Appraisal.AppServices;
using Dapper;
using DALTATOArchitectureBase.Domain.Entities;
using Domain.Appraisal;
using Domain.Appraisal.DomainModels;
using Domain.Appraisal.Services;
using System.Data.SqlClient;

namespace Tests.Appraisal
{
    /// <summary>The appraisal app services built as a caller builds them: one context, its unit of work, repositories and domain services.</summary>
    sealed class AppraisalServices : IDisposable
    {
        readonly AppraisalEntities context;
        readonly AppraisalUoW uow;

        public AppraisalServices(string cs)
        {
            context = new AppraisalEntities(cs);
            uow = new AppraisalUoW(context);
            var evaluations = Repo<EmployeeEvaluation>();
            PromotionStatus = new PromotionStatusAppService(uow, new PromotionStatusDomainService(Repo<PromotionStatus>()), Repo<PromotionStatus>());
            EvaluationData = new UpdateEvaluationDataService(Repo<Employee>(), evaluations, Repo<Position>(), Repo<Level>(),
                Repo<EmployeeEvaluationCategory>(), Repo<EmployeeEvaluationItem>(), uow, new UpdateEvaluationDataDomainService(evaluations));
        }

        public PromotionStatusAppService PromotionStatus { get; }
        public UpdateEvaluationDataService EvaluationData { get; }

        AppraisalRepository<T> Repo<T>() where T : class, IEntity => new AppraisalRepository<T>(context);

        public void Dispose() => context.Dispose();

        /// <summary>Runs SQL with parameters on a connection of its own; returns the first column of the first row, if any.</summary>
        public static T Sql<T>(string cs, string sql, object args = null)
        {
            using (var db = new SqlConnection(cs))
                return db.ExecuteScalar<T>(sql, args);
        }

        public static T[] Query<T>(string cs, string sql, object args = null)
        {
            using (var db = new SqlConnection(cs))
                return db.Query<T>(sql, args).ToArray();
        }
    }
}
