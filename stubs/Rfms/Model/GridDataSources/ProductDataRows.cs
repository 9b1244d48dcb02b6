// Stand-in for the RFMS library (Rfms.Model.GridDataSources): the rows of the product and supplier queries and a
// product's costs, computed from the stored products, stock, purchase orders and payables.
using Rfms.Core.Api.PO;
using Rfms.Model.Common;
using Rfms.Model.Composite;
using Rfms.Model.Find;
using Rfms.Model.Find.Product;
using Rfms.Model.Inventory;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rfms.Model.GridDataSources
{
    /// <summary>
    /// A product found, with its stock on hand.
    /// </summary>
    public partial class ProductFindDataRow
    {
        public int SeqNum { get; set; }
        public string ProductCode { get; set; }
        public string ItemNumber { get; set; }
        public string Description { get; set; }
        public int SupplierNumber { get; set; }
        public double UnitPrice { get; set; }
        public double Cost { get; set; }
        public bool Inactive { get; set; }
        public double OnHand { get; set; }

        public static List<ProductFindDataRow> List(ProductFind find)
        {
            ILookup<int, InventoryItem> stock = InventoryItem.List().ToLookup(i => i.ProductSeqNum);
            return Product.List().Where(find.Matches).OrderBy(p => p.SeqNum).Select(p => new ProductFindDataRow
            {
                SeqNum = p.SeqNum, ProductCode = p.ProductCode, ItemNumber = p.ItemNumber, Description = p.Description, SupplierNumber = p.SupplierNumber,
                UnitPrice = p.UnitPrice, Cost = p.Cost, Inactive = p.Inactive, OnHand = stock[p.SeqNum].Sum(i => i.Quantity)
            }).ToList();
        }
    }

    /// <summary>
    /// A product's costs: its unit cost, and its cut and special cut costs (-1: it has none).
    /// </summary>
    public partial class ProductGetCostDataRow
    {
        public int ProductSeqNum { get; set; }
        public double UnitCost { get; set; }
        public double CutCost { get; set; }
        public double SpecialCut { get; set; }

        /// <summary>
        /// The costs of the product; null when it is not found.
        /// </summary>
        public static ProductGetCostDataRow GetCost(int productSeqNum)
        {
            Product product = Product.Get(productSeqNum);
            return (product == null) ? null : new ProductGetCostDataRow { ProductSeqNum = product.SeqNum, UnitCost = product.Cost, CutCost = product.CutCost ?? -1d, SpecialCut = product.SpecialCut ?? -1d };
        }
    }

    /// <summary>
    /// The costs of a product not sold by the cut: its unit cost only.
    /// </summary>
    public partial class ProductGetCostDataRowUnitCost
    {
        public ProductGetCostDataRowUnitCost(ProductGetCostDataRow row)
        {
            ProductSeqNum = row.ProductSeqNum;
            UnitCost = row.UnitCost;
        }

        public int ProductSeqNum { get; set; }
        public double UnitCost { get; set; }
    }

    /// <summary>
    /// A supplier with its products, its open purchase orders and the open balance of its payables.
    /// </summary>
    public partial class SupplierDataRow
    {
        public int SeqNum { get; set; }
        public string Name { get; set; }
        public int Products { get; set; }
        public int OpenPurchaseOrders { get; set; }
        public double Balance { get; set; }

        public static List<SupplierDataRow> List(SupplierFind find)
        {
            List<Product> products = Product.List();
            List<PurchaseOrder> orders = PurchaseOrder.List();
            List<Payable> payables = Payable.List();
            return Supplier.List().Where(s => string.IsNullOrEmpty(find.Name) || (s.Name ?? "").IndexOf(find.Name, StringComparison.OrdinalIgnoreCase) >= 0)
                .OrderBy(s => s.Name).Select(s => new SupplierDataRow
                {
                    SeqNum = s.SeqNum, Name = s.Name, Products = products.Count(p => p.SupplierNumber == s.SeqNum),
                    OpenPurchaseOrders = orders.Count(o => o.SupplierNumber == s.SeqNum && o.IsOpen()),
                    Balance = Math.Round(payables.Where(p => p.SupplierNumber == s.SeqNum).Sum(p => p.Amount - p.AmountPaid), 2)
                }).ToList();
        }
    }
}
