// Stand-in for the RFMS library (Rfms.Core.Messaging.MessageHandler): the legacy API's inventory, products, purchasing and receiving.
using Rfms.BusinessLogic.Assign;
using Rfms.Core.Api;
using Rfms.Core.Api.PO;
using Rfms.Core.Api.Products;
using Rfms.JsonModel.Legacy;
using Rfms.Model.BusinessLogic.Receiving;
using Rfms.Model.Flags;
using Rfms.Model.Query;
using Rfms.Model.Types;
using System;
using System.Collections.Generic;

namespace Rfms.Core.Messaging.MessageHandler
{
    public abstract partial class AbstractMessageHandler
    {
        protected AbstractMessageHandlerResponse __BulkWarehouseReceive(QueryParameters queryParameters, List<WarehouseReceiveParameters> receiveParameters)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __CreateSalesLines(QueryParameters queryParameters, LegacyLockInfo lockInfo, List<LegacyFoundInventory> inventory)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __CutInventory(QueryParameters queryParameters, CutInventory cutInventory, LegacyLockInfo lockInfo)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __DeliverLines(QueryParameters queryParameters, string orderNumber, LegacyLockInfo lockInfo)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __GetASNInfo(QueryParameters queryParameters, LegacyASNSearchType searchType, string searchValue, string searchWarehouse)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __GetInventory(QueryParameters queryParameters, bool showAll, int seqNum, int itemnumber, bool extended)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __GetInventoryFromBarcode(QueryParameters queryParameters, string barcode, bool showZeroQuantity)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __GetInventoryInfo(QueryParameters queryParameters, string location, int searchStore, Date date)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __GetItemInventroyNote(QueryParameters queryParameters, int datacolorSeqnum, bool active)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __GetOpenPurchaseOrders(QueryParameters queryParameters, string branch, Date startDate, Date endDate, List<int> supplierNumbers)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __GetOpenPurchaseOrdersBySupplier(QueryParameters queryParameters, Date startDate, Date endDate, int supplierNumber)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __GetProductBundles(QueryParameters queryParameters, int itemNumber, int colorSeqNum)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __GetProductFromBarcode(QueryParameters queryParameters, bool showAll, string barcode, bool extended)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __GetProductPrices(QueryParameters queryParameters, int seqNum, int custSeqnum, Date date, List<int> seqNumList)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __GetProductService(QueryParameters queryParameters, int seqNum, int colorSeqNum, bool extended)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __GetProductServiceNote(QueryParameters queryParameters, int productItemNumber, bool active)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __GetProductTemplates(QueryParameters queryParameters, int itemNumber, int colorSeqNum)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __GetProductTemplatesFromProductCode(QueryParameters queryParameters, string productCode)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __GetProducts(QueryParameters queryParameters, List<int> sequenceNumbers, bool extended)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __GetProductsServices(QueryParameters queryParameters, List<int> sequenceNumbers, bool extended)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __GetPurchaseOrderFromInvoiceNumberAndLine(QueryParameters queryParameters, string invoiceNumber, int lineNumber)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __GetPurchaseOrderFromNumber(QueryParameters queryParameters, string purchaseOrderNumber)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __GetPurchaseOrderFromNumberAndLine(QueryParameters queryParameters, string purchaseOrderNumber, int lineNum)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __GetReferralPrices(QueryParameters queryParameters, string username, int custSeqNum, List<ReferralPrice> referralList)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __GetRollInventoryNote(QueryParameters queryParameters, int inventoryItemNumber, bool active)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __HasASNInfo(QueryParameters queryParameters, LegacyASNSearchType searchType, string searchValue, string searchWarehouse)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __QueryAvailable(QueryParameters queryParameters, string itemCode, string itemNumber, string colorCode, double ordered)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __QueryColors(QueryParameters queryParameters, int lockedBy)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __QueryProductTemplatesByName(QueryParameters queryParameters, string itemDescription)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __QueryProductTemplatesByStyleColor(QueryParameters queryParameters, string itemNumber, string colorCode)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __QueryProducts(QueryParameters queryParameters, bool isServicesOnly)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __QueryProductsAndColors(QueryParameters queryParameters, bool withColors)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __QuerySamples(QueryParameters queryParameters)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __ReserveInventory(QueryParameters queryParameters, ReserveInventory reserveInventory, LegacyLockInfo lockInfo)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __ReturnSample(QueryParameters queryParameters, LegacyLockInfo lockInfo, string sampleOrdnum, List<int> sampleInventorySeqnums, Date returnDate)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __SetClearMeasureProductFlag(QueryParameters queryParameters, Dictionary<int, bool> clearMeasureMap)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __SetLocation(QueryParameters queryParameters, string itemNumber, int colorSeqNum, string location)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __SwitchNoneGenPo(QueryParameters queryParameters, NoneGenPo noneGenPo, LegacyLockInfo lockInfo)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __UnCutInventory(QueryParameters queryParameters, int datacolorSeqnum, LegacyLockInfo lockInfo)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __UnDeliverLine(QueryParameters queryParameters, int datacolorSeqnum, LegacyLockInfo lockInfo)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __UnReserveInventory(QueryParameters queryParameters, int sequenceNumber, LegacyLockInfo lockInfo)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __UpdateInventorySerialNumber(QueryParameters queryParameters, int seqNum, string stockNumber)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __WarehouseReceive(QueryParameters queryParameters, WarehouseReceiveParameters receiveParameters)
        {
            throw new NotImplementedException();
        }
    }
}
