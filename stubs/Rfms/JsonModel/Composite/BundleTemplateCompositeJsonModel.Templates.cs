// Stand-in for the RFMS library (Rfms.JsonModel.Composite): a product template a client sends to be saved.
using Rfms.Model.Composite;
using Rfms.Utility;

namespace Rfms.JsonModel.Composite
{
    public partial class BundleTemplateCompositeJsonModel
    {
        public BundleTemplateComposite GenerateModel()
        {
            BundleTemplateComposite model = new BundleTemplateComposite();
            Utilities.Populate(this, model);
            return model;
        }
    }
}
