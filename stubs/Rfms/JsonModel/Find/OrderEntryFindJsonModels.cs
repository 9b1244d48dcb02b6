// Stand-in for the RFMS library (Rfms.JsonModel.Find): the order-entry criteria as the client sends them.
using Rfms.Model.Find;
using Rfms.Utility;

namespace Rfms.JsonModel.Find
{
    public partial class CountyFindJsonModel : CountyFind
    {
        public CountyFind GetModel()
        {
            return Utilities.ConvertType<CountyFind>(this, null);
        }
    }

    public partial class BillingGroupFindJsonModel : BillingGroupFind
    {
        public BillingGroupFind GetModel()
        {
            return Utilities.ConvertType<BillingGroupFind>(this, null);
        }
    }

    public partial class ProviderRateFindJsonModel : ProviderRateFind
    {
        public ProviderRateFind GetModel()
        {
            return Utilities.ConvertType<ProviderRateFind>(this, null);
        }
    }
}
