// Stand-in for the RFMS library (Rfms.JsonModel.Legacy): inventory as the legacy API takes and gives it, and what
// inventory adds to an order line.
using Rfms.Core.Api.Products;
using Rfms.Model;
using Rfms.Model.Composite;
using Rfms.Model.Inventory;
using Rfms.Model.Types;
using System.Collections.Generic;
using System.Linq;

namespace Rfms.JsonModel.Legacy
{
    public enum LegacyASNSearchType
    {
        BYITEMNUMBER,
        BYPONUMBER,
        BYBILLOFLADING
    }

    /// <summary>
    /// Inventory a client found and wants sold: Quantity of the roll InventorySeqNum.
    /// </summary>
    public partial class LegacyFoundInventory
    {
        public int InventorySeqNum { get; set; }
        public double Quantity { get; set; }

        /// <summary>
        /// Adds a line to the order for each, at the customer's price, with its quantity reserved on the roll; nothing
        /// changes when one of them cannot be had.
        /// </summary>
        public static OperationResponseList AddLines(LegacyOrder order, List<LegacyFoundInventory> found)
        {
            OperationResponseList result = new OperationResponseList();
            Dictionary<int, InventoryItem> items = InventoryItem.List().ToDictionary(i => i.SeqNum);
            List<LegacyOrderLine> lines = new List<LegacyOrderLine>();
            foreach (LegacyFoundInventory inventory in found ?? new List<LegacyFoundInventory>())
            {
                InventoryItem item = items.ContainsKey(inventory.InventorySeqNum) ? items[inventory.InventorySeqNum] : null;
                Product product = (item == null) ? null : Product.Get(item.ProductSeqNum);
                if (item == null || product == null)
                {
                    result.Add(true, "Inventory " + inventory.InventorySeqNum + " was not found");
                }
                else if (inventory.Quantity <= 0 || inventory.Quantity > item.Available)
                {
                    result.Add(true, "Only " + item.Available + " of roll " + item.RollNumber + " is available");
                }
                else
                {
                    item.Reserved += inventory.Quantity;
                    LegacyOrderLine line = new LegacyOrderLine();
                    line.ProductSeqNum = item.ProductSeqNum;
                    line.ColorSeqNum = item.ColorSeqNum;
                    line.ItemNumber = item.ItemNumber;
                    line.Description = product.Description;
                    line.Quantity = inventory.Quantity;
                    line.UnitPrice = ProductPrice.PriceOf(product, order.CustSeqNum, Date.Now).UnitPrice;
                    line.InventorySeqNum = item.SeqNum;
                    line.ReservedQuantity = inventory.Quantity;
                    lines.Add(line);
                }
            }
            if (lines.Count == 0 && !result.IsError)
            {
                result.Add(true, "No inventory was given");
            }
            if (!result.IsError)
            {
                order.Lines.AddRange(lines);
                foreach (int seqNum in lines.Select(l => l.InventorySeqNum).Distinct())
                {
                    items[seqNum].Save();
                }
            }
            return result;
        }
    }

    public partial class LegacyOrderLine
    {
        public int InventorySeqNum { get; set; }
        public double ReservedQuantity { get; set; }
        public double CutQuantity { get; set; }
        public bool Delivered { get; set; }
        public bool NoPurchaseOrder { get; set; }
    }
}
