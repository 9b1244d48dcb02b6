// Stand-in for the RFMS library (Rfms.Model.GridDataSources): the rows of a checking account's register, computed
// from its checks (Check table) and its other bank transactions (BankTransaction table) with the running balance, and
// the register rows of the month-end banking report; the journal query's rows (every journal entry the find chooses)
// and the month-end accounts receivable, aged from the stored orders and receipts (see Receivables).
using Newtonsoft.Json;
using Rfms.BusinessLogic.Accounting.AR;
using Rfms.Model.Common;
using Rfms.Model.Find;
using Rfms.Model.Types;
using Rfms.Resolvers;
using Rfms.Utility;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rfms.Model.GridDataSources
{
    public partial class BankingDataRow
    {
        public const string CHECK = "Check";
        public const string ONLINE = "Online";

        /// <summary>
        /// The SeqNum of the row's check (Type Check or Online) or bank transaction.
        /// </summary>
        public int GridId { get; set; }
        public string Type { get; set; }
        public Date Date { get; set; }
        public string Payee { get; set; }
        public string AccountCode { get; set; }
        public double Payment { get; set; }
        public double Deposit { get; set; }
        public double Balance { get; set; }
        public bool Cleared { get; set; }
        public Date ReconciledDate { get; set; }
        public bool Voided { get; set; }

        [JsonIgnore]
        public bool IsCheck
        {
            get
            {
                return Type == CHECK || Type == ONLINE;
            }
        }

        [JsonIgnore]
        public bool IsReconciled
        {
            get
            {
                return ReconciledDate != null && !ReconciledDate.IsBlank;
            }
        }

        /// <summary>
        /// What the row adds to the balance (nothing when void).
        /// </summary>
        [JsonIgnore]
        public double Net
        {
            get
            {
                return Voided ? 0 : Math.Round(Deposit - Payment, 2);
            }
        }

        /// <summary>
        /// The account's register (by its account number) by date, deposits before payments, with the balance after
        /// each row.
        /// </summary>
        public static List<BankingDataRow> Register(string checkingAccount)
        {
            List<BankingDataRow> rows = Check.List().Where(c => c.CheckingAccount == checkingAccount).Select(c => new BankingDataRow
            {
                GridId = c.SeqNum, Type = c.Online ? ONLINE : CHECK, CheckNumber = c.Online ? "" : c.CheckNumber.ToString(), Date = c.CheckDate, Payee = c.PayeeName, AccountCode = c.AccountCode,
                Payment = c.Amount, Cleared = c.Cleared, ReconciledDate = c.ReconciledDate, Voided = c.Voided
            }).ToList();
            rows.AddRange(BankTransaction.List().Where(t => t.CheckingAccount == checkingAccount).Select(t => new BankingDataRow
            {
                GridId = t.SeqNum, Type = t.Type, CheckNumber = "", Date = t.Date, Payee = t.Payee, AccountCode = t.AccountCode,
                Payment = Math.Max(-t.Amount, 0), Deposit = Math.Max(t.Amount, 0), Cleared = t.Cleared, ReconciledDate = t.ReconciledDate
            }));
            rows = rows.OrderBy(r => r.Date).ThenBy(r => r.Deposit > 0 ? 0 : 1).ThenBy(r => r.IsCheck ? 1 : 0).ThenBy(r => r.GridId).ToList();
            double balance = 0;
            foreach (BankingDataRow row in rows)
            {
                balance = Math.Round(balance + row.Net, 2);
                row.Balance = balance;
            }
            return rows;
        }

        public static double EndingBalance(string checkingAccount)
        {
            return Math.Round(Register(checkingAccount).Sum(r => r.Net), 2);
        }

        /// <summary>
        /// The register rows the find chooses (see BankingFindType).
        /// </summary>
        public static List<BankingDataRow> List(CheckingAccount checkingAccount, BankingFind find)
        {
            return Register(checkingAccount.AccountNumber).Where(r => find.FindType == BankingFindType.All
                || (find.FindType == BankingFindType.Outstanding && !r.IsReconciled && !r.Voided && (find.StatementEndingDate == null || r.Date <= find.StatementEndingDate))
                || (find.FindType == BankingFindType.Search && (find.DateRange == null || Date.InRange(r.Date, find.DateRange.From, find.DateRange.To))
                    && (r.Payee ?? "").IndexOf(find.Payee ?? "", StringComparison.OrdinalIgnoreCase) >= 0)).ToList();
        }

        /// <summary>
        /// Marks the row's check or transaction cleared (or not) and reconciled on the date (null: not yet).
        /// </summary>
        public OperationResponseList SetCleared(string checkingAccount, bool cleared, Date reconciledDate)
        {
            OperationResponseList result = new OperationResponseList(ModelOperation.Edit, false, this);
            Check check = IsCheck ? Check.Get(checkingAccount, GridId) : null;
            BankTransaction transaction = IsCheck ? null : BankTransaction.Get(GridId);
            if (check != null)
            {
                check.Cleared = cleared;
                check.ReconciledDate = reconciledDate;
                result.AddResults(check.Save());
            }
            else if (transaction != null && transaction.CheckingAccount == checkingAccount)
            {
                transaction.Cleared = cleared;
                transaction.ReconciledDate = reconciledDate;
                result.AddResults(transaction.Save());
            }
            else
            {
                result.AddResult("GridId", Type + " " + GridId + " was not found in the register of " + checkingAccount);
            }
            return result;
        }
    }

    public partial class BankingMonthEndReportDataRow : BankingDataRow
    {
        public string CheckingAccount { get; set; }

        public static List<BankingMonthEndReportDataRow> List(BankingFind find, List<CheckingAccount> checkingAccounts)
        {
            List<BankingMonthEndReportDataRow> rows = new List<BankingMonthEndReportDataRow>();
            foreach (CheckingAccount account in checkingAccounts)
            {
                foreach (BankingDataRow row in List(account, find))
                {
                    BankingMonthEndReportDataRow reportRow = new BankingMonthEndReportDataRow { CheckingAccount = account.AccountNumber };
                    Utilities.Populate(row, reportRow);
                    rows.Add(reportRow);
                }
            }
            return rows;
        }
    }

    public partial class JournalDataRow
    {
        public int SeqNum { get; set; }
        public Date TransactionDate { get; set; }
        public string AccountCode { get; set; }
        public string AccountDescription { get; set; }
        public string SubAccount { get; set; }
        public int Store { get; set; }
        public double Debit { get; set; }
        public double Credit { get; set; }
        public string Description { get; set; }
        public int BatchNumber { get; set; }
        public bool Imported { get; set; }
        public string OperatorId { get; set; }

        /// <summary>
        /// The entries (open and closed) of the find's stores, account codes, dates and import, by date.
        /// </summary>
        public static List<JournalDataRow> List(JournalFind find)
        {
            Dictionary<string, string> descriptions = AccountCodeResolver.GetAccountCodesDct(null);
            return JournalInformationFind.Filter(JournalEntry.List(), find.Stores, find.AccountCodes, find.TransactionDate, find.Imported)
                .OrderBy(e => e.TransactionDate).ThenBy(e => e.SeqNum)
                .Select(e =>
                {
                    string description;
                    descriptions.TryGetValue(e.AccountCode ?? "", out description);
                    return new JournalDataRow { SeqNum = e.SeqNum, TransactionDate = e.TransactionDate, AccountCode = e.AccountCode, AccountDescription = description, SubAccount = e.SubAccount, Store = e.Store, Debit = e.Debit, Credit = e.Credit, Description = e.Description, BatchNumber = e.BatchNumber, Imported = e.Imported, OperatorId = e.OperatorId };
                }).ToList();
        }
    }

    /// <summary>
    /// An order's balance on the ending date, aged in periods of IntoDays.
    /// </summary>
    public partial class MonthEndAccountsReceivableDataRow : StatementDataRow
    {
        public int Store { get; set; }

        /// <summary>
        /// The orders owing on the ending date (today when not given) of the customers (accounts; none: all), aged from
        /// the order date (agingDateOptions 1: from the end of its month) in periods of intoDays (30), at least
        /// fromDays (0) and at most maxDays old; only the billed orders when validInvoicesOnly; with the customers'
        /// names when addCustomer.
        /// </summary>
        public static List<MonthEndAccountsReceivableDataRow> List(Date endingDate, List<int> accounts, int? agingDateOptions, int? intoDays, int? fromDays, int? maxDays, bool validInvoicesOnly, bool addCustomer)
        {
            int period = Math.Max(intoDays ?? 30, 1);
            Date day = (endingDate == null || endingDate.IsBlank) ? Date.Now : endingDate;
            List<MonthEndAccountsReceivableDataRow> rows = new List<MonthEndAccountsReceivableDataRow>();
            foreach (ArItem item in Receivables.Items(day).Where(i => i.Balance != 0 && (!validInvoicesOnly || i.Order.Billed) && (accounts.Count == 0 || accounts.Contains(i.CustSeqNum))))
            {
                Date from = (agingDateOptions == 1) ? Date.LastDayOfMonth(item.OrderDate) : item.OrderDate;
                int days = (int)(day.Value - from.Value).TotalDays;
                if (days < (fromDays ?? 0) || (maxDays != null && days > maxDays.Value))
                {
                    continue;
                }
                MonthEndAccountsReceivableDataRow row = new MonthEndAccountsReceivableDataRow();
                Utilities.Populate(item, row);
                row.CustomerName = addCustomer ? item.CustomerName : null;
                row.Age(days, period);
                rows.Add(row);
            }
            return rows;
        }
    }
}
