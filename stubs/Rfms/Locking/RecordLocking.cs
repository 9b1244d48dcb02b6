// Stand-in for the RFMS library (Rfms.Locking): the record locking of the model API (DbLogon.RecordLocking). It keeps
// its locks in the same Lock table as the order locks of the legacy API: a lock is held by one user's session at a time.
using Rfms.Database;
using Rfms.Model;
using Rfms.Model.Flags;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;

namespace Rfms.Locking
{
    /// <summary>
    /// A record that can be locked: it names its lock.
    /// </summary>
    public interface ILockable
    {
        LockEntry ToLockEntry();
    }

    public class RecordLocking
    {
        /// <summary>
        /// The number of the lock that a process (a check run) holds while it runs.
        /// </summary>
        public const string PROCESS_RUNNING = "PROCESS_RUNNING";

        protected RecordLocking()
        {
        }

        /// <summary>
        /// Locks the record for the caller: a free one gets a new session; one the caller holds gives that lock back;
        /// one another user holds is refused.
        /// </summary>
        public static LockResults Lock(ILockable record, bool loginSuccessful = true, SqlCommand sqlCommand = null, bool desktopClient = false)
        {
            return Lock(record.ToLockEntry());
        }

        public static LockResults Lock(LockType lockType, object param1, object param2 = null, object param3 = null, bool loginSuccessful = true, SqlCommand sqlCommand = null, bool desktopClient = false)
        {
            return (lockType == LockType.UNKNOWN) ? new LockResults { ErrorMessage = "No lock type was given" } : Lock(Entry(lockType, param1, param2, param3));
        }

        /// <summary>
        /// Locks the check run: one check run at a time.
        /// </summary>
        public static LockResults LockCheckRun(bool loginSuccessful, SqlCommand sqlCommand)
        {
            return Lock(LockType.SetCheckNumberLock, PROCESS_RUNNING);
        }

        /// <summary>
        /// Who holds the lock; null when it is free. With no parameters, who holds any lock of the type.
        /// </summary>
        public static LockOwner IsLocked(LockType lockType, object param1 = null, object param2 = null, object param3 = null)
        {
            LockEntry holder = (param1 == null && param2 == null && param3 == null) ? Record<LockEntry>.List().FirstOrDefault(e => e.LockType == lockType) : Entry(lockType, param1, param2, param3).Holder();
            return (holder == null) ? null : new LockOwner { Username = holder.Username, LockedAt = holder.LockedAt };
        }

        /// <summary>
        /// Whether the lock (as the client sent it back) is the record's lock and its session still holds it.
        /// </summary>
        public static OwnLockResults OwnLock(LockEntry lockEntry, ILockable record)
        {
            return OwnLock(lockEntry, record.ToLockEntry());
        }

        public static OwnLockResults OwnLock(LockEntry lockEntry, LockType lockType, object param1, object param2 = null, object param3 = null)
        {
            return OwnLock(lockEntry, Entry(lockType, param1, param2, param3));
        }

        /// <summary>
        /// Frees the lock when the entry's session holds it.
        /// </summary>
        public static bool UnLock(LockEntry lockEntry, SqlCommand sqlCommand = null)
        {
            bool owned = lockEntry != null && lockEntry.IsOwned();
            if (owned)
            {
                lockEntry.Holder().Delete();
            }
            return owned;
        }

        /// <summary>
        /// Frees the lock when the caller holds it.
        /// </summary>
        public static bool UnLock(LockType lockType, object param1, object param2 = null, object param3 = null, bool loginSuccessful = true, SqlCommand sqlCommand = null)
        {
            LockEntry holder = Entry(lockType, param1, param2, param3).Holder();
            bool owned = holder != null && IsCaller(holder.Username);
            if (owned)
            {
                holder.Delete();
            }
            return owned;
        }

        /// <summary>
        /// Frees each lock that its entry's session holds; true when all were.
        /// </summary>
        public static bool UnLockList(List<LockEntry> lockEntries)
        {
            return lockEntries.Select(e => UnLock(e)).ToList().All(u => u);
        }

        /// <summary>
        /// Locks what the entry names, for the caller (the legacy API's locks too).
        /// </summary>
        internal static LockResults Lock(LockEntry entry)
        {
            LockEntry holder = entry.Holder();
            if (holder != null && !IsCaller(holder.Username))
            {
                return new LockResults { ErrorMessage = holder.Describe() + " is locked by " + holder.Username };
            }
            if (holder == null)
            {
                holder = entry;
                holder.Username = DbLogon.Username;
                holder.SessionId = Guid.NewGuid().ToString("N");
                holder.LockedAt = DateTime.Now;
                holder.Save();
            }
            return new LockResults { LockEntry = holder, Locked = true, OwnLock = true };
        }

        private static OwnLockResults OwnLock(LockEntry lockEntry, LockEntry wanted)
        {
            LockEntry holder = wanted.Holder();
            string error = (lockEntry == null) ? "No lock was given"
                : (lockEntry.Name != wanted.Name) ? "The lock given is not the lock of " + wanted.Describe()
                : (holder == null) ? wanted.Describe() + " is not locked"
                : (holder.SessionId != lockEntry.SessionId) ? wanted.Describe() + " is locked by " + holder.Username + (IsCaller(holder.Username) ? " in another session" : "")
                : null;
            return new OwnLockResults { OwnLock = error == null, ErrorMessage = error };
        }

        /// <summary>
        /// The lock that the parameters name: an order or quote by its full number, a record by its own lock, any other
        /// by the parameters given.
        /// </summary>
        private static LockEntry Entry(LockType lockType, object param1, object param2, object param3)
        {
            List<string> numbers = new[] { param1, param2, param3 }.Where(p => p != null).Select(p => (p is ILockable) ? ((ILockable)p).ToLockEntry().Number : Convert.ToString(p)).ToList();
            if (lockType == LockType.Order || lockType == LockType.Quote)
            {
                return LockEntry.For((lockType == LockType.Order) ? OrderTypeFlag.ORDER : OrderTypeFlag.QUOTE, numbers.FirstOrDefault(), 0);
            }
            return new LockEntry(lockType, null, null, 0, null, "", true, string.Join(" ", numbers), 0, "");
        }

        internal static bool IsCaller(string username)
        {
            return string.Equals(username, DbLogon.Username, StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>
    /// The outcome of a lock: the lock held, or why it was refused.
    /// </summary>
    public partial class LockResults
    {
        public LockEntry LockEntry { get; set; }
        public bool Locked { get; set; }
        public bool OwnLock { get; set; }
        public string ErrorMessage { get; set; }

        public bool IsError
        {
            get
            {
                return !Locked;
            }
        }

        public static OperationResponseList LockResultToMOR(LockResults lockResults)
        {
            OperationResponseList result = new OperationResponseList();
            if (lockResults.IsError)
            {
                result.Add(true, lockResults.ErrorMessage);
            }
            return result;
        }
    }

    public partial class OwnLockResults
    {
        public bool OwnLock { get; set; }
        public string ErrorMessage { get; set; }
    }

    /// <summary>
    /// Who holds a lock.
    /// </summary>
    public partial class LockOwner
    {
        public string Username { get; set; }
        public DateTime? LockedAt { get; set; }
    }
}
