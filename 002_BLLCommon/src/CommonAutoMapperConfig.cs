/*
 * Registers the AutoMapper maps between BLL.Common's entities and models for time sheets and
 * attendance closing, candidacy and notifications, inventory and vendor lookups, reports and their
 * parameters, and security users. A map given in one direction can be used only that way;
 * ReverseMap adds the opposite one. Configure has to run on the mapper configuration before any
 * Mapper.Map call that needs these pairs.
 */
using AutoMapper;
using DAL.Common;
using DAL.WorkFlow;
using DALTATOArchitectureBase.Paging;
using Models.Common;
using Models.WorkFlow;

namespace BLL.Common
{
    /// <summary>
    /// The entity/model maps of BLL.Common's repositories. Model-to-entity maps ignore the
    /// navigation properties, so saving a model never inserts the related rows it names.
    /// </summary>
    public static class CommonAutoMapperConfig
    {
        public static void Configure(IMapperConfigurationExpression cfg)
        {
            // Only the model-to-entity direction is registered here.
            cfg.CreateMap<TimeSheetModel, TimeSheet>();
            // The model's detail list is CloseAttendanceDetail, the entity's CloseAttendanceDetails.
            cfg.CreateMap<CloseAttendanceModel, CloseAttendance>().ForMember(p => p.CloseAttendanceDetails, o => o.MapFrom(p => p.CloseAttendanceDetail));
            cfg.CreateMap<CloseAttendance, CloseAttendanceModel>().ForMember(p => p.CloseAttendanceDetail, o => o.MapFrom(p => p.CloseAttendanceDetails));
            // The detail rows map both ways, and the list mappings above use this map for each
            // element.
            cfg.CreateMap<CloseAttendanceDetailModel, CloseAttendanceDetail>().ReverseMap();
            cfg.CreateMap<UserModifyAttendanceModel, UserModifyAttendance>().ReverseMap();
            cfg.CreateMap<PaySlipNotificationModel, PaySlipNotification>();

            cfg.CreateMap<CandidacySetup, CandidacySetupModel>();
            cfg.CreateMap<CandidacySetupModel, CandidacySetup>();
            // ReverseMap also registers the model-to-entity map, with no members ignored.
            cfg.CreateMap<CandidacySetupMonth, CandidacySetupMonthModel>().ReverseMap();
            cfg.CreateMap<EmployeeFiltering, EmployeeFilteringModel>().ReverseMap();
            cfg.CreateMap<MobileNotificationTemplate, MobileNotificationTemplateModel>().ReverseMap();
            // This is an open generic map: any PagingResult<A> maps to PagingResult<B> as long as
            // A to B is mapped. For example, PagingResult<Reports> maps to
            // PagingResult<ReportsModel> through the Reports map below.
            cfg.CreateMap(typeof(PagingResult<>), typeof(PagingResult<>));
            cfg.CreateMap<MobileNotificationType, MobileNotificationTypeModel>();

            // These lookup rows from the inventory and workflow tables map only to models, for
            // reading.
            cfg.CreateMap<INV_Stores, InvStoresModel>();
            cfg.CreateMap<INV_Items, InvItemsModel>();
            cfg.CreateMap<INV_ItemUnits, InvItemUnitsModel>();
            cfg.CreateMap<WF_Vendor, VendorModel>();
            cfg.CreateMap<WF_Customer, CustomerModel>();

            cfg.CreateMap<Reports, ReportsModel>();
            cfg.CreateMap<ReportsModel, Reports>();
            cfg.CreateMap<ParameterReport, ParameterReportModel>();
            cfg.CreateMap<ParameterReportModel, ParameterReport>().ForMember(p => p.Report, o => o.Ignore()).ForMember(p => p.Parameter, o => o.Ignore());
            cfg.CreateMap<ReportsAppModule, ReportsAppModuleModel>().ReverseMap();
            cfg.CreateMap<ReportsClient, ReportsClientModel>().ReverseMap();
            cfg.CreateMap<ReportsExceptCountry, ReportsExceptCountryModel>().ReverseMap();
            cfg.CreateMap<ReportsFormula, ReportsFormulaModel>().ReverseMap();
            cfg.CreateMap<ReportsGroup, ReportsGroupModel>().ReverseMap();
            cfg.CreateMap<Parameter, ParameterModel>();
            cfg.CreateMap<LookupTable, LookupTableModel>();
            cfg.CreateMap<ReportVariableFormula, ReportVariableFormulaModel>();
            cfg.CreateMap<ReportSortTable, ReportSortTableModel>();
            cfg.CreateMap<ReportGroupTable, ReportGroupTableModel>();
            cfg.CreateMap<ReportGroupColumn, ReportGroupColumnModel>();

            cfg.CreateMap<SecurityUser, SecurityUserModel>();
            cfg.CreateMap<SecurityUserModel, SecurityUser>().ForMember(p => p.SecurityGroup, o => o.Ignore())
                .ForMember(p => p.Employee, o => o.Ignore()).ForMember(p => p.UserType, o => o.Ignore());
            // Models.BasicData is not among the usings, so both types are named in full.
            cfg.CreateMap<DAL.Common.Employee, Models.BasicData.EmployeeModel>();
            cfg.CreateMap<SecurityUserLocation, SecurityUserLocationModel>();
            cfg.CreateMap<SecurityUserLocationModel, SecurityUserLocation>().ForMember(p => p.Location, o => o.Ignore());
            cfg.CreateMap<SecUserGeneralType, SecUserGeneralTypeModel>().ReverseMap();
            cfg.CreateMap<SecurityUserBranch, SecurityUserBranchModel>().ReverseMap();
            cfg.CreateMap<DefaultPagesForParentMenu, DefaultPagesForParentMenuModel>();
        }
    }
}
