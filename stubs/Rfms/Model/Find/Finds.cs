// Stand-in for the RFMS library (Rfms.Model.Find): the criteria of the accounting reports. A missing date leaves
// that end of the range open.
using Rfms.Model.Types;

namespace Rfms.Model.Find
{
    /// <summary>
    /// Payables paid from StartDate to EndDate, of one account code (empty: all).
    /// </summary>
    public partial class PayablesPaidByAccountCodeFind
    {
        public Date StartDate { get; set; }
        public Date EndDate { get; set; }
        public string AccountCode { get; set; }
    }

    /// <summary>
    /// Payables paid from StartDate to EndDate, by one check number (empty: all) and supplier (0: all).
    /// </summary>
    public partial class PayablesPaidByCheckNumberOrOnlineFind
    {
        public Date StartDate { get; set; }
        public Date EndDate { get; set; }
        public string CheckNumber { get; set; }
        public int SupplierNumber { get; set; }
    }

    /// <summary>
    /// Receivables of one customer (0: all) from orders dated up to AsOfDate (missing: today).
    /// </summary>
    public partial class AccountsReceivableARTotalsQueryFind
    {
        public int CustSeqNum { get; set; }
        public Date AsOfDate { get; set; }
    }
}
