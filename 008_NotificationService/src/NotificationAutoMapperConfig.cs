namespace NotificationService
{
    using AutoMapper;

    using global::DAL.Common;
    using global::Models.Common;

    /// <summary>
    /// The AutoMapper maps the service's jobs use (SecurityUserRepository maps the users of the
    /// evaluated employees); the related entities are not mapped.
    /// </summary>
    public static class NotificationAutoMapperConfig
    {
        public static void Configure(IMapperConfigurationExpression cfg)
        {
            cfg.CreateMap<SecurityUser, SecurityUserModel>()
                .ForMember(p => p.Employee, o => o.Ignore())
                .ForMember(p => p.SecurityUserLocations, o => o.Ignore())
                .ForMember(p => p.SecUserGeneralTypes, o => o.Ignore())
                .ForMember(p => p.SecurityUserBranches, o => o.Ignore())
                .ForMember(p => p.DefaultPagesForParentMenu, o => o.Ignore());
        }
    }
}
