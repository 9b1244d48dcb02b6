// Stand-in for the RFMS library (Rfms.BusinessLogic.Accounting.Reports): the general ledger reports' rows of journal
// entries, and the sums by account code and store (0 when the stores are combined) that every general ledger report
// is made from.
using Rfms.BusinessLogic.Accounting.AR;
using Rfms.Model.Common;
using Rfms.Model.Types;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rfms.BusinessLogic.Accounting.Reports
{
    internal static class Ledger
    {
        /// <summary>
        /// The entries of the stores by account code and store, store by store.
        /// </summary>
        public static List<IGrouping<Tuple<string, int>, JournalEntry>> ByAccount(IEnumerable<JournalEntry> entries, List<int> stores, bool combineStores)
        {
            return entries.Where(e => Receivables.InStores(e.Store, stores)).GroupBy(e => Tuple.Create(e.AccountCode ?? "", combineStores ? 0 : e.Store))
                .OrderBy(g => g.Key.Item2).ThenBy(g => g.Key.Item1).ToList();
        }

        /// <summary>
        /// Debits less credits.
        /// </summary>
        public static double Net(IEnumerable<JournalEntry> entries)
        {
            return Math.Round(entries.Sum(e => e.Debit - e.Credit), 2);
        }

        public static AccountCode Account(string code)
        {
            return AccountCode.Get(code) ?? new AccountCode { Code = code };
        }
    }

    public partial class JournalInformationDataRow
    {
        public string AccountCode { get; set; }
        public string AccountDescription { get; set; }
        public int Store { get; set; }
        public Date TransactionDate { get; set; }
        public int BatchNumber { get; set; }
        public string Description { get; set; }
        public double Debit { get; set; }
        public double Credit { get; set; }

        internal static List<JournalInformationDataRow> List(List<JournalEntry> entries, bool combineStores)
        {
            return entries.OrderBy(e => e.AccountCode).ThenBy(e => combineStores ? 0 : e.Store).ThenBy(e => e.TransactionDate).ThenBy(e => e.SeqNum)
                .Select(e => new JournalInformationDataRow { AccountCode = e.AccountCode, AccountDescription = Ledger.Account(e.AccountCode).Description, Store = combineStores ? 0 : e.Store, TransactionDate = e.TransactionDate, BatchNumber = e.BatchNumber, Description = e.Description, Debit = e.Debit, Credit = e.Credit })
                .ToList();
        }

        internal static List<JournalInformationDataRow> BeginningBalances(List<JournalEntry> entries, bool combineStores)
        {
            return Ledger.ByAccount(entries, null, combineStores).Select(g =>
            {
                double net = Ledger.Net(g);
                return new JournalInformationDataRow { AccountCode = g.Key.Item1, AccountDescription = Ledger.Account(g.Key.Item1).Description, Store = g.Key.Item2, Description = "Beginning Balance", Debit = Math.Max(net, 0), Credit = Math.Max(-net, 0) };
            }).ToList();
        }
    }
}
