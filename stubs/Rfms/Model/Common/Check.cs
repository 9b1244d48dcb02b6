// Stand-in for the RFMS library (Rfms.Model.Common): a check (or online payment) written on a checking account to a
// supplier, with a stub line for each payable it pays (Check table); the bank accounts that checks are written on,
// with their general ledger account code and next check number (CheckingAccount table).
using Newtonsoft.Json;
using Rfms.BusinessLogic.Accounting.Checking;
using Rfms.Model.Find;
using Rfms.Model.Flags;
using Rfms.Model.Types;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace Rfms.Model.Common
{
    public partial class Check : Record<Check>
    {
        [Key]
        public int SeqNum { get; set; }

        /// <summary>
        /// The checking account's AccountNumber.
        /// </summary>
        public string CheckingAccount { get; set; }
        public int CheckNumber { get; set; }
        public Date CheckDate { get; set; }
        public int SupplierNumber { get; set; }
        public string PayeeName { get; set; }
        public double Amount { get; set; }
        public double Discount { get; set; }
        public bool Online { get; set; }

        public int OnlineAPSeqNum { get; set; }
        public List<CheckStub> Stubs { get; set; } = new List<CheckStub>();

        /// <summary>
        /// One check per supplier (not yet numbered nor saved) for the payables' balances, less the discounts they
        /// still get; a payable that is not found is an error, one with nothing to pay is left out.
        /// </summary>
        public static Tuple<List<Check>, OperationResponseList> CreateChecksFromAPFlagList(List<int> apSeqNums, CheckWritingParameters parameters)
        {
            OperationResponseList result = new OperationResponseList(ModelOperation.Create, false, "Check");
            List<Payable> payables = new List<Payable>();
            foreach (int seqNum in apSeqNums)
            {
                Payable payable = Payable.Get(seqNum);
                if (payable == null)
                {
                    result.AddResult("SeqNum", "Payable " + seqNum + " was not found");
                }
                else if (payable.Balance > 0)
                {
                    payables.Add(payable);
                }
            }
            if (parameters.CheckingAccount == null)
            {
                result.AddResult("CheckingAccount", "No checking account was given");
            }
            List<Check> checks = payables.GroupBy(p => p.SupplierNumber).OrderBy(g => g.Key).Select(g => ForPayables(g.ToList(), parameters)).ToList();
            return Tuple.Create(checks, result);
        }

        /// <summary>
        /// The check that pays the payables (one supplier's) on the run's account and date (today when not given).
        /// </summary>
        public static Check ForPayables(List<Payable> payables, CheckWritingParameters parameters)
        {
            Check check = new Check
            {
                CheckingAccount = (parameters.CheckingAccount == null) ? null : parameters.CheckingAccount.AccountNumber,
                CheckDate = parameters.CheckDate ?? Date.Now,
                SupplierNumber = payables[0].SupplierNumber,
                PayeeName = payables[0].SupplierName,
                Online = parameters.CheckRunType == BankAccountType.OnlinePayment,
                Stubs = payables.Select(p => new CheckStub { PayableSeqNum = p.SeqNum, InvoiceNumber = p.InvoiceNumber, Amount = p.ProjectedCheckAmount, Discount = p.ProjectedDiscountAmount }).ToList()
            };
            check.Amount = Math.Round(check.Stubs.Sum(s => s.Amount), 2);
            check.Discount = Math.Round(check.Stubs.Sum(s => s.Discount), 2);
            return check;
        }
    }

    public partial class CheckStub
    {
        public int PayableSeqNum { get; set; }
        public string InvoiceNumber { get; set; }
        public double Amount { get; set; }
        public double Discount { get; set; }
    }

    public partial class CheckingAccount : Record<CheckingAccount>
    {
        [Key]
        public int SeqNum { get; set; }
        public string AccountNumber { get; set; }
        public string AccountCode { get; set; }
        public int NextCheckNumber { get; set; }

        /// <summary>
        /// The register its checks are written in (locked during a run): its account number.
        /// </summary>
        [JsonIgnore]
        public string CheckRegister
        {
            get
            {
                return AccountNumber;
            }
        }

        [JsonIgnore]
        public string CheckTableName
        {
            get
            {
                return "Check" + AccountNumber;
            }
        }

        /// <summary>
        /// The check dates a run may use: from today, or from the account's last check when that is later, for the
        /// number of days.
        /// </summary>
        public ValueRange<Date> GetCheckDateRangeForCheckRun(int numberOfDays)
        {
            Date last = Check.List().Where(c => c.CheckingAccount == AccountNumber).Select(c => c.CheckDate).Max();
            Date from = (last != null && last > Date.Now) ? last : Date.Now;
            return new ValueRange<Date>(from, from.AddDays(numberOfDays));
        }
    }
}
