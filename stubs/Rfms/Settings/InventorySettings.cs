// Stand-in for the RFMS library (Rfms.Settings): the inventory settings: the numbering of stock purchase orders.
using Rfms.Core.Api.PO;
using Rfms.Model.Composite;
using System.Linq;

namespace Rfms.Settings
{
    public static class InventorySettings
    {
        /// <summary>
        /// The next stock purchase order number: one past the highest number of the stored purchase orders.
        /// </summary>
        public static string GetStockPONumber()
        {
            return (PurchaseOrder.List().Select(p => Order.Sequence(p.PONumber)).DefaultIfEmpty(0).Max() + 1).ToString();
        }
    }
}
