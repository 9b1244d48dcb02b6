// Stand-in for the RFMS library (Rfms.BusinessLogic.Accounting.MonthEnd and .AR, Rfms.Model.GridDataSources): the
// month-end accrual, work in progress, tax, inventory balance, GST and unbooked receivable reports, computed on a day
// from the stored orders, receipts, payables and stock. A line is labor when its product is a service (ProductType
// SERVICE), else material; its cost is quantity x unit cost. Work in progress is the delivered lines of the booked
// (not yet billed) orders; a billed order's labor is accrued until payables applied to the order pay it. With
// CombineStores every row is of store 0.
using Rfms.BusinessLogic.Accounting.AR;
using Rfms.BusinessLogic.Accounting.MonthEnd;
using Rfms.JsonModel.Legacy;
using Rfms.Model.Common;
using Rfms.Model.Composite;
using Rfms.Model.Find;
using Rfms.Model.Flags;
using Rfms.Model.Inventory;
using Rfms.Model.Types;
using Rfms.Utility;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rfms.BusinessLogic.Accounting.MonthEnd
{
    internal static class Lines
    {
        public static double Cost(IEnumerable<LegacyOrderLine> lines, bool labor)
        {
            return Math.Round(lines.Where(l => (Product.Get(l.ProductSeqNum) ?? new Product()).ProductType == ProductType.SERVICE == labor).Sum(l => l.Quantity * l.UnitCost), 2);
        }

        public static int Store(int store, MonthEndFind find)
        {
            return find.CombineStores ? 0 : store;
        }

        /// <summary>
        /// The billed orders dated in the range, of the stores.
        /// </summary>
        public static IEnumerable<ArItem> Billed(ValueRange<Date> range, List<int> stores)
        {
            return Receivables.Items(range.To).Where(i => i.Order.Billed && Date.InRange(i.OrderDate, range.From, range.To) && Receivables.InStores(i.Store, stores));
        }

        public static string TaxCode(ArItem item)
        {
            return (item.Customer == null || string.IsNullOrWhiteSpace(item.Customer.TaxCode)) ? "" : item.Customer.TaxCode.Trim();
        }
    }

    /// <summary>
    /// Stock received by the day on a purchase order whose supplier's invoice (a payable of the PO) is not in yet.
    /// </summary>
    public partial class MonthEndAccruedInventory
    {
        public string PONumber { get; set; }
        public int Store { get; set; }
        public string ItemNumber { get; set; }
        public double Quantity { get; set; }
        public double Value { get; set; }

        public static List<MonthEndAccruedInventory> Query(MonthEndAccruedInventoryFind find)
        {
            Date day = find.Date ?? Date.Now;
            HashSet<string> invoiced = new HashSet<string>(Payable.List().Where(p => p.InvoiceDate <= day && !string.IsNullOrWhiteSpace(p.PONumber)).Select(p => p.PONumber.Trim()), StringComparer.OrdinalIgnoreCase);
            return InventoryItem.List().Where(i => !string.IsNullOrWhiteSpace(i.PONumber) && !invoiced.Contains(i.PONumber.Trim()) && i.ReceivedDate != null && i.ReceivedDate <= day && Receivables.InStores(i.Store, find.Stores))
                .OrderBy(i => i.PONumber).ThenBy(i => i.SeqNum)
                .Select(i => new MonthEndAccruedInventory { PONumber = i.PONumber, Store = Lines.Store(i.Store, find), ItemNumber = i.ItemNumber, Quantity = i.Quantity, Value = Math.Round(i.Quantity * i.UnitCost, 2) }).ToList();
        }

        public static CSVOutputClass GetCSVOutput(List<MonthEndAccruedInventory> rows)
        {
            return MonthEndOrder.Csv(rows);
        }
    }

    /// <summary>
    /// A billed order's labor cost less the payables applied to it (invoiced by the day), when above 0.
    /// </summary>
    public partial class MonthEndAccruedLabor : MonthEndOrder
    {
        public double LaborCost { get; set; }
        public double Paid { get; set; }
        public double Accrued { get; set; }

        public static List<MonthEndAccruedLabor> Query(MonthEndAccruedLaborFind find)
        {
            List<Payable> payables = Payable.List().Where(p => p.OrderAppliedTo != 0 && p.InvoiceDate <= (find.Date ?? Date.Now)).ToList();
            return Rows(Receivables.Items(find.Date).Where(i => i.Order.Billed && Receivables.InStores(i.Store, find.Stores)), i =>
            {
                MonthEndAccruedLabor row = new MonthEndAccruedLabor { LaborCost = Lines.Cost(i.Order.Lines, true), Paid = Math.Round(payables.Where(p => p.OrderAppliedTo == Order.Sequence(i.OrderNumber)).Sum(p => p.Amount), 2) };
                row.Accrued = Math.Round(row.LaborCost - row.Paid, 2);
                return row;
            }, r => r.Accrued > 0, find.CombineStores);
        }

        public static CSVOutputClass GetCSVOutput(List<MonthEndAccruedLabor> rows)
        {
            return Csv(rows);
        }
    }

    /// <summary>
    /// A booked order's work in progress: the cost of its delivered material (or labor) lines; for the percent billed
    /// reports, the part of it billed by the receipts on the order (as a share of its total).
    /// </summary>
    public partial class MonthEndWIPReport : MonthEndOrder
    {
        public double Cost { get; set; }
        public double PercentBilled { get; set; }
        public double Amount { get; set; }

        public static List<MonthEndWIPReport> Query(MonthEndWIPReportFind find)
        {
            bool labor = find.ReportType == WIPReportType.Labor || find.ReportType == WIPReportType.LaborPercentBilled;
            bool percent = find.ReportType == WIPReportType.MaterialPercentBilled || find.ReportType == WIPReportType.LaborPercentBilled;
            return Rows(Booked(find.Date, find.Stores), i =>
            {
                MonthEndWIPReport row = new MonthEndWIPReport { Cost = Lines.Cost(i.Order.Lines.Where(l => l.Delivered), labor) };
                row.PercentBilled = percent ? Math.Round(Math.Min(Math.Max((i.Total == 0) ? 0 : i.Paid / i.Total * 100, 0), 100), 2) : 100;
                row.Amount = Math.Round(row.Cost * row.PercentBilled / 100, 2);
                return row;
            }, r => r.Cost != 0, find.CombineStores);
        }
    }

    public partial class MonthEndWIPLaborReport : MonthEndWIPReport
    {
    }

    /// <summary>
    /// The taxes on the billed orders dated in the history range (when a date of it is given), else in the report
    /// date's month: by tax code and store, or order by order (Detail).
    /// </summary>
    public partial class MonthEndTaxReport
    {
        public MonthEndTaxReportType ReportType { get; set; }
        public string TaxCode { get; set; }
        public int Store { get; set; }
        public string OrderNumber { get; set; }
        public double TaxableSales { get; set; }
        public double NonTaxableSales { get; set; }
        public double Tax { get; set; }

        public static List<MonthEndTaxReport> Find(MonthEndTaxReportFind find)
        {
            Date day = find.ReportDate ?? Date.Now;
            ValueRange<Date> range = (find.HistoryDateRange != null && (find.HistoryDateRange.From != null || find.HistoryDateRange.To != null)) ? find.HistoryDateRange
                : new ValueRange<Date>(Date.LastDayOfMonth_LastMonth(day).AddDays(1), Date.LastDayOfMonth(day));
            List<MonthEndTaxReport> rows = Lines.Billed(range, find.Stores).Select(i => new MonthEndTaxReport
            {
                ReportType = find.ReportType, TaxCode = Lines.TaxCode(i), Store = Lines.Store(i.Store, find), OrderNumber = i.OrderNumber, Tax = Math.Round(i.Order.Lines.Sum(l => l.TaxAmount), 2),
                TaxableSales = Math.Round(i.Order.Lines.Where(l => l.Taxable).Sum(l => l.Quantity * l.UnitPrice), 2), NonTaxableSales = Math.Round(i.Order.Lines.Where(l => !l.Taxable).Sum(l => l.Quantity * l.UnitPrice), 2)
            }).ToList();
            return (find.ReportType == MonthEndTaxReportType.Detail) ? rows : rows.GroupBy(r => Tuple.Create(r.TaxCode, r.Store)).OrderBy(g => g.Key.Item1).ThenBy(g => g.Key.Item2)
                .Select(g => new MonthEndTaxReport { ReportType = find.ReportType, TaxCode = g.Key.Item1, Store = g.Key.Item2, TaxableSales = Math.Round(g.Sum(r => r.TaxableSales), 2), NonTaxableSales = Math.Round(g.Sum(r => r.NonTaxableSales), 2), Tax = Math.Round(g.Sum(r => r.Tax), 2) }).ToList();
        }
    }

    /// <summary>
    /// The stock on hand received by the report date, by store and item.
    /// </summary>
    public partial class MonthEndInventoryBalanceReport
    {
        public int Store { get; set; }
        public string ItemNumber { get; set; }
        public double Quantity { get; set; }
        public double Value { get; set; }

        public static List<MonthEndInventoryBalanceReport> GetDataRow(MonthEndInventoryBalanceReportFind find)
        {
            Date day = find.ReportDate ?? Date.Now;
            return InventoryItem.List().Where(i => i.ReceivedDate <= day && Receivables.InStores(i.Store, find.Stores))
                .GroupBy(i => Tuple.Create(Lines.Store(i.Store, find), i.ItemNumber ?? "")).OrderBy(g => g.Key.Item1).ThenBy(g => g.Key.Item2)
                .Select(g => new MonthEndInventoryBalanceReport { Store = g.Key.Item1, ItemNumber = g.Key.Item2, Quantity = g.Sum(i => i.Quantity), Value = Math.Round(g.Sum(i => i.Quantity * i.UnitCost), 2) }).ToList();
        }
    }
}

namespace Rfms.Model.GridDataSources
{
    /// <summary>
    /// The GST (or sales tax) collected on the billed sales (by the customers' tax codes) or paid on the payables (by
    /// their GST codes) in a period, by code and store.
    /// </summary>
    public partial class MonthEndGSTDataRow
    {
        public const string SALES = "Sales";
        public const string PURCHASES = "Purchases";

        public string Source { get; set; }
        public string Code { get; set; }
        public int Store { get; set; }
        public double Amount { get; set; }
        public double GST { get; set; }

        public static MonthEndGSTReturnData Get(ValueRange<Date> reportDateRange, List<int> stores, bool combineStores)
        {
            List<MonthEndGSTDataRow> rows = Lines.Billed(reportDateRange, stores).GroupBy(i => Tuple.Create(Lines.TaxCode(i), combineStores ? 0 : i.Store)).OrderBy(g => g.Key.Item1).ThenBy(g => g.Key.Item2)
                .Select(g => new MonthEndGSTDataRow { Source = SALES, Code = g.Key.Item1, Store = g.Key.Item2, Amount = Math.Round(g.Sum(i => i.Total - i.Order.Lines.Sum(l => l.TaxAmount)), 2), GST = Math.Round(g.Sum(i => i.Order.Lines.Sum(l => l.TaxAmount)), 2) }).ToList();
            rows.AddRange(Payable.List().Where(p => !string.IsNullOrWhiteSpace(p.GSTCode) && Date.InRange(p.InvoiceDate, reportDateRange.From, reportDateRange.To) && Receivables.InStores(p.Store, stores))
                .GroupBy(p => Tuple.Create(p.GSTCode, combineStores ? 0 : p.Store)).OrderBy(g => g.Key.Item1).ThenBy(g => g.Key.Item2)
                .Select(g => new MonthEndGSTDataRow { Source = PURCHASES, Code = g.Key.Item1, Store = g.Key.Item2, Amount = Math.Round(g.Sum(p => p.InvoiceTotal - p.GSTIncludedAmount), 2), GST = Math.Round(g.Sum(p => p.GSTIncludedAmount), 2) }));
            MonthEndGSTReturnData data = new MonthEndGSTReturnData { MonthEndGSTDataRows = rows, GSTCollected = Math.Round(rows.Where(r => r.Source == SALES).Sum(r => r.GST), 2), GSTPaid = Math.Round(rows.Where(r => r.Source == PURCHASES).Sum(r => r.GST), 2) };
            data.NetGST = Math.Round(data.GSTCollected - data.GSTPaid, 2);
            return data;
        }
    }

    public partial class MonthEndGSTReturnData
    {
        public List<MonthEndGSTDataRow> MonthEndGSTDataRows { get; set; }
        public double GSTCollected { get; set; }
        public double GSTPaid { get; set; }
        public double NetGST { get; set; }
    }
}

namespace Rfms.BusinessLogic.Accounting.AR
{
    /// <summary>
    /// A booked (not yet billed) order with a balance on the day: receivable not yet in the books.
    /// </summary>
    public partial class ARMonthEndUnbookedRow : MonthEndOrder
    {
        public double Total { get; set; }
        public double Paid { get; set; }
        public double Balance { get; set; }

        public static List<ARMonthEndUnbookedRow> Query(ARMonthEndUnbookedFind find)
        {
            return Rows(Booked(find.Date, find.Stores), i => new ARMonthEndUnbookedRow { Total = i.Total, Paid = i.Paid, Balance = i.Balance }, r => r.Balance != 0, find.CombineStores);
        }

        public static CSVOutputClass GetCSVOutput(List<ARMonthEndUnbookedRow> rows)
        {
            return Csv(rows);
        }
    }
}
