// Stand-in for the RFMS library (Rfms.JsonModel.Legacy): an order or quote with its lines, as the legacy API
// takes and gives it. The stand-in database keeps orders and quotes in its Order table.
using Rfms.Model;
using Rfms.Model.Composite;
using Rfms.Model.Flags;
using Rfms.Model.Types;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;

namespace Rfms.JsonModel.Legacy
{
    [Table("Order")]
    public partial class LegacyOrder : Record<LegacyOrder>
    {
        [Key]
        public string OrderNumber { get; set; }
        public OrderTypeFlag OrderType { get; set; }
        public int CustSeqNum { get; set; }
        public string Salesperson { get; set; }
        public string Branch { get; set; }
        public Date OrderDate { get; set; }
        public string Notes { get; set; }
        public List<LegacyOrderLine> Lines { get; set; } = new List<LegacyOrderLine>();

        /// <summary>
        /// Stores the order; a new one is numbered after the last of its type (O000001 for orders, Q000001 for quotes).
        /// </summary>
        public override OperationResponseList Save()
        {
            if (string.IsNullOrWhiteSpace(OrderNumber))
            {
                string prefix = (OrderType == OrderTypeFlag.QUOTE) ? Order.QUOTE_PREFIX : Order.ORDER_PREFIX;
                int last = List().Where(o => o.OrderNumber.StartsWith(prefix)).Select(o => Order.Sequence(o.OrderNumber)).DefaultIfEmpty(0).Max();
                OrderNumber = Order.Format(prefix, last + 1);
            }
            for (int i = 0; i < Lines.Count; i++)
            {
                if (Lines[i].LineNumber == 0)
                {
                    Lines[i].LineNumber = Lines.Max(l => l.LineNumber) + 1;
                }
            }
            return base.Save();
        }
    }

    public partial class LegacyOrderLine
    {
        public int LineNumber { get; set; }
        public int ProductSeqNum { get; set; }
        public int ColorSeqNum { get; set; }
        public string ItemNumber { get; set; }
        public string Description { get; set; }
        public double Quantity { get; set; }
        public double UnitPrice { get; set; }
        public OrderLineStatus Status { get; set; }
    }
}
