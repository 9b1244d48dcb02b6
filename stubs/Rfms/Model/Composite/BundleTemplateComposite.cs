// Stand-in for the RFMS library (Rfms.Model.Composite): a product template with its lines: a product bundle, whose
// lines are products (ProductBundleDetail), or a generic template (GenericBundleDetail). Its header is the legacy
// API's template (Rfms.Core.Api.Products.ProductTemplate, Bundle set for a bundle), so both APIs see the same ones.
using Rfms.Core.Api.Products;
using Rfms.Model.Common;
using Rfms.Model.Flags;
using System.Collections.Generic;
using System.Linq;

namespace Rfms.Model.Composite
{
    public partial class BundleTemplateComposite
    {
        public BundleTemplateComposite()
        {
        }

        /// <summary>
        /// The template of the header, with its lines when withDetails.
        /// </summary>
        public BundleTemplateComposite(ProductTemplate header, bool withDetails)
        {
            Header = header;
            if (withDetails && header.Bundle)
            {
                ProductDetails = ProductBundleDetail.List().Where(d => d.BundleSeqNum == header.SeqNum).ToList();
            }
            else if (withDetails)
            {
                GenericDetails = GenericBundleDetail.List().Where(d => d.BundleSeqNum == header.SeqNum).ToList();
            }
        }

        public ProductTemplate Header { get; set; }
        public List<ProductBundleDetail> ProductDetails { get; set; }
        public List<GenericBundleDetail> GenericDetails { get; set; }

        public int SeqNum
        {
            get
            {
                return (Header == null) ? 0 : Header.SeqNum;
            }
        }

        public BundleTemplateTypeFlag CompositeType
        {
            get
            {
                return (Header != null && Header.Bundle) ? BundleTemplateTypeFlag.Product : BundleTemplateTypeFlag.GenericTemplate;
            }
        }

        /// <summary>
        /// The template of that number and type, with its lines (a list of one; empty when there is none).
        /// </summary>
        public static List<BundleTemplateComposite> Get(int seqNum, BundleTemplateTypeFlag type)
        {
            ProductTemplate header = ProductTemplate.Get(seqNum);
            List<BundleTemplateComposite> composites = new List<BundleTemplateComposite>();
            if (header != null && header.Bundle == (type == BundleTemplateTypeFlag.Product))
            {
                composites.Add(new BundleTemplateComposite(header, true));
            }
            return composites;
        }

        /// <summary>
        /// Every template, without its lines.
        /// </summary>
        public static List<BundleTemplateComposite> ListHeaders()
        {
            return ProductTemplate.List().Select(h => new BundleTemplateComposite(h, false)).ToList();
        }

        /// <summary>
        /// Deletes the template with its lines.
        /// </summary>
        public OperationResponseList Delete(bool ignoreUsage)
        {
            OperationResponseList result = new OperationResponseList(ModelOperation.Delete, false, this);
            ProductBundleDetail.List().Where(d => d.BundleSeqNum == SeqNum).ToList().ForEach(d => result.AddResults(d.Delete()));
            GenericBundleDetail.List().Where(d => d.BundleSeqNum == SeqNum).ToList().ForEach(d => result.AddResults(d.Delete()));
            result.AddResults(Header.Delete());
            return result;
        }
    }
}
