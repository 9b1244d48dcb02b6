// Stand-in for the RFMS library (Rfms.Model.Flags): a product's state in Measure Mobile's product cache.
namespace Rfms.Model.Flags
{
    /// <summary>
    /// The cache action asked for; FullCacheSync is also the state of a product the cache holds as it is.
    /// </summary>
    public enum MeasureStatusFlag : byte
    {
        FullCacheSync = 1,
        Add = 2,
        Update = 3,
        Delete = 4
    }

    /// <summary>
    /// A product's measure status (PriceList.MeasureProduct): NoAction for a product the cache does not hold,
    /// else the same values as MeasureStatusFlag.
    /// </summary>
    public enum MeasureProductFlag : byte
    {
        NoAction = 0,
        Synced = 1,
        Add = 2,
        Update = 3,
        Delete = 4
    }
}
