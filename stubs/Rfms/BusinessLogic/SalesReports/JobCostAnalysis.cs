// Stand-in for the RFMS library (Rfms.BusinessLogic.SalesReports): the job cost analysis summaries (by salesperson,
// and compared with the same dates a year before) and the adjustment report (the change orders: addons and credit
// memos), computed from the stored orders and their lines as the sales reports are.
using Rfms.BusinessLogic.SalesReports.Common;
using Rfms.JsonModel.Legacy;
using Rfms.Model.Common;
using Rfms.Model.Find;
using Rfms.Model.Flags;
using Rfms.Model.Types;
using Rfms.Utility;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rfms.BusinessLogic.SalesReports.JobCostAnalysis
{
    /// <summary>
    /// A salesperson's orders, sales, cost and profit.
    /// </summary>
    public partial class JobCostAnalysisSummary
    {
        public string Salesperson { get; set; }
        public int Orders { get; set; }
        public double Sales { get; set; }
        public double Cost { get; set; }
        public double Profit { get; set; }
        public double MarginPercent { get; set; }

        /// <summary>
        /// The orders of the find's dates, by salesperson.
        /// </summary>
        public static List<JobCostAnalysisSummary> List(JobCostAnalysisSummaryFind find)
        {
            return Summarize(find.Orders(OrderTypeFlag.ORDER));
        }

        internal static List<JobCostAnalysisSummary> Summarize(IEnumerable<ReportOrder> orders)
        {
            return orders.GroupBy(o => o.Order.Salesperson ?? "").OrderBy(g => g.Key).Select(g => new JobCostAnalysisSummary
            {
                Salesperson = g.Key, Orders = g.Count(), Sales = Math.Round(g.Sum(o => o.Sales), 2), Cost = Math.Round(g.Sum(o => o.Cost), 2),
                Profit = Math.Round(g.Sum(o => o.Profit), 2), MarginPercent = ReportOrder.Margin(g.Sum(o => o.Sales), g.Sum(o => o.Profit))
            }).ToList();
        }
    }

    /// <summary>
    /// A salesperson's sales, cost and profit of the find's dates beside those of the same dates a year before.
    /// </summary>
    public partial class JCACompareSummary
    {
        public string Salesperson { get; set; }
        public double Sales { get; set; }
        public double Cost { get; set; }
        public double Profit { get; set; }
        public double PriorSales { get; set; }
        public double PriorCost { get; set; }
        public double PriorProfit { get; set; }
        public double ProfitChange { get; set; }

        public static List<JCACompareSummary> GetReport(JobCostAnalysisDetailExtendedAndAbbreviatedFind find)
        {
            Date from = (find.StartDate == null || find.StartDate.IsBlank) ? null : new Date(find.StartDate.Value.AddYears(-1));
            Date to = (find.EndDate == null || find.EndDate.IsBlank) ? null : new Date(find.EndDate.Value.AddYears(-1));
            List<JobCostAnalysisSummary> now = JobCostAnalysisSummary.Summarize(find.Orders(OrderTypeFlag.ORDER));
            List<JobCostAnalysisSummary> before = JobCostAnalysisSummary.Summarize(ReportOrder.List(OrderTypeFlag.ORDER).Where(o => !o.Header.Voided && find.Matches(o, from, to)));
            return now.Select(s => s.Salesperson).Union(before.Select(s => s.Salesperson)).OrderBy(s => s).Select(s =>
            {
                JobCostAnalysisSummary current = now.FirstOrDefault(n => n.Salesperson == s) ?? new JobCostAnalysisSummary();
                JobCostAnalysisSummary prior = before.FirstOrDefault(b => b.Salesperson == s) ?? new JobCostAnalysisSummary();
                return new JCACompareSummary { Salesperson = s, Sales = current.Sales, Cost = current.Cost, Profit = current.Profit, PriorSales = prior.Sales, PriorCost = prior.Cost, PriorProfit = prior.Profit, ProfitChange = Math.Round(current.Profit - prior.Profit, 2) };
            }).ToList();
        }

        public static CSVOutputClass GetCsvOutput(List<JCACompareSummary> rows)
        {
            CSVOutputClass csv = new CSVOutputClass();
            rows.ForEach(csv.WriteRow);
            return csv;
        }
    }
}

namespace Rfms.BusinessLogic.SalesReports.AdjustmentReport
{
    /// <summary>
    /// A change order of an order: an addon (Type A) adds its amount, a credit memo (C) takes it off.
    /// </summary>
    public partial class AdjustmentReport
    {
        public string OrderNumber { get; set; }
        public string AdjustmentNumber { get; set; }
        public string Type { get; set; }
        public Date Date { get; set; }
        public string CustomerName { get; set; }
        public string Salesperson { get; set; }
        public double Amount { get; set; }

        /// <summary>
        /// The change orders (not void) dated in the find's range, of its type (none: both), by number.
        /// </summary>
        public static List<AdjustmentReport> Query(AdjustmentReportFind find)
        {
            return ReportOrder.List(OrderTypeFlag.ORDER, Header.ADDON, Header.CREDIT_MEMO)
                .Where(o => !o.Header.Voided && find.Matches(o) && (string.IsNullOrEmpty(find.Type) || string.Equals(find.Type, o.Header.Inv_Type, StringComparison.OrdinalIgnoreCase)))
                .Select(o => new AdjustmentReport
                {
                    OrderNumber = o.Header.OriginalOrder, AdjustmentNumber = o.Order.OrderNumber, Type = o.Header.Inv_Type, Date = o.Order.OrderDate, CustomerName = LegacyOrder.CustomerName(o.Order.CustSeqNum),
                    Salesperson = o.Order.Salesperson, Amount = (o.Header.Inv_Type == Header.CREDIT_MEMO) ? -o.Sales : o.Sales
                }).ToList();
        }
    }
}
