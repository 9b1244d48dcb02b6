using Newtonsoft.Json.Linq;
using Rfms.Core.Api.Products;
using Rfms.Model.Flags;
using System.Linq;
using Xunit;

namespace MeasureOrderEntryService.Tests
{
    public class UtilitiesSettingsModelTests
    {
        [Fact]
        public void LocksAreTakenListedAndFreedByTheirSession()
        {
            Api.Database();
            JToken locked = Api.Ok("Utilities.Lock", new { lock_type = "Payable", lock_param1 = 5 }, false);
            Assert.True(Api.Call("Utilities.Lock", new { lock_type = "Payable", lock_param1 = 5, usr = "bob" }, false).IsError);
            Assert.True(Api.Call("Utilities.Lock", new { lock_param1 = 5 }, false).IsError);
            Api.Ok("Utilities.Lock", new { lock_type = "Department", lock_param1 = "D1" }, false);
            Assert.Equal(new[] { "5", "D1" }, Api.Ok("Utilities.LockEntryList", null, false).Select(l => (string)l["Number"]));

            Api.Ok("Utilities.UnLock", new { lock_entry = locked["LockEntry"] }, false);
            Assert.True(Api.Call("Utilities.UnLock", new { lock_entry = locked["LockEntry"] }, false).IsError);
            Assert.True(Api.Call("Utilities.UnLock", null, false).IsError);
            Api.Ok("Utilities.UnLockList", new { lock_entry_list = Api.Ok("Utilities.LockEntryList", null, false) }, false);
            Assert.Empty(Api.Ok("Utilities.LockEntryList", null, false));
            Assert.True(Api.Call("Utilities.UnLockList", new { lock_entry_list = new object[0] }, false).IsError);
        }

        [Fact]
        public void CacheRefreshGivesTheListsAskedAndQueuesTheProductsForTheClients()
        {
            Api.Database("{\"Product\": [{\"SeqNum\": 1, \"MeasureProduct\": 1}, {\"SeqNum\": 2}], \"StandardNote\": [{\"SeqNum\": 1, \"Title\": \"Stairs\"}]}");
            JToken lists = Api.Ok("Utilities.CacheRefresh", new { refresh_list = new[] { "Products", "RecurringNotes" } }, false);
            Assert.Equal(1, (int)lists["Products"].Single()["SeqNum"]);
            Assert.Equal("Stairs", (string)lists["RecurringNotes"].Single()["Title"]);
            Assert.Equal(MeasureProductFlag.Update, Product.Get(1).MeasureProduct);
            Assert.True(Api.Call("Utilities.CacheRefresh", null, false).IsError);
        }

        [Fact]
        public void ServiceInformationUserSettingsAndSystemInformation()
        {
            Api.Database("{\"UserParameters\": [{\"Username\": \"\", \"Parameters\": {\"OrderEntry.Store\": 1, \"Print.Copies\": 2}}, {\"Username\": \"tester\", \"Parameters\": {\"OrderEntry.Store\": 3}}]}");
            Assert.Equal(Api.USER, (string)Api.Ok("Utilities.GetServiceInformation", null, false)["Username"]);
            JToken settings = Api.Ok("Settings.UserSettingList", new { section = "OrderEntry" }, false);
            Assert.Equal(3, (int)settings["OrderEntry.Store"]["Value"]);
            Assert.Null(settings["Print.Copies"]);
            Assert.Equal(2, Api.Ok("Settings.UserSettingList", null, false).Count());
            Assert.False((bool)Api.Ok("Settings.SystemInformationGetRecord", null, false)["UsePaperless"]);
        }

        [Fact]
        public void QuoteCostComparisonSetsQuotesAgainstTheOrdersOfTheirBid()
        {
            Api.Database("{\"Order\": [{\"OrderNumber\": \"Q000001\", \"OrderType\": \"QUOTE\", \"BidNumber\": 1, \"StageNum\": 2, \"EconomicSeason\": \"Spring\", \"OrderDate\": \"2026-01-05\", \"Lines\": [{\"Quantity\": 2, \"UnitCost\": 10, \"UnitPrice\": 25}]},"
                + " {\"OrderNumber\": \"O000001\", \"OrderType\": \"ORDER\", \"BidNumber\": 1, \"Lines\": [{\"Quantity\": 3, \"UnitCost\": 10, \"UnitPrice\": 25}]},"
                + " {\"OrderNumber\": \"Q000002\", \"OrderType\": \"QUOTE\", \"BidNumber\": 2, \"StageNum\": 3, \"OrderDate\": \"2026-01-05\"}]}");
            JToken row = Api.Ok("Reports.QuoteCostComparison", new { quote_stage_num = new[] { 2 }, economic_szns = new[] { "Spring" }, test_date = "2026-02-01" }, false).Single();
            Assert.Equal(new[] { 20.0, 30, 10 }, new[] { "Quoted", "Ordered", "Difference" }.Select(k => (double)row[k]));
            Assert.Equal(75, (double)Api.Ok("Reports.QuoteCostComparison", new { quote_stage_num = new[] { 2 }, use_sales_estimates = true }, false).Single()["Ordered"]);
            Assert.Equal(2, Api.Ok("Reports.QuoteCostComparison", null, false).Count());
            Assert.True(Api.Call("Reports.QuoteCostComparison", new { test_date = "2025-12-31" }, false).IsError);
        }
    }
}
