// Stand-in for the RFMS library (Rfms.BusinessLogic.Accounting.GeneralLedger): the dates through which the general
// ledger and the journal are closed (the system configuration's AccountingSettings).
using Rfms.BusinessLogic.Accounting.Journal;
using Rfms.Database;
using Rfms.Model.Types;
using System.Linq;

namespace Rfms.BusinessLogic.Accounting.GeneralLedger
{
    public partial class GeneralLedgerDates
    {
        public Date GeneralLedgerDate { get; set; }
        public Date JournalDate { get; set; }

        /// <summary>
        /// The dates; null when neither is set.
        /// </summary>
        public static GeneralLedgerDates GetGLDates()
        {
            AccountingSettings settings = DbLogon.SystemConfiguration.AccountingSettings;
            return (settings.GeneralLedgerDate == null && settings.JournalDate == null) ? null : new GeneralLedgerDates { GeneralLedgerDate = settings.GeneralLedgerDate, JournalDate = settings.JournalDate };
        }

        /// <summary>
        /// Sets the dates when the journal is not closed before the general ledger and, unless the caller says the
        /// ledger is not locked, no journal close is in progress.
        /// </summary>
        public static bool SaveGLDates(Date glDate, Date journalDate, bool isNotLocked)
        {
            if (journalDate < glDate || (!isNotLocked && JournalSession.List().Any()))
            {
                return false;
            }
            DbLogon.SystemConfiguration.AccountingSettings.GeneralLedgerDate = glDate;
            DbLogon.SystemConfiguration.AccountingSettings.JournalDate = journalDate;
            DbLogon.SaveSystemConfiguration();
            return true;
        }
    }

    public partial class GeneralLedgerDatesJson : GeneralLedgerDates
    {
        public GeneralLedgerDatesJson(GeneralLedgerDates dates)
        {
            GeneralLedgerDate = dates.GeneralLedgerDate;
            JournalDate = dates.JournalDate;
        }
    }
}
