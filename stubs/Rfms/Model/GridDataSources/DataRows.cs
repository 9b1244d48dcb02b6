// Stand-in for the RFMS library (Rfms.Model.GridDataSources): the rows of the accounting reports, computed from stored records.
using Rfms.BusinessLogic.Accounting.Payables;
using Rfms.Model.Find;
using Rfms.Model.Util;
using System;
using System.Collections.Generic;

namespace Rfms.Model.GridDataSources
{
    public partial class PayablesBySupplierDataRow
    {
        public static List<PayablesBySupplierDataRow> List(PayableReportsFind find)
        {
            throw new NotImplementedException();
        }
    }

    public partial class PayablesDueDataRow
    {
        public static List<PayablesDueDataRow> List(PayableReportsFind find)
        {
            throw new NotImplementedException();
        }
    }

    public partial class PayablesFlaggedDataRow
    {
        public static List<PayablesFlaggedDataRow> List()
        {
            throw new NotImplementedException();
        }
    }

    public partial class PayablesPaidByAccountCodeDataRow
    {
        public static List<PayablesPaidByAccountCodeDataRow> List(PayablesPaidByAccountCodeFind find)
        {
            throw new NotImplementedException();
        }

        public void WriteRecord(CSVOutputClass csv, PayablesPaidByAccountCodeDataRow row)
        {
            throw new NotImplementedException();
        }
    }

    public partial class PayablesPaidByCheckNumberOrOnlineDataRow
    {
        public static List<PayablesPaidByCheckNumberOrOnlineDataRow> List(PayablesPaidByCheckNumberOrOnlineFind find, bool online)
        {
            throw new NotImplementedException();
        }

        public void WriteRecord(CSVOutputClass csv, PayablesPaidByCheckNumberOrOnlineDataRow row)
        {
            throw new NotImplementedException();
        }
    }

    public partial class AccountsReceivableARTotalsQueryDataRow
    {
        public static List<AccountsReceivableARTotalsQueryDataRow> List(AccountsReceivableARTotalsQueryFind find)
        {
            throw new NotImplementedException();
        }
    }
}
