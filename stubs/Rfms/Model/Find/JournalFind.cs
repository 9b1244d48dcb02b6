// Stand-in for the RFMS library (Rfms.Model.Find): the criteria of the journal reports, and the journal report that
// lists the entries they choose.
using Rfms.BusinessLogic.Accounting.Journal;
using Rfms.BusinessLogic.Accounting.Reports;
using Rfms.Model.Common;
using Rfms.Model.Types;
using System.Collections.Generic;
using System.Linq;

namespace Rfms.Model.Find
{
    /// <summary>
    /// Entries of the stores and account codes (none: all) dated in the range, imported or not (null: both).
    /// </summary>
    public partial class JournalFind
    {
        public List<int> Stores { get; set; }
        public List<string> AccountCodes { get; set; }
        public ValueRange<Date> TransactionDate { get; set; }
        public bool? Imported { get; set; }
        public bool CombineStores { get; set; }
        public bool PrintBeginningBalances { get; set; }
    }

    public partial class JournalInformationFind
    {
        /// <summary>
        /// The entries of the close that the find chooses.
        /// </summary>
        public List<JournalInformationDataRow> GeneratePreliminaryCloseReport(JournalClose journalClose, JournalFind find)
        {
            return JournalInformationDataRow.List(Filter(journalClose.PreliminaryJournals, find.Stores, find.AccountCodes, find.TransactionDate, find.Imported), find.CombineStores);
        }

        /// <summary>
        /// The closed entries chosen, after a beginning balance per account (and store) of the closed entries before the
        /// range when asked.
        /// </summary>
        public List<JournalInformationDataRow> GetJournalInformation(List<int> stores, List<string> accountCodes, ValueRange<Date> transactionDate, bool? imported, bool combineStores, bool printBeginningBalances)
        {
            List<JournalEntry> closed = JournalEntry.ListClosed();
            List<JournalInformationDataRow> rows = new List<JournalInformationDataRow>();
            if (printBeginningBalances)
            {
                Date from = (transactionDate == null) ? null : transactionDate.From;
                List<JournalEntry> before = Filter(closed, stores, accountCodes, null, imported).Where(e => from != null && e.TransactionDate < from).ToList();
                rows.AddRange(JournalInformationDataRow.BeginningBalances(before, combineStores));
            }
            rows.AddRange(JournalInformationDataRow.List(Filter(closed, stores, accountCodes, transactionDate, imported), combineStores));
            return rows;
        }

        private static List<JournalEntry> Filter(List<JournalEntry> entries, List<int> stores, List<string> accountCodes, ValueRange<Date> range, bool? imported)
        {
            return entries.Where(e => (stores == null || stores.Count == 0 || stores.Contains(e.Store))
                && (accountCodes == null || accountCodes.Count == 0 || accountCodes.Contains(e.AccountCode))
                && (range == null || Date.InRange(e.TransactionDate, range.From, range.To))
                && (imported == null || e.Imported == imported.Value)).ToList();
        }
    }
}
