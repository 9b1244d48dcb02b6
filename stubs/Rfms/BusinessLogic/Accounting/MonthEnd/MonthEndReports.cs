// Stand-in for the RFMS library (Rfms.BusinessLogic.Accounting.MonthEnd): the month-end reports, computed on a day from
// the stored orders, receipts and payables (see Receivables). An order is booked until it is billed (job costed);
// receipts on a booked order are the customer's deposits. A discount is an order line of a negative amount; the
// stand-in keeps no claims apart from orders.
using Rfms.BusinessLogic.Accounting.AR;
using Rfms.Model.Common;
using Rfms.Model.Find;
using Rfms.Model.Types;
using Rfms.Utility;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rfms.BusinessLogic.Accounting.MonthEnd
{
    public enum ClaimsOnly
    {
        All,
        OnlyClaims,
        NoClaims
    }

    public abstract class MonthEndOrder
    {
        public string OrderNumber { get; set; }
        public int CustSeqNum { get; set; }
        public string CustomerName { get; set; }
        public Date OrderDate { get; set; }
        public int Store { get; set; }

        protected void SetOrder(ArItem item)
        {
            OrderNumber = item.OrderNumber;
            CustSeqNum = item.CustSeqNum;
            CustomerName = item.CustomerName;
            OrderDate = item.OrderDate;
            Store = item.Store;
        }

        internal static IEnumerable<ArItem> Booked(Date day, List<int> stores)
        {
            return Receivables.Items(day).Where(i => !i.Order.Billed && Receivables.InStores(i.Store, stores));
        }

        /// <summary>
        /// A row (made by make) for each order that keep takes; with combineStores every row is of store 0.
        /// </summary>
        internal static List<T> Rows<T>(IEnumerable<ArItem> items, Func<ArItem, T> make, Func<T, bool> keep, bool combineStores = false) where T : MonthEndOrder
        {
            List<T> rows = new List<T>();
            foreach (ArItem item in items)
            {
                T row = make(item);
                row.SetOrder(item);
                row.Store = combineStores ? 0 : item.Store;
                if (keep(row))
                {
                    rows.Add(row);
                }
            }
            return rows;
        }

        internal static CSVOutputClass Csv<T>(List<T> rows)
        {
            CSVOutputClass csv = new CSVOutputClass();
            rows.ForEach(r => csv.WriteRow(r));
            return csv;
        }
    }

    public partial class MonthEndCustomerDeposit : MonthEndOrder
    {
        public double Deposits { get; set; }

        /// <summary>
        /// The deposits on each booked order (not the orders with none, unless includeZeroBalance).
        /// </summary>
        public static List<MonthEndCustomerDeposit> Query(Date day, List<int> stores, bool showOnlyNegativeDeposits, bool includeZeroBalance)
        {
            return Rows(Booked(day, stores), i => new MonthEndCustomerDeposit { Deposits = i.Paid }, r => (includeZeroBalance || r.Deposits != 0) && (!showOnlyNegativeDeposits || r.Deposits < 0));
        }
    }

    public partial class BookedNotJobCosted : MonthEndOrder
    {
        public double Total { get; set; }
        public double Cost { get; set; }
        public double Deposits { get; set; }

        public static List<BookedNotJobCosted> List(BookedNotJobCostedFind find)
        {
            return Rows(Booked(find.AsOfDate, find.Stores), i => new BookedNotJobCosted { Total = i.Total, Cost = Math.Round(i.Order.Lines.Sum(l => l.Quantity * l.UnitCost), 2), Deposits = i.Paid }, r => true);
        }
    }

    public partial class MonthEndOpenOrders : MonthEndOrder
    {
        public double Total { get; set; }
        public double Deposits { get; set; }
        public double Balance { get; set; }

        /// <summary>
        /// The booked orders with what is left to pay on them (not those with nothing, unless includeZeroBalance).
        /// </summary>
        public static List<MonthEndOpenOrders> Get(Date day, List<int> stores, bool includeZeroBalance, bool showOnlyNegativeBalance)
        {
            return Rows(Booked(day, stores), i => new MonthEndOpenOrders { Total = i.Total, Deposits = i.Paid, Balance = i.Balance }, r => (includeZeroBalance || r.Balance != 0) && (!showOnlyNegativeBalance || r.Balance < 0));
        }
    }

    public partial class MonthEndCustomerDiscount : MonthEndOrder
    {
        public double Sales { get; set; }
        public double Discount { get; set; }

        /// <summary>
        /// The discounts on the orders of the day's month, order by order (showDetails) or by customer.
        /// </summary>
        public static List<MonthEndCustomerDiscount> Get(Date day, List<int> stores, ClaimsOnly claims, bool showDetails)
        {
            IEnumerable<ArItem> items = Receivables.Items(Date.LastDayOfMonth(day)).Where(i => claims != ClaimsOnly.OnlyClaims && i.OrderDate.Value.Month == day.Value.Month && i.OrderDate.Value.Year == day.Value.Year && Receivables.InStores(i.Store, stores));
            List<MonthEndCustomerDiscount> rows = Rows(items, i => new MonthEndCustomerDiscount { Sales = Math.Round(i.Order.Lines.Where(l => l.Quantity * l.UnitPrice > 0).Sum(l => l.Quantity * l.UnitPrice), 2), Discount = Math.Round(-i.Order.Lines.Where(l => l.Quantity * l.UnitPrice < 0).Sum(l => l.Quantity * l.UnitPrice), 2) }, r => r.Discount != 0);
            return showDetails ? rows : rows.GroupBy(r => r.CustSeqNum).Select(g => new MonthEndCustomerDiscount { CustSeqNum = g.Key, CustomerName = g.First().CustomerName, Sales = Math.Round(g.Sum(r => r.Sales), 2), Discount = Math.Round(g.Sum(r => r.Discount), 2) }).ToList();
        }

        public static CSVOutputClass GetCSVOutput(List<MonthEndCustomerDiscount> rows)
        {
            return Csv(rows);
        }
    }

    /// <summary>
    /// What was owed to suppliers on a day: the payables invoiced by then less what was paid on them by then.
    /// </summary>
    internal static class OpenPayables
    {
        internal static IEnumerable<Tuple<Payable, double>> OpenOn(Date day)
        {
            return Payable.List().Where(p => p.InvoiceDate != null && p.InvoiceDate <= day)
                .Select(p => Tuple.Create(p, Math.Round(p.Amount - ((p.PaidDate != null && p.PaidDate <= day) ? p.AmountPaid : 0), 2)))
                .Where(t => t.Item2 != 0);
        }
    }

    public partial class MonthEndAccountsPayableByAccountCode
    {
        public string AccountCode { get; set; }
        public string Description { get; set; }
        public int InvoiceCount { get; set; }
        public double Balance { get; set; }

        public static List<MonthEndAccountsPayableByAccountCode> Get(Date day, List<string> accountCodes, List<int> stores, bool excludeZeroDollarAccountCodes)
        {
            return OpenPayables.OpenOn(day).Where(t => Receivables.InStores(t.Item1.Store, stores) && (accountCodes == null || accountCodes.Count == 0 || accountCodes.Contains(t.Item1.AccountCode)))
                .GroupBy(t => t.Item1.AccountCode ?? "").OrderBy(g => g.Key)
                .Select(g => new MonthEndAccountsPayableByAccountCode { AccountCode = g.Key, Description = (Rfms.Model.Common.AccountCode.Get(g.Key) ?? new Rfms.Model.Common.AccountCode()).Description, InvoiceCount = g.Count(), Balance = Math.Round(g.Sum(t => t.Item2), 2) })
                .Where(r => !excludeZeroDollarAccountCodes || r.Balance != 0).ToList();
        }
    }

    public partial class MonthEndAccountsPayableBySupplier
    {
        public int SupplierNumber { get; set; }
        public string SupplierName { get; set; }
        public int InvoiceCount { get; set; }
        public double Balance { get; set; }

        /// <summary>
        /// One supplier's (number or name; none: every supplier's).
        /// </summary>
        public static List<MonthEndAccountsPayableBySupplier> Get(Date day, string supplierNumber)
        {
            return OpenPayables.OpenOn(day).Where(t => string.IsNullOrWhiteSpace(supplierNumber) || t.Item1.IsSupplier(supplierNumber))
                .GroupBy(t => t.Item1.SupplierNumber).OrderBy(g => g.Key)
                .Select(g => new MonthEndAccountsPayableBySupplier { SupplierNumber = g.Key, SupplierName = g.First().Item1.SupplierName, InvoiceCount = g.Count(), Balance = Math.Round(g.Sum(t => t.Item2), 2) })
                .ToList();
        }
    }
}
