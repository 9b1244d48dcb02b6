// Stand-in for the RFMS library (Rfms.BusinessLogic.Accounting.Reports): the trial balance, from the journal entries.
using Rfms.BusinessLogic.Accounting.Journal;
using Rfms.Model.Common;
using Rfms.Utility;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rfms.BusinessLogic.Accounting.Reports
{
    /// <summary>
    /// An account's balance before the close (debits positive), the close's debits and credits, and its balance after.
    /// </summary>
    public partial class TrialBalanceDataRow
    {
        public string AccountCode { get; set; }
        public string Description { get; set; }
        public int Store { get; set; }
        public double BeginningBalance { get; set; }
        public double Debits { get; set; }
        public double Credits { get; set; }
        public double EndingBalance { get; set; }

        /// <summary>
        /// The rows, or as CSV (a CSVOutputClass) when asked.
        /// </summary>
        public static object GetTrialBalance(JournalClose journalClose, List<int> storeNumbers, bool combineStoreData, bool isFormatCsv)
        {
            List<JournalEntry> current = journalClose.PreliminaryJournals;
            HashSet<JournalEntry> closing = new HashSet<JournalEntry>(current);
            List<TrialBalanceDataRow> rows = Ledger.ByAccount(journalClose.BeginningBalances.Concat(current), storeNumbers, combineStoreData).Select(g =>
            {
                TrialBalanceDataRow row = new TrialBalanceDataRow { AccountCode = g.Key.Item1, Description = Ledger.Account(g.Key.Item1).Description, Store = g.Key.Item2 };
                row.BeginningBalance = Ledger.Net(g.Where(e => !closing.Contains(e)));
                row.Debits = Math.Round(g.Where(e => closing.Contains(e)).Sum(e => e.Debit), 2);
                row.Credits = Math.Round(g.Where(e => closing.Contains(e)).Sum(e => e.Credit), 2);
                row.EndingBalance = Math.Round(row.BeginningBalance + row.Debits - row.Credits, 2);
                return row;
            }).ToList();
            if (!isFormatCsv)
            {
                return rows;
            }
            CSVOutputClass csv = new CSVOutputClass();
            rows.ForEach(r => csv.WriteRow(r));
            return csv;
        }
    }
}
