// Stand-in for the RFMS library (Rfms.BusinessLogic.Assign): assigning inventory to order lines (reserve, cut).
namespace Rfms.BusinessLogic.Assign
{
    public partial class ReserveInventory
    {
    }

    public partial class CutInventory
    {
    }
}
