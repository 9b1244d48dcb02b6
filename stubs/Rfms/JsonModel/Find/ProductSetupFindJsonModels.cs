// Stand-in for the RFMS library (Rfms.JsonModel.Find): the criteria of the product log, manufacturer, supplier and
// display queries, the products to refresh, and a product query's counts so far, as the client sends and takes them.
using Rfms.BusinessLogic.Products;
using Rfms.Model.Find;
using Rfms.Model.Find.Product;
using Rfms.Utility;
using System.Collections.Generic;
using System.Linq;

namespace Rfms.JsonModel.Find
{
    public partial class ProductRefreshJsonModel : ProductSequenceNumber
    {
        /// <summary>
        /// The numbers of the products given (a product with no number is left out).
        /// </summary>
        public static List<ProductSequenceNumber> GenerateModel(List<ProductRefreshJsonModel> products)
        {
            return products.Where(p => p != null && p.SeqNum > 0).Select(p => new ProductSequenceNumber { SeqNum = p.SeqNum }).ToList();
        }
    }

    public partial class ProductProgressiveFindJsonModel : ProductProgressiveFind
    {
        public ProductProgressiveFindJsonModel(ProductProgressiveFind model)
        {
            Utilities.Populate(model, this);
        }
    }

    public partial class ProdLogFindJsonModel : ProdLogFind
    {
        public ProdLogFind GetModel()
        {
            return Utilities.ConvertType<ProdLogFind>(this, null);
        }
    }

    public partial class ManufacturerFindJsonModel : ManufacturerFind
    {
        public ManufacturerFind GetModel()
        {
            return Utilities.ConvertType<ManufacturerFind>(this, null);
        }
    }

    public partial class SupplierFindJsonModel : SupplierFind
    {
        public SupplierFind GetModel()
        {
            return Utilities.ConvertType<SupplierFind>(this, null);
        }
    }

    public partial class DisplaysFindJsonModel : DisplaysFind
    {
        public DisplaysFind GetModel()
        {
            return Utilities.ConvertType<DisplaysFind>(this, null);
        }
    }
}
