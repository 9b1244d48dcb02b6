// Stand-in for the RFMS library (Rfms.Model.GridDataSources): the rows of the EDI 832 product, inventory, purchase
// order and card receipt queries, computed from the stored records by the find's criteria.
using Rfms.Core.Api;
using Rfms.JsonModel.Legacy;
using Rfms.Locking;
using Rfms.Model.Common;
using Rfms.Model.Composite;
using Rfms.Model.Find;
using Rfms.Model.Inventory;
using Rfms.Model.Types;
using Rfms.Utility;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rfms.Model.GridDataSources
{
    public partial class EC832ProductDataRow
    {
        public int RcdId { get; set; }
        public int SupplierNumber { get; set; }
        public string StyleNumber { get; set; }
        public string StyleName { get; set; }
        public string ProductCode { get; set; }
        public string MaterialClassification { get; set; }
        public int ProductSeqNum { get; set; }
        public int ColorCount { get; set; }

        public static List<EC832ProductDataRow> List(EC832Find find)
        {
            ILookup<int, EC832Color> colors = EC832Color.List().ToLookup(c => c.ProductRcdId);
            return EC832Product.List().Where(p => find.Selects(p)).OrderBy(p => p.RcdId).Select(p =>
            {
                EC832ProductDataRow row = new EC832ProductDataRow();
                Utilities.Populate(p, row);
                row.ColorCount = colors[p.RcdId].Count();
                return row;
            }).ToList();
        }
    }

    /// <summary>
    /// A roll or item in stock; LockedBy: who holds it locked (for costing).
    /// </summary>
    public partial class InventoryDataRow
    {
        public int SeqNum { get; set; }
        public int ProductSeqNum { get; set; }
        public string ItemNumber { get; set; }
        public string ColorCode { get; set; }
        public string RollNumber { get; set; }
        public string DyeLot { get; set; }
        public string Location { get; set; }
        public int Store { get; set; }
        public double Quantity { get; set; }
        public double Reserved { get; set; }
        public double Available { get; set; }
        public double UnitCost { get; set; }
        public bool Costed { get; set; }
        public string PONumber { get; set; }
        public Date ReceivedDate { get; set; }
        public string LockedBy { get; set; }

        public static InventoryDataRow From(InventoryItem item)
        {
            InventoryDataRow row = new InventoryDataRow();
            Utilities.Populate(item, row);
            LockOwner owner = RecordLocking.IsLocked(LockType.None, item);
            row.LockedBy = (owner == null) ? null : owner.Username;
            return row;
        }

        public static List<InventoryDataRow> Query(InventoryFind find)
        {
            Func<string, string, bool> given = (criterion, value) => string.IsNullOrWhiteSpace(criterion) || InventoryItem.Same(criterion, value);
            return InventoryItem.List().Where(i => (given(find.ItemNumber, i.ItemNumber) || given(find.ItemNumber, i.RollNumber)) && given(find.ColorCode, i.ColorCode) && given(find.DyeLot, i.DyeLot)
                && given(find.Location, i.Location) && given(find.PONumber, i.PONumber) && (find.Store == 0 || i.Store == find.Store)
                && (!find.InStockOnly || i.Quantity > 0) && (!find.NotCostedOnly || !i.Costed)).Select(i => From(i)).ToList();
        }

        /// <summary>
        /// The rows as they are stored now; a row whose stock is gone is left out.
        /// </summary>
        public static List<InventoryDataRow> RefreshDataRow(List<InventoryDataRow> rows)
        {
            return rows.Select(r => InventoryItem.Get(r.SeqNum)).Where(i => i != null).Select(i => From(i)).ToList();
        }
    }

    public partial class PurchaseOrderDataRow
    {
        public int SeqNum { get; set; }
        public string PONumber { get; set; }
        public int SupplierNumber { get; set; }
        public string Branch { get; set; }
        public Date OrderDate { get; set; }
        public PurOrderStatus Status { get; set; }
        public double Ordered { get; set; }
        public double Received { get; set; }
        public double Total { get; set; }

        public static List<PurchaseOrderDataRow> Query(PurchaseOrderFind find)
        {
            return PurOrder.List().Where(p => (find.RefreshList == null || find.RefreshList.Count == 0 || find.RefreshList.Contains(p.SeqNum))
                && (find.SupplierNumber == 0 || p.SupplierNumber == find.SupplierNumber) && (find.Status == null || p.Status == find.Status) && Date.InRange(p.OrderDate, find.StartDate, find.EndDate))
                .Select(p => new PurchaseOrderDataRow
                {
                    SeqNum = p.SeqNum,
                    PONumber = p.PONumber,
                    SupplierNumber = p.SupplierNumber,
                    Branch = p.Branch,
                    OrderDate = p.OrderDate,
                    Status = p.Status,
                    Ordered = p.Lines.Sum(l => l.Quantity),
                    Received = p.Lines.Sum(l => l.Received),
                    Total = Math.Round(p.Lines.Sum(l => l.Quantity * l.UnitPrice), 2)
                }).ToList();
        }
    }

    /// <summary>
    /// A card payment (receipt) on an order or quote, that a refund can go back to.
    /// </summary>
    public partial class ReceiptForRefundDataRow
    {
        public int SeqNum { get; set; }
        public string OrderNumber { get; set; }
        public int CustSeqNum { get; set; }
        public string CustomerName { get; set; }
        public string Branch { get; set; }
        public Date Date { get; set; }
        public string Type { get; set; }
        public double Amount { get; set; }
        public string LastFour { get; set; }

        /// <summary>
        /// The card payments of the customer or invoice (number: its customer's number or its order number; empty: any),
        /// on the orders' sale type (an OrderTypeFlag; 0: any), whose order number holds the filter or whose card ends in
        /// it (empty: any), of the store (0: any), of at least the refund amount (0: any).
        /// </summary>
        public static List<ReceiptForRefundDataRow> List(string number, int saleType, string filter, int storeNumber, double refundAmount)
        {
            Dictionary<string, LegacyOrder> orders = LegacyOrder.List().ToDictionary(o => o.OrderNumber, StringComparer.OrdinalIgnoreCase);
            string text = (number ?? "").Trim();
            string part = (filter ?? "").Trim();
            return Payment.List().Where(p => p.Amount > 0 && !string.IsNullOrWhiteSpace(p.LastFour) && p.OrderNumber != null && orders.ContainsKey(p.OrderNumber)).Select(p => new { Payment = p, Order = orders[p.OrderNumber] })
                .Where(r => (text == "" || r.Order.CustSeqNum.ToString() == text || InventoryItem.Same(r.Order.OrderNumber, text)) && (saleType == 0 || (int)r.Order.OrderType == saleType)
                    && (part == "" || r.Order.OrderNumber.IndexOf(part, StringComparison.OrdinalIgnoreCase) >= 0 || r.Payment.LastFour.Trim() == part)
                    && (storeNumber == 0 || Order.Sequence(r.Order.Branch) == storeNumber) && r.Payment.Amount >= refundAmount)
                .OrderBy(r => r.Payment.SeqNum)
                .Select(r => new ReceiptForRefundDataRow { SeqNum = r.Payment.SeqNum, OrderNumber = r.Order.OrderNumber, CustSeqNum = r.Order.CustSeqNum, CustomerName = LegacyOrder.CustomerName(r.Order.CustSeqNum), Branch = r.Order.Branch, Date = r.Payment.Date, Type = r.Payment.Type, Amount = r.Payment.Amount, LastFour = r.Payment.LastFour })
                .ToList();
        }
    }
}
