// Stand-in for the RFMS library (Rfms.JsonModel.Composite): a product as the client takes it, without its colors.
using Rfms.Model.Composite;
using Rfms.Utility;

namespace Rfms.JsonModel.Composite
{
    public partial class ProductJsonModel : Product
    {
        public ProductJsonModel(Product model)
        {
            Utilities.Populate(model, this);
        }
    }
}
