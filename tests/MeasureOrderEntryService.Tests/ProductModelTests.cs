/*
 * Tests the product model methods, called by their Product-prefixed names, and checks where their
 * results show up through the legacy message methods. Most tests pass the DATA fixture, or a
 * variant of it, to Api.Database. The Ok helper expects success and returns the reply JSON, and
 * Error expects failure and returns the reply text. The tests cover setup records, manufacturers,
 * product codes, products and their change log, range edits, costs, price changes, displays,
 * templates, suppliers and colors. They also check which deletes are refused while a record is
 * still in use or in stock.
 */
using Newtonsoft.Json.Linq;
using Rfms.Core.Api;
using System;
using System.Linq;
using Xunit;

namespace MeasureOrderEntryService.Tests
{
    public class ProductModelTests
    {
        /// <summary>
        /// Product 1 has quality 3 and color 10, with 50 in inventory. Product 2 has a CutCost and
        /// color 11 but no stock. Product 3 uses the inactive VNL code. LAB is a service code.
        /// Mohawk's payable of 100 has 40 paid.
        /// </summary>
        private const string DATA = @"{
            'Product': [
                { 'SeqNum': 1, 'ProductCode': 'CPT', 'ItemNumber': 'BERBER', 'UnitPrice': 20, 'Cost': 10, 'SupplierNumber': 7, 'QualityID': 3, 'MeasureProduct': 1 },
                { 'SeqNum': 2, 'ProductCode': 'CPT', 'ItemNumber': 'PLUSH', 'UnitPrice': 30, 'Cost': 12, 'CutCost': 14, 'SupplierNumber': 7 },
                { 'SeqNum': 3, 'ProductCode': 'VNL', 'ItemNumber': 'SHEET', 'UnitPrice': 8, 'EstimationMeasurement': 'SF' } ],
            'Color': [ { 'SeqNum': 10, 'ProductSeqNum': 1, 'ColorCode': 'BLUE', 'ColorName': 'Ocean' }, { 'SeqNum': 11, 'ProductSeqNum': 2, 'ColorName': 'Sand' } ],
            'Inventory': [ { 'SeqNum': 100, 'ProductSeqNum': 1, 'ColorSeqNum': 10, 'Quantity': 50 } ],
            'ProductCode': [ { 'Code': 'CPT', 'EstimationMeasurement': 'SY' }, { 'Code': 'VNL', 'Inactive': true, 'EstimationMeasurement': 'SY' }, { 'Code': 'LAB', 'ProductType': 'SERVICE' } ],
            'Supplier': [ { 'SeqNum': 7, 'Name': 'Mohawk' }, { 'SeqNum': 9, 'Name': 'Shaw' } ],
            'Payable': [ { 'SeqNum': 1, 'SupplierNumber': 7, 'Amount': 100, 'AmountPaid': 40 } ],
            'Quality': [ { 'ID': 3 } ]
        }";

        /// <summary>
        /// Calls a model method of the Product area that must succeed and gives its reply's JSON.
        /// </summary>
        private static JToken Ok(string action, object parameters = null)
        {
            return Api.Ok("Product." + action, parameters, false);
        }

        /// <summary>
        /// Calls a method that must fail and gives its reply's text.
        /// </summary>
        private static string Error(string action, object parameters = null)
        {
            AbstractMessageHandlerResponse response = Api.Call("Product." + action, parameters, false);
            Assert.True(response.IsError, action);
            return Api.Json(response).ToString();
        }

        /// <summary>
        /// Each row gives the record prefix, the name of the model parameter, the name of the key
        /// parameter and the key field of the reply. Some setup records use seqnum/SeqNum and
        /// others ID/ID.
        /// </summary>
        [Theory]
        [InlineData("UOMThickness", "uomThicknessModel", "seqnum", "SeqNum")]
        [InlineData("UnitOfMeasure", "unitOfMeasureModel", "seqnum", "SeqNum")]
        [InlineData("Quality", "Quality", "ID", "ID")]
        [InlineData("CountryOfOrigin", "CountryOfOrigin", "ID", "ID")]
        [InlineData("Species", "Species", "ID", "ID")]
        [InlineData("StyleType", "StyleType", "ID", "ID")]
        public void SetupRecordsAreSavedListedAndDeleted(string record, string model, string keyParameter, string key)
        {
            // Called with no fixture, so the single record listed later is the one saved here.
            Api.Database();
            // A JObject is used because the parameter names change from row to row.
            JToken saved = Ok(record + "SaveRecord", new JObject { [model] = new JObject { ["Description"] = "First" } });
            JObject byKey = new JObject { [keyParameter] = saved[key] };
            Assert.Equal("First", (string)Ok(record + "GetRecord", byKey)["Description"]);
            Assert.Single(Ok(record + "ListRecords"));
            Ok(record + "DeleteRecord", byKey);
            // After the delete, fetching by the same key fails with "not found".
            Assert.Contains("not found", Error(record + "GetRecord", byKey));
        }

        [Fact]
        public void ASetupRecordInUseIsKeptUnlessCascadeTakesItOffTheProducts()
        {
            Api.Database(DATA);
            // Quality 3 is on product 1, so a plain delete is refused. With Cascade the delete
            // succeeds and product 1's QualityID becomes 0.
            Assert.Contains("used by 1 product", Error("QualityDeleteRecord", new { id = 3 }));
            Ok("QualityDeleteRecord", new { id = 3, Cascade = true });
            Assert.Equal(0, (int)Ok("ProductGetRecord", new { seqnum = 1 })["QualityID"]);
        }

        [Fact]
        public void ManufacturersAreSavedQueriedAndDeleted()
        {
            Api.Database();
            int seqNum = (int)Ok("ManufacturerSaveRecord", new { ManufacturerRecord = new { Manufacturer = new { Name = "Armstrong" } } })["Manufacturer"]["SeqNum"];
            Ok("ManufacturerSaveRecord", new { ManufacturerRecord = new { Manufacturer = new { Name = "Mannington" } } });
            Assert.Equal("Armstrong", (string)Ok("ManufacturerGetRecord", new { ManufacturerCompSeqNum = seqNum })["Manufacturer"]["Name"]);
            // "mann" matches only Mannington, ignoring case. The lightweight list is sorted by
            // name.
            Assert.Single(Ok("ManufacturerQuery", new { ManufacturerFind = new { Name = "mann" } }));
            Assert.Equal(new[] { "Armstrong", "Mannington" }, Ok("ManufacturerLightweight").Select(m => (string)m["Name"]));
            Assert.Equal(2, Ok("ManufacturerList").Count());
            Ok("ManufacturerDeleteRecord", new { ManufacturerCompSeqNum = seqNum });
            Assert.Contains("Manufacturer record was not found", Error("ManufacturerGetRecord", new { ManufacturerCompSeqNum = seqNum }));
        }

        [Fact]
        public void ProductCodesAreTheLegacyOnesByKindAndActivity()
        {
            Api.Database(DATA);
            Assert.Equal("SY", (string)Ok("ProductCodeGetRecord", new { ProdCode = "CPT" })["EstimationMeasurement"]);
            Error("ProductCodeGetRecord", new { ProdCode = "XXX" });
            // By default the list holds CPT and the inactive VNL but not the service code LAB.
            // ListAll false drops VNL, and InventoryType Service returns only LAB, matched without
            // regard to case.
            Assert.Equal(new[] { "CPT", "VNL" }, Ok("ProductCodeListRecords").Select(c => (string)c["Code"]));
            Assert.Equal(new[] { "CPT" }, Ok("ProductCodeListRecords", new { ListAll = false }).Select(c => (string)c["Code"]));
            Assert.Equal(new[] { "LAB" }, Ok("ProductCodeListRecords", new { InventoryType = "Service" }).Select(c => (string)c["Code"]));
        }

        [Fact]
        public void AProductSavedByTheModelIsTheLegacyApisAndIsLogged()
        {
            Api.Database(DATA);
            JToken saved = Ok("ProductSaveRecord", new { model = new { ItemNumber = "FRIEZE", Description = "Frieze", UnitPrice = 25, Width = 12 } });
            int seqNum = (int)saved["SeqNum"];
            // Width saved through the model reads back through the legacy GetProductService.
            Assert.Equal(12, (int)Api.Ok("GetProductService", new { seqnum = seqNum })["Width"]);

            JToken product = Ok("ProductGetRecord", new { seqnum = 1 });
            Assert.Equal("Ocean", (string)product["Colors"].Single()["ColorName"]);
            product["UnitPrice"] = 22;
            Ok("ProductSaveRecord", new { model = product });
            // The legacy read gives MeasureProduct 3, although the model save did not set that
            // field.
            Assert.Equal(3, (int)Api.Ok("GetProductService", new { seqnum = 1 })["MeasureProduct"]);
            JToken log = Ok("ProdLogQuery", new { prodLogFind = new { ProductSeqNum = 1 } });
            // Only UnitPrice changed, so the log for product 1 holds one entry naming it.
            Assert.Equal("Changed UnitPrice", (string)log.Single()["Action"]);

            // Unknown SeqNum 99 is skipped, not reported as an error.
            Assert.Equal(new[] { 2 }, Ok("ProductList", new { prods = new[] { new { SeqNum = 2 }, new { SeqNum = 99 } } }).Select(p => (int)p["SeqNum"]));
            // Product 1 has 50 in inventory, so deleting it is refused.
            Assert.Contains("stock on hand", Error("ProductDeleteRecord", new { seqnum = 1 }));
            // The range delete reports each product in the order given. Because one product is
            // refused, the reply as a whole is an error, yet product 2 is still deleted.
            JToken deleted = JToken.Parse(Error("ProductRangeDelete", new { parameters = new[] { 2, 1 } }));
            Assert.Equal(new[] { "Deleted product 2", "Product 1 has stock on hand" }, deleted["Messages"].Select(m => (string)m));
            // Color 11 belonged to product 2 and is no longer found after the range delete.
            Error("ColorGetRecord", new { Color_ID = 11 });
        }

        [Fact]
        public void ProductQueriesFindRowsCountsAndDeletableProducts()
        {
            Api.Database(DATA);
            // The code "cpt" and the text "plush" match without regard to case, which narrows the
            // result to product 2.
            JToken rows = Ok("ProductQuery", new { productFindModel = new { ProductCode = "cpt", Text = "plush" } });
            Assert.Equal(2, (int)rows.Single()["SeqNum"]);
            JToken progressive = Ok("ProductQuery", new { productFindModel = new { SupplierNumber = 7 }, productReturnType = "progressive" });
            // The "progressive" return type counts products by code: supplier 7 has two CPT
            // products.
            Assert.Equal(2, (int)progressive["ProductCodes"]["CPT"]);
            // Product 1 is left out because it has stock. Products 2 and 3 can be deleted.
            Assert.Equal(new[] { 2, 3 }, Ok("QueryDeletableProducts", new { productFindModel = new { } }).Select(r => (int)r["SeqNum"]));
            Error("ProductQuery");
        }

        [Fact]
        public void RangeEditTagsAndDeactivationsChangeTheProducts()
        {
            Api.Database(DATA);
            // The product's supplier is set to 9 on both rows.
            JToken rows = Ok("RangeEdit", new { rangeEditJsonModel = new { SeqNums = new[] { 1, 2 }, Values = new { SupplierNumber = 9, SeqNum = 5 } } });
            Assert.Equal(new[] { 9, 9 }, rows.Select(r => (int)r["SupplierNumber"]));
            // A single unknown product fails the whole edit.
            Assert.Contains("Product 99 was not found", Error("RangeEdit", new { rangeEditJsonModel = new { SeqNums = new[] { 99 }, Values = new { SupplierNumber = 9 } } }));

            Ok("TagProductRecord", new { parameters = new[] { 3 }, type = "Sample" });
            Assert.Equal(2, (int)Ok("ProductGetRecord", new { seqnum = 3 })["Tag"]);
            Error("TagProductRecord", new { parameters = new[] { 99 } });

            // The deactivation date is in the past, so ApplyDeactivations marks color 11 inactive.
            Ok("ColorSaveRecord", new { Color = new { SeqNum = 11, ProductSeqNum = 2, DeactivateDate = "2020-01-01" } });
            Ok("ApplyDeactivations");
            Assert.True((bool)Ok("ColorGetRecord", new { Color_ID = 11 })["Inactive"]);
        }

        [Fact]
        public void CostsInForceAreAppliedAndCutCostsShown()
        {
            // A cost that starts tomorrow is not yet in force on any day the test runs.
            string tomorrow = DateTime.Today.AddDays(1).ToString("yyyy-MM-dd");
            // The ProdCost rows are inserted into the fixture text just before the Quality table.
            Api.Database(DATA.Replace("'Quality'", @"'ProdCost': [ { 'SeqNum': 1, 'ProductSeqNum': 1, 'Cost': 11, 'StartDate': '2020-01-01' }, { 'SeqNum': 2, 'ProductSeqNum': 1, 'Cost': 13, 'StartDate': '" + tomorrow + "' } ], 'Quality'"));
            // Only the 2020 cost of 11 is in force, so product 1's cost becomes 11, not 13.
            Assert.Contains("Updated the cost of 1 product(s)", Ok("ApplyCost").ToString());
            Assert.Equal(11, (double)Ok("ProductGetCost", new { seqnum = 1 })["UnitCost"]);
            // Product 1 has no CutCost and gets null. Product 2, with a CutCost of 14, gets
            // SpecialCut -1.
            Assert.Null(Ok("ProductGetCost", new { seqnum = 1 })["CutCost"]);
            Assert.Equal(-1, (double)Ok("ProductGetCost", new { seqnum = 2 })["SpecialCut"]);
            Error("ProductGetCost", new { seqnum = 99 });
            // Given two cost rows, GetActiveCost picks the one already started, 11, over
            // tomorrow's 13.
            Assert.Equal(11, (double)Ok("GetActiveCost", new { prods = new[] { new { Cost = 11, StartDate = "2020-01-01" }, new { Cost = 13, StartDate = tomorrow } } })["Cost"]);
        }

        [Fact]
        public void EstimationMeasurementsAreCopiedFromTheProductCodes()
        {
            Api.Database(DATA);
            // Products 1 and 2 take CPT's SY measurement. Product 3 keeps its own SF.
            Assert.Contains("to 2 product(s)", Ok("EstimationMeasurementCopy", new { CopyAllMeasurements = false }).ToString());
            Assert.Equal("SF", (string)Ok("ProductGetRecord", new { seqnum = 3 })["EstimationMeasurement"]);
            Assert.Contains("to 1 product(s)", Ok("EstimationMeasurementCopy", new { CopyAllMeasurements = true }).ToString());
        }

        [Fact]
        public void PricesAreCalculatedUpdatedAndSetForATimeAsTheLegacyApiPricesThem()
        {
            Api.Database(DATA);
            // A 50 percent markup on cost: product 1's cost of 10 gives 15, and product 2's cost
            // of 12 gives 18.
            JToken calculated = Ok("CalculateProductPrices", new { PriceCalculationParams = new { ProductSeqNums = new[] { 1, 2 }, Prices = new { UnitPrice = new { Basis = "Cost", Percent = 50 } } } });
            Assert.Equal(new double[] { 15, 18 }, calculated["Prices"].Select(p => (double)p["NewPrice"]));
            Error("CalculateProductPrices", new { PriceCalculationParams = new { Prices = new { None = new { } } } });
            // The result of the calculation can be passed back unchanged as the update parameters.
            // The reply lists the updated product numbers.
            Assert.Equal(new[] { 1, 2 }, Ok("PriceUpdate", new { PriceUpdateParameters = calculated }).Select(s => (int)s));
            Assert.Contains("No Records Changed", Error("PriceUpdate", new { PriceUpdateParameters = new { } }));
            Error("PriceUpdate");
            Error("PriceRangeEdit");

            string today = DateTime.Today.ToString("yyyy-MM-dd");
            // A 10 percent cut for today on product 1, whose price is now 15, gives 13.5. The
            // legacy price lookup returns that value.
            Assert.Equal(1, (int)Ok("PriceRangeEdit", new { PriceRangeEditParameters = new { ProductSeqNums = new[] { 1 }, StartDate = today, EndDate = today, Percent = -10 } })["Updated"]);
            Assert.Equal(13.5, (double)Api.Ok("GetProductPrices", new { price_seqnum = 1 }).Single()["UnitPrice"]);
            JToken points = Ok("GetProductPrices", new { ManufacturerCompSeqNum = 1 });
            // Product 1 returns two price points, and only the second is marked current.
            Assert.Equal(new[] { false, true }, points.Select(p => (bool)p["Current"]));
        }

        [Fact]
        public void DisplaysKeepTheirSlots()
        {
            Api.Database(DATA);
            // Slots are given as slot 2 then slot 1, and they come back in slot order, so their
            // products read 1 then 2.
            JToken saved = Ok("DisplaysSave", new { DisplayComposite = new { Display = new { Description = "Carpet wall", StoreNumber = 1 }, Slots = new[] { new { SlotNumber = 2, ProductSeqNum = 2 }, new { SlotNumber = 1, ProductSeqNum = 1 } } } });
            int seqNum = (int)saved["Display"]["SeqNum"];
            Assert.Equal(new[] { 1, 2 }, Ok("DisplaysGetSlots", new { ManufacturerCompSeqNum = seqNum }).Select(s => (int)s["ProductSeqNum"]));
            Assert.Equal("Carpet wall", (string)Ok("DisplaysGet", new { ManufacturerCompSeqNum = seqNum })["Display"]["Description"]);
            // A display can be found by a product in one of its slots.
            Assert.Single(Ok("DisplaysQuery", new { Find = new { ProductSeqNum = 2 } }));
            Error("DisplaysGet", new { ManufacturerCompSeqNum = 99 });
        }

        [Fact]
        public void TemplatesAreTheLegacyApisWithTheirLines()
        {
            Api.Database(@"{ 'ProductTemplate': [ { 'SeqNum': 1, 'Name': 'Stairs kit', 'ProductSeqNum': 1, 'Bundle': true }, { 'SeqNum': 2, 'Name': 'Room' } ],
                'ProductBundleDetail': [ { 'SeqNum': 5, 'BundleSeqNum': 1, 'ProductSeqNum': 2 }, { 'SeqNum': 6, 'BundleSeqNum': 1, 'ProductSeqNum': 3 } ],
                'GenericBundleDetail': [ { 'SeqNum': 8, 'BundleSeqNum': 2, 'Description': 'Pad' } ] }");
            // Template 1 is a bundle with detail rows 5 and 6, so it returns two product details.
            Assert.Equal(2, Ok("ProductTemplatesBundlesGet", new { ManufacturerCompSeqNum = 1 }).Single()["ProductDetails"].Count());
            // Template 2 holds only generic details. It is found only when BundleTemplateType says
            // GenericTemplate.
            Error("ProductTemplatesBundlesGet", new { ManufacturerCompSeqNum = 2 });
            Assert.Equal("Pad", (string)Ok("ProductTemplatesBundlesGet", new { ManufacturerCompSeqNum = 2, BundleTemplateType = "GenericTemplate" })[0]["GenericDetails"][0]["Description"]);

            Ok("ProductTemplatesBundlesDeleteDetail", new { ManufacturerCompSeqNum = 5 });
            // Deleting detail 5 a second time fails.
            Error("ProductTemplatesBundlesDeleteDetail", new { ManufacturerCompSeqNum = 5 });
            // Deleting template 1 leaves the legacy bundle lookup empty, and its remaining detail
            // 6 can no longer be deleted.
            Ok("ProductTemplatesBundlesDelete", new { ManufacturerCompSeqNum = 1 });
            Assert.Empty(Api.Ok("GetProductBundles", new { item_number = 1 }));
            Error("ProductTemplatesBundlesDeleteDetail", new { ManufacturerCompSeqNum = 6 });
        }

        [Fact]
        public void SuppliersAreTheLegacyApisAndKeptWhileInUse()
        {
            Api.Database(DATA);
            // A supplier saved through the model is listed by the legacy ListSuppliers.
            int seqNum = (int)Ok("SupplierSaveRecord", new { Composite = new { Supplier = new { Name = "Dixie" } } })["Supplier"]["SeqNum"];
            Assert.Contains("Dixie", Api.Ok("ListSuppliers").Select(s => (string)s["Name"]));
            JToken mohawk = Ok("SupplierQuery", new { Find = new { Name = "moh" } }).Single();
            // Mohawk has 2 products, and its balance is the payable's 100 less 40 paid, which is
            // 60.
            Assert.Equal(new double[] { 2, 60 }, new[] { (double)mohawk["Products"], (double)mohawk["Balance"] });
            Assert.Equal(new[] { "Dixie", "Mohawk", "Shaw" }, Ok("SupplierLightweight", new { Find = new { } }).Select(s => (string)s["Name"]));
            // Mohawk is in use, so deleting it is refused. The new supplier has no uses and can be
            // deleted.
            Assert.Contains("is used by 3", Error("SupplierDeleteRecord", new { id = 7 }));
            Ok("SupplierDeleteRecord", new { id = seqNum });
            Assert.Contains("not found", Error("SupplierGetRecord", new { id = seqNum }));
        }

        [Fact]
        public void ColorsAreTheLegacyApisAndKeptWhileInStock()
        {
            Api.Database(DATA);
            int seqNum = (int)Ok("ColorSaveRecord", new { Color = new { ProductSeqNum = 1, ColorCode = "RED", ColorName = "Ruby" } })["SeqNum"];
            // Listing by ProductQuality_ID 1 returns product 1's colors: Ocean from the fixture
            // and the new Ruby.
            Assert.Equal(new[] { "Ocean", "Ruby" }, Ok("ColorGetList", new { ProductQuality_ID = 1 }).Select(c => (string)c["ColorName"]));
            // The legacy QueryColors finds the new color by "ruby", ignoring case.
            Assert.Equal(seqNum, (int)Api.Ok("QueryColors", new { query = "ruby" }).Single()["SeqNum"]);
            // Color 10 has 50 in inventory, so it cannot be deleted. The new color can be deleted
            // once, and a second delete fails.
            Assert.Contains("stock on hand", Error("ColorDeleteRecord", new { Color_ID = 10 }));
            Ok("ColorDeleteRecord", new { Color_ID = seqNum });
            Assert.Contains("color record was not found", Error("ColorDeleteRecord", new { Color_ID = seqNum }));
        }
    }
}
