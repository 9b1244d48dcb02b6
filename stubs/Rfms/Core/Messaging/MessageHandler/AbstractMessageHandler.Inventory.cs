// Stand-in for the RFMS library (Rfms.Core.Messaging.MessageHandler): the legacy API's inventory, products, purchasing and receiving.
using Rfms.BusinessLogic.Assign;
using Rfms.Core.Api;
using Rfms.Core.Api.PO;
using Rfms.Core.Api.Products;
using Rfms.JsonModel;
using Rfms.JsonModel.Legacy;
using Rfms.JsonModel.Legacy.Measure;
using Rfms.Model;
using Rfms.Model.BusinessLogic.Receiving;
using Rfms.Model.Composite;
using Rfms.Model.Flags;
using Rfms.Model.Inventory;
using Rfms.Model.Query;
using Rfms.Model.Types;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rfms.Core.Messaging.MessageHandler
{
    public abstract partial class AbstractMessageHandler
    {
        protected AbstractMessageHandlerResponse __BulkWarehouseReceive(QueryParameters queryParameters, List<WarehouseReceiveParameters> receiveParameters)
        {
            AbstractMessageHandlerResponse resp = null;
            OperationResponseList result = (receiveParameters == null || receiveParameters.Count == 0) ? Failure("Nothing to receive was given") : new OperationResponseList();
            List<InventoryItem> received = (receiveParameters ?? new List<WarehouseReceiveParameters>()).Select(p => Receiving.Receive(p, result)).Where(i => i != null).ToList();
            resp = Reply("BulkWarehouseReceive", result, received, queryParameters);
            return resp;
        }

        protected AbstractMessageHandlerResponse __CreateSalesLines(QueryParameters queryParameters, LegacyLockInfo lockInfo, List<LegacyFoundInventory> inventory)
        {
            return ChangeOrder("CreateSalesLines", lockInfo, o => LegacyFoundInventory.AddLines(o, inventory));
        }

        protected AbstractMessageHandlerResponse __CutInventory(QueryParameters queryParameters, CutInventory cutInventory, LegacyLockInfo lockInfo)
        {
            return ChangeOrder("CutInventory", lockInfo, o => (cutInventory == null) ? Failure("No inventory to cut was given") : cutInventory.Cut(o));
        }

        /// <summary>
        /// Marks the order's cut lines delivered.
        /// </summary>
        protected AbstractMessageHandlerResponse __DeliverLines(QueryParameters queryParameters, string orderNumber, LegacyLockInfo lockInfo)
        {
            return ChangeOrder("DeliverLines", lockInfo, o =>
            {
                List<LegacyOrderLine> lines = o.Lines.Where(l => l.CutQuantity > 0 && !l.Delivered).ToList();
                lines.ForEach(l => l.Delivered = true);
                return (lines.Count == 0) ? Failure("The order has no cut lines to deliver") : new OperationResponseList();
            });
        }

        protected AbstractMessageHandlerResponse __GetASNInfo(QueryParameters queryParameters, LegacyASNSearchType searchType, string searchValue, string searchWarehouse)
        {
            return new AbstractMessageHandlerResponse("GetASNInfo", false, FindAsn(searchType, searchValue, searchWarehouse), queryParameters);
        }

        /// <summary>
        /// The inventory item itemnumber; else the stock of the product seqNum (0: all), with the empty rolls when showAll.
        /// </summary>
        protected AbstractMessageHandlerResponse __GetInventory(QueryParameters queryParameters, bool showAll, int seqNum, int itemnumber, bool extended)
        {
            List<InventoryItem> items = InventoryItem.List().Where(i => (itemnumber != 0) ? i.SeqNum == itemnumber : (seqNum == 0 || i.ProductSeqNum == seqNum) && (showAll || i.Quantity > 0)).ToList();
            return Reply("GetInventory", (itemnumber != 0 && items.Count == 0) ? "Inventory was not found" : null, items, queryParameters);
        }

        /// <summary>
        /// The rolls whose roll or serial number is the barcode.
        /// </summary>
        protected AbstractMessageHandlerResponse __GetInventoryFromBarcode(QueryParameters queryParameters, string barcode, bool showZeroQuantity)
        {
            List<InventoryItem> items = InventoryItem.List().Where(i => !string.IsNullOrWhiteSpace(barcode) && (Same(i.RollNumber, barcode) || Same(i.SerialNumber, barcode)) && (showZeroQuantity || i.Quantity > 0)).ToList();
            return Reply("GetInventoryFromBarcode", (items.Count == 0) ? "Inventory was not found" : null, items, queryParameters);
        }

        /// <summary>
        /// The stock at the location (blank: anywhere), in the store (-1: any), received on the date (none: any day).
        /// </summary>
        protected AbstractMessageHandlerResponse __GetInventoryInfo(QueryParameters queryParameters, string location, int searchStore, Date date)
        {
            List<InventoryItem> items = InventoryItem.List().Where(i => i.Quantity > 0 && (string.IsNullOrWhiteSpace(location) || Same(i.Location, location))
                && (searchStore == -1 || i.Store == searchStore) && (date == null || date.IsBlank || date.Equals(i.ReceivedDate))).ToList();
            return new AbstractMessageHandlerResponse("GetInventoryInfo", false, items, queryParameters);
        }

        /// <summary>
        /// The notes on a color of a product.
        /// </summary>
        protected AbstractMessageHandlerResponse __GetItemInventroyNote(QueryParameters queryParameters, int datacolorSeqnum, bool active)
        {
            return new AbstractMessageHandlerResponse("GetItemInventoryNote", false, Notes(InventoryNoteType.Item, datacolorSeqnum, active), queryParameters);
        }

        protected AbstractMessageHandlerResponse __GetOpenPurchaseOrders(QueryParameters queryParameters, string branch, Date startDate, Date endDate, List<int> supplierNumbers)
        {
            return new AbstractMessageHandlerResponse("GetOpenPurchaseOrders", false, OpenPurchaseOrders(branch, startDate, endDate, supplierNumbers), queryParameters);
        }

        /// <summary>
        /// Supplier -99 (none given) is every supplier.
        /// </summary>
        protected AbstractMessageHandlerResponse __GetOpenPurchaseOrdersBySupplier(QueryParameters queryParameters, Date startDate, Date endDate, int supplierNumber)
        {
            List<int> suppliers = (supplierNumber == -99) ? null : new List<int>() { supplierNumber };
            return new AbstractMessageHandlerResponse("GetOpenPurchaseOrdersBySupplier", false, OpenPurchaseOrders("", startDate, endDate, suppliers), queryParameters);
        }

        protected AbstractMessageHandlerResponse __GetProductBundles(QueryParameters queryParameters, int itemNumber, int colorSeqNum)
        {
            return new AbstractMessageHandlerResponse("GetProductBundles", false, Templates(true, itemNumber, colorSeqNum), queryParameters);
        }

        /// <summary>
        /// The product of the color with this barcode, with that color.
        /// </summary>
        protected AbstractMessageHandlerResponse __GetProductFromBarcode(QueryParameters queryParameters, bool showAll, string barcode, bool extended)
        {
            AbstractMessageHandlerResponse resp = null;
            ProductColor color = ProductColor.List().FirstOrDefault(c => !string.IsNullOrWhiteSpace(barcode) && Same(c.Barcode, barcode));
            resp = (color == null) ? Reply("", "Product was not found", null, queryParameters) : __GetProductService(queryParameters, color.ProductSeqNum, color.SeqNum, extended);
            resp.MethodName = "GetProductFromBarcode";
            return resp;
        }

        /// <summary>
        /// The prices in force on the date for the customer, of the product seqNum and those of the list.
        /// </summary>
        protected AbstractMessageHandlerResponse __GetProductPrices(QueryParameters queryParameters, int seqNum, int custSeqnum, Date date, List<int> seqNumList)
        {
            List<int> seqNums = (seqNumList ?? new List<int>()).Concat(new List<int>() { seqNum }).Where(s => s != 0).Distinct().ToList();
            List<Product> products = seqNums.Select(s => Product.Get(s)).ToList();
            string error = products.Contains(null) ? "Product " + seqNums[products.IndexOf(null)] + " was not found" : null;
            return Reply("GetProductPrices", error, (error != null) ? null : products.Select(p => ProductPrice.PriceOf(p, custSeqnum, date ?? Date.Now)).ToList(), queryParameters);
        }

        /// <summary>
        /// The product or service with its colors (colorSeqNum not 0: with that color only).
        /// </summary>
        protected AbstractMessageHandlerResponse __GetProductService(QueryParameters queryParameters, int seqNum, int colorSeqNum, bool extended)
        {
            Product product = Product.Get(seqNum);
            ProductWithColors withColors = (product == null) ? null : ProductWithColors.With(new List<Product>() { product })[0];
            if (withColors != null && colorSeqNum != 0)
            {
                withColors.Colors.RemoveAll(c => c.SeqNum != colorSeqNum);
            }
            string error = (withColors == null) ? "Product was not found" : (colorSeqNum != 0 && withColors.Colors.Count == 0) ? "Color was not found" : null;
            return Reply("GetProductService", error, withColors, queryParameters);
        }

        protected AbstractMessageHandlerResponse __GetProductServiceNote(QueryParameters queryParameters, int productItemNumber, bool active)
        {
            return new AbstractMessageHandlerResponse("GetProductServiceNote", false, Notes(InventoryNoteType.Product, productItemNumber, active), queryParameters);
        }

        protected AbstractMessageHandlerResponse __GetProductTemplates(QueryParameters queryParameters, int itemNumber, int colorSeqNum)
        {
            return new AbstractMessageHandlerResponse("GetProductTemplates", false, Templates(false, itemNumber, colorSeqNum), queryParameters);
        }

        protected AbstractMessageHandlerResponse __GetProductTemplatesFromProductCode(QueryParameters queryParameters, string productCode)
        {
            HashSet<int> products = new HashSet<int>(Product.List().Where(p => Same(p.ProductCode, productCode)).Select(p => p.SeqNum));
            return new AbstractMessageHandlerResponse("GetProductTemplatesFromProductCode", false, ProductTemplate.List().Where(t => !t.Bundle && products.Contains(t.ProductSeqNum)).ToList(), queryParameters);
        }

        /// <summary>
        /// The products (not services) of the list, with their colors; GetProductsServices: services too.
        /// </summary>
        protected AbstractMessageHandlerResponse __GetProducts(QueryParameters queryParameters, List<int> sequenceNumbers, bool extended)
        {
            List<Product> products = Product.List().Where(p => p.ProductType != ProductType.SERVICE && (sequenceNumbers ?? new List<int>()).Contains(p.SeqNum)).ToList();
            return new AbstractMessageHandlerResponse("GetProducts", false, ProductWithColors.With(products), queryParameters);
        }

        protected AbstractMessageHandlerResponse __GetProductsServices(QueryParameters queryParameters, List<int> sequenceNumbers, bool extended)
        {
            List<Product> products = Product.List().Where(p => (sequenceNumbers ?? new List<int>()).Contains(p.SeqNum)).ToList();
            return new AbstractMessageHandlerResponse("GetProductsServices", false, ProductWithColors.With(products), queryParameters);
        }

        /// <summary>
        /// The purchase order with only its line for that line of the sales order.
        /// </summary>
        protected AbstractMessageHandlerResponse __GetPurchaseOrderFromInvoiceNumberAndLine(QueryParameters queryParameters, string invoiceNumber, int lineNumber)
        {
            Func<PurchaseOrderLine, bool> forLine = l => l.OrderLineNumber == lineNumber && Same(l.OrderNumber, Order.GetInvoiceNumber(invoiceNumber));
            return PurchaseOrderReply("GetPurchaseOrderFromInvoiceNumberAndLine", PurchaseOrder.List().FirstOrDefault(p => p.Lines.Any(forLine)), forLine);
        }

        protected AbstractMessageHandlerResponse __GetPurchaseOrderFromNumber(QueryParameters queryParameters, string purchaseOrderNumber)
        {
            return PurchaseOrderReply("GetPurchaseOrderFromNumber", PurchaseOrder.Get(purchaseOrderNumber), l => true);
        }

        protected AbstractMessageHandlerResponse __GetPurchaseOrderFromNumberAndLine(QueryParameters queryParameters, string purchaseOrderNumber, int lineNum)
        {
            return PurchaseOrderReply("GetPurchaseOrderFromNumberAndLine", PurchaseOrder.Get(purchaseOrderNumber), l => l.LineNumber == lineNum);
        }

        /// <summary>
        /// The referral prices, each with the customer's price of today.
        /// </summary>
        protected AbstractMessageHandlerResponse __GetReferralPrices(QueryParameters queryParameters, string username, int custSeqNum, List<ReferralPrice> referralList)
        {
            AbstractMessageHandlerResponse resp = null;
            ReferralPrice missing = (referralList ?? new List<ReferralPrice>()).FirstOrDefault(r => Product.Get(r.ProductSeqNum) == null);
            string error = (referralList == null) ? "No referral prices were given" : (missing != null) ? "Product " + missing.ProductSeqNum + " was not found" : null;
            if (error == null)
            {
                referralList.ForEach(r => r.UnitPrice = ProductPrice.PriceOf(Product.Get(r.ProductSeqNum), custSeqNum, Date.Now).UnitPrice);
            }
            resp = Reply("GetReferralPrices", error, referralList, queryParameters);
            return resp;
        }

        protected AbstractMessageHandlerResponse __GetRollInventoryNote(QueryParameters queryParameters, int inventoryItemNumber, bool active)
        {
            return new AbstractMessageHandlerResponse("GetRollInventoryNote", false, Notes(InventoryNoteType.Roll, inventoryItemNumber, active), queryParameters);
        }

        protected AbstractMessageHandlerResponse __HasASNInfo(QueryParameters queryParameters, LegacyASNSearchType searchType, string searchValue, string searchWarehouse)
        {
            return new AbstractMessageHandlerResponse("HasASNInfo", false, FindAsn(searchType, searchValue, searchWarehouse).Count > 0);
        }

        /// <summary>
        /// The rolls of the item (its item number or product code) and color with some available, and at least the
        /// ordered quantity.
        /// </summary>
        protected AbstractMessageHandlerResponse __QueryAvailable(QueryParameters queryParameters, string itemCode, string itemNumber, string colorCode, double ordered)
        {
            Dictionary<int, Product> products = Product.List().ToDictionary(p => p.SeqNum);
            List<InventoryItem> items = InventoryItem.List().Where(i => i.Available > 0 && i.Available >= ordered
                && (string.IsNullOrWhiteSpace(itemCode) || Same(i.ItemNumber, itemCode) || (products.ContainsKey(i.ProductSeqNum) && Same(products[i.ProductSeqNum].ProductCode, itemCode)))
                && (string.IsNullOrWhiteSpace(itemNumber) || Same(i.ItemNumber, itemNumber))
                && (string.IsNullOrWhiteSpace(colorCode) || Same(i.ColorCode, colorCode))).ToList();
            return new AbstractMessageHandlerResponse("QueryAvailable", false, items, queryParameters);
        }

        /// <summary>
        /// The colors matching the query; lockedBy not 0: only that product's colors.
        /// </summary>
        protected AbstractMessageHandlerResponse __QueryColors(QueryParameters queryParameters, int lockedBy)
        {
            List<ProductColor> colors = ProductColor.List().Where(c => (lockedBy == 0 || c.ProductSeqNum == lockedBy) && Matches(queryParameters, new List<string>() { c.ColorCode, c.ColorName })).ToList();
            return new AbstractMessageHandlerResponse("QueryColors", false, colors, queryParameters);
        }

        protected AbstractMessageHandlerResponse __QueryProductTemplatesByName(QueryParameters queryParameters, string itemDescription)
        {
            List<ProductTemplate> templates = ProductTemplate.List().Where(t => !t.Bundle && (t.Name ?? "").IndexOf(itemDescription ?? "", StringComparison.OrdinalIgnoreCase) >= 0).ToList();
            return new AbstractMessageHandlerResponse("QueryProductTemplatesByName", false, templates, queryParameters);
        }

        /// <summary>
        /// The templates of the products with this item number (style), for the color code (none: any color).
        /// </summary>
        protected AbstractMessageHandlerResponse __QueryProductTemplatesByStyleColor(QueryParameters queryParameters, string itemNumber, string colorCode)
        {
            HashSet<int> products = new HashSet<int>(Product.List().Where(p => Same(p.ItemNumber, itemNumber)).Select(p => p.SeqNum));
            HashSet<int> colors = new HashSet<int>(ProductColor.List().Where(c => Same(c.ColorCode, colorCode)).Select(c => c.SeqNum));
            List<ProductTemplate> templates = ProductTemplate.List().Where(t => !t.Bundle && products.Contains(t.ProductSeqNum)
                && (string.IsNullOrWhiteSpace(colorCode) || t.ColorSeqNum == 0 || colors.Contains(t.ColorSeqNum))).ToList();
            return new AbstractMessageHandlerResponse("QueryProductTemplatesByStyleColor", false, templates, queryParameters);
        }

        /// <summary>
        /// The products matching the query (codes, description, colors): services when isServicesOnly, stock items for
        /// the inventory category (FindInventory), else the products that are not services.
        /// </summary>
        protected AbstractMessageHandlerResponse __QueryProducts(QueryParameters queryParameters, bool isServicesOnly)
        {
            Func<Product, bool> kind = p => isServicesOnly ? p.ProductType == ProductType.SERVICE : Same(queryParameters.Category, "inventory") ? p.ProductType == ProductType.INVENTORY : p.ProductType != ProductType.SERVICE;
            return new AbstractMessageHandlerResponse("QueryProducts", false, FindProducts(queryParameters, kind), queryParameters);
        }

        protected AbstractMessageHandlerResponse __QueryProductsAndColors(QueryParameters queryParameters, bool withColors)
        {
            List<Product> products = FindProducts(queryParameters, p => p.ProductType != ProductType.SERVICE);
            return new AbstractMessageHandlerResponse("QueryProductsAndColors", false, withColors ? ProductWithColors.With(products) : products, queryParameters);
        }

        /// <summary>
        /// The samples still out (not returned) matching the query.
        /// </summary>
        protected AbstractMessageHandlerResponse __QuerySamples(QueryParameters queryParameters)
        {
            List<Sample> samples = Sample.List().Where(s => (s.ReturnDate == null || s.ReturnDate.IsBlank) && Matches(queryParameters, new List<string>() { s.OrderNumber, s.ItemNumber, s.ColorCode, s.Description })).ToList();
            return new AbstractMessageHandlerResponse("QuerySamples", false, samples, queryParameters);
        }

        protected AbstractMessageHandlerResponse __ReserveInventory(QueryParameters queryParameters, ReserveInventory reserveInventory, LegacyLockInfo lockInfo)
        {
            return ChangeOrder("ReserveInventory", lockInfo, o => (reserveInventory == null) ? Failure("No inventory to reserve was given") : reserveInventory.Reserve(o));
        }

        /// <summary>
        /// Returns the samples of the list (empty: all) out on the sample order, on the date (none: today).
        /// </summary>
        protected AbstractMessageHandlerResponse __ReturnSample(QueryParameters queryParameters, LegacyLockInfo lockInfo, string sampleOrdnum, List<int> sampleInventorySeqnums, Date returnDate)
        {
            AbstractMessageHandlerResponse resp = null;
            List<Sample> samples = Sample.List().Where(s => Same(s.OrderNumber, sampleOrdnum) && (s.ReturnDate == null || s.ReturnDate.IsBlank)
                && (sampleInventorySeqnums == null || sampleInventorySeqnums.Count == 0 || sampleInventorySeqnums.Contains(s.SeqNum))).ToList();
            string error = !LegacyLockInfo.Holds(lockInfo) ? NOT_LOCKED : (samples.Count == 0) ? "Sample was not found" : null;
            foreach (Sample sample in (error == null) ? samples : new List<Sample>())
            {
                sample.ReturnDate = returnDate ?? Date.Now;
                sample.Save();
            }
            resp = Reply("ReturnSample", error, samples, queryParameters);
            return resp;
        }

        /// <summary>
        /// For each product: true makes it a measure product, false takes it out of Measure Mobile's cache.
        /// </summary>
        protected AbstractMessageHandlerResponse __SetClearMeasureProductFlag(QueryParameters queryParameters, Dictionary<int, bool> clearMeasureMap)
        {
            OperationResponseList result = new OperationResponseList();
            foreach (KeyValuePair<int, bool> entry in clearMeasureMap ?? new Dictionary<int, bool>())
            {
                Product product = Product.Get(entry.Key);
                if (product == null)
                {
                    result.Add(true, "Product " + entry.Key + " was not found");
                }
                else
                {
                    product.SetMeasureProduct(entry.Value);
                }
            }
            return new AbstractMessageHandlerResponse("SetClearMeasureProductFlag", new OperationResponseListJsonModel(result));
        }

        protected AbstractMessageHandlerResponse __SetLocation(QueryParameters queryParameters, string itemNumber, int colorSeqNum, string location)
        {
            AbstractMessageHandlerResponse resp = null;
            List<InventoryItem> items = InventoryItem.List().Where(i => Same(i.ItemNumber, itemNumber) && i.ColorSeqNum == colorSeqNum).ToList();
            string error = string.IsNullOrWhiteSpace(location) ? "No location was given" : (items.Count == 0) ? "Inventory was not found" : null;
            foreach (InventoryItem item in (error == null) ? items : new List<InventoryItem>())
            {
                item.Location = location;
                item.Save();
            }
            resp = Reply("SetLocation", error, items, queryParameters);
            return resp;
        }

        protected AbstractMessageHandlerResponse __SwitchNoneGenPo(QueryParameters queryParameters, NoneGenPo noneGenPo, LegacyLockInfo lockInfo)
        {
            return ChangeOrder("SwitchNoneGenPo", lockInfo, o => (noneGenPo == null) ? Failure("No line to switch was given") : noneGenPo.Switch(o));
        }

        /// <summary>
        /// datacolorSeqnum: the line number on the locked order; so for UnDeliverLine and UnReserveInventory.
        /// </summary>
        protected AbstractMessageHandlerResponse __UnCutInventory(QueryParameters queryParameters, int datacolorSeqnum, LegacyLockInfo lockInfo)
        {
            return ChangeOrder("UnCutInventory", lockInfo, o => CutInventory.UnCut(o.Lines.FirstOrDefault(l => l.LineNumber == datacolorSeqnum)));
        }

        protected AbstractMessageHandlerResponse __UnDeliverLine(QueryParameters queryParameters, int datacolorSeqnum, LegacyLockInfo lockInfo)
        {
            return ChangeOrder("UnDeliverLine", lockInfo, o =>
            {
                LegacyOrderLine line = o.Lines.FirstOrDefault(l => l.LineNumber == datacolorSeqnum && l.Delivered);
                if (line != null)
                {
                    line.Delivered = false;
                }
                return (line == null) ? Failure("No delivered line " + datacolorSeqnum + " was found") : new OperationResponseList();
            });
        }

        protected AbstractMessageHandlerResponse __UnReserveInventory(QueryParameters queryParameters, int sequenceNumber, LegacyLockInfo lockInfo)
        {
            return ChangeOrder("UnReserveInventory", lockInfo, o => ReserveInventory.UnReserve(o.Lines.FirstOrDefault(l => l.LineNumber == sequenceNumber)));
        }

        protected AbstractMessageHandlerResponse __UpdateInventorySerialNumber(QueryParameters queryParameters, int seqNum, string stockNumber)
        {
            AbstractMessageHandlerResponse resp = null;
            InventoryItem item = InventoryItem.Get(seqNum);
            if (item != null)
            {
                item.SerialNumber = stockNumber;
                item.Save();
            }
            resp = Reply("UpdateInventorySerialNumber", (item == null) ? "Inventory was not found" : null, item, queryParameters);
            return resp;
        }

        protected AbstractMessageHandlerResponse __WarehouseReceive(QueryParameters queryParameters, WarehouseReceiveParameters receiveParameters)
        {
            AbstractMessageHandlerResponse resp = null;
            OperationResponseList result = new OperationResponseList();
            InventoryItem item = Receiving.Receive(receiveParameters, result);
            resp = Reply("WarehouseReceive", result, item, queryParameters);
            return resp;
        }

        private const string NOT_LOCKED = "The order is not locked by this session";

        /// <summary>
        /// Runs a change on the order the lock names and saves it: refused unless this session holds the lock.
        /// </summary>
        private static AbstractMessageHandlerResponse ChangeOrder(string method, LegacyLockInfo lockInfo, Func<LegacyOrder, OperationResponseList> change)
        {
            bool locked = LegacyLockInfo.Holds(lockInfo);
            LegacyOrder order = locked ? LegacyOrder.Get(lockInfo.OrderNumber) : null;
            OperationResponseList result = !locked ? Failure(NOT_LOCKED) : (order == null) ? Failure("Order was not found") : change(order);
            if (!result.IsError)
            {
                order.Save();
            }
            return Reply(method, result, order, null);
        }

        private static OperationResponseList Failure(string message)
        {
            OperationResponseList result = new OperationResponseList();
            result.Add(true, message);
            return result;
        }

        private static AbstractMessageHandlerResponse Reply(string method, OperationResponseList result, object results, QueryParameters queryParameters)
        {
            return result.IsError ? new AbstractMessageHandlerResponse(method, new OperationResponseListJsonModel(result)) : new AbstractMessageHandlerResponse(method, false, results, queryParameters);
        }

        private static AbstractMessageHandlerResponse Reply(string method, string error, object results, QueryParameters queryParameters)
        {
            return Reply(method, (error == null) ? new OperationResponseList() : Failure(error), results, queryParameters);
        }

        private static bool Same(string a, string b)
        {
            return string.Equals((a ?? "").Trim(), (b ?? "").Trim(), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// True when every word of the call's query, and every query token, is found in one of the fields.
        /// </summary>
        private static bool Matches(QueryParameters queryParameters, IEnumerable<string> fields)
        {
            string text = string.Join(" ", fields).ToUpperInvariant();
            IEnumerable<string> words = (queryParameters.QueryString ?? "").Split((char[])null, StringSplitOptions.RemoveEmptyEntries).Concat(queryParameters.QueryStringTokens);
            return words.All(w => text.Contains(w.ToUpperInvariant()));
        }

        private static List<Product> FindProducts(QueryParameters queryParameters, Func<Product, bool> kind)
        {
            ILookup<int, ProductColor> colors = ProductColor.List().ToLookup(c => c.ProductSeqNum);
            return Product.List().Where(p => kind(p) && Matches(queryParameters, new List<string>() { p.ProductCode, p.ItemNumber, p.Description }
                .Concat(colors[p.SeqNum].SelectMany(c => new List<string>() { c.ColorCode, c.ColorName })))).ToList();
        }

        /// <summary>
        /// The product's templates or bundles for the color (0: any); one for every color (ColorSeqNum 0) counts.
        /// </summary>
        private static List<ProductTemplate> Templates(bool bundle, int productSeqNum, int colorSeqNum)
        {
            return ProductTemplate.List().Where(t => t.Bundle == bundle && t.ProductSeqNum == productSeqNum && (colorSeqNum == 0 || t.ColorSeqNum == 0 || t.ColorSeqNum == colorSeqNum)).ToList();
        }

        private static List<InventoryNote> Notes(InventoryNoteType noteType, int objectSeqNum, bool active)
        {
            return InventoryNote.List().Where(n => n.NoteType == noteType && n.ObjectSeqNum == objectSeqNum && (!active || !n.Inactive)).ToList();
        }

        /// <summary>
        /// The ASN items not yet received whose item number, purchase order or bill of lading (by the search type) is
        /// the value, bound for the warehouse (none: any).
        /// </summary>
        private static List<AsnItem> FindAsn(LegacyASNSearchType searchType, string searchValue, string searchWarehouse)
        {
            return AsnItem.List().Where(a => !a.Received && (string.IsNullOrWhiteSpace(searchWarehouse) || Same(a.Warehouse, searchWarehouse))
                && Same((searchType == LegacyASNSearchType.BYPONUMBER) ? a.PONumber : (searchType == LegacyASNSearchType.BYBILLOFLADING) ? a.BillOfLading : a.ItemNumber, searchValue)).ToList();
        }

        /// <summary>
        /// The open purchase orders of the branch (blank: all) and suppliers (none: all), ordered between the dates
        /// (none or blank: open ended).
        /// </summary>
        private static List<PurchaseOrder> OpenPurchaseOrders(string branch, Date startDate, Date endDate, List<int> supplierNumbers)
        {
            return PurchaseOrder.List().Where(p => p.IsOpen() && (string.IsNullOrWhiteSpace(branch) || Same(p.Branch, branch))
                && (supplierNumbers == null || supplierNumbers.Count == 0 || supplierNumbers.Contains(p.SupplierNumber))
                && Date.InRange(p.OrderDate, startDate, endDate)).ToList();
        }

        /// <summary>
        /// The purchase order with only the lines the filter keeps; an error when it keeps none.
        /// </summary>
        private static AbstractMessageHandlerResponse PurchaseOrderReply(string method, PurchaseOrder purchaseOrder, Func<PurchaseOrderLine, bool> lines)
        {
            bool found = purchaseOrder != null && purchaseOrder.Lines.Any(lines);
            if (found)
            {
                purchaseOrder.Lines = purchaseOrder.Lines.Where(lines).ToList();
            }
            return Reply(method, found ? null : "Purchase order was not found", purchaseOrder, null);
        }
    }
}
