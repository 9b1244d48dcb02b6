/*
 * Drives the inventory, product, receiving and measure-cache calls end to end against one seeded
 * data set. Every test first reseeds the store from DATA through Api.Database, so tests share no
 * state. Each then makes named calls through Api.Ok where success is expected and through the
 * local Error helper where a refusal is expected, matching on fragments of the error text. Calls
 * that change an order's inventory carry a lock_info object built by Lock. Lock saves a lock on
 * order O000001 and returns the session the caller claims, and the change goes through only when
 * the two match.
 */
using Newtonsoft.Json.Linq;
using Rfms.Core.Api;
using Rfms.JsonModel.Legacy;
using Rfms.JsonModel.Legacy.Measure;
using Rfms.Locking;
using Rfms.Model.Flags;
using Rfms.Utility;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using Xunit;

namespace MeasureOrderEntryService.Tests
{
    public class InventoryTests
    {
        private const string DATA = @"{
            'Product': [
                { 'SeqNum': 1, 'ProductCode': 'CPT', 'ItemNumber': 'STYLE1', 'Description': 'Berber carpet', 'UnitPrice': 20, 'ProductType': 'INVENTORY', 'MeasureProduct': 1 },
                { 'SeqNum': 2, 'ProductCode': 'LAB', 'ItemNumber': 'INSTALL', 'Description': 'Install labor', 'UnitPrice': 5, 'ProductType': 'SERVICE' },
                { 'SeqNum': 3, 'ProductCode': 'CPT', 'ItemNumber': 'STYLE2', 'Description': 'Plush', 'MeasureProduct': 2 },
                { 'SeqNum': 4, 'ProductCode': 'CPT', 'ItemNumber': 'STYLE3', 'Description': 'Frieze', 'MeasureProduct': 4 } ],
            'Color': [ { 'SeqNum': 10, 'ProductSeqNum': 1, 'ColorCode': 'BLUE', 'ColorName': 'Ocean', 'Barcode': '0123' } ],
            'Price': [ { 'SeqNum': 1, 'ProductSeqNum': 1, 'CustSeqNum': 5, 'UnitPrice': 18 } ],
            'ProductTemplate': [
                { 'SeqNum': 1, 'Name': 'Berber room', 'ProductSeqNum': 1 },
                { 'SeqNum': 2, 'Name': 'Stairs kit', 'ProductSeqNum': 1, 'ColorSeqNum': 11, 'Bundle': true } ],
            'Inventory': [ { 'SeqNum': 100, 'ProductSeqNum': 1, 'ColorSeqNum': 10, 'ItemNumber': 'STYLE1', 'ColorCode': 'BLUE', 'RollNumber': 'R100', 'Quantity': 50, 'Location': 'WAREHOUSE' } ],
            'Order': [ { 'OrderNumber': 'O000001', 'OrderType': 1, 'CustSeqNum': 5, 'Lines': [ { 'LineNumber': 1, 'ProductSeqNum': 1, 'ColorSeqNum': 10, 'Quantity': 30 } ] } ],
            'PurchaseOrder': [
                { 'PONumber': 'P1', 'SupplierNumber': 7, 'Branch': '01', 'OrderDate': '2026-01-10', 'Lines': [
                    { 'LineNumber': 1, 'ProductSeqNum': 1, 'ColorSeqNum': 10, 'ItemNumber': 'STYLE1', 'ColorCode': 'BLUE', 'OrderNumber': 'O000001', 'OrderLineNumber': 1, 'Quantity': 100, 'UnitPrice': 9 } ] },
                { 'PONumber': 'P2', 'SupplierNumber': 7, 'Branch': '01', 'Lines': [ { 'LineNumber': 1, 'Quantity': 10, 'Received': 10 } ] } ],
            'Asn': [ { 'SeqNum': 1, 'PONumber': 'P1', 'LineNumber': 1, 'ItemNumber': 'STYLE1', 'RollNumber': 'R200', 'BillOfLading': 'BOL9', 'Quantity': 60 } ]
        }";

        [Fact]
        public void InventoryReservesCutsDeliversAndUndoes()
        {
            Api.Database(DATA);
            // Holder and session are the same, so every locked call below is accepted.
            JObject lockInfo = Lock("s1", "s1");
            Assert.Equal(30, (double)Api.Ok("ReserveInventory", new { reserve_inventory = new { LineNumber = 1, InventorySeqNum = 100, Quantity = 30 }, lock_info = lockInfo })["Lines"][0]["ReservedQuantity"]);
            Assert.Equal(20, (double)Api.Ok("GetInventory", new { seq_number = 100 })[0]["Available"]);
            // Cutting the same 30 moves it from reserved to cut, so the line reads cut 30 and
            // reserved 0.
            JToken line = Api.Ok("CutInventory", new { cut_inventory = new { LineNumber = 1, InventorySeqNum = 100, Quantity = 30 }, lock_info = lockInfo })["Lines"][0];
            Assert.Equal(new double[] { 30, 0 }, new[] { (double)line["CutQuantity"], (double)line["ReservedQuantity"] });
            Assert.True((bool)Api.Ok("DeliverLines", new { lock_info = lockInfo })["Lines"][0]["Delivered"]);
            // Uncutting is refused while the line is delivered and succeeds only after
            // UnDeliverLine, so the next two calls must run in this order.
            Assert.Contains("The line was delivered", Error("UnCutInventory", new { seq_number = 1, lock_info = lockInfo }));
            Api.Ok("UnDeliverLine", new { seq_number = 1, lock_info = lockInfo });
            Api.Ok("UnCutInventory", new { seq_number = 1, lock_info = lockInfo });
            // The lower-case barcode is expected to find roll R100. After undeliver and uncut the
            // roll is back to its full 50 with nothing reserved.
            JToken roll = Api.Ok("GetInventoryFromBarcode", new { barcode = "r100" })[0];
            Assert.Equal(new double[] { 50, 0 }, new[] { (double)roll["Quantity"], (double)roll["Reserved"] });
        }

        [Fact]
        public void ProductsAreQueriedPricedAndTemplated()
        {
            Api.Database(DATA);
            // The query 'ocean' matches only the color name on product 1, so the text search
            // reaches colors as well as products. services_only keeps just the SERVICE product 2.
            Assert.Equal(new[] { 1 }, Api.Ok("QueryProducts", new { query = "ocean" }).Select(p => (int)p["SeqNum"]));
            Assert.Equal(new[] { 2 }, Api.Ok("QueryProducts", new { services_only = true }).Select(p => (int)p["SeqNum"]));
            JToken product = Api.Ok("GetProductFromBarcode", new { barcode = "0123" });
            Assert.Equal("BLUE", (string)product["Colors"].Single()["ColorCode"]);
            // Price row 1 belongs to customer 5, so that customer is quoted 18 rather than the
            // list price of 20.
            Assert.Equal(new double[] { 18 }, Api.Ok("GetProductPrices", new { price_seqnum = 1, cust_seqnum = 5 }).Select(p => (double)p["UnitPrice"]));
            // Customer 6 has no price row, and the expected referral price is product 1's list
            // price of 20.
            Assert.Equal(20, (double)Api.Ok("GetReferralPrices", new { save_customer = 6, product_ref_prices = new[] { new { ProductSeqNum = 1 } } })[0]["UnitPrice"]);
            // Both templates belong to product 1. The bundle template is tied to color 11, so
            // asking for color 10 returns only the plain template and no bundles.
            Assert.Equal("Berber room", (string)Api.Ok("GetProductTemplates", new { item_number = 1, color_seqnum = 10 }).Single()["Name"]);
            Assert.Empty(Api.Ok("GetProductBundles", new { item_number = 1, color_seqnum = 10 }));
        }

        [Fact]
        public void ReceivingAddsToInventoryAndThePurchaseOrder()
        {
            Api.Database(DATA);
            // P2 is fully received, so P1 is the only open order for supplier 7.
            Assert.Equal(new[] { "P1" }, Api.Ok("GetOpenPurchaseOrders", new { supplier = 7 }).Select(p => (string)p["PONumber"]));
            // The ASN row is found through its bill of lading, BOL9.
            Assert.True((bool)Api.Ok("HasASNInfo", new { searchby = "BYBILLOFLADING", object_number = "BOL9" }));
            // Receiving ASN item 1 is expected to create a roll that carries the ASN's roll number
            // and quantity and links back to P1.
            JToken roll = Api.Ok("WarehouseReceive", new { asnitem = 1, dyelot = "D7" });
            Assert.Equal(new[] { "R200", "WAREHOUSE", "P1" }, new[] { (string)roll["RollNumber"], (string)roll["Location"], (string)roll["PONumber"] });
            Assert.Equal(60, (double)roll["Quantity"]);
            // After the receipt, HasASNInfo reports false for item STYLE1, so a received ASN no
            // longer counts.
            Assert.False((bool)Api.Ok("HasASNInfo", new { object_number = "STYLE1" }));
            Assert.Equal(60, (double)Api.Ok("GetPurchaseOrderFromInvoiceNumberAndLine", new { order_number = "1", line_num = 1 })["Lines"][0]["Received"]);
            // Only 60 + 30 = 90 of the 100 ordered are received, yet P1 is expected to close, so
            // SatisfyPo closes the order rather than the quantity.
            Api.Ok("BulkWarehouseReceive", new { warehouse_receive_list = new[] { new { PONumber = "P1", Quantity = 30, RollItemNumber = "R300", SatisfyPo = true } } });
            Assert.Empty(Api.Ok("GetOpenPurchaseOrders", new { supplier = 7 }));
            // Asking for 40 of STYLE1 in BLUE is expected to return two rows.
            Assert.Equal(2, Api.Ok("QueryAvailable", new { item_number = "STYLE1", color_code = "BLUE", ordered = 40 }).Count());
        }

        [Fact]
        public void CacheUpdaterReadsMeasureProductsAndBuildsItsUpdate()
        {
            Api.Database(DATA);
            // FullCacheSync returns products 1 and 3 but not 4, and Delete returns only 4, each
            // chosen by its MeasureProduct value in the seed data. Product 1 comes back with its
            // single color.
            List<ProductWithColors> all = ProductWithColors.GetMeasureProducts(MeasureStatusFlag.FullCacheSync);
            Assert.Equal(new[] { 1, 3 }, all.Select(p => p.SeqNum));
            Assert.Single(all[0].Colors);
            Assert.Equal(new[] { 4 }, ProductWithColors.GetMeasureProducts(MeasureStatusFlag.Delete).Select(p => p.SeqNum));
            // The dictionary maps product sequence numbers to flags. Afterwards product 1 joins 4
            // in the Delete selection, product 2 becomes the only Add product, and 3 drops out of
            // both lists checked.
            Api.Ok("SetClearMeasureProductFlag", new { clear_measure_product_flag = new Dictionary<int, bool> { { 1, false }, { 3, false }, { 2, true } } });
            Assert.Equal(new[] { 1, 4 }, ProductWithColors.GetMeasureProducts(MeasureStatusFlag.Delete).Select(p => p.SeqNum));
            Assert.Equal(new[] { 2 }, ProductWithColors.GetMeasureProducts(MeasureStatusFlag.Add).Select(p => p.SeqNum));
            // The command text stops at WHERE so that AddSqlInClause can append the IN list. No
            // connection is attached to the command.
            using (SqlCommand cmd = new SqlCommand("UPDATE [dbo].[PriceList] SET [MeasureProduct]=@Flag WHERE "))
            {
                // Two values yield ([SeqNum] IN (@S0, @S1)) with @S0 = 1 and @S1 = 3, one
                // parameter per value in list order.
                SqlHelper.AddSqlInClause<int>(cmd, "@S", "[SeqNum]", new List<int> { 1, 3 }, false, false);
                Assert.EndsWith("WHERE ([SeqNum] IN (@S0, @S1))", cmd.CommandText);
                Assert.Equal(3, (int)cmd.Parameters["@S1"].Value);
                // The command has no connection, so ExecuteUpdate is expected to fail with
                // InvalidOperationException instead of reaching a database.
                Assert.ThrowsAny<InvalidOperationException>(() => SqlHelper.ExecuteUpdate(cmd));
            }
        }

        [Fact]
        public void InventoryChangesNeedTheOrdersLock()
        {
            Api.Database(DATA);
            object reserve = new { LineNumber = 1, InventorySeqNum = 100, Quantity = 5 };
            // The lock is saved for session 'other' while the call claims 'mine'. That mismatch is
            // refused the same way as a missing lock.
            Assert.Contains("not locked", Error("ReserveInventory", new { reserve_inventory = reserve, lock_info = Lock("other", "mine") }));
            Assert.Contains("not locked", Error("ReserveInventory", new { reserve_inventory = reserve }));
            // DeliverLines with no lock only has to fail; its message is not checked.
            Error("DeliverLines", new { });
            Assert.Contains("not locked", Error("ReturnSample", new { sample_ordnum = "S1" }));
            // None of the refused calls above changed roll 100, which still has nothing reserved.
            Assert.Equal(0, (double)Api.Ok("GetInventory", new { seq_number = 100 })[0]["Reserved"]);
            // With a matching lock the check moves on to the payload, and a missing
            // reserve_inventory is reported.
            Assert.Contains("No inventory to reserve", Error("ReserveInventory", new { lock_info = Lock("mine", "mine") }));
            Assert.Contains("already has purchase order P1", Error("SwitchNoneGenPo", new { none_gen_po = new { LineNumber = 1, NoPurchaseOrder = true }, lock_info = Lock("mine", "mine") }));
        }

        [Fact]
        public void QuantitiesCannotExceedWhatIsAvailable()
        {
            Api.Database(DATA);
            JObject lockInfo = Lock("s1", "s1");
            JToken order = Api.Ok("CreateSalesLines", new { lock_info = lockInfo, inventoryline = new[] { new { InventorySeqNum = 100, Quantity = 25 } } });
            Assert.Equal(new double[] { 2, 18, 25 }, new[] { (double)order["Lines"][1]["LineNumber"], (double)order["Lines"][1]["UnitPrice"], (double)order["Lines"][1]["ReservedQuantity"] });
            // With 25 left, both a reserve of 30 and a sales line of 26 are refused, and the
            // message gives the available amount.
            Assert.Contains("Only 25", Error("ReserveInventory", new { reserve_inventory = new { LineNumber = 1, InventorySeqNum = 100, Quantity = 30 }, lock_info = lockInfo }));
            Assert.Contains("Only 25", Error("CreateSalesLines", new { lock_info = lockInfo, inventoryline = new[] { new { InventorySeqNum = 100, Quantity = 26 } } }));
            Api.Ok("CutInventory", new { cut_inventory = new { LineNumber = 2, InventorySeqNum = 100, Quantity = 10 }, lock_info = lockInfo });
            JToken roll = Api.Ok("GetInventory", new { seq_number = 100 })[0];
            Assert.Equal(new double[] { 40, 15, 25 }, new[] { (double)roll["Quantity"], (double)roll["Reserved"], (double)roll["Available"] });
            // seq_number 2 is the reserving line. Releasing its 15 makes all 40 available, and a
            // second release finds nothing reserved.
            Api.Ok("UnReserveInventory", new { seq_number = 2, lock_info = lockInfo });
            Assert.Equal(40, (double)Api.Ok("GetInventory", new { seq_number = 100 })[0]["Available"]);
            Assert.Contains("no inventory reserved", Error("UnReserveInventory", new { seq_number = 2, lock_info = lockInfo }));
        }

        [Fact]
        public void MissingRecordsGiveErrorsAndEmptyTablesEmptyLists()
        {
            Api.Database(DATA);
            Assert.Contains("Product was not found", Error("GetProduct", new { seqnum = 99 }));
            Assert.Contains("Purchase order was not found", Error("GetPurchaseOrderFromNumberAndLine", new { purchase_order_num = "P1", line_num = 9 }));
            Assert.Contains("Inventory was not found", Error("UpdateInventorySerialNumber", new { seq_number = 999, serial_num = "X" }));
            Assert.Contains("Purchase order was not found", Error("WarehouseReceive", new { purchase_order_num = "P9", quantity = 5 }));
            // A null receive list is refused outright.
            Assert.Contains("Nothing to receive", Error("BulkWarehouseReceive", new { warehouse_receive_list = (object)null }));
            // With no seed argument the store starts empty, and the list queries then return empty
            // results rather than errors.
            Api.Database();
            Assert.Empty(Api.Ok("GetOpenPurchaseOrders"));
            Assert.Empty(Api.Ok("QuerySamples"));
        }

        /// <summary>
        /// Order O000001 locked by holder's session, as session sends it.
        /// </summary>
        private static JObject Lock(string holder, string session)
        {
            // Saves the lock the server checks against: order O000001, held under holder.
            new LockEntry(LockType.Order, Api.USER, DateTime.Now, 0, holder, "", true, "O000001", 0, "").Save();
            // Builds a second, unsaved entry for the same order that carries session, and wraps it
            // in the legacy shape the calls read from lock_info. The two entries differ only in
            // their session value.
            LegacyLockInfo lockInfo = new LegacyLockInfo(new LockEntry(LockType.Order, Api.USER, DateTime.Now, 0, session, "", true, "O000001", 0, ""));
            return JObject.FromObject(lockInfo);
        }

        private static string Error(string method, object parameters)
        {
            AbstractMessageHandlerResponse response = Api.Call(method, parameters);
            // The method name is the assertion message, so a call that unexpectedly succeeds is
            // named in the failure.
            Assert.True(response.IsError, method);
            return Api.Json(response).ToString();
        }
    }
}
