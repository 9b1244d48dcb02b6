// Stand-in for the RFMS library (Rfms.Core.Api.Products): a product template (the lines a product brings onto an
// order) or, when Bundle is set, a product bundle; for one product, and for one of its colors or all (ColorSeqNum 0).
// The stand-in database keeps them in its ProductTemplate table.
using Rfms.Model;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Rfms.Core.Api.Products
{
    [Table("ProductTemplate")]
    public partial class ProductTemplate : Record<ProductTemplate>
    {
        [Key]
        public int SeqNum { get; set; }
        public string Name { get; set; }
        public int ProductSeqNum { get; set; }
        public int ColorSeqNum { get; set; }
        public bool Bundle { get; set; }
    }
}
