// Stand-in for the RFMS library (Rfms.Locking): record locks. A lock on an order, quote or estimate is held by one
// user's session at a time; the stand-in database keeps the locks in its Lock table.
using Rfms.Database;
using Rfms.Model;
using Rfms.Model.Composite;
using Rfms.Model.Flags;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Rfms.Locking
{
    public enum LockType
    {
        None = 0,
        Order = 1,
        Quote = 2,
        Estimate = 3,
        CheckingAccountCheckRegister = 9,
        CheckRegister,
        CheckTable,
        SetCheckNumberLock,
        Accounting_CheckingCheckRunPostData,
        Payable,
        Department,
        UNKNOWN
    }

    [Table("Lock")]
    public partial class LockEntry : Record<LockEntry>
    {
        public LockEntry()
        {
        }

        public LockEntry(LockType lockType, string username, DateTime? lockedAt, int processId, string sessionId, string machineName, bool exclusive, string number, byte batchSeqNum, string description)
        {
            LockType = lockType;
            Username = username;
            LockedAt = lockedAt;
            SessionId = sessionId;
            Number = number;
            BatchSeqNum = batchSeqNum;
        }

        /// <summary>
        /// What is locked: type, number and batch.
        /// </summary>
        [Key]
        public string Name
        {
            get
            {
                return string.Format("{0}|{1}|{2}", LockType, (Number ?? "").Trim().ToUpperInvariant(), BatchSeqNum);
            }
            set
            {
            }
        }

        public LockType LockType { get; set; }
        public string Number { get; set; }
        public byte BatchSeqNum { get; set; }
        public string Username { get; set; }
        public string SessionId { get; set; }
        public DateTime? LockedAt { get; set; }

        /// <summary>
        /// What a lock names: an estimate by its BidPro number and batch, an order or quote by its full number (batch 0).
        /// </summary>
        public static LockEntry For(OrderTypeFlag orderType, string number, byte batchSeqNum)
        {
            if (orderType == OrderTypeFlag.ESTIMATE)
            {
                return new LockEntry(LockType.Estimate, null, null, 0, null, "", true, (number ?? "").Trim(), batchSeqNum, "");
            }
            string full = Order.GetNumber(orderType, number);
            return new LockEntry(Order.IsInvoice(full) ? LockType.Order : LockType.Quote, null, null, 0, null, "", true, full, 0, "");
        }

        /// <summary>
        /// "Order O000001", "Quote Q000001" or "Estimate 1".
        /// </summary>
        public string Describe()
        {
            return LockType + " " + Number;
        }

        /// <summary>
        /// The lock now held on what this entry names; null when it is free.
        /// </summary>
        public LockEntry Holder()
        {
            return Get(Name);
        }

        /// <summary>
        /// True when this entry's session holds the lock on what it names.
        /// </summary>
        public bool IsOwned()
        {
            LockEntry holder = Holder();
            return holder != null && holder.SessionId == SessionId;
        }
    }

    public static class OrderTypeFlagHelper
    {
        public static LockType GetLockType(OrderTypeFlag orderType)
        {
            return (orderType == OrderTypeFlag.ORDER) ? LockType.Order : (orderType == OrderTypeFlag.QUOTE) ? LockType.Quote : (orderType == OrderTypeFlag.ESTIMATE) ? LockType.Estimate : LockType.None;
        }
    }
}
