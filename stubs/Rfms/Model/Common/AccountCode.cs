// Stand-in for the RFMS library (Rfms.Model.Common): the general ledger's account codes (the Account table of the
// lookups), their sub-accounts (SubAccount table) and the journal (Journal table): a debit or credit to an account
// code of a store on a day. Entries dated up to the general ledger date are closed.
using Rfms.Database;
using Rfms.Model.Types;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;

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

    [Table("Journal")]
    public partial class JournalEntry : Record<JournalEntry>
    {
        [Key]
        public int SeqNum { get; set; }
        public Date TransactionDate { get; set; }
        public string AccountCode { get; set; }
        public string SubAccount { get; set; }
        public int Store { get; set; }
        public double Debit { get; set; }
        public double Credit { get; set; }
        public string Description { get; set; }
        public int BatchNumber { get; set; }
        public string OperatorId { get; set; }
        public bool Imported { get; set; }

        /// <summary>
        /// The entries of closed periods (dated up to the general ledger date).
        /// </summary>
        public static List<JournalEntry> ListClosed()
        {
            Date closed = DbLogon.SystemConfiguration.AccountingSettings.GeneralLedgerDate;
            return List().Where(e => closed != null && e.TransactionDate != null && e.TransactionDate <= closed).ToList();
        }
    }
}
