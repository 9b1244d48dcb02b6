/*
 * Model tests for the financial summaries and ratios, the daily product download, annualized tax
 * rates, UK countries and counties, HTML-to-RTF note conversion, and posting from Schedule Pro.
 * Each test loads small JSON tables, calls service methods by name through the ModelCalls helpers,
 * and checks totals that can be worked out from those tables. Tests that change the journal date
 * write to shared configuration before calling.
 */
using Newtonsoft.Json.Linq;
using Rfms.Database;
using Rfms.Model.Types;
using System.Linq;
using Xunit;
using static MeasureOrderEntryService.Tests.ModelCalls;

namespace MeasureOrderEntryService.Tests
{
    public class FinancialsModelTests
    {
        /// <summary>
        /// Order 1 (January, JD) sells 10 at 5 costing 3, and order 2 (February) sells 2 at 100
        /// costing 60. Payable 1 is past due with 80 outstanding, and payable 2 is not yet due.
        /// </summary>
        private const string SALES = @"{ Customer: [ { SeqNum: 1, CustomerType: 'RETAIL' }, { SeqNum: 2, CustomerType: 'BUILDER' } ],
            Product: [ { SeqNum: 4, ShowOnWeb: true, Description: 'Berber' }, { SeqNum: 5, ProductCode: 'VNL' } ], Color: [ { ProductSeqNum: 4, ColorName: 'Sand' } ],
            Order: [ { OrderNumber: 'O000001', OrderType: 'ORDER', CustSeqNum: 1, Salesperson: 'JD', OrderDate: '2026-01-02', Lines: [ { ProductSeqNum: 4, Quantity: 10, UnitPrice: 5, UnitCost: 3 } ] },
              { OrderNumber: 'O000002', OrderType: 'ORDER', CustSeqNum: 2, OrderDate: '2026-02-03', Lines: [ { ProductSeqNum: 5, Quantity: 2, UnitPrice: 100, UnitCost: 60 } ] } ],
            Payment: [ { OrderNumber: 'O000001', Amount: 30, Date: '2026-01-03' } ],
            Payable: [ { Amount: 100, AmountPaid: 20, DueDate: '2020-01-01' }, { Amount: 40, DueDate: '2999-01-01' } ],
            Inventory: [ { Quantity: 10, UnitCost: 4 } ], PurchaseOrder: [ { PONumber: 'P1', Lines: [ { Quantity: 5, Received: 2, UnitPrice: 10 } ] } ] }";

        private static readonly object JANUARY = new { find = new { DateRange = new { From = "2026-01-01", To = "2026-01-31" } } };

        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts from the same SALES
        /// data.
        /// </summary>
        public FinancialsModelTests()
        {
            Api.Database(SALES);
        }

        [Fact]
        public void CurrentTotalsAndSummariesComeFromTheStoredRecords()
        {
            JToken totals = Ok("Financials.CurrentTotals");
            // Payables 80 + 40 = 120, of which 80 is past due. Receivables 50 + 200 − 30 paid =
            // 220. Inventory 10 × 4 = 40. On order (5 − 2) × 10 = 30.
            Assert.Equal("120 80 220 10 40 30", string.Join(" ", new[] { "AccountsPayable.Balance", "AccountsPayable.PastDue", "AccountsReceivable.Balance", "Cash.Balance", "Inventory.Value", "Inventory.OnOrder" }.Select(p => totals.SelectToken(p))));
            Assert.Equal(2, (int)Ok("Financials.SummaryAP")["Invoices"]);
            // Invoiced is both orders' sales, 50 + 200.
            Assert.Equal(250, (double)Ok("Financials.SummaryAR")["Invoiced"]);
            Assert.Equal(40, (double)Ok("Financials.SummaryInventory")["Value"]);
            Fails("Financials.SummaryCash");
        }

        [Fact]
        public void SalesSummariesGroupTheRangesOrderLines()
        {
            object all = new { find = new { } };
            // Months come back in date order, one per month with sales.
            Assert.Equal(new[] { "2026-01", "2026-02" }, Ok("Financials.SummarySales", all).Select(r => (string)r["Month"]));
            JToken bySalesperson = Ok("Financials.SummarySalesperson", JANUARY).Single();
            // January holds only order 1: 10 × 5 = 50 sales, 10 × 3 = 30 cost, 20 gross profit.
            Assert.Equal("JD 50 30 20", string.Join(" ", new[] { "Salesperson", "Sales", "Cost", "GrossProfit" }.Select(f => bySalesperson[f])));
            Assert.Equal(new[] { "BUILDER", "RETAIL" }, Ok("Financials.SummaryCustomerType", all).Select(r => (string)r["CustomerType"]));
            // VNL sales are 2 × 100 from order 2.
            Assert.Equal(200, (double)Ok("Financials.SummaryProductCode", all).Single(r => (string)r["ProductCode"] == "VNL")["Sales"]);
            Fails("Financials.SummarySales");
        }

        [Fact]
        public void FinancialRatiosNeedARangeWithinTheClosedJournal()
        {
            // A January 15 journal date falls before the range's end of January 31, so the ratios
            // are refused.
            DbLogon.SystemConfiguration.AccountingSettings.JournalDate = new Date("2026-01-15");
            Assert.Contains("exceeds last journal date", Reply("Financials.FinancialRatios", JANUARY));
            DbLogon.SystemConfiguration.AccountingSettings.JournalDate = new Date("2026-01-31");
            JToken ratios = Ok("Financials.FinancialRatios", JANUARY);
            // Margin is 20 / 50 = 40 percent. 2.25 equals (220 + 40 + 10) / 120, the asserted
            // receivables, inventory and cash over payables.
            Assert.Equal(new[] { 40, 2.25 }, new[] { (double)ratios["GrossMarginPercent"], (double)ratios["CurrentRatio"] });
        }

        [Fact]
        public void DailyProductDownloadGivesTheWebProductsWithColors()
        {
            // Only product 4 has ShowOnWeb, so it alone is downloaded, with its color Sand
            // attached.
            JToken product = Ok("DataDump.DailyProductDownload").Single();
            Assert.Equal("Berber Sand", product["Description"] + " " + product["Colors"][0]["ColorName"]);
        }
    }

    public class HumanResourcesModelTests
    {
        [Fact]
        public void AnnualizedTaxRatesSaveGetListQueryAndDelete()
        {
            Api.Database("{ TaxRates: [ { SeqNum: 1, Country: 'CA', Year: 2025 } ] }");
            int seqNum = (int)Ok("HumanResources.AnnualizedTaxRatesSave", new { ModelContainer = new { Country = "US", Year = 2025, Rate = 10 } })["SeqNum"];
            Assert.Equal(10, (double)Ok("HumanResources.AnnualizedTaxRatesGet", new { seqnum = seqNum })["Rate"]);
            // Although the seeded CA record is also for 2025, the list and the year query each
            // return just the saved US record.
            Assert.Equal(seqNum, (int)Ok("HumanResources.AnnualizedTaxRatesList").Single()["SeqNum"]);
            Assert.Single(Ok("HumanResources.AnnualizedTaxRatesQuery", new { AnnualizedTaxFind = new { Year = 2025 } }));
            Assert.Contains("updated", (string)Ok("HumanResources.AnnualizedTaxRatesCheckForUpdate"));
            Ok("HumanResources.AnnualizedTaxRatesDelete", new { seqnum = seqNum });
            Fails("HumanResources.AnnualizedTaxRatesDelete", new { seqnum = seqNum });
        }

        [Fact]
        public void UKCountriesAndCountiesSaveListAndDelete()
        {
            Api.Database();
            int country = (int)Ok("Customer.UKCountrySave", new { ModelContainer = new { Name = "Wales" } })["SeqNum"];
            Ok("Customer.UKCountryDelete", new { seqnum = country });
            // Deleting an already deleted country reports the record as missing.
            Assert.Contains("Record not found", Reply("Customer.UKCountryDelete", new { seqnum = country }));
            int county = (int)Ok("Customer.UKCountySave", new { ModelContainer = new { Name = "Kent" } })["SeqNum"];
            Assert.Equal("Kent", (string)Ok("Customer.UKCountyList").Single()["Name"]);
            Ok("Customer.UKCountyDelete", new { seqnum = county });
            Fails("Customer.UKCountySave");
        }

        [Fact]
        public void HtmlNoteMakesTheRoundTripThroughRtf()
        {
            Api.Database();
            JToken note = Ok("InternalTesting.HTML", new { HtmlText = "<p>Fix <b>seam</b> &amp; <i>trim</i><br/>{today}</p>" });
            // Entities and the {today} placeholder survive the round trip, while <br/> comes back
            // as <br>.
            Assert.Equal("<p>Fix <b>seam</b> &amp; <i>trim</i><br>{today}</p>", (string)note["note"]);
            Fails("InternalTesting.HTML");
        }

        [Fact]
        public void PostFromScheduleProStoresTheCrewsProviderOnce()
        {
            Api.Database("{ Order: [ { OrderNumber: 'O000001' } ], XJob: [ { JobSeqNum: 1, OrderNumber: 'O000001', CrewName: 'Crew A', Lines: [ { JobLineNum: 3 } ] } ] }");
            object line = new { ModelJson = new { JobSeqNum = 1, JobLineNum = 3 } };
            Assert.Contains("was created for Crew A", Ok("Providers.PostFromSchedulePro", line).ToString());
            // The second post for the same job line does not create another record.
            Assert.Contains("already stored", Ok("Providers.PostFromSchedulePro", line).ToString());
            Assert.Contains("was not found", Reply("Providers.PostFromSchedulePro", new { ModelJson = new { JobSeqNum = 1, JobLineNum = 4 } }));
        }
    }
}
