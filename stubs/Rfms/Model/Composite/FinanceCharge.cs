// Stand-in for the RFMS library (Rfms.Model.Composite): a posted finance charge with the receipt that charged it.
using Rfms.Core.Api;
using Rfms.Model.Common;
using Rfms.Model.Find;
using Rfms.Model.Types;
using System.Collections.Generic;
using System.Linq;

namespace Rfms.Model.Composite
{
    public partial class FinanceCharge
    {
        public FinanceCharge()
        {
        }

        public FinanceCharge(FinanceChargeHeader header)
        {
            Header = header;
            Receipt = Payment.Get(header.ReceiptSeqNum);
        }

        public FinanceChargeHeader Header { get; set; }
        public Payment Receipt { get; set; }

        /// <summary>
        /// The finance charges of the customer (0: all) posted in the statement date range.
        /// </summary>
        public static List<FinanceCharge> List(FinanceChargeFind find)
        {
            return FinanceChargeHeader.List()
                .Where(h => (find.CustSeqNum == 0 || h.CustSeqNum == find.CustSeqNum) && (find.StatementDate == null || Date.InRange(h.StatementDate, find.StatementDate.From, find.StatementDate.To)))
                .OrderBy(h => h.StatementDate).ThenBy(h => h.CustSeqNum)
                .Select(h => new FinanceCharge(h)).ToList();
        }
    }
}
