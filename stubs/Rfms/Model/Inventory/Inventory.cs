// Stand-in for the RFMS library (Rfms.Model.Inventory): stock on hand (rolls and items), the notes on stock and
// products, and samples out on sample orders. The stand-in database keeps them in its Inventory, InventoryNote and
// Sample tables.
using Rfms.Model.Types;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Rfms.Model.Inventory
{
    /// <summary>
    /// A roll or item in stock: Quantity is on hand, Reserved is held for order lines, the rest is available.
    /// </summary>
    [Table("Inventory")]
    public partial class InventoryItem : Record<InventoryItem>
    {
        [Key]
        public int SeqNum { get; set; }
        public int ProductSeqNum { get; set; }
        public int ColorSeqNum { get; set; }
        public string ItemNumber { get; set; }
        public string ColorCode { get; set; }
        public string RollNumber { get; set; }
        public string SerialNumber { get; set; }
        public string Location { get; set; }
        public int Store { get; set; }
        public double Quantity { get; set; }
        public double Reserved { get; set; }
        public Date ReceivedDate { get; set; }
        public string PONumber { get; set; }
        public string BillOfLading { get; set; }
        public string DyeLot { get; set; }
        public string RunLot { get; set; }
        public double UnitCost { get; set; }

        /// <summary>
        /// Quantity less Reserved; what a client sends for it is ignored.
        /// </summary>
        public double Available
        {
            get
            {
                return Quantity - Reserved;
            }
            set
            {
            }
        }
    }

    public enum InventoryNoteType
    {
        Product,
        Roll,
        Item
    }

    /// <summary>
    /// A note on a product (Product), an inventory roll (Roll) or a color of a product (Item), named by ObjectSeqNum.
    /// </summary>
    [Table("InventoryNote")]
    public partial class InventoryNote : Record<InventoryNote>
    {
        [Key]
        public int SeqNum { get; set; }
        public InventoryNoteType NoteType { get; set; }
        public int ObjectSeqNum { get; set; }
        public string Text { get; set; }
        public bool Inactive { get; set; }
    }

    /// <summary>
    /// A sample out on a sample order until its ReturnDate is set.
    /// </summary>
    [Table("Sample")]
    public partial class Sample : Record<Sample>
    {
        [Key]
        public int SeqNum { get; set; }
        public string OrderNumber { get; set; }
        public string ItemNumber { get; set; }
        public string ColorCode { get; set; }
        public string Description { get; set; }
        public Date ReturnDate { get; set; }
    }
}
