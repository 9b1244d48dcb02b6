// Stand-in for the RFMS library (Rfms.Model.Find): the criteria of the product set query, and as the client sends
// them.
using Rfms.Utility;

namespace Rfms.Model.Find
{
    /// <summary>
    /// The sets whose display name holds DisplayName (none: any) and that hold the product PriceListSeqnum (0: any).
    /// </summary>
    public partial class ProductSetsFind
    {
        public string DisplayName { get; set; }
        public int PriceListSeqnum { get; set; }

        public partial class ProductSetsFindJsonModel : ProductSetsFind
        {
            public ProductSetsFind GetModel()
            {
                return ModelCopy.Copy<ProductSetsFind>(this);
            }
        }
    }
}
