// Stand-in for the RFMS library (Rfms.JsonModel.Legacy.Measure): a product with its colors, as Measure Mobile's product cache takes it.
using Newtonsoft.Json.Linq;
using Rfms.Core.Api.Products;
using Rfms.Model.Composite;
using Rfms.Model.Flags;
using System.Collections.Generic;
using System.Linq;

namespace Rfms.JsonModel.Legacy.Measure
{
    public partial class ProductWithColors : Product
    {
        public List<ProductColor> Colors { get; set; } = new List<ProductColor>();

        /// <summary>
        /// The products, each with its stored colors.
        /// </summary>
        public static List<ProductWithColors> With(IEnumerable<Product> products)
        {
            ILookup<int, ProductColor> colors = ProductColor.List().ToLookup(c => c.ProductSeqNum);
            List<ProductWithColors> result = new List<ProductWithColors>();
            foreach (Product product in products)
            {
                ProductWithColors withColors = JObject.FromObject(product).ToObject<ProductWithColors>();
                withColors.Colors = colors[product.SeqNum].ToList();
                result.Add(withColors);
            }
            return result;
        }

        /// <summary>
        /// The products whose measure status asks for this cache action: FullCacheSync gives every measure product
        /// (held, to add or to update), the others the products flagged so.
        /// </summary>
        public static List<ProductWithColors> GetMeasureProducts(MeasureStatusFlag status)
        {
            return With(Product.List().Where(p => (status == MeasureStatusFlag.FullCacheSync)
                ? p.MeasureProduct != MeasureProductFlag.NoAction && p.MeasureProduct != MeasureProductFlag.Delete
                : (byte)p.MeasureProduct == (byte)status));
        }
    }
}
