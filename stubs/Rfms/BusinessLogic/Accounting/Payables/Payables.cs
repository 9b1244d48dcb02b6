// Stand-in for the RFMS library (Rfms.BusinessLogic.Accounting.Payables): accounts payable reports and totals.
using System;

namespace Rfms.BusinessLogic.Accounting.Payables
{
    public enum PayableReportFindType
    {
        BySupplier,
        DueReport
    }

    public partial class PayableReportsFind
    {
        public PayableReportFindType PayableReportFindType { get; set; }
    }

    public partial class PayableTotalParameters
    {
        public bool NormalizePeriods()
        {
            throw new NotImplementedException();
        }
    }

    public static partial class PayableTotal
    {
        public static object GetTotals(PayableTotalParameters parameters)
        {
            throw new NotImplementedException();
        }
    }
}
