// Stand-in for the RFMS library (Rfms.Model.Common): the checking register's records: checks as the register sees
// them, the other bank transactions (BankTransaction table: deposits, bank charges, transfers), what a check pays.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Rfms.Database;
using Rfms.Model.Find;
using Rfms.Model.Flags;
using Rfms.Model.Types;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace Rfms.Model.Common
{
    public partial class Check
    {
        public Check()
        {
        }

        /// <summary>
        /// A check not yet written, of the number the text gives (NOCHK, no number: a payment without a check).
        /// </summary>
        public Check(string checkNumber)
        {
            int number;
            Online = !int.TryParse(checkNumber, out number);
            CheckNumber = number;
        }

        [JsonIgnore]
        public int Chk_Num
        {
            get
            {
                return CheckNumber;
            }
        }

        [JsonIgnore]
        public int Supplier
        {
            get
            {
                return SupplierNumber;
            }
            set
            {
                SupplierNumber = value;
            }
        }

        [JsonIgnore]
        public string Payee
        {
            get
            {
                return PayeeName;
            }
            set
            {
                PayeeName = value;
            }
        }

        public string SupplierAccountNumber { get; set; }
        public string PayeeAddress1 { get; set; }
        public string PayeeAddress2 { get; set; }
        public string PayeeCityStateZip { get; set; }

        /// <summary>
        /// The payables it pays, as its stub shows them (not stored with it).
        /// </summary>
        public List<Remittance> Remittances { get; set; }

        /// <summary>
        /// The account a check written by hand is charged to.
        /// </summary>
        public string AccountCode { get; set; }
        public int BatchNumber { get; set; }
        public int Store { get; set; }
        public bool Cleared { get; set; }
        public Date ReconciledDate { get; set; }
        public bool Voided { get; set; }
        public Date VoidDate { get; set; }

        /// <summary>
        /// The check of the register row (its SeqNum) when it is the account's.
        /// </summary>
        public static Check Get(string checkingAccount, int gridId)
        {
            Check check = Get(gridId);
            return (check != null && check.CheckingAccount == checkingAccount) ? check : null;
        }

        /// <summary>
        /// The account's check of the number, or its online payment of the payable (onlineAPSeqNum), with what it pays
        /// when asked; null when there is none.
        /// </summary>
        public static Check GetCheck(string checkingAccount, string checkNumber, bool withRemittances, RemittancePaidSelectorFlag flag, int onlineAPSeqNum)
        {
            int number;
            int.TryParse(checkNumber, out number);
            Check check = List().FirstOrDefault(c => c.CheckingAccount == checkingAccount && ((onlineAPSeqNum != 0) ? c.Online && c.OnlineAPSeqNum == onlineAPSeqNum : !c.Online && c.CheckNumber == number));
            if (check != null && withRemittances)
            {
                check.Remittances = check.Online ? Remittance.List(new List<int> { check.OnlineAPSeqNum }, flag) : Remittance.List(checkingAccount, check.CheckNumber, flag);
            }
            return check;
        }

        /// <summary>
        /// The numbers missing between the account's first and last check dated in the range.
        /// </summary>
        public static List<int> ListMissingCheckNumbers(string checkingAccount, ValueRange<Date> dateRange)
        {
            List<int> numbers = List().Where(c => c.CheckingAccount == checkingAccount && !c.Online && c.CheckNumber > 0 && Date.InRange(c.CheckDate, dateRange.From, dateRange.To)).Select(c => c.CheckNumber).ToList();
            return (numbers.Count == 0) ? numbers : Enumerable.Range(numbers.Min(), numbers.Max() - numbers.Min() + 1).Except(numbers).ToList();
        }

        public override OperationResponseList Save()
        {
            List<Remittance> remittances = Remittances;
            Remittances = null;
            OperationResponseList result = base.Save();
            Remittances = remittances;
            return result;
        }
    }

    public partial class CheckingAccount
    {
        /// <summary>
        /// The code the account goes by in the visible accounts and the register: its account number.
        /// </summary>
        [JsonIgnore]
        public string ActCode
        {
            get
            {
                return AccountNumber;
            }
        }

        public static List<CheckingAccount> GetList()
        {
            return List().OrderBy(c => c.AccountNumber).ToList();
        }

        /// <summary>
        /// The stored account the client's names (by SeqNum, else by account number); null when none.
        /// </summary>
        public static CheckingAccount Find(CheckingAccount account)
        {
            return (account == null) ? null : ((account.SeqNum != 0) ? Get(account.SeqNum) : null) ?? List().FirstOrDefault(c => c.AccountNumber == account.AccountNumber);
        }

        /// <summary>
        /// An account with a register (checks or transactions) is kept; a deleted one leaves the visible accounts.
        /// </summary>
        public override OperationResponseList Delete()
        {
            OperationResponseList result = new OperationResponseList(ModelOperation.Delete, false, this);
            if (Check.List().Any(c => c.CheckingAccount == AccountNumber) || BankTransaction.List().Any(t => t.CheckingAccount == AccountNumber))
            {
                result.AddResult("AccountNumber", "Checking account " + AccountNumber + " has a register and cannot be deleted");
                return result;
            }
            result.AddResults(base.Delete());
            if (!result.IsError)
            {
                SetVisible(false);
            }
            return result;
        }

        /// <summary>
        /// A saved account is one of the system configuration's visible accounts.
        /// </summary>
        public override OperationResponseList Save()
        {
            OperationResponseList result = base.Save();
            SetVisible(true);
            return result;
        }

        private void SetVisible(bool visible)
        {
            List<string> accounts = DbLogon.SystemConfiguration.AccountingSettings.CheckingAccountsVisable;
            accounts.Remove(ActCode);
            if (visible)
            {
                accounts.Add(ActCode);
            }
            DbLogon.SaveSystemConfiguration();
        }
    }

    /// <summary>
    /// A register entry that is not a check: a deposit (Amount above 0), a bank charge (below 0) or a side of a
    /// transfer (the two sides share the Reference). AccountCode is where its other side was posted.
    /// </summary>
    public partial class BankTransaction : Record<BankTransaction>
    {
        public const string DEPOSIT = "Deposit";
        public const string BANK_CHARGE = "BankCharge";
        public const string TRANSFER = "Transfer";

        [Key]
        public int SeqNum { get; set; }
        public string CheckingAccount { get; set; }
        public string Type { get; set; }
        public Date Date { get; set; }
        public double Amount { get; set; }
        public string Payee { get; set; }
        public string AccountCode { get; set; }
        public string Reference { get; set; }
        public int Store { get; set; }
        public int BatchNumber { get; set; }
        public bool Cleared { get; set; }
        public Date ReconciledDate { get; set; }
    }

    /// <summary>
    /// A payable on a check's stub; the payee's account number and address are the fields of those names that its
    /// supplier record keeps.
    /// </summary>
    public partial class Remittance
    {
        public int PayableSeqNum { get; set; }
        public int Supplier { get; set; }
        public string SupplierAccountNumber { get; set; }
        public string Payee { get; set; }
        public string PayeeAddress1 { get; set; }
        public string PayeeAddress2 { get; set; }
        public string PayeeCityStateZip { get; set; }
        public string InvoiceNumber { get; set; }
        public double Amount { get; set; }
        public double Discount { get; set; }

        /// <summary>
        /// The payables with what is left to pay on them (Main) or what was paid (None).
        /// </summary>
        public static List<Remittance> List(List<int> payableSeqNums, RemittancePaidSelectorFlag flag)
        {
            return Payable.List(payableSeqNums).Select(p => (flag == RemittancePaidSelectorFlag.Main) ? For(p, p.ProjectedCheckAmount, p.ProjectedDiscountAmount) : For(p, p.AmountPaid - p.DiscountTaken, p.DiscountTaken)).ToList();
        }

        /// <summary>
        /// The stub of the account's check of the number (what the check paid, whatever the flag).
        /// </summary>
        public static List<Remittance> List(string checkingAccount, int checkNumber, RemittancePaidSelectorFlag flag)
        {
            Check check = Check.List().FirstOrDefault(c => c.CheckingAccount == checkingAccount && !c.Online && c.CheckNumber == checkNumber);
            return ((check == null) ? new List<CheckStub>() : check.Stubs).Select(s => For(Payable.Get(s.PayableSeqNum) ?? new Payable { SeqNum = s.PayableSeqNum, InvoiceNumber = s.InvoiceNumber, SupplierNumber = check.SupplierNumber, SupplierName = check.PayeeName }, s.Amount, s.Discount)).ToList();
        }

        private static Remittance For(Payable payable, double amount, double discount)
        {
            Supplier supplier = Common.Supplier.Get(payable.SupplierNumber);
            JObject fields = (supplier == null) ? new JObject() : JObject.FromObject(supplier);
            return new Remittance
            {
                PayableSeqNum = payable.SeqNum, Supplier = payable.SupplierNumber, Payee = (supplier == null) ? payable.SupplierName : supplier.Name, InvoiceNumber = payable.InvoiceNumber,
                SupplierAccountNumber = (string)fields["AccountNumber"], PayeeAddress1 = (string)fields["Address1"], PayeeAddress2 = (string)fields["Address2"], PayeeCityStateZip = (string)fields["CityStateZip"],
                Amount = System.Math.Round(amount, 2), Discount = discount
            };
        }
    }
}
