/*
 * Unit tests for the dashboard models with no database. They check how a chart date range is
 * derived from year, month and the closing period, how a category sorts its charts by package
 * name, that SetLocationYearMonth sets all three fields, that totalCount sums every other count,
 * and how resource keys turn into texts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Models.Dashboard;
using Xunit;

namespace Tests
{
    public class DashboardModelTests
    {
        /// <summary>
        /// Year 0 and month 0 give the closing month (2024-03). A year with month 0 gives the whole
        /// year. Year and month give that month, and February 2023 ends on the 28th.
        /// </summary>
        [Theory]
        [InlineData(0, 0, 2024, 3, "2024-03-01", "2024-03-31")]
        [InlineData(2023, 0, 2024, 3, "2023-01-01", "2023-12-31")]
        [InlineData(2023, 2, 2024, 3, "2023-02-01", "2023-02-28")]
        public void ChartDateRange_FollowsYearAndMonthRules(int year, int month, int closingYear, int closingMonth, string start, string end)
        {
            var range = new DashboardChartDateRangeModel(year, month, 1, closingYear, closingMonth);
            Assert.Equal(DateTime.Parse(start), range.StartDate);
            Assert.Equal(DateTime.Parse(end), range.EndDate);
        }

        [Fact]
        public void ChartDateRange_DayZeroThrows()
        {
            // A third argument of 0 throws ArgumentOutOfRangeException.
            Assert.Throws<ArgumentOutOfRangeException>(() => new DashboardChartDateRangeModel(2023, 5, 0, 2024, 3));
        }

        [Fact]
        public void Category_SplitsChartsIntoPieAndBar()
        {
            var category = new GoogleDashboardCategoryModel
            {
                Charts = new List<DashboardChartModel>
                {
                    new DashboardChartModel { DashboardChartCode = 1, PackageName = "CoreChart" },
                    new DashboardChartModel { DashboardChartCode = 2, PackageName = "Bar" },
                    new DashboardChartModel { DashboardChartCode = 3, PackageName = "gauge" },
                }
            };
            // "CoreChart" counts as pie and "Bar" as bar; "gauge" falls in neither.
            Assert.Equal(new[] { 1 }, category.ChartsPie.Select(c => c.DashboardChartCode));
            Assert.Equal(new[] { 2 }, category.ChartsBar.Select(c => c.DashboardChartCode));
            // With no charts set, ChartsPie is empty rather than null.
            Assert.Empty(new GoogleDashboardCategoryModel().ChartsPie);
        }

        [Fact]
        public void Category_SetLocationYearMonthSetsAllThree()
        {
            var category = new GoogleDashboardCategoryModel { Month = 4 };
            // A null month still overwrites the earlier 4.
            category.SetLocationYearMonth(2, 2024, null);
            Assert.Equal((byte?)2, category.LocationCode);
            Assert.Equal(2024, category.Year);
            Assert.Null(category.Month);
        }

        [Fact]
        public void RequestCount_TotalSumsEveryCount()
        {
            var counts = new RequestCountFields();
            // Takes every public property except the total, all assumed to be int.
            var properties = typeof(RequestCountFields).GetProperties().Where(p => p.Name != nameof(RequestCountFields.totalCount)).ToList();
            for (int i = 0; i < properties.Count; i++)
                properties[i].SetValue(counts, 1 << (i % 20));
            Assert.Equal(properties.Sum(p => (int)p.GetValue(counts)), counts.totalCount);
        }

        [Fact]
        public void Chart_ResourceTexts_ReadTheKeysOfTheResourceClass()
        {
            var chart = new DashboardChartModel { ResourceKeys = "Charts.Title,Charts.Other" };
            Assert.Equal(new[] { "Charts.Title", "Charts.Other" }, chart.ResourceKeysArray);
            // A known key resolves to its text and an unknown key to null; with no keys the array
            // itself is null.
            Assert.Equal(new[] { "Chart", null }, chart.ResourcesArray);
            Assert.Null(new DashboardChartModel().ResourcesArray);
        }
    }
}
