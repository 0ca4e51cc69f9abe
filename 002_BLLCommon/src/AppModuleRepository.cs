// Stand-in for the product's licence check of its application modules: the licence store is not
// part of this code, so no module is ever reported as licensed and every licensed-only step stays
// off.
using System.Collections.Generic;
using BLL.Base;
using Models.Base;
using Models.Common;

namespace BLL.Common
{
    public class AppModuleRepository : BaseRepository
    {
        public AppModuleRepository(string connectionString, Languages language)
            : base(connectionString, language)
        {
        }

        /// <summary>
        /// The modules this installation holds a licence for: none, as no licence can be read.
        /// </summary>
        public List<AppModuleModel> GetLicensedAppModules()
        {
            return new List<AppModuleModel>();
        }
    }
}
