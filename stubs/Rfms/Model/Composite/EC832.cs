// Stand-in for the RFMS library (Rfms.Model.Composite): E-Commerce (EDI 832 price catalog) products, colors and product costs.
using Rfms.Model;
using System;
using System.ComponentModel.DataAnnotations;

namespace Rfms.Model.Composite
{
    public partial class EC832Product : Record<EC832Product>
    {
        [Key]
        public int RcdId { get; set; }

        public static OperationResponseList AddProdCostRecord(EC_832ProdCost record, int prodSeqNum)
        {
            throw new NotImplementedException();
        }
    }

    public partial class EC832Color : Record<EC832Color>
    {
        [Key]
        public int RcdId { get; set; }
    }

    public partial class EC_832ProdCost : Record<EC_832ProdCost>
    {
        [Key]
        public int RcdId { get; set; }
        public int ProdSeqNum { get; set; }
    }
}
