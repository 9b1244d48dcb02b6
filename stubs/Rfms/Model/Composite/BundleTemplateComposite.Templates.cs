// Stand-in for the RFMS library (Rfms.Model.Composite): finding, saving and duplicating product templates with their
// lines.
using Rfms.Core.Api.Products;
using Rfms.Model.Common;
using Rfms.Model.Find.Product;
using Rfms.Model.Flags;
using Rfms.Utility;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rfms.Model.Composite
{
    public partial class BundleTemplateComposite
    {
        /// <summary>
        /// The templates of the type whose name holds the query (none: any) and whose product meets the find (none:
        /// any), by number, at most limit of them (0: all); without their lines.
        /// </summary>
        public static List<BundleTemplateComposite> Query(BundleTemplateTypeFlag type, string query, ProductFind productFind, int limit)
        {
            IEnumerable<BundleTemplateComposite> found = ListHeaders()
                .Where(t => t.CompositeType == type && (string.IsNullOrEmpty(query) || (t.Header.Name ?? "").IndexOf(query, StringComparison.OrdinalIgnoreCase) >= 0))
                .Where(t => productFind == null || (Product.Get(t.Header.ProductSeqNum) != null && productFind.Matches(Product.Get(t.Header.ProductSeqNum))))
                .OrderBy(t => t.SeqNum);
            return ((limit > 0) ? found.Take(limit) : found).ToList();
        }

        /// <summary>
        /// The template of that number and type with its lines; null when there is none.
        /// </summary>
        public static BundleTemplateComposite GetSingle(int seqNum, BundleTemplateTypeFlag type)
        {
            return Get(seqNum, type).FirstOrDefault();
        }

        /// <summary>
        /// Stores the header and the lines of its type (a new template is numbered first); stored lines of the
        /// template that are no longer among them are deleted.
        /// </summary>
        public OperationResponseList Save(bool ignoreWarnings)
        {
            OperationResponseList result = new OperationResponseList(ModelOperation.Save, true, this);
            result.AddResults(Header.Save());
            List<ProductBundleDetail> productDetails = (CompositeType == BundleTemplateTypeFlag.Product) ? ProductDetails ?? new List<ProductBundleDetail>() : new List<ProductBundleDetail>();
            List<GenericBundleDetail> genericDetails = (CompositeType == BundleTemplateTypeFlag.Product) ? new List<GenericBundleDetail>() : GenericDetails ?? new List<GenericBundleDetail>();
            ProductBundleDetail.GetWithBundleSeqnum(SeqNum).Where(d => !productDetails.Any(k => k.SeqNum == d.SeqNum)).ToList().ForEach(d => result.AddResults(d.Delete()));
            GenericBundleDetail.GetWithBundleSeqnum(SeqNum).Where(d => !genericDetails.Any(k => k.SeqNum == d.SeqNum)).ToList().ForEach(d => result.AddResults(d.Delete()));
            productDetails.ForEach(d => { d.BundleSeqNum = SeqNum; result.AddResults(d.Save()); });
            genericDetails.ForEach(d => { d.BundleSeqNum = SeqNum; result.AddResults(d.Save()); });
            return result;
        }

        /// <summary>
        /// A new template with a copy of this one's header and lines; null when it could not be saved.
        /// </summary>
        public BundleTemplateComposite CreateDuplicate()
        {
            BundleTemplateComposite duplicate = new BundleTemplateComposite(ModelCopy.Copy<ProductTemplate>(Header), false);
            duplicate.Header.SeqNum = 0;
            duplicate.ProductDetails = (ProductDetails ?? new List<ProductBundleDetail>()).Select(d => ModelCopy.Copy<ProductBundleDetail>(d)).ToList();
            duplicate.GenericDetails = (GenericDetails ?? new List<GenericBundleDetail>()).Select(d => ModelCopy.Copy<GenericBundleDetail>(d)).ToList();
            duplicate.ProductDetails.ForEach(d => d.SeqNum = 0);
            duplicate.GenericDetails.ForEach(d => d.SeqNum = 0);
            return duplicate.Save(false).IsError ? null : GetSingle(duplicate.SeqNum, CompositeType);
        }
    }
}

namespace Rfms.Model.Common
{
    public partial class ProductBundleDetail
    {
        public static List<ProductBundleDetail> GetWithBundleSeqnum(int bundleSeqNum)
        {
            return List().Where(d => d.BundleSeqNum == bundleSeqNum).OrderBy(d => d.SeqNum).ToList();
        }
    }

    public partial class GenericBundleDetail
    {
        public static List<GenericBundleDetail> GetWithBundleSeqnum(int bundleSeqNum)
        {
            return List().Where(d => d.BundleSeqNum == bundleSeqNum).OrderBy(d => d.SeqNum).ToList();
        }
    }
}
