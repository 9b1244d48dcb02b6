// Stand-in for the RFMS library (Rfms.Resolvers): the stores by number, for display.
using Rfms.Model.Common;
using System.Collections.Generic;
using System.Linq;

namespace Rfms.Resolvers
{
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
