// Stand-in for the RFMS library (Rfms.Model.Composite): the money in inventory, from the stored stock
// (Rfms.Model.Inventory.InventoryItem) and the open purchase orders (Rfms.Core.Api.PO.PurchaseOrder).
using Rfms.Core.Api.PO;
using Rfms.Model.Inventory;
using System;
using System.Linq;

namespace Rfms.Model.Composite
{
    public partial class Inventory
    {
        /// <summary>
        /// The cost of the stock on hand (Item1) and of what is still to come on open purchase order lines (Item2).
        /// </summary>
        public static Tuple<double, double> GetInventoryMoneyTotals()
        {
            double value = InventoryItem.List().Sum(i => i.Quantity * i.UnitCost);
            double onOrder = PurchaseOrder.List().SelectMany(p => p.Lines).Where(l => l.IsOpen()).Sum(l => (l.Quantity - l.Received) * l.UnitPrice);
            return new Tuple<double, double>(Math.Round(value, 2), Math.Round(onOrder, 2));
        }
    }
}
