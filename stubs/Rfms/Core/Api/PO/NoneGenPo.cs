// Stand-in for the RFMS library (Rfms.Core.Api.PO): switching an order line between generating a purchase order and not.
using Rfms.JsonModel.Legacy;
using Rfms.Model;
using System;
using System.Linq;

namespace Rfms.Core.Api.PO
{
    public partial class NoneGenPo
    {
        public int LineNumber { get; set; }
        public bool NoPurchaseOrder { get; set; }

        /// <summary>
        /// Sets the order line's NoPurchaseOrder; a line that already has a purchase order cannot be set so.
        /// </summary>
        public OperationResponseList Switch(LegacyOrder order)
        {
            OperationResponseList result = new OperationResponseList();
            LegacyOrderLine line = order.Lines.FirstOrDefault(l => l.LineNumber == LineNumber);
            PurchaseOrder purchaseOrder = PurchaseOrder.List().FirstOrDefault(p => p.Lines.Any(l => l.OrderLineNumber == LineNumber && string.Equals(l.OrderNumber, order.OrderNumber, StringComparison.OrdinalIgnoreCase)));
            if (line == null)
            {
                result.Add(true, "Order line was not found");
            }
            else if (NoPurchaseOrder && purchaseOrder != null)
            {
                result.Add(true, "The line already has purchase order " + purchaseOrder.PONumber);
            }
            else
            {
                line.NoPurchaseOrder = NoPurchaseOrder;
            }
            return result;
        }
    }
}
