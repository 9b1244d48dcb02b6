// Stand-in for the RFMS library (Rfms.BusinessLogic.Pickup): customers picking up their orders' goods at the store.
// An open pickup is an order (not void, not a change order) with lines not yet all picked up; a pickup made is kept in the CustomerPickup
// table (its history) and adds to its lines' picked-up quantities, a line picked up in full being delivered.
using Rfms.JsonModel.Legacy;
using Rfms.Model;
using Rfms.Model.Common;
using Rfms.Model.Composite;
using Rfms.Model.Flags;
using Rfms.Model.Types;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace Rfms.BusinessLogic.Pickup
{
    /// <summary>
    /// An order's goods to pick up (open: SeqNum 0, each line with what is left), or a pickup made (its lines with
    /// what was picked up).
    /// </summary>
    public partial class CustomerPickup : Record<CustomerPickup>
    {
        [Key]
        public int SeqNum { get; set; }
        public string InvoiceNumber { get; set; }
        public int CustSeqNum { get; set; }
        public string CustomerName { get; set; }
        public Date PickupDate { get; set; }
        public string Cashier { get; set; }
        public DateTime? ExportDate { get; set; }
        public List<CustomerPickupLine> Lines { get; set; } = new List<CustomerPickupLine>();

        /// <summary>
        /// The open pickup of the order (a list of one; empty when nothing is left to pick up).
        /// </summary>
        public static List<CustomerPickup> GetOpen(string invoiceNumber)
        {
            LegacyOrder order = LegacyOrder.Get(Order.GetNumber(OrderTypeFlag.ORDER, invoiceNumber));
            return GetOpen(order == null ? new List<LegacyOrder>() : new List<LegacyOrder> { order });
        }

        /// <summary>
        /// The open pickups of all orders, by order number.
        /// </summary>
        public static List<CustomerPickup> GetOpen()
        {
            return GetOpen(LegacyOrder.List().OrderBy(o => o.OrderNumber).ToList());
        }

        /// <summary>
        /// The pickups made of the order, oldest first.
        /// </summary>
        public static List<CustomerPickup> ListHistory(string invoiceNumber)
        {
            string number = Order.GetNumber(OrderTypeFlag.ORDER, invoiceNumber);
            return List().Where(p => p.InvoiceNumber == number).OrderBy(p => p.SeqNum).ToList();
        }

        /// <summary>
        /// Picks up the quantities given (by line number) of this open pickup: each must be no more than is left of an
        /// open line; with any error nothing is picked up.
        /// </summary>
        public CustomerPickupResponse Pickup(Dictionary<int, double> pickupQuantities, string cashier, DateTime? exportDate)
        {
            CustomerPickupResponse response = new CustomerPickupResponse { InvoiceNumber = InvoiceNumber };
            LegacyOrder order = LegacyOrder.Get(InvoiceNumber);
            CustomerPickup made = new CustomerPickup { InvoiceNumber = InvoiceNumber, CustSeqNum = CustSeqNum, CustomerName = CustomerName, PickupDate = Date.Now, Cashier = cashier, ExportDate = exportDate };
            foreach (KeyValuePair<int, double> quantity in pickupQuantities.Where(q => q.Value > 0))
            {
                CustomerPickupLine open = Lines.FirstOrDefault(l => l.LineNumber == quantity.Key);
                if (open == null || quantity.Value > open.Quantity)
                {
                    response.Messages.Add("Line " + quantity.Key + ((open == null) ? " of " + InvoiceNumber + " is not open for pickup" : ": only " + open.Quantity + " is left to pick up"));
                }
                else
                {
                    made.Lines.Add(new CustomerPickupLine { LineNumber = open.LineNumber, ItemNumber = open.ItemNumber, Description = open.Description, Quantity = quantity.Value });
                }
            }
            if (made.Lines.Count == 0 && response.Messages.Count == 0)
            {
                response.Messages.Add("Nothing was picked up of " + InvoiceNumber);
            }
            if (response.Messages.Count == 0)
            {
                foreach (CustomerPickupLine picked in made.Lines)
                {
                    LegacyOrderLine line = order.Lines.First(l => l.LineNumber == picked.LineNumber);
                    line.PickedUpQuantity = Math.Round(line.PickedUpQuantity + picked.Quantity, 4);
                    line.Delivered = line.PickedUpQuantity >= line.Quantity;
                }
                order.Save();
                made.Save();
                response.Pickup = made;
            }
            response.IsError = response.Messages.Count > 0;
            return response;
        }

        private static List<CustomerPickup> GetOpen(List<LegacyOrder> orders)
        {
            HashSet<string> others = new HashSet<string>(Header.List().Where(h => h.Voided || !string.IsNullOrEmpty(h.Inv_Type)).Select(h => h.OrderNumber));
            return orders.Where(o => o.OrderType == OrderTypeFlag.ORDER && !others.Contains(o.OrderNumber))
                .Select(o => new CustomerPickup
                {
                    InvoiceNumber = o.OrderNumber,
                    CustSeqNum = o.CustSeqNum,
                    CustomerName = LegacyOrder.CustomerName(o.CustSeqNum),
                    Lines = o.Lines.Where(l => !l.Delivered && l.Quantity > l.PickedUpQuantity)
                        .Select(l => new CustomerPickupLine { LineNumber = l.LineNumber, ItemNumber = l.ItemNumber, Description = l.Description, Quantity = Math.Round(l.Quantity - l.PickedUpQuantity, 4) }).ToList()
                })
                .Where(p => p.Lines.Count > 0).ToList();
        }
    }

    /// <summary>
    /// A line of a pickup: what is left to pick up (open) or what was picked up.
    /// </summary>
    public partial class CustomerPickupLine
    {
        public int LineNumber { get; set; }
        public string ItemNumber { get; set; }
        public string Description { get; set; }
        public double Quantity { get; set; }
    }

    /// <summary>
    /// The outcome of a pickup: the pickup made, else why not.
    /// </summary>
    public partial class CustomerPickupResponse
    {
        public string InvoiceNumber { get; set; }
        public bool IsError { get; set; }
        public List<string> Messages { get; set; } = new List<string>();
        public CustomerPickup Pickup { get; set; }
    }
}

namespace Rfms.BusinessLogic.Pickup.JsonModel
{
    public partial class CustomerPickupResponseJsonModel : CustomerPickupResponse
    {
        public CustomerPickupResponseJsonModel(CustomerPickupResponse model)
        {
            Rfms.Utility.Utilities.Populate(model, this);
        }
    }
}
