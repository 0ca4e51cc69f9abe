using AutoMapper;
using DALTATOArchitectureBase.Paging;
using Domain.Appraisal.DomainModels;
using Models.Appraisal;

namespace BLL.Appraisal
{
    public static class AppraisalAutoMapperConfig
    {
        public static void Configure(IMapperConfigurationExpression cfg)
        {
            cfg.CreateMap<PromotionStatus, PromotionStatusModel>();
            cfg.CreateMap<PromotionStatusModel, PromotionStatus>();
            cfg.CreateMap<PagingResult<PromotionStatus>, PagingResult<PromotionStatusModel>>();
            // The names are filled by the search in the chosen language, not from the entity.
            cfg.CreateMap<EmployeeEvaluation, EmployeeEvaluationModel>().ForMember(p => p.PositionName, options => options.Ignore())
                .ForMember(p => p.DepartmentName, options => options.Ignore()).ForMember(p => p.DivisionName, options => options.Ignore());
            // The department and division navigations are ignored, so saving a model writes only
            // the evaluation row.
            cfg.CreateMap<EmployeeEvaluationModel, EmployeeEvaluation>().ForMember(p => p.Department, options => options.Ignore()).ForMember(p => p.Division, options => options.Ignore());
            cfg.CreateMap<EmployeeEvaluationItem, EmployeeEvaluationItemModel>();
        }
    }
}
