// Stand-in for the RFMS library (Rfms.JsonModel.Common): card pre-authorizations and processing configurations as
// the client takes and sends them.
using Newtonsoft.Json.Linq;
using Rfms.Model.Common;
using Rfms.Utility;

namespace Rfms.JsonModel.Common
{
    public partial class PreAuthJsonModel : PreAuth
    {
        public PreAuthJsonModel()
        {
        }

        public PreAuthJsonModel(PreAuth model)
        {
            Utilities.Populate(model, this);
        }

        public PreAuth GenerateModel()
        {
            PreAuth model = new PreAuth();
            Utilities.Populate(this, model);
            return model;
        }
    }

    /// <summary>
    /// A card processing configuration with every field of the record (as ListCreditCardConfigs gives it).
    /// </summary>
    public partial class CreditCardConfJsonModel
    {
        public CreditCardConfJsonModel()
        {
        }

        public CreditCardConfJsonModel(CreditCardConf model)
        {
            Utilities.Populate(model, this);
        }

        public CreditCardConf GenerateModel()
        {
            return Utilities.ConvertType<CreditCardConf>(JObject.FromObject(this), null);
        }
    }
}
