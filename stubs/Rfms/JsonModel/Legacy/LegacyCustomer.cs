// Stand-in for the RFMS library (Rfms.JsonModel.Legacy): a customer or prospect as the legacy API takes and gives
// it. The stand-in database keeps them in its Customer table.
using Rfms.Model;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Rfms.JsonModel.Legacy
{
    [Table("Customer")]
    public partial class LegacyCustomer : Record<LegacyCustomer>
    {
        [Key]
        public int SeqNum { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string CompanyName { get; set; }
        public string TaxCode { get; set; }
    }
}
