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
                    BLL.Common.CommonAutoMapperConfig.Configure(cfg);
                });
                initialized = true;
            }
        }
    }
}
