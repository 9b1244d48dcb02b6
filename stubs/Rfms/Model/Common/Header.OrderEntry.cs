// Stand-in for the RFMS library (Rfms.Model.Common): what order entry keeps on an order's header (its lines, its
// kind, voiding), the change orders (addons and credit memos) and overages that belong to an order, the quotes'
// headers (Estimate) and the lines of orders (CustLine) and quotes (EstLine). A change order or overage is an order of
// its own in the Order table that names its original order; it belongs to that order's number (Inv_Num) and lock.
using Newtonsoft.Json;
using Rfms.Database;
using Rfms.Model.Composite;
using Rfms.Model.Flags;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Rfms.Model.Common
{
    public partial class Header
    {
        public const string ADDON = "A";
        public const string CREDIT_MEMO = "C";
        public const string OVERAGE = "V";

        public List<OrderLine> Lines { get; set; } = new List<OrderLine>();

        /// <summary>
        /// A change order's kind (ADDON or CREDIT_MEMO) or OVERAGE; blank for an order or quote.
        /// </summary>
        public string Inv_Type { get; set; }

        /// <summary>
        /// The order that a change order or overage belongs to (blank for any other).
        /// </summary>
        public string OriginalOrder { get; set; }
        public bool Voided { get; set; }

        /// <summary>
        /// The order's cut lines are staged in the warehouse before they are delivered.
        /// </summary>
        public bool ERRM { get; set; }

        /// <summary>
        /// The number of the order this header belongs to: its own, or a change order's or overage's original order.
        /// </summary>
        [JsonIgnore]
        public string Inv_Num
        {
            get
            {
                return string.IsNullOrWhiteSpace(OriginalOrder) ? OrderNumber : OriginalOrder;
            }
        }

        /// <summary>
        /// The digits of the header's own number (Header.Get(int) finds it by them).
        /// </summary>
        [JsonIgnore]
        public int Control_Num
        {
            get
            {
                return Order.Sequence(OrderNumber);
            }
        }

        /// <summary>
        /// A header read from the database or a client tells its lines their order's number.
        /// </summary>
        [OnDeserialized]
        internal void OnDeserialized(StreamingContext context)
        {
            foreach (OrderLine line in Lines ?? new List<OrderLine>())
            {
                line.Inv_Num = OrderNumber;
            }
        }

        /// <summary>
        /// The addons and credit memos of the order, by number.
        /// </summary>
        public static List<Header> GetChangeOrders(string orderNumber)
        {
            return Related(orderNumber, ADDON, CREDIT_MEMO);
        }

        /// <summary>
        /// The headers of the kinds given that belong to the order, by number.
        /// </summary>
        public static List<Header> Related(string orderNumber, params string[] kinds)
        {
            string number = Order.GetNumber(OrderTypeFlag.ORDER, orderNumber);
            return List().Where(h => h.OriginalOrder == number && kinds.Contains(h.Inv_Type)).OrderBy(h => h.OrderNumber).ToList();
        }
    }

    /// <summary>
    /// A quote's header.
    /// </summary>
    public partial class Estimate : Header
    {
        /// <summary>
        /// The quote of that number (the letter and zeros may be left off); null when there is none.
        /// </summary>
        public static Estimate Get(string number)
        {
            string full = Order.GetNumber(OrderTypeFlag.QUOTE, number);
            return Order.IsInvoice(full) ? null : DbLogon.Find<Estimate>("Order", "OrderNumber", full);
        }
    }

    /// <summary>
    /// The lines of orders, by their SeqNum (see OrderLine.SeqNum).
    /// </summary>
    public static class CustLine
    {
        public static OrderLine Get(int seqNum)
        {
            return OrderLine.Find(Order.ORDER_PREFIX, seqNum);
        }
    }

    /// <summary>
    /// The lines of quotes, by their SeqNum (see OrderLine.SeqNum).
    /// </summary>
    public static class EstLine
    {
        public static OrderLine Get(int seqNum)
        {
            return OrderLine.Find(Order.QUOTE_PREFIX, seqNum);
        }
    }
}
