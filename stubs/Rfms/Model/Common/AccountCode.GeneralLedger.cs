// Stand-in for the RFMS library (Rfms.Model.Common): account codes kept, listed and deleted by the general ledger
// setup, with their sub-accounts.
using System.Collections.Generic;
using System.Linq;

namespace Rfms.Model.Common
{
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
