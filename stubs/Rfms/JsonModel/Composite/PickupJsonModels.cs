// Stand-in for the RFMS library (Rfms.JsonModel.Composite): a customer pickup as the client takes it (the library
// spells its name so).
using Rfms.BusinessLogic.Pickup;
using Rfms.Utility;

namespace Rfms.JsonModel.Composite
{
    public partial class CusotmerPickupJsonModel : CustomerPickup
    {
        public CusotmerPickupJsonModel(CustomerPickup model)
        {
            Utilities.Populate(model, this);
        }
    }
}
