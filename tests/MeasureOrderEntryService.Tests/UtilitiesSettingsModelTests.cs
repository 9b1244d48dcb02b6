/*
 * Tests the Utilities, Settings and Reports calls through the Ok and Error helpers imported
 * statically from CommunicationCustomerModelTests. Each test seeds the data with Api.Database and
 * checks the returned JSON. The lock test takes locks, lists them and frees them, passing one
 * call's result straight into the next.
 */
using Newtonsoft.Json.Linq;
using System.Linq;
using Xunit;
using static MeasureOrderEntryService.Tests.CommunicationCustomerModelTests;

namespace MeasureOrderEntryService.Tests
{
    public class UtilitiesSettingsModelTests
    {
        [Fact]
        public void LocksAreTakenListedAndFreedByTheirSession()
        {
            Api.Database();
            JToken locked = Ok("Utilities.Lock", new { lock_type = "Payable", lock_param1 = 5 });
            // Another user cannot take a lock that is already held, and a lock without lock_type
            // is refused.
            Error("Utilities.Lock", new { lock_type = "Payable", lock_param1 = 5, usr = "bob" });
            Error("Utilities.Lock", new { lock_param1 = 5 });
            Ok("Utilities.Lock", new { lock_type = "Department", lock_param1 = "D1" });
            // Both held locks are listed in the order taken, with each lock_param1 shown as the
            // Number text.
            Assert.Equal(new[] { "5", "D1" }, Ok("Utilities.LockEntryList").Select(l => (string)l["Number"]));

            Ok("Utilities.UnLock", new { lock_entry = locked["LockEntry"] });
            // Freeing an entry twice fails, so the second UnLock is an error.
            Error("Utilities.UnLock", new { lock_entry = locked["LockEntry"] });
            // The output of LockEntryList is accepted directly as lock_entry_list, freeing the
            // remaining lock in one call.
            Ok("Utilities.UnLockList", new { lock_entry_list = Ok("Utilities.LockEntryList") });
        }

        [Fact]
        public void CacheRefreshGivesTheListsAskedAndQueuesTheProductsForTheClients()
        {
            Api.Database("{'Product': [{'SeqNum': 1, 'MeasureProduct': 1}, {'SeqNum': 2}], 'StandardNote': [{'SeqNum': 1, 'Title': 'Stairs'}]}");
            JToken lists = Ok("Utilities.CacheRefresh", new { refresh_list = new[] { "Products", "RecurringNotes" } });
            // Only the product marked MeasureProduct is returned. RecurringNotes are read from the
            // StandardNote table.
            Assert.Equal(1, (int)lists["Products"].Single()["SeqNum"]);
            Assert.Equal("Stairs", (string)lists["RecurringNotes"].Single()["Title"]);
            // The call is an error when no refresh list is given.
            Error("Utilities.CacheRefresh", null);
        }

        [Fact]
        public void ServiceInformationUserSettingsAndSystemInformation()
        {
            Api.Database("{'UserParameters': [{'Username': '', 'Parameters': {'OrderEntry.Store': 1, 'Print.Copies': 2}}, {'Username': 'tester', 'Parameters': {'OrderEntry.Store': 3}}]}");
            Assert.Equal(Api.USER, (string)Ok("Utilities.GetServiceInformation")["Username"]);
            JToken settings = Ok("Settings.UserSettingList", new { section = "OrderEntry" });
            // Store reads 3, the tester record's value over the default 1. Print.Copies lies
            // outside the OrderEntry section and is absent.
            Assert.Equal(3, (int)settings["OrderEntry.Store"]["Value"]);
            Assert.Null(settings["Print.Copies"]);
            // With no stored system record, UsePaperless reads false.
            Assert.False((bool)Ok("Settings.SystemInformationGetRecord")["UsePaperless"]);
        }

        [Fact]
        public void QuoteCostComparisonSetsQuotesAgainstTheOrdersOfTheirBid()
        {
            Api.Database("{'Order': [{'OrderNumber': 'Q000001', 'OrderType': 'QUOTE', 'BidNumber': 1, 'StageNum': 2, 'EconomicSeason': 'Spring', 'OrderDate': '2026-01-05', 'Lines': [{'Quantity': 2, 'UnitCost': 10, 'UnitPrice': 25}]},"
                + " {'OrderNumber': 'O000001', 'OrderType': 'ORDER', 'BidNumber': 1, 'Lines': [{'Quantity': 3, 'UnitCost': 10, 'UnitPrice': 25}]},"
                + " {'OrderNumber': 'Q000002', 'OrderType': 'QUOTE', 'BidNumber': 2, 'StageNum': 3, 'OrderDate': '2026-01-05'}]}");
            JToken row = Ok("Reports.QuoteCostComparison", new { quote_stage_num = new[] { 2 }, economic_szns = new[] { "Spring" }, test_date = "2026-02-01" }).Single();
            // Costs use UnitCost, not UnitPrice. The bid 1 quote gives 2 × 10 = 20 and its order
            // gives 3 × 10 = 30, so Difference = 30 − 20 = 10. The bid 2 quote is at stage 3 and
            // is filtered out.
            Assert.Equal(new[] { 20.0, 30, 10 }, new[] { "Quoted", "Ordered", "Difference" }.Select(k => (double)row[k]));
            // A test_date earlier than the quotes' OrderDate makes the report an error.
            Error("Reports.QuoteCostComparison", new { test_date = "2025-12-31" });
        }
    }
}
