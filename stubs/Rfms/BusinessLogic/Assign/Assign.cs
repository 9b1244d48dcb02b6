// Stand-in for the RFMS library (Rfms.BusinessLogic.Assign): assigning inventory to order lines (reserve, cut).
// Reserving holds part of a roll's available quantity for a line, cutting takes it off the roll (first from what
// the line holds reserved), undoing gives it back. The roll is saved here, the order by the caller.
using Rfms.JsonModel.Legacy;
using Rfms.Model;
using Rfms.Model.Inventory;
using System;
using System.Linq;

namespace Rfms.BusinessLogic.Assign
{
    public partial class ReserveInventory
    {
        public int LineNumber { get; set; }
        public int InventorySeqNum { get; set; }
        public double Quantity { get; set; }

        public OperationResponseList Reserve(LegacyOrder order)
        {
            return Assignment.Assign(order, LineNumber, InventorySeqNum, Quantity, false);
        }

        public static OperationResponseList UnReserve(LegacyOrderLine line)
        {
            return Assignment.Unassign(line, false);
        }
    }

    public partial class CutInventory
    {
        public int LineNumber { get; set; }
        public int InventorySeqNum { get; set; }
        public double Quantity { get; set; }

        public OperationResponseList Cut(LegacyOrder order)
        {
            return Assignment.Assign(order, LineNumber, InventorySeqNum, Quantity, true);
        }

        public static OperationResponseList UnCut(LegacyOrderLine line)
        {
            return Assignment.Unassign(line, true);
        }
    }

    internal static class Assignment
    {
        /// <summary>
        /// Reserves or cuts the quantity of the roll for the order's line; a line takes from one roll only.
        /// </summary>
        internal static OperationResponseList Assign(LegacyOrder order, int lineNumber, int inventorySeqNum, double quantity, bool cut)
        {
            OperationResponseList result = new OperationResponseList();
            LegacyOrderLine line = order.Lines.FirstOrDefault(l => l.LineNumber == lineNumber);
            InventoryItem item = InventoryItem.Get(inventorySeqNum);
            double fromReserved = (cut && line != null) ? Math.Min(quantity, line.ReservedQuantity) : 0;
            if (line == null || item == null)
            {
                result.Add(true, (line == null) ? "Order line was not found" : "Inventory was not found");
            }
            else if (quantity <= 0)
            {
                result.Add(true, "Quantity must be greater than zero");
            }
            else if (line.InventorySeqNum != 0 && line.InventorySeqNum != item.SeqNum)
            {
                result.Add(true, "The line already has inventory from another roll");
            }
            else if (quantity - fromReserved > item.Available)
            {
                result.Add(true, "Only " + item.Available + " of roll " + item.RollNumber + " is available");
            }
            else if (cut)
            {
                item.Quantity -= quantity;
                item.Reserved -= fromReserved;
                line.ReservedQuantity -= fromReserved;
                line.CutQuantity += quantity;
            }
            else
            {
                item.Reserved += quantity;
                line.ReservedQuantity += quantity;
            }
            if (!result.IsError)
            {
                line.InventorySeqNum = item.SeqNum;
                item.Save();
            }
            return result;
        }

        /// <summary>
        /// Gives the line's reserved or cut quantity back to its roll; a delivered line keeps its cut.
        /// </summary>
        internal static OperationResponseList Unassign(LegacyOrderLine line, bool cut)
        {
            OperationResponseList result = new OperationResponseList();
            InventoryItem item = (line == null) ? null : InventoryItem.Get(line.InventorySeqNum);
            double quantity = (line == null) ? 0 : cut ? line.CutQuantity : line.ReservedQuantity;
            if (line == null)
            {
                result.Add(true, "Order line was not found");
            }
            else if (cut && line.Delivered)
            {
                result.Add(true, "The line was delivered");
            }
            else if (item == null || quantity <= 0)
            {
                result.Add(true, "The line has no inventory " + (cut ? "cut" : "reserved"));
            }
            else
            {
                if (cut)
                {
                    item.Quantity += quantity;
                    line.CutQuantity = 0;
                }
                else
                {
                    item.Reserved -= quantity;
                    line.ReservedQuantity = 0;
                }
                line.InventorySeqNum = (line.CutQuantity + line.ReservedQuantity > 0) ? line.InventorySeqNum : 0;
                item.Save();
            }
            return result;
        }
    }
}
