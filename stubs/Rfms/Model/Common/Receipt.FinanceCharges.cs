// Stand-in for the RFMS library (Rfms.Model.Common): the receipts (the payments of the Payment table) of finance
// charges.
using Rfms.Core.Api;
using Rfms.Model.Types;
using System.Collections.Generic;
using System.Linq;

namespace Rfms.Model.Common
{
    public partial class Receipt
    {
        /// <summary>
        /// Takes back the finance charges posted on the date, with their receipts.
        /// </summary>
        public static OperationResponseList FinanceChargesUnpost(Date date)
        {
            OperationResponseList result = new OperationResponseList(ModelOperation.Delete, false, "FinanceCharge");
            List<FinanceChargeHeader> headers = FinanceChargeHeader.List().Where(h => date.Equals(h.StatementDate)).ToList();
            if (headers.Count == 0)
            {
                result.AddResult("Date", "No finance charges were posted on " + date);
            }
            foreach (FinanceChargeHeader header in headers)
            {
                Payment receipt = Payment.Get(header.ReceiptSeqNum);
                if (receipt != null)
                {
                    result.AddResults(receipt.Delete());
                }
                result.AddResults(header.Delete());
            }
            if (!result.IsError)
            {
                result.Add(false, headers.Count + " finance charges of " + date + " were taken back");
            }
            return result;
        }
    }
}
