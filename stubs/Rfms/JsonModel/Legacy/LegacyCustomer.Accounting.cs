// Stand-in for the RFMS library (Rfms.JsonModel.Legacy): the A/R account code of a customer, which chooses the
// customers finance charges are posted to.
namespace Rfms.JsonModel.Legacy
{
    public partial class LegacyCustomer
    {
        public string ARAccountCode { get; set; }
    }
}
