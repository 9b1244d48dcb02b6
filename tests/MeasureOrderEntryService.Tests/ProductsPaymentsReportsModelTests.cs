/*
 * Exercises the product-setup, payment, pickup, template, product-set and report API methods end
 * to end. Each test seeds a fresh database through Api.Database, calls methods by name through Ok
 * or Error, and checks the JSON they return or the data file they write. ORDERS is a shared
 * fixture whose numbers feed several tests: O000001 totals 220 (10×20 + 4×5) with cost 128 and a
 * 150 payment, O000002 is billed and dated 2025, O000003 is voided, O000004 is a C-type adjustment
 * of O000001, and Q000001 is a quote. Encrypt produces the encoded credentials that the
 * merchant-account test sends.
 */
using Newtonsoft.Json.Linq;
using Rfms.Core.Api;
using Rfms.Database;
using Rfms.Model.Flags;
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Xunit;

namespace MeasureOrderEntryService.Tests
{
    public class ProductsPaymentsReportsModelTests
    {
        /// <summary>
        /// Tests change this fixture only by text replacement, as the card test does to insert a
        /// TokenInfo table ahead of Customer, so its key names must stay exactly as written; the
        /// report and pickup assertions depend on the line prices, costs and flags below.
        /// </summary>
        private const string ORDERS = @"{
            'Customer': [ { 'SeqNum': 5, 'CompanyName': 'Acme' } ],
            'Order': [
                { 'OrderNumber': 'O000001', 'OrderType': 1, 'CustSeqNum': 5, 'Salesperson': 'ANN', 'Branch': '1', 'OrderDate': '2026-03-02',
                  'Lines': [ { 'LineNumber': 1, 'ItemNumber': 'BERBER', 'Quantity': 10, 'UnitPrice': 20, 'UnitCost': 12 },
                             { 'LineNumber': 2, 'ItemNumber': 'PAD', 'Quantity': 4, 'UnitPrice': 5, 'UnitCost': 2, 'Delivered': true } ] },
                { 'OrderNumber': 'O000002', 'OrderType': 1, 'CustSeqNum': 5, 'Salesperson': 'BOB', 'Branch': '2', 'OrderDate': '2025-03-05', 'Billed': true,
                  'Lines': [ { 'LineNumber': 1, 'Quantity': 1, 'UnitPrice': 100, 'UnitCost': 70 } ] },
                { 'OrderNumber': 'O000003', 'OrderType': 1, 'CustSeqNum': 5, 'Salesperson': 'ANN', 'OrderDate': '2026-03-09', 'Voided': true,
                  'Lines': [ { 'LineNumber': 1, 'Quantity': 1, 'UnitPrice': 50 } ] },
                { 'OrderNumber': 'O000004', 'OrderType': 1, 'CustSeqNum': 5, 'Salesperson': 'ANN', 'OrderDate': '2026-03-10', 'OriginalOrder': 'O000001', 'Inv_Type': 'C',
                  'Lines': [ { 'LineNumber': 1, 'Quantity': 1, 'UnitPrice': 15 } ] },
                { 'OrderNumber': 'Q000001', 'OrderType': 2, 'CustSeqNum': 5, 'Salesperson': 'ANN', 'OrderDate': '2026-03-03',
                  'Lines': [ { 'LineNumber': 1, 'Quantity': 2, 'UnitPrice': 40, 'UnitCost': 25 } ] } ],
            'Payment': [ { 'SeqNum': 1, 'OrderNumber': 'O000001', 'Amount': 150, 'Date': '2026-03-02', 'LastFour': '4242' } ],
            'CustomerPickup': [ { 'SeqNum': 1, 'InvoiceNumber': 'O000001', 'Cashier': 'KIM', 'Lines': [ { 'LineNumber': 2, 'Quantity': 4 } ] } ] }";

        /// <summary>
        /// Returns the result of a call expected to succeed, passing false as the third argument
        /// just as Error does with Api.Call, so both helpers reach the API the same way.
        /// </summary>
        private static JToken Ok(string method, object parameters = null)
        {
            return Api.Ok(method, parameters, false);
        }

        /// <summary>
        /// Makes a call that must fail and returns its JSON text for message checks; a null
        /// response also counts as failure and yields an empty string, so a later Contains check
        /// fails instead of throwing.
        /// </summary>
        private static string Error(string method, object parameters = null)
        {
            AbstractMessageHandlerResponse response = Api.Call(method, parameters, false);
            Assert.True(response == null || response.IsError, method);
            return (response == null) ? "" : Api.Json(response).ToString();
        }

        /// <summary>
        /// Runs the same save, get, list, delete cycle for each setup table; the second argument is
        /// the property that wraps the record when saving, and the third is the name the get and
        /// delete methods take for the ID, which differs between the two families of methods.
        /// </summary>
        [Theory]
        [InlineData("FiberManufacturer", "FiberManufacturerRecord", "key")]
        [InlineData("Warranty", "warranty", "key")]
        [InlineData("SeamSealer", "seam_sealer", "key")]
        [InlineData("Backing", "backing", "key")]
        [InlineData("SampleType", "sample_type", "key")]
        [InlineData("ShipWeightUOM", "ship_weight_uom", "key")]
        [InlineData("ColorType", "color_type", "key")]
        [InlineData("Adhesive", "AdhesiveRecord", "RecordId")]
        [InlineData("Fiber", "FiberRecord", "RecordId")]
        public void SetupRecordsAreSavedListedAndDeleted(string record, string model, string keyParameter)
        {
            Api.Database();
            JToken saved = Ok("Product." + record + "SaveRecord", new JObject { [model] = new JObject { ["Description"] = "First" } });
            // The ID returned by the save is fed back as the key, so get and delete work only if
            // save reports the stored ID.
            JObject byKey = new JObject { [keyParameter] = saved["ID"] };
            Assert.Equal("First", (string)Ok("Product." + record + "GetRecord", byKey)["Description"]);
            // The database starts empty, so exactly one listed record shows the save added one
            // row.
            Assert.Single(Ok("Product." + record + "ListRecords"));
            Ok("Product." + record + "DeleteRecord", byKey);
            Assert.Contains("not found", Error("Product." + record + "GetRecord", byKey));
            // Saving with no parameters fails with a message that includes (null).
            Assert.Contains("(null)", Error("Product." + record + "SaveRecord"));
        }

        [Fact]
        public void ASetupRecordInUseIsKeptUnlessForcedOffItsProductsOrColors()
        {
            // Product 1 points at adhesive 2 and color 3 at color type 4, so each setup record has
            // exactly one user.
            Api.Database("{ 'Product': [ { 'SeqNum': 1, 'AdhesiveID': 2 } ], 'Adhesive': [ { 'ID': 2 } ], 'Color': [ { 'SeqNum': 3, 'ColorTypeID': 4 } ], 'ColorType': [ { 'ID': 4 } ] }");
            // Without a force flag the delete is refused and the message counts the users.
            Assert.Contains("used by 1 product", Error("Product.AdhesiveDeleteRecord", new { RecordId = 2 }));
            Ok("Product.AdhesiveDeleteRecord", new { RecordId = 2, ForceDelete = true });
            // The forced delete sets the product's reference to 0 instead of leaving it pointing
            // at the removed adhesive.
            Assert.Equal(0, (int)Ok("Products.GetProduct", new { ProductId = 1 })["AdhesiveID"]);
            Assert.Contains("used by 1 color", Error("Product.ColorTypeDeleteRecord", new { key = 4 }));
            // The color-type family takes the force flag in snake case, matching its key
            // parameter.
            Ok("Product.ColorTypeDeleteRecord", new { key = 4, force_delete = true });
            Assert.Contains("product not found", Error("Products.GetProduct", new { ProductId = 9 }));
        }

        [Fact]
        public void MerchantAccountsAreSetForTheSystemAndStores()
        {
            string folder = Api.Database("{ 'Store': [ { 'StoreNumber': 1, 'Name': 'Main' } ] }");
            Ok("Payment.SetPrimaryMerchantId", new { MerchantId = "M-100" });
            // Reinitializing from the database folder reloads the system configuration, so the
            // assertion reads the merchant ID as saved.
            DbLogon.Initialize(folder, Api.USER, UnitTestDatabase.RfmsData);
            Assert.Equal("M-100", DbLogon.SystemConfiguration.PaymentSettings.PrimaryMerchantId);

            // The user name and password are sent encrypted, yet the store row read straight from
            // the data file holds them as plain text, so the handler has to decrypt them with the
            // same key and IV that Encrypt uses.
            Ok("Payment.UpdateMerchantId", new { StoreNumber = 1, MerchantId = "M-1", MerchantUserName = Encrypt("shop"), MerchantPw = Encrypt("secret") });
            JObject store = (JObject)JObject.Parse(File.ReadAllText(Path.Combine(folder, DbLogon.DATA_FILE)))["Tables"]["Store"][0];
            Assert.Equal(new[] { "M-1", "shop", "secret" }, new[] { (string)store["MerID"], (string)store["MerUserName"], (string)store["MerPW"] });
            Assert.Contains("store '2' was not found", Error("Payment.UpdateMerchantId", new { StoreNumber = 2 }));
        }

        [Fact]
        public void PreAuthorizationsAreKeptByDocumentAndDeletedBySessionKey()
        {
            Api.Database();
            // The session key comes back from the add and is the handle the delete takes.
            string key = (string)Ok("Payment.AddPreAuthorization", new { PreAuthInput = new { DocumentType = "Quote", DocumentNumber = 7, Amount = 50 } })["SessionKey"];
            JToken preAuth = Ok("Payment.GetPreAuthorization", new { DocumentType = "Quote", DocumentNumber = 7 });
            Assert.Equal(new object[] { key, 50.0 }, new object[] { (string)preAuth["SessionKey"], (double)preAuth["Amount"] });
            Ok("Payment.DeletePreAuthorization", new { PreAuthSessionKey = key });
            // A missing pre-authorization is a successful reply carrying a message, not an error,
            // so Ok is used here.
            Assert.Contains("No preauthorization found", Ok("Payment.GetPreAuthorization", new { DocumentType = "Quote", DocumentNumber = 7 }).ToString());
            // Deleting the same key a second time is refused.
            Assert.Contains("Failed", Error("Payment.DeletePreAuthorization", new { PreAuthSessionKey = key }));
        }

        [Fact]
        public void CardConfigurationsTokensWebHooksAndReceiptsForRefund()
        {
            // Inserts a TokenInfo table for customer 5 by replacing the Customer key, keeping the
            // rest of ORDERS as it is.
            Api.Database(ORDERS.Replace("'Customer'", "'TokenInfo': [ { 'SeqNum': 3, 'ArCustSeqNum': 5, 'LastFour': '4242' } ], 'Customer'"));
            int seqNum = (int)Ok("Payment.CreditCardConfigSave", new { CreditCardConfig = new { Gateway = "NewCo" } })["SeqNum"];
            Assert.Equal("NewCo", (string)Ok("Payment.CreditCardConfigList").Single()["Gateway"]);
            Ok("Payment.CreditCardConfigDelete", new { RecordId = seqNum });
            // Reads the list back through a method name without the Payment prefix and with the
            // two-argument Api.Ok, expecting it empty after the delete.
            Assert.Empty(Api.Ok("ListCreditCardConfigs"));
            Assert.Contains("not found", Error("Payment.CreditCardConfigDelete", new { RecordId = seqNum }));

            Assert.Equal("4242", (string)Ok("Payment.GetCreditCardToken", new { RecordId = 3 })["LastFour"]);
            Assert.Contains("not found", Error("Payment.GetCreditCardToken", new { RecordId = 4 }));

            // Posting the same event Id twice succeeds, while a call with no Id is refused.
            Ok("Payment.CreditCardPaymentWebHookCallBack", new { Id = "evt1", Data = "authorized" });
            Ok("Payment.CreditCardPaymentWebHookCallBack", new { Id = "evt1", Data = "captured" });
            Assert.Contains("no record", Error("Payment.CreditCardPaymentWebHookCallBack", new { Data = "lost" }));

            // Customer 5 has one receipt, O000001's 150 payment, and it is the one listed for a
            // 100 refund.
            Assert.Equal(150, (double)Ok("Payment.ListReceiptsForRefund", new { CustomerNumber = "5", RefundAmount = 100 }).Single()["Amount"]);
        }

        [Fact]
        public void OpenPickupsAreTheLinesLeftAndHistoryThePickupsMade()
        {
            Api.Database(ORDERS);
            // O000001 and O000002 are listed; the voided O000003, the adjustment O000004 and the
            // quote Q000001 do not appear.
            Assert.Equal(new[] { "O000001", "O000002" }, Ok("Pickup.ListOpen").Select(p => (string)p["InvoiceNumber"]));
            Assert.Equal(10, (double)Ok("Pickup.GetOpen", new { InvoiceNumber = "1" }).Single()["Lines"].Single()["Quantity"]);
            Assert.Equal("KIM", (string)Ok("Pickup.ListHistory", new { InvoiceNumber = "O000001" }).Single()["Cashier"]);
            // A pickup request without lines is refused as incomplete.
            Assert.Contains("Incomplete", Error("Pickup.Pickup", new { InvoiceNumber = "O000001" }));
        }

        [Fact]
        public void TemplatesAreQueriedSavedWithTheirLinesAndDuplicated()
        {
            Api.Database("{ 'Product': [ { 'SeqNum': 1, 'ProductCode': 'CPT' } ] }");
            // Saves a bundle header and its one detail line in a single call; the returned SeqNum
            // keys the later calls.
            JToken saved = Ok("Product.ProductTemplatesBundlesSave", new { Data = new { Header = new { Name = "Stairs", ProductSeqNum = 1, Bundle = true }, ProductDetails = new[] { new { ProductSeqNum = 1, Quantity = 3 } } } });
            int seqNum = (int)saved["SeqNum"];
            Assert.Equal(3, (int)Ok("Product.ProductTemplatesBundlesListDetails", new { SeqNum = seqNum }).Single()["Quantity"]);
            // The query matches the lower-case fragment stair against Stairs and filters by the
            // product code of product 1.
            Assert.Equal("Stairs", (string)Ok("Product.ProductTemplatesBundlesQuery", new { Query = "stair", ProductFind = new { ProductCode = "CPT" } }).Single()["Header"]["Name"]);
            Assert.Equal("Stairs", (string)Ok("Product.ProductTemplatesBundlesListHeaders").Single()["Header"]["Name"]);

            // Duplicating gives a new SeqNum and copies the detail line.
            JToken copy = Ok("Product.ProductTemplatesBundlesDuplicate", new { SeqNum = seqNum });
            Assert.NotEqual(seqNum, (int)copy["SeqNum"]);
            Assert.Single(copy["ProductDetails"]);
            // Asking for the Template type misses because the record was saved with Bundle set, so
            // both calls fail.
            Assert.Contains("No matching", Error("Product.ProductTemplatesBundlesDuplicate", new { SeqNum = seqNum, Type = "Template" }));
            Assert.Contains("No Template Details", Error("Product.ProductTemplatesBundlesListDetails", new { SeqNum = seqNum, Type = "Template" }));
        }

        [Fact]
        public void ProductSetsAreSavedFoundAndUpdated()
        {
            Api.Database("{ 'Product': [ { 'SeqNum': 1, 'UnitPrice': 10 }, { 'SeqNum': 2, 'UnitPrice': 4 }, { 'SeqNum': 3, 'UnitPrice': 6 } ], 'PriceLabels': [ { 'Level': 2, 'Label': 'Dealer' }, { 'Level': 1, 'Label': 'Retail' } ] }");
            // A set naming a missing product is refused, and the message names product 9.
            Assert.Contains("Product 9 was not found", Error("Product.SetsSaveRecord", new { ProductSets = new { Set = new { DisplayName = "Kit", Products = new[] { 1, 9 } } } }));
            int seqNum = (int)Ok("Product.SetsSaveRecord", new { ProductSets = new { Set = new { DisplayName = "Kit", Products = new[] { 1, 2 } } } })["Set"]["SeqNum"];
            Assert.Equal(2, Ok("Product.SetsGetRecord", new { SeqNum = seqNum })["Products"].Count());
            // Listing with SeqNum 2 returns the one set that holds product 2.
            Assert.Single(Ok("Product.SetsListRecords", new { SeqNum = 2 }));

            // Swaps product 2 for product 3 in the set, which then holds products 1 and 3.
            Ok("Product.SetsUpdate", new { Data = new { OldProductSeqNum = 2, NewProductSeqNum = 3 } });
            // The found set is priced 16, the unit price 10 of product 1 plus 6 of product 3; the
            // search name kit matches Kit regardless of case.
            Assert.Equal(16, (double)Ok("Product.SetsFindRecords", new { Data = new { DisplayName = "kit", PriceListSeqnum = 3 } }).Single()["Price"]);
            // After the swap no set holds product 2, so a second update is refused.
            Assert.Contains("No product set holds product 2", Error("Product.SetsUpdate", new { Data = new { OldProductSeqNum = 2 } }));
            // Labels come back ordered by Level, Retail at 1 before Dealer at 2, though the
            // fixture lists them the other way round.
            Assert.Equal(new[] { "Retail", "Dealer" }, Ok("Product.GetPriceLevelPrompts").Select(l => (string)l["Label"]));
        }

        [Fact]
        public void SalesReportsAreComputedFromTheOrdersLinesAndPayments()
        {
            Api.Database(ORDERS);
            // From 2026 on, only O000001 is open: total 220, balance 220 − 150 paid = 70.
            JToken open = Ok("Reports.GetOpenOrdersReport", new { ReportParameters = new { StartDate = "2026-01-01" } });
            Assert.Equal(new object[] { "O000001", 220.0, 70.0 }, new object[] { (string)open.Single()["OrderNumber"], (double)open[0]["Total"], (double)open[0]["Balance"] });
            Assert.Equal(2, Ok("Reports.GetOpenOrdersReport", new { ReportParameters = new { ShowLines = true } }).Count());
            Assert.Equal("Q000001", (string)Ok("Reports.GetQuoteReport", new { ReportParameters = new { } }).Single()["OrderNumber"]);

            // The lower-case salesperson ann matches ANN; 92 is O000001's 220 − 128 cost (10×12 +
            // 4×2) and 30 is Q000001's 2×40 − 2×25.
            JToken profit = Ok("Reports.GetProfitReport", new { ReportParameters = new { Salesperson = "ann" } });
            Assert.Equal(new[] { 92.0, 30.0 }, profit.Select(r => (double)r["Profit"]));
            // Store 9 has no orders, so the report fails rather than returning an empty list.
            Assert.Contains("no data", Error("Reports.GetProfitReport", new { ReportParameters = new { StoreNumber = 9 } }));
            // Calling without ReportParameters is refused.
            Assert.Contains("No report parameters", Error("Reports.GetQuoteReport"));
        }

        [Fact]
        public void JobCostAnalysesSummarizeAndCompareTheOrders()
        {
            Api.Database(ORDERS);
            JToken lines = Ok("Reports.JobCostAnalysisDetailExtendedAndAbbreviated", new { Data = new { } });
            // Rows are per line: 80 is 10×(20 − 12) and 12 is 4×(5 − 2), both from O000001.
            Assert.Equal(new[] { 80.0, 12.0, 30.0 }, lines.Select(r => (double)r["Profit"]));
            JToken csv = Ok("Reports.JobCostAnalysisDetailExtendedAndAbbreviated", new { Data = new { Abbreviated = true, Salesperson = "ANN" }, CsvOutput = true });
            // The CSV row for O000001 carries 14 for its 10 + 4 units, 220 total, 128 cost, 92
            // profit and 41.82, which is 92 / 220 × 100 rounded to two places.
            Assert.Equal("O000001,2026-03-02,Acme,ANN,0,,,14,220,128,92,41.82", (string)csv["Lines"][1]);

            JToken compare = Ok("Reports.JobCostAnalysisSummaryCompare", new { ParametersObj = new { StartDate = "2026-01-01", EndDate = "2026-12-31" } });
            // 92 is O000001's profit inside 2026; −30 matches O000002's 30 profit, which is dated
            // 2025, outside the range.
            Assert.Equal(new[] { 92.0, -30.0 }, compare.Select(r => (double)r["ProfitChange"]));
            JToken summary = Ok("SalesReports.JobCostAnalysisSummary", new { ParametersObj = new { Date = new { From = "2026-01-01" } } });
            // Only O000001 falls after the From date, so the margin is its 92 / 220.
            Assert.Equal(41.82, (double)summary.Single()["MarginPercent"]);
            Assert.Contains("error generating report", Error("SalesReports.JobCostAnalysisSummary", new { ParametersObj = new { } }));
            // The compare call without parameters only has to fail, so its message is not checked.
            Error("Reports.JobCostAnalysisSummaryCompare");
        }

        [Fact]
        public void AdjustmentsAndJobCashFlowReports()
        {
            Api.Database(ORDERS);
            // Type C selects O000004, the credit against O000001, and its 15 price comes back as
            // −15.
            JToken adjustments = Ok("SalesReports.AdjustmentReport", new { ParametersObj = new { Type = "C" } });
            Assert.Equal(new object[] { "O000001", "O000004", -15.0 }, new object[] { (string)adjustments.Single()["OrderNumber"], (string)adjustments[0]["AdjustmentNumber"], (double)adjustments[0]["Amount"] });
            Assert.Empty(Ok("SalesReports.AdjustmentReport", new { ParametersObj = new { Type = "A" } }));

            // The open and void status flags return O000001 and the voided O000003, leaving out
            // the billed O000002.
            JToken flow = Ok("Reports.SalesJobCashFlow", new { Keys = new[] { 1, 2, 3 }, StatusFlags = new[] { "open", "void" } });
            Assert.Equal(new[] { "O000001", "O000003" }, flow.Select(r => (string)r["OrderNumber"]));
            // Balance is 220 − 150 = 70 and cash flow is 150 paid − 128 cost = 22.
            Assert.Equal(new[] { 70.0, 22.0 }, new[] { (double)flow[0]["Balance"], (double)flow[0]["CashFlow"] });
            // A key with no matching order is refused.
            Assert.Contains("No data", Error("Reports.SalesJobCashFlow", new { Keys = new[] { 9 } }));
        }

        /// <summary>
        /// Encrypts text with AES in the library's default mode and padding, keyed by the SHA-256
        /// hash of a fixed UTF-8 string, which gives a 32-byte key, and returns the result as
        /// Base64.
        /// </summary>
        private static string Encrypt(string text)
        {
            using (SHA256 sha = SHA256.Create())
            using (Aes aes = Aes.Create())
            {
                aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes("AES_KEY_PLACEHOLDER"));
                // The IV is fixed, so the same text always encrypts to the same Base64 string.
                aes.IV = new byte[16];
                byte[] plain = Encoding.UTF8.GetBytes(text);
                return Convert.ToBase64String(aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length));
            }
        }
    }
}
