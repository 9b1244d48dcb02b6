// Stand-in for the RFMS library (Rfms.Model.Common): records that several areas of the model API use: the stores,
// the countries of the UK, the installers (providers).
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace Rfms.Model.Common
{
    public partial class Store : Record<Store>
    {
        [Key]
        public int StoreNumber { get; set; }
        public string Name { get; set; }

        public static List<Store> AllStores
        {
            get
            {
                return List().OrderBy(s => s.StoreNumber).ToList();
            }
        }

        public static List<int> ListStoreCode()
        {
            return AllStores.Select(s => s.StoreNumber).ToList();
        }

        public static Store GetByStoreNumber(int storeNumber)
        {
            return Get(storeNumber);
        }
    }

    public partial class UK_Country : Record<UK_Country>
    {
        [Key]
        public int SeqNum { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// An installer (a provider of installation labor).
    /// </summary>
    public partial class Installer : Record<Installer>
    {
        [Key]
        public int SeqNum { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
    }
}
