// Stand-in for the RFMS library (Rfms.JsonModel.Legacy): what a customer has picked up of an order line at the store.
namespace Rfms.JsonModel.Legacy
{
    public partial class LegacyOrderLine
    {
        public double PickedUpQuantity { get; set; }
    }
}
