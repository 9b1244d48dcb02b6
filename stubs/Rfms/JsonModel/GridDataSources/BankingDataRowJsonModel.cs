// Stand-in for the RFMS library (Rfms.JsonModel.GridDataSources): a checking register row as the client sends it.
using Rfms.Model.GridDataSources;

namespace Rfms.JsonModel.GridDataSources
{
    public partial class BankingDataRowJsonModel : BankingDataRow
    {
    }
}
