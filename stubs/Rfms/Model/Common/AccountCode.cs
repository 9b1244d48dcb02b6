// Stand-in for the RFMS library (Rfms.Model.Common): the general ledger's account codes (the Account table of the
// lookups) and their sub-accounts (SubAccount table).
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Rfms.Model.Common
{
    public enum GLAccountType
    {
        Asset,
        Liability,
        Equity,
        Income,
        Expense
    }

    [Table("Account")]
    public partial class AccountCode : Record<AccountCode>
    {
        [Key]
        public string Code { get; set; }
        public string Description { get; set; }
        public GLAccountType AccountType { get; set; }

        /// <summary>
        /// +1 when the account's balance is a debit (assets, expenses), -1 when a credit.
        /// </summary>
        public static int Sign(GLAccountType type)
        {
            return (type == GLAccountType.Asset || type == GLAccountType.Expense) ? 1 : -1;
        }
    }

    public partial class SubAccount : Record<SubAccount>
    {
        [Key]
        public int SeqNum { get; set; }
        public string AccountCode { get; set; }
        public string Sub { get; set; }
        public string Description { get; set; }
    }
}
