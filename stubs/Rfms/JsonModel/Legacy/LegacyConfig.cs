// Stand-in for the RFMS library (Rfms.JsonModel.Legacy): the legacy API's configuration lists (product codes, user parameters,
// customer types, up types, receipts, ad sources) as the client takes them.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Rfms.Model;
using Rfms.Model.Common;
using Rfms.Model.Flags;
using Rfms.Model.Modules.OrderEntry;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;

namespace Rfms.JsonModel.Legacy
{
    [Table("ProductCode")]
    public partial class LegacyProductCode : Record<LegacyProductCode>
    {
        [Key]
        public string Code { get; set; }
        public ProductType ProductType { get; set; }

        public static List<LegacyProductCode> List(ProductType productType)
        {
            return List().Where(c => c.ProductType == productType).ToList();
        }

        public static List<LegacyProductCode> ListProductCodes()
        {
            return List(ProductType.PRODUCT);
        }

        public static List<LegacyProductCode> ListInventoryCodes()
        {
            return List(ProductType.INVENTORY);
        }

        public static List<LegacyProductCode> ListServiceCodes()
        {
            return List(ProductType.SERVICE);
        }
    }

    /// <summary>
    /// A user's parameters (name to value). The defaults are stored under the blank Username.
    /// </summary>
    [Table("UserParameters")]
    public partial class LegacyUserParameters : Record<LegacyUserParameters>
    {
        [Key]
        public string Username { get; set; }
        public Dictionary<string, JToken> Parameters { get; set; } = new Dictionary<string, JToken>();

        /// <summary>
        /// The defaults, overridden by the user's own.
        /// </summary>
        public static LegacyUserParameters Get(string username)
        {
            LegacyUserParameters result = new LegacyUserParameters() { Username = username ?? "" };
            IEnumerable<LegacyUserParameters> stored = List().Where(p => string.IsNullOrEmpty(p.Username) || string.Equals(p.Username, username, StringComparison.OrdinalIgnoreCase));
            foreach (LegacyUserParameters parameters in stored.OrderBy(p => !string.IsNullOrEmpty(p.Username)))
            {
                foreach (KeyValuePair<string, JToken> parameter in parameters.Parameters)
                {
                    result.Parameters[parameter.Key] = parameter.Value;
                }
            }
            return result;
        }

        /// <summary>
        /// The parameters of each user in the User table.
        /// </summary>
        public static List<LegacyUserParameters> GetParametersForAllUsers()
        {
            return User.List().Select(u => Get(u.Username)).ToList();
        }
    }

    public partial class LegacyCustomerType
    {
        [JsonExtensionData]
        private IDictionary<string, JToken> _fields = new Dictionary<string, JToken>();

        public static List<LegacyCustomerType> ToJsonModel(List<JobType> list)
        {
            return JArray.FromObject(list).ToObject<List<LegacyCustomerType>>();
        }
    }

    public partial class LegacyUpType
    {
        [JsonExtensionData]
        private IDictionary<string, JToken> _fields = new Dictionary<string, JToken>();

        public static List<LegacyUpType> ToJsonModel(List<CMUPTYPE> list)
        {
            return JArray.FromObject(list).ToObject<List<LegacyUpType>>();
        }
    }

    public partial class LegacyReceiptConfig
    {
        [JsonExtensionData]
        private IDictionary<string, JToken> _fields = new Dictionary<string, JToken>();

        public static List<LegacyReceiptConfig> ToJsonModel(List<ReceiptConfig> list)
        {
            return JArray.FromObject(list).ToObject<List<LegacyReceiptConfig>>();
        }
    }

    public partial class LegacyAdSource
    {
        [JsonExtensionData]
        private IDictionary<string, JToken> _fields = new Dictionary<string, JToken>();

        public static List<LegacyAdSource> ToJsonModel(List<AdSource> list)
        {
            return JArray.FromObject(list).ToObject<List<LegacyAdSource>>();
        }
    }
}
