/*
 * Exercises model handlers reached by dotted names, such as Accounting., EC832., ECommerce. and
 * SchedulePro. calls, through Api.Call and Api.Ok with false as the third argument. Each test
 * seeds its own tables from JSON, most of them from the payables in PAYABLES. It then checks the
 * report rows, totals or refusals that the handlers compute from those stored records.
 */
using Newtonsoft.Json.Linq;
using Rfms.Core.Api;
using System.Linq;
using Xunit;

namespace MeasureOrderEntryService.Tests
{
    public class ModelHandlerTests
    {
        /// <summary>
        /// Three payables. A1 is 100 with 40 paid by check 1001 and is flagged. A2 is 50, paid in
        /// full online with no check number. B1, from a second supplier, is 80 with nothing paid.
        /// </summary>
        private const string PAYABLES = @"{ ""Payable"": [
            { ""SeqNum"": 1, ""SupplierNumber"": 7, ""SupplierName"": ""Mohawk"", ""InvoiceNumber"": ""A1"", ""InvoiceDate"": ""2026-01-05"", ""DueDate"": ""2026-02-05"", ""Amount"": 100, ""AmountPaid"": 40, ""AccountCode"": ""5000"", ""CheckNumber"": ""1001"", ""PaidDate"": ""2026-01-20"", ""Flagged"": true },
            { ""SeqNum"": 2, ""SupplierNumber"": 7, ""SupplierName"": ""Mohawk"", ""InvoiceNumber"": ""A2"", ""InvoiceDate"": ""2026-01-10"", ""DueDate"": ""2026-01-25"", ""Amount"": 50, ""AmountPaid"": 50, ""AccountCode"": ""5000"", ""PaidDate"": ""2026-01-22"", ""PaidOnline"": true },
            { ""SeqNum"": 3, ""SupplierNumber"": 9, ""SupplierName"": ""Shaw"", ""InvoiceNumber"": ""B1"", ""InvoiceDate"": ""2026-03-01"", ""DueDate"": ""2026-01-30"", ""Amount"": 80 } ] }";

        [Fact]
        public void DottedNamesDispatchWithDefaultParametersAndUnknownMethods()
        {
            Api.Database();
            // Appending Parameters to a report name returns that report's default parameters,
            // whose Method names the report itself.
            JToken defaults = Api.Ok("Accounting.PayablesBySupplierParameters", null, false);
            Assert.Equal("Accounting.PayablesBySupplier", (string)defaults["Method"]);

            // A dotted name with no handler comes back as an error response rather than a thrown
            // exception.
            AbstractMessageHandlerResponse unknown = Api.Call("Accounting.NoSuchReport", null, false);
            Assert.True(unknown.IsError);
            Assert.Contains("Unknown method", Api.Json(unknown).ToString());
        }

        [Fact]
        public void PayablesReportsComputeFromStoredPayables()
        {
            Api.Database(PAYABLES);
            // A2 is fully paid and is left out. B1 has the earlier due date and is listed first,
            // and A1's balance is 100 - 40 = 60.
            JToken due = Api.Ok("Accounting.PayablesDue", new { payableReportsFindModel = new { EndDate = "2026-02-28" } }, false);
            Assert.Equal(new[] { "B1", "A1" }, due.Select(r => (string)r["InvoiceNumber"]));
            Assert.Equal(60, (double)due[1]["Balance"]);

            // Supplier 7 has A1 and A2, yet one row with balance 60 comes back, since A2 owes
            // nothing.
            JToken bySupplier = Api.Ok("Accounting.PayablesBySupplier", new { payableReportsFindModel = new { SupplierNumber = 7 } }, false);
            Assert.Single(bySupplier);
            Assert.Equal(60, (double)bySupplier[0]["Balance"]);

            // Only A1 carries the Flagged mark.
            JToken flagged = Api.Ok("Accounting.PayablesFlagged", null, false);
            Assert.Equal(1, (int)flagged.Single()["SeqNum"]);

            // measureCSV returns text lines: a header, then one row per check payment. A2 has no
            // check number, so only A1's 40 appears.
            JToken csv = Api.Ok("Accounting.PayablesPaidByCheckNumber", new { findModel = new { StartDate = "2026-01-01" }, measureCSV = true }, false);
            Assert.Equal(new[] { "CheckNumber,PaidDate,SupplierNumber,SupplierName,InvoiceNumber,AmountPaid", "1001,2026-01-20,7,Mohawk,A1,40" }, csv["Lines"].Select(l => (string)l));

            // Both supplier-7 invoices use account 5000, so their payments sum to 40 + 50 = 90.
            JToken byAccount = Api.Ok("Accounting.PayablesPaidByAccountCode", new { findModel = new { AccountCode = "5000" } }, false);
            Assert.Equal(90, (double)byAccount.Single()["AmountPaid"]);
        }

        [Fact]
        public void PayablesTotalsRefuseMissingOrInvertedPeriods()
        {
            Api.Database(PAYABLES);
            // Totals need a valid period: a missing one and a start after the end are both errors.
            Assert.True(Api.Call("Accounting.PayablesTotals", null, false).IsError);
            Assert.True(Api.Call("Accounting.PayablesTotals", new { p = new { StartDate = "2026-02-01", EndDate = "2026-01-01" } }, false).IsError);

            // A 31-day range cut into 16-day periods gives two rows. Both invoices fall in the
            // first period (100 + 50 = 150) and both payments in the second (40 + 50 = 90). B1
            // lies outside the range.
            JToken totals = Api.Ok("Accounting.PayablesTotals", new { p = new { StartDate = "2026-01-01", EndDate = "2026-01-31", PeriodDays = 16 } }, false);
            Assert.Equal(2, totals.Count());
            Assert.Equal(150, (double)totals[0]["Invoiced"]);
            Assert.Equal(90, (double)totals[1]["Paid"]);
        }

        [Fact]
        public void EC832ProductsKeepTheirCostsUntilDeletedAndRollbackUndoesAChange()
        {
            Api.Database(@"{ ""EC832Product"": [ { ""RcdId"": 4, ""StyleName"": ""Berber"" } ], ""EC832Color"": [ { ""RcdId"": 1, ""ProductRcdId"": 4, ""ColorName"": ""Sand"" } ] }");
            // A cost record for product 99, which does not exist, is refused; product 4 exists, so
            // the second call succeeds.
            Assert.True(Api.Call("EC832.ProductAddCostRecord", new { model = new { ProdSeqNum = 99, Cost = 2.5 } }, false).IsError);
            Api.Ok("EC832.ProductAddCostRecord", new { model = new { ProdSeqNum = 4, Cost = 2.5 } }, false);

            JToken product = Api.Ok("ECommerce.ProductGetRecord", new { rcdId = 4 }, false);
            Assert.Equal("Sand", (string)product["Colors"][0]["ColorName"]);
            Assert.Equal(2.5, (double)product["Costs"][0]["Cost"]);

            // With rollback the delete is undone, so the product can still be read afterwards.
            Api.Ok("EC832.ProductDeleteRecord", new { rcdId = 4, rollback = true }, false);
            Api.Ok("ECommerce.ProductGetRecord", new { rcdId = 4 }, false);

            // A real delete removes the product, after which its color 1 can no longer be deleted
            // on its own.
            Api.Ok("EC832.ProductDeleteRecord", new { rcdId = 4 }, false);
            Assert.True(Api.Call("ECommerce.ProductGetRecord", new { rcdId = 4 }, false).IsError);
            Assert.True(Api.Call("EC832.ColorDeleteRecord", new { rcdId = 1 }, false).IsError);
        }

        [Fact]
        public void XTrack2RecordInUseIsKeptUnlessUsageIsIgnored()
        {
            Api.Database(@"{ ""XTRACK2"": [ { ""ID"": 3, ""Description"": ""Stairs"" } ], ""XJob"": [ { ""JobSeqNum"": 1, ""Tracking2"": 3 } ] }");
            // XTRACK2 3 is referenced by a job's Tracking2, so a plain delete is refused.
            // IgnoreUsage skips that check, and a third delete then reports the record as not
            // found.
            Assert.True(Api.Call("SchedulePro.XTRACK2DeleteRecord", new { xTRACK2_ID = 3 }, false).IsError);
            Api.Ok("SchedulePro.XTRACK2DeleteRecord", new { xTRACK2_ID = 3, IgnoreUsage = true }, false);
            Assert.Contains("was not found", Api.Json(Api.Call("SchedulePro.XTRACK2DeleteRecord", new { xTRACK2_ID = 3 }, false)).ToString());
        }

        [Fact]
        public void ReceivablesLessPaymentsAndLastYearsPurchases()
        {
            // The payable date is set 30 days before now so that it always falls within the last
            // year.
            string invoiced = Rfms.Model.Types.Date.Now.AddDays(-30).ToString();
            Api.Database(@"{ ""Customer"": [ { ""SeqNum"": 1, ""LastName"": ""Lee"" } ],
                ""Order"": [ { ""OrderNumber"": ""O000001"", ""OrderType"": ""ORDER"", ""CustSeqNum"": 1, ""OrderDate"": ""2026-01-02"", ""Lines"": [ { ""LineNumber"": 1, ""Quantity"": 2, ""UnitPrice"": 50 } ] },
                             { ""OrderNumber"": ""Q000001"", ""OrderType"": ""QUOTE"", ""CustSeqNum"": 1, ""OrderDate"": ""2026-01-02"", ""Lines"": [ { ""LineNumber"": 1, ""Quantity"": 9, ""UnitPrice"": 50 } ] } ],
                ""Payment"": [ { ""SeqNum"": 1, ""OrderNumber"": ""O000001"", ""Amount"": 30, ""Date"": ""2026-01-03"" } ],
                ""Payable"": [ { ""SeqNum"": 1, ""SupplierNumber"": 7, ""InvoiceDate"": """ + invoiced + @""", ""Amount"": 100 }, { ""SeqNum"": 2, ""SupplierNumber"": 7, ""InvoiceDate"": ""2020-01-01"", ""Amount"": 5 } ] }");
            // Only the order counts as invoiced, at 2 x 50 = 100; the quote's 9 x 50 is left out.
            // The payment of 30 leaves a balance of 70.
            JToken receivables = Api.Ok("Accounting.AccountsReceivableARTotalsQuery", new { findModel = new { CustSeqNum = 1 } }, false);
            Assert.Equal(100, (double)receivables.Single()["Invoiced"]);
            Assert.Equal(70, (double)receivables.Single()["Balance"]);
            // An as-of date earlier than the order's date leaves nothing outstanding.
            Assert.Empty(Api.Ok("Accounting.AccountsReceivableARTotalsQuery", new { findModel = new { AsOfDate = "2025-12-31" } }, false));

            // Only the payable dated 30 days back lies in the last year, giving 100; the payable
            // of 5 is older.
            Assert.Equal(100, (double)Api.Ok("Accounting.APPurchasesForLastYear", null, false).Single()["Amount"]);
        }
    }
}
