// Stand-in for the RFMS library (Rfms.Model.Common): the payables' other records: the rows of the Payable table as
// ActsPay (the same records as Payable), recurring payables (RecurAP table), voided payables (VoidedPayable table)
// and the GST codes (the GstCode table of the lookups).
using Rfms.Model.Types;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;

namespace Rfms.Model.Common
{
    [Table("Payable")]
    public partial class ActsPay : Record<ActsPay>
    {
        [Key]
        public int SeqNum { get; set; }

        /// <summary>
        /// The supplier's (number or name) invoice of that number.
        /// </summary>
        public static ActsPay Get(string supplier, string invoiceNumber)
        {
            Payable payable = Payable.List().FirstOrDefault(p => p.IsSupplier(supplier) && string.Equals(p.InvoiceNumber, invoiceNumber, StringComparison.OrdinalIgnoreCase));
            return (payable == null) ? null : Get(payable.SeqNum);
        }
    }

    /// <summary>
    /// A payable that is made again and again (see Payable, whose fields it keeps).
    /// </summary>
    public partial class RecurAP : Record<RecurAP>
    {
        [Key]
        public int SeqNum { get; set; }
        public int SupplierNumber { get; set; }
        public string SupplierName { get; set; }
        public string InvoiceNumber { get; set; }
        public double Amount { get; set; }
        public string MaximumRecurrence { get; set; }
    }

    /// <summary>
    /// A payable taken back before anything was paid on it, under its own number.
    /// </summary>
    public partial class VoidedPayable : Record<VoidedPayable>
    {
        [Key]
        public int SeqNum { get; set; }
        public int SupplierNumber { get; set; }
        public string InvoiceNumber { get; set; }
        public double Amount { get; set; }
        public Date VoidDate { get; set; }
        public string VoidedBy { get; set; }
    }

    [Table("GstCode")]
    public partial class GSTCodes : Record<GSTCodes>
    {
        [Key]
        public string Code { get; set; }
        public string Description { get; set; }

        /// <summary>
        /// Percent.
        /// </summary>
        public double Rate { get; set; }
        public bool Inactive { get; set; }

        /// <summary>
        /// The active codes, by code.
        /// </summary>
        public static List<GSTCodes> ListFiltered()
        {
            return List().Where(c => !c.Inactive).OrderBy(c => c.Code).ToList();
        }
    }
}
