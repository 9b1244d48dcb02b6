// Stand-in for the RFMS library (Rfms.Model.Common): the model API's view of the stock the legacy API keeps
// (Rfms.Model.Inventory.InventoryItem: an item is stock without a roll number, a roll has one), its history, soft
// reserves, adjustment types, the purchase orders (the legacy PurchaseOrder table) and the notification setups. The
// stand-in database keeps the history in its InventoryHst table, and SoftResv, AdjustmentType and NotificationSetUp.
using Rfms.BusinessLogic.ECommerce;
using Rfms.Core.Api.PO;
using Rfms.Model.Inventory;
using Rfms.Model.Types;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;

namespace Rfms.Model.Common
{
    /// <summary>
    /// The stock of an item (no roll number) in a store (0: every store).
    /// </summary>
    public partial class ItemInventory
    {
        public string ItemCode { get; set; }
        public int Store { get; set; }
        public List<InventoryItem> Items { get; set; }

        /// <summary>
        /// Null when there is no such stock.
        /// </summary>
        public static ItemInventory Get(string itemCode, int branchSeqnum)
        {
            List<InventoryItem> items = InventoryItem.List().Where(i => string.IsNullOrWhiteSpace(i.RollNumber) && InventoryItem.Same(i.ItemNumber, itemCode) && (branchSeqnum == 0 || i.Store == branchSeqnum)).ToList();
            return (items.Count == 0) ? null : new ItemInventory { ItemCode = itemCode, Store = branchSeqnum, Items = items };
        }
    }

    public partial class RollInventory
    {
        public InventoryItem Roll { get; set; }

        /// <summary>
        /// The roll of that roll number; null when there is none.
        /// </summary>
        public static RollInventory Get(string rollId)
        {
            InventoryItem roll = InventoryItem.List().FirstOrDefault(i => !string.IsNullOrWhiteSpace(rollId) && InventoryItem.Same(i.RollNumber, rollId));
            return (roll == null) ? null : new RollInventory { Roll = roll };
        }
    }

    /// <summary>
    /// An entry of the stock's history, written as the stock is saved: a receipt, a change of quantity or cost (Type
    /// names it), or a move (Type "Move", from FromLocation).
    /// </summary>
    public abstract class InventoryHstRecord<T> : Record<T> where T : InventoryHstRecord<T>
    {
        public const string MOVE = "Move";

        [Key]
        public int SeqNum { get; set; }
        public int InventorySeqNum { get; set; }
        public string ItemNumber { get; set; }
        public string RollNumber { get; set; }
        public int Store { get; set; }
        public Date Date { get; set; }
        public string Type { get; set; }
        public double Quantity { get; set; }
        public double UnitCost { get; set; }
        public string Location { get; set; }
        public string FromLocation { get; set; }
        public string Username { get; set; }

        /// <summary>
        /// The entries other than moves, of the fiscal (calendar) year (null: all), in the order they were written.
        /// </summary>
        protected static List<T> Changes(Func<T, bool> which, string fiscalYear)
        {
            return List().Where(h => h.Type != MOVE && which(h) && (string.IsNullOrWhiteSpace(fiscalYear) || (h.Date != null && h.Date.Value.Year.ToString() == fiscalYear.Trim()))).OrderBy(h => h.SeqNum).ToList();
        }
    }

    [Table("InventoryHst")]
    public partial class ItemHst : InventoryHstRecord<ItemHst>
    {
        public static List<ItemHst> Get(string itemCode, int branchSeqnum, string fiscalYear)
        {
            return Changes(h => string.IsNullOrWhiteSpace(h.RollNumber) && InventoryItem.Same(h.ItemNumber, itemCode) && (branchSeqnum == 0 || h.Store == branchSeqnum), fiscalYear);
        }
    }

    [Table("InventoryHst")]
    public partial class RollHst : InventoryHstRecord<RollHst>
    {
        /// <summary>
        /// The stand-in keeps one cost for a roll, so every entry is of any price code.
        /// </summary>
        public static List<RollHst> Get(string rollId, string fiscalYear, int priceCode)
        {
            return Changes(h => !string.IsNullOrWhiteSpace(rollId) && InventoryItem.Same(h.RollNumber, rollId), fiscalYear);
        }
    }

    [Table("InventoryHst")]
    public partial class LocationHistory : InventoryHstRecord<LocationHistory>
    {
        /// <summary>
        /// The moves of the stock of that stock (import) number and SeqNum.
        /// </summary>
        public static List<LocationHistory> List(string importNum, int detnum)
        {
            HashSet<int> stock = new HashSet<int>(InventoryItem.List().Where(i => i.Is(importNum, null, detnum)).Select(i => i.SeqNum));
            return List().Where(h => h.Type == MOVE && stock.Contains(h.InventorySeqNum)).OrderBy(h => h.SeqNum).ToList();
        }
    }

    /// <summary>
    /// A hold on some of a roll or item (InventorySeqNum) without an order line, e.g. for a quote.
    /// </summary>
    public partial class SoftResv : Record<SoftResv>
    {
        [Key]
        public int SeqNum { get; set; }
        public int InventorySeqNum { get; set; }
        public double Quantity { get; set; }
        public string OrderNumber { get; set; }
        public string Notes { get; set; }
        public string Username { get; set; }

        /// <summary>
        /// The soft reserves on the stock of that stock (import) number, roll number and SeqNum (none given: all).
        /// </summary>
        public static List<SoftResv> Get(string importNum, string rollId, int detnum)
        {
            HashSet<int> stock = new HashSet<int>(InventoryItem.List().Where(i => i.Is(importNum, rollId, detnum)).Select(i => i.SeqNum));
            return List().Where(r => stock.Contains(r.InventorySeqNum)).OrderBy(r => r.SeqNum).ToList();
        }

        /// <summary>
        /// Refused when the stock is not there or has not the quantity available beside its other soft reserves.
        /// </summary>
        public override OperationResponseList Save()
        {
            OperationResponseList result = new OperationResponseList(ModelOperation.Save, true, this);
            InventoryItem item = InventoryItem.Get(InventorySeqNum);
            double free = (item == null) ? 0 : item.Available - List().Where(r => r.InventorySeqNum == InventorySeqNum && r.SeqNum != SeqNum).Sum(r => r.Quantity);
            if (item == null || Quantity <= 0 || Quantity > free)
            {
                result.Add(true, (item == null) ? "Inventory " + InventorySeqNum + " was not found" : "Only " + free + " of inventory " + InventorySeqNum + " can be soft reserved");
                return result;
            }
            Username = Username ?? Database.DbLogon.Username;
            return base.Save();
        }
    }

    /// <summary>
    /// A kind of inventory adjustment (damage, count, ...).
    /// </summary>
    public partial class AdjustmentType : Record<AdjustmentType>
    {
        [Key]
        public string Code { get; set; }
        public string Description { get; set; }
        public bool Visible { get; set; } = true;

        public static List<AdjustmentType> List(bool onlyVisible)
        {
            return List().Where(t => t.Visible || !onlyVisible).OrderBy(t => t.Code).ToList();
        }
    }

    /// <summary>
    /// Who is told (Recipients, by Channel: e-mail or SMS) when the event happens.
    /// </summary>
    public partial class NotificationSetUp : Record<NotificationSetUp>
    {
        [Key]
        public int SeqNum { get; set; }
        public string EventName { get; set; }
        public string Channel { get; set; }
        public string Recipients { get; set; }
        public string Message { get; set; }
        public bool Visible { get; set; } = true;

        public static List<NotificationSetUp> List(bool onlyVisible)
        {
            return List().Where(n => n.Visible || !onlyVisible).OrderBy(n => n.SeqNum).ToList();
        }

        public override OperationResponseList Save()
        {
            OperationResponseList result = new OperationResponseList(ModelOperation.Save, true, this);
            if (string.IsNullOrWhiteSpace(EventName) || string.IsNullOrWhiteSpace(Recipients))
            {
                result.Add(true, "A notification setup needs its event and recipients");
                return result;
            }
            return base.Save();
        }
    }

    public enum PurOrderStatus
    {
        Open,
        BackOrder,
        Cancelled
    }

    /// <summary>
    /// A purchase order as the model API keeps it: the legacy API's purchase order (same table and key), with a status
    /// and a SeqNum that its first save here gives it.
    /// </summary>
    [Table("PurchaseOrder")]
    public partial class PurOrder : Record<PurOrder>
    {
        [Key]
        public string PONumber { get; set; }
        public int SeqNum { get; set; }
        public int SupplierNumber { get; set; }
        public string Branch { get; set; }
        public Date OrderDate { get; set; }
        public PurOrderStatus Status { get; set; }
        public List<PurchaseOrderLine> Lines { get; set; } = new List<PurchaseOrderLine>();

        /// <summary>
        /// The supplier's (vendorId's) purchase order of that number.
        /// </summary>
        public static PurOrder Get(string vendorId, int poNumber)
        {
            return List().FirstOrDefault(p => p.SupplierNumber.ToString() == (vendorId ?? "").Trim() && Composite.Order.Sequence(p.PONumber) == poNumber);
        }

        public override OperationResponseList Save()
        {
            if (SeqNum == 0)
            {
                SeqNum = List().Select(p => p.SeqNum).DefaultIfEmpty(0).Max() + 1;
            }
            return base.Save();
        }

        /// <summary>
        /// Open becomes back order and back order open; a cancelled order stays so.
        /// </summary>
        public OperationResponseList ToggleStatusOpenBackOrder()
        {
            OperationResponseList result = new OperationResponseList(ModelOperation.Update, true, this);
            if (Status == PurOrderStatus.Cancelled)
            {
                result.Add(true, "Purchase order " + PONumber + " is cancelled");
                return result;
            }
            Status = (Status == PurOrderStatus.Open) ? PurOrderStatus.BackOrder : PurOrderStatus.Open;
            return Save();
        }

        /// <summary>
        /// Cancels an order of which nothing is received yet: its lines are closed, and the supplier's web service (if
        /// it has one) is sent the cancellation.
        /// </summary>
        public OperationResponseList CancelPO(bool batchJob)
        {
            OperationResponseList result = new OperationResponseList(ModelOperation.Update, true, this);
            if (Status == PurOrderStatus.Cancelled || Lines.Any(l => l.Received > 0))
            {
                result.Add(true, "Purchase order " + PONumber + ((Status == PurOrderStatus.Cancelled) ? " is already cancelled" : " has goods received"));
                return result;
            }
            Status = PurOrderStatus.Cancelled;
            Lines.ForEach(l => l.Satisfied = true);
            result.AddResults(Save());
            bool sent = ECommerceSent.Send(SupplierNumber, "PurchaseOrderCancel", new { PONumber, SupplierNumber, Lines });
            result.Add(false, "Cancelled purchase order " + PONumber + (sent ? "; the supplier was sent the cancellation" : ""));
            return result;
        }
    }

    public partial class Payable
    {
        /// <summary>
        /// The purchase order the supplier's invoice is for.
        /// </summary>
        public string PONumber { get; set; }

        /// <summary>
        /// True once a costing has costed stock with it.
        /// </summary>
        public bool Costed { get; set; }
    }
}
