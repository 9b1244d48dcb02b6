// Stand-in for the RFMS library (Rfms.Model.Composite): a color (SKU) of a product, as the model API keeps it. It is
// the legacy API's color (Rfms.Core.Api.Products.ProductColor): the same Color table and key, so a color saved by
// either API is found by the other.
using Rfms.Model.Inventory;
using Rfms.Model.Types;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;

namespace Rfms.Model.Composite
{
    [Table("Color")]
    public partial class Color : Record<Color>
    {
        [Key]
        public int SeqNum { get; set; }
        public int ProductSeqNum { get; set; }

        /// <summary>
        /// The day the color becomes inactive (ProductDeactivation).
        /// </summary>
        public Date DeactivateDate { get; set; }
        public bool Inactive { get; set; }

        /// <summary>
        /// The colors of the product.
        /// </summary>
        public static List<Color> GetColors(int productSeqNum)
        {
            return List().Where(c => c.ProductSeqNum == productSeqNum).OrderBy(c => c.SeqNum).ToList();
        }

        /// <summary>
        /// Refused while the color has stock on hand, unless ignoreUsage.
        /// </summary>
        public override OperationResponseList Delete(bool ignoreUsage)
        {
            OperationResponseList result = null;
            if (!ignoreUsage && InventoryItem.List().Any(i => i.ColorSeqNum == SeqNum && i.Quantity > 0))
            {
                result = new OperationResponseList(ModelOperation.Delete, false, this);
                result.AddResult("Color", "Color " + SeqNum + " has stock on hand");
            }
            else
            {
                result = Delete();
            }
            return result;
        }
    }
}
