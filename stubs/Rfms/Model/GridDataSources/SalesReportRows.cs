// Stand-in for the RFMS library (Rfms.Model.GridDataSources): the rows of the profit, job cost analysis and job cash
// flow reports, computed from the stored orders, their lines and payments (see Rfms.BusinessLogic.SalesReports).
using Rfms.BusinessLogic.SalesReports.Common;
using Rfms.JsonModel.Legacy;
using Rfms.Model.Composite;
using Rfms.Model.Find;
using Rfms.Model.Flags;
using Rfms.Model.Types;
using Rfms.Utility;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rfms.Model.GridDataSources
{
    public partial class ProfitReportDataRow
    {
        public string OrderNumber { get; set; }
        public Date OrderDate { get; set; }
        public string CustomerName { get; set; }
        public string Salesperson { get; set; }
        public double Sales { get; set; }
        public double Cost { get; set; }
        public double Profit { get; set; }
        public double MarginPercent { get; set; }
    }

    /// <summary>
    /// An order's line (extended), or the order (abbreviated: LineNumber 0), with its sales, cost and profit.
    /// </summary>
    public partial class JobCostAnalysisDetailExtendedAndAbbreviatedDataRow
    {
        public string OrderNumber { get; set; }
        public Date OrderDate { get; set; }
        public string CustomerName { get; set; }
        public string Salesperson { get; set; }
        public int LineNumber { get; set; }
        public string ItemNumber { get; set; }
        public string Description { get; set; }
        public double Quantity { get; set; }
        public double Sales { get; set; }
        public double Cost { get; set; }
        public double Profit { get; set; }
        public double MarginPercent { get; set; }

        public static List<JobCostAnalysisDetailExtendedAndAbbreviatedDataRow> Get(JobCostAnalysisDetailExtendedAndAbbreviatedFind find)
        {
            List<JobCostAnalysisDetailExtendedAndAbbreviatedDataRow> rows = new List<JobCostAnalysisDetailExtendedAndAbbreviatedDataRow>();
            foreach (ReportOrder order in find.Orders(OrderTypeFlag.ORDER))
            {
                if (find.Abbreviated)
                {
                    rows.Add(Row(order, 0, "", "", order.Order.Lines.Sum(l => l.Quantity), order.Sales, order.Cost));
                }
                else
                {
                    rows.AddRange(order.Order.Lines.Select(l => Row(order, l.LineNumber, l.ItemNumber, l.Description, l.Quantity, Math.Round(l.Quantity * l.UnitPrice, 2), Math.Round(l.Quantity * l.UnitCost, 2))));
                }
            }
            return rows;
        }

        public static CSVOutputClass GetCsvOutput(List<JobCostAnalysisDetailExtendedAndAbbreviatedDataRow> rows)
        {
            CSVOutputClass csv = new CSVOutputClass();
            rows.ForEach(csv.WriteRow);
            return csv;
        }

        private static JobCostAnalysisDetailExtendedAndAbbreviatedDataRow Row(ReportOrder order, int lineNumber, string itemNumber, string description, double quantity, double sales, double cost)
        {
            return new JobCostAnalysisDetailExtendedAndAbbreviatedDataRow
            {
                OrderNumber = order.Order.OrderNumber, OrderDate = order.Order.OrderDate, CustomerName = LegacyOrder.CustomerName(order.Order.CustSeqNum), Salesperson = order.Order.Salesperson,
                LineNumber = lineNumber, ItemNumber = itemNumber, Description = description, Quantity = quantity, Sales = sales, Cost = cost, Profit = Math.Round(sales - cost, 2),
                MarginPercent = ReportOrder.Margin(sales, sales - cost)
            };
        }
    }

    /// <summary>
    /// An order's cash flow: its total (with tax), cost and payments, what the customer still owes (Balance) and the
    /// cash it has brought in less its cost (CashFlow).
    /// </summary>
    public partial class JobCashFlowReportDataRow
    {
        public string OrderNumber { get; set; }
        public string CustomerName { get; set; }
        public string Status { get; set; }
        public double Total { get; set; }
        public double Cost { get; set; }
        public double Paid { get; set; }
        public double Balance { get; set; }
        public double CashFlow { get; set; }

        /// <summary>
        /// The orders of the numbers given (their digits; none: all) whose status (OPEN, BILLED, VOID) is among the
        /// flags (none: any), by number.
        /// </summary>
        public static List<JobCashFlowReportDataRow> GetReportData(List<int> keys, List<string> statusFlags)
        {
            return ReportOrder.List(OrderTypeFlag.ORDER)
                .Where(o => keys.Count == 0 || keys.Contains(Order.Sequence(o.Order.OrderNumber)))
                .Where(o => statusFlags.Count == 0 || statusFlags.Any(s => string.Equals(s, o.Status, StringComparison.OrdinalIgnoreCase)))
                .Select(o => new JobCashFlowReportDataRow
                {
                    OrderNumber = o.Order.OrderNumber, CustomerName = LegacyOrder.CustomerName(o.Order.CustSeqNum), Status = o.Status, Total = o.Total, Cost = o.Cost, Paid = o.Paid,
                    Balance = Math.Round(o.Total - o.Paid, 2), CashFlow = Math.Round(o.Paid - o.Cost, 2)
                }).ToList();
        }
    }
}
