// Stand-in for the RFMS library (Rfms.JsonModel.Find): the criteria of the E-Commerce, inventory and receipt queries
// as the client sends them.
using Rfms.Model.Find;
using Rfms.Utility;

namespace Rfms.JsonModel.Find
{
    public partial class EC832FindJsonModel : EC832Find
    {
        public EC832Find GetModel()
        {
            return Utilities.ConvertType<EC832Find>(this, null);
        }
    }

    public partial class ECInvoiceFindJsonModel : ECInvoiceFind
    {
        public ECInvoiceFind GenerateModel()
        {
            return Utilities.ConvertType<ECInvoiceFind>(this, null);
        }
    }

    public partial class InventoryFindJsonModel : InventoryFind
    {
        public InventoryFind GetModel()
        {
            return Utilities.ConvertType<InventoryFind>(this, null);
        }
    }

    public partial class PurchaseOrderFindJsonModel : PurchaseOrderFind
    {
        public PurchaseOrderFind GetModel()
        {
            return Utilities.ConvertType<PurchaseOrderFind>(this, null);
        }
    }

    /// <summary>
    /// Card receipts of an invoice (order number), of a card's last four digits, a store, that can refund the amount.
    /// </summary>
    public partial class ReceiptsForCreditCardRefundFindJsonModel
    {
        public string InvoiceNumber { get; set; }
        public string LastFour { get; set; }
        public int Store { get; set; }
        public double Amount { get; set; }
    }
}
