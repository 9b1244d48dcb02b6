using Newtonsoft.Json.Linq;
using Rfms.Database;
using Rfms.Model.Types;
using System.Linq;
using Xunit;

namespace MeasureOrderEntryService.Tests
{
    public class FinancialsModelTests
    {
        private const string SALES = @"{ ""Customer"": [ { ""SeqNum"": 1, ""CustomerType"": ""RETAIL"" }, { ""SeqNum"": 2, ""CustomerType"": ""BUILDER"" } ],
            ""Product"": [ { ""SeqNum"": 4, ""ProductCode"": ""CPT"", ""ShowOnWeb"": true, ""Description"": ""Berber"" }, { ""SeqNum"": 5, ""ProductCode"": ""VNL"" } ],
            ""Color"": [ { ""SeqNum"": 1, ""ProductSeqNum"": 4, ""ColorName"": ""Sand"" } ],
            ""Order"": [ { ""OrderNumber"": ""O000001"", ""OrderType"": ""ORDER"", ""CustSeqNum"": 1, ""Salesperson"": ""JD"", ""OrderDate"": ""2026-01-02"",
                ""Lines"": [ { ""LineNumber"": 1, ""ProductSeqNum"": 4, ""Quantity"": 10, ""UnitPrice"": 5, ""UnitCost"": 3, ""Taxable"": false } ] },
              { ""OrderNumber"": ""O000002"", ""OrderType"": ""ORDER"", ""CustSeqNum"": 2, ""Salesperson"": ""KL"", ""OrderDate"": ""2026-02-03"",
                ""Lines"": [ { ""LineNumber"": 1, ""ProductSeqNum"": 5, ""Quantity"": 2, ""UnitPrice"": 100, ""UnitCost"": 60, ""Taxable"": false } ] } ],
            ""Payment"": [ { ""SeqNum"": 1, ""OrderNumber"": ""O000001"", ""Amount"": 30, ""Date"": ""2026-01-03"" } ],
            ""Payable"": [ { ""SeqNum"": 1, ""SupplierNumber"": 7, ""Amount"": 100, ""AmountPaid"": 20, ""DueDate"": ""2020-01-01"" }, { ""SeqNum"": 2, ""SupplierNumber"": 7, ""Amount"": 40, ""DueDate"": ""2999-01-01"" } ],
            ""Inventory"": [ { ""SeqNum"": 1, ""Quantity"": 10, ""UnitCost"": 4 } ],
            ""PurchaseOrder"": [ { ""PONumber"": ""P1"", ""Lines"": [ { ""LineNumber"": 1, ""Quantity"": 5, ""Received"": 2, ""UnitPrice"": 10 } ] } ] }";

        [Fact]
        public void CurrentTotalsComeFromPayablesReceivablesPaymentsAndStock()
        {
            Api.Database(SALES);
            JToken totals = Api.Ok("Financials.CurrentTotals", null, false);
            Assert.Equal(new[] { 120.0, 80.0 }, new[] { (double)totals["AccountsPayable"]["Balance"], (double)totals["AccountsPayable"]["PastDue"] });
            Assert.Equal(220, (double)totals["AccountsReceivable"]["Balance"]);
            Assert.Equal(10, (double)totals["Cash"]["Balance"]);
            Assert.Equal(new[] { 40.0, 30.0 }, new[] { (double)totals["Inventory"]["Value"], (double)totals["Inventory"]["OnOrder"] });
            Assert.Equal(2, (int)Api.Ok("Financials.SummaryAP", null, false)["Invoices"]);
            Assert.Equal(250, (double)Api.Ok("Financials.SummaryAR", null, false)["Invoiced"]);
            Assert.Equal(30, (double)Api.Ok("Financials.SummaryInventory", null, false)["OnOrder"]);
            Assert.True(Api.Call("Financials.SummaryCash", null, false).IsError);
        }

        [Fact]
        public void SalesSummariesGroupTheRangesOrderLines()
        {
            Api.Database(SALES);
            object january = new { find = new { DateRange = new { From = "2026-01-01", To = "2026-01-31" } } };
            object all = new { find = new { } };
            Assert.Equal(new[] { "2026-01", "2026-02" }, Api.Ok("Financials.SummarySales", all, false).Select(r => (string)r["Month"]));
            JToken bySalesperson = Api.Ok("Financials.SummarySalesperson", january, false).Single();
            Assert.Equal(new[] { 50.0, 30.0, 20.0 }, new[] { "Sales", "Cost", "GrossProfit" }.Select(f => (double)bySalesperson[f]));
            Assert.Equal(new[] { "BUILDER", "RETAIL" }, Api.Ok("Financials.SummaryCustomerType", all, false).Select(r => (string)r["CustomerType"]));
            Assert.Equal(200, (double)Api.Ok("Financials.SummaryProductCode", all, false).Single(r => (string)r["ProductCode"] == "VNL")["Sales"]);
            Assert.True(Api.Call("Financials.SummarySales", null, false).IsError);
        }

        [Fact]
        public void FinancialRatiosNeedARangeWithinTheClosedJournal()
        {
            Api.Database(SALES);
            object january = new { find = new { DateRange = new { From = "2026-01-01", To = "2026-01-31" } } };
            DbLogon.SystemConfiguration.AccountingSettings.JournalDate = new Date("2026-01-15");
            Assert.Contains("exceeds last journal date", Api.Json(Api.Call("Financials.FinancialRatios", january, false)).ToString());
            DbLogon.SystemConfiguration.AccountingSettings.JournalDate = new Date("2026-01-31");
            JToken ratios = Api.Ok("Financials.FinancialRatios", january, false);
            Assert.Equal(40, (double)ratios["GrossMarginPercent"]);
            Assert.Equal(2.25, (double)ratios["CurrentRatio"]);
        }

        [Fact]
        public void DailyProductDownloadGivesTheProductsShownOnTheWebWithTheirColors()
        {
            Api.Database(SALES);
            JToken product = Api.Ok("DataDump.DailyProductDownload", null, false).Single();
            Assert.Equal("Berber", (string)product["Description"]);
            Assert.Equal("Sand", (string)product["Colors"][0]["ColorName"]);
        }
    }

    public class HumanResourcesModelTests
    {
        [Fact]
        public void AnnualizedTaxRatesSaveGetListQueryAndDelete()
        {
            Api.Database(@"{ ""TaxRates"": [ { ""SeqNum"": 1, ""Country"": ""CA"", ""Year"": 2025, ""Rate"": 15 } ] }");
            int seqNum = (int)Api.Ok("HumanResources.AnnualizedTaxRatesSave", new { ModelContainer = new { Country = "US", Year = 2025, IncomeFrom = 0, IncomeTo = 11000, Rate = 10 } }, false)["SeqNum"];
            Assert.Equal(10, (double)Api.Ok("HumanResources.AnnualizedTaxRatesGet", new { seqnum = seqNum }, false)["Rate"]);
            Assert.Equal(seqNum, (int)Api.Ok("HumanResources.AnnualizedTaxRatesList", null, false).Single()["SeqNum"]);
            Assert.Single(Api.Ok("HumanResources.AnnualizedTaxRatesQuery", new { AnnualizedTaxFind = new { Year = 2025 } }, false));
            Assert.Empty(Api.Ok("HumanResources.AnnualizedTaxRatesQuery", new { AnnualizedTaxFind = new { Year = 2024 } }, false));

            Assert.Contains("updated", (string)Api.Ok("HumanResources.AnnualizedTaxRatesCheckForUpdate", null, false));
            Assert.Single(Api.Ok("HumanResources.AnnualizedTaxRatesList", null, false));

            Api.Ok("HumanResources.AnnualizedTaxRatesDelete", new { seqnum = seqNum }, false);
            Assert.True(Api.Call("HumanResources.AnnualizedTaxRatesDelete", new { seqnum = seqNum }, false).IsError);
        }

        [Fact]
        public void UKCountriesAndCountiesSaveListAndDelete()
        {
            Api.Database();
            int country = (int)Api.Ok("Customer.UKCountrySave", new { ModelContainer = new { Name = "Wales" } }, false)["SeqNum"];
            Api.Ok("Customer.UKCountryDelete", new { seqnum = country }, false);
            Assert.Contains("Record not found", Api.Json(Api.Call("Customer.UKCountryDelete", new { seqnum = country }, false)).ToString());

            int county = (int)Api.Ok("Customer.UKCountySave", new { ModelContainer = new { Name = "Kent" } }, false)["SeqNum"];
            Assert.Equal("Kent", (string)Api.Ok("Customer.UKCountyList", null, false).Single()["Name"]);
            Api.Ok("Customer.UKCountyDelete", new { seqnum = county }, false);
            Assert.Empty(Api.Ok("Customer.UKCountyList", null, false));
            Assert.True(Api.Call("Customer.UKCountySave", null, false).IsError);
        }

        [Fact]
        public void HtmlNoteMakesTheRoundTripThroughRtf()
        {
            Api.Database();
            JToken note = Api.Ok("InternalTesting.HTML", new { HtmlText = "<p>Fix <b>seam</b> &amp; <i>trim</i><br/>{today}</p>" }, false);
            Assert.Equal("<p>Fix <b>seam</b> &amp; <i>trim</i><br>{today}</p>", (string)note["note"]);
            Assert.True(Api.Call("InternalTesting.HTML", null, false).IsError);
        }

        [Fact]
        public void PostFromScheduleProStoresTheCrewsProviderRecordOnce()
        {
            Api.Database(@"{ ""Order"": [ { ""OrderNumber"": ""O000001"", ""OrderType"": ""ORDER"" } ],
                ""XJob"": [ { ""JobSeqNum"": 1, ""OrderNumber"": ""O000001"", ""CrewName"": ""Crew A"", ""Lines"": [ { ""JobLineNum"": 3 } ] } ] }");
            Assert.Contains("was created for Crew A", Api.Ok("Providers.PostFromSchedulePro", new { ModelJson = new { JobSeqNum = 1, JobLineNum = 3 } }, false).ToString());
            Assert.Contains("already stored", Api.Ok("Providers.PostFromSchedulePro", new { ModelJson = new { JobSeqNum = 1, JobLineNum = 3 } }, false).ToString());
            Assert.Single(Rfms.Model.Common.Installer.List());
            Assert.Contains("was not found", Api.Json(Api.Call("Providers.PostFromSchedulePro", new { ModelJson = new { JobSeqNum = 1, JobLineNum = 4 } }, false)).ToString());
        }
    }
}
