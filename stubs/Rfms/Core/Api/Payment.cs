// Stand-in for the RFMS library (Rfms.Core.Api): a payment (receipt) posted to an order or quote. The stand-in
// database keeps them in its Payment table.
using Rfms.Model;
using Rfms.Model.Types;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Rfms.Core.Api
{
    [Table("Payment")]
    public partial class Payment : Record<Payment>
    {
        [Key]
        public int SeqNum { get; set; }
        public string OrderNumber { get; set; }
        public double Amount { get; set; }
        public Date Date { get; set; }
        public string Type { get; set; }
        public string Username { get; set; }
    }
}
