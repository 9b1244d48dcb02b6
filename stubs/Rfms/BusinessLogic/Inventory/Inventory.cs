// Stand-in for the RFMS library (Rfms.BusinessLogic.Inventory): locking stock for costing, the parameters of a
// costing (a supplier's invoice and the stock it costs), and inventory adjustments.
using Rfms.Locking;
using Rfms.Model;
using Rfms.Model.Common;
using Rfms.Model.GridDataSources;
using Rfms.Model.Inventory;
using Rfms.Model.Types;
using System;
using System.Collections.Generic;

namespace Rfms.BusinessLogic.Inventory
{
    public static class InventoryLocking
    {
        /// <summary>
        /// Locks the row's stock for the caller's costing (its record lock); refused when it is costed already or another
        /// user holds it.
        /// </summary>
        public static Tuple<InventoryDataRow, OperationResponseList> LockInventory(InventoryDataRow row)
        {
            OperationResponseList result = new OperationResponseList(ModelOperation.Edit, true, row);
            InventoryItem item = InventoryItem.Get(row.SeqNum);
            LockResults locked = (item == null || item.Costed) ? null : RecordLocking.Lock(item);
            if (locked == null || locked.IsError)
            {
                result.Add(true, (item == null) ? "Inventory " + row.SeqNum + " was not found" : (locked == null) ? "Inventory " + row.SeqNum + " is costed already" : locked.ErrorMessage);
            }
            else
            {
                row.LockedBy = locked.LockEntry.Username;
            }
            return new Tuple<InventoryDataRow, OperationResponseList>(row, result);
        }
    }

    /// <summary>
    /// A supplier's invoice (for a purchase order) and the stock it costs: each line sets a roll's or item's unit
    /// cost; Quantity is what the invoice bills (0: what is on hand).
    /// </summary>
    public partial class InventoryCostingParameters
    {
        public int SupplierNumber { get; set; }
        public string InvoiceNumber { get; set; }
        public Date InvoiceDate { get; set; }
        public double InvoiceAmount { get; set; }
        public string PONumber { get; set; }
        public List<InventoryCostingLine> Lines { get; set; } = new List<InventoryCostingLine>();
        public Payable Payable { get; set; }
        public bool DirectPost { get; set; }
    }

    public partial class InventoryCostingLine
    {
        public int InventorySeqNum { get; set; }
        public double Quantity { get; set; }
        public double UnitCost { get; set; }
    }
}

namespace Rfms.BusinessLogic.Inventory.Adjustments
{
    /// <summary>
    /// Adjustments of one type on a date: each line changes a roll's or item's quantity by Quantity (+ adds, - takes).
    /// </summary>
    public partial class InventoryAdjustmentParameters
    {
        public Date AdjustmentDate { get; set; }
        public string AdjustmentType { get; set; }
        public string Notes { get; set; }
        public List<InventoryAdjustmentLine> Lines { get; set; } = new List<InventoryAdjustmentLine>();
    }

    public partial class InventoryAdjustmentLine
    {
        public int InventorySeqNum { get; set; }
        public double Quantity { get; set; }
    }

    public partial class InventoryAdjustments
    {
        private readonly InventoryAdjustmentParameters _parameters;

        public InventoryAdjustments(InventoryAdjustmentParameters parameters)
        {
            _parameters = parameters;
        }

        /// <summary>
        /// Makes all the adjustments, or none when one cannot be made (unknown type or stock, no change, less left than
        /// is reserved); each is written to the stock's history as "Adjust TYPE".
        /// </summary>
        public OperationResponseList GenerateAdjustments()
        {
            OperationResponseList result = new OperationResponseList(ModelOperation.Update, true, "InventoryAdjustments");
            List<InventoryItem> items = new List<InventoryItem>();
            if (AdjustmentType.Get(_parameters.AdjustmentType ?? "") == null || _parameters.Lines == null || _parameters.Lines.Count == 0)
            {
                result.Add(true, (AdjustmentType.Get(_parameters.AdjustmentType ?? "") == null) ? "Adjustment type " + _parameters.AdjustmentType + " was not found" : "No adjustments were given");
                return result;
            }
            foreach (InventoryAdjustmentLine line in _parameters.Lines)
            {
                InventoryItem item = InventoryItem.Get(line.InventorySeqNum);
                if (item == null || line.Quantity == 0 || item.Quantity + line.Quantity < item.Reserved)
                {
                    result.Add(true, "Inventory " + line.InventorySeqNum + ((item == null) ? " was not found" : (line.Quantity == 0) ? ": no change was given" : " would be left with " + (item.Quantity + line.Quantity) + ", less than the " + item.Reserved + " reserved"));
                }
                items.Add(item);
            }
            for (int i = 0; i < items.Count && !result.IsError; i++)
            {
                items[i].Quantity += _parameters.Lines[i].Quantity;
                items[i].HistoryType = "Adjust " + _parameters.AdjustmentType;
                items[i].Save();
                result.Add(false, "Adjusted inventory " + items[i].SeqNum + " by " + _parameters.Lines[i].Quantity);
            }
            return result;
        }
    }
}
