// Stand-in for the RFMS library (Rfms.BusinessLogic.Products): the product rules of the model API: range edits, costs
// in force, deactivations, copying estimation measurements from product codes, and the manufacturer find.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Rfms.Model;
using Rfms.Model.Common;
using Rfms.Model.Composite;
using Rfms.Model.Find.Product;
using Rfms.Model.GridDataSources;
using Rfms.Model.Types;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rfms.BusinessLogic.Products
{
    public partial class ProductSequenceNumber
    {
        public int SeqNum { get; set; }
    }

    /// <summary>
    /// The manufacturers whose names hold Name (none: all).
    /// </summary>
    public partial class ManufacturerFind
    {
        public string Name { get; set; }
    }

    /// <summary>
    /// The same change on a range of products: Values holds the fields to set (name to value).
    /// </summary>
    public partial class RangeEdit
    {
        public List<int> SeqNums { get; set; } = new List<int>();
        public JObject Values { get; set; } = new JObject();

        /// <summary>
        /// Sets the values on each product (not its number) and gives the outcome with the rows of the products changed.
        /// </summary>
        public Tuple<OperationResponseList, List<ProductFindDataRow>> Update()
        {
            OperationResponseList result = new OperationResponseList(ModelOperation.Update, false, "Product");
            JObject values = (JObject)(Values ?? new JObject()).DeepClone();
            values.Properties().Where(p => string.Equals(p.Name, "SeqNum", StringComparison.OrdinalIgnoreCase)).ToList().ForEach(p => p.Remove());
            List<int> changed = new List<int>();
            foreach (int seqNum in SeqNums ?? new List<int>())
            {
                Product product = Product.Get(seqNum);
                if (product == null)
                {
                    result.AddResult("Product", "Product " + seqNum + " was not found");
                }
                else
                {
                    JsonConvert.PopulateObject(values.ToString(), product);
                    result.AddResults(product.Save());
                    changed.Add(seqNum);
                }
            }
            List<ProductFindDataRow> rows = (changed.Count == 0) ? new List<ProductFindDataRow>() : ProductFindDataRow.List(new ProductFind { RefreshList = changed });
            return Tuple.Create(result, rows);
        }
    }

    public static partial class ProductCost
    {
        /// <summary>
        /// Gives every product the cost in force today among its stored costs (ProdCost); a product with none keeps its
        /// cost.
        /// </summary>
        public static Tuple<bool, string> UpdateAllCost()
        {
            int updated = 0;
            foreach (IGrouping<int, ProdCost> costs in ProdCost.List().GroupBy(c => c.ProductSeqNum))
            {
                Product product = Product.Get(costs.Key);
                ProdCost active = GetActiveCost(costs.ToList());
                if (product != null && active != null && product.Cost != active.Cost)
                {
                    product.Cost = active.Cost;
                    product.Save();
                    updated++;
                }
            }
            return Tuple.Create(false, "Updated the cost of " + updated + " product(s)");
        }

        /// <summary>
        /// The cost in force today: the latest to start by today (one with no start date is in force from the first);
        /// null when none is.
        /// </summary>
        public static ProdCost GetActiveCost(List<ProdCost> costs)
        {
            return costs.Where(c => c != null && Date.InRange(Date.Now, c.StartDate, null)).OrderByDescending(c => c.StartDate).FirstOrDefault();
        }
    }

    public static partial class ProductDeactivation
    {
        /// <summary>
        /// Makes inactive the products and colors whose deactivation day has come.
        /// </summary>
        public static void ApplyProductDeactivations()
        {
            foreach (Product product in Product.List().Where(p => !p.Inactive && Due(p.DeactivateDate)))
            {
                product.Inactive = true;
                product.Save();
            }
            foreach (Color color in Color.List().Where(c => !c.Inactive && Due(c.DeactivateDate)))
            {
                color.Inactive = true;
                color.Save();
            }
        }

        private static bool Due(Date date)
        {
            return date != null && !date.IsBlank && date.CompareTo(Date.Now) <= 0;
        }
    }

    public static partial class EstimationMeasurementCopy
    {
        /// <summary>
        /// Copies each product code's estimation measurement to its products: to all of them when copyAll, else to
        /// those that have none.
        /// </summary>
        public static OperationResponseList EstimationMeasurement(bool copyAll)
        {
            Dictionary<string, ProdCode> codes = ProdCode.List().Where(c => !string.IsNullOrEmpty(c.EstimationMeasurement)).ToDictionary(c => c.Code.ToUpperInvariant());
            int copied = 0;
            foreach (Product product in Product.List())
            {
                ProdCode code = null;
                if (codes.TryGetValue((product.ProductCode ?? "").ToUpperInvariant(), out code) && (copyAll || string.IsNullOrEmpty(product.EstimationMeasurement))
                    && product.EstimationMeasurement != code.EstimationMeasurement)
                {
                    product.EstimationMeasurement = code.EstimationMeasurement;
                    product.Save();
                    copied++;
                }
            }
            OperationResponseList result = new OperationResponseList(ModelOperation.Update, false, "Product");
            result.Add(false, "Copied the estimation measurement to " + copied + " product(s)");
            return result;
        }
    }
}
