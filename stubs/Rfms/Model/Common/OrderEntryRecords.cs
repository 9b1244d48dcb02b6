// Stand-in for the RFMS library (Rfms.Model.Common): tax codes and the history of quotes exported to orders. The
// stand-in database keeps them in its TaxCode and ExportHistory tables.
using Rfms.Model.Types;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Rfms.Model.Common
{
    [Table("TaxCode")]
    public partial class TaxCode : Record<TaxCode>
    {
        [Key]
        public string Code { get; set; }

        /// <summary>
        /// Percent of a taxable line's amount.
        /// </summary>
        public double Rate { get; set; }
        public string Method { get; set; }
    }

    [Table("ExportHistory")]
    public partial class ExportHistory : Record<ExportHistory>
    {
        [Key]
        public int SeqNum { get; set; }
        public string QuoteNumber { get; set; }
        public string OrderNumber { get; set; }
        public Date ExportDate { get; set; }
        public string Username { get; set; }
    }
}
