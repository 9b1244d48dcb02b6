// Stand-in for the RFMS library (Rfms.BusinessLogic.Accounting.Reports): the general ledger reports, made from the
// journal entries' sums by account code and store (0 when the stores are combined); and the receipt recap: the
// receipts a find chooses, totalled by payment type (and store).
using Rfms.BusinessLogic.Accounting.AR;
using Rfms.BusinessLogic.Accounting.Journal;
using Rfms.BusinessLogic.Accounting.MonthEnd;
using Rfms.Model.Common;
using Rfms.Model.Find;
using Rfms.Model.GridDataSources;
using Rfms.Model.Types;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rfms.BusinessLogic.Accounting.Reports
{
    internal static class Ledger
    {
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

        public static object GetTrialBalance(JournalClose journalClose, List<int> storeNumbers, bool combineStoreData, bool isFormatCsv)
        {
            List<JournalEntry> current = journalClose.PreliminaryJournals;
            HashSet<JournalEntry> closing = new HashSet<JournalEntry>(current);
            List<TrialBalanceDataRow> rows = Rows(journalClose.BeginningBalances.Concat(current), storeNumbers, combineStoreData, e => closing.Contains(e));
            return isFormatCsv ? (object)MonthEndOrder.Csv(rows) : rows;
        }

        /// <summary>
        /// The balances before the entries that inPeriod takes, their debits and credits, and the balances after.
        /// </summary>
        internal static List<TrialBalanceDataRow> Rows(IEnumerable<JournalEntry> entries, List<int> stores, bool combineStores, Func<JournalEntry, bool> inPeriod)
        {
            return Ledger.ByAccount(entries, stores, combineStores).Select(g =>
            {
                TrialBalanceDataRow row = new TrialBalanceDataRow { AccountCode = g.Key.Item1, Description = Ledger.Account(g.Key.Item1).Description, Store = g.Key.Item2 };
                row.BeginningBalance = Ledger.Net(g.Where(e => !inPeriod(e)));
                row.Debits = Math.Round(g.Where(inPeriod).Sum(e => e.Debit), 2);
                row.Credits = Math.Round(g.Where(inPeriod).Sum(e => e.Credit), 2);
                row.EndingBalance = Math.Round(row.BeginningBalance + row.Debits - row.Credits, 2);
                return row;
            }).ToList();
        }
    }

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
            return Rows(journalClose.BeginningBalances.Concat(journalClose.PreliminaryJournals), storeNumbers, combineStoreData);
        }

        internal static List<BalanceSheetRow> Rows(IEnumerable<JournalEntry> journal, List<int> stores, bool combineStores)
        {
            List<BalanceSheetRow> rows = new List<BalanceSheetRow>();
            foreach (IGrouping<int, IGrouping<Tuple<string, int>, JournalEntry>> store in Ledger.ByAccount(journal, stores, combineStores).GroupBy(g => g.Key.Item2))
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

    /// <summary>
    /// The receipts of a payment type in a store (0 when not grouped by store).
    /// </summary>
    public partial class ReceiptRecapLine
    {
        public int Store { get; set; }
        public string Type { get; set; }
        public int Count { get; set; }
        public double Amount { get; set; }
    }

    public partial class ReceiptRecapReport
    {
        protected ReceiptRecapReport()
        {
        }

        /// <summary>
        /// The totals, with the receipts themselves when showPaymentDetails (each is allocated to its order: the stand-in
        /// has no receipts on account to show apart).
        /// </summary>
        public ReceiptRecapReport(ReceiptFind find, bool groupByStore, bool showPaymentDetails, bool allocatedDetails)
        {
            List<ReceiptFindDataRow> receipts = ReceiptFindDataRow.List(find, false);
            Totals = receipts.GroupBy(r => Tuple.Create(groupByStore ? r.Store : 0, r.Type ?? "")).OrderBy(g => g.Key.Item1).ThenBy(g => g.Key.Item2)
                .Select(g => new ReceiptRecapLine { Store = g.Key.Item1, Type = g.Key.Item2, Count = g.Count(), Amount = Math.Round(g.Sum(r => r.Amount), 2) }).ToList();
            Details = showPaymentDetails ? receipts : new List<ReceiptFindDataRow>();
            Total = Math.Round(receipts.Sum(r => r.Amount), 2);
        }

        public List<ReceiptRecapLine> Totals { get; set; }
        public List<ReceiptFindDataRow> Details { get; set; }
        public double Total { get; set; }
    }
}
