// Stand-in for the RFMS library (Rfms.JsonModel.Composite): a customer with its contacts as the client takes and sends it.
using Rfms.Model.Composite;
using Rfms.Utility;

namespace Rfms.JsonModel.Composite
{
    public partial class CustomerCompositeJsonModel : CustomerComposite
    {
        public CustomerCompositeJsonModel()
        {
        }

        public CustomerCompositeJsonModel(CustomerComposite model)
        {
            Utilities.Populate(model, this);
        }

        public CustomerComposite GetModel()
        {
            return Utilities.ConvertType<CustomerComposite>(this, null);
        }
    }
}
