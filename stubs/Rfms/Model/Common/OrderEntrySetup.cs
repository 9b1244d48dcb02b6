// Stand-in for the RFMS library (Rfms.Model.Common): order-entry records: the cities (County, the City table the
// legacy API lists), the customer (job) types, additional-commission setups (ExtraComm) and the commissions on orders
// (JCXTComm), providers' rates, customers' card tokens (TokenInfo) and the overages of orders.
using Rfms.Database;
using Rfms.JsonModel.Legacy;
using Rfms.Locking;
using Rfms.Model.Composite;
using Rfms.Model.Flags;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Rfms.Model.Common
{
    [Table("City")]
    public partial class County : Record<County>
    {
        [Key]
        public int SeqNum { get; set; }
        public string Name { get; set; }
        public string ZipCode { get; set; }

        /// <summary>
        /// The cities whose name starts with the find's Name and whose zip code starts with its ZipCode (all without a find).
        /// </summary>
        public static List<County> Query(Find.CountyFind find)
        {
            string name = (find == null) ? null : find.Name;
            string zip = (find == null) ? null : find.ZipCode;
            return List().Where(c => (c.Name ?? "").StartsWith(name ?? "", System.StringComparison.OrdinalIgnoreCase) && (c.ZipCode ?? "").StartsWith(zip ?? ""))
                .OrderBy(c => c.Name).ToList();
        }
    }

    /// <summary>
    /// A customer (job) type; the legacy API lists them as customer types.
    /// </summary>
    public partial class JobType : Record<JobType>, ISecured
    {
        [Key]
        public int SeqNum { get; set; }
        public string Code { get; set; }
        public string Security { get; set; }

        public static List<JobType> List(bool requireSecurity)
        {
            return User.Secure(List(), requireSecurity);
        }

        public override OperationResponseList Save()
        {
            OperationResponseList result = new OperationResponseList(ModelOperation.Save, true, this);
            if (string.IsNullOrWhiteSpace(Code))
            {
                result.AddResult("Code", "A customer type needs its code");
            }
            return result.IsError ? result : base.Save();
        }

        /// <summary>
        /// Deletes the type unless a customer is of it.
        /// </summary>
        public override OperationResponseList Delete()
        {
            OperationResponseList result = new OperationResponseList(ModelOperation.Delete, true, this);
            if (LegacyCustomer.List().Any(c => string.Equals(c.CustomerType, Code, System.StringComparison.OrdinalIgnoreCase)))
            {
                result.AddResult("Code", "Customer type " + Code + " is used by customers");
            }
            return result.IsError ? result : base.Delete();
        }
    }

    /// <summary>
    /// An additional commission: Percent of an order's sales to Salesperson; one with a CustSeqNum is that customer's default.
    /// </summary>
    public partial class ExtraComm : Record<ExtraComm>
    {
        [Key]
        public int SeqNum { get; set; }
        public string Description { get; set; }
        public string Salesperson { get; set; }
        public double Percent { get; set; }
        public int CustSeqNum { get; set; }

        public static List<ExtraComm> ListAll()
        {
            return List().OrderBy(e => e.SeqNum).ToList();
        }

        /// <summary>
        /// Deletes the setup unless (without ignoreUsage) an order's commission comes from it.
        /// </summary>
        public override OperationResponseList Delete(bool ignoreUsage)
        {
            OperationResponseList result = new OperationResponseList(ModelOperation.Delete, true, this);
            if (!ignoreUsage && JCXTComm.List().Any(c => c.ExtraCommSeqNum == SeqNum))
            {
                result.AddResult("SeqNum", "Extra commission " + SeqNum + " is used by orders");
            }
            return result.IsError ? result : Delete();
        }
    }

    /// <summary>
    /// An additional commission on an order or quote (HeaderSeqNum is its number's digits).
    /// </summary>
    public partial class JCXTComm : Record<JCXTComm>
    {
        [Key]
        public int SeqNum { get; set; }
        public int HeaderSeqNum { get; set; }
        public string OrderNumber { get; set; }
        public AddCommOrderType OrderType { get; set; }
        public int ExtraCommSeqNum { get; set; }
        public string Salesperson { get; set; }
        public double Percent { get; set; }
        public double Amount { get; set; }

        public static List<JCXTComm> Get(int headerSeqNum, string orderNumber, AddCommOrderType orderType)
        {
            return List(new List<int> { headerSeqNum }, orderType).Where(c => string.Equals(c.OrderNumber, Number(orderNumber, orderType == AddCommOrderType.Quote ? OrderTypeFlag.QUOTE : OrderTypeFlag.ORDER), System.StringComparison.OrdinalIgnoreCase)).ToList();
        }

        /// <summary>
        /// The commissions of the orders (or quotes) of those header numbers; Unknown is both.
        /// </summary>
        public static List<JCXTComm> List(List<int> headerSeqNums, AddCommOrderType orderType)
        {
            return List().Where(c => headerSeqNums.Contains(c.HeaderSeqNum) && (orderType == AddCommOrderType.Unknown || c.OrderType == orderType)).OrderBy(c => c.SeqNum).ToList();
        }

        /// <summary>
        /// Stores the commission on its order or quote, which must be stored; a percent sets the amount from the order's sales.
        /// </summary>
        public override OperationResponseList Save()
        {
            OperationResponseList result = new OperationResponseList(ModelOperation.Save, true, this);
            Order order = Order.Get(OrderType == AddCommOrderType.Quote ? OrderTypeFlag.QUOTE : OrderTypeFlag.ORDER, string.IsNullOrWhiteSpace(OrderNumber) ? HeaderSeqNum.ToString() : OrderNumber, false, false);
            if (order == null)
            {
                result.AddResult("OrderNumber", "Order " + (OrderNumber ?? HeaderSeqNum.ToString()) + " was not found");
            }
            else
            {
                OrderNumber = order.Header.OrderNumber;
                HeaderSeqNum = order.Header.Control_Num;
                OrderType = Order.IsInvoice(OrderNumber) ? AddCommOrderType.Order : AddCommOrderType.Quote;
                Amount = (Percent != 0) ? System.Math.Round(order.SubTotal * Percent / 100, 2) : Amount;
                result.AddResults(base.Save());
            }
            return result;
        }

        /// <summary>
        /// Adds to the order a commission from each of its customer's default setups that it lacks; none for no order.
        /// </summary>
        public static List<JCXTComm> ImportCustomerExtraCommissions(Order order)
        {
            List<JCXTComm> imported = new List<JCXTComm>();
            int customer = (order == null) ? 0 : order.ToLegacyOrder().CustSeqNum;
            List<JCXTComm> existing = (order == null) ? new List<JCXTComm>() : List().Where(c => c.OrderNumber == order.Header.OrderNumber).ToList();
            foreach (ExtraComm setup in ExtraComm.ListAll().Where(e => customer != 0 && e.CustSeqNum == customer && !existing.Any(c => c.ExtraCommSeqNum == e.SeqNum)))
            {
                JCXTComm commission = new JCXTComm { OrderNumber = order.Header.OrderNumber, OrderType = Order.IsInvoice(order.Header.OrderNumber) ? AddCommOrderType.Order : AddCommOrderType.Quote, ExtraCommSeqNum = setup.SeqNum, Salesperson = setup.Salesperson, Percent = setup.Percent };
                commission.Save();
                imported.Add(commission);
            }
            return imported;
        }

        private static string Number(string number, OrderTypeFlag orderType)
        {
            return Order.GetNumber(orderType, number);
        }
    }

    /// <summary>
    /// What a provider (installer) is paid per unit of a labor item.
    /// </summary>
    public partial class ProvRates : Record<ProvRates>
    {
        [Key]
        public int SeqNum { get; set; }
        public int ProviderSeqNum { get; set; }
        public string ItemNumber { get; set; }
        public string Description { get; set; }
        public double Rate { get; set; }
        public string Unit { get; set; }
    }

    /// <summary>
    /// A customer's card on file: the payment gateway's token for it and the card's last four digits. The stand-in for
    /// the gateway (a host these machines lack) makes the token from the card number; it charges nothing.
    /// </summary>
    public partial class TokenInfo : Record<TokenInfo>
    {
        [Key]
        public int SeqNum { get; set; }
        public int ArCustSeqNum { get; set; }
        public string NameOnCard { get; set; }
        public string CardType { get; set; }
        public string Expiration { get; set; }
        public string LastFour { get; set; }
        public string Token { get; set; }

        /// <summary>
        /// The card number a client sends to be tokenized; it is not stored.
        /// </summary>
        public string CardNumber { get; set; }

        /// <summary>
        /// The customer's receivables balance when the list was asked for it.
        /// </summary>
        public double? ArBalance { get; set; }

        /// <summary>
        /// The customer's tokens (all with 0), with the customer's balance when returnArSnapshot. The stand-in has no
        /// separate default values, so returnDefaultsForValues changes nothing.
        /// </summary>
        public static List<TokenInfo> List(int arCustSeqNum, bool returnArSnapshot, bool returnDefaultsForValues)
        {
            List<TokenInfo> tokens = List().Where(t => arCustSeqNum == 0 || t.ArCustSeqNum == arCustSeqNum).OrderBy(t => t.SeqNum).ToList();
            foreach (TokenInfo token in returnArSnapshot ? tokens : new List<TokenInfo>())
            {
                token.ArBalance = GridDataSources.AccountsReceivableARTotalsQueryDataRow.List(new Find.AccountsReceivableARTotalsQueryFind { CustSeqNum = token.ArCustSeqNum }).Sum(r => r.Balance);
            }
            return tokens;
        }

        /// <summary>
        /// Stores the token of a stored customer; a card number is exchanged for a token and its last four digits.
        /// </summary>
        public override OperationResponseList Save()
        {
            OperationResponseList result = new OperationResponseList(ModelOperation.Save, true, this);
            string digits = new string((CardNumber ?? "").Where(char.IsDigit).ToArray());
            if (LegacyCustomer.Get(ArCustSeqNum) == null)
            {
                result.AddResult("ArCustSeqNum", "Customer " + ArCustSeqNum + " was not found");
            }
            else if (string.IsNullOrWhiteSpace(Token) && digits.Length < 12)
            {
                result.AddResult("CardNumber", "A token or a card number is needed");
            }
            else
            {
                if (string.IsNullOrWhiteSpace(Token))
                {
                    using (SHA256 sha = SHA256.Create())
                    {
                        Token = "tok_" + string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes(digits + "|" + Expiration)).Take(12).Select(b => b.ToString("x2")));
                    }
                    LastFour = digits.Substring(digits.Length - 4);
                }
                CardNumber = null;
                ArBalance = null;
                result.AddResults(base.Save());
            }
            return result;
        }
    }

    /// <summary>
    /// An overage of an order: material beyond what the order sold, kept as an order of its own (Inv_Type V) that
    /// belongs to the order; it is locked as that order.
    /// </summary>
    public partial class Overage : ILockable
    {
        public Overage()
        {
        }

        public Overage(Header header)
        {
            SeqNum = header.Control_Num;
            InvoiceNumber = header.Inv_Num;
            Lines = header.Lines;
            OverageHeader = header;
        }

        /// <summary>
        /// The digits of the overage's own number; 0 for a new one.
        /// </summary>
        public int SeqNum { get; set; }
        public string InvoiceNumber { get; set; }
        public List<OrderLine> Lines { get; set; } = new List<OrderLine>();

        [Newtonsoft.Json.JsonIgnore]
        public Header OverageHeader { get; private set; }

        [Newtonsoft.Json.JsonIgnore]
        public bool IsInsert
        {
            get
            {
                return SeqNum == 0;
            }
        }

        [Newtonsoft.Json.JsonIgnore]
        public Order OriginalOrder
        {
            get
            {
                return Order.Get(OrderTypeFlag.ORDER, InvoiceNumber, false, false);
            }
        }

        public static Overage Get(int seqNum)
        {
            Header header = Header.Get(seqNum);
            return (header != null && header.Inv_Type == Header.OVERAGE) ? new Overage(header) : null;
        }

        public static List<Overage> List(string invoiceNumber)
        {
            return Header.Related(invoiceNumber, Header.OVERAGE).Select(h => new Overage(h)).ToList();
        }

        public LockEntry ToLockEntry()
        {
            return LockEntry.For(OrderTypeFlag.ORDER, InvoiceNumber, 0);
        }

        /// <summary>
        /// Stores the overage with the lines given and puts the order's lines given (by line number) in its order.
        /// </summary>
        public OperationResponseList Save(List<OverageLine> overageLines, List<OrderLine> orderLines, bool ignoreWarnings)
        {
            OperationResponseList result = new OperationResponseList(ModelOperation.Save, true, this);
            Order original = OriginalOrder;
            Overage stored = IsInsert ? null : Get(SeqNum);
            OrderLine unknown = (original == null) ? null : orderLines.FirstOrDefault(l => !original.Lines.Any(o => o.LineNumber == l.LineNumber));
            if (original == null || !string.IsNullOrEmpty(original.Header.OriginalOrder))
            {
                result.AddResult("InvoiceNumber", "Order " + InvoiceNumber + " was not found");
            }
            else if (!IsInsert && (stored == null || stored.InvoiceNumber != original.Header.OrderNumber))
            {
                result.AddResult("SeqNum", "Overage " + SeqNum + " of order " + original.Header.OrderNumber + " was not found");
            }
            else if (unknown != null)
            {
                result.AddResult("OrderLines", "Order " + original.Header.OrderNumber + " has no line " + unknown.LineNumber);
            }
            else
            {
                Order overage = new Order(IsInsert ? Order.NewHeader(original.Header, OrderTypeFlag.ORDER, false) : stored.OverageHeader);
                overage.Header.Inv_Type = Header.OVERAGE;
                overage.Header.OriginalOrder = original.Header.OrderNumber;
                overage.Header.Lines = overageLines.Cast<OrderLine>().ToList();
                result.AddResults(overage.Save());
                foreach (OrderLine line in orderLines)
                {
                    original.Lines[original.Lines.FindIndex(o => o.LineNumber == line.LineNumber)] = line;
                }
                result.AddResults(original.Save());
                OverageHeader = overage.Header;
                SeqNum = overage.Header.Control_Num;
                InvoiceNumber = original.Header.OrderNumber;
                Lines = overage.Header.Lines;
            }
            return result;
        }
    }

    /// <summary>
    /// A line of an overage.
    /// </summary>
    public partial class OverageLine : OrderLine
    {
    }
}
