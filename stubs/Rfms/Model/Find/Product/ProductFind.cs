// Stand-in for the RFMS library (Rfms.Model.Find.Product): the criteria of a product query.
using System;
using System.Collections.Generic;

namespace Rfms.Model.Find.Product
{
    /// <summary>
    /// The products of RefreshList when it is given (the rows to refresh after a change), else those meeting every
    /// criterion given: product code, supplier, text in the item number or description. OnlyDeletableProducts keeps
    /// only those that may be deleted.
    /// </summary>
    public partial class ProductFind
    {
        public List<int> RefreshList { get; set; }
        public bool OnlyDeletableProducts { get; set; }
        public string ProductCode { get; set; }
        public int SupplierNumber { get; set; }
        public string Text { get; set; }

        public bool Matches(Rfms.Model.Composite.Product product)
        {
            bool found = (RefreshList != null && RefreshList.Count > 0) ? RefreshList.Contains(product.SeqNum)
                : (string.IsNullOrEmpty(ProductCode) || string.Equals(ProductCode, product.ProductCode, StringComparison.OrdinalIgnoreCase))
                    && (SupplierNumber == 0 || SupplierNumber == product.SupplierNumber)
                    && (string.IsNullOrEmpty(Text) || (product.ItemNumber + " " + product.Description).IndexOf(Text, StringComparison.OrdinalIgnoreCase) >= 0);
            return found && (!OnlyDeletableProducts || Rfms.Model.Composite.Product.Refusal(product.SeqNum) == null);
        }
    }
}
