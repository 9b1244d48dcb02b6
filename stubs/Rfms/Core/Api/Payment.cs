// Stand-in for the RFMS library (Rfms.Core.Api): a payment posted to an order.
namespace Rfms.Core.Api
{
    public partial class Payment
    {
    }
}
