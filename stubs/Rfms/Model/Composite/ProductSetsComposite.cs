// Stand-in for the RFMS library (Rfms.Model.Composite): a product set with its products, and replacing a product in
// many sets at once.
using Rfms.Model.Common;
using System.Collections.Generic;
using System.Linq;

namespace Rfms.Model.Composite
{
    public partial class ProductSetsComposite
    {
        public ProductGroupDescriptions Set { get; set; }

        /// <summary>
        /// The set's stored products (a set is saved with the numbers in Set.Products).
        /// </summary>
        public List<Product> Products
        {
            get
            {
                return (Set == null) ? new List<Product>() : Set.Products.Select(s => Product.Get(s)).Where(p => p != null).ToList();
            }
        }

        /// <summary>
        /// The set of that number; null when there is none.
        /// </summary>
        public static ProductSetsComposite Get(int seqNum)
        {
            ProductGroupDescriptions set = ProductGroupDescriptions.Get(seqNum);
            return (set == null) ? null : new ProductSetsComposite { Set = set };
        }

        /// <summary>
        /// Stores the set (a new one is numbered); refused while it names a product that is not stored.
        /// </summary>
        public OperationResponseList Save(bool ignoreWarnings)
        {
            OperationResponseList result = new OperationResponseList(ModelOperation.Save, true, this);
            Set.Products = Set.Products ?? new List<int>();
            foreach (int missing in Set.Products.Where(s => Product.Get(s) == null))
            {
                result.AddResult("Products", "Product " + missing + " was not found");
            }
            if (!result.IsError)
            {
                result.AddResults(Set.Save());
            }
            return result;
        }

        /// <summary>
        /// Puts the new product in place of the old one in the sets named (none: every set holding the old product);
        /// no new product (0) takes the old one out.
        /// </summary>
        public static OperationResponseList UpdateSets(ProductSetsParameters parameters)
        {
            OperationResponseList result = new OperationResponseList(ModelOperation.Update, true, "ProductSets");
            List<int> seqNums = parameters.SeqNums ?? new List<int>();
            List<ProductGroupDescriptions> sets = ProductGroupDescriptions.ListSets(parameters.OldProductSeqNum).Where(s => seqNums.Count == 0 || seqNums.Contains(s.SeqNum)).ToList();
            if (parameters.NewProductSeqNum != 0 && Product.Get(parameters.NewProductSeqNum) == null)
            {
                result.AddResult("NewProductSeqNum", "Product " + parameters.NewProductSeqNum + " was not found");
            }
            else if (parameters.OldProductSeqNum == 0 || sets.Count == 0)
            {
                result.AddResult("OldProductSeqNum", "No product set holds product " + parameters.OldProductSeqNum);
            }
            foreach (ProductGroupDescriptions set in result.IsError ? new List<ProductGroupDescriptions>() : sets)
            {
                set.Products = set.Products.Select(s => (s == parameters.OldProductSeqNum) ? parameters.NewProductSeqNum : s).Where(s => s != 0).Distinct().ToList();
                result.AddResults(set.Save());
                result.Add(false, "Updated product set " + set.SeqNum);
            }
            return result;
        }
    }

    /// <summary>
    /// What Product.SetsUpdate changes: the old product is replaced by the new one in the sets (SeqNums; none: all).
    /// </summary>
    public partial class ProductSetsParameters
    {
        public List<int> SeqNums { get; set; }
        public int OldProductSeqNum { get; set; }
        public int NewProductSeqNum { get; set; }
    }
}
