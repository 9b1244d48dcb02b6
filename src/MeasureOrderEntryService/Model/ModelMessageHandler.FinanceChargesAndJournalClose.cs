/*
 * Handles accounting requests for finance charges, the general ledger journal close,
 * closed-journal reports, batch journal entries and receivables views. Each handler reads named
 * values from the incoming JObject through GetParameter with a default, calls a business-logic or
 * model type, and wraps the result or error text in an AbstractMessageHandlerResponse tagged with
 * that handler's own name. The journal close handlers share state only through a JournalSession:
 * Accounting_GeneralLedgerJournalClose starts a close and returns the session. The preliminary
 * report, save and abort handlers take that session back and rebuild the JournalClose with
 * RestoreSession, so a client must start a close before calling them.
 * Accounting_GeneralLedgerJournalForceAbortClose cancels by date instead and needs no session.
 */
using System;
using System.Collections.Generic;
using Rfms.BusinessLogic.Accounting.AR;
using Rfms.BusinessLogic.Accounting.Journal;
using Rfms.BusinessLogic.Accounting.Reports;
using Rfms.BusinessLogic.FinanceCharge;
using Rfms.Core.Api;
using static Rfms.Database.DbLogon;
using Rfms.JsonModel;
using Rfms.JsonModel.Composite;
using Rfms.JsonModel.Find;
using Rfms.Model;
using Rfms.Model.Common;
using Rfms.Model.Find;
using Rfms.Model.Query;
using Rfms.Model.Types;
using Rfms.Utility;

namespace MeasureOrderEntryService.Model
{
    public partial class ModelMessageHandler : IMessageHandler
    {
        /// <summary>
        /// Posts finance charges through FinanceChargeHeader.PostCharges and returns one JSON
        /// result per posted item. No checks happen here, so missing values reach PostCharges as
        /// their defaults: an empty account list, a null date, no statements and a 0.0 rate. The
        /// tuple's Item1 goes where the other handlers put the error flag, and Item2 supplies the
        /// rows.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Accounting_FinanceChargesPost(Newtonsoft.Json.Linq.JObject jObject)
        {
            var accountCodes = GetParameter(ParameterNames.AccountCodes, jObject, new List<string>());
            var date = GetParameter(ParameterNames.FinanceChargeDate, jObject, (Date)null);
            var printFinanceChargeStatements = GetParameter(ParameterNames.PrintFinanceChargeStatements, jObject, false);
            var rateInPercent = GetParameter(ParameterNames.RateInPercent, jObject, 0.0);

            var postResult = FinanceChargeHeader.PostCharges(accountCodes, date, printFinanceChargeStatements, rateInPercent);

            var resultsJson = new List<FinanceChargeResultJsonModel>();

            // If Item2 is empty, the response still succeeds with an empty list as long as Item1
            // is false.
            foreach (var result in postResult.Item2)
            {
                resultsJson.Add(new FinanceChargeResultJsonModel(result));
            }

            return new AbstractMessageHandlerResponse("Accounting_FinanceChargesPost", postResult.Item1, resultsJson);
        }
        /// <summary>
        /// Lists finance charges that match a FinanceChargeFind, but only after
        /// FinanceChargeValidator passes for a View operation. The parameters and validator are
        /// built from find even when it is null. A null find is therefore reported as "parameters
        /// were null" only if the validator accepts it; otherwise the validation messages are
        /// returned instead.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Accounting_FinanceChargesQuery(Newtonsoft.Json.Linq.JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;
      
            var find = GetParameter(ParameterNames.FinanceChargeFind, jObject, (Rfms.Model.Find.FinanceChargeFind)null);
            var financeCharges = new List<Rfms.Model.Composite.FinanceCharge>();
            var parameters = new FinanceChargeParameters(find);
            var validator = new FinanceChargeValidator(parameters);
            var validation = validator.Validate(ModelOperation.View);

            // Validation comes first, so a null find is checked only once validation has passed.
            if (validation.IsError == false) {
            if (find != null)
            {
                // Replaces the empty list set up above. If nothing matches, the response is a
                // successful empty list.
                financeCharges = Rfms.Model.Composite.FinanceCharge.List(find);

                var financeChargesResp = new List<FinanceChargeJsonModel>();

                foreach (var financeCharge in financeCharges) {
                    financeChargesResp.Add(new FinanceChargeJsonModel(financeCharge));
                }

                response = new AbstractMessageHandlerResponse("Accounting_FinanceChargesQuery", false, financeChargesResp);
            }
            else {
                response = new AbstractMessageHandlerResponse("Accounting_FinanceChargesQuery", new OperationResponseListJsonModel(true, "Finance Charge parameters were null"));
            }
            }
            else
            {
                // Returns the validator's messages unchanged, so the client sees every rule that
                // failed.
                response = new AbstractMessageHandlerResponse("Accounting_FinanceChargesQuery", new OperationResponseListJsonModel(true, validation.Messages));
            }

            return response;
        }
        /// <summary>
        /// Unposts finance charges for one date through Receipt.FinanceChargesUnpost. The result
        /// list is returned whether or not it holds an error, and only the error flag changes.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Accounting_FinanceChargesUnPost(Newtonsoft.Json.Linq.JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;
            // Starts as a non-error list. The IsError check below reflects only what AddResults
            // brings in from the unpost.
            var unpostResults = new OperationResponseList(ModelOperation.View, false, "Accounting_FinanceChargesUnPost");
            var date = GetParameter(ParameterNames.Date, jObject, (Date)null);
            // A missing date skips the unpost entirely and returns a plain error string instead of
            // a result list.
            if (date != null)
            {

                unpostResults.AddResults(Receipt.FinanceChargesUnpost(date));

                if (unpostResults.IsError == false)
                {
                    response = new AbstractMessageHandlerResponse("Accounting_FinanceChargesUnPost", false, unpostResults);
                }
                else {
                    response = new AbstractMessageHandlerResponse("Accounting_FinanceChargesUnPost", true, unpostResults);
                }
            }
            else {
                response = new AbstractMessageHandlerResponse("Accounting_FinanceChargesUnPost", true, "error date entered was null");
            }


            return response;
        }

        /// <summary>
        /// Starts a general ledger journal close and, if it balances, returns a JournalSession for
        /// the later report, save and abort calls. Four optional settings are copied into
        /// JournalCloseParameters, with false or 0.00 when absent. StartClose must succeed and
        /// Debits must exactly equal Credits before SaveSession runs. For example, debits of
        /// 1500.00 against credits of 1499.99 give "Out of balanced". Every failing path, including
        /// a thrown exception, ends with the close being aborted.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Accounting_GeneralLedgerJournalClose(Newtonsoft.Json.Linq.JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;
            var closeParameters = new JournalCloseParameters();

            closeParameters.IncludeInventoryAdjustments = GetParameter(ParameterNames.IncludeInventoryAdjustments, jObject, false);
            closeParameters.SubAccountInventory = GetParameter(ParameterNames.SubAccountInventory, jObject, false);
            closeParameters.SalesTaxLiability = GetParameter(ParameterNames.SalesTaxLiability, jObject, 0.00);
            closeParameters.SoftClose = GetParameter(ParameterNames.SoftClose, jObject, false);

            // Both keys are filled in at the start so the reply always has Response and
            // JournalSession, and JournalSession stays null on every failure.
            var jsonBuilder = new Dictionary<string, object>();
            jsonBuilder.Add("Response", null);
            jsonBuilder.Add("JournalSession", null);
            
            // Declared outside the try so the abort step after the catch can reach it. It stays
            // null if the constructor throws, and then nothing is aborted.
            JournalClose journalClose = null;
            try {
                journalClose = new JournalClose(closeParameters);
                var resp = journalClose.StartClose();
                if (resp.IsError == false)
                {
                    // The comparison is exact, so any difference, however small, counts as out of
                    // balance.
                    if (journalClose.Debits == journalClose.Credits)
                    {
                        // The returned session is what the client must send back under the Session
                        // parameter to the other journal close handlers.
                        var journalSession = journalClose.SaveSession();

                        if (journalSession != null)
                        {
                            jsonBuilder["Response"] = new OperationResponseListJsonModel(false, "Balanced");
                            jsonBuilder["JournalSession"] = journalSession;
                            response = new AbstractMessageHandlerResponse("Accounting_GeneralLedgerJournalClose", false, jsonBuilder);
                        }
                        else {
                            jsonBuilder["Response"] = new OperationResponseListJsonModel(true, "Could not start Journal Close session");
                            response = new AbstractMessageHandlerResponse("Accounting_GeneralLedgerJournalClose", true, jsonBuilder);
                        }
                    }
                    else {
                        jsonBuilder["Response"] = new OperationResponseListJsonModel(true, "Out of balanced");
                        response = new AbstractMessageHandlerResponse("Accounting_GeneralLedgerJournalClose", true, jsonBuilder);
                    }
                }
                else {
                    // Passes on StartClose's own messages instead of a fixed text.
                    jsonBuilder["Response"] = new OperationResponseListJsonModel(resp);
                    response = new AbstractMessageHandlerResponse("Accounting_GeneralLedgerJournalClose", true, jsonBuilder);
                }

            }
            catch (Exception ex)
            {
                jsonBuilder["Response"] = new OperationResponseListJsonModel(true, ex.Message);
                response = new AbstractMessageHandlerResponse("Accounting_GeneralLedgerJournalClose", true, jsonBuilder);
            }

            // A successful start is left open on purpose, waiting for the save or abort handler.
            // Only an error response rolls the close back here.
            if (response.IsError) {
                if (journalClose != null) {
                    journalClose.AbortClose();
                }               
            }

            return response;
        }

        /// <summary>
        /// Cancels a journal close by date alone, for when no session can be restored. The date
        /// defaults to null and is passed on as it is. The reply is always a non-error "Aborted",
        /// because nothing returned by ForceCancelJournalClose is read.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Accounting_GeneralLedgerJournalForceAbortClose(Newtonsoft.Json.Linq.JObject jObject)
        {
            var closeDate = GetParameter(ParameterNames.Date, jObject, (Date)null);

            JournalClose.ForceCancelJournalClose(closeDate);

            return new AbstractMessageHandlerResponse("Accounting_GeneralLedgerJournalForceAbortClose", false, "Aborted");
        }
        
        /// <summary>
        /// Builds the preliminary balance sheet for a restored close, either as CSV or as JSON
        /// rows. The store list defaults to null and the combine flag to false; both go unchanged
        /// to BalanceSheetRow.GetBalanceSheet.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Accounting_GeneralLedgerJournalClosePrintPreliminaryBalanceSheet(Newtonsoft.Json.Linq.JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;

            var data = GetParameter(ParameterNames.Session, jObject, (JournalSession)null);
            var storeNumbers = GetParameter(ParameterNames.Stores, jObject, (List<int>)null);
            var combineStoreData = GetParameter(ParameterNames.CombineStore, jObject, false);
            var outputCSVFormat = GetParameter(ParameterNames.FormatCSV, jObject, false);

            var journalClose = JournalClose.RestoreSession(data);
            if (journalClose != null)
            {
                var balanceSheetRows = BalanceSheetRow.GetBalanceSheet(journalClose, storeNumbers, combineStoreData);
                if (outputCSVFormat)
                {
                    // All rows write into one shared CSVOutputClass, and that object becomes the
                    // response payload. Each row passes itself as the record to write.
                    var csv = new CSVOutputClass();
                    foreach (var row in balanceSheetRows)
                    {
                        row.WriteRecord(csv, row);
                    }

                    response = new AbstractMessageHandlerResponse("Accounting_GeneralLedgerJournalClosePrintPreliminaryBalanceSheet", false, csv);
                }
                else
                {
                    var balanceSheetRowsJson = new List<BalanceSheetRowJsonModel>();

                    foreach (var balanceSheetRow in balanceSheetRows)
                    {
                        balanceSheetRowsJson.Add(new BalanceSheetRowJsonModel(balanceSheetRow));
                    }

                    response = new AbstractMessageHandlerResponse("Accounting_GeneralLedgerJournalClosePrintPreliminaryBalanceSheet", false, balanceSheetRowsJson);
                }
            }
            else {
                // RestoreSession returned null, for example because no session was sent, so no
                // report is built.
                response = new AbstractMessageHandlerResponse("Accounting_GeneralLedgerJournalClosePrintPreliminaryBalanceSheet", true, new OperationResponseListJsonModel(true, "Could not restore Journal Close session"));
            }
            
            return response;
        }

        /// <summary>
        /// Builds the preliminary trial balance for a restored close. Unlike the balance sheet, the
        /// CSV choice comes from its own TrialBalanceFormatCSV parameter. That flag is handed to
        /// GetTrialBalance, whose result is returned without conversion.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Accounting_GeneralLedgerJournalClosePrintPreliminaryTrialBalance(Newtonsoft.Json.Linq.JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;

            var data = GetParameter(ParameterNames.Session, jObject, (JournalSession)null);
            var storeNumbers = GetParameter(ParameterNames.Stores, jObject, (List<int>)null);
            var combineStoreData = GetParameter(ParameterNames.CombineStore, jObject, false);
            var isFormatCsv = GetParameter(ParameterNames.TrialBalanceFormatCSV, jObject, false);

            var journalClose = JournalClose.RestoreSession(data);
            if (journalClose != null)
            {
                var trialBalanceDataRows = TrialBalanceDataRow.GetTrialBalance(journalClose, storeNumbers, combineStoreData, isFormatCsv);
                response = new AbstractMessageHandlerResponse("Accounting_GeneralLedgerJournalClosePrintPreliminaryTrialBalance", false, trialBalanceDataRows);
            }
            else {
                response = new AbstractMessageHandlerResponse("Accounting_GeneralLedgerJournalClosePrintPreliminaryTrialBalance", true, new OperationResponseListJsonModel(true, "Could not restore Journal Close session"));
            }

            return response;
        }

        /// <summary>
        /// Builds the preliminary close report from a restored session plus a journal find. Both
        /// are required, and each has its own error text. The JSON find is turned into the model
        /// form with GetModel before JournalInformationFind.GeneratePreliminaryCloseReport runs.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Accounting_GeneralLedgerJournalPreliminaryCloseReport(Newtonsoft.Json.Linq.JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;

            var data = GetParameter(ParameterNames.Session, jObject, (JournalSession)null);
            var findDataJson = GetParameter<JournalFindJsonModel>(ParameterNames.JournalFind, jObject, null);

            List<JournalInformationDataRow> journalInformationData = null;

            var journalClose = JournalClose.RestoreSession(data);
            if (journalClose != null)
            {
                if (findDataJson != null)
                {
                    var find = new JournalInformationFind();
                    journalInformationData = find.GeneratePreliminaryCloseReport(journalClose, findDataJson.GetModel());

                    // A null result from the report generator is the only failure sign checked
                    // here. An empty list is returned as a success.
                    if (journalInformationData != null)
                    {
                        response = new AbstractMessageHandlerResponse("Accounting_GeneralLedgerJournalPreliminaryCloseReport", false, journalInformationData, null);
                    }
                    else {
                        response = new AbstractMessageHandlerResponse("Accounting_GeneralLedgerJournalPreliminaryCloseReport", true, new OperationResponseListJsonModel(true, "error generating report"));
                    }
                }
                else {
                    response = new AbstractMessageHandlerResponse("Accounting_GeneralLedgerJournalPreliminaryCloseReport", true, new OperationResponseListJsonModel(true, "null find"));
                }

            }
            else {
                response = new AbstractMessageHandlerResponse("Accounting_GeneralLedgerJournalPreliminaryCloseReport", true, new OperationResponseListJsonModel(true, "Could not restore Journal Close session"));
            }

            return response;
        }

        /// <summary>
        /// Builds the preliminary statement of income from the restored close's date, preliminary
        /// journals and beginning balances, limited by the optional store list and combine flag.
        /// Output is either CSV written row by row or the report's data rows as they are.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Accounting_GeneralLedgerJournalClosePrintPreliminaryStatementofIncome(Newtonsoft.Json.Linq.JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;

            var data = GetParameter(ParameterNames.Session, jObject, (JournalSession)null);
            var storeNumbers = GetParameter(ParameterNames.Stores, jObject, (List<int>)null);
            var combineStoreData = GetParameter(ParameterNames.CombineStore, jObject, false);
            var outputCSVFormat = GetParameter(ParameterNames.FormatCSV, jObject, false);

            var journalClose = JournalClose.RestoreSession(data);
            if (journalClose != null)
            {
                var statementofIncomeRpt = new GeneralLedgerStatementofIncomeReport(journalClose.CloseDate,
                                                                                    journalClose.PreliminaryJournals, journalClose.BeginningBalances, storeNumbers, combineStoreData);

                if (statementofIncomeRpt != null)
                {
                    if (outputCSVFormat)
                    {
                        var csv = new CSVOutputClass();
                        // As with the balance sheet, each row writes itself into the one shared
                        // CSVOutputClass.
                        foreach (var row in statementofIncomeRpt.StatementofIncomeDataRows)
                        {
                            row.WriteRecord(csv, row);
                        }

                        response = new AbstractMessageHandlerResponse("Accounting_GeneralLedgerJournalClosePrintPreliminaryStatementofIncome", false, csv);

                    }
                    else
                    {
                        response = new AbstractMessageHandlerResponse("Accounting_GeneralLedgerJournalClosePrintPreliminaryStatementofIncome", false, statementofIncomeRpt.StatementofIncomeDataRows, null);
                    }
                }
                else {
                    response = new AbstractMessageHandlerResponse("Accounting_GeneralLedgerJournalClosePrintPreliminaryStatementofIncome", true, new OperationResponseListJsonModel(true, "error generating report"));
                }
            }
            else {
                response = new AbstractMessageHandlerResponse("Accounting_GeneralLedgerJournalClosePrintPreliminaryStatementofIncome", true, new OperationResponseListJsonModel(true, "Could not restore Journal Close session"));
            }

            return response;
        }

        /// <summary>
        /// Restores the session and rolls back the open close. A session that cannot be restored is
        /// reported as an error, and nothing is aborted.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Accounting_GeneralLedgerJournalCloseAbort(Newtonsoft.Json.Linq.JObject jObject)
        {
            var data = GetParameter(ParameterNames.Session, jObject, (JournalSession)null);
            AbstractMessageHandlerResponse response = null;
            var journalClose = JournalClose.RestoreSession(data);

            if (journalClose != null) {
                journalClose.AbortClose();
                // The two-argument response form is used, so success is carried only by the
                // non-error model.
                response = new AbstractMessageHandlerResponse("Accounting_GeneralLedgerJournalCloseAbort", new OperationResponseListJsonModel(false, "Journal close aborted"));
            }
            else {
                response = new AbstractMessageHandlerResponse("Accounting_GeneralLedgerJournalCloseAbort", true, new OperationResponseListJsonModel(true, "Could not restore Journal Close session"));
            }

            return response;
        }

        /// <summary>
        /// Completes a journal close from a restored session with SaveClose. Success and failure
        /// both use the two-argument response form, so the outcome is carried inside the
        /// OperationResponseListJsonModel, not in a separate flag.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Accounting_GeneralLedgerJournalCloseSave(Newtonsoft.Json.Linq.JObject jObject)
        {
            var data = GetParameter(ParameterNames.Session, jObject, (JournalSession)null);
            AbstractMessageHandlerResponse response = null;
            var journalClose = JournalClose.RestoreSession(data);

            if (journalClose != null) {
                var operationResponseList = journalClose.SaveClose();
                if (operationResponseList.IsError == false)
                {
                    response = new AbstractMessageHandlerResponse("Accounting_GeneralLedgerJournalCloseSave", new OperationResponseListJsonModel(false, "Journal closed"));
                }
                else {
                    // Passes SaveClose's full message list to the client so every reason for
                    // refusing the close is visible.
                    response = new AbstractMessageHandlerResponse("Accounting_GeneralLedgerJournalCloseSave", new OperationResponseListJsonModel(operationResponseList));
                }
            }
            else {
                response = new AbstractMessageHandlerResponse("Accounting_GeneralLedgerJournalCloseSave", true, new OperationResponseListJsonModel(true, "Could not restore Journal Close session"));
            }

            return response;
        }

        /// <summary>
        /// Reports closed journal information without any session and checks the find first. A
        /// range whose To is earlier than its From is rejected. Beginning balances with combined
        /// stores are also refused unless the listed stores cover every store. For example, if five
        /// stores exist and the find lists three, the request is refused. A null Stores list skips
        /// that check.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Accounting_GeneralLedgerPrintClosedJournalReport(Newtonsoft.Json.Linq.JObject jObject)
        {
            var findDataJson = GetParameter<JournalFindJsonModel>(ParameterNames.JournalFind, jObject, null);
            AbstractMessageHandlerResponse response = null;
            List<JournalInformationDataRow> journalInformationData = null;

            if (findDataJson != null)
            {
                // A null TransactionDate skips the range check and goes straight to the report.
                if (findDataJson.TransactionDate != null && findDataJson.TransactionDate.To < findDataJson.TransactionDate.From)
                {
                    response = new AbstractMessageHandlerResponse("Accounting_GeneralLedgerPrintClosedJournalReport", true, new OperationResponseListJsonModel(true, "invalid transaction date range"));
                }
                else if (findDataJson.PrintBeginningBalances && findDataJson.CombineStores && findDataJson.Stores != null && findDataJson.Stores.Count != Store.AllStores.Count)
                {
                    response = new AbstractMessageHandlerResponse("Accounting_GeneralLedgerPrintClosedJournalReport", true, new OperationResponseListJsonModel(true, "Beginning Balances cannot be printed when combine stores is selected but not all stores are selected"));
                }
                else {
                    var find = new JournalInformationFind();
                    // The JSON find's fields are passed one by one, not converted with GetModel as
                    // in the preliminary report.
                    journalInformationData = find.GetJournalInformation(findDataJson.Stores, findDataJson.AccountCodes, findDataJson.TransactionDate, findDataJson.Imported, findDataJson.CombineStores, findDataJson.PrintBeginningBalances);

                    if (journalInformationData != null)
                    {
                        response = new AbstractMessageHandlerResponse("Accounting_GeneralLedgerPrintClosedJournalReport", false, journalInformationData, null);
                    }
                    else {
                        response = new AbstractMessageHandlerResponse("Accounting_GeneralLedgerPrintClosedJournalReport", true, new OperationResponseListJsonModel(true, "error generating report"));
                    }
                }
            }
            else {
                response = new AbstractMessageHandlerResponse("Accounting_GeneralLedgerPrintClosedJournalReport", true, new OperationResponseListJsonModel(true, "No find paramters provided"));
            }

            return response;
        }

        /// <summary>
        /// Validates and posts a batch of journal entries, returning the new batch number. The
        /// transaction date comes from the PostDate parameter and the optional reversal date from
        /// ClosingDate. Every check runs before posting, so the client gets all the messages
        /// together. Entries are converted and posted only when none of the checks added an error.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Accounting_GeneralLedgerJournalBatchEntries(Newtonsoft.Json.Linq.JObject jObject)
        {
            // Starts as a non-error list. The checks below add their messages to it, and the
            // IsError test later decides whether posting goes ahead.
            var response = new OperationResponseList(ModelOperation.Edit, false, "JournalBatchEntries");

            var journalBatchEntriesJson = GetParameter(ParameterNames.JournalBatchEntries, jObject, new List<JournalBatchEntriesJsonModel>());
            var transactionDate = GetParameter(ParameterNames.PostDate, jObject, (Date)null);
            var reversalDate = GetParameter(ParameterNames.ClosingDate, jObject, (Date)null);
            var operatorId = GetParameter(ParameterNames.OperatorId, jObject, (string)null);
            var description = GetParameter(ParameterNames.Description, jObject, (string)null);

            // The comparison uses <=, so a transaction dated on the general ledger date itself
            // counts as inside the closed period and is refused.
            if (transactionDate != null && transactionDate <= SystemConfiguration.AccountingSettings.GeneralLedgerDate)
            {
                response.AddResult("JournalBatchEntries", "Transaction Date cannot be in closed G/L period");
            }
            
            if (transactionDate == null)
            {
                response.AddResult("JournalBatchEntries", "Transaction Date cannot be null");
            }

            // The reversal must fall strictly after the transaction date, so a reversal on the
            // same day is refused.
            if (reversalDate != null && reversalDate <= transactionDate)
            {
                response.AddResult("JournalBatchEntries", "Reversal Date cannot be on or before the Transaction Date");
            }

            // The reversal date faces the same closed-period rule as the transaction date,
            // equality included.
            if (reversalDate != null && reversalDate <= SystemConfiguration.AccountingSettings.GeneralLedgerDate)
            {
                response.AddResult("JournalBatchEntries", "Reversal Date cannot be in closed G/L period");
            }

            if (string.IsNullOrWhiteSpace(operatorId))
            {
                response.AddResult("JournalBatchEntries", "OperatorID cannot be blank or null");
            }

            if (response.IsError == false)
            {
                var journalBatchEntries = new List<Rfms.Model.Composite.JournalBatchEntries>();

                foreach (var journalBatchEntriesJsonModel in journalBatchEntriesJson)
                {
                    journalBatchEntries.Add(journalBatchEntriesJsonModel.GenerateModel());
                }

                // PostBatchJournal returns a tuple: Item1 is the batch number sent back on
                // success, and Item2 holds the result messages that decide success.
                var postResult = Rfms.Model.Composite.JournalBatchEntries.PostBatchJournal(journalBatchEntries, transactionDate, reversalDate, operatorId, description);

                if (postResult.Item2.IsError == false)
                {
                    return new AbstractMessageHandlerResponse("Accounting_GeneralLedgerJournalBatchEntries", false, new JournalBatchResponse() { BatchNumber = postResult.Item1 });
                }
                else {
                    return new AbstractMessageHandlerResponse("Accounting_GeneralLedgerJournalBatchEntries", true, new OperationResponseListJsonModel(postResult.Item2));
                }
            }
            else {
                // Sends back every validation message gathered above. Nothing has been converted
                // or posted at this point.
                return new AbstractMessageHandlerResponse("Accounting_GeneralLedgerJournalBatchEntries", true, new OperationResponseListJsonModel(response));
            }
        }

        /// <summary>
        /// Returns accounts-receivable rows that match a filter sent under the Data parameter. The
        /// filter is converted with GetModel, queried through ArDueButton.Query, and each result is
        /// wrapped as ArDataJsonModel. Any exception along the way becomes an error response
        /// instead of escaping the handler.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Accounting_ReceivablesView(Newtonsoft.Json.Linq.JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;

            try
            {
                var jsonFilter = GetParameter(ParameterNames.Data, jObject, (ArDueButtonJsonModel)null);

                if (jsonFilter != null)
                {
                    var filter = jsonFilter.GetModel();

                    var arData = new List<ArDataJsonModel>();
                    var arDueButtons = ArDueButton.Query(filter);

                    foreach (var ar in arDueButtons)
                    {
                        arData.Add(new ArDataJsonModel(ar));
                    }

                    response = new AbstractMessageHandlerResponse("Accounting_ReceivablesView", false, arData);
                }
                else {
                    // A missing filter is reported through the two-argument response form, with
                    // the error carried only in the model.
                    response = new AbstractMessageHandlerResponse("Accounting_ReceivablesView", new OperationResponseListJsonModel(true, "No filter provided"));
                }
            }
            catch (Exception ex)
            {
                // The exception itself is handed to the response model together with a fixed
                // summary text.
                response = new AbstractMessageHandlerResponse("Accounting_ReceivablesView", new OperationResponseListJsonModel(ex, "Error getting AR data"));
            }

            return response;
        }
    }
}
