/*
 * Tests CommonFunctionRepository lookups by inserting rows with codes around 6301 through the
 * CommonDb helpers and comparing what the repository returns. Each assertion builds its own
 * repository with English as the language. The payroll-closing test empties Closing and MultiClose
 * and changes the WFStartPeriodTransaction config value. It puts back start day 1 and empties
 * Closing in a finally block, because the database is shared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BLL.Common;
using Models.Base;
using Models.Common;
using Models.WorkFlow;
using Tests.Database;
using Xunit;

namespace Tests.Common
{
    /// <summary>CommonFunctionRepository: lookups of the payroll, inventory and HR tables (codes 63xx).</summary>
    public class CommonFunctionTests : CommonDb
    {
        public CommonFunctionTests(SqlServerFixture db) : base(db) { }

        CommonFunctionRepository Repo() => new CommonFunctionRepository(Cs, Languages.English);

        [Fact]
        public void TargetRequestUsage_IsFoundByAssignationCode()
        {
            Sql("INSERT INTO WF_TargetRequest (MasterRequestCode, MeasureSettingAssignationCode) VALUES (6301, 6302)");
            // The list is expected to match because 6302 has a target request; 6303 has none.
            Assert.True(Repo().CheckMeasureSettingAssHaveTargetRequest(new List<int> { 1, 6302 }));
            Assert.False(Repo().CheckMeasureSettingAssHaveTargetRequest(new List<int> { 6303 }));
        }

        [Fact]
        public void LatestClosedPayrollPeriod_IsTheLastMonthOfTheLastYear_WithTheTransactionStartDay()
        {
            // 2031/3 must win over 2031/2, inserted after it, and over 2030/12, which has the
            // higher month, so the latest closing is chosen by year and then by month.
            Sql("DELETE FROM Closing; DELETE FROM MultiClose; INSERT INTO Closing (PYear, Period) VALUES (2030, 12), (2031, 3), (2031, 2)");
            Config("WFStartPeriodTransaction", "15");
            try
            {
                // With true, the close date joins the latest month with the configured start day:
                // March 2031 and 15 give 15 March 2031.
                var close = Repo().GetMaxClosingYearMonthByConfig(true);
                Assert.Equal((2031, (byte)3, 15, (DateTime?)new DateTime(2031, 3, 15)), (close.PYear, close.Period, close.StartPeriodTransaction, close.CloseDate));
                // Without the flag, no close date is expected.
                Assert.Null(Repo().GetMaxClosingYearMonthByConfig().CloseDate);
                var top = Repo().GetMaxClosingYearMonth();
                Assert.Equal((2031, (byte)3), (top.PYear, top.Period));
                Assert.Equal((2031, (byte)3), (Repo().GetMaxClosingYearMonthForMyEmpSalaryDetail(false).PYear, Repo().GetMaxClosingYearMonthForMyEmpSalaryDetail(false).Period));
                var none = Repo().GetMaxClosingYearMonthForMyEmpSalaryDetail(true);
                // With true, the salary-detail lookup is expected to give the current year and
                // month rather than the latest closing.
                Assert.Equal((DateTime.Now.Year, (byte)DateTime.Now.Month), (none.PYear, none.Period));
                Config("WFStartPeriodTransaction", "31");
                Sql("INSERT INTO Closing (PYear, Period) VALUES (2031, 4)");
                // The latest month is now April 2031, which has no day 31, so the configured
                // lookup is expected to return null instead of a date.
                Assert.Null(Repo().GetMaxClosingYearMonthByConfig(true));
            }
            finally
            {
                Config("WFStartPeriodTransaction", "1");
                Sql("DELETE FROM Closing");
            }
        }

        [Fact]
        public void EmailNotificationLog_IsWritten_AndAFailureIsSwallowed()
        {
            Repo().SaveEmailNotificationLog(new EmailNotificationLogDto { TransactionCode = "T6301", ToUsers = "a@x", Status = true, RequestTypeId = 9, CreatedBy = 1 });
            // A 200-character TransactionCode is expected to make this write fail without
            // throwing, so only the first log row is counted.
            Repo().SaveEmailNotificationLog(new EmailNotificationLogDto { TransactionCode = new string('x', 200) });
            Assert.Equal(1, Sql<int>("SELECT COUNT(*) FROM EmailNotificationLog WHERE TransactionCode = 'T6301' AND Status = 1 AND CreationDate IS NOT NULL"));
        }

        [Fact]
        public void InventoryLookups_StoresItemsUnits()
        {
            // Store 6301 stocks only item 6301, Rice in unit 6302 Kg; item 6302, Tea in unit Box,
            // is not stocked there.
            Sql("INSERT INTO INV_Stores (StoreCode, Name) VALUES (6301, 'Main'); INSERT INTO INV_ItemUnits (UnitCode, Name) VALUES (6301, 'Box'), (6302, 'Kg');"
                + "INSERT INTO INV_Items (ItemCode, UnitCode, Name) VALUES (6301, 6302, 'Rice'), (6302, 6301, 'Tea'); INSERT INTO INV_StoreItemsData (StoreCode, ItemCode, ActualBalance) VALUES (6301, 6301, 4)");
            var repo = Repo();
            Assert.Equal("Main", repo.GetStoreById(6301).Name);
            Assert.Null(repo.GetStoreById(-1));
            Assert.Contains(repo.GetStores(), s => s.StoreCode == 6301);
            Assert.Equal(new[] { (6301, "Rice") }, repo.GetItemsByStoreCode(6301).Select(i => (i.ItemCode, i.Name)));
            Assert.Contains(repo.GetItemsByStoreCode(), i => i.ItemCode == 6301);
            Assert.Equal(6302, repo.GetItem(6302).ItemCode);
            // Kg is the unit of item 6301, the only item in store 6301; a null code is expected to
            // give at least both units inserted here.
            Assert.Equal(new[] { (6302, "Kg") }, repo.GetUnits(6301).Select(u => (u.UnitCode, u.Name)));
            Assert.True(repo.GetUnits(null).Count >= 2);
            Assert.Equal(6302, repo.GetAllUnits(6302).UnitCode);
        }

        [Fact]
        public void StockShortfall_ListsRequestedItemsTheStoreCannotCover()
        {
            // Store 6310 holds 4 of item 6311 and nothing of 6312.
            Sql("INSERT INTO INV_StoreItemsData (StoreCode, ItemCode, ActualBalance) VALUES (6310, 6311, 4)");
            StoreTransactionRequestsDetailsModel Line(int item, string name, double qty) => new StoreTransactionRequestsDetailsModel { ItemCode = item, ItemName = name, Quantity = qty };
            Assert.Equal("", Repo().GetItemsNotMatchQuantity(6310, new[] { Line(6311, "Paper", 4) }));
            // Asking for exactly 4 Paper fits, giving an empty string. 5 Paper exceeds the 4 held
            // and Ink has no stock, so both names are listed, joined by a slash and wrapped in
            // brackets.
            Assert.Equal("(Paper / Ink)", Repo().GetItemsNotMatchQuantity(6310, new[] { Line(6311, "Paper", 5), Line(6312, "Ink", 1) }));
        }

        [Fact]
        public void VendorAndCustomerLookups()
        {
            Sql("INSERT INTO WF_Vendor (VendorCode, Name) VALUES (6301, 'Acme'); INSERT INTO WF_Customer (CustomerCode, Name) VALUES (6302, 'Zed')");
            Assert.Contains(Repo().GetVendors(), v => v.VendorCode == 6301);
            Assert.Equal("Acme", Repo().GetVendorsById(6301).Name);
            Assert.Contains(Repo().GetCustomers(), c => c.CustomerCode == 6302 && c.Name == "Zed");
        }

        [Fact]
        public void HrReferenceLookups_EstablishmentsInsuranceResidence()
        {
            Sql("INSERT INTO Establishments (EstablishmentCode, Name, Arabic_Name) VALUES (6301, 'HQ', 'المقر');"
                + "INSERT INTO HealthInsuranceTypes (HealthInsuranceTypeCode, Name) VALUES (6301, 'Gold'); INSERT INTO ResidenceTypes (ResidenceTypeCode, Name) VALUES (6301, 'Family')");
            // Establishments come back as generic lookups keyed by LookUpCode, with both the name
            // and the Arabic name.
            var est = Repo().GetEstablishment().Single(e => e.LookUpCode == 6301);
            Assert.Equal(("HQ", "المقر"), (est.Name, est.Arabic_Name));
            Assert.Equal("Gold", Repo().GetHealthInsuranceTypes().Single(h => h.HealthInsuranceTypeCode == 6301).Name);
            // GetResidenceTypes takes a connection string, and the base's one is passed to it.
            Assert.Equal("Family", Repo().GetResidenceTypes(Cs).Single(r => r.ResidenceTypeCode == 6301).Name);
        }
    }
}
