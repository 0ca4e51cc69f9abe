/*
 * Registers AutoMapper maps between data entity classes and model classes for delegations and
 * their details and sections, budgets, employee groups and their memberships, raw attendance
 * check-in/out records, and machines. The caller passes in a configuration expression and
 * Configure adds each map to it. Most types get a map in each direction. Maps toward entities
 * ignore navigation properties and some keys and audit fields. Maps toward models ignore
 * display-only fields, so the mapper leaves those unset.
 */
using AutoMapper;
using DAL.Personal;
using Models.Personal;
using Models.Attendance;

namespace BLL.Personal
{
    public static class PersonalAutoMapperConfig
    {
        public static void Configure(IMapperConfigurationExpression cfg)
        {
            // Ignoring Employee, DelegatorEmployee and the detail and section collections means
            // that mapping a model never builds or attaches related entities.
            cfg.CreateMap<EmpDelegationModel, Emp_Delegation>().ForMember(p => p.Employee, options => options.Ignore())
                .ForMember(p => p.DelegatorEmployee, options => options.Ignore()).ForMember(p => p.Emp_DelegationDetail, options => options.Ignore()).ForMember(p => p.Emp_DelegationSection, options => options.Ignore());
            // The detail and section collections are converted element by element through the
            // detail and section maps registered below. EmployeeName and DelegationName are not
            // filled by the mapper.
            cfg.CreateMap<Emp_Delegation, EmpDelegationModel>().ForMember(p => p.EmployeeName, options => options.Ignore())
                .ForMember(p => p.DelegationName, options => options.Ignore()).ForMember(p => p.Emp_DelegationDetail, options => options.MapFrom(p => p.Emp_DelegationDetail))
                .ForMember(p => p.Emp_DelegationSection, options => options.MapFrom(p => p.Emp_DelegationSection));
            cfg.CreateMap<Emp_DelegationDetail, EmpDelegationDetailModel>().ForMember(p => p.RequestTypeName, options => options.Ignore()).ForMember(p => p.Ischecked, options => options.Ignore());
            cfg.CreateMap<EmpDelegationDetailModel, Emp_DelegationDetail>().ForMember(p => p.Emp_Delegation, options => options.Ignore());
            cfg.CreateMap<Budget, BudgetModel>();
            cfg.CreateMap<Emp_DelegationSection, EmpDelegationSectionModel>().ForMember(p => p.SectionName, options => options.Ignore());
            cfg.CreateMap<EmpDelegationSectionModel, Emp_DelegationSection>().ForMember(p => p.Emp_Delegation, options => options.Ignore()).ForMember(p => p.Section, options => options.Ignore());
            cfg.CreateMap<EmployeeGroup, EmployeeGroupModel>();
            // The mapper never writes the EmployeeGroupCode key, the modification audit fields or
            // the membership collection. When a model is mapped onto an existing entity, those
            // values stay as they were.
            cfg.CreateMap<EmployeeGroupModel, EmployeeGroup>().ForMember(p => p.EmployeeGroupCode, options => options.Ignore()).ForMember(p => p.ModificationDate, options => options.Ignore()).ForMember(p => p.ModifiedBy, options => options.Ignore()).ForMember(p => p.Employee_EmployeeGroup, options => options.Ignore());
            cfg.CreateMap<Employee_EmployeeGroup, Employee_EmployeeGroupModel>();
            // Mapping a membership model never writes its key or attaches Employee or
            // EmployeeGroup objects.
            cfg.CreateMap<Employee_EmployeeGroupModel, Employee_EmployeeGroup>().ForMember(p => p.Employee, options => options.Ignore()).ForMember(p => p.Employee_EmployeeGroupCode, options => options.Ignore()).ForMember(p => p.EmployeeGroup, options => options.Ignore());

            // The employee names, MDT, MachineName and IsSelected are not filled from the entity.
            cfg.CreateMap<TimeCheckInOutPureData, TimeCheckInOutPureDataModel>().ForMember(p => p.EmployeeNameAr, options => options.Ignore()).ForMember(p => p.EmployeeNameEn, options => options.Ignore()).ForMember(p => p.MDT, options => options.Ignore()).ForMember(p => p.MachineName, options => options.Ignore()).ForMember(p => p.IsSelected, options => options.Ignore());
            cfg.CreateMap<TimeCheckInOutPureDataModel, TimeCheckInOutPureData>();
            cfg.CreateMap<Machine, MachineModel>();
            cfg.CreateMap<MachineModel, Machine>();
        }
    }
}
