// Stand-in for the RFMS library (Rfms.Model.Common): a supplier's invoice in accounts payable, paid by check or
// online. The stand-in database keeps them in its Payable table.
using Rfms.Model;
using Rfms.Model.Types;
using System.ComponentModel.DataAnnotations;

namespace Rfms.Model.Common
{
    public partial class Payable : Record<Payable>
    {
        [Key]
        public int SeqNum { get; set; }
        public int SupplierNumber { get; set; }
        public string SupplierName { get; set; }
        public string InvoiceNumber { get; set; }
        public Date InvoiceDate { get; set; }
        public Date DueDate { get; set; }
        public double Amount { get; set; }
        public double AmountPaid { get; set; }
        public string AccountCode { get; set; }
        public string CheckNumber { get; set; }
        public Date PaidDate { get; set; }
        public bool PaidOnline { get; set; }
        public bool Flagged { get; set; }
    }
}
