// Stand-in for the RFMS library (Rfms.JsonModel.Legacy): a lock as the legacy API hands it to the client, who
// sends it back with every change that needs the lock.
using Rfms.Locking;
using Rfms.Model.Flags;

namespace Rfms.JsonModel.Legacy
{
    public partial class LegacyLockInfo
    {
        public LegacyLockInfo()
        {
        }

        public LegacyLockInfo(LockEntry entry)
        {
            OrderType = (entry.LockType == LockType.Order) ? OrderTypeFlag.ORDER : (entry.LockType == LockType.Quote) ? OrderTypeFlag.QUOTE : (entry.LockType == LockType.Estimate) ? OrderTypeFlag.ESTIMATE : OrderTypeFlag.NONE;
            OrderNumber = entry.Number;
            BatchSeqNum = entry.BatchSeqNum;
            SessionId = entry.SessionId;
            Username = entry.Username;
        }

        public OrderTypeFlag OrderType { get; set; }
        public string OrderNumber { get; set; }
        public byte BatchSeqNum { get; set; }
        public string SessionId { get; set; }
        public string Username { get; set; }

        /// <summary>
        /// The lock this names, with the order or quote number in full (see LockEntry.For).
        /// </summary>
        public LockEntry ToLockEntry()
        {
            LockEntry entry = LockEntry.For(OrderType, OrderNumber, BatchSeqNum);
            entry.Username = Username;
            entry.SessionId = SessionId;
            return entry;
        }

        /// <summary>
        /// True when the lock this names is held by its session: what changes an order needs that.
        /// </summary>
        public static bool Holds(LegacyLockInfo lockInfo)
        {
            return lockInfo != null && lockInfo.ToLockEntry().IsOwned();
        }
    }
}
