// Stand-in for the RFMS library (Rfms.JsonModel.Composite): a product template with its lines as the client takes it.
using Rfms.Model.Composite;
using Rfms.Utility;

namespace Rfms.JsonModel.Composite
{
    public partial class BundleTemplateCompositeJsonModel : BundleTemplateComposite
    {
        public BundleTemplateCompositeJsonModel()
        {
        }

        /// <summary>
        /// The template; headerOnly leaves its lines out.
        /// </summary>
        public BundleTemplateCompositeJsonModel(BundleTemplateComposite model, bool headerOnly)
        {
            Utilities.Populate(model, this);
            if (headerOnly)
            {
                ProductDetails = null;
                GenericDetails = null;
            }
        }
    }
}
