// Stand-in for the RFMS library (Rfms.JsonModel.Legacy): BidPro estimates and payables as the legacy API takes them.
namespace Rfms.JsonModel.Legacy
{
    public partial class LegacyEstimate
    {
    }

    public partial class LegacyPayableList
    {
    }
}
