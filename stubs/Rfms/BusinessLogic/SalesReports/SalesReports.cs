// Stand-in for the RFMS library (Rfms.BusinessLogic.SalesReports): the sales reports (open orders, quotes, profit),
// computed from the stored orders and quotes (the Order table), their lines and payments. An order's sales are its
// lines' quantity x unit price, its cost their quantity x unit cost; change orders are left to the adjustment report.
using Rfms.Core.Api;
using Rfms.JsonModel.Legacy;
using Rfms.Model.Common;
using Rfms.Model.Flags;
using Rfms.Model.GridDataSources;
using Rfms.Model.Types;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rfms.BusinessLogic.SalesReports.Common
{
    /// <summary>
    /// The criteria the sales reports share: orders dated StartDate to EndDate (a bound not given is open), of the
    /// salesperson (none: any), of the store (0: any).
    /// </summary>
    public partial class SalesReportsCriteria
    {
        public Date StartDate { get; set; }
        public Date EndDate { get; set; }
        public string Salesperson { get; set; }
        public int StoreNumber { get; set; }

        internal virtual bool Matches(ReportOrder order)
        {
            return Matches(order, StartDate, EndDate);
        }

        internal bool Matches(ReportOrder order, Date from, Date to)
        {
            return Date.InRange(order.Order.OrderDate, from, to) && (string.IsNullOrEmpty(Salesperson) || string.Equals(Salesperson, order.Order.Salesperson, StringComparison.OrdinalIgnoreCase))
                && (StoreNumber == 0 || Model.Composite.Order.Sequence(order.Order.Branch) == StoreNumber);
        }

        /// <summary>
        /// The orders (or quotes) of the type, not void, that meet the criteria, by number.
        /// </summary>
        internal List<ReportOrder> Orders(OrderTypeFlag type)
        {
            return ReportOrder.List(type).Where(o => !o.Header.Voided && Matches(o)).ToList();
        }
    }

    /// <summary>
    /// An order or quote with its figures: sales, tax (its customer's tax code on taxable lines), cost, payments.
    /// </summary>
    public class ReportOrder
    {
        public LegacyOrder Order { get; set; }
        public Header Header { get; set; }
        public double Sales { get; set; }
        public double Tax { get; set; }
        public double Cost { get; set; }
        public double Paid { get; set; }

        public double Total
        {
            get
            {
                return Math.Round(Sales + Tax, 2);
            }
        }

        public double Profit
        {
            get
            {
                return Math.Round(Sales - Cost, 2);
            }
        }

        /// <summary>
        /// VOID, BILLED or OPEN.
        /// </summary>
        public string Status
        {
            get
            {
                return Header.Voided ? "VOID" : Order.Billed ? "BILLED" : "OPEN";
            }
        }

        public static double Margin(double sales, double profit)
        {
            return (sales == 0) ? 0 : Math.Round(profit / sales * 100, 2);
        }

        /// <summary>
        /// The orders of the type (change orders and overages: the kind of change, Header.ADDON, ...) by number.
        /// </summary>
        internal static List<ReportOrder> List(OrderTypeFlag type, params string[] changeKinds)
        {
            Dictionary<string, LegacyOrder> orders = LegacyOrder.List().ToDictionary(o => o.OrderNumber);
            ILookup<string, Payment> payments = Payment.List().ToLookup(p => p.OrderNumber ?? "", StringComparer.OrdinalIgnoreCase);
            return Header.List().Where(h => orders[h.OrderNumber].OrderType == type && ((changeKinds.Length == 0) ? string.IsNullOrEmpty(h.Inv_Type) : changeKinds.Contains(h.Inv_Type)))
                .OrderBy(h => h.OrderNumber).Select(h =>
                {
                    LegacyOrder order = orders[h.OrderNumber];
                    order.ApplyTaxes();
                    LegacyOrderTotal total = new LegacyOrderTotal(order);
                    return new ReportOrder { Order = order, Header = h, Sales = total.SubTotal, Tax = total.TaxAmount, Cost = Math.Round(order.Lines.Sum(l => l.Quantity * l.UnitCost), 2), Paid = Math.Round(payments[h.OrderNumber].Sum(p => p.Amount), 2) };
                }).ToList();
        }
    }

    public enum WhichReport
    {
        OpenOrders,
        OpenOrderLines,
        Quotes,
        Profit
    }

    /// <summary>
    /// The report asked for and its criteria.
    /// </summary>
    public partial class SalesReportsParameters
    {
        public SalesReportsParameters(OpenOrdersReport.OpenOrdersParameters parameters)
        {
            Report = parameters.ShowLines ? WhichReport.OpenOrderLines : WhichReport.OpenOrders;
            Criteria = parameters;
        }

        public SalesReportsParameters(QuoteReport.QuoteReportParameters parameters)
        {
            Report = WhichReport.Quotes;
            Criteria = parameters;
        }

        public SalesReportsParameters(OrdersQuotesProfitReport.OrdersQuotesProfitParameters parameters)
        {
            Report = WhichReport.Profit;
            Criteria = parameters;
            ProfitOf = parameters.OrderType;
        }

        public WhichReport Report { get; set; }
        public SalesReportsCriteria Criteria { get; set; }

        /// <summary>
        /// The profit report's orders (ORDER), quotes (QUOTE) or both (NONE).
        /// </summary>
        public OrderTypeFlag ProfitOf { get; set; }
    }

    /// <summary>
    /// The rows of the sales reports for the parameters.
    /// </summary>
    public partial class SalesReportsGenerator
    {
        private readonly SalesReportsParameters _parameters;

        public SalesReportsGenerator(SalesReportsParameters parameters)
        {
            _parameters = parameters;
        }

        /// <summary>
        /// The orders not billed.
        /// </summary>
        public List<SalesReportHeader> OpenOrdersHeaders
        {
            get
            {
                return OpenOrders.Select(o => new SalesReportHeader(o)).ToList();
            }
        }

        public List<SalesReportLine> OpenOrdersLines
        {
            get
            {
                return OpenOrders.SelectMany(o => o.Order.Lines.Select(l => new SalesReportLine
                {
                    OrderNumber = o.Order.OrderNumber, LineNumber = l.LineNumber, ItemNumber = l.ItemNumber, Description = l.Description, Quantity = l.Quantity, UnitPrice = l.UnitPrice,
                    Amount = Math.Round(l.Quantity * l.UnitPrice, 2), Delivered = l.Delivered
                })).ToList();
            }
        }

        public List<SalesReportHeader> QuoteReportHeaders
        {
            get
            {
                return _parameters.Criteria.Orders(OrderTypeFlag.QUOTE).Select(o => new SalesReportHeader(o)).ToList();
            }
        }

        public List<ProfitReportDataRow> ProfitReportDataRows
        {
            get
            {
                IEnumerable<ReportOrder> orders = (_parameters.ProfitOf == OrderTypeFlag.QUOTE) ? new List<ReportOrder>() : _parameters.Criteria.Orders(OrderTypeFlag.ORDER);
                orders = orders.Concat((_parameters.ProfitOf == OrderTypeFlag.ORDER) ? new List<ReportOrder>() : _parameters.Criteria.Orders(OrderTypeFlag.QUOTE));
                return orders.Select(o => new ProfitReportDataRow
                {
                    OrderNumber = o.Order.OrderNumber, OrderDate = o.Order.OrderDate, CustomerName = LegacyOrder.CustomerName(o.Order.CustSeqNum), Salesperson = o.Order.Salesperson,
                    Sales = o.Sales, Cost = o.Cost, Profit = o.Profit, MarginPercent = ReportOrder.Margin(o.Sales, o.Profit)
                }).ToList();
            }
        }

        private List<ReportOrder> OpenOrders
        {
            get
            {
                return _parameters.Criteria.Orders(OrderTypeFlag.ORDER).Where(o => !o.Order.Billed).ToList();
            }
        }
    }

    /// <summary>
    /// An order or quote of a report: its total (with tax), payments and balance.
    /// </summary>
    public partial class SalesReportHeader
    {
        public SalesReportHeader(ReportOrder order)
        {
            OrderNumber = order.Order.OrderNumber;
            OrderDate = order.Order.OrderDate;
            CustSeqNum = order.Order.CustSeqNum;
            CustomerName = LegacyOrder.CustomerName(order.Order.CustSeqNum);
            Salesperson = order.Order.Salesperson;
            Branch = order.Order.Branch;
            Total = order.Total;
            Paid = order.Paid;
            Balance = Math.Round(order.Total - order.Paid, 2);
        }

        public string OrderNumber { get; set; }
        public Date OrderDate { get; set; }
        public int CustSeqNum { get; set; }
        public string CustomerName { get; set; }
        public string Salesperson { get; set; }
        public string Branch { get; set; }
        public double Total { get; set; }
        public double Paid { get; set; }
        public double Balance { get; set; }
    }

    public partial class SalesReportLine
    {
        public string OrderNumber { get; set; }
        public int LineNumber { get; set; }
        public string ItemNumber { get; set; }
        public string Description { get; set; }
        public double Quantity { get; set; }
        public double UnitPrice { get; set; }
        public double Amount { get; set; }
        public bool Delivered { get; set; }
    }
}

namespace Rfms.BusinessLogic.SalesReports.OpenOrdersReport
{
    /// <summary>
    /// The open orders (not billed) meeting the criteria; ShowLines gives their lines instead.
    /// </summary>
    public partial class OpenOrdersParameters : Common.SalesReportsCriteria
    {
        public bool ShowLines { get; set; }
    }
}

namespace Rfms.BusinessLogic.SalesReports.QuoteReport
{
    public partial class QuoteReportParameters : Common.SalesReportsCriteria
    {
    }
}

namespace Rfms.BusinessLogic.SalesReports.OrdersQuotesProfitReport
{
    /// <summary>
    /// The profit of the orders (OrderType ORDER), quotes (QUOTE) or both (NONE) meeting the criteria.
    /// </summary>
    public partial class OrdersQuotesProfitParameters : Common.SalesReportsCriteria
    {
        public OrderTypeFlag OrderType { get; set; }
    }
}
