// Stand-in for the RFMS library (Rfms.JsonModel.Common): the lines of product templates as the client takes them.
using Rfms.Model.Common;
using Rfms.Utility;

namespace Rfms.JsonModel.Common
{
    public partial class ProductBundleDetailJsonModel : ProductBundleDetail
    {
        public ProductBundleDetailJsonModel(ProductBundleDetail model)
        {
            Utilities.Populate(model, this);
        }
    }

    public partial class GenericBundleDetailJsonModel : GenericBundleDetail
    {
        public GenericBundleDetailJsonModel(GenericBundleDetail model)
        {
            Utilities.Populate(model, this);
        }
    }
}
