// Stand-in for the RFMS library (Rfms.Core.Messaging.MessageHandler): the legacy API's orders, quotes, estimates, locks and payments.
using Rfms.Batch;
using Rfms.Core.Api;
using Rfms.Core.Api.Products;
using Rfms.JsonModel.Legacy;
using Rfms.Model.Flags;
using Rfms.Model.Query;
using System;
using System.Collections.Generic;

namespace Rfms.Core.Messaging.MessageHandler
{
    public abstract partial class AbstractMessageHandler
    {
        protected AbstractMessageHandlerResponse __AppendLinesToOrder(QueryParameters queryParameters, string legacyOrderJson, string orderNumber, OrderLineStatus orderLineStatus)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __BatchQuery(QueryParameters queryParameters, BatchParameters batchParameters)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __CalculateTaxes(QueryParameters queryParameters, LegacyOrder legacyOrder)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __CreateOrderFromBidProEstimate(QueryParameters queryParameters, bool isQuote, bool markAsExported, string bpNumber, byte batchSeqNum)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __ExportQuote(QueryParameters queryParameters, LegacyLockInfo legacyLockInfo, string quoteNumber, bool cloneQuote, OrderLineStatus orderLineStatus, Dictionary<int, bool> clearMeasureMap, string orderNumber)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __GetBidProEstimate(QueryParameters queryParameters, string bpNumber, byte batchSeqNum, bool invoice)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __GetExportedOrderHistory(QueryParameters queryParameters, int orderNumber)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __GetJobCostValues(QueryParameters queryParameters, string orderNumber, OrderTypeFlag orderType)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __GetLightweightOrders(QueryParameters queryParameters, List<string> orderNumberList)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __GetLightweightQuotes(QueryParameters queryParameters, List<string> quoteNumberList)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __GetOpenLightweightOrdersByCustomerType(QueryParameters queryParameters)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __GetOpenLightweightOrdersBySalesman(QueryParameters queryParameters)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __GetOrder(QueryParameters queryParameters, OrderTypeFlag orderType, string orderNumber, bool insertNonOrderLines)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __GetOrderQuoteBidHistory(QueryParameters queryParameters, OrderTypeFlag orderType, int orderNumber)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __GetOrderQuoteBidNumber(QueryParameters queryParameters, OrderTypeFlag orderType, int orderNumber)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __GetOrderTemplate(QueryParameters queryParameters, OrderTypeFlag orderType)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __GetTaxMethod(QueryParameters queryParameters, int custSeqNum, string siteNumber, string taxMethod, string taxCode2)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __IsLocked(QueryParameters queryParameters, OrderTypeFlag orderType, string orderNumber, byte batchSeqnum)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __ListReceipts(QueryParameters queryParameters, string orderNumber)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __LockOrderQuoteEstimate(QueryParameters queryParameters, OrderTypeFlag orderType, string orderNumber, byte batchSeqNum)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __OwnLock(QueryParameters queryParameters, LegacyLockInfo legacyLockInfo)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __PostPayable(QueryParameters queryParameters, LegacyPayableList legacyPayableList)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __PostPayment(QueryParameters queryParameters, Payment payment, LegacyLockInfo lockInfo)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __QueryBidProEstimates(QueryParameters queryParameters)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __QueryLightweightBidProEsitmates(QueryParameters queryParameters)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __QueryLightweightOrders(QueryParameters queryParameters)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __QueryOpenQuotes(QueryParameters queryParameters)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __QueryOrders(QueryParameters queryParameters)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __RelateQuotes(QueryParameters queryParameters, string childQuoteNumber, string parentQuoteNumber, LegacyLockInfo childQuoteLock, LegacyLockInfo parentQuoteLock)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __SaveBidProEstimate(QueryParameters queryParameters, LegacyEstimate legacyEstimate)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __SaveNotesOnOrder(QueryParameters queryParameters, LegacyOrder legacyOrder)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __SaveOrder(string branch, QueryParameters queryParameters, LegacyOrder legacyOrder, List<Product> products)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __TotalOrder(QueryParameters queryParameters, bool invoice, string orderNumber, LegacyLockInfo legacyLockInfo)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __UnlockOrderQuoteEstimate(QueryParameters queryParameters, LegacyLockInfo legacyLockInfo)
        {
            throw new NotImplementedException();
        }
    }
}
