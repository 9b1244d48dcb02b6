// Stand-in for the RFMS library (Rfms.BusinessLogic.Accounting.Checking): posting to a checking account's register (a
// check run's checks, a check written by hand, deposits, bank charges, transfers, voids), each posted to the journal
// as a batch against the account's AccountCode (its cash account); the bank reconciliation; a register row's details.
using Rfms.Database;
using Rfms.JsonModel.Common;
using Rfms.Model;
using Rfms.Model.Common;
using Rfms.Model.Composite;
using Rfms.Model.Flags;
using Rfms.Model.GridDataSources;
using Rfms.Model.Types;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;

namespace Rfms.BusinessLogic.Accounting.Checking
{
    /// <summary>
    /// What a posting did: its register row (with the balance after it), the account's ending balance, the batch.
    /// </summary>
    public partial class BankingTransactionReturnData
    {
        public BankingDataRow Transaction { get; set; }
        public double EndingBalance { get; set; }
        public int BatchNumber { get; set; }
    }

    public partial class CheckRunReturnData
    {
        public List<CheckJsonModel> Checks { get; set; }
        public double EndingBalance { get; set; }
    }

    internal static class Register
    {
        /// <summary>
        /// The stored account the client named, the date (today when not given) and the amount, each checked.
        /// </summary>
        internal static CheckingAccount Account(CheckingAccount given, Date date, double amount, OperationResponseList result, out Date day)
        {
            CheckingAccount account = CheckingAccount.Find(given);
            day = (date == null || date.IsBlank) ? Date.Now : date;
            if (account == null)
            {
                result.AddResult("CheckingAccount", "Checking account " + ((given == null) ? "" : given.AccountNumber) + " was not found");
            }
            if (DbLogon.SystemConfiguration.AccountingSettings.PeriodClosed(day))
            {
                result.AddResult("Date", "The journal is closed for " + day);
            }
            if (amount <= 0)
            {
                result.AddResult("Amount", "An amount above 0 is needed");
            }
            return account;
        }

        internal static List<JournalBatchEntries> Entries(string debitCode, string creditCode, double amount, int store, string description)
        {
            return new List<JournalBatchEntries>
            {
                new JournalBatchEntries { AccountCode = debitCode, Store = store, Debit = amount, Description = description },
                new JournalBatchEntries { AccountCode = creditCode, Store = store, Credit = amount, Description = description }
            };
        }

        /// <summary>
        /// Posts the entries as a batch unless testing (then only their account codes are checked); 0 when not posted.
        /// </summary>
        internal static int Post(List<JournalBatchEntries> entries, Date date, string description, bool test, OperationResponseList result)
        {
            AccountCode.CheckStored(entries.Select(e => e.AccountCode), result);
            if (test || result.IsError)
            {
                return 0;
            }
            Tuple<int, OperationResponseList> posted = JournalBatchEntries.PostBatchJournal(entries, date, null, DbLogon.Username, description);
            result.AddResults(posted.Item2);
            return posted.Item1;
        }

        internal static BankingTransactionReturnData Return(string checkingAccount, bool isCheck, int gridId, int batchNumber)
        {
            List<BankingDataRow> rows = BankingDataRow.Register(checkingAccount);
            return new BankingTransactionReturnData { Transaction = rows.FirstOrDefault(r => r.IsCheck == isCheck && r.GridId == gridId), EndingBalance = rows.Select(r => r.Balance).LastOrDefault(), BatchNumber = batchNumber };
        }

        /// <summary>
        /// Saves a deposit to the account or a payment from it, posted against the parameters' account code.
        /// </summary>
        internal static Tuple<BankingTransactionReturnData, OperationResponseList> Transaction(string type, BankingDepositParameters parameters, bool payment)
        {
            OperationResponseList result = new OperationResponseList(ModelOperation.Create, false, type);
            Date day;
            CheckingAccount account = Account(parameters.CheckingAccount, parameters.Date, parameters.Amount, result, out day);
            string description = parameters.Description ?? type;
            int batch = result.IsError ? 0 : Post(payment ? Entries(parameters.AccountCode, account.AccountCode, parameters.Amount, parameters.Store, description) : Entries(account.AccountCode, parameters.AccountCode, parameters.Amount, parameters.Store, description), day, type, false, result);
            if (result.IsError)
            {
                return Tuple.Create((BankingTransactionReturnData)null, result);
            }
            BankTransaction transaction = new BankTransaction { CheckingAccount = account.AccountNumber, Type = type, Date = day, Amount = payment ? -parameters.Amount : parameters.Amount, Payee = description, AccountCode = parameters.AccountCode, Store = parameters.Store, BatchNumber = batch };
            result.AddResults(transaction.Save());
            return Tuple.Create(Return(account.AccountNumber, false, transaction.SeqNum, batch), result);
        }
    }

    /// <summary>
    /// A deposit of the amount, credited to AccountCode.
    /// </summary>
    public partial class BankingDepositParameters
    {
        public CheckingAccount CheckingAccount { get; set; }
        public Date Date { get; set; }
        public double Amount { get; set; }
        public string AccountCode { get; set; }
        public string Description { get; set; }
        public int Store { get; set; }
    }

    /// <summary>
    /// A bank charge of the amount, debited to (expense) AccountCode.
    /// </summary>
    public partial class BankChargeParameters : BankingDepositParameters
    {
    }

    public partial class BankingDeposit
    {
        private readonly BankingDepositParameters _parameters;

        public BankingDeposit(BankingDepositParameters parameters)
        {
            _parameters = parameters;
        }

        /// <summary>
        /// Debits the cash account, credits the deposit's account.
        /// </summary>
        public Tuple<BankingTransactionReturnData, OperationResponseList> PostBankingDeposit(bool test)
        {
            return Register.Transaction(BankTransaction.DEPOSIT, _parameters, false);
        }
    }

    public partial class BankCharge
    {
        private readonly BankChargeParameters _parameters;

        public BankCharge(BankChargeParameters parameters)
        {
            _parameters = parameters;
        }

        public Tuple<BankingTransactionReturnData, OperationResponseList> PostBankCharge()
        {
            return Register.Transaction(BankTransaction.BANK_CHARGE, _parameters, true);
        }
    }

    public partial class BankingTransferParameters
    {
        public CheckingAccount SourceCheckingAccount { get; set; }
        public CheckingAccount DestinationCheckingAccount { get; set; }
        public Date Date { get; set; }
        public double Amount { get; set; }
        public string Description { get; set; }
    }

    public partial class BankingTransferReturnData
    {
        [Newtonsoft.Json.JsonIgnore]
        public OperationResponseList OperationResponseList { get; set; }
        public string Reference { get; set; }
        public BankingDataRow Source { get; set; }
        public BankingDataRow Destination { get; set; }
        public int BatchNumber { get; set; }
    }

    public partial class BankingTransfer
    {
        private readonly BankingTransferParameters _parameters;

        /// <summary>
        /// A transfer (the stand-in database has no server transaction to post it in).
        /// </summary>
        public BankingTransfer(BankingTransferParameters parameters, SqlCommand command)
        {
            _parameters = parameters;
        }

        /// <summary>
        /// A payment from the source and a deposit to the destination sharing a reference, with one batch debiting the
        /// destination's cash account and crediting the source's.
        /// </summary>
        public BankingTransferReturnData PostTransfer(bool test)
        {
            BankingTransferReturnData data = new BankingTransferReturnData { OperationResponseList = new OperationResponseList(ModelOperation.Transfer, false, BankTransaction.TRANSFER) };
            OperationResponseList result = data.OperationResponseList;
            Date day;
            CheckingAccount source = Register.Account(_parameters.SourceCheckingAccount, _parameters.Date, _parameters.Amount, result, out day);
            CheckingAccount destination = CheckingAccount.Find(_parameters.DestinationCheckingAccount);
            if (destination == null)
            {
                result.AddResult("DestinationCheckingAccount", "The destination checking account was not found");
            }
            if (result.IsError)
            {
                return data;
            }
            data.Reference = "T" + (BankTransaction.List().Count(t => t.Type == BankTransaction.TRANSFER) / 2 + 1);
            string description = _parameters.Description ?? ("Transfer " + source.AccountNumber + " to " + destination.AccountNumber);
            data.BatchNumber = Register.Post(Register.Entries(destination.AccountCode, source.AccountCode, _parameters.Amount, 0, description), day, description, false, result);
            if (!result.IsError)
            {
                BankTransaction from = new BankTransaction { CheckingAccount = source.AccountNumber, Type = BankTransaction.TRANSFER, Date = day, Amount = -_parameters.Amount, Payee = description, AccountCode = destination.AccountCode, Reference = data.Reference, BatchNumber = data.BatchNumber };
                BankTransaction to = new BankTransaction { CheckingAccount = destination.AccountNumber, Type = BankTransaction.TRANSFER, Date = day, Amount = _parameters.Amount, Payee = description, AccountCode = source.AccountCode, Reference = data.Reference, BatchNumber = data.BatchNumber };
                result.AddResults(from.Save());
                result.AddResults(to.Save());
                data.Source = Register.Return(source.AccountNumber, false, from.SeqNum, data.BatchNumber).Transaction;
                data.Destination = Register.Return(destination.AccountNumber, false, to.SeqNum, data.BatchNumber).Transaction;
            }
            return data;
        }
    }

    /// <summary>
    /// A check written by hand (number 0: the account's next) to the payee, charged to AccountCode.
    /// </summary>
    public partial class BankingPostSingleCheckParameters
    {
        public CheckingAccountJsonModel CheckingAccount { get; set; }
        public int CheckNumber { get; set; }
        public Date CheckDate { get; set; }
        public string Payee { get; set; }
        public double Amount { get; set; }
        public string AccountCode { get; set; }
        public int Store { get; set; }
    }

    public partial class BankingPostSingleCheck
    {
        private readonly BankingPostSingleCheckParameters _parameters;

        public BankingPostSingleCheck(BankingPostSingleCheckParameters parameters)
        {
            _parameters = parameters;
        }

        /// <summary>
        /// Writes the check (its number not yet used on the account), debits its account and credits the cash account.
        /// </summary>
        public Tuple<BankingTransactionReturnData, OperationResponseList> SaveRecord(bool test)
        {
            OperationResponseList result = new OperationResponseList(ModelOperation.Create, false, "Check");
            Date day;
            CheckingAccount account = Register.Account((_parameters.CheckingAccount == null) ? null : _parameters.CheckingAccount.GenerateModel(), _parameters.CheckDate, _parameters.Amount, result, out day);
            int number = (account == null) ? 0 : (_parameters.CheckNumber > 0) ? _parameters.CheckNumber : Math.Max(account.NextCheckNumber, 1);
            if (account != null && Check.List().Any(c => c.CheckingAccount == account.AccountNumber && !c.Online && c.CheckNumber == number))
            {
                result.AddResult("CheckNumber", "Check number " + number + " is already used in account " + account.AccountNumber);
            }
            int batch = result.IsError ? 0 : Register.Post(Register.Entries(_parameters.AccountCode, account.AccountCode, _parameters.Amount, _parameters.Store, "Check " + number + " " + _parameters.Payee), day, "Check " + number, false, result);
            if (result.IsError)
            {
                return Tuple.Create((BankingTransactionReturnData)null, result);
            }
            Check check = new Check { CheckingAccount = account.AccountNumber, CheckNumber = number, CheckDate = day, PayeeName = _parameters.Payee, Amount = _parameters.Amount, AccountCode = _parameters.AccountCode, Store = _parameters.Store, BatchNumber = batch };
            result.AddResults(check.Save());
            account.NextCheckNumber = Math.Max(account.NextCheckNumber, number + 1);
            result.AddResults(account.Save());
            return Tuple.Create(Register.Return(account.AccountNumber, true, check.SeqNum, batch), result);
        }
    }

    public partial class VoidCheckParameters
    {
        public CheckingAccount CheckingAccount { get; set; }
        public int CheckNumber { get; set; }
        public Date VoidDate { get; set; }
    }

    public static partial class CheckWriting
    {
        /// <summary>
        /// Writes the run's checks (numbered, unless an online run; a number used on the account is an error), pays
        /// their payables, posts one batch debiting the payables' accounts and crediting the cash account, and moves
        /// the account's next check number on. A test only checks. Gives the checks by number (an online run's by
        /// place), the account's ending balance and the batch.
        /// </summary>
        public static Tuple<SortedDictionary<int, Check>, OperationResponseList, double, JournalBatchPostings> CheckRunPostData(List<Check> checks, CheckWritingParameters parameters, bool test)
        {
            OperationResponseList result = new OperationResponseList(ModelOperation.Create, false, "Check");
            SortedDictionary<int, Check> posted = new SortedDictionary<int, Check>();
            JournalBatchPostings postings = new JournalBatchPostings();
            Date day;
            double total = Math.Round(checks.Sum(c => c.Amount), 2);
            CheckingAccount account = Register.Account(parameters.CheckingAccount, parameters.CheckDate, 1, result, out day);
            bool online = parameters.CheckRunType == BankAccountType.OnlinePayment;
            if (checks.Count == 0)
            {
                result.AddResult("Checks", "No checks were given");
            }
            if (result.IsError)
            {
                return Tuple.Create(posted, result, 0.0, postings);
            }
            List<int> used = Check.List().Where(c => c.CheckingAccount == account.AccountNumber && !c.Online).Select(c => c.CheckNumber).ToList();
            foreach (Check check in checks)
            {
                int key = online ? posted.Count + 1 : check.CheckNumber;
                if (!online && (check.CheckNumber <= 0 || used.Contains(key) || posted.ContainsKey(key)))
                {
                    result.AddResult("CheckNumber", "Check number " + check.CheckNumber + " is not free in account " + account.AccountNumber);
                }
                foreach (CheckStub stub in check.Stubs)
                {
                    Payable payable = Payable.Get(stub.PayableSeqNum);
                    if (payable == null || Math.Round(stub.Amount + stub.Discount, 2) > payable.Balance)
                    {
                        result.AddResult("PayableSeqNum", "Payable " + stub.PayableSeqNum + ((payable == null) ? " was not found" : " owes less than check " + check.CheckNumber + " pays"));
                    }
                    else
                    {
                        postings.Entries.Add(new JournalBatchEntries { AccountCode = payable.AccountCode, Store = payable.Store, Debit = stub.Amount });
                    }
                }
                posted[key] = check;
            }
            if (!result.IsError && Math.Round(postings.Entries.Sum(e => e.Debit), 2) != total)
            {
                result.AddResult("Amount", "The checks' amounts are not what their stubs pay");
            }
            postings.Entries = postings.Entries.GroupBy(e => Tuple.Create(e.AccountCode, e.Store)).Select(g => new JournalBatchEntries { AccountCode = g.Key.Item1, Store = g.Key.Item2, Debit = Math.Round(g.Sum(e => e.Debit), 2) }).ToList();
            postings.Entries.Add(new JournalBatchEntries { AccountCode = account.AccountCode, Credit = total });
            postings.BatchNumber = result.IsError ? 0 : Register.Post(postings.Entries, day, "Check run", test, result);
            foreach (Check check in (test || result.IsError) ? new List<Check>() : checks)
            {
                check.CheckingAccount = account.AccountNumber;
                check.CheckDate = day;
                check.Online = online;
                check.BatchNumber = postings.BatchNumber;
                result.AddResults(check.Save());
                foreach (CheckStub stub in check.Stubs)
                {
                    Payable payable = Payable.Get(stub.PayableSeqNum);
                    payable.AmountPaid = Math.Round(payable.AmountPaid + stub.Amount + stub.Discount, 2);
                    payable.DiscountTaken = Math.Round(payable.DiscountTaken + stub.Discount, 2);
                    payable.PaidDate = day;
                    payable.CheckNumber = online ? null : check.CheckNumber.ToString();
                    payable.PaidOnline = online;
                    payable.Flagged = false;
                    result.AddResults(payable.Save());
                }
                account.NextCheckNumber = online ? account.NextCheckNumber : Math.Max(account.NextCheckNumber, check.CheckNumber + 1);
                result.AddResults(account.Save());
            }
            return Tuple.Create(posted, result, BankingDataRow.EndingBalance(account.AccountNumber), postings);
        }

        /// <summary>
        /// Voids the account's check of the number: its payables owe again what it paid, and its postings (when it was
        /// posted) are reversed on the void date.
        /// </summary>
        public static Tuple<BankingTransactionReturnData, OperationResponseList> Void(VoidCheckParameters parameters)
        {
            OperationResponseList result = new OperationResponseList(ModelOperation.Edit, false, "Check");
            Date day;
            CheckingAccount account = Register.Account(parameters.CheckingAccount, parameters.VoidDate, 1, result, out day);
            Check check = (account == null) ? null : Check.List().FirstOrDefault(c => c.CheckingAccount == account.AccountNumber && !c.Online && c.CheckNumber == parameters.CheckNumber);
            if (account != null && (check == null || check.Voided))
            {
                result.AddResult("CheckNumber", "Check " + parameters.CheckNumber + ((check == null) ? " was not found" : " is already void"));
            }
            if (result.IsError)
            {
                return Tuple.Create((BankingTransactionReturnData)null, result);
            }
            List<Payable> payables = check.Stubs.Select(s => Payable.Get(s.PayableSeqNum)).Where(p => p != null).ToList();
            List<JournalBatchEntries> entries = (check.Stubs.Count == 0) ? new List<JournalBatchEntries> { new JournalBatchEntries { AccountCode = check.AccountCode, Store = check.Store, Credit = check.Amount } }
                : check.Stubs.Join(payables, s => s.PayableSeqNum, p => p.SeqNum, (s, p) => new JournalBatchEntries { AccountCode = p.AccountCode, Store = p.Store, Credit = s.Amount }).ToList();
            entries.Add(new JournalBatchEntries { AccountCode = account.AccountCode, Debit = Math.Round(entries.Sum(e => e.Credit), 2) });
            int batch = (check.BatchNumber == 0) ? 0 : Register.Post(entries, day, "Void check " + check.CheckNumber, false, result);
            foreach (CheckStub stub in result.IsError ? new List<CheckStub>() : check.Stubs)
            {
                Payable payable = payables.FirstOrDefault(p => p.SeqNum == stub.PayableSeqNum) ?? new Payable();
                payable.AmountPaid = Math.Round(payable.AmountPaid - stub.Amount - stub.Discount, 2);
                payable.DiscountTaken = Math.Round(payable.DiscountTaken - stub.Discount, 2);
                payable.CheckNumber = null;
                payable.PaidDate = null;
                result.AddResults((payable.SeqNum == 0) ? new OperationResponseList() : payable.Save());
            }
            if (result.IsError)
            {
                return Tuple.Create((BankingTransactionReturnData)null, result);
            }
            check.Voided = true;
            check.VoidDate = day;
            result.AddResults(check.Save());
            return Tuple.Create(Register.Return(account.AccountNumber, true, check.SeqNum, batch), result);
        }
    }

    /// <summary>
    /// A reconciliation of an account's register (CheckRegister, its account number) with a bank statement: the rows
    /// not yet reconciled up to the statement's date, which the client marks cleared. It balances when the rows
    /// reconciled before and the cleared ones come to the statement's ending balance.
    /// </summary>
    public partial class BankReconcile
    {
        public string CheckRegister { get; set; }
        public Date StatementEndingDate { get; set; }
        public double StatementEndingBalance { get; set; }
        public double ReconciledBalance { get; set; }
        public List<BankingDataRow> Rows { get; set; } = new List<BankingDataRow>();

        public double ClearedBalance
        {
            get
            {
                return Math.Round(ReconciledBalance + Rows.Where(r => r.Cleared).Sum(r => r.Net), 2);
            }
        }

        public double Difference
        {
            get
            {
                return Math.Round(StatementEndingBalance - ClearedBalance, 2);
            }
        }

        public static BankReconcile GetBankReconcile(string checkRegister, Date statementEndingDate, double statementEndingBalance)
        {
            List<BankingDataRow> rows = BankingDataRow.Register(checkRegister).Where(r => !r.Voided).ToList();
            return new BankReconcile
            {
                CheckRegister = checkRegister, StatementEndingDate = statementEndingDate, StatementEndingBalance = statementEndingBalance,
                ReconciledBalance = Math.Round(rows.Where(r => r.IsReconciled).Sum(r => r.Net), 2), Rows = rows.Where(r => !r.IsReconciled && r.Date <= statementEndingDate).ToList()
            };
        }

        /// <summary>
        /// Keeps which rows are cleared; gives the reconciliation as it now stands.
        /// </summary>
        public Tuple<OperationResponseList, BankReconcile> SaveStatusChanges()
        {
            OperationResponseList result = new OperationResponseList(ModelOperation.Save, false, "BankReconcile");
            Rows.ForEach(r => result.AddResults(r.SetCleared(CheckRegister, r.Cleared, null)));
            return Tuple.Create(result, GetBankReconcile(CheckRegister, StatementEndingDate, StatementEndingBalance));
        }

        /// <summary>
        /// Keeps the cleared rows and, when they balance with the statement, marks them reconciled on its date.
        /// </summary>
        public Tuple<OperationResponseList, BankReconcile> MarkReconciled()
        {
            Tuple<OperationResponseList, BankReconcile> saved = SaveStatusChanges();
            if (!saved.Item1.IsError && saved.Item2.Difference != 0)
            {
                saved.Item1.AddResult("Difference", "The register is out of balance with the statement by " + saved.Item2.Difference);
            }
            if (saved.Item1.IsError)
            {
                return saved;
            }
            saved.Item2.Rows.Where(r => r.Cleared).ToList().ForEach(r => saved.Item1.AddResults(r.SetCleared(CheckRegister, true, StatementEndingDate)));
            return Tuple.Create(saved.Item1, GetBankReconcile(CheckRegister, StatementEndingDate, StatementEndingBalance));
        }
    }

    /// <summary>
    /// A line of a check's details: a payable it paid (for a check written by hand: its account).
    /// </summary>
    public partial class ViewCheckInfo
    {
        public int CheckNumber { get; set; }
        public string Payee { get; set; }
        public int PayableSeqNum { get; set; }
        public string InvoiceNumber { get; set; }
        public string AccountCode { get; set; }
        public double Amount { get; set; }
        public double Discount { get; set; }

        public static Tuple<OperationResponseList, List<ViewCheckInfo>> GetCheckInfo(string checkingAccount, BankingDataRow row)
        {
            OperationResponseList result = new OperationResponseList(ModelOperation.View, false, row);
            Check check = row.IsCheck ? Check.Get(checkingAccount, row.GridId) : null;
            if (check == null)
            {
                result.AddResult("GridId", "The row is not a check of account " + checkingAccount);
                return Tuple.Create(result, new List<ViewCheckInfo>());
            }
            List<CheckStub> stubs = (check.Stubs.Count == 0) ? new List<CheckStub> { new CheckStub { Amount = check.Amount } } : check.Stubs;
            return Tuple.Create(result, stubs.Select(s => new ViewCheckInfo
            {
                CheckNumber = check.CheckNumber, Payee = check.PayeeName, PayableSeqNum = s.PayableSeqNum, InvoiceNumber = s.InvoiceNumber, Amount = s.Amount, Discount = s.Discount,
                AccountCode = (check.Stubs.Count == 0) ? check.AccountCode : (Payable.Get(s.PayableSeqNum) ?? new Payable()).AccountCode
            }).ToList());
        }
    }

    /// <summary>
    /// A transfer between two accounts (none for a row that is not a transfer of the account).
    /// </summary>
    public partial class ViewTransferInfo
    {
        public string Reference { get; set; }
        public Date Date { get; set; }
        public string FromCheckingAccount { get; set; }
        public string ToCheckingAccount { get; set; }
        public double Amount { get; set; }
        public string Description { get; set; }

        public static List<ViewTransferInfo> GetTransferInfo(string checkingAccount, BankingDataRow row)
        {
            BankTransaction transaction = row.IsCheck ? null : BankTransaction.Get(row.GridId);
            if (transaction == null || transaction.Type != BankTransaction.TRANSFER || transaction.CheckingAccount != checkingAccount)
            {
                return new List<ViewTransferInfo>();
            }
            List<BankTransaction> sides = BankTransaction.List().Where(t => t.Type == BankTransaction.TRANSFER && t.Reference == transaction.Reference).ToList();
            return new List<ViewTransferInfo>
            {
                new ViewTransferInfo
                {
                    Reference = transaction.Reference, Date = transaction.Date, Amount = Math.Abs(transaction.Amount), Description = transaction.Payee,
                    FromCheckingAccount = sides.Where(t => t.Amount < 0).Select(t => t.CheckingAccount).FirstOrDefault(), ToCheckingAccount = sides.Where(t => t.Amount > 0).Select(t => t.CheckingAccount).FirstOrDefault()
                }
            };
        }
    }
}
