// Stand-in for the RFMS library (Rfms.BusinessLogic.OrderEntry): the order-entry rules: voiding an order,
// delivering its lines, copying an order or quote to a new quote, the parameters of exporting a quote and of baselines,
// the warehouse's picking of orders and the inventory available for an order line.
using Newtonsoft.Json;
using Rfms.JsonModel.Legacy;
using Rfms.Locking;
using Rfms.Model;
using Rfms.Model.Common;
using Rfms.Model.Composite;
using Rfms.Model.Flags;
using Rfms.Model.GridDataSources;
using Rfms.Model.Inventory;
using Rfms.Model.Types;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rfms.BusinessLogic.OrderEntry
{
    public static class Void
    {
        /// <summary>
        /// Voids the order unless it is voided already or has payments.
        /// </summary>
        public static OperationResults<Order> VoidOrder(string orderNumber)
        {
            OperationResponseList result = new OperationResponseList(ModelOperation.Update, true, "Order");
            Order order = Order.Get(OrderTypeFlag.ORDER, orderNumber, false, false);
            if (order == null || order.Header.Voided)
            {
                result.AddResult("OrderNumber", "Order " + orderNumber + ((order == null) ? " was not found" : " is already void"));
            }
            else if (Core.Api.Payment.List().Any(p => p.OrderNumber == order.Header.OrderNumber))
            {
                result.AddResult("OrderNumber", "Order " + order.Header.OrderNumber + " has payments");
            }
            else
            {
                order.Header.Voided = true;
                result.AddResults(order.Save());
            }
            return new OperationResults<Order>(result, order);
        }
    }

    public partial class DeliverLinesParameters
    {
        public string OrderNumber { get; set; }
        public List<int> SelectedLineNumbers { get; set; } = new List<int>();

        /// <summary>
        /// Deliver at once, without staging, on an order whose cuts are staged (ERRM).
        /// </summary>
        public bool DoingExpress { get; set; }

        [JsonIgnore]
        public Order Order { get; set; }
    }

    public partial class DeliverLines
    {
        private readonly DeliverLinesParameters _parameters;

        public DeliverLines(DeliverLinesParameters parameters)
        {
            _parameters = parameters;
        }

        /// <summary>
        /// Cuts the selected lines (their whole quantity) and delivers them; on an ERRM order, unless DoingExpress, the
        /// cuts are staged instead. A line not on the order or already delivered refuses all.
        /// </summary>
        public OperationResponseList Deliver()
        {
            OperationResponseList result = new OperationResponseList(ModelOperation.Update, true, "OrderLine");
            Order order = _parameters.Order;
            bool stage = order.ERRM && !_parameters.DoingExpress;
            foreach (int number in _parameters.SelectedLineNumbers)
            {
                OrderLine line = order.Lines.FirstOrDefault(l => l.LineNumber == number);
                if (line == null || line.Delivered || (stage && line.Staged))
                {
                    result.AddResult("SelectedLineNumbers", "Line " + number + ((line == null) ? " is not on order " + order.Header.OrderNumber : " is already " + (line.Delivered ? "delivered" : "staged")));
                }
                else
                {
                    line.CutQuantity = line.Quantity;
                    line.Staged = stage;
                    line.Delivered = !stage;
                }
            }
            return result.IsError ? result : order.Save();
        }
    }

    public static class CopyOE
    {
        /// <summary>
        /// Makes a new quote from the order (invType given) or quote (NONE) of that number's digits, for the customer
        /// cn_CustNum (else the same), with the lines of seqNumList (else all) when copyLines. The stand-in keeps no
        /// fabric or lining numbers, so jf_FabNum and jf_LinNum change nothing.
        /// </summary>
        public static Tuple<OperationResponseList, Order> CopyToQuote(InvoiceType invType, int seqNum, string cn_CustNum, string jf_FabNum, string jf_LinNum, bool copyLines, List<int> seqNumList)
        {
            OperationResponseList result = new OperationResponseList(ModelOperation.Create, true, "Order");
            Order source = Order.Get((invType == InvoiceType.NONE) ? OrderTypeFlag.QUOTE : OrderTypeFlag.ORDER, seqNum, false, false);
            int customer;
            bool otherCustomer = int.TryParse(cn_CustNum, out customer);
            Order quote = null;
            if (source == null)
            {
                result.AddResult("SeqNum", ((invType == InvoiceType.NONE) ? "Quote " : "Order ") + seqNum + " was not found");
            }
            else if (otherCustomer && LegacyCustomer.Get(customer) == null)
            {
                result.AddResult("Cn_CustNum", "Customer " + cn_CustNum + " was not found");
            }
            else
            {
                LegacyOrder header = Utility.Utilities.ConvertType<LegacyOrder>(Order.NewHeader(source.Header, OrderTypeFlag.QUOTE, false), null);
                header.CustSeqNum = otherCustomer ? customer : header.CustSeqNum;
                quote = new Order(Utility.Utilities.ConvertType<Header>(header, null));
                foreach (OrderLine line in copyLines ? source.Lines.Where(l => seqNumList == null || seqNumList.Count == 0 || seqNumList.Contains(l.SeqNum)) : new List<OrderLine>())
                {
                    quote.Lines.Add(line.Copy());
                }
                result.AddResults(quote.Save());
            }
            return new Tuple<OperationResponseList, Order>(result, quote);
        }
    }

    /// <summary>
    /// How a quote is exported: into the order OrderNumber (blank: a new order), its lines LineNumbers (empty: all),
    /// keeping the quote (CloneQuote) or deleting it.
    /// </summary>
    public partial class ExportQuoteParameters
    {
        public ExportQuoteParameters()
        {
        }

        /// <summary>
        /// The defaults: all the quote's lines into a new order, keeping the quote.
        /// </summary>
        public ExportQuoteParameters(Order quote)
        {
            QuoteNumber = quote.Header.OrderNumber;
            CloneQuote = true;
        }

        public string QuoteNumber { get; set; }
        public string OrderNumber { get; set; }
        public List<int> LineNumbers { get; set; } = new List<int>();
        public bool CloneQuote { get; set; }
    }

    public partial class BaseLineProgressParameters
    {
        public BaseLineType ReportType { get; set; }
        public int ReportID { get; set; }
        public bool OverwriteExistingBaseline { get; set; }
    }

    public partial class SetReadyToPickResults
    {
        public bool IsError { get; set; }
        public List<string> Messages { get; set; } = new List<string>();
        public string OrderNumber { get; set; }
        public string PickingTicketNumber { get; set; }
        public List<int> LineNumbers { get; set; } = new List<int>();
    }

    /// <summary>
    /// The warehouse's picking: an order's undelivered lines get a picking ticket; a ticketed line waits to be picked
    /// (state 1) until its cut is staged (state 2) and leaves the list when it is delivered.
    /// </summary>
    public static class PickingTicket
    {
        /// <summary>
        /// Puts the order's undelivered lines, but the skipped ones, on the picking ticket (blank: the order's number);
        /// the lock given must be the order's.
        /// </summary>
        public static SetReadyToPickResults SetWarehouseReadyToPick(LockEntry lockEntry, string orderNumber, List<int> skippedOrderLines, string pickingTicketNumber)
        {
            SetReadyToPickResults results = new SetReadyToPickResults { OrderNumber = orderNumber };
            Order order = Order.Get(OrderTypeFlag.ORDER, orderNumber, false, false);
            OwnLockResults lockResults = (order == null) ? null : RecordLocking.OwnLock(lockEntry, order);
            List<OrderLine> lines = (order == null) ? new List<OrderLine>() : order.Lines.Where(l => !l.Delivered && !(skippedOrderLines ?? new List<int>()).Contains(l.LineNumber)).ToList();
            string error = (order == null) ? "Order " + orderNumber + " was not found" : !lockResults.OwnLock ? lockResults.ErrorMessage : (lines.Count == 0) ? "Order " + order.Header.OrderNumber + " has no lines to pick" : null;
            if (error == null)
            {
                results.OrderNumber = order.Header.OrderNumber;
                results.PickingTicketNumber = string.IsNullOrWhiteSpace(pickingTicketNumber) ? order.Header.OrderNumber : pickingTicketNumber;
                lines.ForEach(l => l.PickingTicketNumber = results.PickingTicketNumber);
                results.LineNumbers = lines.Select(l => l.LineNumber).ToList();
                error = order.Save().IsError ? "Order " + order.Header.OrderNumber + " was not saved" : null;
            }
            results.IsError = error != null;
            results.Messages.Add(error ?? "Order " + results.OrderNumber + " is ready to pick");
            return results;
        }

        /// <summary>
        /// The orders with ticketed lines not delivered, but those in the states filtered out.
        /// </summary>
        public static List<OrdersReadyToPickDataRow> GetListOfOrdersReadyToPick(List<int> filterOutTheseStates)
        {
            List<OrdersReadyToPickDataRow> rows = new List<OrdersReadyToPickDataRow>();
            foreach (Header header in Header.List().Where(h => !h.Voided && Order.IsInvoice(h.OrderNumber)).OrderBy(h => h.OrderNumber))
            {
                Order order = new Order(header);
                List<OrderLine> lines = Ticketed(order);
                int state = lines.All(l => l.Staged) ? 2 : 1;
                if (lines.Count > 0 && !filterOutTheseStates.Contains(state))
                {
                    rows.Add(new OrdersReadyToPickDataRow { OrderNumber = header.OrderNumber, CustomerName = LegacyOrder.CustomerName(order.ToLegacyOrder().CustSeqNum), PickingTicketNumber = lines[0].PickingTicketNumber, LineCount = lines.Count, State = state });
                }
            }
            return rows;
        }

        /// <summary>
        /// The order's ticketed lines waiting to be picked, with the location of the roll reserved for each.
        /// </summary>
        public static List<LinesReadyToPickDataRow> GetLinesReadyToPickForOrder(Order order)
        {
            return Ticketed(order).Where(l => !l.Staged).Select(l => new LinesReadyToPickDataRow { LineNumber = l.LineNumber, ItemNumber = l.ItemNumber, Description = l.Description, Quantity = l.Quantity, PickingTicketNumber = l.PickingTicketNumber, Location = InventoryItem.Get(l.InventorySeqNum)?.Location }).ToList();
        }

        private static List<OrderLine> Ticketed(Order order)
        {
            return order.Lines.Where(l => !string.IsNullOrWhiteSpace(l.PickingTicketNumber) && !l.Delivered).ToList();
        }
    }

    /// <summary>
    /// The rolls of an item (of a color and location, when given) that an order line could take: those with quantity
    /// available, and the one reserved for the line. The stand-in keeps no upgrades or individual items apart, so upgrade
    /// and throwIndividualItemUsedException change nothing.
    /// </summary>
    public partial class AvailableInventoryForOrderLine
    {
        public string ItemCode { get; set; }
        public string ColorCode { get; set; }
        public string Location { get; set; }
        public string OrderNumber { get; set; }
        public int LineNumber { get; set; }
        public List<InventoryItem> Items { get; set; }
        public double Available { get; set; }

        /// <summary>
        /// Null when no roll fits.
        /// </summary>
        public static AvailableInventoryForOrderLine Get(string itemCode, string locCode, string colorCode, string upgrade, string orderNumber, int orderLine, bool throwIndividualItemUsedException)
        {
            OrderLine line = string.IsNullOrWhiteSpace(orderNumber) ? null : Order.Get(OrderTypeFlag.ORDER, orderNumber, false, false)?.Lines.FirstOrDefault(l => l.LineNumber == orderLine);
            int reserved = (line == null) ? 0 : line.InventorySeqNum;
            List<InventoryItem> items = InventoryItem.List().Where(i => Same(i.ItemNumber, itemCode) && (string.IsNullOrWhiteSpace(colorCode) || Same(i.ColorCode, colorCode))
                && (string.IsNullOrWhiteSpace(locCode) || Same(i.Location, locCode)) && (i.Available > 0 || i.SeqNum == reserved)).OrderBy(i => i.SeqNum).ToList();
            double available = items.Sum(i => i.Available) + ((line == null || reserved == 0) ? 0 : line.ReservedQuantity);
            return (items.Count == 0) ? null : new AvailableInventoryForOrderLine { ItemCode = itemCode, ColorCode = colorCode, Location = locCode, OrderNumber = line?.Inv_Num ?? orderNumber, LineNumber = orderLine, Items = items, Available = Math.Round(available, 4) };
        }

        private static bool Same(string a, string b)
        {
            return string.Equals((a ?? "").Trim(), (b ?? "").Trim(), StringComparison.OrdinalIgnoreCase);
        }
    }
}

namespace Rfms.BusinessLogic.OrderEntry.Reports
{
    /// <summary>
    /// How an order's (or billing group's) sales stand against its baseline, and what has been paid on them.
    /// </summary>
    public partial class BaselineFinancialProgress
    {
        public int ReportID { get; set; }
        public BaseLineType ReportType { get; set; }
        public bool BaselineExists { get; set; }
        public double BaselineTotal { get; set; }
        public double CurrentTotal { get; set; }
        public double Variance { get; set; }
        public double Paid { get; set; }
        public double Remaining { get; set; }

        public static BaselineFinancialProgress Get(BaseLineProgressParameters parameters)
        {
            BaseLineComposite baseline = BaseLineComposite.Find(parameters.ReportID, parameters.ReportType);
            List<Order> orders = BaseLineComposite.Orders(parameters.ReportID, parameters.ReportType) ?? new List<Order>();
            BaselineFinancialProgress progress = new BaselineFinancialProgress { ReportID = parameters.ReportID, ReportType = parameters.ReportType, BaselineExists = baseline != null };
            progress.BaselineTotal = (baseline == null) ? 0 : baseline.Total;
            progress.CurrentTotal = Math.Round(orders.Sum(o => o.SubTotal), 2);
            progress.Variance = Math.Round(progress.CurrentTotal - progress.BaselineTotal, 2);
            progress.Paid = Math.Round(Core.Api.Payment.List().Where(p => orders.Any(o => o.Header.OrderNumber == p.OrderNumber)).Sum(p => p.Amount), 2);
            progress.Remaining = Math.Round(progress.CurrentTotal - progress.Paid, 2);
            return progress;
        }
    }

    /// <summary>
    /// The lines whose quantity or price differ from the baseline of the order (headerSeqNum) or else of the billing
    /// group, and the lines added or removed since.
    /// </summary>
    public partial class BaselineDiscrepancies
    {
        public BaselineDiscrepancies(int billingSeqNum, int headerSeqNum)
        {
            int id = (headerSeqNum != 0) ? headerSeqNum : billingSeqNum;
            BaseLineType type = (headerSeqNum != 0) ? BaseLineType.Sold : BaseLineType.Cascade;
            BaseLineComposite baseline = BaseLineComposite.Find(id, type);
            List<BaseLineLine> now = BaseLineComposite.CurrentLines(BaseLineComposite.Orders(id, type) ?? new List<Order>());
            if (baseline != null)
            {
                BaselineDiscrepanciesDataRows = baseline.Lines.Select(l => l.OrderNumber + "|" + l.LineNumber).Union(now.Select(l => l.OrderNumber + "|" + l.LineNumber))
                    .Select(k => new BaselineDiscrepanciesDataRow(baseline.Lines.FirstOrDefault(l => l.OrderNumber + "|" + l.LineNumber == k), now.FirstOrDefault(l => l.OrderNumber + "|" + l.LineNumber == k)))
                    .Where(r => r.BaselineQuantity != r.ActualQuantity || r.BaselineAmount != r.ActualAmount).ToList();
            }
        }

        public List<BaselineDiscrepanciesDataRow> BaselineDiscrepanciesDataRows { get; set; }
    }
}
