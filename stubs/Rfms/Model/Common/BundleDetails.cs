// Stand-in for the RFMS library (Rfms.Model.Common): the lines of a product template (BundleTemplateComposite): a
// product bundle's lines are products (ProductBundleDetail), a generic template's are generic lines
// (GenericBundleDetail). The fields of a line other than these are kept as the client gives them.
using System.ComponentModel.DataAnnotations;

namespace Rfms.Model.Common
{
    public partial class ProductBundleDetail : Record<ProductBundleDetail>
    {
        [Key]
        public int SeqNum { get; set; }

        /// <summary>
        /// The template (Rfms.Core.Api.Products.ProductTemplate) the line belongs to.
        /// </summary>
        public int BundleSeqNum { get; set; }
    }

    public partial class GenericBundleDetail : Record<GenericBundleDetail>
    {
        [Key]
        public int SeqNum { get; set; }

        /// <summary>
        /// The template (Rfms.Core.Api.Products.ProductTemplate) the line belongs to.
        /// </summary>
        public int BundleSeqNum { get; set; }
    }
}
