// Stand-in for the RFMS library (Rfms.Model.Common, Rfms.BusinessLogic.FinanceCharge): a finance charge posted to a
// customer on a statement date: the past-due balance it was charged on, and the receipt (a negative payment on the
// customer's oldest open order) that adds it to what the customer owes (FinanceChargeHeader table); what posting one
// gave, and the parameters and validation of a finance charge query. And the receipt types (ReceiptConfig table): a way
// of taking a receipt (a payment type and the account it goes to) that one store (0: all) offers; the legacy API lists
// them by the user's security. A store and inactive flag left at their defaults are not written, so the legacy API's
// list shows a record as it was stored.
using Newtonsoft.Json;
using Rfms.BusinessLogic.Accounting.AR;
using Rfms.BusinessLogic.FinanceCharge;
using Rfms.Core.Api;
using Rfms.Database;
using Rfms.Model;
using Rfms.Model.Find;
using Rfms.Model.Types;
using Rfms.Model.Validation;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;

namespace Rfms.Model.Common
{
    public partial class FinanceChargeHeader : Record<FinanceChargeHeader>
    {
        public const string RECEIPT_TYPE = "FinanceCharge";

        [Key]
        public int SeqNum { get; set; }
        public int CustSeqNum { get; set; }
        public string CustomerName { get; set; }
        public Date StatementDate { get; set; }
        public double PastDueBalance { get; set; }
        public double Rate { get; set; }
        public double Amount { get; set; }
        public string OrderNumber { get; set; }
        public int ReceiptSeqNum { get; set; }

        /// <summary>
        /// Charges the rate (percent) on each customer's balance of orders more than 30 days old on the date, for the
        /// customers of the A/R account codes (none: all). Gives true when nothing could be posted. The stand-in has no
        /// printer: no statements are printed.
        /// </summary>
        public static Tuple<bool, List<FinanceChargeResult>> PostCharges(List<string> accountCodes, Date date, bool printFinanceChargeStatements, double rateInPercent)
        {
            List<FinanceChargeResult> results = new List<FinanceChargeResult>();
            string error = (date == null || date.IsBlank || rateInPercent <= 0) ? "A finance charge date and a rate above 0 are needed"
                : List().Any(h => date.Equals(h.StatementDate)) ? "Finance charges were already posted on " + date : null;
            if (error != null)
            {
                results.Add(new FinanceChargeResult { Message = error });
                return Tuple.Create(true, results);
            }
            Dictionary<int, string> codes = CustomerAccountCode.List().ToDictionary(c => c.SeqNum, c => c.ARAccountCode);
            foreach (IGrouping<int, ArItem> items in Receivables.Items(date).Where(i => i.DaysOld > 30 && i.Balance > 0).GroupBy(i => i.CustSeqNum))
            {
                string code;
                codes.TryGetValue(items.Key, out code);
                double balance = Math.Round(items.Sum(i => i.Balance), 2);
                double amount = Math.Round(balance * rateInPercent / 100, 2);
                if (amount <= 0 || (accountCodes != null && accountCodes.Count > 0 && !accountCodes.Contains(code)))
                {
                    continue;
                }
                string orderNumber = items.OrderBy(i => i.OrderDate).First().OrderNumber;
                Payment receipt = new Payment { OrderNumber = orderNumber, Amount = -amount, Date = date, Type = RECEIPT_TYPE, Username = DbLogon.Username };
                receipt.Save();
                FinanceChargeHeader header = new FinanceChargeHeader { CustSeqNum = items.Key, CustomerName = items.First().CustomerName, StatementDate = date, PastDueBalance = balance, Rate = rateInPercent, Amount = amount, OrderNumber = orderNumber, ReceiptSeqNum = receipt.SeqNum };
                header.Save();
                results.Add(new FinanceChargeResult { FinanceChargeSeqNum = header.SeqNum, CustSeqNum = header.CustSeqNum, CustomerName = header.CustomerName, PastDueBalance = balance, Amount = amount, Message = "Posted" });
            }
            return Tuple.Create(false, results);
        }
    }

    /// <summary>
    /// A customer's A/R account code: a field of the customer records (Customer table) that the legacy API keeps as a
    /// client sent it.
    /// </summary>
    [Table("Customer")]
    internal class CustomerAccountCode : Record<CustomerAccountCode>
    {
        [Key]
        public int SeqNum { get; set; }
        public string ARAccountCode { get; set; }
    }

    public partial class Receipt
    {
        /// <summary>
        /// Takes back the finance charges posted on the date, with their receipts.
        /// </summary>
        public static OperationResponseList FinanceChargesUnpost(Date date)
        {
            OperationResponseList result = new OperationResponseList(ModelOperation.Delete, false, "FinanceCharge");
            List<FinanceChargeHeader> headers = FinanceChargeHeader.List().Where(h => date.Equals(h.StatementDate)).ToList();
            if (headers.Count == 0)
            {
                result.AddResult("Date", "No finance charges were posted on " + date);
            }
            foreach (FinanceChargeHeader header in headers)
            {
                Payment receipt = Payment.Get(header.ReceiptSeqNum);
                if (receipt != null)
                {
                    result.AddResults(receipt.Delete());
                }
                result.AddResults(header.Delete());
            }
            if (!result.IsError)
            {
                result.Add(false, headers.Count + " finance charges of " + date + " were taken back");
            }
            return result;
        }
    }

    public partial class ReceiptConfig : Record<ReceiptConfig>, ISecured
    {
        [Key]
        public int SeqNum { get; set; }
        public string Security { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int StoreCode { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public bool Inactive { get; set; }

        public static List<ReceiptConfig> List(bool requireSecurity)
        {
            return User.Secure(List(), requireSecurity);
        }

        /// <summary>
        /// The store's receipt types (storeCode 0: every store's), the inactive ones only when asked.
        /// </summary>
        public static List<ReceiptConfig> List(bool showInactive, int storeCode)
        {
            return List().Where(r => (showInactive || !r.Inactive) && (storeCode == 0 || r.StoreCode == 0 || r.StoreCode == storeCode)).OrderBy(r => r.SeqNum).ToList();
        }
    }
}

namespace Rfms.BusinessLogic.FinanceCharge
{
    public partial class FinanceChargeResult
    {
        public int FinanceChargeSeqNum { get; set; }
        public int CustSeqNum { get; set; }
        public string CustomerName { get; set; }
        public double PastDueBalance { get; set; }
        public double Amount { get; set; }
        public string Message { get; set; }
    }

    public partial class FinanceChargeParameters
    {
        public FinanceChargeParameters(FinanceChargeFind find)
        {
            Find = find;
        }

        public FinanceChargeFind Find { get; set; }
    }

    public partial class FinanceChargeValidator
    {
        private readonly FinanceChargeParameters _parameters;

        public FinanceChargeValidator(FinanceChargeParameters parameters)
        {
            _parameters = parameters;
        }

        /// <summary>
        /// A statement date range must not start after it ends.
        /// </summary>
        public ValidationResultList Validate(ModelOperation operation)
        {
            ValidationResultList result = new ValidationResultList();
            ValueRange<Rfms.Model.Types.Date> range = (_parameters.Find == null) ? null : _parameters.Find.StatementDate;
            if (range != null && range.From != null && range.To != null && range.From > range.To)
            {
                result.Add("The statement date range starts after it ends");
            }
            return result;
        }
    }
}
