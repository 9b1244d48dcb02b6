// Stand-in for the RFMS library (Rfms.Model.Flags): filters of the order queries.
namespace Rfms.Model.Flags
{
    public enum Exported
    {
        BOTH,
        UNEXPORTED
    }

    public enum Billed
    {
        BOTH
    }
}
