// Stand-in for the RFMS library (Rfms.BusinessLogic.Accounting.Journal): closing the general ledger journal for a
// month. A close runs in a session the client keeps (the stand-in database keeps it in its JournalSession table) from
// its start through its preliminary reports to its save or abort. The stand-in has no inventory adjustments or sales
// tax postings to add to a close.
using Rfms.Database;
using Rfms.Model;
using Rfms.Model.Common;
using Rfms.Model.Types;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace Rfms.BusinessLogic.Accounting.Journal
{
    /// <summary>
    /// A soft close closes the journal (JournalDate) but leaves the general ledger period open.
    /// </summary>
    public partial class JournalCloseParameters
    {
        public bool IncludeInventoryAdjustments { get; set; }
        public bool SubAccountInventory { get; set; }
        public double SalesTaxLiability { get; set; }
        public bool SoftClose { get; set; }
    }

    public partial class JournalSession : Record<JournalSession>
    {
        [Key]
        public string SessionId { get; set; }
        public Date CloseDate { get; set; }
        public string Username { get; set; }
        public JournalCloseParameters Parameters { get; set; }
    }

    public partial class JournalBatchResponse
    {
        public int BatchNumber { get; set; }
    }

    public partial class JournalClose
    {
        /// <summary>
        /// A close of the month after the general ledger date (with none: of last month).
        /// </summary>
        public JournalClose(JournalCloseParameters parameters)
        {
            Date closed = DbLogon.SystemConfiguration.AccountingSettings.GeneralLedgerDate;
            DateTime month = (closed == null || closed.IsBlank) ? DateTime.Today.AddMonths(-1) : closed.Value.AddDays(1);
            Parameters = parameters;
            CloseDate = new Date(new DateTime(month.Year, month.Month, 1).AddMonths(1).AddDays(-1));
        }

        public JournalCloseParameters Parameters { get; set; }
        public Date CloseDate { get; set; }
        public JournalSession Session { get; set; }

        /// <summary>
        /// The open entries the close takes in: dated after the general ledger date through the close date.
        /// </summary>
        public List<JournalEntry> PreliminaryJournals
        {
            get
            {
                Date closed = DbLogon.SystemConfiguration.AccountingSettings.GeneralLedgerDate;
                return JournalEntry.List().Where(e => e.TransactionDate != null && e.TransactionDate > closed && e.TransactionDate <= CloseDate).ToList();
            }
        }

        /// <summary>
        /// The closed entries, whose sums are the accounts' balances before the close.
        /// </summary>
        public List<JournalEntry> BeginningBalances
        {
            get
            {
                return JournalEntry.ListClosed();
            }
        }

        public double Debits
        {
            get
            {
                return Math.Round(PreliminaryJournals.Sum(e => e.Debit), 2);
            }
        }

        public double Credits
        {
            get
            {
                return Math.Round(PreliminaryJournals.Sum(e => e.Credit), 2);
            }
        }

        /// <summary>
        /// One close of a month at a time.
        /// </summary>
        public OperationResponseList StartClose()
        {
            OperationResponseList result = new OperationResponseList(ModelOperation.Edit, false, "JournalClose");
            if (JournalSession.List().Any(s => CloseDate.Equals(s.CloseDate)))
            {
                result.AddResult("CloseDate", "A journal close of " + CloseDate + " is already in progress");
            }
            return result;
        }

        public JournalSession SaveSession()
        {
            Session = new JournalSession { SessionId = Guid.NewGuid().ToString("N"), CloseDate = CloseDate, Username = DbLogon.Username, Parameters = Parameters };
            Session.Save();
            return Session;
        }

        /// <summary>
        /// The close of a session still in progress; null when there is none.
        /// </summary>
        public static JournalClose RestoreSession(JournalSession data)
        {
            JournalSession session = (data == null) ? null : JournalSession.Get(data.SessionId);
            return (session == null) ? null : new JournalClose(session.Parameters) { CloseDate = session.CloseDate, Session = session };
        }

        public void AbortClose()
        {
            if (Session != null)
            {
                Session.Delete();
            }
        }

        /// <summary>
        /// Ends every close session of the date (null: all), whoever holds it.
        /// </summary>
        public static void ForceCancelJournalClose(Date closeDate)
        {
            foreach (JournalSession session in JournalSession.List().Where(s => closeDate == null || closeDate.Equals(s.CloseDate)))
            {
                session.Delete();
            }
        }

        /// <summary>
        /// Closes the journal (and, unless a soft close, the general ledger) through the close date when it balances.
        /// </summary>
        public OperationResponseList SaveClose()
        {
            OperationResponseList result = new OperationResponseList(ModelOperation.Save, false, "JournalClose");
            if (Debits != Credits)
            {
                result.AddResult("JournalClose", "The journal is out of balance: debits " + Debits + ", credits " + Credits);
                return result;
            }
            DbLogon.SystemConfiguration.AccountingSettings.JournalDate = CloseDate;
            if (!Parameters.SoftClose)
            {
                DbLogon.SystemConfiguration.AccountingSettings.GeneralLedgerDate = CloseDate;
            }
            DbLogon.SaveSystemConfiguration();
            AbortClose();
            return result;
        }
    }
}
