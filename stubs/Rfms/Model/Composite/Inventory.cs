// Stand-in for the RFMS library (Rfms.Model.Composite): an item's or roll's stock with its reservations, soft
// reserves and locations; an entry of its history; a purchase order with its lines as the model API edits it.
using Rfms.Core.Api.PO;
using Rfms.JsonModel.Legacy;
using Rfms.Locking;
using Rfms.Model.Common;
using Rfms.Model.Inventory;
using Rfms.Model.Lookups;
using Rfms.Model.Types;
using Rfms.Settings;
using Rfms.Utility;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rfms.Model.Composite
{
    public partial class Inventory
    {
        public Inventory(ItemInventory itemInventory, bool getReservations, bool getLocationReservations, bool getLocations)
            : this(itemInventory.ItemCode, null, itemInventory.Items, getReservations, getLocationReservations, getLocations)
        {
        }

        public Inventory(RollInventory rollInventory, bool getReservations, bool getLocationReservations, bool getLocations)
            : this(rollInventory.Roll.ItemNumber, rollInventory.Roll.RollNumber, new List<InventoryItem>() { rollInventory.Roll }, getReservations, getLocationReservations, getLocations)
        {
        }

        /// <summary>
        /// The stock's totals; when asked, the order lines that reserve it, its soft reserves and what is at each location.
        /// </summary>
        private Inventory(string itemNumber, string rollNumber, List<InventoryItem> items, bool getReservations, bool getLocationReservations, bool getLocations)
        {
            HashSet<int> stock = new HashSet<int>(items.Select(i => i.SeqNum));
            ItemNumber = itemNumber;
            RollNumber = rollNumber;
            Items = items;
            Quantity = items.Sum(i => i.Quantity);
            Reserved = items.Sum(i => i.Reserved);
            Available = items.Sum(i => i.Available);
            if (getReservations)
            {
                Reservations = LegacyOrder.List().SelectMany(o => o.Lines.Where(l => stock.Contains(l.InventorySeqNum) && l.ReservedQuantity > 0)
                    .Select(l => new InventoryReservation { OrderNumber = o.OrderNumber, LineNumber = l.LineNumber, InventorySeqNum = l.InventorySeqNum, Quantity = l.ReservedQuantity })).ToList();
            }
            if (getLocationReservations)
            {
                SoftReserves = SoftResv.List().Where(r => stock.Contains(r.InventorySeqNum)).ToList();
            }
            if (getLocations)
            {
                Locations = items.GroupBy(i => i.Location ?? "").Select(g => new InventoryLocation { Location = g.Key, Quantity = g.Sum(i => i.Quantity), Available = g.Sum(i => i.Available) }).OrderBy(l => l.Location).ToList();
            }
        }

        public Inventory()
        {
        }

        public string ItemNumber { get; set; }
        public string RollNumber { get; set; }
        public double Quantity { get; set; }
        public double Reserved { get; set; }
        public double Available { get; set; }
        public List<InventoryItem> Items { get; set; }
        public List<InventoryReservation> Reservations { get; set; }
        public List<SoftResv> SoftReserves { get; set; }
        public List<InventoryLocation> Locations { get; set; }
    }

    public class InventoryReservation
    {
        public string OrderNumber { get; set; }
        public int LineNumber { get; set; }
        public int InventorySeqNum { get; set; }
        public double Quantity { get; set; }
    }

    public class InventoryLocation
    {
        public string Location { get; set; }
        public double Quantity { get; set; }
        public double Available { get; set; }
    }

    public partial class InventoryHistory
    {
        public InventoryHistory()
        {
        }

        public InventoryHistory(ItemHst entry)
        {
            Utilities.Populate(entry, this);
        }

        public InventoryHistory(RollHst entry)
        {
            Utilities.Populate(entry, this);
        }

        public int InventorySeqNum { get; set; }
        public string ItemNumber { get; set; }
        public string RollNumber { get; set; }
        public Date Date { get; set; }
        public string Type { get; set; }
        public double Quantity { get; set; }
        public double UnitCost { get; set; }
        public string Username { get; set; }
    }

    /// <summary>
    /// A purchase order as the model API edits it; its lock is its record's.
    /// </summary>
    public partial class PurchaseOrderComposite : ILockable
    {
        public PurchaseOrderComposite()
        {
        }

        /// <summary>
        /// The stand-in computes the totals always and makes no copies, so calculate and copy change nothing.
        /// </summary>
        public PurchaseOrderComposite(PurOrder purOrder, bool calculate, bool copy)
        {
            PurOrder = purOrder;
        }

        public PurOrder PurOrder { get; set; }

        /// <summary>
        /// True while the order is not stored yet.
        /// </summary>
        public bool IsInsert
        {
            get
            {
                return PurOrder == null || string.IsNullOrWhiteSpace(PurOrder.PONumber) || !PurOrder.ExistsInDatabase;
            }
        }

        public double Total
        {
            get
            {
                return (PurOrder == null) ? 0 : Math.Round(PurOrder.Lines.Sum(l => l.Quantity * l.UnitPrice), 2);
            }
        }

        public LockEntry ToLockEntry()
        {
            return PurOrder.ToLockEntry();
        }

        /// <summary>
        /// Stores the order: it needs its supplier; a new one without a number takes the next stock PO number.
        /// </summary>
        public OperationResponseList Save(bool ignoreWarnings)
        {
            OperationResponseList result = new OperationResponseList(ModelOperation.Save, true, this);
            if (PurOrder == null || PurOrder.SupplierNumber == 0)
            {
                result.Add(true, "A purchase order needs its supplier");
                return result;
            }
            PurOrder.PONumber = string.IsNullOrWhiteSpace(PurOrder.PONumber) ? InventorySettings.GetStockPONumber() : PurOrder.PONumber.Trim();
            PurOrder.OrderDate = PurOrder.OrderDate ?? Date.Now;
            PurOrder.Lines = PurOrder.Lines ?? new List<PurchaseOrderLine>();
            for (int i = 0; i < PurOrder.Lines.Count; i++)
            {
                PurOrder.Lines[i].LineNumber = (PurOrder.Lines[i].LineNumber == 0) ? PurOrder.Lines.Max(l => l.LineNumber) + 1 : PurOrder.Lines[i].LineNumber;
            }
            return PurOrder.Save();
        }

        /// <summary>
        /// A new, unsaved order to the supplier (vendorId) numbered poNumber (0: the next stock PO number); the error
        /// instead when the supplier is not stored or the number is taken.
        /// </summary>
        public static Tuple<PurchaseOrderComposite, string> CreateTemplateForOrder(string vendorId, int poNumber)
        {
            int supplierNumber;
            string number = (poNumber > 0) ? poNumber.ToString() : InventorySettings.GetStockPONumber();
            string error = (!int.TryParse((vendorId ?? "").Trim(), out supplierNumber) || Supplier.Get(supplierNumber) == null) ? "Supplier " + vendorId + " was not found"
                : (PurOrder.Get(number) != null) ? "Purchase order " + number + " already exists" : null;
            PurchaseOrderComposite template = (error != null) ? null : new PurchaseOrderComposite(new PurOrder { PONumber = number, SupplierNumber = supplierNumber, OrderDate = Date.Now }, false, false);
            return new Tuple<PurchaseOrderComposite, string>(template, error);
        }
    }
}
