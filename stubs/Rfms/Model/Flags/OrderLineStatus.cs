// Stand-in for the RFMS library (Rfms.Model.Flags): the status of an order's line.
namespace Rfms.Model.Flags
{
    public enum OrderLineStatus
    {
        NONORDER
    }
}
