// Stand-in for the RFMS library (Rfms.JsonModel.Legacy): a customer or prospect as the legacy API takes and gives
// it. The stand-in database keeps them in its Customer table.
using Rfms.Model;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Rfms.JsonModel.Legacy
{
    /// <summary>
    /// A branch account names its main account in MainCustSeqNum.
    /// </summary>
    [Table("Customer")]
    public partial class LegacyCustomer : Record<LegacyCustomer>
    {
        [Key]
        public int SeqNum { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string CompanyName { get; set; }
        public string TaxCode { get; set; }
        public string Phone { get; set; }
        public string Address { get; set; }
        public bool Prospect { get; set; }
        public bool OnHold { get; set; }
        public int MainCustSeqNum { get; set; }
        public string CustomerType { get; set; }
    }
}
