// Stand-in for the RFMS library (Rfms.BusinessLogic): the names of the model API's accounting actions, as their
// replies carry them.
namespace Rfms.BusinessLogic
{
    public static class MessageHandlerActions
    {
        public const string Accounting_JournalImport = nameof(Accounting_JournalImport);
        public const string Accounting_ImportJournalCreateExampleFile = nameof(Accounting_ImportJournalCreateExampleFile);
        public const string Accounting_GeneralLedgerStatementofIncomeReport = nameof(Accounting_GeneralLedgerStatementofIncomeReport);
        public const string Accounting_GeneralLedgerTrialBalance = nameof(Accounting_GeneralLedgerTrialBalance);
        public const string Accounting_GeneralLedgerBalanceSheet = nameof(Accounting_GeneralLedgerBalanceSheet);
        public const string Accounting_GeneralLedgerParametersGetRecord = nameof(Accounting_GeneralLedgerParametersGetRecord);
        public const string Accounting_GeneralLedgerParametersSaveRecord = nameof(Accounting_GeneralLedgerParametersSaveRecord);
        public const string Accounting_GeneralLedgerDatesGetRecord = nameof(Accounting_GeneralLedgerDatesGetRecord);
        public const string Accounting_GeneralLedgerDatesSaveRecord = nameof(Accounting_GeneralLedgerDatesSaveRecord);
        public const string Accounting_GeneralLedgerJournalReopen = nameof(Accounting_GeneralLedgerJournalReopen);
        public const string Accounting_GeneralLedgerConfigurationsList = nameof(Accounting_GeneralLedgerConfigurationsList);
        public const string Accounting_GeneralLedgerConfigurationsSave = nameof(Accounting_GeneralLedgerConfigurationsSave);
        public const string Accounting_GeneralLedgerConfigurationsDelete = nameof(Accounting_GeneralLedgerConfigurationsDelete);
        public const string Accounting_GeneralLedgerConfigurationsCreateNewWithDefaultHeaders = nameof(Accounting_GeneralLedgerConfigurationsCreateNewWithDefaultHeaders);
        public const string Accounting_JournalRecurringEntrySaveRecord = nameof(Accounting_JournalRecurringEntrySaveRecord);
        public const string Accounting_JournalRecurringEntryDeleteRecord = nameof(Accounting_JournalRecurringEntryDeleteRecord);
        public const string Accounting_JournalRecurringEntryGetRecord = nameof(Accounting_JournalRecurringEntryGetRecord);
        public const string Accounting_JournalRecurringEntryListRecords = nameof(Accounting_JournalRecurringEntryListRecords);
        public const string Accounting_ListFinanceCharges = nameof(Accounting_ListFinanceCharges);
    }
}
