// Stand-in for the RFMS library (Rfms.Core.Api.Products): a color (SKU) of a product, with its barcode. The stand-in
// database keeps them in its Color table.
using Rfms.Model;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Rfms.Core.Api.Products
{
    [Table("Color")]
    public partial class ProductColor : Record<ProductColor>
    {
        [Key]
        public int SeqNum { get; set; }
        public int ProductSeqNum { get; set; }
        public string ColorCode { get; set; }
        public string ColorName { get; set; }
        public string Barcode { get; set; }
    }
}
