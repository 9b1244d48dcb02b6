// Stand-in for the RFMS library (Rfms.BusinessLogic.Accounting.Reports): the balance sheet, from the journal entries.
using Rfms.BusinessLogic.Accounting.Journal;
using Rfms.Model.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rfms.BusinessLogic.Accounting.Reports
{
    /// <summary>
    /// An asset, liability or equity account's balance (a credit balance of a liability or equity is positive); each
    /// store ends with its net income (income less expenses) as equity.
    /// </summary>
    public partial class BalanceSheetRow
    {
        public string AccountCode { get; set; }
        public string Description { get; set; }
        public GLAccountType AccountType { get; set; }
        public int Store { get; set; }
        public double Balance { get; set; }

        /// <summary>
        /// The balances the close would leave: the closed entries and the close's.
        /// </summary>
        public static List<BalanceSheetRow> GetBalanceSheet(JournalClose journalClose, List<int> storeNumbers, bool combineStoreData)
        {
            List<BalanceSheetRow> rows = new List<BalanceSheetRow>();
            foreach (IGrouping<int, IGrouping<Tuple<string, int>, JournalEntry>> store in Ledger.ByAccount(journalClose.BeginningBalances.Concat(journalClose.PreliminaryJournals), storeNumbers, combineStoreData).GroupBy(g => g.Key.Item2))
            {
                double netIncome = 0;
                foreach (IGrouping<Tuple<string, int>, JournalEntry> entries in store)
                {
                    AccountCode account = Ledger.Account(entries.Key.Item1);
                    if (account.AccountType == GLAccountType.Income || account.AccountType == GLAccountType.Expense)
                    {
                        netIncome -= Ledger.Net(entries);
                    }
                    else
                    {
                        rows.Add(new BalanceSheetRow { AccountCode = account.Code, Description = account.Description, AccountType = account.AccountType, Store = store.Key, Balance = Rfms.Model.Common.AccountCode.Sign(account.AccountType) * Ledger.Net(entries) });
                    }
                }
                rows.Add(new BalanceSheetRow { Description = "Net Income", AccountType = GLAccountType.Equity, Store = store.Key, Balance = Math.Round(netIncome, 2) });
            }
            return rows;
        }
    }
}
