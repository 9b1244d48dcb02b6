// Stand-in for the RFMS library (Rfms.JsonModel.BusinessLogic.ECommerce.Setup): the E-Commerce vendors and the
// stores' account numbers as the client takes them.
using Rfms.BusinessLogic.ECommerce.Setup;
using Rfms.Utility;
using System.Collections.Generic;
using System.Linq;

namespace Rfms.JsonModel.BusinessLogic.ECommerce.Setup
{
    public partial class EcommerceVendorListJsonModel : VendorList
    {
        public EcommerceVendorListJsonModel(VendorList vendor)
        {
            Utilities.Populate(vendor, this);
        }

        public static List<EcommerceVendorListJsonModel> GetJsonModelList(List<VendorList> vendors)
        {
            return vendors.Select(v => new EcommerceVendorListJsonModel(v)).ToList();
        }
    }

    public partial class EcommerceAccountNumberListJsonModel
    {
        public EcommerceAccountNumberListJsonModel(List<string> accountNumbers)
        {
            AccountNumbers = accountNumbers;
        }

        public List<string> AccountNumbers { get; set; }
    }
}
