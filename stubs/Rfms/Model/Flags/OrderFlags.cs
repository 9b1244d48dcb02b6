// Stand-in for the RFMS library (Rfms.Model.Flags): filters of the order queries.
namespace Rfms.Model.Flags
{
    public enum Exported
    {
        BOTH,
        UNEXPORTED,
        EXPORTED
    }

    public enum Billed
    {
        BOTH,
        UNBILLED,
        BILLED
    }
}
