using AutoMapper;

namespace Tests.Database
{
    /// <summary>
    /// Registers every part's AutoMapper maps once per run, as the host program does at start.
    /// </summary>
    static class Mapping
    {
        static readonly object Gate = new object();
        static bool initialized;

        public static void Init()
        {
            lock (Gate)
            {
                if (initialized)
                    return;
                Mapper.Initialize(cfg =>
                {
                    BLL.Personal.PersonalAutoMapperConfig.Configure(cfg);
                    BLL.WorkFlow.WorkFlowAutoMapperConfig.Configure(cfg);
                    BLL.Appraisal.AppraisalAutoMapperConfig.Configure(cfg);
                    NotificationService.NotificationAutoMapperConfig.Configure(cfg);
                    // Last: its SecurityUser map (with the user's locations, types, branches) replaces the service's narrower one.
                    BLL.Common.CommonAutoMapperConfig.Configure(cfg);
                });
                initialized = true;
            }
        }
    }
}
