// Stand-in for the RFMS library (Rfms.Model.Flags): flags of the customer records (CMM).
namespace Rfms.Model.Flags
{
    /// <summary>
    /// Related records that a Get or Query adds to what it gives.
    /// </summary>
    public enum ExtendedDataFlags
    {
        NONE
    }

    public enum ViewingRights
    {
        PUBLIC
    }

    public enum SourceDestinationTable
    {
        NONE
    }
}
