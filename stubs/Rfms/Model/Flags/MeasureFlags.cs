// Stand-in for the RFMS library (Rfms.Model.Flags): a product's state in Measure Mobile's product cache.
namespace Rfms.Model.Flags
{
    public enum MeasureStatusFlag : byte
    {
        FullCacheSync,
        Add,
        Update,
        Delete
    }

    public enum MeasureProductFlag : byte
    {
        NoAction
    }
}
