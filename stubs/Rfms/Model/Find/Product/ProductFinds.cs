// Stand-in for the RFMS library (Rfms.Model.Find.Product): a product query's counts so far, and the criteria of the
// product log.
using Rfms.Model.Types;
using System.Collections.Generic;
using System.Linq;

namespace Rfms.Model.Find.Product
{
    /// <summary>
    /// What a find finds so far: how many products, and how many of them in each product code and of each supplier, so
    /// the next criterion can be chosen.
    /// </summary>
    public partial class ProductProgressiveFind
    {
        public ProductProgressiveFind()
        {
        }

        public ProductProgressiveFind(ProductFind find)
        {
            List<Rfms.Model.Composite.Product> products = Rfms.Model.Composite.Product.List().Where(find.Matches).ToList();
            Find = find;
            Count = products.Count;
            ProductCodes = products.GroupBy(p => p.ProductCode ?? "").OrderBy(g => g.Key).ToDictionary(g => g.Key, g => g.Count());
            Suppliers = products.GroupBy(p => p.SupplierNumber).OrderBy(g => g.Key).ToDictionary(g => g.Key, g => g.Count());
        }

        public ProductFind Find { get; set; }
        public int Count { get; set; }
        public Dictionary<string, int> ProductCodes { get; set; }
        public Dictionary<int, int> Suppliers { get; set; }
    }

    /// <summary>
    /// The log entries of one product (0: all) from StartDate to EndDate (a date not given leaves that end open).
    /// </summary>
    public partial class ProdLogFind
    {
        public int ProductSeqNum { get; set; }
        public Date StartDate { get; set; }
        public Date EndDate { get; set; }
    }
}
