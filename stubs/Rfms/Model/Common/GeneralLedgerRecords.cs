// Stand-in for the RFMS library (Rfms.Model.Common): the general ledger's setup (parameters, report configurations
// with their headers and accounts, recurring journal entries, account codes kept, listed and deleted with their
// sub-accounts), the sales taxes posted to the journal, the finance charges of statements, and direct deposit's
// business accounts and setup; each in the table of its type's name.
using Rfms.Database;
using Rfms.Model.Composite;
using Rfms.Model.Types;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace Rfms.Model.Common
{
    /// <summary>
    /// The general ledger's parameters (one record, SeqNum 1; its fields as the client sends them).
    /// </summary>
    public partial class GLParams : Record<GLParams>
    {
        [Key]
        public int SeqNum { get; set; }
    }

    /// <summary>
    /// A configuration of the general ledger reports: its headers (GLHead) group accounts (GLHAct).
    /// </summary>
    public partial class GLConfig : Record<GLConfig>
    {
        [Key]
        public int SEQNUM { get; set; }
        public string ConfigurationName { get; set; }
        public string Description { get; set; }

        public static List<GLConfig> GetAllGLConfigs()
        {
            return List().OrderBy(c => c.SEQNUM).ToList();
        }
    }

    public partial class GLHead : Record<GLHead>
    {
        [Key]
        public int SeqNum { get; set; }
        public int GLConfigFileSeqNum { get; set; }
        public string Title { get; set; }
        public int LineOrder { get; set; }

        public static List<GLHead> ListForGLConfig(List<int> configSeqNums)
        {
            return List().Where(h => configSeqNums.Contains(h.GLConfigFileSeqNum)).OrderBy(h => h.LineOrder).ThenBy(h => h.SeqNum).ToList();
        }
    }

    public partial class GLHAct : Record<GLHAct>
    {
        [Key]
        public int SeqNum { get; set; }
        public int GLHeaderSeqNum { get; set; }
        public string AccountCode { get; set; }

        public static List<GLHAct> ListForGLConfig(List<int> configSeqNums)
        {
            HashSet<int> heads = new HashSet<int>(GLHead.ListForGLConfig(configSeqNums).Select(h => h.SeqNum));
            return List().Where(a => heads.Contains(a.GLHeaderSeqNum)).OrderBy(a => a.AccountCode).ToList();
        }

        /// <summary>
        /// The account codes under the headers; null (every account) when no header is given.
        /// </summary>
        public static List<string> AccountCodesOf(List<int> headerSeqNums)
        {
            return (headerSeqNums == null || headerSeqNums.Count == 0) ? null : List().Where(a => headerSeqNums.Contains(a.GLHeaderSeqNum)).Select(a => a.AccountCode).Distinct().ToList();
        }
    }

    /// <summary>
    /// A journal batch posted again and again (e.g. each month): its entries must balance, on stored accounts.
    /// </summary>
    public partial class JournalRecurringEntry : Record<JournalRecurringEntry>
    {
        [Key]
        public int SeqNum { get; set; }
        public List<JournalBatchEntries> Entries { get; set; } = new List<JournalBatchEntries>();

        public override OperationResponseList Save()
        {
            OperationResponseList result = new OperationResponseList(ModelOperation.Save, false, this);
            AccountCode.CheckStored(Entries.Select(e => e.AccountCode), result);
            if (Math.Round(Entries.Sum(e => e.Debit), 2) != Math.Round(Entries.Sum(e => e.Credit), 2))
            {
                result.AddResult("Entries", "The entries are out of balance");
            }
            if (!result.IsError)
            {
                result.AddResults(base.Save());
            }
            return result;
        }
    }

    /// <summary>
    /// The sales taxes of a month (Date, its last day) posted to the journal as a batch.
    /// </summary>
    public partial class TaxPosting : Record<TaxPosting>
    {
        [Key]
        public int SeqNum { get; set; }
        public Date Date { get; set; }
        public int BatchNumber { get; set; }
    }

    public static class JobCost
    {
        /// <summary>
        /// The last month-end whose taxes are posted; null when none are.
        /// </summary>
        public static Date LastDateTaxesPosted()
        {
            return TaxPosting.List().Select(t => t.Date).OrderBy(d => d).LastOrDefault();
        }

        /// <summary>
        /// Takes back the tax postings of the date's month and later, with their journal entries. False when no date is
        /// given, its period is closed or nothing is posted from then on.
        /// </summary>
        public static bool UnpostTaxes(Date date)
        {
            List<TaxPosting> postings = (date == null) ? new List<TaxPosting>() : TaxPosting.List().Where(t => t.Date >= Date.LastDayOfMonth(date)).ToList();
            if (postings.Count == 0 || DbLogon.SystemConfiguration.AccountingSettings.PeriodClosed(date))
            {
                return false;
            }
            foreach (TaxPosting posting in postings)
            {
                JournalEntry.List().Where(e => e.BatchNumber == posting.BatchNumber && posting.BatchNumber != 0).ToList().ForEach(e => e.Delete());
                posting.Delete();
            }
            return true;
        }
    }

    public partial class FinanceChargeHeader
    {
        /// <summary>
        /// The charges of the statements (SeqNums) or, when none are given, of the statement date; of the customers
        /// given (none: all); not those under the limit when asked.
        /// </summary>
        public static List<FinanceChargeHeader> Query(List<int> statementSeqNums, List<int> customerSeqNums, Date statementDate, bool excludeBelowLimit, double limitAmount)
        {
            return List().Where(h => (statementSeqNums.Count > 0 ? statementSeqNums.Contains(h.SeqNum) : statementDate.Equals(h.StatementDate))
                && (customerSeqNums.Count == 0 || customerSeqNums.Contains(h.CustSeqNum)) && (!excludeBelowLimit || h.Amount >= limitAmount))
                .OrderBy(h => h.CustomerName).ThenBy(h => h.SeqNum).ToList();
        }
    }

    /// <summary>
    /// A business's bank account that direct deposits are paid from.
    /// </summary>
    public partial class EBUSI : Record<EBUSI>
    {
        [Key]
        public int SeqNum { get; set; }
        public string BusinessName { get; set; }
        public string AccountNumber { get; set; }

        public override OperationResponseList Save()
        {
            OperationResponseList result = new OperationResponseList(ModelOperation.Save, false, this);
            if (string.IsNullOrWhiteSpace(BusinessName) || string.IsNullOrWhiteSpace(AccountNumber))
            {
                result.AddResult("BusinessName", "A business name and account number are needed");
                return result;
            }
            result.AddResults(base.Save());
            return result;
        }
    }

    /// <summary>
    /// Direct deposit's system setup (one record, SeqNum 1): the business account it pays from, and so on.
    /// </summary>
    public partial class ESetup : Record<ESetup>
    {
        [Key]
        public int SeqNum { get; set; }
        public int BusinessSeqNum { get; set; }

        /// <summary>
        /// The stored setup, else a new one.
        /// </summary>
        public static ESetup Get()
        {
            return Get(1) ?? new ESetup { SeqNum = 1 };
        }

        public override OperationResponseList Save()
        {
            OperationResponseList result = new OperationResponseList(ModelOperation.Save, false, this);
            SeqNum = 1;
            if (BusinessSeqNum != 0 && EBUSI.Get(BusinessSeqNum) == null)
            {
                result.AddResult("BusinessSeqNum", "Business account " + BusinessSeqNum + " was not found");
                return result;
            }
            result.AddResults(base.Save());
            return result;
        }
    }

    public partial class AccountCode
    {
        public bool Inactive { get; set; }

        /// <summary>
        /// The code's sub-accounts when read with them; when set on a save they replace the stored ones (SubAccount
        /// table).
        /// </summary>
        public List<SubAccount> SubAccounts { get; set; }

        /// <summary>
        /// The stored code, with its sub-accounts when asked; null when there is none.
        /// </summary>
        public static AccountCode Get(string code, bool withSubAccounts)
        {
            AccountCode accountCode = string.IsNullOrWhiteSpace(code) ? null : Get(code.Trim());
            if (accountCode != null && withSubAccounts)
            {
                accountCode.SubAccounts = SubAccount.List().Where(s => s.AccountCode == accountCode.Code).OrderBy(s => s.Sub).ToList();
            }
            return accountCode;
        }

        /// <summary>
        /// Adds an error for each of the codes that is not stored.
        /// </summary>
        public static void CheckStored(IEnumerable<string> codes, OperationResponseList result)
        {
            foreach (string code in codes.Distinct().Where(c => Get(c ?? "") == null))
            {
                result.AddResult("AccountCode", "Account code " + code + " was not found");
            }
        }

        /// <summary>
        /// The codes by code, not the inactive ones unless asked.
        /// </summary>
        public static List<AccountCode> GetAccountCodes(bool includeInactive, bool withSubAccounts)
        {
            return List().Where(a => includeInactive || !a.Inactive).OrderBy(a => a.Code).Select(a => Get(a.Code, withSubAccounts)).ToList();
        }

        /// <summary>
        /// A code and a description are needed.
        /// </summary>
        public override OperationResponseList Save()
        {
            OperationResponseList result = new OperationResponseList(ModelOperation.Save, false, this);
            if (string.IsNullOrWhiteSpace(Code) || string.IsNullOrWhiteSpace(Description))
            {
                result.AddResult("Code", "An account code and its description are needed");
                return result;
            }
            Code = Code.Trim();
            List<SubAccount> subAccounts = SubAccounts;
            SubAccounts = null;
            result.AddResults(base.Save());
            if (subAccounts != null)
            {
                SubAccount.List().Where(s => s.AccountCode == Code).ToList().ForEach(s => s.Delete());
                foreach (SubAccount subAccount in subAccounts)
                {
                    subAccount.SeqNum = 0;
                    subAccount.AccountCode = Code;
                    result.AddResults(subAccount.Save());
                }
            }
            SubAccounts = subAccounts;
            return result;
        }

        /// <summary>
        /// A code in use by the journal, a payable or a checking account is kept; its sub-accounts go with it.
        /// </summary>
        public override OperationResponseList Delete()
        {
            OperationResponseList result = new OperationResponseList(ModelOperation.Delete, false, this);
            if (JournalEntry.List().Any(e => e.AccountCode == Code) || Payable.List().Any(p => p.AccountCode == Code) || CheckingAccount.List().Any(c => c.AccountCode == Code))
            {
                result.AddResult("Code", "Account code " + Code + " is in use");
                return result;
            }
            SubAccount.List().Where(s => s.AccountCode == Code).ToList().ForEach(s => s.Delete());
            result.AddResults(base.Delete());
            return result;
        }
    }

    public partial class SubAccount
    {
        public bool Inactive { get; set; }

        /// <summary>
        /// The code's own line (no sub-account) then its sub-accounts; none when the code is not stored.
        /// </summary>
        public static List<SubAccount> Get(string accountCode)
        {
            AccountCode code = Common.AccountCode.Get(accountCode, true);
            List<SubAccount> subAccounts = new List<SubAccount>();
            if (code != null)
            {
                subAccounts.Add(new SubAccount { AccountCode = code.Code, Sub = "", Description = code.Description });
                subAccounts.AddRange(code.SubAccounts);
            }
            return subAccounts;
        }
    }
}
