// Stand-in for the RFMS library (Rfms.Core.Api.Products): a product's price for a time, for every customer or for
// one. The stand-in database keeps them in its Price table.
using Rfms.Model;
using Rfms.Model.Composite;
using Rfms.Model.Types;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;

namespace Rfms.Core.Api.Products
{
    [Table("Price")]
    public partial class ProductPrice : Record<ProductPrice>
    {
        [Key]
        public int SeqNum { get; set; }
        public int ProductSeqNum { get; set; }
        public int CustSeqNum { get; set; }
        public Date StartDate { get; set; }
        public Date EndDate { get; set; }
        public double UnitPrice { get; set; }

        /// <summary>
        /// The price in force on the date: the customer's own price before the price for every customer (CustSeqNum 0);
        /// with neither, the product's list price. A blank start or end date leaves that end open.
        /// </summary>
        public static ProductPrice PriceOf(Product product, int custSeqNum, Date date)
        {
            ProductPrice price = List()
                .Where(p => p.ProductSeqNum == product.SeqNum && (p.CustSeqNum == 0 || p.CustSeqNum == custSeqNum))
                .Where(p => Date.InRange(date, p.StartDate, p.EndDate))
                .OrderByDescending(p => p.CustSeqNum)
                .FirstOrDefault();
            return price ?? new ProductPrice { ProductSeqNum = product.SeqNum, CustSeqNum = custSeqNum, UnitPrice = product.UnitPrice };
        }
    }
}
