// Stand-in for the RFMS library (Rfms.Model.Composite): an entry of a journal batch, and posting a batch to the
// journal (Rfms.Model.Common.JournalEntry); a posted finance charge with the receipt that charged it.
using Rfms.Core.Api;
using Rfms.Model.Common;
using Rfms.Model.Find;
using Rfms.Model.Types;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rfms.Model.Composite
{
    public partial class JournalBatchEntries
    {
        public string AccountCode { get; set; }
        public string SubAccount { get; set; }
        public int Store { get; set; }
        public double Debit { get; set; }
        public double Credit { get; set; }
        public string Description { get; set; }

        /// <summary>
        /// Posts the entries, as the next batch number, on the transaction date, and their reversal on the reversal date
        /// when one is given. The account codes must be stored and the debits must equal the credits.
        /// </summary>
        public static Tuple<int, OperationResponseList> PostBatchJournal(List<JournalBatchEntries> entries, Date transactionDate, Date reversalDate, string operatorId, string description)
        {
            OperationResponseList result = new OperationResponseList(ModelOperation.Create, false, "JournalBatchEntries");
            if (entries.Count == 0)
            {
                result.AddResult("JournalBatchEntries", "No journal entries were given");
            }
            Rfms.Model.Common.AccountCode.CheckStored(entries.Select(e => e.AccountCode), result);
            double debits = Math.Round(entries.Sum(e => e.Debit), 2);
            double credits = Math.Round(entries.Sum(e => e.Credit), 2);
            if (debits != credits)
            {
                result.AddResult("JournalBatchEntries", "The batch is out of balance: debits " + debits + ", credits " + credits);
            }
            if (result.IsError)
            {
                return Tuple.Create(0, result);
            }
            int batchNumber = JournalEntry.List().Select(e => e.BatchNumber).DefaultIfEmpty(0).Max() + 1;
            foreach (JournalBatchEntries entry in entries)
            {
                Post(entry, transactionDate, entry.Debit, entry.Credit, entry.Description ?? description, batchNumber, operatorId, result);
                if (reversalDate != null)
                {
                    Post(entry, reversalDate, entry.Credit, entry.Debit, "Reversal: " + (entry.Description ?? description), batchNumber, operatorId, result);
                }
            }
            return Tuple.Create(batchNumber, result);
        }

        private static void Post(JournalBatchEntries entry, Date date, double debit, double credit, string description, int batchNumber, string operatorId, OperationResponseList result)
        {
            JournalEntry journal = new JournalEntry { TransactionDate = date, AccountCode = entry.AccountCode, SubAccount = entry.SubAccount, Store = entry.Store, Debit = debit, Credit = credit, Description = description, BatchNumber = batchNumber, OperatorId = operatorId };
            result.AddResults(journal.Save());
        }
    }

    public partial class FinanceCharge
    {
        public FinanceCharge()
        {
        }

        public FinanceCharge(FinanceChargeHeader header)
        {
            Header = header;
            Receipt = Payment.Get(header.ReceiptSeqNum);
        }

        public FinanceChargeHeader Header { get; set; }
        public Payment Receipt { get; set; }

        public static List<FinanceCharge> List(FinanceChargeFind find)
        {
            return FinanceChargeHeader.List()
                .Where(h => (find.CustSeqNum == 0 || h.CustSeqNum == find.CustSeqNum) && (find.StatementDate == null || Date.InRange(h.StatementDate, find.StatementDate.From, find.StatementDate.To)))
                .OrderBy(h => h.StatementDate).ThenBy(h => h.CustSeqNum)
                .Select(h => new FinanceCharge(h)).ToList();
        }
    }
}
