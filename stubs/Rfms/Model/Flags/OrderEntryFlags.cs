// Stand-in for the RFMS library (Rfms.Model.Flags): the kinds of baselines and of orders that carry commissions.
namespace Rfms.Model.Flags
{
    /// <summary>
    /// A baseline of one order as sold (Sold) or of the orders of a billing group (Cascade).
    /// </summary>
    public enum BaseLineType
    {
        Unknown,
        Sold,
        Cascade
    }

    public enum AddCommOrderType
    {
        Unknown,
        Order,
        Quote
    }
}
