// Stand-in for the RFMS library (Rfms.Payments): the ways an order's balance can be paid.
using Rfms.Core.Api;
using Rfms.Model.Common;
using Rfms.Model.Composite;
using Rfms.Model.Flags;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rfms.Payments
{
    public partial class PaymentOption
    {
        public string Type { get; set; }
        public string Description { get; set; }
        public int TokenSeqNum { get; set; }
        public string OrderNumber { get; set; }
        public double AmountDue { get; set; }

        /// <summary>
        /// Cash, check and each card on file of the customer (else the order's customer), for the order's balance (its
        /// total with tax and change orders, less its payments); none when the order is not stored. The stand-in has one
        /// receivables queue and no partial-payment links, so arQueue, allowCards and linkPartialPayment change nothing.
        /// </summary>
        public static List<PaymentOption> GetPaymentOptions(string orderNumber, int customerSeqNum, bool arQueue, bool allowCards, bool linkPartialPayment)
        {
            List<PaymentOption> options = new List<PaymentOption>();
            Header header = Header.Get(Order.GetNumber(OrderTypeFlag.NONE, orderNumber));
            if (header != null)
            {
                Order order = new Order(header);
                order.TotalOrder();
                double due = Math.Round(order.Total - Payment.List().Where(p => p.OrderNumber == header.OrderNumber).Sum(p => p.Amount), 2);
                options.Add(new PaymentOption { Type = "Cash", Description = "Cash", OrderNumber = header.OrderNumber, AmountDue = due });
                options.Add(new PaymentOption { Type = "Check", Description = "Check", OrderNumber = header.OrderNumber, AmountDue = due });
                int customer = (customerSeqNum != 0) ? customerSeqNum : order.ToLegacyOrder().CustSeqNum;
                foreach (TokenInfo token in (customer == 0) ? new List<TokenInfo>() : TokenInfo.List(customer, false, false))
                {
                    options.Add(new PaymentOption { Type = "Card", Description = (token.CardType + " ending " + token.LastFour).Trim(), TokenSeqNum = token.SeqNum, OrderNumber = header.OrderNumber, AmountDue = due });
                }
            }
            return options;
        }
    }
}
