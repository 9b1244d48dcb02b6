// Stand-in for the RFMS library (Rfms.Model.Composite): an order or quote as order entry works on it: its header with
// its lines (kept in the Order table, as the legacy API keeps them), its totals, and exporting a quote to an order.
using Newtonsoft.Json;
using Rfms.Database;
using Rfms.JsonModel.Legacy;
using Rfms.Locking;
using Rfms.Model.Common;
using Rfms.Model.Flags;
using Rfms.Model.Types;
using Rfms.Utility;
using Rfms.BusinessLogic.OrderEntry;
using System.Collections.Generic;
using System.Linq;

namespace Rfms.Model.Composite
{
    public partial class Order
    {
        public Order(Header header)
            : this(header, false, false)
        {
        }

        /// <summary>
        /// The order's lines, each knowing its order.
        /// </summary>
        [JsonIgnore]
        public List<OrderLine> Lines
        {
            get
            {
                Header.Lines = Header.Lines ?? new List<OrderLine>();
                foreach (OrderLine line in Header.Lines)
                {
                    line.Order = this;
                    line.Inv_Num = Header.OrderNumber;
                }
                return Header.Lines;
            }
        }

        [JsonIgnore]
        public bool ERRM
        {
            get
            {
                return Header.ERRM;
            }
        }

        public double SubTotal
        {
            get
            {
                return System.Math.Round(Lines.Sum(l => l.Quantity * l.UnitPrice), 2);
            }
        }

        public double TaxAmount
        {
            get
            {
                return System.Math.Round(Lines.Sum(l => l.TaxAmount), 2);
            }
        }

        /// <summary>
        /// The order's addons less its credit memos.
        /// </summary>
        public double ChangeOrders
        {
            get
            {
                return System.Math.Round(Header.GetChangeOrders(Header.OrderNumber).Sum(h => (h.Inv_Type == Header.CREDIT_MEMO ? -1 : 1) * new Order(h).SubTotal), 2);
            }
        }

        public double Total
        {
            get
            {
                return System.Math.Round(SubTotal + TaxAmount + ChangeOrders, 2);
            }
        }

        /// <summary>
        /// The order's header and lines as the legacy API reads them.
        /// </summary>
        public LegacyOrder ToLegacyOrder()
        {
            return Utilities.ConvertType<LegacyOrder>(Header, null);
        }

        /// <summary>
        /// Sets each line's tax from its customer's tax code (as the legacy TotalOrder does).
        /// </summary>
        public OperationResponseList TotalOrder()
        {
            OperationResponseList result = new OperationResponseList(ModelOperation.Update, true, this);
            LegacyOrder record = ToLegacyOrder();
            string error = record.ApplyTaxes();
            if (error != null)
            {
                result.AddResult("TaxCode", error);
            }
            Header = Utilities.ConvertType<Header>(record, null);
            return result;
        }

        /// <summary>
        /// Stores the header and lines; a new order or quote is numbered and new lines are numbered after the others.
        /// </summary>
        public OperationResponseList Save()
        {
            LegacyOrder record = ToLegacyOrder();
            OperationResponseList result = record.Save();
            Header = Header.Get(record.OrderNumber);
            return result;
        }

        /// <summary>
        /// The order (or quote, for QUOTE and CSQuote; or overage, for Overage) of that number; null when there is none.
        /// </summary>
        public static Order Get(OrderTypeFlag orderType, string number, bool calculate, bool copy)
        {
            bool quote = orderType == OrderTypeFlag.QUOTE || orderType == OrderTypeFlag.CSQuote;
            Header header = Header.Get(GetNumber(quote ? OrderTypeFlag.QUOTE : OrderTypeFlag.ORDER, number));
            bool found = header != null && IsInvoice(header.OrderNumber) != quote && (orderType != OrderTypeFlag.Overage || header.Inv_Type == Header.OVERAGE);
            return found ? new Order(header, calculate, copy) : null;
        }

        public static Order Get(OrderTypeFlag orderType, int seqNum, bool calculate, bool copy)
        {
            return Get(orderType, seqNum.ToString(System.Globalization.CultureInfo.InvariantCulture), calculate, copy);
        }

        /// <summary>
        /// A new header of the type for the customer, salesperson and store of the one given; sameBid keeps its bid.
        /// </summary>
        public static Header NewHeader(Header from, OrderTypeFlag orderType, bool sameBid)
        {
            LegacyOrder source = Utilities.ConvertType<LegacyOrder>(from, null);
            LegacyOrder order = new LegacyOrder { OrderType = orderType, CustSeqNum = source.CustSeqNum, Salesperson = source.Salesperson, Branch = source.Branch, BidNumber = sameBid ? source.BidNumber : 0, OrderDate = Date.Now };
            return Utilities.ConvertType<Header>(order, null);
        }

        /// <summary>
        /// Copies the quote's lines (those the parameters name, else all) into the order named, else into a new order of
        /// the quote's bid, and records the export. Without CloneQuote the quote is deleted.
        /// </summary>
        public static OperationResults<Order> ExportQuote(Order quote, ExportQuoteParameters parameters)
        {
            OperationResponseList result = new OperationResponseList(ModelOperation.Transfer, true, quote);
            Order order = string.IsNullOrWhiteSpace(parameters.OrderNumber) ? new Order(NewHeader(quote.Header, OrderTypeFlag.ORDER, true)) : Get(OrderTypeFlag.ORDER, parameters.OrderNumber, false, false);
            if (order == null)
            {
                result.AddResult("OrderNumber", "Order " + parameters.OrderNumber + " was not found");
            }
            else
            {
                List<int> lines = parameters.LineNumbers ?? new List<int>();
                foreach (OrderLine line in quote.Lines.Where(l => lines.Count == 0 || lines.Contains(l.LineNumber)))
                {
                    order.Lines.Add(line.Copy());
                }
                result.AddResults(order.Save());
                new ExportHistory { QuoteNumber = quote.Header.OrderNumber, OrderNumber = order.Header.OrderNumber, ExportDate = Date.Now, Username = DbLogon.Username }.Save();
                if (!parameters.CloneQuote)
                {
                    quote.Header.Delete();
                }
            }
            return new OperationResults<Order>(result, order);
        }
    }

    /// <summary>
    /// A line of an order or quote. Its SeqNum names it among all lines: its order's digits times 1000 plus its line
    /// number (line 2 of O000005 is 5002); CustLine finds order lines by it, EstLine quote lines.
    /// </summary>
    public partial class OrderLine : LegacyOrderLine
    {
        public OrderLine()
        {
        }

        public OrderLine(Order order, OrderLine line)
        {
            Utilities.Populate(line, this);
            Order = order;
            Inv_Num = (order == null) ? line.Inv_Num : order.Header.OrderNumber;
        }

        [JsonIgnore]
        public Order Order { get; set; }
        public string Inv_Num { get; set; }
        public double Length { get; set; }

        /// <summary>
        /// The line's cut is staged in the warehouse, waiting to be delivered.
        /// </summary>
        public bool Staged { get; set; }
        public string PickingTicketNumber { get; set; }

        public int SeqNum
        {
            get
            {
                return Order.Sequence(Inv_Num) * 1000 + LineNumber;
            }
            set
            {
            }
        }

        public double Amount
        {
            get
            {
                return System.Math.Round(Quantity * UnitPrice, 2);
            }
            set
            {
            }
        }

        /// <summary>
        /// A new line of the same product, color, quantity and prices (not numbered, delivered or reserved).
        /// </summary>
        public OrderLine Copy()
        {
            return new OrderLine { ProductSeqNum = ProductSeqNum, ColorSeqNum = ColorSeqNum, ItemNumber = ItemNumber, Description = Description, Quantity = Quantity, UnitPrice = UnitPrice, UnitCost = UnitCost, Taxable = Taxable, Length = Length, Order = Order, Inv_Num = Inv_Num };
        }

        /// <summary>
        /// Takes qty off this line into a new (unsaved) line; null unless qty is more than 0 and less than the line's.
        /// </summary>
        public OrderLine SplitByQuantity(double qty)
        {
            OrderLine line = null;
            if (qty > 0 && qty < Quantity)
            {
                line = Copy();
                line.Quantity = qty;
                line.Length = (Quantity == 0) ? 0 : System.Math.Round(Length * qty / Quantity, 2);
                Quantity = System.Math.Round(Quantity - qty, 4);
                Length = System.Math.Round(Length - line.Length, 2);
            }
            return line;
        }

        /// <summary>
        /// Cuts length off this line into a new (unsaved) line with its share of the quantity; null unless length is
        /// more than 0 and less than the line's.
        /// </summary>
        public OrderLine SplitByLength(double length)
        {
            OrderLine line = null;
            if (length > 0 && length < Length)
            {
                line = Copy();
                line.Length = length;
                line.Quantity = System.Math.Round(Quantity * length / Length, 4);
                Length = System.Math.Round(Length - length, 2);
                Quantity = System.Math.Round(Quantity - line.Quantity, 4);
            }
            return line;
        }

        /// <summary>
        /// Stores the line in its order: a new one (line 0) after the order's lines, else in place of its line number.
        /// </summary>
        public OperationResponseList Save(bool ignoreWarnings)
        {
            OperationResponseList result = new OperationResponseList(ModelOperation.Save, true, this);
            Header header = Header.Get(Inv_Num ?? "");
            Order order = (header == null) ? null : new Order(header);
            int index = (order == null) ? -1 : order.Lines.FindIndex(l => l.LineNumber == LineNumber);
            if (order == null || (LineNumber != 0 && index < 0))
            {
                result.AddResult("SeqNum", "Order line " + SeqNum + " was not found");
            }
            else
            {
                if (LineNumber == 0)
                {
                    LineNumber = order.Lines.Select(l => l.LineNumber).DefaultIfEmpty(0).Max() + 1;
                    order.Lines.Add(this);
                }
                else
                {
                    order.Lines[index] = this;
                }
                result.AddResults(order.Save());
                Order = order;
            }
            return result;
        }

        /// <summary>
        /// The line of that SeqNum among the orders (prefix "O") or quotes ("Q"); null when there is none.
        /// </summary>
        public static OrderLine Find(string prefix, int seqNum)
        {
            Header header = (seqNum <= 0) ? null : Header.Get(Order.Format(prefix, seqNum / 1000));
            return (header == null) ? null : new Order(header).Lines.FirstOrDefault(l => l.LineNumber == seqNum % 1000);
        }

        /// <summary>
        /// Adds the quantities and lengths of the lines into the first and deletes the others: the lines (order lines
        /// for Customer, else quote lines) must be of one order, of one product, color and price, and not delivered.
        /// </summary>
        public static System.Tuple<OperationResponseList, OrderLine> Combine(List<int> seqNums, OrderTypeFlag orderType)
        {
            OperationResponseList result = new OperationResponseList(ModelOperation.Update, true, "OrderLine");
            List<OrderLine> lines = seqNums.Select(s => Find(orderType == OrderTypeFlag.Customer ? Order.ORDER_PREFIX : Order.QUOTE_PREFIX, s)).ToList();
            OrderLine first = null;
            if (lines.Contains(null))
            {
                result.AddResult("SeqNum", "Order line " + seqNums[lines.IndexOf(null)] + " was not found");
            }
            else if (lines.Select(l => l.Inv_Num).Distinct().Count() > 1 || lines.Select(l => l.ProductSeqNum + "|" + l.ColorSeqNum + "|" + l.UnitPrice).Distinct().Count() > 1)
            {
                result.AddResult("SeqNum", "Only lines of one order, product, color and price can be combined");
            }
            else if (lines.Any(l => l.Delivered || l.Staged))
            {
                result.AddResult("SeqNum", "A delivered line cannot be combined");
            }
            else
            {
                Order order = lines[0].Order;
                first = order.Lines.First(l => l.LineNumber == lines[0].LineNumber);
                List<int> others = lines.Skip(1).Select(l => l.LineNumber).Where(n => n != first.LineNumber).Distinct().ToList();
                first.Quantity = System.Math.Round(first.Quantity + order.Lines.Where(l => others.Contains(l.LineNumber)).Sum(l => l.Quantity), 4);
                first.Length = System.Math.Round(first.Length + order.Lines.Where(l => others.Contains(l.LineNumber)).Sum(l => l.Length), 2);
                order.Lines.RemoveAll(l => others.Contains(l.LineNumber));
                result.AddResults(order.Save());
            }
            return new System.Tuple<OperationResponseList, OrderLine>(result, first);
        }
    }

    /// <summary>
    /// An addon (Type "A") or credit memo ("C") to an order: a change order with lines of its own, locked as its order.
    /// </summary>
    public partial class AddonCreditMemo : ILockable
    {
        public AddonCreditMemo()
        {
        }

        public AddonCreditMemo(Header header)
        {
            SeqNum = header.Control_Num;
            OrderNumber = header.Inv_Num;
            Type = header.Inv_Type;
            Lines = header.Lines;
        }

        /// <summary>
        /// The digits of the change order's own number; 0 for a new one.
        /// </summary>
        public int SeqNum { get; set; }
        public string OrderNumber { get; set; }
        public string Type { get; set; }
        public List<OrderLine> Lines { get; set; } = new List<OrderLine>();

        public double Total
        {
            get
            {
                return System.Math.Round((Lines ?? new List<OrderLine>()).Sum(l => l.Quantity * l.UnitPrice), 2);
            }
        }

        public LockEntry ToLockEntry()
        {
            return LockEntry.For(OrderTypeFlag.ORDER, OrderNumber, 0);
        }

        /// <summary>
        /// Stores the change order with its lines; a new one gets a number of its own and its order's customer.
        /// </summary>
        public OperationResponseList Save()
        {
            OperationResponseList result = new OperationResponseList(ModelOperation.Save, true, this);
            Order original = Order.Get(OrderTypeFlag.ORDER, OrderNumber, false, false);
            Header header = (SeqNum == 0 || original == null) ? null : Header.Get(SeqNum);
            if (original == null || !string.IsNullOrEmpty(original.Header.OriginalOrder))
            {
                result.AddResult("OrderNumber", "Order " + OrderNumber + " was not found");
            }
            else if (Type != Header.ADDON && Type != Header.CREDIT_MEMO)
            {
                result.AddResult("Type", "The type of an addon is A, of a credit memo C");
            }
            else if (SeqNum != 0 && (header == null || header.OriginalOrder != original.Header.OrderNumber))
            {
                result.AddResult("SeqNum", "Addon / credit memo " + SeqNum + " of order " + original.Header.OrderNumber + " was not found");
            }
            else
            {
                Order order = new Order(header ?? Order.NewHeader(original.Header, OrderTypeFlag.ORDER, false));
                order.Header.OriginalOrder = original.Header.OrderNumber;
                order.Header.Inv_Type = Type;
                order.Header.Lines = Lines ?? new List<OrderLine>();
                result.AddResults(order.Save());
                SeqNum = order.Header.Control_Num;
                OrderNumber = original.Header.OrderNumber;
                Lines = order.Lines;
            }
            return result;
        }
    }
}
