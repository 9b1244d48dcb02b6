// Stand-in for the RFMS library (Rfms.Model.Find): the criteria of the accounting reports.
namespace Rfms.Model.Find
{
    public partial class PayablesPaidByAccountCodeFind
    {
    }

    public partial class PayablesPaidByCheckNumberOrOnlineFind
    {
    }

    public partial class AccountsReceivableARTotalsQueryFind
    {
    }
}
