// Stand-in for the RFMS library (Rfms.JsonModel.Find): the criteria of a product query as the client sends them.
using Rfms.Model.Find.Product;
using Rfms.Utility;

namespace Rfms.JsonModel.Find
{
    public partial class ProductFindJsonModel : ProductFind
    {
        public ProductFind GetModel()
        {
            return Utilities.ConvertType<ProductFind>(this, null);
        }
    }
}
