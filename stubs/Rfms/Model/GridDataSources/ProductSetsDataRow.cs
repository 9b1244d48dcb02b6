// Stand-in for the RFMS library (Rfms.Model.GridDataSources): the rows of the product set query, computed from the
// stored sets and products.
using Rfms.Model.Common;
using Rfms.Model.Composite;
using Rfms.Model.Find;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rfms.Model.GridDataSources
{
    /// <summary>
    /// A set found, with how many products it has and the sum of their unit prices.
    /// </summary>
    public partial class ProductSetsDataRow
    {
        public int SeqNum { get; set; }
        public string DisplayName { get; set; }
        public int ProductCount { get; set; }
        public double Price { get; set; }

        public static List<ProductSetsDataRow> List(ProductSetsFind find)
        {
            return ProductGroupDescriptions.ListSets(find.PriceListSeqnum)
                .Where(s => string.IsNullOrEmpty(find.DisplayName) || (s.DisplayName ?? "").IndexOf(find.DisplayName, StringComparison.OrdinalIgnoreCase) >= 0)
                .Select(s => new ProductSetsComposite { Set = s })
                .Select(c => new ProductSetsDataRow { SeqNum = c.Set.SeqNum, DisplayName = c.Set.DisplayName, ProductCount = c.Products.Count, Price = Math.Round(c.Products.Sum(p => p.UnitPrice), 2) })
                .ToList();
        }
    }
}
