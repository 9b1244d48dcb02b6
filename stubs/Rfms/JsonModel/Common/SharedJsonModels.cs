// Stand-in for the RFMS library (Rfms.JsonModel.Common): the shared records as the client takes and sends them.
using Rfms.Model.Common;
using Rfms.Utility;

namespace Rfms.JsonModel.Common
{
    public partial class UK_CountryJsonModel : UK_Country
    {
        public UK_CountryJsonModel()
        {
        }

        public UK_CountryJsonModel(UK_Country model)
        {
            Utilities.Populate(model, this);
        }

        public UK_Country GenerateModel()
        {
            UK_Country model = new UK_Country();
            Utilities.Populate(this, model);
            return model;
        }
    }
}
