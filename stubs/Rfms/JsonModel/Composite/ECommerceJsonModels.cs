// Stand-in for the RFMS library (Rfms.JsonModel.Composite): the vendors' web service and communication setups as the
// client takes and sends them.
using Rfms.Model.Composite;
using Rfms.Utility;

namespace Rfms.JsonModel.Composite
{
    public partial class ECWebServiceSetupJsonModel : ECWebServiceSetup
    {
        public ECWebServiceSetupJsonModel()
        {
        }

        public ECWebServiceSetupJsonModel(ECWebServiceSetup model)
        {
            Utilities.Populate(model, this);
        }

        public ECWebServiceSetup GenerateModel()
        {
            ECWebServiceSetup model = new ECWebServiceSetup();
            Utilities.Populate(this, model);
            return model;
        }
    }

    public partial class ECCommunicationSetupJsonModel : ECCommunicationSetup
    {
        public ECCommunicationSetupJsonModel()
        {
        }

        public ECCommunicationSetupJsonModel(ECCommunicationSetup model)
        {
            Utilities.Populate(model, this);
        }

        public ECCommunicationSetup GenerateModel()
        {
            ECCommunicationSetup model = new ECCommunicationSetup();
            Utilities.Populate(this, model);
            return model;
        }
    }
}
