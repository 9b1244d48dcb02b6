// Stand-in for the RFMS library (Rfms.Model.Common): records about products: the product log, the costs a product
// takes from a day on, the price tags, and the showroom displays with their slots.
using Rfms.Database;
using Rfms.Model.Composite;
using Rfms.Model.Find;
using Rfms.Model.Find.Product;
using Rfms.Model.Types;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace Rfms.Model.Common
{
    /// <summary>
    /// An entry of the product log: what was done to a product, when and by whom.
    /// </summary>
    public partial class prodlog : Record<prodlog>
    {
        [Key]
        public int SeqNum { get; set; }
        public int ProductSeqNum { get; set; }
        public Date LogDate { get; set; }
        public string Username { get; set; }
        public string Action { get; set; }

        public static void Write(int productSeqNum, string action)
        {
            new prodlog { ProductSeqNum = productSeqNum, LogDate = Date.Now, Username = DbLogon.Username, Action = action }.Save();
        }

        /// <summary>
        /// The entries of the product (0: all) logged within the dates, oldest first.
        /// </summary>
        public static List<prodlog> List(ProdLogFind find)
        {
            return List().Where(l => (find.ProductSeqNum == 0 || l.ProductSeqNum == find.ProductSeqNum) && Date.InRange(l.LogDate, find.StartDate, find.EndDate))
                .OrderBy(l => l.SeqNum).ToList();
        }
    }

    /// <summary>
    /// A cost of a product from StartDate on (ProductCost applies the one in force).
    /// </summary>
    public partial class ProdCost : Record<ProdCost>
    {
        [Key]
        public int SeqNum { get; set; }
        public int ProductSeqNum { get; set; }
        public double Cost { get; set; }
        public Date StartDate { get; set; }
    }

    /// <summary>
    /// Price tags: a product is marked with the kind of tag to print for it.
    /// </summary>
    public partial class PriceTag
    {
        public enum TagType
        {
            undefined,
            Price,
            Sample
        }

        /// <summary>
        /// Marks the products with the tag type (undefined: no tag); a product not found is an error.
        /// </summary>
        public static OperationResponseList TagProduct(List<int> seqNums, TagType tagType)
        {
            OperationResponseList result = new OperationResponseList(ModelOperation.Update, false, "Product");
            foreach (int seqNum in seqNums)
            {
                Product product = Product.Get(seqNum);
                if (product == null)
                {
                    result.AddResult("Product", "Product " + seqNum + " was not found");
                }
                else
                {
                    product.Tag = tagType;
                    product.Save();
                }
            }
            return result;
        }
    }

    /// <summary>
    /// A display (rack) in a store's showroom.
    /// </summary>
    public partial class RXE_Displays : Record<RXE_Displays>
    {
        [Key]
        public int SeqNum { get; set; }
        public string Description { get; set; }
        public int StoreNumber { get; set; }

        /// <summary>
        /// True when the display meets the find: its description holds the text, in the store (0: any), with a slot of
        /// the product (0: any).
        /// </summary>
        public bool Matches(DisplaysFind find)
        {
            return (string.IsNullOrEmpty(find.Description) || (Description ?? "").IndexOf(find.Description, System.StringComparison.OrdinalIgnoreCase) >= 0)
                && (find.StoreNumber == 0 || StoreNumber == find.StoreNumber)
                && (find.ProductSeqNum == 0 || RXE_DisplaySlots.List().Any(s => s.DisplaySeqNum == SeqNum && s.ProductSeqNum == find.ProductSeqNum));
        }
    }

    /// <summary>
    /// A slot of a display and the product (sample) it holds.
    /// </summary>
    public partial class RXE_DisplaySlots : Record<RXE_DisplaySlots>
    {
        [Key]
        public int SeqNum { get; set; }
        public int DisplaySeqNum { get; set; }
        public int SlotNumber { get; set; }
        public int ProductSeqNum { get; set; }
    }
}
