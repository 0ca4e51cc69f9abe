/*
 * Serves promotion status records to callers. Reads go straight to the repository and are mapped
 * to models with AutoMapper's static Mapper. Writes go through the domain service and are
 * persisted by one unit-of-work Commit. Listing can narrow rows by quick search text before
 * paging. Save picks edit or add by whether the model carries a code, then copies the domain
 * object's code back onto the model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using Domain.Appraisal.DomainModels;
using Domain.Appraisal.Services;
using Models.Appraisal;
using Models.Base;
using DALTATOArchitectureBase.Application.Services;
using DALTATOArchitectureBase.Domain.Entities;
using DALTATOArchitectureBase.Domain.Repositories;
using Domain.Appraisal;
using DALTATOArchitectureBase.Paging;

namespace BLL.Appraisal.AppServices
{
    public class PromotionStatusAppService : IPromotionStatusAppService
    {
        private readonly IAppraisalUoW _appraisalUoW;
        private readonly IPromotionStatusDomainService _promotionstatusDomainService;
        private readonly IRepository<PromotionStatus> _promotionstatusRepository;
        public PromotionStatusAppService(IAppraisalUoW appraisalUoW, IPromotionStatusDomainService promotionstatusDomainService, IRepository<PromotionStatus> promotionstatusRepository)
        {
            _appraisalUoW = appraisalUoW;
            _promotionstatusDomainService = promotionstatusDomainService;
            _promotionstatusRepository = promotionstatusRepository;
        }

        public PagingResult<PromotionStatusModel> GetAll(QuickSearchModel search, Languages languageId, PagingRequest pagingRequest)
        {
            var data = _promotionstatusRepository.GetAll();
            // Filtering happens only when quick search is flagged and the text is non-empty;
            // otherwise every row is paged.
            if (search != null && search.IsQuickSearch && !String.IsNullOrEmpty(search.SrchQuickSearch))
            {
                data = ApplayQuickSearch(search, data);
            }
            var result = data.ToPagingResult(pagingRequest);
            return Mapper.Map<PagingResult<PromotionStatus>, PagingResult<PromotionStatusModel>>(result);
        }

        private IQueryable<PromotionStatus> ApplayQuickSearch(QuickSearchModel search, IQueryable<PromotionStatus> query)
        {
            // Keeps rows whose Arabic_Name or Name contains the text; the query stays unexecuted,
            // so paging applies to the filtered rows.
            query = query.Where(p => p.Arabic_Name.Contains(search.SrchQuickSearch) || p.Name.Contains(search.SrchQuickSearch));
            return query;
        }
        public IList<PromotionStatusModel> GetAllPromotionStatus()
        {
            var result = _promotionstatusRepository.GetAll().ToList();
            return Mapper.Map<List<PromotionStatus>, List<PromotionStatusModel>>(result);
        }

        public PromotionStatusModel GetById(int id)
        {
            var result = _promotionstatusRepository.GetById(id);
            return Mapper.Map<PromotionStatus, PromotionStatusModel>(result);

        }

        public int Remove(int id)
        {
            _promotionstatusDomainService.Remove(id);
            // The domain service only stages the removal; Commit persists it, and Commit's return
            // value is passed back unchanged.
            return _appraisalUoW.Commit();
        }
        public int Save(PromotionStatusModel model)
        {
            var modelDomain = Mapper.Map<PromotionStatusModel, PromotionStatus>(model);
            // A code present means an existing record to edit; a null code means a new record to
            // add.
            if (model.PromotionStatusCode.HasValue)
            {
                _promotionstatusDomainService.Edit(modelDomain);
            }
            else
            {
                _promotionstatusDomainService.Add(modelDomain);
            }

            var result = _appraisalUoW.Commit();
            // The code is read only after Commit, so any code set on the domain object during the
            // commit reaches the caller's model.
            model.PromotionStatusCode = modelDomain.PromotionStatusCode;
            return result;
        }
    }
}
