// Stand-in for the RFMS library (Rfms.Model.Flags): where a costing's totals are asked for.
namespace Rfms.Model.Flags
{
    public enum CostingCallingLocation
    {
        Costing,
        DirectPost
    }
}
