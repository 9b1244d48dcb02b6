// Stand-in for the RFMS library (Rfms.Model.Flags): flags of the customer records (CMM).
namespace Rfms.Model.Flags
{
    /// <summary>
    /// Related records that a Get or Query adds to what it gives: those of the record itself (REMARKS) or of its
    /// customer (CUSTOMER, APPOINTMENTS, TASKS, UPS, ORDERS, BRANCHES).
    /// </summary>
    public enum ExtendedDataFlags
    {
        CUSTOMER,
        REMARKS,
        APPOINTMENTS,
        TASKS,
        UPS,
        ORDERS,
        BRANCHES
    }

    public enum ViewingRights
    {
        PUBLIC,
        PRIVATE
    }

    /// <summary>
    /// The kind of record a remark is made on.
    /// </summary>
    public enum SourceDestinationTable
    {
        CUSTOMER,
        UP,
        APPOINTMENT,
        TASK
    }
}
