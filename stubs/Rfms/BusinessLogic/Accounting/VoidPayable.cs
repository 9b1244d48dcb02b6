// Stand-in for the RFMS library (Rfms.BusinessLogic.Accounting): voiding a payable that nothing was paid on.
using Rfms.Database;
using Rfms.Model;
using Rfms.Model.Common;
using Rfms.Model.Types;
using System;
using System.Data.SqlClient;

namespace Rfms.BusinessLogic.Accounting
{
    public static partial class VoidPayable
    {
        /// <summary>
        /// Moves the payable to the voided payables; one with payments is refused. The stand-in keeps no postings to
        /// show and has no warnings to ignore.
        /// </summary>
        public static Tuple<VoidedPayable, OperationResponseList> Void(Payable payable, bool ignoreWarnings, bool showPosting, SqlCommand command)
        {
            OperationResponseList result = new OperationResponseList(ModelOperation.Delete, false, payable);
            VoidedPayable voided = null;
            if (payable.AmountPaid != 0)
            {
                result.AddResult("AmountPaid", "Payable " + payable.SeqNum + " has payments and cannot be voided");
            }
            else
            {
                voided = new VoidedPayable();
                Rfms.Utility.Utilities.Populate(payable, voided);
                voided.VoidDate = Date.Now;
                voided.VoidedBy = DbLogon.Username;
                result.AddResults(voided.Save());
                result.AddResults(payable.Delete());
            }
            return Tuple.Create(voided, result);
        }
    }
}
