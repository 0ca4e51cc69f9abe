/*
 * Registers the maps between workflow data entities and their models on a configuration expression
 * that the caller passes in; nothing here builds or validates a mapper. Most pairs map both ways
 * through ReverseMap, but a few are one-way: entity to model for vacation requests, time
 * permission types and the common project contract model, and model to entity for disclaimer
 * signatures and finger area employees.
 */
using AutoMapper;
using DAL.WorkFlow;
using Models.WorkFlow;

namespace BLL.WorkFlow
{
    public static class WorkFlowAutoMapperConfig
    {
        public static void Configure(IMapperConfigurationExpression cfg)
        {
            cfg.CreateMap<WF_VacationRequest, CombinedVacationsRequestModel>();
            cfg.CreateMap<WF_VacationRequestSignature, CombinedVacationsRequestSignatureModel>().ReverseMap();
            cfg.CreateMap<DisclaimerRequestSignatureModel, WF_DisclaimerRequestSignature>();
            cfg.CreateMap<FingerArea, FingerAreaModel>().ReverseMap();
            cfg.CreateMap<FingerAreaPoint, FingerAreaPointModel>().ReverseMap();
            cfg.CreateMap<FingerAreaProjectDetail, FingerAreaProjectDetailModel>().ReverseMap();
            cfg.CreateMap<FingerAreaEmployeeModel, FingerAreaEmployee>();
            // The two member names differ, so ForMember is what carries the split details across;
            // each element goes through the WF_LoanRequestSplitDetail map below, and mapping a
            // request with details fails if that map is removed.
            cfg.CreateMap<WF_LoanRequest, LoanRequestModel>().ForMember(p => p.LoanRequestSplitDetail, o => o.MapFrom(s => s.WF_LoanRequestSplitDetail)).ReverseMap();
            cfg.CreateMap<WF_LoanRequestSplitDetail, LoanRequestSplitDetailModel>().ReverseMap();
            cfg.CreateMap<WF_RequestsFile, RequestsFileModel>().ReverseMap();
            cfg.CreateMap<WF_OvertimeType, OvertimeTypeModel>().ReverseMap();
            cfg.CreateMap<TimePermissionsType, TimePermissionsTypeModel>();
            cfg.CreateMap<WF_letterTypes, letterTypeModel>().ReverseMap();
            cfg.CreateMap<WF_LetterAuthority, LetterAuthorityModel>().ReverseMap();
            cfg.CreateMap<WF_TaskForceDirection, TaskForceDirectionModel>().ReverseMap();
            cfg.CreateMap<ProjectContract, ProjectsContractModel>().ReverseMap();
            cfg.CreateMap<ProjectContract, Models.Common.ProjectContractModel>();
            // The steps of a track are read into the model by TrackRepository itself, with their
            // display names, so the map leaves the model's step list empty.
            cfg.CreateMap<WF_Track, TrackModel>().ForMember(p => p.WF_TrackDetail, o => o.Ignore());
            // Declared apart from the map above rather than through ReverseMap, so its Ignore does
            // not apply here and a model's WF_TrackDetail list is copied to a same-named entity
            // member through the TrackDetailModel map.
            cfg.CreateMap<TrackModel, WF_Track>();
            cfg.CreateMap<WF_TrackDetail, TrackDetailModel>();
            cfg.CreateMap<TrackDetailModel, WF_TrackDetail>();
            cfg.CreateMap<WF_TrackLevels, TrackLevelsModel>().ReverseMap();
            cfg.CreateMap<WF_TrackGeneralTypes, TrackGeneralTypesModel>().ReverseMap();
            cfg.CreateMap<WF_TrackNationalities, TrackNationalitiesModel>().ReverseMap();
            cfg.CreateMap<WF_TrackMaxDays, TrackMaxDaysModel>().ReverseMap();
            cfg.CreateMap<WF_TrackMaxDaysDetail, TrackMaxDaysDetailModel>().ReverseMap();
        }
    }
}
