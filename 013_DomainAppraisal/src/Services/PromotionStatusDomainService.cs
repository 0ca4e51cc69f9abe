/*
 * Wraps a promotion-status repository so that callers can add, edit and remove statuses. None of
 * the three methods saves anything, so changes reach the database only when the caller's unit of
 * work, built on the same context as the repository, commits.
 */
using Domain.Appraisal.DomainModels;
using DALTATOArchitectureBase.Domain.Repositories;

namespace Domain.Appraisal.Services
{
    public interface IPromotionStatusDomainService
    {
        void Add(PromotionStatus promotionStatus);
        void Edit(PromotionStatus promotionStatus);
        void Remove(int id);
    }

    /// <summary>
    /// Changes to promotion statuses; the caller's unit of work writes them.
    /// </summary>
    public class PromotionStatusDomainService : IPromotionStatusDomainService
    {
        /// <summary>
        /// Every method forwards to this repository, so it must share its context with the unit of
        /// work that later saves the changes.
        /// </summary>
        private readonly IRepository<PromotionStatus> _promotionStatusRepository;

        public PromotionStatusDomainService(IRepository<PromotionStatus> promotionStatusRepository)
        {
            _promotionStatusRepository = promotionStatusRepository;
        }

        public void Add(PromotionStatus promotionStatus)
        {
            _promotionStatusRepository.Add(promotionStatus);
        }

        public void Edit(PromotionStatus promotionStatus)
        {
            _promotionStatusRepository.Update(promotionStatus);
        }

        /// <summary>An unknown code removes nothing.</summary>
        public void Remove(int id)
        {
            // Deletes by a predicate on PromotionStatusCode rather than by a loaded entity, so no
            // prior read is needed; the tests expect a second Remove of the same code to report 0
            // rows.
            _promotionStatusRepository.Delete(p => p.PromotionStatusCode == id);
        }
    }
}
