// Stand-in for the RFMS library (Rfms.JsonModel.GridDataSources): the payables, receivables and receipts rows as the
// client takes (and, for flagging payables, sends) them.
using Rfms.Model.GridDataSources;
using Rfms.Utility;

namespace Rfms.JsonModel.GridDataSources
{
    public partial class PayableDataRowJsonModel : PayableDataRow
    {
        public PayableDataRowJsonModel()
        {
        }

        public PayableDataRowJsonModel(PayableDataRow row)
        {
            Utilities.Populate(row, this);
        }
    }

    public partial class RecurringPayableDataRowJsonModel : RecurringPayableDataRow
    {
        public RecurringPayableDataRowJsonModel(RecurringPayableDataRow row)
        {
            Utilities.Populate(row, this);
        }
    }

    /// <summary>
    /// An empty statement row: the answer when no customer has a statement.
    /// </summary>
    public partial class StatementDataRowJsonModel : StatementDataRow
    {
    }

    public partial class AccountsReceivableAgingDataRowJSonModel : StatementDataRow
    {
        public AccountsReceivableAgingDataRowJSonModel(StatementDataRow row)
        {
            Utilities.Populate(row, this);
        }
    }

    public partial class ARDataDetailRowJsonModel : ARDataDetailRow
    {
        public ARDataDetailRowJsonModel(ARDataDetailRow row)
        {
            Utilities.Populate(row, this);
        }
    }

    public partial class ManagementCompanyCreditStatusReportDataRowJsonModel : ManagementCompanyCreditStatusReportDataRow
    {
        public ManagementCompanyCreditStatusReportDataRowJsonModel(ManagementCompanyCreditStatusReportDataRow row)
        {
            Utilities.Populate(row, this);
        }
    }

    public partial class ReceiptFindDataRowJsonModel : ReceiptFindDataRow
    {
        public ReceiptFindDataRowJsonModel(ReceiptFindDataRow row)
        {
            Utilities.Populate(row, this);
        }
    }
}
