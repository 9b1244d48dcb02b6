// Stand-in for the RFMS library (Rfms.Model.Find): the criteria of the supplier and display queries.
namespace Rfms.Model.Find
{
    /// <summary>
    /// The suppliers whose names hold Name (none: all).
    /// </summary>
    public partial class SupplierFind
    {
        public string Name { get; set; }
    }

    /// <summary>
    /// The displays whose description holds Description, in one store (0: any), with a slot of one product (0: any).
    /// </summary>
    public partial class DisplaysFind
    {
        public string Description { get; set; }
        public int StoreNumber { get; set; }
        public int ProductSeqNum { get; set; }
    }
}
