// Stand-in for the RFMS library (Rfms.Model.Common): a way of taking a receipt (a payment type and the account it goes
// to) that one store (0: all) offers; the legacy API lists them by the user's security. The stand-in database keeps
// them in its ReceiptConfig table. A store and inactive flag left at their defaults are not written, so the legacy
// API's list shows a record as it was stored.
using Newtonsoft.Json;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace Rfms.Model.Common
{
    public partial class ReceiptConfig : Record<ReceiptConfig>, ISecured
    {
        [Key]
        public int SeqNum { get; set; }
        public string Security { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int StoreCode { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public bool Inactive { get; set; }

        public static List<ReceiptConfig> List(bool requireSecurity)
        {
            return User.Secure(List(), requireSecurity);
        }

        /// <summary>
        /// The store's receipt types (storeCode 0: every store's), the inactive ones only when asked.
        /// </summary>
        public static List<ReceiptConfig> List(bool showInactive, int storeCode)
        {
            return List().Where(r => (showInactive || !r.Inactive) && (storeCode == 0 || r.StoreCode == 0 || r.StoreCode == storeCode)).OrderBy(r => r.SeqNum).ToList();
        }
    }
}
