// Stand-in for the RFMS library (Rfms.JsonModel.Find): report criteria as the client sends them.
using Rfms.BusinessLogic.Accounting.Payables;
using Rfms.JsonModel.Util;
using Rfms.Model.Find;
using System;

namespace Rfms.JsonModel.Find
{
    public partial class PayableReportsFindJsonModel
    {
        public static UIController PayablesBySupplierController()
        {
            throw new NotImplementedException();
        }

        public PayableReportsFind GetModel()
        {
            throw new NotImplementedException();
        }
    }

    public partial class PayablesPaidByAccountCodeFindJsonModel
    {
        public PayablesPaidByAccountCodeFind GetModel()
        {
            throw new NotImplementedException();
        }
    }

    public partial class PayablesPaidByCheckNumberFindJsonModel
    {
        public PayablesPaidByCheckNumberOrOnlineFind GetModel()
        {
            throw new NotImplementedException();
        }
    }

    public partial class PayablesPaidOnlineFindJsonModel
    {
        public PayablesPaidByCheckNumberOrOnlineFind GetModel()
        {
            throw new NotImplementedException();
        }
    }

    public partial class AccountsReceivableARTotalsQueryFindJsonModel
    {
        public AccountsReceivableARTotalsQueryFind GetModel()
        {
            throw new NotImplementedException();
        }
    }
}
