// Stand-in for the RFMS library (Rfms.Model.Common): product sets (products sold together under one display name;
// the stand-in database keeps them in its ProductGroupDescriptions table, each with its products' numbers) and the
// names of the price levels (PriceLabels).
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace Rfms.Model.Common
{
    public partial class ProductGroupDescriptions : Record<ProductGroupDescriptions>
    {
        [Key]
        public int SeqNum { get; set; }
        public string DisplayName { get; set; }

        /// <summary>
        /// The numbers of the set's products (their price list numbers).
        /// </summary>
        public List<int> Products { get; set; } = new List<int>();

        /// <summary>
        /// The sets that hold the product (all sets for 0), by number.
        /// </summary>
        public static List<ProductGroupDescriptions> ListSets(int priceListSeqnum)
        {
            return List().Where(s => priceListSeqnum == 0 || s.Products.Contains(priceListSeqnum)).OrderBy(s => s.SeqNum).ToList();
        }
    }

    public partial class PriceLabels : Record<PriceLabels>
    {
        [Key]
        public int Level { get; set; }
        public string Label { get; set; }
    }
}
