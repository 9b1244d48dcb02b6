// Stand-in for the RFMS library (Rfms.JsonModel.Composite): a product set as the client takes and sends it.
using Rfms.Model.Composite;
using Rfms.Utility;

namespace Rfms.JsonModel.Composite
{
    public partial class ProductSetsCompositeJsonModel : ProductSetsComposite
    {
        public ProductSetsCompositeJsonModel()
        {
        }

        public ProductSetsCompositeJsonModel(ProductSetsComposite model)
        {
            Utilities.Populate(model, this);
        }

        public ProductSetsComposite GenerateModel()
        {
            return new ProductSetsComposite { Set = Set };
        }
    }
}
