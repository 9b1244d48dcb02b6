// Stand-in for the RFMS library (Rfms.Model.Common): the header of an order or quote. It is the record that the legacy
// API keeps in the Order table (LegacyOrder), so an order saved by one API is found by the other; its lock is the
// order's or quote's lock.
using Rfms.Locking;
using Rfms.Model.Composite;
using Rfms.Model.Flags;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Rfms.Model.Common
{
    [Table("Order")]
    public partial class Header : Record<Header>
    {
        [Key]
        public string OrderNumber { get; set; }
        public OrderTypeFlag OrderType { get; set; }

        /// <summary>
        /// The order or quote of that number; a number without its letter is an order's (the stand-in keeps one kind of
        /// order, so an order of any invoice type is found by its number).
        /// </summary>
        public static Header Get(string number, InvoiceType invoiceType)
        {
            return Get(Order.GetNumber(OrderTypeFlag.NONE, number));
        }

        /// <summary>
        /// The order whose number has these digits (order 5 is O000005).
        /// </summary>
        public static Header Get(int seqNum)
        {
            return Get(Order.Format(Order.ORDER_PREFIX, seqNum));
        }

        public override LockEntry ToLockEntry()
        {
            return LockEntry.For(OrderTypeFlag.NONE, Inv_Num, 0);
        }
    }
}
