// Stand-in for the RFMS library (Rfms.Resolvers): the descriptions of account codes and sub-accounts, and the stores
// by number, for display.
using Rfms.Model.Common;
using System.Collections.Generic;
using System.Linq;

namespace Rfms.Resolvers
{
    public static partial class AccountCodeResolver
    {
        /// <summary>
        /// The description of each stored account code of the list (null: of every account code).
        /// </summary>
        public static Dictionary<string, string> GetAccountCodesDct(List<string> accountCodes)
        {
            return AccountCode.List().Where(a => accountCodes == null || accountCodes.Contains(a.Code)).ToDictionary(a => a.Code, a => a.Description);
        }

        /// <summary>
        /// The description of each stored sub-account of the list, named "account|sub".
        /// </summary>
        public static Dictionary<string, string> GetSubAccountCodesDct(List<string> subAccountCodes)
        {
            return SubAccount.List().GroupBy(s => s.AccountCode + "|" + s.Sub).Where(g => subAccountCodes == null || subAccountCodes.Contains(g.Key)).ToDictionary(g => g.Key, g => g.First().Description);
        }
    }

    public partial class StoreDisplay
    {
        public int StoreNumber { get; set; }
        public string Name { get; set; }
    }

    public static partial class StoreResolver
    {
        public static Dictionary<int, StoreDisplay> GetStoresDct()
        {
            return Store.AllStores.ToDictionary(s => s.StoreNumber, s => new StoreDisplay { StoreNumber = s.StoreNumber, Name = s.Name });
        }
    }
}
