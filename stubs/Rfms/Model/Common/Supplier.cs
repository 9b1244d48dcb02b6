// Stand-in for the RFMS library (Rfms.Model.Common): a supplier (vendor) of products. Products, purchase orders and
// payables name it by its number (SupplierNumber); the legacy API lists it. The stand-in database keeps them in its
// Supplier table.
using System.ComponentModel.DataAnnotations;

namespace Rfms.Model.Common
{
    public partial class Supplier : Record<Supplier>, ISecured
    {
        [Key]
        public int SeqNum { get; set; }
        public string Name { get; set; }
        public string Security { get; set; }
    }
}
