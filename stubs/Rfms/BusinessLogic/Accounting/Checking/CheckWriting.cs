// Stand-in for the RFMS library (Rfms.BusinessLogic.Accounting.Checking, Rfms.Model.Flags, Rfms.Locking): writing
// checks for payables; how a bank account pays (a check run's kind); who holds a lock, as the accounting rules ask it.
using Newtonsoft.Json;
using Rfms.JsonModel.Common;
using Rfms.Model;
using Rfms.Model.Common;
using Rfms.Model.Flags;
using Rfms.Model.Types;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rfms.BusinessLogic.Accounting.Checking
{
    /// <summary>
    /// A check run: the account and date its checks are written on, how it pays and its first check number (0: the
    /// account's next).
    /// </summary>
    public partial class CheckWritingParameters
    {
        public CheckingAccount CheckingAccount { get; set; }
        public BankAccountType CheckRunType { get; set; }
        public Date CheckDate { get; set; }
        public int StartingCheckNumber { get; set; }
    }

    public partial class EFTInformation
    {
        public int PaymentCount { get; set; }
        public double Total { get; set; }
    }

    public partial class PopulateCheckNumbersReturnData
    {
        public List<CheckJsonModel> Checks { get; set; }
        public LockEntryJsonModel CheckRunLock { get; set; }
        public LockEntryJsonModel CheckRegisterLock { get; set; }
        public EFTInformation EFTInformation { get; set; }
    }

    public static partial class CheckWriting
    {
        /// <summary>
        /// Numbers the checks in order from the run's first number; a number the account has already used is an
        /// error. An EFT run also gives its total.
        /// </summary>
        public static Tuple<SortedDictionary<int, Check>, OperationResponseList, EFTInformation> PopulateCheckNumbers(List<Check> checks, CheckWritingParameters parameters)
        {
            OperationResponseList result = new OperationResponseList(ModelOperation.Edit, false, "Check");
            SortedDictionary<int, Check> numbered = new SortedDictionary<int, Check>();
            CheckingAccount account = CheckingAccount.Get(parameters.CheckingAccount.SeqNum) ?? parameters.CheckingAccount;
            int next = (parameters.StartingCheckNumber > 0) ? parameters.StartingCheckNumber : Math.Max(account.NextCheckNumber, 1);
            List<int> used = Check.List().Where(c => c.CheckingAccount == account.AccountNumber && !c.Online).Select(c => c.CheckNumber).ToList();
            foreach (Check check in checks)
            {
                if (used.Contains(next))
                {
                    result.AddResult("CheckNumber", "Check number " + next + " is already used in account " + account.AccountNumber);
                }
                check.CheckNumber = next;
                check.CheckingAccount = account.AccountNumber;
                numbered[next++] = check;
            }
            EFTInformation eft = null;
            if (parameters.CheckRunType == BankAccountType.EFT)
            {
                eft = new EFTInformation { PaymentCount = checks.Count, Total = Math.Round(checks.Sum(c => c.Amount), 2) };
            }
            return Tuple.Create(numbered, result, eft);
        }

        /// <summary>
        /// Pays the payable's balance (less the discount it still gets) online: records the payment on the run's
        /// account and marks the payable paid.
        /// </summary>
        public static OperationResponseList MarkSinglePayablePaidOnline(int seqNum, CheckWritingParameters parameters)
        {
            OperationResponseList result = new OperationResponseList(ModelOperation.Edit, false, "Payable");
            Payable payable = Payable.Get(seqNum);
            if (payable == null)
            {
                result.AddResult("SeqNum", "Payable " + seqNum + " was not found");
            }
            else if (payable.Balance <= 0)
            {
                result.AddResult("SeqNum", "Payable " + seqNum + " is already paid");
            }
            else
            {
                Check payment = Check.ForPayables(new List<Payable> { payable }, parameters);
                payment.Online = true;
                payment.OnlineAPSeqNum = seqNum;
                payable.AmountPaid = Math.Round(payable.AmountPaid + payment.Amount + payment.Discount, 2);
                payable.DiscountTaken = Math.Round(payable.DiscountTaken + payment.Discount, 2);
                payable.PaidDate = payment.CheckDate;
                payable.PaidOnline = true;
                payable.Flagged = false;
                result.AddResults(payment.Save());
                result.AddResults(payable.Save());
            }
            return result;
        }
    }
}

namespace Rfms.Model.Flags
{
    public enum BankAccountType
    {
        Checking,
        EFT,
        OnlinePayment
    }
}

namespace Rfms.Locking
{
    public partial class LockEntry
    {
        [JsonIgnore]
        public string Owner
        {
            get
            {
                return Username;
            }
        }
    }
}
