// Stand-in for the RFMS library (Rfms.JsonModel.Legacy): inventory as the legacy API takes and gives it.
namespace Rfms.JsonModel.Legacy
{
    public enum LegacyASNSearchType
    {
        BYITEMNUMBER
    }

    public partial class LegacyFoundInventory
    {
    }
}
