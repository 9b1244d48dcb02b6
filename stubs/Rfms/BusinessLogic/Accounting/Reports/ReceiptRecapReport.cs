// Stand-in for the RFMS library (Rfms.BusinessLogic.Accounting.Reports): the receipt recap: the receipts a find
// chooses, totalled by payment type (and store).
using Rfms.Model.Find;
using Rfms.Model.GridDataSources;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rfms.BusinessLogic.Accounting.Reports
{
    /// <summary>
    /// The receipts of a payment type in a store (0 when not grouped by store).
    /// </summary>
    public partial class ReceiptRecapLine
    {
        public int Store { get; set; }
        public string Type { get; set; }
        public int Count { get; set; }
        public double Amount { get; set; }
    }

    public partial class ReceiptRecapReport
    {
        protected ReceiptRecapReport()
        {
        }

        /// <summary>
        /// The totals, with the receipts themselves when showPaymentDetails (each is allocated to its order: the stand-in
        /// has no receipts on account to show apart).
        /// </summary>
        public ReceiptRecapReport(ReceiptFind find, bool groupByStore, bool showPaymentDetails, bool allocatedDetails)
        {
            List<ReceiptFindDataRow> receipts = ReceiptFindDataRow.List(find, false);
            Totals = receipts.GroupBy(r => Tuple.Create(groupByStore ? r.Store : 0, r.Type ?? "")).OrderBy(g => g.Key.Item1).ThenBy(g => g.Key.Item2)
                .Select(g => new ReceiptRecapLine { Store = g.Key.Item1, Type = g.Key.Item2, Count = g.Count(), Amount = Math.Round(g.Sum(r => r.Amount), 2) }).ToList();
            Details = showPaymentDetails ? receipts : new List<ReceiptFindDataRow>();
            Total = Math.Round(receipts.Sum(r => r.Amount), 2);
        }

        public List<ReceiptRecapLine> Totals { get; set; }
        public List<ReceiptFindDataRow> Details { get; set; }
        public double Total { get; set; }
    }
}
