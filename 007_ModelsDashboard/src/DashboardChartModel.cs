/*
 * Describes one dashboard chart and turns its comma-separated ResourceKeys into localized strings
 * read from resource classes.
 */
using System.Linq;
using System.Resources;

namespace Models.Dashboard
{
    public class DashboardChartModel
    {
        public int DashboardChartCode { get; set; }
        public string PackageName { get; set; }
        public int ChartType { get; set; }
        public int DashboardCategoryCode { get; set; }
        public string ChartTitleEn { get; set; }
        public string ChartTitleAr { get; set; }
        public int Sequence { get; set; }
        public bool IsMain { get; set; }
        public string AreaName { get; set; }
        public string ControllerName { get; set; }
        public string ActionName { get; set; }
        public string Options { get; set; }

        public string ResourceKeys { get; set; }
        public string[] ResourceKeysArray => ResourceKeys?.Split(',');

        /// <summary>
        /// Each key is split at dots: the first part names a type under Models.Dashboard.Resources
        /// and the second names the string, so "Labels.Total" reads Total from
        /// Models.Dashboard.Resources.Labels. A key with no dot throws IndexOutOfRangeException, an
        /// unknown type name makes the ResourceManager constructor throw, and the lookup runs again
        /// on every access.
        /// </summary>
        public string[] ResourcesArray => ResourceKeysArray?.Select(p => new ResourceManager(System.Type.GetType("Models.Dashboard.Resources." + p.Split('.')[0])).GetString(p.Split('.')[1])).ToArray();

        public int SecurityPrivilegeID { get; set; }
        public bool IsVisable { get; set; }
        public int BootstrapColumnsCount { get; set; }

    }
}
