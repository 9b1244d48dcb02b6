// Stand-in for the RFMS library (Rfms.JsonModel.Find): report criteria as the client sends them.
using Rfms.BusinessLogic.Accounting.Payables;
using Rfms.JsonModel.Util;
using Rfms.Model.Find;
using Rfms.Model.Types;
using Rfms.Utility;

namespace Rfms.JsonModel.Find
{
    public partial class PayableReportsFindJsonModel : PayableReportsFind
    {
        /// <summary>
        /// The report's default parameters: this year to date, all suppliers.
        /// </summary>
        public static UIController PayablesBySupplierController()
        {
            PayableReportsFindJsonModel defaults = new PayableReportsFindJsonModel { StartDate = new Date(Date.Now.Value.Year * 10000 + 101, false), EndDate = Date.Now };
            return new UIController { Method = "Accounting.PayablesBySupplier", Parameters = defaults };
        }

        public PayableReportsFind GetModel()
        {
            return Utilities.ConvertType<PayableReportsFind>(this, null);
        }
    }

    public partial class PayablesPaidByAccountCodeFindJsonModel : PayablesPaidByAccountCodeFind
    {
        public PayablesPaidByAccountCodeFind GetModel()
        {
            return Utilities.ConvertType<PayablesPaidByAccountCodeFind>(this, null);
        }
    }

    public partial class PayablesPaidByCheckNumberFindJsonModel : PayablesPaidByCheckNumberOrOnlineFind
    {
        public PayablesPaidByCheckNumberOrOnlineFind GetModel()
        {
            return Utilities.ConvertType<PayablesPaidByCheckNumberOrOnlineFind>(this, null);
        }
    }

    public partial class PayablesPaidOnlineFindJsonModel : PayablesPaidByCheckNumberOrOnlineFind
    {
        public PayablesPaidByCheckNumberOrOnlineFind GetModel()
        {
            return Utilities.ConvertType<PayablesPaidByCheckNumberOrOnlineFind>(this, null);
        }
    }

    public partial class AccountsReceivableARTotalsQueryFindJsonModel : AccountsReceivableARTotalsQueryFind
    {
        public AccountsReceivableARTotalsQueryFind GetModel()
        {
            return Utilities.ConvertType<AccountsReceivableARTotalsQueryFind>(this, null);
        }
    }
}
