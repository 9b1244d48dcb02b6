// Stand-in for the RFMS library (Rfms.Model.Composite): a product or service of the price list, as the legacy
// API takes and gives it. The stand-in database keeps them in its Product table.
using Rfms.Model;
using Rfms.Model.Flags;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Rfms.Model.Composite
{
    [Table("Product")]
    public partial class Product : Record<Product>
    {
        [Key]
        public int SeqNum { get; set; }
        public string ProductCode { get; set; }
        public string ItemNumber { get; set; }
        public string Description { get; set; }
        public double UnitPrice { get; set; }
        public ProductType ProductType { get; set; }
        public MeasureProductFlag MeasureProduct { get; set; }

        /// <summary>
        /// Makes the product a measure product or not: the cache is asked to add, update or delete it as needed.
        /// </summary>
        public OperationResponseList SetMeasureProduct(bool measure)
        {
            if (measure)
            {
                MeasureProduct = (MeasureProduct == MeasureProductFlag.NoAction || MeasureProduct == MeasureProductFlag.Add) ? MeasureProductFlag.Add : MeasureProductFlag.Update;
            }
            else
            {
                MeasureProduct = (MeasureProduct == MeasureProductFlag.NoAction || MeasureProduct == MeasureProductFlag.Add) ? MeasureProductFlag.NoAction : MeasureProductFlag.Delete;
            }
            return Save();
        }
    }
}
