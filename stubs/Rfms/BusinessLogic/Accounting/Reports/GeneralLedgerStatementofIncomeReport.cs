// Stand-in for the RFMS library (Rfms.BusinessLogic.Accounting.Reports): the statement of income, from the journal
// entries.
using Rfms.Model.Common;
using Rfms.Model.Types;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rfms.BusinessLogic.Accounting.Reports
{
    /// <summary>
    /// An income (credits positive) or expense (debits positive) account's amount in the period and in its year to date;
    /// each store ends with its net income.
    /// </summary>
    public partial class StatementofIncomeDataRow
    {
        public string AccountCode { get; set; }
        public string Description { get; set; }
        public GLAccountType AccountType { get; set; }
        public int Store { get; set; }
        public double Period { get; set; }
        public double YearToDate { get; set; }
    }

    public partial class GeneralLedgerStatementofIncomeReport
    {
        /// <summary>
        /// The period is the preliminary entries; the year to date adds the earlier entries of the close date's year.
        /// </summary>
        public GeneralLedgerStatementofIncomeReport(Date closeDate, List<JournalEntry> preliminaryJournals, List<JournalEntry> beginningBalances, List<int> storeNumbers, bool combineStoreData)
        {
            HashSet<JournalEntry> period = new HashSet<JournalEntry>(preliminaryJournals);
            IEnumerable<JournalEntry> year = beginningBalances.Where(e => e.TransactionDate.Value.Year == closeDate.Value.Year).Concat(preliminaryJournals);
            foreach (IGrouping<int, IGrouping<Tuple<string, int>, JournalEntry>> store in Ledger.ByAccount(year, storeNumbers, combineStoreData).GroupBy(g => g.Key.Item2))
            {
                StatementofIncomeDataRow net = new StatementofIncomeDataRow { Description = "Net Income", AccountType = GLAccountType.Income, Store = store.Key };
                foreach (IGrouping<Tuple<string, int>, JournalEntry> entries in store)
                {
                    AccountCode account = Ledger.Account(entries.Key.Item1);
                    if (account.AccountType == GLAccountType.Income || account.AccountType == GLAccountType.Expense)
                    {
                        double inPeriod = Ledger.Net(entries.Where(e => period.Contains(e)));
                        double toDate = Ledger.Net(entries);
                        int sign = AccountCode.Sign(account.AccountType);
                        StatementofIncomeDataRows.Add(new StatementofIncomeDataRow { AccountCode = account.Code, Description = account.Description, AccountType = account.AccountType, Store = store.Key, Period = sign * inPeriod, YearToDate = sign * toDate });
                        net.Period = Math.Round(net.Period - inPeriod, 2);
                        net.YearToDate = Math.Round(net.YearToDate - toDate, 2);
                    }
                }
                StatementofIncomeDataRows.Add(net);
            }
        }

        public List<StatementofIncomeDataRow> StatementofIncomeDataRows { get; set; } = new List<StatementofIncomeDataRow>();
    }
}
