// Stand-in for the RFMS library (Rfms.Core.Api.Products): a product or service of the price list, as the legacy
// API takes and gives it. The stand-in database keeps them in its Product table.
using Rfms.Model;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Rfms.Core.Api.Products
{
    [Table("Product")]
    public partial class Product : Record<Product>
    {
        [Key]
        public int SeqNum { get; set; }
        public string ProductCode { get; set; }
        public string ItemNumber { get; set; }
        public string Description { get; set; }
        public double UnitPrice { get; set; }
    }
}
