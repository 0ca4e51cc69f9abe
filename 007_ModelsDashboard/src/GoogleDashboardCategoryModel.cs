/*
 * Groups a dashboard category's charts and labels, splits the charts by package name, and holds a
 * location, year and month that are set together.
 */
using System.Collections.Generic;
using System.Linq;

namespace Models.Dashboard
{
    public class GoogleDashboardCategoryModel
    {
        public int DashboardCategoryCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
        public List<DashboardChartModel> Charts { get; set; }
        /// <summary>
        /// Both lists are rebuilt on each read: empty when Charts is null or empty, otherwise
        /// matched case-insensitively on PackageName, which throws if any chart's PackageName is
        /// null; charts with other packages fall into neither list.
        /// </summary>
        public List<DashboardChartModel> ChartsPie => Charts?.Any() != true ? new List<DashboardChartModel>() : Charts.Where(p => p.PackageName.ToLower() == "corechart").ToList();

        public List<DashboardChartModel> ChartsBar => Charts?.Any() != true ? new List<DashboardChartModel>() : Charts.Where(p => p.PackageName.ToLower() == "bar").ToList();
        public bool IsVisable { get; set; }
        public List<DashboardCategoryLabelModel> Labels { get; set; }


        public byte? LocationCode { get; set; }
        public int? Year { get; set; }
        public int? Month { get; set; }
        public void SetLocationYearMonth(byte? locationCode, int? year, int? month)
        {
            this.LocationCode = locationCode;
            this.Year = year;
            this.Month = month;
        }

    }
}
