// Stand-in for the RFMS library (Rfms.BusinessLogic.Accounting.Journal, .GeneralLedger): importing journal entries
// (the lines of a journal import file) as one batch, reopening the journal, and the dates through which the general
// ledger and the journal are closed (the system configuration's AccountingSettings).
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Rfms.BusinessLogic.Accounting.Journal;
using Rfms.Database;
using Rfms.Model;
using Rfms.Model.Common;
using Rfms.Model.Types;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rfms.BusinessLogic.Accounting.Journal
{
    /// <summary>
    /// A line of a journal import: its other columns (Comment, PONumber, InvoiceNumber, Supplier, ...) are kept with
    /// the entry.
    /// </summary>
    public partial class JournalImportParameters
    {
        public string AccountCode { get; set; }
        public string SubAccountCode { get; set; }
        public Date TransactionDate { get; set; }
        public double Debit { get; set; }
        public double Credit { get; set; }

        [JsonExtensionData]
        private IDictionary<string, JToken> _columns = new Dictionary<string, JToken>();

        /// <summary>
        /// Each line needs a stored account code, a date in an open period, and a debit or a credit (not both, not
        /// below 0); the lines must balance.
        /// </summary>
        public static OperationResponseList Validate(List<JournalImportParameters> lines)
        {
            OperationResponseList result = new OperationResponseList(ModelOperation.Insert, false, "JournalImport");
            for (int i = 0; i < lines.Count; i++)
            {
                JournalImportParameters line = lines[i];
                string error = (Rfms.Model.Common.AccountCode.Get(line.AccountCode ?? "") == null) ? "account code " + line.AccountCode + " was not found"
                    : (line.TransactionDate == null || line.TransactionDate.IsBlank) ? "no transaction date"
                    : DbLogon.SystemConfiguration.AccountingSettings.PeriodClosed(line.TransactionDate) ? "the journal is closed for " + line.TransactionDate
                    : (line.Debit < 0 || line.Credit < 0 || (line.Debit == 0) == (line.Credit == 0)) ? "a debit or a credit is needed" : null;
                if (error != null)
                {
                    result.AddResult("Line", "Line " + (i + 1) + ": " + error);
                }
            }
            if (Math.Round(lines.Sum(l => l.Debit), 2) != Math.Round(lines.Sum(l => l.Credit), 2))
            {
                result.AddResult("Lines", "The import is out of balance: debits " + Math.Round(lines.Sum(l => l.Debit), 2) + ", credits " + Math.Round(lines.Sum(l => l.Credit), 2));
            }
            return result;
        }
    }

    public partial class JournalImport
    {
        private readonly List<JournalImportParameters> _lines;

        public JournalImport(List<JournalImportParameters> lines)
        {
            _lines = lines;
        }

        public int BatchNumber { get; private set; }

        /// <summary>
        /// Posts the (valid) lines as imported journal entries of the next batch.
        /// </summary>
        public OperationResponseList Import()
        {
            OperationResponseList result = JournalImportParameters.Validate(_lines);
            if (result.IsError)
            {
                return result;
            }
            BatchNumber = JournalEntry.List().Select(e => e.BatchNumber).DefaultIfEmpty(0).Max() + 1;
            foreach (JournalImportParameters line in _lines)
            {
                JournalEntry entry = JObject.FromObject(line).ToObject<JournalEntry>();
                entry.SubAccount = line.SubAccountCode;
                entry.BatchNumber = BatchNumber;
                entry.OperatorId = DbLogon.Username;
                entry.Imported = true;
                result.AddResults(entry.Save());
            }
            result.Add(false, _lines.Count + " journal entries imported as batch " + BatchNumber);
            return result;
        }
    }

    public partial class JournalClose
    {
        /// <summary>
        /// Reopens the journal's last closed month: the journal date goes back to the general ledger date after a soft
        /// close, else both go back a month. An error when the journal was never closed.
        /// </summary>
        public static OperationResponseList ReopenJournal()
        {
            OperationResponseList result = new OperationResponseList(ModelOperation.Edit, false, "JournalClose");
            AccountingSettings settings = DbLogon.SystemConfiguration.AccountingSettings;
            if (settings.JournalDate == null || settings.JournalDate.IsBlank)
            {
                result.AddResult("JournalDate", "The journal was never closed");
                return result;
            }
            if (settings.GeneralLedgerDate != null && settings.JournalDate > settings.GeneralLedgerDate)
            {
                settings.JournalDate = settings.GeneralLedgerDate;
            }
            else
            {
                settings.JournalDate = Date.LastDayOfMonth_LastMonth(settings.JournalDate);
                settings.GeneralLedgerDate = (settings.GeneralLedgerDate == null) ? null : settings.JournalDate;
            }
            DbLogon.SaveSystemConfiguration();
            result.Add(false, "The journal is open after " + settings.JournalDate);
            return result;
        }
    }
}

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
