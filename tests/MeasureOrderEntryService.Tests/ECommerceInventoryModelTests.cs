/*
 * Tests of the e-commerce 832 import, supplier setup, invoice, inventory, purchase order, costing,
 * notification and order services, each run against a small in-memory database. Every test first
 * loads the JSON tables that Api.Database receives, then calls service methods by name through Api
 * and checks the JSON each one returns or the error it reports. Ok expects success and gives back
 * the result. Error expects failure and gives back the response text for matching. Several tests
 * depend on call order within the test, because later calls see records written by earlier ones.
 */
using Newtonsoft.Json.Linq;
using Rfms.Core.Api;
using System.Linq;
using Xunit;

namespace MeasureOrderEntryService.Tests
{
    public class ECommerceInventoryModelTests
    {
        /// <summary>
        /// Products 1 and 2 belong to supplier 7 and record 3 to supplier 9. Record 2's lower-case
        /// classification is meant to match the product code whose classification is VINYL, and
        /// color 5 hangs off record 1.
        /// </summary>
        private const string EC832 = @"{
            'Product':[{'SeqNum':1, 'ProductCode':'CPT'}], 'Color':[{'SeqNum':10, 'ProductSeqNum':1}],
            'ProductCode':[{'Code':'VNL', 'MaterialClassification':'VINYL'}],
            'EC832Product':[{'RcdId':1, 'SupplierNumber':7, 'StyleName':'Berber'}, {'RcdId':2, 'SupplierNumber':7, 'StyleName':'Plank', 'MaterialClassification':'vinyl'},
                {'RcdId':3, 'SupplierNumber':9, 'StyleName':'Berber II', 'ProductCode':'OLD'}],
            'EC832Color':[{'RcdId':5, 'ProductRcdId':1}]}";

        /// <summary>
        /// Shared stock fixture. Roll R1 holds 50 with 10 reserved by order O000001, so 40 is
        /// available. Payable 1's 240 against PO P1's 50 + 30 units gives a unit cost of 3. Payable
        /// 2 has no invoice or PO.
        /// </summary>
        private const string STOCK = @"{
            'Supplier':[{'SeqNum':7, 'Name':'Mohawk'}], 'AdjustmentType':[{'Code':'DMG'}, {'Code':'OLD', 'Visible':false}],
            'Inventory':[{'SeqNum':1, 'ItemNumber':'S1', 'RollNumber':'R1', 'DyeLot':'A', 'Quantity':50, 'Reserved':10, 'UnitCost':2, 'PONumber':'P1', 'Location':'W1', 'SerialNumber':'K1'},
                {'SeqNum':2, 'ItemNumber':'S1', 'RollNumber':'R2', 'DyeLot':'A', 'Quantity':30, 'UnitCost':2, 'PONumber':'P1'},
                {'SeqNum':3, 'ItemNumber':'TILE', 'Quantity':100, 'Store':1}],
            'Order':[{'OrderNumber':'O000001', 'OrderType':1, 'CustSeqNum':4, 'Branch':'01', 'Lines':[{'LineNumber':1, 'InventorySeqNum':1, 'ReservedQuantity':10}]}],
            'Payable':[{'SeqNum':1, 'SupplierNumber':7, 'InvoiceNumber':'INV1', 'Amount':240, 'PONumber':'P1'}, {'SeqNum':2, 'SupplierNumber':7}],
            'PurchaseOrder':[{'PONumber':'41', 'SupplierNumber':7, 'Lines':[{'Quantity':10}]}],
            'ECWebServiceSetup':[{'SeqNum':1, 'SupplierNumber':7, 'Url':'https://edi.example'}],
            'Payment':[{'SeqNum':1, 'OrderNumber':'O000001', 'Amount':80, 'LastFour':'4242'}]}";

        /// <summary>
        /// Passes false as the third argument for every call made through this helper.
        /// StockWithReservationsHistoryAndMoves calls Api.Ok directly for SetLocation.
        /// </summary>
        private static JToken Ok(string method, object parameters = null)
        {
            return Api.Ok(method, parameters, false);
        }

        /// <summary>
        /// The costing and soft-reserve methods read their input from an InventoryCostingParameters
        /// wrapper.
        /// </summary>
        private static object Params(object parameters)
        {
            return new { InventoryCostingParameters = parameters };
        }

        /// <summary>
        /// Builds a one-line adjustment request. A negative quantity takes stock away.
        /// </summary>
        private static object Adjust(string type, int seqNum, int quantity)
        {
            return new { AdjustmentSelectedParams = new { AdjustmentType = type, Lines = new[] { new { InventorySeqNum = seqNum, Quantity = quantity } } } };
        }

        /// <summary>
        /// The assertion message carries the method name and the full response, so an unexpected
        /// success shows what came back.
        /// </summary>
        private static string Error(string method, object parameters)
        {
            AbstractMessageHandlerResponse response = Api.Call(method, parameters, false);
            Assert.True(response.IsError, method + ": " + Api.Json(response));
            return Api.Json(response).ToString();
        }

        [Fact]
        public void EC832ProductCodes()
        {
            Api.Database(EC832);
            // The style match ignores case and finds substrings, so "berber" finds both "Berber"
            // and "Berber II" but not "Plank".
            Assert.Equal(new[] { 1, 3 }, Ok("EC832.ProductQuery", new { FindParameters = new { StyleName = "berber" } }).Select(r => (int)r["RcdId"]));
            // Only records 1 and 2 belong to supplier 7, so two are updated.
            Assert.Contains("Updated 2", Ok("EC832.ProductCodeRangeEdit", new { FindParameters = new { SupplierNumber = 7 }, NewProdCode = "NEW" }).ToString());
            // Clearing touches all three records, including record 3 of supplier 9.
            Assert.Contains("Cleared 3", Ok("EC832.ClearProductCodes").ToString());

            // A force match with no ForceMatchType is rejected.
            Assert.Contains("not specified", Error("EC832.ForceMatch", new { ForceMatch = new { RcdId = 1 } }));
            // A color cannot be force-matched while its parent product record 1 has no product
            // match yet. The product match below therefore has to come before the color match.
            Assert.Contains("not of a product matched", Error("EC832.ForceMatch", new { ForceMatch = new { ForceMatchType = "Color", RcdId = 5, SeqNum = 10 } }));
            Ok("EC832.ForceMatch", new { ForceMatch = new { ForceMatchType = "Product", RcdId = 1, SeqNum = 1 } });
            Ok("EC832.ForceMatch", new { ForceMatch = new { ForceMatchType = "Color", RcdId = 5, SeqNum = 10 } });
            Ok("EC832.AssignProductCodesFromProducts");
            Ok("EC832.AssignProductCodesFromMaterialClassification");
            // After clearing: record 1 takes CPT from its matched product 1, and record 2 takes
            // VNL because "vinyl" matches "VINYL". Record 3 has neither link and stays null.
            Assert.Equal(new[] { "CPT", "VNL", null }, Ok("EC832.ProductQuery", new { FindParameters = new { } }).Select(r => (string)r["ProductCode"]));
        }

        [Fact]
        public void EC832DoNotImportList()
        {
            Api.Database("{'EC832DoNotImport':[{'SeqNum':1, 'ReceiverId':'A'}, {'SeqNum':2, 'ReceiverId':'B'}, {'SeqNum':3, 'ReceiverId':'B'}]}");
            // Only record 2 is both in the id list and has receiver B (matched ignoring case).
            // Record 1 has receiver A and record 3 is not listed, so one is cleared.
            Assert.Contains("Cleared 1", Ok("EC832.ClearDoNotImportList", new { IdsInput = "1,2", EcReceiverID = "b" }).ToString());
            Assert.Equal(new[] { 1, 3 }, Ok("EC832.DoNotImportListRecords").Select(r => (int)r["SeqNum"]));
        }

        [Fact]
        public void ECommerceSetupRecords()
        {
            Api.Database("{'Store':[{'StoreNumber':1}, {'StoreNumber':2}], 'Supplier':[{'SeqNum':7, 'Name':'Mohawk'}]}");
            // The save returns the new record's SeqNum, which the get and delete below use.
            int xref = (int)Ok("EC832.SupplierXRefSaveRecord", new { EC832SupplierXRef = new { SenderId = "MHK", SupplierNumber = 7 } })["SeqNum"];
            Assert.Equal("MHK", (string)Ok("EC832.SupplierXRefGetRecord", new { SeqNum = xref })["SenderId"]);
            Ok("EC832.SupplierXRefDeleteRecord", new { SeqNum = xref });
            Assert.Empty(Ok("EC832.SupplierXRefListRecords"));

            // The store setup list is built from the Store table even before any EDI setup is
            // saved.
            Assert.Equal(new[] { 1, 2 }, Ok("ECommerce.StoreSetupList").Select(s => (int)s["StoreNumber"]));
            Ok("ECommerce.StoreSetupSaveRecord", new { PoEdiSetup = new { SeqNum = 2, StoreNumber = 2, SupplierNumber = 7, AccountNumber = "AC-2" } });
            // The account number saved with the store 2 setup becomes the only entry in the
            // account number list.
            Assert.Equal("AC-2", (string)Ok("Ecommerce.AccountNumberListRecords")["AccountNumbers"].Single());
            Ok("ECommerce.StoreSetupDeleteRecord", new { SeqNum = 1 });

            Ok("ECommerce.WebServiceSetupSave", new { JsonRequestRfmsData = new { SupplierNumber = 7, Url = "https://edi.example" } });
            // A supplier can have only one web service setup, so a second URL for supplier 7 is
            // refused.
            Assert.Contains("already has", Error("ECommerce.WebServiceSetupSave", new { JsonRequestRfmsData = new { SupplierNumber = 7, Url = "https://b.example" } }));
            Assert.Equal("https://edi.example", (string)Ok("ECommerce.WebServiceSetupGet", new { SeqNum = 1 })["Url"]);
            Ok("ECommerce.WebServiceSetupDeleteRecord", new { SeqNum = 1 });
            Assert.Empty(Ok("ECommerce.WebServiceSetupList"));

            Ok("ECommerce.CommunicationSetupSaveRecord", new { JsonRequestRfmsData = new { SupplierNumber = 7, SenderId = "MHK", Host = "ftp.example" } });
            // The vendor list shows the supplier name from the Supplier table, not the sender id
            // of the communication setup.
            Assert.Equal("Mohawk", (string)Ok("Ecommerce.VendorListRecords").Single()["SupplierName"]);
            // Saving the communication setup makes its sender id show up in the invoice variance
            // list.
            Assert.Equal("MHK", (string)Ok("ECommerce.InvoiceVarianceList").Single()["SenderId"]);
            Ok("ECommerce.InvoiceVarianceSaveRecord", new { EC810Var = new { SeqNum = 1, SenderId = "MHK", VarianceAmount = 5 } });
            Assert.Equal(5, (double)Ok("ECommerce.InvoiceVarianceGetRecord", new { SeqNum = 1 })["VarianceAmount"]);
            Ok("ECommerce.CommunicationSetupDeleteRecord", new { SeqNum = 1 });
            // Once the communication setup is deleted, fetching it by SeqNum fails.
            Assert.Contains("was not found", Error("ECommerce.CommunicationSetupGetRecord", new { SeqNum = 1 }));
        }

        [Fact]
        public void ECommerceInvoicesQueryAndCancel()
        {
            Api.Database("{'ECInvoice':[{'SeqNum':1, 'SupplierNumber':7, 'InvoiceDate':'2026-01-05'}, {'SeqNum':2, 'SupplierNumber':7, 'InvoiceDate':'2026-02-05', 'Status':'Posted'}]}");
            // Only invoice 1, dated 5 January, falls on or before the end date.
            Assert.Equal(new[] { 1 }, Ok("ECommerce.InvoiceQuery", new { ECInvoiceFindParameters = new { EndDate = "2026-01-31" } }).Select(i => (int)i["SeqNum"]));
            // Cancelling both invoices reports an error for posted invoice 2. The next assertion
            // shows that invoice 1 is still cancelled (status 2).
            Assert.Contains("is posted", Error("ECommerce.InvoiceCancel", new { ListIdsInput = new[] { 1, 2 } }));
            Assert.Equal(2, (int)Ok("ECommerce.InvoiceGetRecord", new { SeqNum = 1 })["Status"]);
            // With no filters, the cancelled invoice 1 no longer appears and only invoice 2 is
            // returned.
            Assert.Equal(new[] { 2 }, Ok("ECommerce.InvoiceQuery", new { ECInvoiceFindParameters = new { } }).Select(i => (int)i["SeqNum"]));
        }

        [Fact]
        public void StockWithReservationsHistoryAndMoves()
        {
            Api.Database(STOCK);
            // The item match ignores case and keeps only stocked records of S1. TILE is a
            // different item.
            Assert.Equal(new[] { 1, 2 }, Ok("Inventory.Query", new { InventoryFind = new { ItemNumber = "s1", InStockOnly = true } }).Select(r => (int)r["SeqNum"]));
            JToken roll = Ok("Inventory.GetRollInventory", new { RollId = "R1", OrderReservations = true, Receivers = true });
            Assert.Equal("O000001", (string)roll["Reservations"].Single()["OrderNumber"]);
            Assert.Equal(40, (double)roll["Locations"].Single()["Available"]);
            Assert.Equal(100, (double)Ok("Inventory.GetItemInventory", new { ItemCode = "TILE", Seqnum = 1 })["Quantity"]);

            // Moving S1 from W1 to W2 writes a location history entry that can be found by serial
            // number K1.
            Api.Ok("SetLocation", new { product_code = "S1", seqnum = 0, location = "W2" });
            Assert.Equal("W1", (string)Ok("Inventory.LocationHistoryQuery", new { ImportNum = "K1" }).Single()["FromLocation"]);
            // Takes 4 off the TILE record (SeqNum 3) as damage.
            Ok("Inventory.InventoryAdjustments", Adjust("DMG", 3, -4));
            // The fiscal year comes from the clock, so the history query covers the year the test
            // runs in.
            JToken history = Ok("Inventory.GetItemInventoryHistory", new { ItemCode = "TILE", Seqnum = 1, FiscalYear = System.DateTime.Now.Year.ToString() });
            Assert.Equal("Adjust DMG", (string)history.Single()["Type"]);
            Assert.Equal(-4, (double)history.Single()["Quantity"]);
        }

        [Fact]
        public void AdjustmentRulesAndConsolidation()
        {
            Api.Database(STOCK);
            // Type OLD is hidden by Visible false, so only DMG is listed.
            Assert.Equal(new[] { "DMG" }, Ok("Inventory.InventoryAdjustmentTypes").Select(t => (string)t["Code"]));
            // 50 − 45 leaves 5, which is below the 10 reserved on roll R1, so the adjustment is
            // refused.
            Assert.Contains("less than the 10 reserved", Error("Inventory.InventoryAdjustments", Adjust("DMG", 1, -45)));
            Assert.Contains("was not found", Error("Inventory.InventoryAdjustments", Adjust("X", 1, 1)));
            // Sets the journal date on shared configuration, which makes a January 15 adjustment
            // fall in a closed period.
            Rfms.Database.DbLogon.SystemConfiguration.AccountingSettings.JournalDate = new Rfms.Model.Types.Date("2026-01-31");
            Assert.Contains("closed GL period", Error("Inventory.InventoryAdjustments", new { AdjustmentSelectedParams = new { AdjustmentDate = "2026-01-15", AdjustmentType = "DMG" } }));
            // Roll R2 has the same item S1 and dye lot A as target R1, so it is offered for
            // consolidation. TILE is not.
            Assert.Equal(new[] { 2 }, Ok("Inventory.GetConsolidateList", new { ComponentGetInformation = new { TargetInventory = "R1" } }).Select(r => (int)r["SeqNum"]));
        }

        [Fact]
        public void PurchaseOrders()
        {
            Api.Database(STOCK);
            // The data holds PO 41, and the next stock PO number given is 42.
            Assert.Equal("42", (string)Ok("Inventory.PurchaseOrderGetStockPONumber"));
            Assert.Contains("Supplier 8 was not found", Error("Inventory.CreatePurchaseOrderTemplate", new { VendorCode = "8" }));
            JObject po = (JObject)Ok("Inventory.CreatePurchaseOrderTemplate", new { VendorCode = "7" });
            po["PurOrder"]["Lines"] = JArray.FromObject(new[] { new { Quantity = 5, UnitPrice = 4 } });
            // One line of 5 at 4 makes a total of 20.
            Assert.Equal(20, (double)Ok("Inventory.SavePurchaseOrder", new { PurchaseOrder = po })["Total"]);
            // Saving the same template object a second time fails on its lock, so each template
            // can be saved only once.
            Assert.Contains("Invalid lock", Error("Inventory.SavePurchaseOrder", new { PurchaseOrder = po }));

            // Toggling PO 42 moves it to status 1, which the list below then finds under
            // BackOrder.
            Assert.Equal(1, (int)Ok("Inventory.PurchaseOrderToggleStatus", new { VendorId = "7", Pnum = 42 })["Status"]);
            Assert.Equal(new[] { "42" }, Ok("Inventory.PurchaseOrderList", new { PurchaseOrderFind = new { Status = "BackOrder" } }).Select(p => (string)p["PONumber"]));
            // PO 41 was already sent to its supplier. The cancel still succeeds with a message
            // saying so, and it leaves the PO at status 2.
            Assert.Contains("supplier was sent", Ok("Inventory.PurchaseOrderCancelPO", new { VendorId = "7", Pnum = 41 }).ToString());
            Assert.Equal(2, (int)Ok("Inventory.GetPurchaseOrder", new { PurID = "41" })["PurOrder"]["Status"]);
        }

        [Fact]
        public void SoftReservesHoldOnlyWhatIsAvailable()
        {
            Api.Database(STOCK);
            // Roll 1 has 50 on hand less 10 reserved, so 40 is the most a soft reserve can hold.
            Assert.Contains("Only 40", Error("Inventory.SoftReserveSaveRecord", Params(new { InventorySeqNum = 1, Quantity = 41 })));
            Ok("Inventory.SoftReserveSaveRecord", Params(new { InventorySeqNum = 1, Quantity = 25, OrderNumber = "Q000001" }));
            // After a soft reserve of 25, only 15 of the 40 remain.
            Assert.Contains("Only 15", Error("Inventory.SoftReserveSaveRecord", Params(new { InventorySeqNum = 1, Quantity = 20 })));
            Assert.Equal(1, (int)Ok("Inventory.SoftReserveList", new { Roll = "R1" }).Single()["SeqNum"]);
            Assert.Equal("Q000001", (string)Ok("Inventory.SoftReserveGetRecord", new { Seqnum = 1 })["OrderNumber"]);
            // The delete takes the record's SeqNum under the key InvoiceSeqnum.
            Ok("Inventory.SoftReserveDeleteRecord", new { InvoiceSeqnum = 1 });
            Assert.Contains("not found", Error("Inventory.SoftReserveGetRecord", new { Seqnum = 1 }));
        }

        [Fact]
        public void CostingUnderLock()
        {
            Api.Database(STOCK);
            // Invoice 100 against 30 units at 3 (90) leaves a variance of 10.
            var costing = new { SupplierNumber = 7, InvoiceNumber = "INV9", InvoiceAmount = 100, Lines = new[] { new { InventorySeqNum = 2, UnitCost = 3 } } };
            // Costing requires the inventory record to be locked first.
            Assert.Contains("not locked for costing", Error("Costing.CostInventory", Params(costing)));
            // The lock records the current user as LockedBy.
            Assert.Equal("tester", (string)Ok("Costing.LockInventory", Params(new[] { new { SeqNum = 2 } })).Single()["LockedBy"]);
            Assert.Equal(10, (double)Ok("Costing.CalculateTotals", Params(costing))["Variance"]);
            // The payable generated here is passed back whole into CostInventory, which then
            // returns two messages.
            JToken withPayable = Ok("Costing.GeneratePayableForCosting", Params(costing));
            Assert.Equal(100, (double)withPayable["Payable"]["Amount"]);
            Assert.Equal(2, Ok("Costing.CostInventory", Params(withPayable))["Messages"].Count());
            // Searching for R2 returns roll SeqNum 2, now flagged as costed.
            Assert.True((bool)Ok("Inventory.Query", new { InventoryFind = new { ItemNumber = "R2" } }).Single()["Costed"]);
        }

        [Fact]
        public void AutoMatchAndDirectPost()
        {
            Api.Database(STOCK);
            // Payable 2 has no invoice or PO number, so only payable 1 qualifies.
            Assert.Equal(1, (int)Ok("Costing.IsAutoMatchEligible", new { ListAPSeqNums = new[] { 1, 2 } }).Single()["APSeqNum"]);
            JToken match = Ok("Costing.AutoMatch", new { InvoiceSeqnum = 1 });
            // 240 spread over the 80 units of P1's two rolls gives 3 a unit on each line.
            Assert.Equal(new[] { 3.0, 3.0 }, match["Lines"].Select(l => (double)l["UnitCost"]));
            Assert.True(Api.Call("Costing.AutoMatch", new { InvoiceSeqnum = 2 }, false).IsError);

            // A direct post creates a payable without inventory lines. Posting the same generated
            // payable twice is refused.
            JToken direct = Ok("Costing.DirectPostGeneratePayable", Params(new { SupplierNumber = 7, InvoiceNumber = "FRT1", InvoiceAmount = 12 }));
            Ok("Costing.DirectPostPostPayable", Params(direct));
            Assert.Contains("already posted", Error("Costing.DirectPostPostPayable", Params(direct)));
        }

        [Fact]
        public void NotificationSetups()
        {
            Api.Database();
            // A setup needs both an event and recipients.
            Assert.Contains("event and recipients", Error("Notifications.SaveSetUpRecord", new { NotificationSetUpInputData = new { EventName = "OrderBooked" } }));
            Ok("Notifications.SaveSetUpRecord", new { NotificationSetUpInputData = new { EventName = "OrderBooked", Recipients = "a@b.example", Visible = false } });
            // The only setup saved has Visible false, so the list is empty, yet the record can
            // still be fetched by SeqNum 1.
            Assert.Empty(Ok("Notifications.ListSetUpRecords"));
            Assert.Equal("OrderBooked", (string)Ok("Notifications.GetSetUpRecord", new { InvoiceSeqnum = 1 })["EventName"]);
            Ok("Notifications.DeleteSetUpRecord", new { InvoiceSeqnum = 1 });
            Assert.Contains("was not found", Error("Notifications.GetSetUpRecord", new { InvoiceSeqnum = 1 }));
        }

        [Fact]
        public void OrderAndCardReceiptsForRefund()
        {
            Api.Database(STOCK);
            // Order number "1" resolves to O000001.
            Assert.Equal("O000001", (string)Ok("OrderEntry.GetOrder", new { OrderNumber = "1" })["Header"]["OrderNumber"]);
            Assert.Contains("not found", Error("OrderEntry.GetOrder", new { OrderNumber = "9" }));
            // Payment 1 of 80 on O000001 qualifies for a refund of 50.
            JToken receipts = Ok("OrderEntry.ReceiptsForCreditCardRefund", new { OrderFind = new { InvoiceNumber = "O000001", Store = 1, Amount = 50 } });
            Assert.Equal(1, (int)receipts.Single()["SeqNum"]);
            // No payment has card digits 1111, so the result is empty.
            Assert.Empty(Ok("OrderEntry.ReceiptsForCreditCardRefund", new { OrderFind = new { LastFour = "1111" } }));
        }
    }
}
