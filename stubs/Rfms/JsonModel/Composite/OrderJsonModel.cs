// Stand-in for the RFMS library (Rfms.JsonModel.Composite): an order or quote as the model API gives it: its header
// with all that is stored with it.
using Rfms.Model.Composite;

namespace Rfms.JsonModel.Composite
{
    public partial class OrderJsonModel : Order
    {
        public OrderJsonModel(Order order)
            : base(order.Header, false, false)
        {
        }
    }
}
