// Stand-in for the RFMS library (Rfms.BusinessLogic.Accounting.Reports): the general ledger's trial balance, balance
// sheet and statement of income for a month, from the journal entries of the accounts under the chosen headers of a
// general ledger configuration (none chosen: every account).
using Rfms.Model.Common;
using Rfms.Model.Composite;
using Rfms.Model.Find;
using Rfms.Model.Types;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rfms.BusinessLogic.Accounting.Reports
{
    internal static class LedgerPeriod
    {
        /// <summary>
        /// The entries of the accounts (null: all) dated up to the day.
        /// </summary>
        public static List<JournalEntry> Through(Date day, List<string> accountCodes)
        {
            return JournalEntry.List().Where(e => e.TransactionDate != null && e.TransactionDate <= day && (accountCodes == null || accountCodes.Contains(e.AccountCode))).ToList();
        }
    }

    public partial class TrialBalanceDataRow
    {
        /// <summary>
        /// The accounts' balances before the date's month, its debits and credits and the balances after; without the
        /// accounts that end at 0 when asked.
        /// </summary>
        public static List<TrialBalanceDataRow> GetTrialBalance(List<int> filterForGLHeaderSeqNums, Date trialBalanceDate, bool combineStores, bool ignoreZeroBalance)
        {
            Date first = Date.LastDayOfMonth_LastMonth(trialBalanceDate).AddDays(1);
            return Ledger.ByAccount(LedgerPeriod.Through(Date.LastDayOfMonth(trialBalanceDate), GLHAct.AccountCodesOf(filterForGLHeaderSeqNums)), null, combineStores).Select(g =>
            {
                TrialBalanceDataRow row = new TrialBalanceDataRow { AccountCode = g.Key.Item1, Description = Ledger.Account(g.Key.Item1).Description, Store = g.Key.Item2 };
                row.BeginningBalance = Ledger.Net(g.Where(e => e.TransactionDate < first));
                row.Debits = Math.Round(g.Where(e => e.TransactionDate >= first).Sum(e => e.Debit), 2);
                row.Credits = Math.Round(g.Where(e => e.TransactionDate >= first).Sum(e => e.Credit), 2);
                row.EndingBalance = Math.Round(row.BeginningBalance + row.Debits - row.Credits, 2);
                return row;
            }).Where(r => !ignoreZeroBalance || r.EndingBalance != 0).ToList();
        }
    }

    public partial class BalanceSheetRow
    {
        /// <summary>
        /// The balances at the end of the date's month.
        /// </summary>
        public static List<BalanceSheetRow> GetBalanceSheet(List<int> filterForGLHeaderSeqNums, Date trialBalanceDate, bool combineStores)
        {
            List<BalanceSheetRow> rows = new List<BalanceSheetRow>();
            foreach (IGrouping<int, IGrouping<Tuple<string, int>, JournalEntry>> store in Ledger.ByAccount(LedgerPeriod.Through(Date.LastDayOfMonth(trialBalanceDate), GLHAct.AccountCodesOf(filterForGLHeaderSeqNums)), null, combineStores).GroupBy(g => g.Key.Item2))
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

    public partial class GeneralLedgerStatementofIncomeReport
    {
        /// <summary>
        /// The income and expenses of the find's period (its stores; the accounts of the configuration when one is
        /// given), with the year to date of the period's end.
        /// </summary>
        public GeneralLedgerStatementofIncomeReport(JournalFind find, GeneralLedgerConfigurationComposite configuration, bool combineStores)
            : this(find.TransDate.To, Period(find, configuration, true), Period(find, configuration, false), find.Stores, combineStores)
        {
        }

        private static List<JournalEntry> Period(JournalFind find, GeneralLedgerConfigurationComposite configuration, bool inPeriod)
        {
            return LedgerPeriod.Through(find.TransDate.To, (configuration == null) ? null : configuration.AccountCodes).Where(e => (e.TransactionDate >= find.TransDate.From) == inPeriod).ToList();
        }
    }
}
