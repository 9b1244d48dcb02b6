// Stand-in for the RFMS library (Rfms.DataDump): the products shown on the web, as the daily product download gives
// them: the stored product (the Product table, all its fields) with its colors (the Color table).
using Rfms.Core.Api.Products;
using Rfms.Model;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;

namespace Rfms.DataDump
{
    [Table("Product")]
    public partial class ProductInfo : Record<ProductInfo>
    {
        [Key]
        public int SeqNum { get; set; }
        public bool ShowOnWeb { get; set; }
        public List<ProductColor> Colors { get; set; }

        public static List<ProductInfo> GetShownOnWeb()
        {
            List<ProductColor> colors = ProductColor.List();
            List<ProductInfo> products = List().Where(p => p.ShowOnWeb).OrderBy(p => p.SeqNum).ToList();
            foreach (ProductInfo product in products)
            {
                product.Colors = colors.Where(c => c.ProductSeqNum == product.SeqNum).ToList();
            }
            return products;
        }
    }
}
