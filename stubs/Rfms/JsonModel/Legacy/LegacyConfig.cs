// Stand-in for the RFMS library (Rfms.JsonModel.Legacy): the legacy API's configuration lists (product codes, user parameters,
// customer types, up types, receipts, ad sources) as the client takes them.
using Rfms.Model.Modules.Config;
using Rfms.Model.Modules.OrderEntry;
using System;
using System.Collections.Generic;

namespace Rfms.JsonModel.Legacy
{
    public partial class LegacyProductCode
    {
        public static List<LegacyProductCode> ListProductCodes()
        {
            throw new NotImplementedException();
        }

        public static List<LegacyProductCode> ListInventoryCodes()
        {
            throw new NotImplementedException();
        }

        public static List<LegacyProductCode> ListServiceCodes()
        {
            throw new NotImplementedException();
        }
    }

    public partial class LegacyUserParameters
    {
        public static LegacyUserParameters Get(string username)
        {
            throw new NotImplementedException();
        }

        public static List<LegacyUserParameters> GetParametersForAllUsers()
        {
            throw new NotImplementedException();
        }
    }

    public partial class LegacyCustomerType
    {
        public static List<LegacyCustomerType> ToJsonModel(List<JobType> list)
        {
            throw new NotImplementedException();
        }
    }

    public partial class LegacyUpType
    {
        public static List<LegacyUpType> ToJsonModel(List<CMUPTYPE> list)
        {
            throw new NotImplementedException();
        }
    }

    public partial class LegacyReceiptConfig
    {
        public static List<LegacyReceiptConfig> ToJsonModel(List<ReceiptConfig> list)
        {
            throw new NotImplementedException();
        }
    }

    public partial class LegacyAdSource
    {
        public static List<LegacyAdSource> ToJsonModel(List<AdSource> list)
        {
            throw new NotImplementedException();
        }
    }
}
