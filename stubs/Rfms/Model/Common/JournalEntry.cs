// Stand-in for the RFMS library (Rfms.Model.Common): an entry of the general ledger journal: a debit or credit to an
// account code of a store on a day. Entries dated up to the general ledger date are closed. The stand-in database keeps
// them in its Journal table.
using Rfms.Database;
using Rfms.Model.Types;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;

namespace Rfms.Model.Common
{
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
