// Stand-in for the RFMS library (Rfms.JsonModel.GridDataSources): report rows as the client takes them.
using Rfms.Model.GridDataSources;
using System;

namespace Rfms.JsonModel.GridDataSources
{
    public partial class PayablesBySupplierDataRowJsonModel
    {
        public PayablesBySupplierDataRowJsonModel(PayablesBySupplierDataRow row)
        {
            throw new NotImplementedException();
        }
    }

    public partial class PayablesDueDataRowJsonModel
    {
        public PayablesDueDataRowJsonModel(PayablesDueDataRow row)
        {
            throw new NotImplementedException();
        }
    }

    public partial class PayablesFlaggedDataRowJsonModel
    {
        public PayablesFlaggedDataRowJsonModel(PayablesFlaggedDataRow row)
        {
            throw new NotImplementedException();
        }
    }

    public partial class AccountsReceivableARTotalsQueryDataRowJsonModel
    {
        public AccountsReceivableARTotalsQueryDataRowJsonModel(AccountsReceivableARTotalsQueryDataRow row)
        {
            throw new NotImplementedException();
        }
    }
}
