// Stand-in for the RFMS library (Rfms.BusinessLogic.Accounting.Payables): accounts payable reports and totals,
// computed from the stored payables (Rfms.Model.Common.Payable).
using Rfms.Model.Common;
using Rfms.Model.GridDataSources;
using Rfms.Model.Types;
using System.Collections.Generic;
using System.Linq;

namespace Rfms.BusinessLogic.Accounting.Payables
{
    public enum PayableReportFindType
    {
        BySupplier,
        DueReport
    }

    /// <summary>
    /// Payables of one supplier (0: all) dated (BySupplier) or due (DueReport) from StartDate to EndDate
    /// (a missing date leaves that end open).
    /// </summary>
    public partial class PayableReportsFind
    {
        public int SupplierNumber { get; set; }
        public Date StartDate { get; set; }
        public Date EndDate { get; set; }
        public PayableReportFindType PayableReportFindType { get; set; }
    }

    /// <summary>
    /// Totals from StartDate to EndDate in periods of PeriodDays (0: one period).
    /// </summary>
    public partial class PayableTotalParameters
    {
        public Date StartDate { get; set; }
        public Date EndDate { get; set; }
        public int PeriodDays { get; set; }

        /// <summary>
        /// False when a date is missing, the end is before the start or PeriodDays is negative; else makes PeriodDays
        /// cover the whole range when it is 0.
        /// </summary>
        public bool NormalizePeriods()
        {
            if (StartDate == null || EndDate == null || StartDate.IsBlank || EndDate.CompareTo(StartDate) < 0 || PeriodDays < 0)
            {
                return false;
            }
            if (PeriodDays == 0)
            {
                PeriodDays = (int)(EndDate.Value - StartDate.Value).TotalDays + 1;
            }
            return true;
        }
    }

    /// <summary>
    /// One period's totals: invoiced (payables dated in it), paid (paid in it) and due (unpaid balance due in it).
    /// </summary>
    public partial class PayableTotal
    {
        public Date StartDate { get; set; }
        public Date EndDate { get; set; }
        public double Invoiced { get; set; }
        public double Paid { get; set; }
        public double Due { get; set; }

        public static List<PayableTotal> GetTotals(PayableTotalParameters parameters)
        {
            List<PayableTotal> totals = new List<PayableTotal>();
            List<Payable> payables = Payable.List();
            for (Date start = parameters.StartDate; start.CompareTo(parameters.EndDate) <= 0; start = start.AddDays(parameters.PeriodDays))
            {
                Date end = start.AddDays(parameters.PeriodDays - 1);
                end = (end.CompareTo(parameters.EndDate) > 0) ? parameters.EndDate : end;
                totals.Add(new PayableTotal
                {
                    StartDate = start,
                    EndDate = end,
                    Invoiced = payables.Where(p => Rows.InRange(p.InvoiceDate, start, end)).Sum(p => p.Amount),
                    Paid = payables.Where(p => Rows.InRange(p.PaidDate, start, end)).Sum(p => p.AmountPaid),
                    Due = payables.Where(p => Rows.InRange(p.DueDate, start, end)).Sum(p => p.Amount - p.AmountPaid)
                });
            }
            return totals;
        }
    }
}
