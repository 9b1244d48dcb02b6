// Stand-in for the RFMS library (Rfms.BusinessLogic.Accounting.Reports): the general ledger's trial balance, balance
// sheet and statement of income for a month, from the journal entries of the accounts under the chosen headers of a
// general ledger configuration (none chosen: every account).
using Rfms.Model.Common;
using Rfms.Model.Composite;
using Rfms.Model.Find;
using Rfms.Model.Types;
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
            return Rows(LedgerPeriod.Through(Date.LastDayOfMonth(trialBalanceDate), GLHAct.AccountCodesOf(filterForGLHeaderSeqNums)), null, combineStores, e => e.TransactionDate >= first).Where(r => !ignoreZeroBalance || r.EndingBalance != 0).ToList();
        }
    }

    public partial class BalanceSheetRow
    {
        /// <summary>
        /// The balances at the end of the date's month.
        /// </summary>
        public static List<BalanceSheetRow> GetBalanceSheet(List<int> filterForGLHeaderSeqNums, Date trialBalanceDate, bool combineStores)
        {
            return Rows(LedgerPeriod.Through(Date.LastDayOfMonth(trialBalanceDate), GLHAct.AccountCodesOf(filterForGLHeaderSeqNums)), null, combineStores);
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
