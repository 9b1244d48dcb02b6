// Stand-in for the RFMS library (Rfms.JsonModel.GridDataSources): report rows as the client takes them.
using Rfms.Model.GridDataSources;
using Rfms.Utility;

namespace Rfms.JsonModel.GridDataSources
{
    public partial class PayablesBySupplierDataRowJsonModel : PayablesBySupplierDataRow
    {
        public PayablesBySupplierDataRowJsonModel(PayablesBySupplierDataRow row)
        {
            Utilities.Populate(row, this);
        }
    }

    public partial class PayablesDueDataRowJsonModel : PayablesDueDataRow
    {
        public PayablesDueDataRowJsonModel(PayablesDueDataRow row)
        {
            Utilities.Populate(row, this);
        }
    }

    public partial class PayablesFlaggedDataRowJsonModel : PayablesFlaggedDataRow
    {
        public PayablesFlaggedDataRowJsonModel(PayablesFlaggedDataRow row)
        {
            Utilities.Populate(row, this);
        }
    }

    public partial class AccountsReceivableARTotalsQueryDataRowJsonModel : AccountsReceivableARTotalsQueryDataRow
    {
        public AccountsReceivableARTotalsQueryDataRowJsonModel(AccountsReceivableARTotalsQueryDataRow row)
        {
            Utilities.Populate(row, this);
        }
    }
}
