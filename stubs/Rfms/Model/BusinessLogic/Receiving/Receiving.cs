// Stand-in for the RFMS library (Rfms.Model.BusinessLogic.Receiving): receiving goods into the warehouse against
// purchase orders and the suppliers' advance ship notices (ASN).
using Rfms.Core.Api.PO;
using Rfms.Model.Inventory;
using Rfms.Model.Types;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;

namespace Rfms.Model.BusinessLogic.Receiving
{
    public static partial class Receiving
    {
        public const string WAREHOUSE_DEFAULT_LOCATION = "WAREHOUSE";

        /// <summary>
        /// Receives goods against a purchase order line (the ASN item's line, else the order's first open line): a new
        /// roll or item goes into inventory and the line's received quantity grows; SatisfyPo closes the line.
        /// </summary>
        public static InventoryItem Receive(WarehouseReceiveParameters parameters, OperationResponseList result)
        {
            InventoryItem item = null;
            AsnItem asn = (parameters.ASNItemSeqNum != 0) ? AsnItem.Get(parameters.ASNItemSeqNum) : null;
            PurchaseOrder purchaseOrder = PurchaseOrder.Get((asn != null) ? asn.PONumber : parameters.PONumber);
            PurchaseOrderLine line = (purchaseOrder == null) ? null : purchaseOrder.Lines.FirstOrDefault(l => (asn != null) ? l.LineNumber == asn.LineNumber : l.IsOpen());
            double quantity = (parameters.Quantity == 0 && asn != null) ? asn.Quantity : parameters.Quantity;
            if (parameters.ASNItemSeqNum != 0 && (asn == null || asn.Received))
            {
                result.Add(true, "ASN item " + parameters.ASNItemSeqNum + " was not found");
            }
            else if (purchaseOrder == null)
            {
                result.Add(true, "Purchase order was not found");
            }
            else if (line == null)
            {
                result.Add(true, "Purchase order " + purchaseOrder.PONumber + " has no open line");
            }
            else if (quantity <= 0)
            {
                result.Add(true, "Quantity must be greater than zero");
            }
            else
            {
                item = new InventoryItem();
                item.ProductSeqNum = line.ProductSeqNum;
                item.ColorSeqNum = line.ColorSeqNum;
                item.ItemNumber = line.ItemNumber;
                item.ColorCode = line.ColorCode;
                item.RollNumber = (string.IsNullOrWhiteSpace(parameters.RollItemNumber) && asn != null) ? asn.RollNumber : parameters.RollItemNumber;
                item.Location = string.IsNullOrWhiteSpace(parameters.Location) ? WAREHOUSE_DEFAULT_LOCATION : parameters.Location;
                item.Store = parameters.Store;
                item.Quantity = quantity;
                item.ReceivedDate = parameters.DateReceived ?? Date.Now;
                item.PONumber = purchaseOrder.PONumber;
                item.BillOfLading = parameters.BillOfLading;
                item.DyeLot = parameters.DyeLot;
                item.RunLot = parameters.RunLot;
                item.UnitCost = (parameters.UnitPrice > 0) ? parameters.UnitPrice : line.UnitPrice;
                item.Save();
                line.Received += quantity;
                line.Satisfied = line.Satisfied || parameters.SatisfyPo;
                purchaseOrder.Save();
                if (asn != null)
                {
                    asn.Received = true;
                    asn.Save();
                }
            }
            return item;
        }
    }

    public partial class WarehouseReceiveParameters
    {
        public WarehouseReceiveParameters()
        {
        }

        public WarehouseReceiveParameters(string mode)
        {
            Mode = mode;
        }

        public string Mode { get; set; }
        public string PONumber { get; set; }
        public string BillOfLading { get; set; }
        public Date DateReceived { get; set; }
        public string RollItemNumber { get; set; }
        public double Quantity { get; set; }
        public string Location { get; set; }
        public string RunLot { get; set; }
        public string DyeLot { get; set; }
        public bool PrintTags { get; set; }
        public int ASNItemSeqNum { get; set; }
        public bool SatisfyPo { get; set; }
        public int Store { get; set; }
        public double UnitPrice { get; set; }
    }

    /// <summary>
    /// An item of a supplier's advance ship notice: goods on their way for a purchase order line, until received.
    /// The stand-in database keeps them in its Asn table.
    /// </summary>
    [Table("Asn")]
    public partial class AsnItem : Record<AsnItem>
    {
        [Key]
        public int SeqNum { get; set; }
        public string PONumber { get; set; }
        public int LineNumber { get; set; }
        public string ItemNumber { get; set; }
        public string RollNumber { get; set; }
        public string BillOfLading { get; set; }
        public string Warehouse { get; set; }
        public double Quantity { get; set; }
        public bool Received { get; set; }
    }
}
