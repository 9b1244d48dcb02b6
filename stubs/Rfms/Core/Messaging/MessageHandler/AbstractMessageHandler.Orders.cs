// Stand-in for the RFMS library (Rfms.Core.Messaging.MessageHandler): the legacy API's orders, quotes, estimates, locks and payments.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Rfms.Batch;
using Rfms.Core.Api;
using Rfms.Core.Api.Products;
using Rfms.Database;
using Rfms.JsonModel;
using Rfms.JsonModel.Legacy;
using Rfms.Locking;
using Rfms.Model;
using Rfms.Model.Common;
using Rfms.Model.Composite;
using Rfms.Model.Flags;
using Rfms.Model.Query;
using Rfms.Model.Types;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Rfms.Core.Messaging.MessageHandler
{
    public abstract partial class AbstractMessageHandler
    {
        /// <summary>
        /// Appends the lines of the order given as JSON text to the stored order, numbered after its lines, with the status given.
        /// </summary>
        protected AbstractMessageHandlerResponse __AppendLinesToOrder(QueryParameters queryParameters, string legacyOrderJson, string orderNumber, OrderLineStatus orderLineStatus)
        {
            LegacyOrder lines = null;
            LegacyOrder order = null;
            try
            {
                lines = JsonConvert.DeserializeObject<LegacyOrder>(legacyOrderJson ?? "");
            }
            catch (JsonException)
            {
            }
            string refusal = (lines == null || lines.Lines == null) ? "Order lines were not given" : Refusal(Order.GetNumber(OrderTypeFlag.ORDER, orderNumber ?? lines.OrderNumber), null, false, out order);
            if (refusal == null)
            {
                foreach (LegacyOrderLine line in lines.Lines)
                {
                    line.LineNumber = 0;
                    line.Status = orderLineStatus;
                    order.Lines.Add(line);
                }
                order.Save();
            }
            return Reply("AppendLinesToOrder", refusal, order, queryParameters);
        }

        /// <summary>
        /// Runs each query of the batch as a call of its own and gives their replies in order.
        /// </summary>
        protected AbstractMessageHandlerResponse __BatchQuery(QueryParameters queryParameters, BatchParameters batchParameters)
        {
            List<object> results = new List<object>();
            string refusal = (batchParameters == null || batchParameters.Queries == null || batchParameters.Queries.Count == 0) ? "No queries were given" : null;
            foreach (BatchQueryItem query in (refusal == null) ? batchParameters.Queries : new List<BatchQueryItem>())
            {
                AbstractMessageHandlerResponse answer = RunQuery(queryParameters, query);
                results.Add(new { answer.MethodName, answer.IsError, answer.Results });
            }
            return Reply("BatchQuery", refusal, results, null);
        }

        protected AbstractMessageHandlerResponse __CalculateTaxes(QueryParameters queryParameters, LegacyOrder legacyOrder)
        {
            return Reply("CalculateTaxes", (legacyOrder == null) ? "Order was not given" : legacyOrder.ApplyTaxes(), legacyOrder, queryParameters);
        }

        protected AbstractMessageHandlerResponse __CreateOrderFromBidProEstimate(QueryParameters queryParameters, bool isQuote, bool markAsExported, string bpNumber, byte batchSeqNum)
        {
            LegacyEstimate estimate = LegacyEstimate.Get(LegacyEstimate.Key(bpNumber, batchSeqNum));
            LegacyOrder order = null;
            string refusal = (estimate == null) ? "Estimate was not found" : LockedByOther(LockEntry.For(OrderTypeFlag.ESTIMATE, bpNumber, batchSeqNum));
            if (refusal == null)
            {
                order = new LegacyOrder { OrderType = isQuote ? OrderTypeFlag.QUOTE : OrderTypeFlag.ORDER, CustSeqNum = estimate.CustSeqNum, Salesperson = estimate.Salesperson, Lines = estimate.Lines };
                order.Save();
                if (markAsExported)
                {
                    estimate.Exported = true;
                    estimate.OrderNumber = order.OrderNumber;
                    estimate.Save();
                }
            }
            return Reply("CreateOrderFromBidProEstimate", refusal, order, queryParameters);
        }

        /// <summary>
        /// Copies the locked quote's lines, with the status given, into a new order of the quote's bid, or into the order
        /// named beside the quote. Without clone the quote and its lock are deleted. The stand-in's lines keep no
        /// measure link, so clearMeasureMap changes nothing.
        /// </summary>
        protected AbstractMessageHandlerResponse __ExportQuote(QueryParameters queryParameters, LegacyLockInfo legacyLockInfo, string quoteNumber, bool cloneQuote, OrderLineStatus orderLineStatus, Dictionary<int, bool> clearMeasureMap, string orderNumber)
        {
            string quote = Order.GetNumber(OrderTypeFlag.QUOTE, quoteNumber ?? ((legacyLockInfo == null) ? null : legacyLockInfo.OrderNumber));
            string target = (string.IsNullOrWhiteSpace(orderNumber) || orderNumber == quoteNumber) ? null : Order.GetNumber(OrderTypeFlag.ORDER, orderNumber);
            LegacyOrder source = null;
            LegacyOrder order = null;
            string refusal = Order.IsInvoice(quote) ? quote + " is not a quote" : Refusal(quote, legacyLockInfo, true, out source);
            if (refusal == null && target != null)
            {
                refusal = Order.IsInvoice(target) ? Refusal(target, null, false, out order) : target + " is not an order";
            }
            if (refusal == null)
            {
                if (order == null)
                {
                    order = LegacyOrder.Get(quote);
                    order.OrderNumber = null;
                    order.OrderType = OrderTypeFlag.ORDER;
                    order.OrderDate = Date.Now;
                    order.Lines = new List<LegacyOrderLine>();
                }
                foreach (LegacyOrderLine line in source.Lines)
                {
                    line.LineNumber = 0;
                    line.Status = orderLineStatus;
                    order.Lines.Add(line);
                }
                order.Save();
                new ExportHistory { QuoteNumber = quote, OrderNumber = order.OrderNumber, ExportDate = Date.Now, Username = DbLogon.Username }.Save();
                if (!cloneQuote)
                {
                    source.Delete();
                    LockEntry.For(OrderTypeFlag.QUOTE, quote, 0).Holder().Delete();
                }
            }
            return Reply("ExportQuote", refusal, order, queryParameters);
        }

        /// <summary>
        /// The stored estimate (invoice changes nothing: an estimate is given as stored).
        /// </summary>
        protected AbstractMessageHandlerResponse __GetBidProEstimate(QueryParameters queryParameters, string bpNumber, byte batchSeqNum, bool invoice)
        {
            LegacyEstimate estimate = LegacyEstimate.Get(LegacyEstimate.Key(bpNumber, batchSeqNum));
            return Reply("GetBidProEstimate", (estimate == null) ? "Estimate was not found" : null, estimate, queryParameters);
        }

        /// <summary>
        /// The quotes exported into the order.
        /// </summary>
        protected AbstractMessageHandlerResponse __GetExportedOrderHistory(QueryParameters queryParameters, int orderNumber)
        {
            string number = Order.Format(Order.ORDER_PREFIX, orderNumber);
            List<ExportHistory> history = ExportHistory.List().Where(h => h.OrderNumber == number).OrderBy(h => h.SeqNum).ToList();
            return Reply("GetExportedOrderHistory", (LegacyOrder.Get(number) == null) ? "Order was not found" : null, history, queryParameters);
        }

        /// <summary>
        /// The order's sales (quantity x unit price), cost (quantity x unit cost), gross profit and margin (percent of sales).
        /// </summary>
        protected AbstractMessageHandlerResponse __GetJobCostValues(QueryParameters queryParameters, string orderNumber, OrderTypeFlag orderType)
        {
            LegacyOrder order = LegacyOrder.Get(Order.GetNumber(orderType, orderNumber));
            object values = null;
            if (order != null)
            {
                double sales = Math.Round(order.Lines.Sum(l => l.Quantity * l.UnitPrice), 2);
                double cost = Math.Round(order.Lines.Sum(l => l.Quantity * l.UnitCost), 2);
                values = new { order.OrderNumber, Sales = sales, Cost = cost, GrossProfit = Math.Round(sales - cost, 2), Margin = (sales == 0) ? 0 : Math.Round((sales - cost) * 100 / sales, 2) };
            }
            return Reply("GetJobCostValues", (order == null) ? NotFound(orderType, orderNumber) : null, values, queryParameters);
        }

        /// <summary>
        /// The listed orders that are stored, in the list's order.
        /// </summary>
        protected AbstractMessageHandlerResponse __GetLightweightOrders(QueryParameters queryParameters, List<string> orderNumberList)
        {
            return new AbstractMessageHandlerResponse("GetLightweightOrders", false, Lightweight(OrderTypeFlag.ORDER, orderNumberList), queryParameters);
        }

        protected AbstractMessageHandlerResponse __GetLightweightQuotes(QueryParameters queryParameters, List<string> quoteNumberList)
        {
            return new AbstractMessageHandlerResponse("GetLightweightQuotes", false, Lightweight(OrderTypeFlag.QUOTE, quoteNumberList), queryParameters);
        }

        /// <summary>
        /// Unbilled orders whose customer's CustomerType is cust_type (all of them when it is blank).
        /// </summary>
        protected AbstractMessageHandlerResponse __GetOpenLightweightOrdersByCustomerType(QueryParameters queryParameters)
        {
            string custType = queryParameters.GetParameter<string>(ParameterNames.PARAMETERNAMES_CUST_TYPE, "");
            List<LegacyLightweightOrder> orders = Orders(OrderTypeFlag.ORDER).Where(o => !o.Billed && IsCustomerType(o.CustSeqNum, custType)).Select(o => new LegacyLightweightOrder(o)).ToList();
            return new AbstractMessageHandlerResponse("GetOpenLightweightOrdersByCustomerType", false, orders, queryParameters);
        }

        /// <summary>
        /// Unbilled orders whose salesperson is the calling user.
        /// </summary>
        protected AbstractMessageHandlerResponse __GetOpenLightweightOrdersBySalesman(QueryParameters queryParameters)
        {
            List<LegacyLightweightOrder> orders = Orders(OrderTypeFlag.ORDER).Where(o => !o.Billed && RecordLocking.IsCaller(o.Salesperson)).Select(o => new LegacyLightweightOrder(o)).ToList();
            return new AbstractMessageHandlerResponse("GetOpenLightweightOrdersBySalesman", false, orders, queryParameters);
        }

        /// <summary>
        /// The stored order or quote with all its lines (the stand-in keeps no separate non-order lines, so insertNonOrderLines changes nothing).
        /// </summary>
        protected AbstractMessageHandlerResponse __GetOrder(QueryParameters queryParameters, OrderTypeFlag orderType, string orderNumber, bool insertNonOrderLines)
        {
            LegacyOrder order = LegacyOrder.Get(Order.GetNumber(orderType, orderNumber));
            return Reply("GetOrder", (order == null) ? NotFound(orderType, orderNumber) : null, order, queryParameters);
        }

        /// <summary>
        /// The orders and quotes of the record's bid, oldest first.
        /// </summary>
        protected AbstractMessageHandlerResponse __GetOrderQuoteBidHistory(QueryParameters queryParameters, OrderTypeFlag orderType, int orderNumber)
        {
            string number = orderNumber.ToString(CultureInfo.InvariantCulture);
            LegacyOrder order = LegacyOrder.Get(Order.GetNumber(orderType, number));
            List<LegacyLightweightOrder> bid = (order == null) ? null : LegacyOrder.List().Where(o => o.BidNumber == order.BidNumber).OrderBy(o => o.OrderDate).ThenBy(o => o.OrderNumber).Select(o => new LegacyLightweightOrder(o)).ToList();
            return Reply("GetOrderQuoteBidHistory", (order == null) ? NotFound(orderType, number) : null, bid, queryParameters);
        }

        protected AbstractMessageHandlerResponse __GetOrderQuoteBidNumber(QueryParameters queryParameters, OrderTypeFlag orderType, int orderNumber)
        {
            string number = orderNumber.ToString(CultureInfo.InvariantCulture);
            LegacyOrder order = LegacyOrder.Get(Order.GetNumber(orderType, number));
            return Reply("GetOrderQuoteBidNumber", (order == null) ? NotFound(orderType, number) : null, (order == null) ? 0 : order.BidNumber, queryParameters);
        }

        /// <summary>
        /// A new, unsaved order or quote: dated today, with the calling user as salesperson.
        /// </summary>
        protected AbstractMessageHandlerResponse __GetOrderTemplate(QueryParameters queryParameters, OrderTypeFlag orderType)
        {
            LegacyOrder order = new LegacyOrder { OrderType = (orderType == OrderTypeFlag.QUOTE) ? OrderTypeFlag.QUOTE : OrderTypeFlag.ORDER, OrderDate = Date.Now, Salesperson = DbLogon.Username };
            return new AbstractMessageHandlerResponse("GetOrderTemplate", false, order, queryParameters);
        }

        /// <summary>
        /// The customer's tax code with its method (taxMethod, when given, instead) and rate; a second tax code adds its
        /// rate. The stand-in keeps no tax codes by site, so siteNumber changes nothing.
        /// </summary>
        protected AbstractMessageHandlerResponse __GetTaxMethod(QueryParameters queryParameters, int custSeqNum, string siteNumber, string taxMethod, string taxCode2)
        {
            LegacyCustomer customer = LegacyCustomer.Get(custSeqNum);
            List<string> codes = new List<string>() { (customer == null) ? null : customer.TaxCode, taxCode2 }.Where(c => !string.IsNullOrWhiteSpace(c)).Select(c => c.Trim()).ToList();
            List<TaxCode> taxCodes = codes.Select(c => TaxCode.Get(c)).ToList();
            string refusal = (customer == null) ? "Customer was not found" : taxCodes.Contains(null) ? "Tax code " + codes[taxCodes.IndexOf(null)] + " was not found" : null;
            string method = (string.IsNullOrWhiteSpace(taxMethod) && taxCodes.Count > 0 && taxCodes[0] != null) ? taxCodes[0].Method : taxMethod;
            object result = new { CustSeqNum = custSeqNum, TaxCodes = codes, Method = method, Rate = taxCodes.Where(c => c != null).Sum(c => c.Rate) };
            return Reply("GetTaxMethod", refusal, result, queryParameters);
        }

        protected AbstractMessageHandlerResponse __IsLocked(QueryParameters queryParameters, OrderTypeFlag orderType, string orderNumber, byte batchSeqnum)
        {
            LockEntry entry = LockEntry.For(orderType, orderNumber, batchSeqnum);
            LockEntry holder = entry.Holder();
            object result = new { IsLocked = holder != null, LockedBy = (holder == null) ? null : holder.Username };
            return Reply("IsLocked", Exists(entry) ? null : entry.LockType + " was not found", result, queryParameters);
        }

        /// <summary>
        /// The payments posted to the order or quote, in the order they were posted.
        /// </summary>
        protected AbstractMessageHandlerResponse __ListReceipts(QueryParameters queryParameters, string orderNumber)
        {
            string number = Order.GetNumber(OrderTypeFlag.ORDER, orderNumber);
            List<Payment> payments = Payment.List().Where(p => p.OrderNumber == number).OrderBy(p => p.SeqNum).ToList();
            return Reply("ListReceipts", (LegacyOrder.Get(number) == null) ? NotFound(OrderTypeFlag.ORDER, number) : null, payments, queryParameters);
        }

        /// <summary>
        /// Locks the order, quote or estimate for the calling user: a free one gets a new session; one the user already
        /// holds gives that lock back; one another user holds is refused.
        /// </summary>
        protected AbstractMessageHandlerResponse __LockOrderQuoteEstimate(QueryParameters queryParameters, OrderTypeFlag orderType, string orderNumber, byte batchSeqNum)
        {
            LockEntry entry = LockEntry.For(orderType, orderNumber, batchSeqNum);
            LockResults locked = Exists(entry) ? RecordLocking.Lock(entry) : new LockResults { ErrorMessage = entry.LockType + " was not found" };
            return Reply("LockOrderQuoteEstimate", locked.ErrorMessage, locked.Locked ? new LegacyLockInfo(locked.LockEntry) : null, queryParameters);
        }

        protected AbstractMessageHandlerResponse __OwnLock(QueryParameters queryParameters, LegacyLockInfo legacyLockInfo)
        {
            return Reply("OwnLock", (legacyLockInfo == null) ? "Lock info was not given" : null, LegacyLockInfo.Holds(legacyLockInfo), queryParameters);
        }

        /// <summary>
        /// Stores each payable as a new Payable; none is stored when one lacks its supplier or invoice number, or
        /// repeats a supplier's invoice.
        /// </summary>
        protected AbstractMessageHandlerResponse __PostPayable(QueryParameters queryParameters, LegacyPayableList legacyPayableList)
        {
            List<Payable> payables = (legacyPayableList == null || legacyPayableList.Payables == null) ? new List<Payable>() : legacyPayableList.Payables;
            List<Payable> all = Payable.List().Concat(payables).ToList();
            Payable bad = payables.FirstOrDefault(p => p.SupplierNumber == 0 || string.IsNullOrWhiteSpace(p.InvoiceNumber));
            Payable repeated = payables.FirstOrDefault(p => all.Count(o => o.SupplierNumber == p.SupplierNumber && string.Equals((o.InvoiceNumber ?? "").Trim(), (p.InvoiceNumber ?? "").Trim(), StringComparison.OrdinalIgnoreCase)) > 1);
            string refusal = (payables.Count == 0) ? "No payables were given" : (bad != null) ? "A payable needs its supplier and invoice number"
                : (repeated != null) ? "Invoice " + repeated.InvoiceNumber + " of supplier " + repeated.SupplierNumber + " was already posted" : null;
            foreach (Payable payable in (refusal == null) ? payables : new List<Payable>())
            {
                payable.SeqNum = 0;
                payable.Save();
            }
            return Reply("PostPayable", refusal, payables, queryParameters);
        }

        /// <summary>
        /// Stores the payment as a new one against its order or quote (else the lock's), whose lock the call must hold.
        /// </summary>
        protected AbstractMessageHandlerResponse __PostPayment(QueryParameters queryParameters, Payment payment, LegacyLockInfo lockInfo)
        {
            string number = (payment == null) ? null : Order.GetNumber(OrderTypeFlag.NONE, (string.IsNullOrWhiteSpace(payment.OrderNumber) && lockInfo != null) ? lockInfo.OrderNumber : payment.OrderNumber);
            LegacyOrder order = null;
            string refusal = (payment == null) ? "Payment was not given" : (payment.Amount == 0) ? "Payment amount was not given" : Refusal(number, lockInfo, true, out order);
            if (refusal == null)
            {
                payment.SeqNum = 0;
                payment.OrderNumber = number;
                payment.Date = (payment.Date == null || payment.Date.IsBlank) ? Date.Now : payment.Date;
                payment.Username = DbLogon.Username;
                payment.Save();
            }
            return Reply("PostPayment", refusal, payment, queryParameters);
        }

        protected AbstractMessageHandlerResponse __QueryBidProEstimates(QueryParameters queryParameters)
        {
            return new AbstractMessageHandlerResponse("QueryBidProEstimates", false, Estimates(queryParameters), queryParameters);
        }

        protected AbstractMessageHandlerResponse __QueryLightweightBidProEsitmates(QueryParameters queryParameters)
        {
            object estimates = Estimates(queryParameters).Select(e => new { e.BpNumber, e.BatchSeqNum, CustomerName = e.Name(), e.EstimateDate, Total = Math.Round(e.Lines.Sum(l => l.Quantity * l.UnitPrice), 2), e.Exported, e.OrderNumber }).ToList();
            return new AbstractMessageHandlerResponse("QueryLightweightBidProEsitmates", false, estimates, queryParameters);
        }

        /// <summary>
        /// Orders or quotes (order_type) filtered by exported (a quote exported to an order), order date, billed, the
        /// customer's CustomerType, customer and total (min/max order amount).
        /// </summary>
        protected AbstractMessageHandlerResponse __QueryLightweightOrders(QueryParameters queryParameters)
        {
            HashSet<string> exported = ExportedQuotes();
            Exported exportedFilter = queryParameters.GetParameter<Exported>(ParameterNames.PARAMETERNAMES_EXPORTED, Exported.BOTH);
            Billed billed = queryParameters.GetParameter<Billed>(ParameterNames.PARAMETERNAMES_BILLED, Billed.BOTH);
            string custType = queryParameters.GetParameter<string>(ParameterNames.PARAMETERNAMES_CUST_TYPE, null);
            double min = Amount(queryParameters, ParameterNames.PARAMETERNAMES_MIN_ORDER_AMT, double.MinValue);
            double max = Amount(queryParameters, ParameterNames.PARAMETERNAMES_MAX_ORDER_AMT, double.MaxValue);
            List<LegacyLightweightOrder> orders = Orders(queryParameters.GetParameter<OrderTypeFlag>(ParameterNames.PARAMETERNAMES_ORDER_TYPE, OrderTypeFlag.ORDER))
                .Where(o => Matches(exportedFilter, exported.Contains(o.OrderNumber)) && (billed == Billed.BOTH || (billed == Billed.BILLED) == o.Billed) && InRange(queryParameters, o) && IsCustomerType(o.CustSeqNum, custType))
                .Select(o => new LegacyLightweightOrder(o)).Where(o => o.Total >= min && o.Total <= max).ToList();
            return new AbstractMessageHandlerResponse("QueryLightweightOrders", false, orders, queryParameters);
        }

        /// <summary>
        /// Quotes not exported to an order, filtered by quote date and customer.
        /// </summary>
        protected AbstractMessageHandlerResponse __QueryOpenQuotes(QueryParameters queryParameters)
        {
            HashSet<string> exported = ExportedQuotes();
            List<LegacyOrder> quotes = Orders(OrderTypeFlag.QUOTE).Where(q => !exported.Contains(q.OrderNumber) && InRange(queryParameters, q)).ToList();
            return new AbstractMessageHandlerResponse("QueryOpenQuotes", false, quotes, queryParameters);
        }

        /// <summary>
        /// Orders whose number, customer name, salesperson or notes hold every word of the query text.
        /// </summary>
        protected AbstractMessageHandlerResponse __QueryOrders(QueryParameters queryParameters)
        {
            List<string> words = (queryParameters.QueryStringTokens.Count > 0) ? queryParameters.QueryStringTokens : (queryParameters.QueryString ?? "").Split((char[])null, StringSplitOptions.RemoveEmptyEntries).ToList();
            List<LegacyOrder> orders = Orders(OrderTypeFlag.ORDER).Where(o => words.All(w => Contains(string.Join(" ", o.OrderNumber, LegacyOrder.CustomerName(o.CustSeqNum), o.Salesperson, o.Notes), w))).ToList();
            return new AbstractMessageHandlerResponse("QueryOrders", false, orders, queryParameters);
        }

        /// <summary>
        /// Puts the child quote into the parent quote's bid; the call must hold both locks.
        /// </summary>
        protected AbstractMessageHandlerResponse __RelateQuotes(QueryParameters queryParameters, string childQuoteNumber, string parentQuoteNumber, LegacyLockInfo childQuoteLock, LegacyLockInfo parentQuoteLock)
        {
            string child = Order.GetNumber(OrderTypeFlag.QUOTE, childQuoteNumber);
            string parent = Order.GetNumber(OrderTypeFlag.QUOTE, parentQuoteNumber);
            LegacyOrder childQuote = null;
            LegacyOrder parentQuote = null;
            string refusal = (Order.IsInvoice(child) || Order.IsInvoice(parent)) ? "Only quotes can be related" : Refusal(child, childQuoteLock, true, out childQuote) ?? Refusal(parent, parentQuoteLock, true, out parentQuote);
            if (refusal == null)
            {
                childQuote.BidNumber = parentQuote.BidNumber;
                childQuote.Save();
            }
            return Reply("RelateQuotes", refusal, childQuote, queryParameters);
        }

        protected AbstractMessageHandlerResponse __SaveBidProEstimate(QueryParameters queryParameters, LegacyEstimate legacyEstimate)
        {
            string refusal = (legacyEstimate == null) ? "Estimate was not given" : LockedByOther(LockEntry.For(OrderTypeFlag.ESTIMATE, legacyEstimate.BpNumber, legacyEstimate.BatchSeqNum));
            if (refusal == null)
            {
                legacyEstimate.Save();
            }
            return Reply("SaveBidProEstimate", refusal, legacyEstimate, queryParameters);
        }

        /// <summary>
        /// Replaces the stored order's notes with the notes of the order given.
        /// </summary>
        protected AbstractMessageHandlerResponse __SaveNotesOnOrder(QueryParameters queryParameters, LegacyOrder legacyOrder)
        {
            LegacyOrder order = null;
            string refusal = (legacyOrder == null) ? "Order was not given" : Refusal(Order.GetNumber(legacyOrder.OrderType, legacyOrder.OrderNumber), null, false, out order);
            if (refusal == null)
            {
                order.Notes = legacyOrder.Notes;
                order.Save();
            }
            return Reply("SaveNotesOnOrder", refusal, order, queryParameters);
        }

        /// <summary>
        /// Stores the order or quote (a new one has no number; a number given must be stored) of a stored customer;
        /// branch is its branch when it names none. A line naming a product takes the item number, description and
        /// price it lacks from the products given, else from the stored product.
        /// </summary>
        protected AbstractMessageHandlerResponse __SaveOrder(string branch, QueryParameters queryParameters, LegacyOrder legacyOrder, List<Product> products)
        {
            LegacyOrder stored = null;
            string number = (legacyOrder == null || string.IsNullOrWhiteSpace(legacyOrder.OrderNumber)) ? null : Order.GetNumber(legacyOrder.OrderType, legacyOrder.OrderNumber);
            string refusal = (legacyOrder == null) ? "Order was not given" : (number == null) ? null : Refusal(number, null, false, out stored);
            if (refusal == null && LegacyCustomer.Get(legacyOrder.CustSeqNum) == null)
            {
                refusal = "Customer was not found";
            }
            if (refusal == null)
            {
                legacyOrder.OrderNumber = number;
                legacyOrder.OrderType = (stored != null) ? stored.OrderType : (legacyOrder.OrderType == OrderTypeFlag.QUOTE) ? OrderTypeFlag.QUOTE : OrderTypeFlag.ORDER;
                legacyOrder.BidNumber = (stored != null && legacyOrder.BidNumber == 0) ? stored.BidNumber : legacyOrder.BidNumber;
                legacyOrder.Branch = string.IsNullOrWhiteSpace(legacyOrder.Branch) ? branch : legacyOrder.Branch;
                legacyOrder.Lines = legacyOrder.Lines ?? new List<LegacyOrderLine>();
                foreach (LegacyOrderLine line in legacyOrder.Lines.Where(l => l.ProductSeqNum != 0))
                {
                    Product product = (products ?? new List<Product>()).FirstOrDefault(p => p != null && p.SeqNum == line.ProductSeqNum) ?? Product.Get(line.ProductSeqNum);
                    if (product != null)
                    {
                        line.ItemNumber = line.ItemNumber ?? product.ItemNumber;
                        line.Description = line.Description ?? product.Description;
                        line.UnitPrice = (line.UnitPrice == 0) ? product.UnitPrice : line.UnitPrice;
                    }
                }
                legacyOrder.Save();
            }
            return Reply("SaveOrder", refusal, legacyOrder, queryParameters);
        }

        /// <summary>
        /// The order's totals with tax, whoever holds its lock. With a lock info, which must hold the order's lock, the
        /// lines' tax is stored too.
        /// </summary>
        protected AbstractMessageHandlerResponse __TotalOrder(QueryParameters queryParameters, bool invoice, string orderNumber, LegacyLockInfo legacyLockInfo)
        {
            string number = Order.GetNumber(invoice ? OrderTypeFlag.ORDER : OrderTypeFlag.QUOTE, (string.IsNullOrWhiteSpace(orderNumber) && legacyLockInfo != null) ? legacyLockInfo.OrderNumber : orderNumber);
            LegacyOrder order = LegacyOrder.Get(number);
            string refusal = (legacyLockInfo != null) ? Refusal(number, legacyLockInfo, true, out order) : (order == null) ? NotFound(OrderTypeFlag.NONE, number) : null;
            refusal = refusal ?? order.ApplyTaxes();
            if (refusal == null && legacyLockInfo != null)
            {
                order.Save();
            }
            return Reply("TotalOrder", refusal, (refusal == null) ? new LegacyOrderTotal(order) : null, queryParameters);
        }

        /// <summary>
        /// Frees the lock; only the session that holds it may.
        /// </summary>
        protected AbstractMessageHandlerResponse __UnlockOrderQuoteEstimate(QueryParameters queryParameters, LegacyLockInfo legacyLockInfo)
        {
            AbstractMessageHandlerResponse resp = null;
            LockEntry entry = (legacyLockInfo == null) ? null : legacyLockInfo.ToLockEntry();
            LockEntry holder = (entry == null) ? null : entry.Holder();
            if (entry == null || holder == null || holder.SessionId != entry.SessionId)
            {
                resp = Error("UnlockOrderQuoteEstimate", (entry == null) ? "Lock info was not given" : entry.Describe() + ((holder == null) ? " is not locked" : " is locked by " + holder.Username));
            }
            else
            {
                holder.Delete();
                resp = new AbstractMessageHandlerResponse("UnlockOrderQuoteEstimate", new OperationResponseListJsonModel(false, entry.Describe() + " was unlocked"));
            }
            return resp;
        }


        private static string NotFound(OrderTypeFlag orderType, string number)
        {
            return (Order.IsInvoice(Order.GetNumber(orderType, number)) ? "Order" : "Quote") + " was not found";
        }

        /// <summary>
        /// Why the order or quote (full number) may not be changed: it is not stored, or another user holds its lock;
        /// with lockNeeded, unless lockInfo's session holds its lock for the caller. Null when it may; order is then the stored one.
        /// </summary>
        private static string Refusal(string number, LegacyLockInfo lockInfo, bool lockNeeded, out LegacyOrder order)
        {
            LockEntry entry = LockEntry.For(OrderTypeFlag.NONE, number, 0);
            LockEntry holder = entry.Holder();
            order = LegacyOrder.Get(entry.Number);
            if (order == null || !lockNeeded)
            {
                return (order == null) ? entry.LockType + " was not found" : LockedByOther(entry);
            }
            if (holder == null)
            {
                return entry.Describe() + " is not locked";
            }
            bool held = RecordLocking.IsCaller(holder.Username) && lockInfo != null && lockInfo.ToLockEntry().Name == entry.Name && lockInfo.SessionId == holder.SessionId;
            return held ? null : entry.Describe() + " is locked by " + holder.Username + (RecordLocking.IsCaller(holder.Username) ? " in another session" : "");
        }

        /// <summary>
        /// The refusal when a user other than the caller holds the lock; null otherwise.
        /// </summary>
        private static string LockedByOther(LockEntry entry)
        {
            LockEntry holder = entry.Holder();
            return (holder != null && !RecordLocking.IsCaller(holder.Username)) ? holder.Describe() + " is locked by " + holder.Username : null;
        }

        private static bool Exists(LockEntry entry)
        {
            return (entry.LockType == LockType.Estimate) ? LegacyEstimate.Get(LegacyEstimate.Key(entry.Number, entry.BatchSeqNum)) != null : LegacyOrder.Get(entry.Number) != null;
        }

        /// <summary>
        /// The stored orders (or quotes), by number.
        /// </summary>
        private static List<LegacyOrder> Orders(OrderTypeFlag orderType)
        {
            return LegacyOrder.List().Where(o => Order.IsInvoice(o.OrderNumber) != (orderType == OrderTypeFlag.QUOTE)).OrderBy(o => o.OrderNumber).ToList();
        }

        private static List<LegacyLightweightOrder> Lightweight(OrderTypeFlag orderType, List<string> numbers)
        {
            return (numbers ?? new List<string>()).Select(n => LegacyOrder.Get(Order.GetNumber(orderType, n))).Where(o => o != null).Select(o => new LegacyLightweightOrder(o)).ToList();
        }

        private static HashSet<string> ExportedQuotes()
        {
            return new HashSet<string>(ExportHistory.List().Select(h => h.QuoteNumber), StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Estimates filtered by exported, customer name (part of it) and estimate date.
        /// </summary>
        private static List<LegacyEstimate> Estimates(QueryParameters queryParameters)
        {
            Exported exported = queryParameters.GetParameter<Exported>(ParameterNames.PARAMETERNAMES_EXPORTED, Exported.BOTH);
            string name = queryParameters.GetParameter<string>(ParameterNames.PARAMETERNAMES_CUST_NAME, "");
            return LegacyEstimate.List().Where(e => Matches(exported, e.Exported) && Contains(e.Name(), name) && InRange(queryParameters, e.EstimateDate, e.CustSeqNum)).OrderBy(e => e.EstimateKey).ToList();
        }

        /// <summary>
        /// True when the type is blank or is the customer's CustomerType.
        /// </summary>
        private static bool IsCustomerType(int custSeqNum, string custType)
        {
            LegacyCustomer customer = string.IsNullOrWhiteSpace(custType) ? null : LegacyCustomer.Get(custSeqNum);
            return string.IsNullOrWhiteSpace(custType) || (customer != null && string.Equals(customer.CustomerType, custType.Trim(), StringComparison.OrdinalIgnoreCase));
        }

        private static bool Matches(Exported filter, bool exported)
        {
            return filter == Exported.BOTH || (filter == Exported.EXPORTED) == exported;
        }

        private static bool InRange(QueryParameters queryParameters, LegacyOrder order)
        {
            return InRange(queryParameters, order.OrderDate, order.CustSeqNum);
        }

        /// <summary>
        /// True when the date is within start_date and end_date and the customer is cust_seqnum's (when the call gives them).
        /// </summary>
        private static bool InRange(QueryParameters queryParameters, Date date, int custSeqNum)
        {
            Date from = Date.DateFromString(queryParameters.GetParameter<string>(ParameterNames.PARAMETERNAMES_START_DATE, null));
            Date to = Date.DateFromString(queryParameters.GetParameter<string>(ParameterNames.PARAMETERNAMES_END_DATE, null));
            int customer = (int)Amount(queryParameters, ParameterNames.PARAMETERNAMES_CUST_SEQNUM, 0);
            return (from == null || (date != null && date.CompareTo(from) >= 0)) && (to == null || (date != null && date.CompareTo(to) <= 0)) && (customer == 0 || customer == custSeqNum);
        }

        private static bool Contains(string text, string part)
        {
            return string.IsNullOrWhiteSpace(part) || (text ?? "").IndexOf(part.Trim(), StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// A number the call gives as text; the default when it gives none.
        /// </summary>
        private static double Amount(QueryParameters queryParameters, ParameterNames name, double defaultValue)
        {
            double value;
            return double.TryParse(queryParameters.GetParameter<string>(name, null), NumberStyles.Any, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        /// <summary>
        /// Runs one query of a batch: a method of this handler named Get..., List..., Query... or Find... (so a batch
        /// changes nothing), called with the query's own parameters.
        /// </summary>
        private AbstractMessageHandlerResponse RunQuery(QueryParameters queryParameters, BatchQueryItem query)
        {
            AbstractMessageHandlerResponse resp = null;
            string name = (query == null) ? "" : (query.Method ?? "");
            JObject parameters = (query == null || query.Parameters == null) ? new JObject() : query.Parameters;
            MethodInfo method = !Regex.IsMatch(name, "^(get|list|query|find)", RegexOptions.IgnoreCase) ? null : GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(m => string.Equals(m.Name, name, StringComparison.OrdinalIgnoreCase) && m.ReturnType == typeof(AbstractMessageHandlerResponse) && m.GetParameters().Select(p => p.ParameterType).SequenceEqual(new Type[] { typeof(QueryParameters), typeof(JObject) }));
            QueryParameters inner = GetQueryParameters(queryParameters.Username, parameters);
            inner.UseMoeProductWithColors = queryParameters.UseMoeProductWithColors;
            try
            {
                resp = (method == null) ? Error(name, "'" + name + "' is not a query") : (AbstractMessageHandlerResponse)method.Invoke(this, new object[] { inner, parameters });
            }
            catch (TargetInvocationException e)
            {
                resp = new AbstractMessageHandlerResponse(name, e.InnerException ?? e);
            }
            return resp;
        }
    }
}
