// Stand-in for the RFMS library (Rfms.Core.Api.PO): switching an order line between generating a purchase order and not.
namespace Rfms.Core.Api.PO
{
    public partial class NoneGenPo
    {
    }
}
