// Stand-in for the RFMS library (Rfms.BusinessLogic.Products): price changes of products: new prices calculated by a
// formula and then applied, prices for a time set on a range of products, and a product's price points. The prices
// are the legacy API's: a product's list price (UnitPrice) and the prices for a time in the Price table
// (Rfms.Core.Api.Products.ProductPrice).
using Rfms.Core.Api.Products;
using Rfms.Model;
using Rfms.Model.Composite;
using Rfms.Model.Flags;
using Rfms.Model.Types;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rfms.BusinessLogic.Products
{
    /// <summary>
    /// A price change: for each price type, the formula of its new price, for the products listed.
    /// </summary>
    public partial class PriceCalculationParameters
    {
        public List<int> ProductSeqNums { get; set; } = new List<int>();
        public Dictionary<PriceType, PriceFormula> Prices { get; set; } = new Dictionary<PriceType, PriceFormula>();
    }

    /// <summary>
    /// A new price: the product's Basis price (None: the price being changed) changed by Percent, rounded to cents.
    /// </summary>
    public partial class PriceFormula
    {
        public PriceType Basis { get; set; }
        public double Percent { get; set; }
    }

    /// <summary>
    /// A product's price of one type before and after a change.
    /// </summary>
    public partial class PriceCalculationResult
    {
        public int SeqNum { get; set; }
        public PriceType PriceType { get; set; }
        public double OldPrice { get; set; }
        public double NewPrice { get; set; }
    }

    /// <summary>
    /// The new prices to apply (as CalculateNewPrices gives them).
    /// </summary>
    public partial class PriceUpdateParameters
    {
        public List<PriceCalculationResult> Prices { get; set; } = new List<PriceCalculationResult>();
    }

    public partial class PriceUpdateResult
    {
        public OperationResponseList Response { get; set; }
        public List<int> UpdatedSeqNums { get; set; } = new List<int>();
    }

    /// <summary>
    /// A price for every customer from StartDate to EndDate, for the products listed: UnitPrice, or when Percent is
    /// given the product's list price changed by Percent.
    /// </summary>
    public partial class PriceRangeEditParameters
    {
        public List<int> ProductSeqNums { get; set; } = new List<int>();
        public Date StartDate { get; set; }
        public Date EndDate { get; set; }
        public double UnitPrice { get; set; }
        public double Percent { get; set; }
    }

    public partial class PriceRangeEditResult
    {
        public OperationResponseList Response { get; set; }
        public int Updated { get; set; }
        public string Message { get; set; }
    }

    public static partial class PriceChange
    {
        /// <summary>
        /// The new prices of the products by the formulas; a product not found is an error.
        /// </summary>
        public static (OperationResponseList, List<PriceCalculationResult>) CalculateNewPrices(PriceCalculationParameters parameters)
        {
            OperationResponseList result = new OperationResponseList(ModelOperation.Update, false, "Price");
            List<PriceCalculationResult> prices = new List<PriceCalculationResult>();
            foreach (int seqNum in parameters.ProductSeqNums ?? new List<int>())
            {
                Product product = Product.Get(seqNum);
                if (product == null)
                {
                    result.AddResult("Product", "Product " + seqNum + " was not found");
                }
                foreach (KeyValuePair<PriceType, PriceFormula> formula in (product == null) ? new Dictionary<PriceType, PriceFormula>() : parameters.Prices)
                {
                    double basis = PriceOf(product, (formula.Value.Basis == PriceType.None) ? formula.Key : formula.Value.Basis);
                    prices.Add(new PriceCalculationResult { SeqNum = seqNum, PriceType = formula.Key, OldPrice = PriceOf(product, formula.Key), NewPrice = Math.Round(basis * (1 + formula.Value.Percent / 100), 2) });
                }
            }
            return (result, prices);
        }

        /// <summary>
        /// Sets the new prices on the products; a product not found is an error.
        /// </summary>
        public static PriceUpdateResult UpdatePrices(PriceUpdateParameters parameters)
        {
            PriceUpdateResult update = new PriceUpdateResult { Response = new OperationResponseList(ModelOperation.Update, false, "Price") };
            if (parameters.Prices == null || parameters.Prices.Count == 0)
            {
                update.Response.AddResult("Price", "No prices were given.");
            }
            foreach (IGrouping<int, PriceCalculationResult> prices in (parameters.Prices ?? new List<PriceCalculationResult>()).GroupBy(p => p.SeqNum))
            {
                Product product = Product.Get(prices.Key);
                if (product == null)
                {
                    update.Response.AddResult("Product", "Product " + prices.Key + " was not found.");
                }
                else
                {
                    prices.ToList().ForEach(p => SetPrice(product, p.PriceType, p.NewPrice));
                    update.Response.AddResults(product.Save());
                    update.UpdatedSeqNums.Add(product.SeqNum);
                }
            }
            return update;
        }

        /// <summary>
        /// Stores the price for the time on each product, in place of its price for every customer for the same days.
        /// </summary>
        public static PriceRangeEditResult PriceRangeEdit(PriceRangeEditParameters parameters)
        {
            PriceRangeEditResult edit = new PriceRangeEditResult { Response = new OperationResponseList(ModelOperation.Update, false, "Price") };
            foreach (int seqNum in parameters.ProductSeqNums ?? new List<int>())
            {
                Product product = Product.Get(seqNum);
                if (product == null)
                {
                    edit.Response.AddResult("Product", "Product " + seqNum + " was not found");
                }
                else
                {
                    ProductPrice.List().Where(p => p.ProductSeqNum == seqNum && p.CustSeqNum == 0 && Equals(p.StartDate, parameters.StartDate) && Equals(p.EndDate, parameters.EndDate)).ToList().ForEach(p => p.Delete());
                    double price = (parameters.Percent != 0) ? Math.Round(product.UnitPrice * (1 + parameters.Percent / 100), 2) : parameters.UnitPrice;
                    edit.Response.AddResults(new ProductPrice { ProductSeqNum = seqNum, StartDate = parameters.StartDate, EndDate = parameters.EndDate, UnitPrice = price }.Save());
                    edit.Updated++;
                }
            }
            edit.Message = "Set the price of " + edit.Updated + " product(s) from " + (parameters.StartDate ?? (object)"the first day") + " to " + (parameters.EndDate ?? (object)"the last");
            return edit;
        }

        private static double PriceOf(Product product, PriceType priceType)
        {
            return (priceType == PriceType.Cost) ? product.Cost : product.UnitPrice;
        }

        private static void SetPrice(Product product, PriceType priceType, double price)
        {
            if (priceType == PriceType.Cost)
            {
                product.Cost = price;
            }
            else
            {
                product.UnitPrice = price;
            }
        }
    }

    /// <summary>
    /// A price of a product: its list price (no dates), or a stored price for a time and customer (0: every customer).
    /// Current marks the one in force today for every customer.
    /// </summary>
    public partial class PricePoints
    {
        public int ProductSeqNum { get; set; }
        public int CustSeqNum { get; set; }
        public Date StartDate { get; set; }
        public Date EndDate { get; set; }
        public double UnitPrice { get; set; }
        public bool Current { get; set; }

        /// <summary>
        /// The price points of the product (sku) and, when fabSeqNum is given, of the fabric it is made with; none for
        /// a product not found.
        /// </summary>
        public static List<PricePoints> GetProductPrices(int skuSeqNum, int fabSeqNum)
        {
            List<PricePoints> points = new List<PricePoints>();
            foreach (Product product in new List<int> { skuSeqNum, fabSeqNum }.Where(s => s != 0).Select(s => Product.Get(s)).Where(p => p != null))
            {
                int inForce = ProductPrice.PriceOf(product, 0, Date.Now).SeqNum;
                points.Add(new PricePoints { ProductSeqNum = product.SeqNum, UnitPrice = product.UnitPrice, Current = inForce == 0 });
                points.AddRange(ProductPrice.List().Where(p => p.ProductSeqNum == product.SeqNum).Select(p => new PricePoints
                {
                    ProductSeqNum = p.ProductSeqNum, CustSeqNum = p.CustSeqNum, StartDate = p.StartDate, EndDate = p.EndDate, UnitPrice = p.UnitPrice, Current = p.SeqNum == inForce
                }));
            }
            return points;
        }
    }
}
