// Stand-in for the RFMS library (Rfms.BusinessLogic.Financials): the financial summaries, computed from the stored
// payables (Payable), orders with their lines (the Order table), payments (Payment), customers, products, stock and
// purchase orders. Sales are the order lines' quantity x unit price, costs their quantity x unit cost.
using Rfms.Core.Api;
using Rfms.JsonModel.Legacy;
using Rfms.Model.Common;
using Rfms.Model.Composite;
using Rfms.Model.Find;
using Rfms.Model.Flags;
using Rfms.Model.GridDataSources;
using Rfms.Model.Types;
using System.Collections.Generic;
using System.Linq;
using System;

namespace Rfms.BusinessLogic.Financials
{
    /// <summary>
    /// The payables still open: their count, balance and the part of it past due today.
    /// </summary>
    public partial class SummaryAP
    {
        public int Invoices { get; set; }
        public double Balance { get; set; }
        public double PastDue { get; set; }

        public static SummaryAP GetSummaryAP()
        {
            List<Payable> open = Payable.List().Where(p => Math.Round(p.Amount - p.AmountPaid, 2) != 0).ToList();
            Date today = Date.Now;
            return new SummaryAP
            {
                Invoices = open.Count,
                Balance = Math.Round(open.Sum(p => p.Amount - p.AmountPaid), 2),
                PastDue = Math.Round(open.Where(p => p.DueDate != null && !p.DueDate.IsBlank && p.DueDate < today).Sum(p => p.Amount - p.AmountPaid), 2)
            };
        }
    }

    /// <summary>
    /// The receivables: the orders' totals (with tax) less their payments, over all customers.
    /// </summary>
    public partial class SummaryAR
    {
        public int Customers { get; set; }
        public double Invoiced { get; set; }
        public double Paid { get; set; }
        public double Balance { get; set; }

        public static SummaryAR GetSummaryAR()
        {
            List<AccountsReceivableARTotalsQueryDataRow> rows = AccountsReceivableARTotalsQueryDataRow.List(new AccountsReceivableARTotalsQueryFind());
            return new SummaryAR { Customers = rows.Count, Invoiced = Math.Round(rows.Sum(r => r.Invoiced), 2), Paid = Math.Round(rows.Sum(r => r.Paid), 2), Balance = Math.Round(rows.Sum(r => r.Balance), 2) };
        }
    }

    /// <summary>
    /// The cash taken in (payments received) less the cash paid out (payables paid).
    /// </summary>
    public partial class SummaryCash
    {
        public double Received { get; set; }
        public double Disbursed { get; set; }
        public double Balance { get; set; }

        public static SummaryCash GetCashSummary()
        {
            double received = Math.Round(Payment.List().Sum(p => p.Amount), 2);
            double disbursed = Math.Round(Payable.List().Sum(p => p.AmountPaid), 2);
            return new SummaryCash { Received = received, Disbursed = disbursed, Balance = Math.Round(received - disbursed, 2) };
        }
    }

    /// <summary>
    /// The cost of the stock on hand and of what is on order.
    /// </summary>
    public partial class SummaryInventory
    {
        public SummaryInventory(Tuple<double, double> totals)
        {
            Value = totals.Item1;
            OnOrder = totals.Item2;
        }

        public double Value { get; set; }
        public double OnOrder { get; set; }
    }

    /// <summary>
    /// The sales of the range with their gross margin (percent of sales), and the current ratio of today: cash,
    /// receivables and stock over the payables' balance (0 when nothing is owed).
    /// </summary>
    public partial class FinancialRatios
    {
        public double Sales { get; set; }
        public double Cost { get; set; }
        public double GrossMarginPercent { get; set; }
        public double CurrentRatio { get; set; }

        public static FinancialRatios GetFinancialRatios(DateRange dateRange)
        {
            List<SummarySales> sales = SummaryTotals.Summarize(new SummaryFind { DateRange = dateRange }, (o, l) => "", k => new SummarySales());
            double amount = sales.Sum(s => s.Sales);
            double cost = sales.Sum(s => s.Cost);
            double owed = SummaryAP.GetSummaryAP().Balance;
            double assets = SummaryCash.GetCashSummary().Balance + SummaryAR.GetSummaryAR().Balance + Model.Composite.Inventory.GetInventoryMoneyTotals().Item1;
            return new FinancialRatios
            {
                Sales = amount,
                Cost = cost,
                GrossMarginPercent = (amount == 0) ? 0 : Math.Round((amount - cost) / amount * 100, 2),
                CurrentRatio = (owed == 0) ? 0 : Math.Round(assets / owed, 2)
            };
        }
    }

    /// <summary>
    /// The orders, sales, cost and gross profit of a group of order lines.
    /// </summary>
    public abstract class SummaryTotals
    {
        public int Orders { get; set; }
        public double Sales { get; set; }
        public double Cost { get; set; }
        public double GrossProfit { get; set; }

        /// <summary>
        /// The lines of the orders dated in the find's range, grouped by the key each line gives, in key order.
        /// </summary>
        internal static List<T> Summarize<T>(SummaryFind find, Func<LegacyOrder, LegacyOrderLine, string> key, Func<string, T> make) where T : SummaryTotals
        {
            DateRange range = find.DateRange ?? new DateRange();
            return LegacyOrder.List()
                .Where(o => o.OrderType == OrderTypeFlag.ORDER && Date.InRange(o.OrderDate, range.From, range.To))
                .SelectMany(o => o.Lines.Select(l => new { Order = o, Line = l, Key = key(o, l) ?? "" }))
                .GroupBy(x => x.Key)
                .OrderBy(g => g.Key)
                .Select(g =>
                {
                    T row = make(g.Key);
                    row.Orders = g.Select(x => x.Order.OrderNumber).Distinct().Count();
                    row.Sales = Math.Round(g.Sum(x => x.Line.Quantity * x.Line.UnitPrice), 2);
                    row.Cost = Math.Round(g.Sum(x => x.Line.Quantity * x.Line.UnitCost), 2);
                    row.GrossProfit = Math.Round(row.Sales - row.Cost, 2);
                    return row;
                })
                .ToList();
        }
    }

    /// <summary>
    /// Sales by month (yyyy-MM) of the order date.
    /// </summary>
    public partial class SummarySales : SummaryTotals
    {
        public string Month { get; set; }

        public static List<SummarySales> GetSalesSummary(SummaryFind find)
        {
            return Summarize(find, (o, l) => o.OrderDate.Value.ToString("yyyy-MM"), k => new SummarySales { Month = k });
        }
    }

    public partial class SummarySalesperson : SummaryTotals
    {
        public string Salesperson { get; set; }

        public static List<SummarySalesperson> GetSummaryBySalesperson(SummaryFind find)
        {
            return Summarize(find, (o, l) => o.Salesperson, k => new SummarySalesperson { Salesperson = k });
        }
    }

    /// <summary>
    /// Sales by the type of the order's customer.
    /// </summary>
    public partial class SummaryCustomerType : SummaryTotals
    {
        public string CustomerType { get; set; }

        public static List<SummaryCustomerType> GetSummaryByCustomerType(SummaryFind find)
        {
            return Summarize(find, (o, l) => (LegacyCustomer.Get(o.CustSeqNum) ?? new LegacyCustomer()).CustomerType, k => new SummaryCustomerType { CustomerType = k });
        }
    }

    /// <summary>
    /// Sales by the product code of the line's product.
    /// </summary>
    public partial class SummaryPC : SummaryTotals
    {
        public string ProductCode { get; set; }

        public static List<SummaryPC> GetPCBreakdown(SummaryFind find)
        {
            return Summarize(find, (o, l) => (Product.Get(l.ProductSeqNum) ?? new Product()).ProductCode, k => new SummaryPC { ProductCode = k });
        }
    }
}
