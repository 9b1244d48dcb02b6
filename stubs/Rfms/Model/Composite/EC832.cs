// Stand-in for the RFMS library (Rfms.Model.Composite): E-Commerce (EDI 832 price catalog) products as suppliers
// send them, with their colors and costs. The stand-in database keeps them in the EC832Product, EC832Color and
// EC_832ProdCost tables.
using Rfms.Model;
using Rfms.Model.Types;
using System.ComponentModel.DataAnnotations;

namespace Rfms.Model.Composite
{
    public partial class EC832Product : Record<EC832Product>
    {
        [Key]
        public int RcdId { get; set; }
        public int SupplierNumber { get; set; }
        public string StyleName { get; set; }

        /// <summary>
        /// Adds a cost to the product; an error when the product is not there.
        /// </summary>
        public static OperationResponseList AddProdCostRecord(EC_832ProdCost record, int prodSeqNum)
        {
            OperationResponseList result = new OperationResponseList();
            if (Get(prodSeqNum) == null)
            {
                result.Add(true, "EC832 Product was not found");
            }
            else
            {
                record.ProdSeqNum = prodSeqNum;
                result = record.Save();
            }
            return result;
        }

        /// <summary>
        /// Deletes the product with its colors and costs.
        /// </summary>
        public override OperationResponseList Delete()
        {
            foreach (EC832Color color in EC832Color.List().FindAll(c => c.ProductRcdId == RcdId))
            {
                color.Delete();
            }
            foreach (EC_832ProdCost cost in EC_832ProdCost.List().FindAll(c => c.ProdSeqNum == RcdId))
            {
                cost.Delete();
            }
            return base.Delete();
        }
    }

    public partial class EC832Color : Record<EC832Color>
    {
        [Key]
        public int RcdId { get; set; }
        public int ProductRcdId { get; set; }
        public string ColorName { get; set; }
    }

    public partial class EC_832ProdCost : Record<EC_832ProdCost>
    {
        [Key]
        public int RcdId { get; set; }
        public int ProdSeqNum { get; set; }
        public double Cost { get; set; }
        public Date EffectiveDate { get; set; }
    }
}
