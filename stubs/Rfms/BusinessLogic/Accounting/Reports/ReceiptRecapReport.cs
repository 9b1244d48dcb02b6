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
    /// A total of receipts: of a payment type in a store (0 when not grouped by store), or allocated to an order.
    /// </summary>
    public partial class ReceiptRecapLine
    {
        public int Store { get; set; }
        public string Type { get; set; }
        public string OrderNumber { get; set; }
        public int Count { get; set; }
        public double Amount { get; set; }
    }

    public partial class ReceiptRecapReport
    {
        protected ReceiptRecapReport()
        {
        }

        /// <summary>
        /// The totals, with the receipts themselves when showPaymentDetails and the totals allocated to each order when
        /// allocatedDetails.
        /// </summary>
        public ReceiptRecapReport(ReceiptFind find, bool groupByStore, bool showPaymentDetails, bool allocatedDetails)
        {
            List<ReceiptFindDataRow> receipts = ReceiptFindDataRow.List(find, false);
            Totals = receipts.GroupBy(r => Tuple.Create(groupByStore ? r.Store : 0, r.Type ?? "")).OrderBy(g => g.Key.Item1).ThenBy(g => g.Key.Item2)
                .Select(g => new ReceiptRecapLine { Store = g.Key.Item1, Type = g.Key.Item2, Count = g.Count(), Amount = Math.Round(g.Sum(r => r.Amount), 2) }).ToList();
            Details = showPaymentDetails ? receipts : new List<ReceiptFindDataRow>();
            Allocations = !allocatedDetails ? new List<ReceiptRecapLine>() : receipts.GroupBy(r => r.OrderNumber).OrderBy(g => g.Key)
                .Select(g => new ReceiptRecapLine { OrderNumber = g.Key, Count = g.Count(), Amount = Math.Round(g.Sum(r => r.Amount), 2) }).ToList();
            Total = Math.Round(receipts.Sum(r => r.Amount), 2);
        }

        public List<ReceiptRecapLine> Totals { get; set; }
        public List<ReceiptFindDataRow> Details { get; set; }
        public List<ReceiptRecapLine> Allocations { get; set; }
        public double Total { get; set; }
    }
}
