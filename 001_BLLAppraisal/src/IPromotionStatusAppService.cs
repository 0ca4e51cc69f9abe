/*
 * Contract of the promotion status service: a paged quick search in a chosen language, the full
 * list, a read by id, and removal and saving, each returning an int.
 */
using System.Collections.Generic;
using DALTATOArchitectureBase.Application.Services;
using DALTATOArchitectureBase.Paging;
using Models.Appraisal;
using Models.Base;

namespace BLL.Appraisal
{
    public interface IPromotionStatusAppService : IApplicationService
    {
        PagingResult<PromotionStatusModel> GetAll(QuickSearchModel search, Languages languageId, PagingRequest pagingRequest);
        IList<PromotionStatusModel> GetAllPromotionStatus();
        PromotionStatusModel GetById(int id);
        int Remove(int id);
        int Save(PromotionStatusModel model);
    }
}
