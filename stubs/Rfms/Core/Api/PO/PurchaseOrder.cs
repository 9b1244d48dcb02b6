// Stand-in for the RFMS library (Rfms.Core.Api.PO): a purchase order to a supplier, with its lines (each may be
// for a line of a sales order). The stand-in database keeps them in its PurchaseOrder table.
using Rfms.Model;
using Rfms.Model.Types;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;

namespace Rfms.Core.Api.PO
{
    [Table("PurchaseOrder")]
    public partial class PurchaseOrder : Record<PurchaseOrder>
    {
        [Key]
        public string PONumber { get; set; }
        public int SupplierNumber { get; set; }
        public string Branch { get; set; }
        public Date OrderDate { get; set; }
        public List<PurchaseOrderLine> Lines { get; set; } = new List<PurchaseOrderLine>();

        public bool IsOpen()
        {
            return Lines.Any(l => l.IsOpen());
        }
    }

    public partial class PurchaseOrderLine
    {
        public int LineNumber { get; set; }
        public int ProductSeqNum { get; set; }
        public int ColorSeqNum { get; set; }
        public string ItemNumber { get; set; }
        public string ColorCode { get; set; }
        public string OrderNumber { get; set; }
        public int OrderLineNumber { get; set; }
        public double Quantity { get; set; }
        public double Received { get; set; }
        public double UnitPrice { get; set; }
        public bool Satisfied { get; set; }

        /// <summary>
        /// A line is open until all is received or it is satisfied (closed short).
        /// </summary>
        public bool IsOpen()
        {
            return !Satisfied && Received < Quantity;
        }
    }
}
