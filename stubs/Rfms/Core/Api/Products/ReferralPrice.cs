// Stand-in for the RFMS library (Rfms.Core.Api.Products): a product price asked for a referral customer.
namespace Rfms.Core.Api.Products
{
    public partial class ReferralPrice
    {
        public int ProductSeqNum { get; set; }
        public double UnitPrice { get; set; }
    }
}
