// Stand-in for the RFMS library (Rfms.Model.Find): the criteria of the E-Commerce and inventory queries. A criterion
// left empty (0, blank) does not limit the query; a missing date leaves that end of a range open.
using Rfms.Model.Common;
using Rfms.Model.Composite;
using Rfms.Model.Types;
using System;
using System.Collections.Generic;

namespace Rfms.Model.Find
{
    /// <summary>
    /// EDI 832 products of a supplier, whose style name holds StyleName, of a product code (NoProductCode: without one).
    /// </summary>
    public partial class EC832Find
    {
        public int SupplierNumber { get; set; }
        public string StyleName { get; set; }
        public string ProductCode { get; set; }
        public bool NoProductCode { get; set; }

        public bool Selects(EC832Product product)
        {
            return (SupplierNumber == 0 || product.SupplierNumber == SupplierNumber)
                && (string.IsNullOrWhiteSpace(StyleName) || (product.StyleName ?? "").IndexOf(StyleName.Trim(), StringComparison.OrdinalIgnoreCase) >= 0)
                && (string.IsNullOrWhiteSpace(ProductCode) || string.Equals(product.ProductCode, ProductCode.Trim(), StringComparison.OrdinalIgnoreCase))
                && (!NoProductCode || string.IsNullOrWhiteSpace(product.ProductCode));
        }
    }

    public partial class ECInvoiceFind
    {
        public int SupplierNumber { get; set; }
        public string InvoiceNumber { get; set; }
        public Date StartDate { get; set; }
        public Date EndDate { get; set; }
        public bool IncludeCancelled { get; set; }
    }

    /// <summary>
    /// Stock of an item (its item number or roll number), color and dye lot, at a location and store, received on a
    /// purchase order; only what is in stock, or not yet costed, when asked.
    /// </summary>
    public partial class InventoryFind
    {
        public string ItemNumber { get; set; }
        public string ColorCode { get; set; }
        public string DyeLot { get; set; }
        public string Location { get; set; }
        public int Store { get; set; }
        public string PONumber { get; set; }
        public bool InStockOnly { get; set; }
        public bool NotCostedOnly { get; set; }
    }

    /// <summary>
    /// Purchase orders of a supplier and status, ordered in the range; RefreshList: only those of these SeqNums.
    /// </summary>
    public partial class PurchaseOrderFind
    {
        public List<int> RefreshList { get; set; }
        public int SupplierNumber { get; set; }
        public PurOrderStatus? Status { get; set; }
        public Date StartDate { get; set; }
        public Date EndDate { get; set; }
    }
}
