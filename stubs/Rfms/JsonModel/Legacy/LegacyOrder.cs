// Stand-in for the RFMS library (Rfms.JsonModel.Legacy): an order or quote with its lines, as the legacy API
// takes and gives it. The stand-in database keeps orders and quotes in its Order table.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Rfms.Model;
using Rfms.Model.Common;
using Rfms.Model.Composite;
using Rfms.Model.Flags;
using Rfms.Model.Types;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;

namespace Rfms.JsonModel.Legacy
{
    [Table("Order")]
    public partial class LegacyOrder : Record<LegacyOrder>
    {
        [Key]
        public string OrderNumber { get; set; }
        public OrderTypeFlag OrderType { get; set; }
        public int CustSeqNum { get; set; }
        public string Salesperson { get; set; }
        public string Branch { get; set; }
        public Date OrderDate { get; set; }
        public string Notes { get; set; }
        public List<LegacyOrderLine> Lines { get; set; } = new List<LegacyOrderLine>();

        /// <summary>
        /// The bid the order or quote belongs to: a new one starts its own; RelateQuotes and ExportQuote join bids.
        /// </summary>
        public int BidNumber { get; set; }
        public bool Billed { get; set; }

        /// <summary>
        /// Stores the order; a new one is numbered after the last of its type (O000001 for orders, Q000001 for quotes).
        /// </summary>
        public override OperationResponseList Save()
        {
            Lines = Lines ?? new List<LegacyOrderLine>();
            if (OrderDate == null || OrderDate.IsBlank)
            {
                OrderDate = Date.Now;
            }
            if (BidNumber == 0)
            {
                BidNumber = List().Select(o => o.BidNumber).DefaultIfEmpty(0).Max() + 1;
            }
            if (string.IsNullOrWhiteSpace(OrderNumber))
            {
                string prefix = (OrderType == OrderTypeFlag.QUOTE) ? Order.QUOTE_PREFIX : Order.ORDER_PREFIX;
                int last = List().Where(o => o.OrderNumber.StartsWith(prefix)).Select(o => Order.Sequence(o.OrderNumber)).DefaultIfEmpty(0).Max();
                OrderNumber = Order.Format(prefix, last + 1);
            }
            for (int i = 0; i < Lines.Count; i++)
            {
                if (Lines[i].LineNumber == 0)
                {
                    Lines[i].LineNumber = Lines.Max(l => l.LineNumber) + 1;
                }
            }
            return base.Save();
        }

        /// <summary>
        /// Sets each line's TaxAmount: a taxable line pays the rate (percent) of its customer's tax code. Gives the
        /// error when the customer or its tax code is not stored, else null.
        /// </summary>
        public string ApplyTaxes()
        {
            LegacyCustomer customer = (CustSeqNum == 0) ? null : LegacyCustomer.Get(CustSeqNum);
            string code = (customer == null || string.IsNullOrWhiteSpace(customer.TaxCode)) ? null : customer.TaxCode.Trim();
            TaxCode taxCode = (code == null) ? null : TaxCode.Get(code);
            string error = (CustSeqNum != 0 && customer == null) ? "Customer was not found" : (code != null && taxCode == null) ? "Tax code " + code + " was not found" : null;
            foreach (LegacyOrderLine line in (error == null && Lines != null) ? Lines : new List<LegacyOrderLine>())
            {
                line.TaxAmount = (line.Taxable && taxCode != null) ? Math.Round(line.Quantity * line.UnitPrice * taxCode.Rate / 100, 2) : 0;
            }
            return error;
        }

        /// <summary>
        /// The customer's company name, else first and last name; "" when there is no such customer.
        /// </summary>
        public static string CustomerName(int custSeqNum)
        {
            LegacyCustomer customer = (custSeqNum == 0) ? null : LegacyCustomer.Get(custSeqNum);
            if (customer == null)
            {
                return "";
            }
            return string.IsNullOrWhiteSpace(customer.CompanyName) ? ((customer.FirstName ?? "") + " " + (customer.LastName ?? "")).Trim() : customer.CompanyName;
        }
    }

    public partial class LegacyOrderLine
    {
        public int LineNumber { get; set; }
        public int ProductSeqNum { get; set; }
        public int ColorSeqNum { get; set; }
        public string ItemNumber { get; set; }
        public string Description { get; set; }
        public double Quantity { get; set; }
        public double UnitPrice { get; set; }
        public OrderLineStatus Status { get; set; }
        public bool Taxable { get; set; } = true;
        public double TaxAmount { get; set; }
        public double UnitCost { get; set; }

        [JsonExtensionData]
        private IDictionary<string, JToken> _orderLineFields = new Dictionary<string, JToken>();
    }

    /// <summary>
    /// An order's totals: its lines' quantity x unit price, plus their tax.
    /// </summary>
    public class LegacyOrderTotal
    {
        public LegacyOrderTotal(LegacyOrder order)
        {
            OrderNumber = order.OrderNumber;
            SubTotal = Math.Round(order.Lines.Sum(l => l.Quantity * l.UnitPrice), 2);
            TaxAmount = Math.Round(order.Lines.Sum(l => l.TaxAmount), 2);
            Total = Math.Round(SubTotal + TaxAmount, 2);
        }

        public string OrderNumber { get; set; }
        public double SubTotal { get; set; }
        public double TaxAmount { get; set; }
        public double Total { get; set; }
    }

    /// <summary>
    /// An order or quote in the lists: its heading and total (with tax, when its tax code is stored).
    /// </summary>
    public class LegacyLightweightOrder
    {
        public LegacyLightweightOrder(LegacyOrder order)
        {
            order.ApplyTaxes();
            OrderNumber = order.OrderNumber;
            OrderType = order.OrderType;
            CustSeqNum = order.CustSeqNum;
            CustomerName = LegacyOrder.CustomerName(order.CustSeqNum);
            Salesperson = order.Salesperson;
            OrderDate = order.OrderDate;
            Total = new LegacyOrderTotal(order).Total;
        }

        public string OrderNumber { get; set; }
        public OrderTypeFlag OrderType { get; set; }
        public int CustSeqNum { get; set; }
        public string CustomerName { get; set; }
        public string Salesperson { get; set; }
        public Date OrderDate { get; set; }
        public double Total { get; set; }
    }
}
