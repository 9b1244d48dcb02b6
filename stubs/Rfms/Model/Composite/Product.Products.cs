// Stand-in for the RFMS library (Rfms.Model.Composite): the model API's side of a product (the legacy API's product,
// the same record): its supplier, manufacturer and setup lists, costs, price tag and deactivation, and the rules of
// saving and deleting it. Every change is written to the product log (prodlog).
using Newtonsoft.Json.Linq;
using Rfms.BusinessLogic.Products;
using Rfms.Core.Api.PO;
using Rfms.Core.Api.Products;
using Rfms.Model.Common;
using Rfms.Model.Flags;
using Rfms.Model.Inventory;
using Rfms.Model.Types;
using System.Collections.Generic;
using System.Linq;

namespace Rfms.Model.Composite
{
    public partial class Product
    {
        public double Cost { get; set; }

        /// <summary>
        /// The cost of a cut, and of a special cut; none (null) for a product not sold by the cut.
        /// </summary>
        public double? CutCost { get; set; }
        public double? SpecialCut { get; set; }
        public int SupplierNumber { get; set; }
        public int ManufacturerSeqNum { get; set; }
        public int QualityID { get; set; }
        public int CountryOfOriginID { get; set; }
        public int SpeciesID { get; set; }
        public int StyleTypeID { get; set; }
        public int UnitOfMeasureSeqNum { get; set; }
        public int UOMThicknessSeqNum { get; set; }

        /// <summary>
        /// How the product is measured for an estimate (its product code's, by EstimationMeasurementCopy).
        /// </summary>
        public string EstimationMeasurement { get; set; }

        /// <summary>
        /// The price tag to print for the product (undefined: none).
        /// </summary>
        public PriceTag.TagType Tag { get; set; }

        /// <summary>
        /// The day the product becomes inactive (ProductDeactivation).
        /// </summary>
        public Date DeactivateDate { get; set; }
        public bool Inactive { get; set; }

        /// <summary>
        /// Stores the product and writes what changed to the product log; a change of a product that Measure Mobile's
        /// cache holds asks the cache to update it.
        /// </summary>
        public override OperationResponseList Save()
        {
            Product before = Get(SeqNum);
            string change = (before == null) ? "Added" : Changes(before);
            if (before != null && change != null && MeasureProduct == MeasureProductFlag.Synced)
            {
                MeasureProduct = MeasureProductFlag.Update;
            }
            OperationResponseList result = base.Save();
            if (change != null)
            {
                prodlog.Write(SeqNum, change);
            }
            return result;
        }

        /// <summary>
        /// Deletes the product with its colors and prices: refused while it has stock on hand or is on an open purchase
        /// order.
        /// </summary>
        public override OperationResponseList Delete()
        {
            OperationResponseList result = new OperationResponseList(ModelOperation.Delete, false, this);
            string refusal = Refusal(SeqNum);
            if (refusal != null)
            {
                result.AddResult("Product", refusal);
            }
            else
            {
                Color.GetColors(SeqNum).ForEach(c => c.Delete());
                ProductPrice.List().Where(p => p.ProductSeqNum == SeqNum).ToList().ForEach(p => p.Delete());
                result.AddResults(base.Delete());
                prodlog.Write(SeqNum, "Deleted");
            }
            return result;
        }

        /// <summary>
        /// Why the product may not be deleted (stock on hand, an open purchase order for it); null when it may.
        /// </summary>
        public static string Refusal(int seqNum)
        {
            string refusal = null;
            if (InventoryItem.List().Any(i => i.ProductSeqNum == seqNum && i.Quantity > 0))
            {
                refusal = "Product " + seqNum + " has stock on hand";
            }
            else if (PurchaseOrder.List().Any(o => o.Lines.Any(l => l.ProductSeqNum == seqNum && l.IsOpen())))
            {
                refusal = "Product " + seqNum + " is on an open purchase order";
            }
            return refusal;
        }

        /// <summary>
        /// The products of the numbers, in their order: null for a number not found.
        /// </summary>
        public static List<Product> Get(List<ProductSequenceNumber> seqNums)
        {
            return seqNums.Select(s => Get(s.SeqNum)).ToList();
        }

        public static List<Product> ValidProducts(List<Product> products)
        {
            return products.Where(p => p != null).ToList();
        }

        /// <summary>
        /// Deletes each product of the list, with a message for each deleted, not found or refused.
        /// </summary>
        public static OperationResponseList Delete(List<int> seqNums)
        {
            OperationResponseList result = new OperationResponseList(ModelOperation.Delete, false, "Product");
            foreach (int seqNum in seqNums)
            {
                Product product = Get(seqNum);
                OperationResponseList deleted = (product == null) ? null : product.Delete();
                if (deleted == null)
                {
                    result.AddResult("Product", "Product " + seqNum + " was not found");
                }
                else
                {
                    result.AddResults(deleted);
                    if (!deleted.IsError)
                    {
                        result.Add(false, "Deleted product " + seqNum);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// "Changed" and the fields whose values differ from the stored product's; null when none does.
        /// </summary>
        private string Changes(Product before)
        {
            JObject old = JObject.FromObject(before);
            List<string> fields = JObject.FromObject(this).Properties().Where(p => !JToken.DeepEquals(p.Value, old[p.Name])).Select(p => p.Name).ToList();
            return (fields.Count == 0) ? null : "Changed " + string.Join(", ", fields);
        }
    }
}
