/*
 * Handles the general ledger and journal request messages. Each handler reads named values from
 * the incoming JObject through GetParameter, falling back to the default given when a value is
 * absent. It calls the accounting business objects and wraps either a result payload or an
 * OperationResponseListJsonModel carrying messages in an AbstractMessageHandlerResponse tagged
 * with the handler's action. The report handlers first check the requested dates against the
 * period dates in SystemConfiguration.AccountingSettings. They then return either the row list
 * itself or the same rows written one by one into a CSVOutputClass, depending on the PrintCSV
 * flag.
 */
using Newtonsoft.Json.Linq;
using Rfms.BusinessLogic;
using Rfms.BusinessLogic.Accounting.Journal;
using Rfms.BusinessLogic.Accounting.Reports;
using Rfms.Core.Api;
using static Rfms.Database.DbLogon;
using Rfms.JsonModel;
using Rfms.JsonModel.Common;
using Rfms.JsonModel.Composite;
using Rfms.JsonModel.Find;
using Rfms.Model.Common;
using Rfms.Model.Composite;
using Rfms.Model.Types;
using Rfms.Utility;
using System.Collections.Generic;
using Rfms.Model.Query;
using Rfms.BusinessLogic.Accounting.GeneralLedger;

namespace MeasureOrderEntryService.Model
{
    /// <summary>
    /// Core Message Handler
    /// </summary>
    public partial class ModelMessageHandler : IMessageHandler
    {


        #region Revenue

        // ------------------------------------------------------------------------
        // Handle Accounting_JournalImport
        // ------------------------------------------------------------------------
        /// <summary>
        /// handle message [Accounting_JournalImport]
        /// </summary>
        /// <param name="jObject">json object with message data</param>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Accounting_JournalImport(JObject jObject)
        {
            // Every branch below assigns the response, so the initial null is never returned.
            AbstractMessageHandlerResponse response = null;
            // A missing parameter yields the null default, and the check below treats an empty
            // list the same way, so both end in the "no import parameters given" message.
            var journalImportParameters = GetParameter(ParameterNames.JournalImportParameters, jObject, (List<JournalImportParameters>)null);
            OperationResponseListJsonModel operations = null;
            if (journalImportParameters != null && journalImportParameters.Count > 0)
            {
                // Validation runs over the whole list before anything is imported, so an invalid
                // entry anywhere stops the whole import and no JournalImport is created.
                var errors = JournalImportParameters.Validate(journalImportParameters);
                if (errors.IsError)
                {
                    // The validation result is wrapped as it stands and returned with the error
                    // flag set, so the caller receives every validation message at once.
                    operations = new OperationResponseListJsonModel(errors);
                    response = new AbstractMessageHandlerResponse(MessageHandlerActions.Accounting_JournalImport, true, operations);
                }
                else
                {
                    // The importer is held in a variable because its BatchNumber is read only
                    // after Import has run.
                    var importer = new JournalImport(journalImportParameters);
                    // The import's result list is wrapped so that its IsError flag decides between
                    // the error response and the batch response.
                    operations = new OperationResponseListJsonModel(importer.Import());
                    // On failure the operation messages are returned. On success they are dropped
                    // and only the new batch number is sent back, inside a JournalBatchResponse.
                    if (operations.IsError)
                        response = new AbstractMessageHandlerResponse(MessageHandlerActions.Accounting_JournalImport, true, operations);
                    else
                        response = new AbstractMessageHandlerResponse(MessageHandlerActions.Accounting_JournalImport, false, new JournalBatchResponse()
                        {
                            BatchNumber = importer.BatchNumber
                        });
                }
            }
            else
                response = new AbstractMessageHandlerResponse(MessageHandlerActions.Accounting_JournalImport,
                    new OperationResponseListJsonModel(true, "no import parameters given"));

            // The response is one of three: validation errors, import errors, or the batch number.
            return response;
        }
        /// <summary>
        /// handle message [Accounting_ImportJournalCreateExampleFile]
        /// </summary>
        /// <param name="jObject">json object with message data</param>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Accounting_ImportJournalCreateExampleFile(JObject jObject)
        {
            // Returns a single quoted, comma-separated CSV header line as a template for import
            // files, and ignores the message data. Only the date column label changes: with
            // UseEnglishDates true it reads "TransactionDate DD/MM/YYYY", otherwise
            // "TransactionDate MM/DD/YYYY". The column order here is the one a user copies when
            // building a file for the import above.
            return new AbstractMessageHandlerResponse(MessageHandlerActions.Accounting_ImportJournalCreateExampleFile, false,
                "\"Store\",\"AccountCode\",\"SubAccountCode\",\"" +
                (Rfms.Database.DbLogon.SystemConfiguration.CommonSettings.UseEnglishDates?
                    "TransactionDate DD/MM/YYYY":
                    "TransactionDate MM/DD/YYYY") + 
                "\",\"Description\",\"Comment\",\"Debit\",\"Credit\",\"PONumber\",\"InvoiceNumber\",\"Supplier\",\"RollItemNumber\",\"ItemSeqNum\"," +
                "\"BOL\",\"OrderEntryOrderNumber\",\"OrderEntryLineNumber\",\"Provider\",\"JobNumber\"");
        }
        // ------------------------------------------------------------------------
        // Handle Accounting_GeneralLedgerStatementofIncomeReport
        // ------------------------------------------------------------------------
        /// <summary>
        /// handle message [Accounting_GeneralLedgerStatementofIncomeReport]
        /// </summary>
        /// <param name="jObject">json object with message data</param>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Accounting_GeneralLedgerStatementofIncomeReport(JObject jObject)
        {
            // Assigned in every branch, with error responses for a missing find, an open period or
            // a failed report.
            AbstractMessageHandlerResponse response = null;
            // The find supplies the transaction date range and the CombineStores flag. When it is
            // absent, the handler answers "null find" without building anything.
            var journalFind = GetParameter(ParameterNames.JournalFind, jObject, (JournalFindJsonModel)null);

            // The configuration is optional: when it is absent, a null model is passed to the
            // report instead of a generated one.
            var gLConfig = GetParameter(ParameterNames.GeneralLedgerConfigurationComposite, jObject, (GeneralLedgerConfigurationCompositeJsonModel)null);
            // Defaults to false, so the rows are returned as data unless CSV output is asked for.
            bool printCSV = GetParameter(ParameterNames.PrintCSV, jObject, false);

            if (journalFind != null)
            {
                // This model is used only for the period check. The report below is built from a
                // separate GetModel call on the same find.
                var find = journalFind.GetModel();
                //make sure both dates are valid for this report to print
                if (SystemConfiguration.AccountingSettings.PeriodClosed(find.TransDate.From) &&
                    SystemConfiguration.AccountingSettings.PeriodClosed(find.TransDate.To))
                {
                    // Both TransDate.From and TransDate.To must fall in closed periods to reach
                    // here. For example, a range running from a closed month into the current open
                    // month fails the second check and gets the "not closed" message instead.
                    var statementIncomeReport = new GeneralLedgerStatementofIncomeReport(journalFind.GetModel(),
                        (gLConfig != null) ? gLConfig.GenerateModel() : null, journalFind.CombineStores);

                    // A report whose row list is null is treated as a generation failure.
                    if (statementIncomeReport != null && statementIncomeReport.StatementofIncomeDataRows != null)
                    {
                        // CSV and plain output carry the same rows; only the payload form differs.
                        if (printCSV)
                        {
                            // One CSVOutputClass collects every row, and that whole object becomes
                            // the payload.
                            var csvOutput = new CSVOutputClass();
                            foreach (var dataRow in statementIncomeReport.StatementofIncomeDataRows)
                            {
                                // WriteRecord receives both the output and the row itself.
                                dataRow.WriteRecord(csvOutput, dataRow);
                            }

                            // Sent with the error flag false, as is the plain row list below.
                            response = new AbstractMessageHandlerResponse(MessageHandlerActions.Accounting_GeneralLedgerStatementofIncomeReport, false, csvOutput);
                        }
                        else
                        {
                            // The row list is returned directly, for the caller to serialize.
                            response = new AbstractMessageHandlerResponse(
                                        MessageHandlerActions.Accounting_GeneralLedgerStatementofIncomeReport,
                                        false,
                                        statementIncomeReport.StatementofIncomeDataRows
                                        );
                        }
                    }
                    else
                    {
                        // Reached when the report has no row list.
                        response = new AbstractMessageHandlerResponse(MessageHandlerActions.Accounting_GeneralLedgerStatementofIncomeReport,
                            true,
                            new OperationResponseListJsonModel(true, "error generating report")
                            );
                    }
                }
                else
                {
                    // Reached when either end of the date range is in a period that PeriodClosed
                    // does not report as closed.
                    response = new AbstractMessageHandlerResponse(MessageHandlerActions.Accounting_GeneralLedgerStatementofIncomeReport,
                        true,
                        new OperationResponseListJsonModel(true, "Cannot print for a month that is not closed")
                        );
                }
            }
            else
            {
                // Reached when no JournalFind parameter was supplied or it did not convert.
                response = new AbstractMessageHandlerResponse(MessageHandlerActions.Accounting_GeneralLedgerStatementofIncomeReport,
                    true,
                    new OperationResponseListJsonModel(true, "null find")
                    );
            }

            return response;
        }
        // ------------------------------------------------------------------------
        // Handle Accounting_GeneralLedgerTrialBalance
        // ------------------------------------------------------------------------
        /// <summary>
        /// handle message [Accounting_GeneralLedgerTrialBalance]
        /// </summary>
        /// <param name="jObject">json object with message data</param>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Accounting_GeneralLedgerTrialBalance(JObject jObject)
        {

            // Assigned in one of three branches: report, G/L already closed, or month not yet
            // closed.
            AbstractMessageHandlerResponse response = null;
            // Defaults to false, so rows are returned as data unless CSV output is asked for.
            var csv = GetParameter(ParameterNames.PrintCSV, jObject, false);

            // A null filter is passed through unchanged to GetTrialBalance, which decides what a
            // null filter selects.
            List<int> filterForGLHeaderSeqNums = GetParameter(ParameterNames.FilterForGLHeaderSeqNums, jObject, (List<int>)null);
            // Passed through to GetTrialBalance. The balance sheet handler below has no such
            // option.
            var ignoreZeroBalance = GetParameter(ParameterNames.IgnoreZeroBalance, jObject, false);

            // Defaults to the last day of the current month. Any date supplied is compared below
            // by its month end.
            Date trialBalanceDate = GetParameter(ParameterNames.TrialBalanceDate, jObject, Date.LastDayOfMonth(Date.Now));
            // Passed through to GetTrialBalance as its store-combining option.
            var includeCombineStores = GetParameter(ParameterNames.IncludeCombineStore, jObject, false);

            // The month end of the requested date must not be later than the journal date. With a
            // journal date of 31 March, a request dated 5 April gives 30 April, which is later, so
            // it gets "Cannot Print For A Month That is Not Closed".
            if (Date.LastDayOfMonth(trialBalanceDate) <= SystemConfiguration.AccountingSettings.JournalDate)
            {
                // The month must also be after the general ledger date. With a G/L date of 28
                // February and a journal date of 31 March, 15 March (month end 31 March) passes
                // both checks, while 10 February (month end 28 February) is not later and gets the
                // "G/L is closed" message.
                if (Date.LastDayOfMonth(trialBalanceDate) > SystemConfiguration.AccountingSettings.GeneralLedgerDate)
                {

                    // The requested date itself, not its month end, is passed to GetTrialBalance,
                    // along with the filter, store and zero-balance options.
                    List<TrialBalanceDataRow> newRows = TrialBalanceDataRow.GetTrialBalance(filterForGLHeaderSeqNums, trialBalanceDate, includeCombineStores, ignoreZeroBalance);

                    // The plain branch returns the row list itself.
                    if (!csv)
                    {
                        response = new AbstractMessageHandlerResponse(MessageHandlerActions.Accounting_GeneralLedgerTrialBalance,
                            false,
                            newRows);
                    }
                    else
                    {
                        // Each row writes itself into one shared CSVOutputClass, which becomes the
                        // payload.
                        var csvOutput = new CSVOutputClass();
                        foreach (var dataRow in newRows)
                        {
                            // WriteRecord receives both the output and the row itself.
                            dataRow.WriteRecord(csvOutput, dataRow);
                        }
                        response = new AbstractMessageHandlerResponse(MessageHandlerActions.Accounting_GeneralLedgerTrialBalance, false, csvOutput);
                    }
                }
                else
                {
                    // The message names the month through ToMonthYearVerbose and points the user
                    // to the printed G/L instead.
                    response = new AbstractMessageHandlerResponse(MessageHandlerActions.Accounting_GeneralLedgerTrialBalance, new OperationResponseListJsonModel(true, "G/L is closed for " + trialBalanceDate.ToMonthYearVerbose() + ". Use print G/L instead"));
                }

            }
            else
                response = new AbstractMessageHandlerResponse(MessageHandlerActions.Accounting_GeneralLedgerTrialBalance, new OperationResponseListJsonModel(true, "Cannot Print For A Month That is Not Closed"));

            // Both error responses use the two-argument constructor with a message list built with
            // the error flag true.
            return response;

        }
        // ------------------------------------------------------------------------
        // Handle Accounting_GeneralLedgerBalanceSheet
        // ------------------------------------------------------------------------
        /// <summary>
        /// handle message [Accounting_GeneralLedgerBalanceSheet]
        /// </summary>
        /// <param name="jObject">json object with message data</param>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Accounting_GeneralLedgerBalanceSheet(JObject jObject)
        {
            // Assigned either in the report branch or in the "not closed" branch.
            AbstractMessageHandlerResponse response = null;
            // A null filter is passed through unchanged to GetBalanceSheet.
            var filterForGLHeaderSeqNums = GetParameter(ParameterNames.FilterForGLHeaderSeqNums, jObject, (List<int>)null);

            // Defaults to the last day of the current month, as in the trial balance handler.
            Date trialBalanceDate = GetParameter(ParameterNames.TrialBalanceDate, jObject, Date.LastDayOfMonth(Date.Now));
            var includeCombineStores = GetParameter(ParameterNames.IncludeCombineStore, jObject, false);
            // Defaults to false, so rows are returned as data unless CSV output is asked for.
            var csv = GetParameter(ParameterNames.PrintCSV, jObject, false);

            // Only the upper bound is checked here. Unlike the trial balance, months on or before
            // the general ledger date are accepted, so a closed G/L month can still produce a
            // balance sheet.
            if (Date.LastDayOfMonth(trialBalanceDate) <= SystemConfiguration.AccountingSettings.JournalDate)
            {
                // Takes the unnormalized date and no zero-balance option.
                var balanceSheetRows = BalanceSheetRow.GetBalanceSheet(filterForGLHeaderSeqNums, trialBalanceDate, includeCombineStores);

                // CSV output writes each row into one shared CSVOutputClass; otherwise the rows go
                // back as they are.
                if (csv)
                {
                    var csvOutput = new CSVOutputClass();
                    foreach (var dataRow in balanceSheetRows)
                    {
                        // WriteRecord receives both the output and the row itself.
                        dataRow.WriteRecord(csvOutput, dataRow);
                    }
                    response = new AbstractMessageHandlerResponse(MessageHandlerActions.Accounting_GeneralLedgerBalanceSheet,
                       false,
                       csvOutput);
                }
                else
                {
                    // The row list is returned directly, with the error flag false.
                    response = new AbstractMessageHandlerResponse(MessageHandlerActions.Accounting_GeneralLedgerBalanceSheet,
                        false,
                        balanceSheetRows);
                }
            }
            else
                response = new AbstractMessageHandlerResponse(MessageHandlerActions.Accounting_GeneralLedgerBalanceSheet, new OperationResponseListJsonModel(true, "Cannot Print For A Month That is Not Closed"));

            // Either the balance sheet, in one of two forms, or the "not closed" message.
            return response;
        }
        // ------------------------------------------------------------------------
        // Handle Accounting_GeneralLedgerParametersGetRecord
        // ------------------------------------------------------------------------
        /// <summary>
        /// handle message [Accounting_GeneralLedgerParametersGetRecord]
        /// </summary>
        /// <param name="jObject">json object with message data</param>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Accounting_GeneralLedgerParametersGetRecord(JObject jObject)
        {
            // A missing SeqNum defaults to 1, so a request without it fetches record 1 rather than
            // failing.
            int glParamsSeqNum = GetParameter(ParameterNames.SeqNum, jObject, 1);

            // A null result means no record exists for that sequence number.
            var record = GLParams.Get(glParamsSeqNum);

            // The found record is converted to its JSON model for the reply.
            if (record != null)
                return new AbstractMessageHandlerResponse(MessageHandlerActions.Accounting_GeneralLedgerParametersGetRecord,
                    false,
                    new GLParamsJsonModel(record));

            // Reached only when Get returned null.
            return new AbstractMessageHandlerResponse(MessageHandlerActions.Accounting_GeneralLedgerParametersGetRecord,
                    new OperationResponseListJsonModel(true, "GL Parameters not found"));
        }
        // ------------------------------------------------------------------------
        // Handle Accounting_GeneralLedgerParametersSaveRecord
        // ------------------------------------------------------------------------
        /// <summary>
        /// handle message [Accounting_GeneralLedgerParametersSaveRecord]
        /// </summary>
        /// <param name="jObject">json object with message data</param>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Accounting_GeneralLedgerParametersSaveRecord(JObject jObject)
        {
            // Assigned in one of three branches: save result, model generation failure, or parse
            // failure.
            AbstractMessageHandlerResponse response = null;
            // The GL parameters are read under the GeneralLedgerConfigurationComposite parameter
            // name, typed as GLParamsJsonModel. A missing or unconvertible value gives null.
            var glParamsModelJson = GetParameter(ParameterNames.GeneralLedgerConfigurationComposite, jObject, (GLParamsJsonModel)null);
            if (glParamsModelJson != null)
            {
                // A null model from the JSON is reported separately from a missing parameter.
                var glParams = glParamsModelJson.GenerateModel();
                if (glParams != null)
                {
                    // The list from Save(false) is wrapped unchanged, so success or failure comes
                    // entirely from the save's own messages.
                    var responseList = glParams.Save(false);
                    response = new AbstractMessageHandlerResponse(MessageHandlerActions.Accounting_GeneralLedgerParametersSaveRecord,
                            new OperationResponseListJsonModel(responseList));

                }
                else
                    response = new AbstractMessageHandlerResponse(MessageHandlerActions.Accounting_GeneralLedgerParametersSaveRecord,
                                                                  new OperationResponseListJsonModel(true, "GL Parameters could not generated from this Json")); // could not generated model 
            }
            else
                response = new AbstractMessageHandlerResponse(MessageHandlerActions.Accounting_GeneralLedgerParametersSaveRecord,
                                                              new OperationResponseListJsonModel(true, "GL Parameters could not be parsed from the value, if any, that was provided"));   // conversion error 

            // The caller can tell a parse failure from a generation failure by the message text.
            return response;
        }
        // ------------------------------------------------------------------------
        // Handle Accounting_GeneralLedgerDatesGetRecord
        // ------------------------------------------------------------------------
        /// <summary>
        /// handle message [Accounting_GeneralLedgerDatesGetRecord]
        /// </summary>
        /// <param name="jObject">json object with message data</param>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Accounting_GeneralLedgerDatesGetRecord(JObject jObject)
        {
            // The static GeneralLedgerDates class is named in full. A null result gives "GL Dates
            // not found".
            var glDates = Rfms.BusinessLogic.Accounting.GeneralLedger.GeneralLedgerDates.GetGLDates();
            if (glDates != null)
                return new AbstractMessageHandlerResponse(MessageHandlerActions.Accounting_GeneralLedgerDatesGetRecord,
                    false,
                    new GeneralLedgerDatesJson(glDates));
            // Reached only when GetGLDates returned null.
            return new AbstractMessageHandlerResponse(MessageHandlerActions.Accounting_GeneralLedgerDatesGetRecord,
                    new OperationResponseListJsonModel(true, "GL Dates not found"));
        }
        // ------------------------------------------------------------------------
        // Handle Accounting_GeneralLedgerDatesSaveRecord
        // ------------------------------------------------------------------------
        /// <summary>
        /// handle message [Accounting_GeneralLedgerDatesSaveRecord]
        /// </summary>
        /// <param name="jObject">json object with message data</param>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Accounting_GeneralLedgerDatesSaveRecord(JObject jObject)
        {
            // Assigned by whether SaveGLDates reports success.
            AbstractMessageHandlerResponse response = null;
            // A missing G/L date defaults to the last day of the previous month, so a request
            // carrying only a journal date still sets the G/L date to that month end.
            Date glDate = GetParameter(ParameterNames.GlDate, jObject, Date.LastDayOfMonth_LastMonth(Date.Now));
            // Uses the same default as the G/L date.
            Date journalDate = GetParameter(ParameterNames.JournalDate, jObject, Date.LastDayOfMonth_LastMonth(Date.Now));
            // A missing flag is passed as false.
            bool isNotLocked = GetParameter(ParameterNames.IsNotLocked, jObject, false);
            // SaveGLDates returns a bool, so the reply carries only a fixed message, not any
            // detail of what was saved.
            var glDates = Rfms.BusinessLogic.Accounting.GeneralLedger.GeneralLedgerDates.SaveGLDates(glDate, journalDate, isNotLocked);
            // Both outcomes use the two-argument constructor. Only the message list's error flag
            // differs: false with "Dates Changed", true with "Dates not Changed".
            if (glDates)
                response = new AbstractMessageHandlerResponse(MessageHandlerActions.Accounting_GeneralLedgerDatesSaveRecord,
                        new OperationResponseListJsonModel(false, "Dates Changed"));
            else
                response = new AbstractMessageHandlerResponse(MessageHandlerActions.Accounting_GeneralLedgerDatesSaveRecord,
                                                               new OperationResponseListJsonModel(true, "Dates not Changed"));
            // Either "Dates Changed" or "Dates not Changed".
            return response;
        }
        // ------------------------------------------------------------------------
        // Handle Accounting_GeneralLedgerJournalReopen
        // ------------------------------------------------------------------------
        /// <summary>
        /// handle message [Accounting_GeneralLedgerJournalReopen]
        /// </summary>
        /// <param name="jObject">json object with message data</param>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Accounting_GeneralLedgerJournalReopen(JObject jObject)
        {
            // Reads no parameters from the message. Reopening works only from state held by
            // JournalClose.
            var response = JournalClose.ReopenJournal();
            // On success the operation list from ReopenJournal is returned as the payload, with
            // the error flag false.
            if (!response.IsError)
                return new AbstractMessageHandlerResponse(MessageHandlerActions.Accounting_GeneralLedgerJournalReopen,
                        false,
                        new OperationResponseListJsonModel(response));
            // On failure the messages from ReopenJournal are discarded and replaced by the fixed
            // text "GL Date invalid".
            return new AbstractMessageHandlerResponse(MessageHandlerActions.Accounting_GeneralLedgerJournalReopen,
                                                               new OperationResponseListJsonModel(true, "GL Date invalid"));

        }
        // ------------------------------------------------------------------------
        // Handle Accounting_GeneralLedgerConfigurationsList
        // ------------------------------------------------------------------------
        /// <summary>
        /// handle message [Accounting_GeneralLedgerConfigurationsList]
        /// </summary>
        /// <param name="jObject">json object with message data</param>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Accounting_GeneralLedgerConfigurationsList(JObject jObject)
        {
            // Builds a three-level tree in memory (configurations, then headers, then accounts)
            // from three flat queries, joined through sequence-number dictionaries.
            AbstractMessageHandlerResponse response = null;
            //caching the gl configs by seq num
            Dictionary<int, GeneralLedgerConfigurationComposite> glConfigCache = new Dictionary<int, GeneralLedgerConfigurationComposite>();
            //out list
            List<GeneralLedgerConfigurationComposite> glConfigs = new List<GeneralLedgerConfigurationComposite>();

            // Every configuration row is loaded. Its sequence numbers drive the header and account
            // queries that follow.
            var glConfigRows = GLConfig.GetAllGLConfigs();
            
            //caching gl head by seqNum
            Dictionary<int, GeneralLedgerHeadComposite> glHeadCache;
            //list of all gl config seq nums
            List<int> configSeqNums = new List<int>();

            // Each row is both recorded in configSeqNums for the later queries and cached by
            // SeqNum. Dictionary.Add throws if two configurations share a SeqNum.
            foreach (var glConfigRow in glConfigRows)
            {
                // Collected from the raw row's SEQNUM, while the cache key below comes from the
                // composite's SeqNum.
                int seqNum = glConfigRow.SEQNUM;
                configSeqNums.Add(seqNum);
                var newGLConfigComposite = new GeneralLedgerConfigurationComposite(glConfigRow);
                // The cache lets the header loop below find a parent configuration by sequence
                // number without another query.
                glConfigCache.Add(newGLConfigComposite.SeqNum, newGLConfigComposite);
            }
            //Get GLHead
            glHeadCache = new Dictionary<int,GeneralLedgerHeadComposite>();
            // One query returns the headers for every configuration at once, rather than one query
            // per configuration.
            foreach (var glh in GLHead.ListForGLConfig(configSeqNums))
            {
                var newGLHeadComposite = new GeneralLedgerHeadComposite(glh);
                // Headers must be cached before the account loop, because each account is attached
                // by looking up its header here.
                glHeadCache.Add(newGLHeadComposite.SeqNum, newGLHeadComposite);
            }
            //GLAct
            foreach (var gla in GLHAct.ListForGLConfig(configSeqNums))
            {
                // Each account row is wrapped and added to its header's GeneralLedgerAccounts.
                var newGLAccountComposite = new GeneralLedgerAccountComposite(gla);
                // The indexer throws KeyNotFoundException if an account's GLHeaderSeqNum matches
                // no loaded header.
                glHeadCache[gla.GLHeaderSeqNum].GeneralLedgerAccounts.Add(newGLAccountComposite);
            }

            //Build Dependent Heirarchy
            foreach (var glHead in glHeadCache.Values)
                glConfigCache[glHead.GLConfigFileSeqNum].GeneralLedgerHeaders.Add(glHead);

            //top level rows of dependent heirarchy
            glConfigs = new List<GeneralLedgerConfigurationComposite>(glConfigCache.Values);

            // The returned list holds the cached configurations in dictionary enumeration order,
            // each with its headers and their accounts attached.
            if (glConfigs != null)
                response = new AbstractMessageHandlerResponse(MessageHandlerActions.Accounting_GeneralLedgerConfigurationsList,
                    false,
                    glConfigs);
            else
                response = new AbstractMessageHandlerResponse(MessageHandlerActions.Accounting_GeneralLedgerConfigurationsList,
                    true,
                    new OperationResponseListJsonModel(true,
                                                       "No GLConfig records to list. "));

            // Either the configuration tree or the error message.
            return response;
        }
        // ------------------------------------------------------------------------
        // Handle Accounting_GeneralLedgerConfigurationsSave
        // ------------------------------------------------------------------------
        /// <summary>
        /// handle message [Accounting_GeneralLedgerConfigurationsSave]
        /// </summary>
        /// <param name="jObject">json object with message data</param>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Accounting_GeneralLedgerConfigurationsSave(JObject jObject)
        {
            // Assigned in one of three branches: save result, model generation failure, or parse
            // failure.
            AbstractMessageHandlerResponse response = null;
            // A missing or unconvertible configuration gives null and the parse-failure message.
            var glConfigModelJson = GetParameter(ParameterNames.GeneralLedgerConfigurationComposite, jObject, (GeneralLedgerConfigurationCompositeJsonModel)null);
            if (glConfigModelJson != null)
            {
                // The whole composite, with its headers and accounts, is generated from the JSON
                // model before saving.
                var glConfig = glConfigModelJson.GenerateModel();
                if (glConfig != null)
                {
                    // The list from Save(false) is wrapped unchanged, so its own messages decide
                    // success or failure.
                    var responseList = glConfig.Save(false);
                    response = new AbstractMessageHandlerResponse(MessageHandlerActions.Accounting_GeneralLedgerConfigurationsSave,
                            new OperationResponseListJsonModel(responseList));
                }
                else
                    response = new AbstractMessageHandlerResponse(MessageHandlerActions.Accounting_GeneralLedgerConfigurationsSave,
                                                                  new OperationResponseListJsonModel(true, "This GLConfig could not be generated from the given Json.")); // could not generated model 
            }
            else
                response = new AbstractMessageHandlerResponse(MessageHandlerActions.Accounting_GeneralLedgerConfigurationsSave,
                                                              new OperationResponseListJsonModel(true, "The GLConfigJson could not be parsed from the value, if any, that was provided"));   // conversion error 

            // The caller can tell a parse failure from a generation failure by the message text.
            return response;
        }
        // ------------------------------------------------------------------------
        // Handle Accounting_GeneralLedgerConfigurationsDelete
        // ------------------------------------------------------------------------
        /// <summary>
        /// handle message [Accounting_GeneralLedgerConfigurationsDelete]
        /// </summary>
        /// <param name="jObject">json object with message data</param>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Accounting_GeneralLedgerConfigurationsDelete(JObject jObject)
        {
            // Assigned in one of two branches: the deletion result, or the missing-SeqNum message.
            AbstractMessageHandlerResponse response = null;
            // The default of 0 marks a missing value, so a request without SeqNum or with 0 is
            // rejected before any deletion.
            int glConfigSeqNum = GetParameter(ParameterNames.SeqNum, jObject, 0);
            if (glConfigSeqNum != 0)
            {
                // An empty composite built with false serves only as the object that GetAndDelete
                // runs on.
                var glConfig = new GeneralLedgerConfigurationComposite(false);
                if (glConfig != null)
                {
                    // GetAndDelete loads the configuration by sequence number and deletes it. Its
                    // messages are returned unchanged, so a not-found case is reported by that
                    // list.
                    var responseList = glConfig.GetAndDelete(glConfigSeqNum);
                    response = new AbstractMessageHandlerResponse(MessageHandlerActions.Accounting_GeneralLedgerConfigurationsDelete,
                            new OperationResponseListJsonModel(responseList));
                }
                else
                    response = new AbstractMessageHandlerResponse(MessageHandlerActions.Accounting_GeneralLedgerConfigurationsDelete,
                                                                  new OperationResponseListJsonModel(true, "GLConfig could not be generated")); // could not generated model 
            }
            else
                response = new AbstractMessageHandlerResponse(MessageHandlerActions.Accounting_GeneralLedgerConfigurationsDelete,
                                                              new OperationResponseListJsonModel(true, "No/Invalid SeqNum Passed in for value SEQNUM"));   // conversion error 

            // The response carries either the deletion messages or the invalid-SeqNum message.
            return response;
        }
        // ------------------------------------------------------------------------
        // Handle Accounting_GeneralLedgerConfigurationsCreateNewWithDefaultHeaders
        // ------------------------------------------------------------------------
        /// <summary>
        /// handle message [Accounting_GeneralLedgerConfigurationsCreateNewWithDefaultHeaders]
        /// </summary>
        /// <param name="jObject">json object with message data</param>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Accounting_GeneralLedgerConfigurationsCreateNewWithDefaultHeaders(JObject jObject)
        {
            // The composite is built with true, given the name "New Configuration" and an empty
            // description, and returned as a JSON model. This method makes no Save call.
            var composite = new GeneralLedgerConfigurationComposite(true);
            composite.ConfigurationName = "New Configuration";
            composite.Description = "";
            return new AbstractMessageHandlerResponse(MessageHandlerActions.Accounting_GeneralLedgerConfigurationsCreateNewWithDefaultHeaders,
                                                    false,
                                                    new GeneralLedgerConfigurationCompositeJsonModel(composite)
                                                    );
        }

        // ------------------------------------------------------------------------
        // Handle Accounting_JournalRecurringEntrySaveRecord
        // ------------------------------------------------------------------------
        /// <summary>
        /// handle message [Accounting_JournalRecurringEntrySaveRecord]
        /// </summary>
        /// <param name="jObject">json object with message data</param>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Accounting_JournalRecurringEntrySaveRecord(JObject jObject)
        {
            // Assigned in one of four branches: saved record, save errors, generation failure, or
            // missing input.
            AbstractMessageHandlerResponse response = null;
            // The recurring entry is read under the GeneralLedgerConfigurationComposite parameter
            // name, typed as JournalRecurringEntryJsonModel.
            var jsonModel = GetParameter(ParameterNames.GeneralLedgerConfigurationComposite, jObject, (JournalRecurringEntryJsonModel)null);
            if (jsonModel != null)
            {
                // A null model from the JSON gets its own message, distinct from a missing
                // parameter.
                var rec = jsonModel.GenerateModel();
                if (rec != null)
                {
                    // The record is saved with false as the argument.
                    var responseList = rec.Save(false);
                    // On success the reply is built from rec after Save, so whatever state Save
                    // leaves on the record is what the caller sees. On failure only the save
                    // messages are returned.
                    if (!responseList.IsError)
                        response = new AbstractMessageHandlerResponse(MessageHandlerActions.Accounting_JournalRecurringEntrySaveRecord,
                                                                      false,
                                                                      new JournalRecurringEntryJsonModel(rec));
                    else
                        response = new AbstractMessageHandlerResponse(MessageHandlerActions.Accounting_JournalRecurringEntrySaveRecord,
                                                                      new OperationResponseListJsonModel(responseList));
                }
                else response = new AbstractMessageHandlerResponse(MessageHandlerActions.Accounting_JournalRecurringEntrySaveRecord,
                                                                   new OperationResponseListJsonModel(true, "could not read JournalRecurringEntry table"));
            }
            else
                response = new AbstractMessageHandlerResponse(MessageHandlerActions.Accounting_JournalRecurringEntrySaveRecord,
                                                              new OperationResponseListJsonModel(true, "no JournalRecurringEntry record provided (null)"));
            // The response is a record model on success and a message list otherwise.
            return response;
        }
        // ------------------------------------------------------------------------
        // Handle Accounting_JournalRecurringEntryDeleteRecord
        // ------------------------------------------------------------------------
        /// <summary>
        /// handle message [Accounting_JournalRecurringEntryDeleteRecord]
        /// </summary>
        /// <param name="jObject">json object with message data</param>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Accounting_JournalRecurringEntryDeleteRecord(JObject jObject)
        {
            // Assigned in one of three branches: deleted, delete errors, or not found.
            AbstractMessageHandlerResponse response = null;
            // A missing SeqNum defaults to 0 and is looked up like any other value. A null result
            // gives the not-found message.
            int seqNum = GetParameter(ParameterNames.SeqNum, jObject, 0);
            // The record must be loaded before it can be deleted, because Delete is called on the
            // instance.
            var rec = JournalRecurringEntry.Get(seqNum);
            if (rec != null)
            {
                // Called with true. On success the message names the sequence number, for example
                // "deleted JournalRecurringEntry record: 42".
                var responseList = rec.Delete(true);
                if (!responseList.IsError)
                    response = new AbstractMessageHandlerResponse(MessageHandlerActions.Accounting_JournalRecurringEntryDeleteRecord,
                                                                   new OperationResponseListJsonModel(false, "deleted JournalRecurringEntry record: " + seqNum));
                else
                    response = new AbstractMessageHandlerResponse(MessageHandlerActions.Accounting_JournalRecurringEntryDeleteRecord,
                                                                  new OperationResponseListJsonModel(responseList));
            }
            else
                response = new AbstractMessageHandlerResponse(MessageHandlerActions.Accounting_JournalRecurringEntryDeleteRecord,
                                                              new OperationResponseListJsonModel(true, "JournalRecurringEntry record was not found"));
            // The response carries a message list in every case.
            return response;
        }
        // ------------------------------------------------------------------------
        // Handle Accounting_JournalRecurringEntryGetRecord
        // ------------------------------------------------------------------------
        /// <summary>
        /// handle message [Accounting_JournalRecurringEntryGetRecord]
        /// </summary>
        /// <param name="jObject">json object with message data</param>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Accounting_JournalRecurringEntryGetRecord(JObject jObject)
        {
            // A missing SeqNum defaults to 0 and is looked up like any other value.
            int seqNum = GetParameter(ParameterNames.SeqNum, jObject, 0);
            // A null result gives the "record was not found" message, as in the delete handler.
            var rec = JournalRecurringEntry.Get(seqNum);
            if (rec != null)
                return new AbstractMessageHandlerResponse(MessageHandlerActions.Accounting_JournalRecurringEntryGetRecord,
                                                          false,
                                                          new JournalRecurringEntryJsonModel(rec));
            else
                return new AbstractMessageHandlerResponse(MessageHandlerActions.Accounting_JournalRecurringEntryGetRecord,
                                                          new OperationResponseListJsonModel(true, "JournalRecurringEntry record was not found"));
        }
        // ------------------------------------------------------------------------
        // Handle Accounting_JournalRecurringEntryListRecords
        // ------------------------------------------------------------------------
        /// <summary>
        /// handle message [Accounting_JournalRecurringEntryListRecords]
        /// </summary>
        /// <param name="jObject">json object with message data</param>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Accounting_JournalRecurringEntryListRecords(JObject jObject)
        {
            // Takes no parameters. Every record from JournalRecurringEntry.List is converted, and
            // an empty table gives an empty list with no error.
            var response = new List<JournalRecurringEntryJsonModel>();
            // The records are converted to JSON models one by one below.
            var recs = JournalRecurringEntry.List();
            foreach (var rec in recs)
            {
                response.Add(new JournalRecurringEntryJsonModel(rec));
            }
            // Always sent with the error flag false.
            return new AbstractMessageHandlerResponse(MessageHandlerActions.Accounting_JournalRecurringEntryListRecords,
                                                      false,
                                                      response);
        }

        // ------------------------------------------------------------------------
        // Handle Accounting_ListFinanceCharges
        // ------------------------------------------------------------------------
        /// <summary>
        /// handle message [Accounting_ListFinanceCharges]
        /// </summary>
        /// <param name="jObject">json object with message data</param>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Accounting_ListFinanceCharges(JObject jObject)
        {
            // A missing statement list defaults to an empty list rather than null before it is
            // passed to Query.
            var statementSeqNums = GetParameter<List<int>>(ParameterNames.FinanceChargeStatementSeqNums, jObject, new List<int>());
            // A missing customer list also defaults to an empty list.
            var customerSeqNums = GetParameter<List<int>>(ParameterNames.CustomerSeqNums, jObject, new List<int>());
            // A missing statement date defaults to the last day of the previous month.
            var statementDate = GetParameter(ParameterNames.StatementDate, jObject, Date.LastDayOfMonth_LastMonth(Date.Now));
            // Defaults to false, so customers below the limit are kept unless this option is asked
            // for.
            var excludeBelowLimit = GetParameter(ParameterNames.ExcludeCustomersBelowAmount, jObject, false);
            // Defaults to 0.00 and is passed to Query together with the exclusion flag.
            var limitAmount = GetParameter(ParameterNames.MinimumAmount, jObject, 0.00);
            // All five filters go to FinanceChargeHeader.Query together, which applies them.
            var financeCharges = FinanceChargeHeader.Query(statementSeqNums, customerSeqNums, statementDate, excludeBelowLimit, limitAmount);
            List<FinanceChargeHeaderJsonModel> outList = new List<FinanceChargeHeaderJsonModel>();
            // Each header found is converted to its JSON model. No results give an empty list.
            foreach (var fc in financeCharges)
                outList.Add(new FinanceChargeHeaderJsonModel(fc));
            // Always sent with the error flag false, even when the list is empty.
            return new AbstractMessageHandlerResponse(MessageHandlerActions.Accounting_ListFinanceCharges, false, outList);
        }
        #endregion
    }
}
