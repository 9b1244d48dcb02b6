// Stand-in for the RFMS library (Rfms.JsonModel.Composite): a general ledger report configuration as the client takes
// and sends it.
using Rfms.Model.Composite;
using Rfms.Utility;

namespace Rfms.JsonModel.Composite
{
    public partial class GeneralLedgerConfigurationCompositeJsonModel : GeneralLedgerConfigurationComposite
    {
        public GeneralLedgerConfigurationCompositeJsonModel()
        {
        }

        public GeneralLedgerConfigurationCompositeJsonModel(GeneralLedgerConfigurationComposite composite)
        {
            Utilities.Populate(composite, this);
        }

        public GeneralLedgerConfigurationComposite GenerateModel()
        {
            GeneralLedgerConfigurationComposite composite = new GeneralLedgerConfigurationComposite();
            Utilities.Populate(this, composite);
            return composite;
        }
    }
}
