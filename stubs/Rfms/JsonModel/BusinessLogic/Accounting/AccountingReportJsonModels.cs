// Stand-in for the RFMS library (Rfms.JsonModel.BusinessLogic.Accounting): the receipt recap and month-end customer
// deposits as the client takes them.
using Rfms.BusinessLogic.Accounting.MonthEnd;
using Rfms.BusinessLogic.Accounting.Reports;
using Rfms.Utility;

namespace Rfms.JsonModel.BusinessLogic.Accounting
{
    public partial class ReceiptRecapReportJsonModel : ReceiptRecapReport
    {
        public ReceiptRecapReportJsonModel(ReceiptRecapReport report)
        {
            Utilities.Populate(report, this);
        }
    }

    public partial class MonthEndCustomerDepositJsonModel : MonthEndCustomerDeposit
    {
        public MonthEndCustomerDepositJsonModel(MonthEndCustomerDeposit deposit)
        {
            Utilities.Populate(deposit, this);
        }
    }
}
