// Stand-in for the RFMS library (Rfms.Model.Composite): order and quote numbers. An order (invoice) number is
// "O" and six digits, a quote number "Q" and six digits; a client may leave off the letter and the zeros. An Order is
// the order or quote of a header; its lock is its header's.
using Rfms.Locking;
using Rfms.Model.Common;
using Rfms.Model.Flags;
using System.Globalization;
using System.Linq;

namespace Rfms.Model.Composite
{
    public partial class Order : ILockable
    {
        public const string ORDER_PREFIX = "O";
        public const string QUOTE_PREFIX = "Q";

        public Order(Header header, bool calculate, bool copy)
        {
            Header = header;
        }

        public Header Header { get; set; }

        public LockEntry ToLockEntry()
        {
            return Header.ToLockEntry();
        }

        public static bool IsInvoice(string number)
        {
            return !(number ?? "").Trim().ToUpperInvariant().StartsWith(QUOTE_PREFIX);
        }

        public static string GetInvoiceNumber(string number)
        {
            return Format(ORDER_PREFIX, Sequence(number));
        }

        public static string GetQuoteNumber(string number)
        {
            return Format(QUOTE_PREFIX, Sequence(number));
        }

        /// <summary>
        /// The full number: a number given with its letter keeps it, else a quote's gets "Q" and any other "O".
        /// </summary>
        public static string GetNumber(OrderTypeFlag orderType, string number)
        {
            string text = (number ?? "").Trim().ToUpperInvariant();
            string prefix = (text.StartsWith(QUOTE_PREFIX) || (orderType == OrderTypeFlag.QUOTE && !text.StartsWith(ORDER_PREFIX))) ? QUOTE_PREFIX : ORDER_PREFIX;
            return Format(prefix, Sequence(text));
        }

        public static string Format(string prefix, int sequence)
        {
            return prefix + sequence.ToString("D6", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The number's digits as a number (0 when it has none).
        /// </summary>
        public static int Sequence(string number)
        {
            int sequence;
            int.TryParse(new string((number ?? "").Where(char.IsDigit).ToArray()), out sequence);
            return sequence;
        }
    }
}
