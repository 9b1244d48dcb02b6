// Stand-in for the RFMS library (Rfms.Model.Composite): the material and shipping setup records a product names, and
// the type of a color.
namespace Rfms.Model.Composite
{
    public partial class Product
    {
        public int AdhesiveID { get; set; }
        public int FiberID { get; set; }
        public int FiberManfID { get; set; }
        public int WarrantyID { get; set; }
        public int SeamSealerID { get; set; }
        public int BackingID { get; set; }
        public int SampleTypeID { get; set; }
        public int ShipWeightUOMID { get; set; }
    }

    public partial class Color
    {
        public int ColorTypeID { get; set; }
    }
}
