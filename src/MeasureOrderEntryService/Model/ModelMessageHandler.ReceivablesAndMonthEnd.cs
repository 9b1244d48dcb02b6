/*
 * Serves the accounts-receivable and month-end report requests for the message handler:
 * statements, aging, A/R detail, management company credit status, receipts, receipt configuration
 * records, and five month-end reports. Each method marked with MessageHandlerMethod reads its
 * inputs from the request JObject through GetParameter. Most convert a JSON filter into a business
 * filter and run a static query, then wrap the rows in an AbstractMessageHandlerResponse tagged
 * with the handler's own method name. Several handlers can return a CSVOutputClass in place of the
 * row list. Most catch exceptions and return them as error responses.
 */
using Newtonsoft.Json.Linq;
using Rfms.BusinessLogic.Accounting.AR;
using Rfms.BusinessLogic.Accounting.MonthEnd;
using Rfms.BusinessLogic.Accounting.Reports;
using Rfms.Core.Api;
using Rfms.JsonModel;
using Rfms.JsonModel.BusinessLogic.Accounting;
using Rfms.JsonModel.Common;
using Rfms.JsonModel.Find;
using Rfms.JsonModel.GridDataSources;
using Rfms.Model;
using Rfms.Model.Common;
using Rfms.Model.Find;
using Rfms.Model.GridDataSources;
using Rfms.Model.Query;
using Rfms.Model.Types;
using Rfms.Utility;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace MeasureOrderEntryService.Model
{
    public partial class ModelMessageHandler : IMessageHandler
    {
        

        
        /// <summary>
        /// Builds A/R statement data. Statement-only filter settings are forced on before the
        /// query, and the adjusted filter is echoed back to the caller with the result.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Accounting_AccountsReceivableStatementsQuery(JObject jObject)
        {
            // Stays null only until one of the branches below assigns it. Every path, including
            // the catch, sets it before the return.
            AbstractMessageHandlerResponse response = null;

            try
            {
                // The filter is read from the Filter parameter, with null as the fallback. A null
                // here takes the "No filter provided" branch instead of querying.
                ARStatementFindJsonModel jsonFilter = GetParameter<ARStatementFindJsonModel>(ParameterNames.Filter, jObject, null);

                if (jsonFilter != null)
                {
                    ARStatementFind statementFilter = jsonFilter.GetModel();

                    //Don't give user option while running statements
                    statementFilter.IncludeInvoicesOnHold = false;
                    // These assignments run after GetModel, so they override whatever the client
                    // sent for these flags on every statement run.
                    statementFilter.IncludeNotJobCosted = false;
                    statementFilter.ShowRetainage = false;
                    statementFilter.DoingStatements = true;

                    // GetStatementReportData receives the adjusted filter, so hold, job-costing
                    // and retainage rows are excluded from the results.
                    List<StatementReportData> results = StatementDataRow.GetStatementReportData(statementFilter);

                    // When there are no rows, the payload becomes one empty
                    // StatementDataRowJsonModel object rather than an empty list. Callers
                    // therefore receive a different JSON shape in that case.
                    if (results.Count > 0)
                    {
                        // Send data back
                        response = new AbstractMessageHandlerResponse(MethodInfo.GetCurrentMethod().Name, false, results);
                    }
                    else
                    {
                        //No results, send empty json
                        response = new AbstractMessageHandlerResponse(MethodInfo.GetCurrentMethod().Name, false, new StatementDataRowJsonModel());
                    }

                    // The echoed filter is the modified one, so the client sees the forced values
                    // rather than the ones it sent.
                    response.AddFilter(statementFilter);
                }
                else
                {
                    // This error response uses the two-argument constructor that carries an
                    // operation message instead of a data payload.
                    response = new AbstractMessageHandlerResponse(MethodInfo.GetCurrentMethod().Name, new OperationResponseListJsonModel(true, "No filter provided"));
                }
            }
            catch (Exception ex)
            {
                // Any exception from parsing, conversion or the query replaces whatever response
                // was being built. The caller then receives this message along with the exception.
                response = new AbstractMessageHandlerResponse(MethodInfo.GetCurrentMethod().Name,
                                                                    new OperationResponseListJsonModel(ex, "Error getting Statement data"));
            }

            return response;
        }

        

        /// <summary>
        /// Produces A/R aging rows from the same ARStatementFind filter type used for statements.
        /// It returns either the converted JSON rows with the filter echoed back, or the same rows
        /// written out as CSV.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Accounting_AccountsReceivableAging(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;

            try
            {
                // The filter is shared in shape with the statement query. Only the aging-specific
                // fields below distinguish the two runs.
                ARStatementFindJsonModel jsonFilter = GetParameter<ARStatementFindJsonModel>(ParameterNames.Filter, jObject, null);
                //Bool defaults to false
                bool asCsv = GetParameter<bool>(ParameterNames.AsCSV, jObject);

                // The list is created before the null check, but it is only used when a filter was
                // supplied.
                List<AccountsReceivableAgingDataRowJSonModel> results = new List<AccountsReceivableAgingDataRowJSonModel>();

                if (jsonFilter != null)
                {
                    ARStatementFind agingFilter = jsonFilter.GetModel();
                    // MinimumAgeToInclude is reset to the enum's default value regardless of the
                    // client's choice. DoingAging then marks the filter for the aging query.
                    agingFilter.MinimumAgeToInclude = default(MinimumAgeToIncludeType);
                    agingFilter.DoingAging = true;

                    // Each StatementDataRow from the aging query is wrapped in an
                    // AccountsReceivableAgingDataRowJSonModel. Both the JSON and the CSV outputs
                    // are built from these wrapped rows.
                    foreach (StatementDataRow row in StatementDataRow.GetAgingReportData(agingFilter))
                    {
                        results.Add(new AccountsReceivableAgingDataRowJSonModel(row));
                    }

                    // Only the JSON form echoes the filter back. The CSV response carries no
                    // filter.
                    if (!asCsv)
                    {
                        response = new AbstractMessageHandlerResponse(MethodInfo.GetCurrentMethod().Name, false, results);
                        response.AddFilter(agingFilter);
                    }
                    else
                    {
                        //return csv style
                        CSVOutputClass output = new CSVOutputClass();
                        foreach (var row in results)
                        {
                            // Each JSON row writes itself into the shared output, so rows appear
                            // in the CSV in query order.
                            row.WriteRecord(output, row);
                        }

                        response = new AbstractMessageHandlerResponse(MethodInfo.GetCurrentMethod().Name, false, output);
                    }
                }
                else
                {
                    response = new AbstractMessageHandlerResponse(MethodInfo.GetCurrentMethod().Name, new OperationResponseListJsonModel(true, "No filter provided"));
                }
            }
            catch (Exception ex)
            {
                response = new AbstractMessageHandlerResponse(MethodInfo.GetCurrentMethod().Name, new OperationResponseListJsonModel(ex, "Error getting A/R Aging data"));
            }

            return response;
        }

        
        /// <summary>
        /// Returns A/R detail rows. The Filter parameter is deserialized straight into
        /// ARDetailFindParameters with no separate JSON-model conversion, and it is passed as-is to
        /// ARDataDetailRow.Query. There is no try/catch here, so exceptions pass to the caller of
        /// the handler.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Accounting_AccountsReceivableDetailReport(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;

            ARDetailFindParameters filter = GetParameter<ARDetailFindParameters>(ParameterNames.Filter, jObject, null);

            if(filter != null)
            {
                List<ARDataDetailRowJsonModel> results = new List<ARDataDetailRowJsonModel>();

                

                // Every queried row is wrapped in an ARDataDetailRowJsonModel. An empty query
                // result yields an empty list, not an error.
                foreach(ARDataDetailRow row in ARDataDetailRow.Query(filter))
                {
                    results.Add(new ARDataDetailRowJsonModel(row));
                }

                response = new AbstractMessageHandlerResponse(MethodInfo.GetCurrentMethod().Name, false, results);
            }
            else
            {
                response = new AbstractMessageHandlerResponse(MethodInfo.GetCurrentMethod().Name, new OperationResponseListJsonModel(true, "No filter provided"));
            }           

            return response;
        }

        /// <summary>
        /// Lists management company credit status rows. The filter arrives under the JsonModel
        /// parameter, not under Filter, and is echoed back after GetModel converts it. Exceptions
        /// are not caught here.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Accounting_ManagementCompanyCreditStatusReport(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;

            // The result list is created up front. It is only sent when a filter is present.
            List<ManagementCompanyCreditStatusReportDataRowJsonModel> list = new List<ManagementCompanyCreditStatusReportDataRowJsonModel>();
            ManagementCompanyCreditStatusReportFindJsonModel filterJson = GetParameter<ManagementCompanyCreditStatusReportFindJsonModel>(ParameterNames.JsonModel, jObject, null);

            if (filterJson != null)
            {
                ManagementCompanyCreditStatusReportFind filter = filterJson.GetModel();
                foreach (ManagementCompanyCreditStatusReportDataRow row in ManagementCompanyCreditStatusReportDataRow.List(filter))
                {
                    list.Add(new ManagementCompanyCreditStatusReportDataRowJsonModel(row));
                }
                response = new AbstractMessageHandlerResponse(MethodInfo.GetCurrentMethod().Name, false, list);
                // The business-model filter is attached, so the client receives the converted form
                // of its search parameters.
                response.AddFilter(filter);
            }
            else
            {
                // A missing parameter produces a "No search parameters provided" message in place
                // of rows.
                response = new AbstractMessageHandlerResponse(MethodInfo.GetCurrentMethod().Name,
                    new OperationResponseListJsonModel(true, "No search parameters provided"));
            }

            return response;
        }


        
        /// <summary>
        /// Runs a receipt search. The filter is read from the ReceiptFilter parameter and converted
        /// with GetModel, and each matching row is returned as a ReceiptFindDataRowJsonModel. No
        /// filter is echoed back.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Accounting_ReceivablesReceiptQuery(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;
            try
            {
                ReceiptFindJsonModel receiptFilter = GetParameter<ReceiptFindJsonModel>(ParameterNames.ReceiptFilter, jObject, null);

                if (receiptFilter != null)
                {
                    ReceiptFind filter = receiptFilter.GetModel();

                    // query
                    List<ReceiptFindDataRowJsonModel> results = new List<ReceiptFindDataRowJsonModel>();
                    // The second argument is passed as false for every search made through this
                    // handler.
                    foreach (ReceiptFindDataRow row in ReceiptFindDataRow.List(filter, false))
                    {
                        results.Add(new ReceiptFindDataRowJsonModel(row));
                    }
                    response = new AbstractMessageHandlerResponse(MethodInfo.GetCurrentMethod().Name, false, results);
                }
                else
                {
                    response = new AbstractMessageHandlerResponse(MethodInfo.GetCurrentMethod().Name, new OperationResponseListJsonModel(true, "No filter provided"));
                }
            }
            catch (Exception ex)
            {
                response = new AbstractMessageHandlerResponse(MethodInfo.GetCurrentMethod().Name,
                                                                    new OperationResponseListJsonModel(ex, "Error getting Receipt data"));
            }

            return response;
        }

        
        /// <summary>
        /// Builds the receipt recap report from a receipt filter and three option flags. The whole
        /// report object is wrapped in a single ReceiptRecapReportJsonModel rather than a row list.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Accounting_ReceiptRecapReport(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;

            try
            {
                ReceiptFindJsonModel receiptFilter = GetParameter<ReceiptFindJsonModel>(ParameterNames.ReceiptFilter, jObject, null);
                // The groupByStore flag is read from the IncludeZeroBalance parameter name, so
                // clients must send the grouping choice under that key. All three flags default to
                // false when they are absent.
                bool groupByStore = GetParameter<bool>(ParameterNames.IncludeZeroBalance, jObject, false);
                bool showPaymentDetails = GetParameter<bool>(ParameterNames.ShowPaymentDetails, jObject, false);
                bool allocatedDetails = GetParameter<bool>(ParameterNames.AllocatedDetails, jObject, false);

                if (receiptFilter != null)
                {
                    // The report is computed inside the ReceiptRecapReport constructor. Any
                    // failure there is caught below and returned as "Error getting Receipt Recap
                    // Report".
                    ReceiptRecapReportJsonModel results = new ReceiptRecapReportJsonModel(new ReceiptRecapReport(receiptFilter.GetModel(), groupByStore, showPaymentDetails, allocatedDetails));

                    response = new AbstractMessageHandlerResponse(MethodInfo.GetCurrentMethod().Name, false, results);
                }
                else
                {
                    response = new AbstractMessageHandlerResponse(MethodInfo.GetCurrentMethod().Name, new OperationResponseListJsonModel(true, "No filter provided"));
                }
            }
            catch (Exception ex)
            {
                response = new AbstractMessageHandlerResponse(MethodInfo.GetCurrentMethod().Name,
                                                                    new OperationResponseListJsonModel(ex, "Error getting Receipt Recap Report"));
            }

            return response;
        }

        

        /// <summary>
        /// Saves a receipt configuration sent as JSON. There are three failure paths: no JSON
        /// model, failed model generation, and a Save that reports an error. Exceptions are not
        /// caught here.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Accounting_ReceiptConfigSaveRecord(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;

            ReceiptConfigJsonModel receiptConfigJsonModel = GetParameter<ReceiptConfigJsonModel>(ParameterNames.JsonModel, jObject, null);

            if (receiptConfigJsonModel != null)
            {
                // GenerateModel can return null, which is checked separately from a missing
                // parameter so the caller gets a distinct message.
                ReceiptConfig receiptConfig = receiptConfigJsonModel.GenerateModel();

                if (receiptConfig != null)
                {
                    // Save returns an OperationResponseList instead of throwing for
                    // validation-type failures. IsError decides which response is built.
                    OperationResponseList orl = receiptConfig.Save(false);

                    if (!orl.IsError)
                    {
                        // On success, the JSON model is rebuilt from the same receiptConfig object
                        // after Save, not from the incoming JSON.
                        response = new AbstractMessageHandlerResponse(MethodInfo.GetCurrentMethod().Name, false, new ReceiptConfigJsonModel(receiptConfig));
                    }
                    else
                    {
                        // On failure, the whole OperationResponseList from Save is passed back, so
                        // every message it holds reaches the client.
                        response = new AbstractMessageHandlerResponse(MethodInfo.GetCurrentMethod().Name, new OperationResponseListJsonModel(orl));
                    }
                }
                else
                {
                    response = new AbstractMessageHandlerResponse(MethodInfo.GetCurrentMethod().Name, new OperationResponseListJsonModel(true, "error generating ReceiptConfig record from json"));
                }
            }
            else
            {
                response = new AbstractMessageHandlerResponse(MethodInfo.GetCurrentMethod().Name, new OperationResponseListJsonModel(true, "no ReceiptConfig record provided (null)"));
            }

            return response;
        }

        

        /// <summary>
        /// Deletes the receipt configuration identified by the ID parameter. It first loads the
        /// record, so an unknown ID gets a "not found" message rather than reaching Delete.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Accounting_ReceiptConfigDeleteRecord(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;

            int recordId = GetParameter<int>(ParameterNames.ID, jObject);

            ReceiptConfig receiptConfig = ReceiptConfig.Get(recordId);

            if (receiptConfig != null)
            {
                // Delete is called with true. Its OperationResponseList decides between the
                // confirmation message and the returned errors.
                OperationResponseList orl = receiptConfig.Delete(true);

                if (!orl.IsError)
                {
                    // The success response is an operation message that includes the deleted ID,
                    // not a data payload.
                    response = new AbstractMessageHandlerResponse(MethodInfo.GetCurrentMethod().Name, new OperationResponseListJsonModel(false, "deleted ReceiptConfig record: " + recordId));
                }
                else
                {
                    response = new AbstractMessageHandlerResponse(MethodInfo.GetCurrentMethod().Name, new OperationResponseListJsonModel(orl));
                }
            }
            else
            {
                response = new AbstractMessageHandlerResponse(MethodInfo.GetCurrentMethod().Name, new OperationResponseListJsonModel(true, "ReceiptConfig record was not found"));
            }

            return response;
        }

        

        /// <summary>
        /// Loads one receipt configuration by the ID parameter. It returns the record as a
        /// ReceiptConfigJsonModel, or a "not found" message when ReceiptConfig.Get returns null.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Accounting_ReceiptConfigGetRecord(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;

            int recordId = GetParameter<int>(ParameterNames.ID, jObject);

            ReceiptConfig receiptConfig = ReceiptConfig.Get(recordId);

            if (receiptConfig != null)
            {
                response = new AbstractMessageHandlerResponse(MethodInfo.GetCurrentMethod().Name, false, new ReceiptConfigJsonModel(receiptConfig));
            }
            else
            {
                response = new AbstractMessageHandlerResponse(MethodInfo.GetCurrentMethod().Name, new OperationResponseListJsonModel(true, "ReceiptConfig record was not found"));
            }

            return response;
        }

        

        /// <summary>
        /// Lists receipt configurations for a store. The ShowInactive and StoreCode parameters are
        /// passed straight to ReceiptConfig.List. There is no null check or try/catch, and an empty
        /// result is returned as an empty list.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Accounting_ReceiptConfigListRecords(JObject jObject)
        {
            bool showInactive = GetParameter<bool>(ParameterNames.ShowInactive, jObject);
            int storeCode = GetParameter<int>(ParameterNames.StoreCode, jObject);

            List<ReceiptConfigJsonModel> list = new List<ReceiptConfigJsonModel>();

            foreach (ReceiptConfig receiptConfig in ReceiptConfig.List(showInactive, storeCode))
            {
                list.Add(new ReceiptConfigJsonModel(receiptConfig));
            }

            return new AbstractMessageHandlerResponse(MethodInfo.GetCurrentMethod().Name, false, list);
        }

        

        #region Account Month End Report

        #region Customer Deposits

        /// <summary>
        /// Month-end customer deposit report for a single date and a set of stores. It returns JSON
        /// models, or a CSV written from the underlying MonthEndCustomerDeposit objects.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Accounting_MonthEndCustomerDeposits(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;
            try
            {
                Date jobDateRange = GetParameter<Date>(ParameterNames.JobDateRange, jObject, Date.Now); //Yeah.. this is actually a single date in the form JobDateRange
                // The default Store.ListStoreCode() is an ordinary argument, so it is evaluated on
                // every call, even when the client sends its own store list.
                List<int> storeCodes = GetParameter<List<int>>(ParameterNames.ListOfStoreCodes, jObject, Store.ListStoreCode());
                bool showOnlyNegativeDeposits = GetParameter<bool>(ParameterNames.ShowOnlyNegativeDeposits, jObject, false);
                bool includeZeroBalance = GetParameter<bool>(ParameterNames.IncludeZeroBalance, jObject, false);
                bool AsCsv = GetParameter<bool>(ParameterNames.AsCSV, jObject, false);

                // A null store list is replaced with an empty one, so Query always receives a list
                // object.
                if (storeCodes == null)
                {
                    storeCodes = new List<int>();
                }
                List<MonthEndCustomerDepositJsonModel> response_data = new List<MonthEndCustomerDepositJsonModel>();

                // query
                List<MonthEndCustomerDeposit> data = MonthEndCustomerDeposit.Query(jobDateRange, storeCodes, showOnlyNegativeDeposits, includeZeroBalance);
                
                // The JSON models are built for every request, even when CSV output is chosen and
                // they go unused.
                foreach (MonthEndCustomerDeposit d in data)
                {
                    response_data.Add(new MonthEndCustomerDepositJsonModel(d));
                }

                if (!AsCsv)
                {
                    response = new AbstractMessageHandlerResponse(MethodInfo.GetCurrentMethod().Name, false, response_data);
                }
                else
                {
                    CSVOutputClass data_csv = new CSVOutputClass();
                    // The CSV is written from the raw query objects rather than the JSON models
                    // built above, so its columns come from MonthEndCustomerDeposit.WriteRecord.
                    foreach (MonthEndCustomerDeposit d in data)  
                    {
                        d.WriteRecord(data_csv, d);
                    }

                    response = new AbstractMessageHandlerResponse(MethodInfo.GetCurrentMethod().Name, false, data_csv);
                }
            }
            catch (Exception ex)
            {
                response = new AbstractMessageHandlerResponse(MethodInfo.GetCurrentMethod().Name,
                                                                    new OperationResponseListJsonModel(ex, "Error getting Month End Customer Deposits data"));
            }

            return response;
        }

        #endregion

        #region Booked Not Job Costed

        /// <summary>
        /// Month-end booked-not-job-costed report, filtered by a BookedNotJobCostedFind constructed
        /// from the JsonFilter parameter. It returns either the raw business objects or a CSV of
        /// them.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Accounting_MonthEndBookedNotJobCosted(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;
            // The CSV flag is read before the try block, so an exception while reading it is not
            // turned into an error response by this handler.
            bool asCSV = GetParameter<bool>(ParameterNames.AsCSV, jObject, false);
            try
            {
                BookedNotJobCostedFindJsonModel filter = GetParameter<BookedNotJobCostedFindJsonModel>(ParameterNames.JsonFilter, jObject, null);

                if (filter != null)
                {
                    // The filter is built with a constructor taking the JSON model, not through
                    // GetModel as in the other handlers.
                    List<BookedNotJobCosted> data = BookedNotJobCosted.List(new BookedNotJobCostedFind(filter));

                    if (!asCSV)
                    {
                        // The business objects themselves are the payload here. No JSON-model
                        // wrapping is applied.
                        response = new AbstractMessageHandlerResponse(MethodInfo.GetCurrentMethod().Name, false, data);
                    }
                    else
                    {
                        CSVOutputClass data_csv = new CSVOutputClass();
                        foreach (BookedNotJobCosted d in data)
                        {
                            d.WriteRecord(data_csv, d);
                        }
                        response = new AbstractMessageHandlerResponse(MethodInfo.GetCurrentMethod().Name, false, data_csv);
                    }
                }
                else
                {
                    response = new AbstractMessageHandlerResponse(MethodInfo.GetCurrentMethod().Name, new OperationResponseListJsonModel(true, "request object was invalid or null"));
                }

            }
            catch (Exception ex)
            {
                response = new AbstractMessageHandlerResponse(MethodInfo.GetCurrentMethod().Name,
                                                                    new OperationResponseListJsonModel(ex, "Error getting Month End Booked Not Job Costed data"));
            }

            return response;
        }

        #endregion

        #region Open Orders

        /// <summary>
        /// Month-end open orders for a single date and a set of stores. The list from
        /// MonthEndOpenOrders.Get is returned directly, or written out as CSV.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Accounting_MonthEndOpenOrders(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;
            try
            {
                Date jobDateRange = GetParameter<Date>(ParameterNames.JobDateRange, jObject, Date.Now);
                // When the parameter is missing, the store list falls back to every store code,
                // evaluated eagerly as with the deposits report. Unlike that handler, this one
                // does not replace a null list.
                List<int> storeCodes = GetParameter<List<int>>(ParameterNames.ListOfStoreCodes, jObject, Store.ListStoreCode());
                bool includeZeroBalance = GetParameter<bool>(ParameterNames.IncludeZeroBalance, jObject, false);
                // The negative-balance option is read from the ShowOnlyNegativeDeposits parameter
                // name, shared with the deposits report.
                bool showOnlyNegativeBalance = GetParameter<bool>(ParameterNames.ShowOnlyNegativeDeposits, jObject, false);
                bool AsCsv = GetParameter<bool>(ParameterNames.AsCSV, jObject, false);

                // Get takes the zero-balance flag before the negative-balance flag. That order
                // differs from MonthEndCustomerDeposit.Query, which takes the negative flag first.
                List<MonthEndOpenOrders> data = MonthEndOpenOrders.Get(jobDateRange, storeCodes, includeZeroBalance, showOnlyNegativeBalance);

                if (!AsCsv)
                {
                    response = new AbstractMessageHandlerResponse(MethodInfo.GetCurrentMethod().Name, false, data);
                }
                else
                {
                    CSVOutputClass data_csv = new CSVOutputClass();
                    foreach (MonthEndOpenOrders d in data)
                    {
                        d.WriteRecord(data_csv, d);
                    }

                    response = new AbstractMessageHandlerResponse(MethodInfo.GetCurrentMethod().Name, false, data_csv);
                }

            }
            catch (Exception ex)
            {
                response = new AbstractMessageHandlerResponse(MethodInfo.GetCurrentMethod().Name,
                                                                    new OperationResponseListJsonModel(ex, "Error getting Month End Open Orders data"));
            }

            return response;
        }

        #endregion

        #region Accounts Payable by Account Code

        /// <summary>
        /// Month-end accounts payable grouped by account code. When CSV is requested, it also
        /// attempts to save the CSV to a file before returning it.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Accounting_MonthEndAccountsPayableByAccountCode(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;
            // All parameters are read outside the try block, so an exception while reading them is
            // not converted into an error response here.
            bool asCsv = GetParameter<bool>(ParameterNames.AsCSV, jObject, false);
            Date jobDateRange = GetParameter<Date>(ParameterNames.JobDateRange, jObject, Date.Now);
            // Both the store codes and the account codes default to null, not to a full list.
            // Whatever the client sends or omits reaches Get unchanged.
            List<int> storeCodes = GetParameter<List<int>>(ParameterNames.ListOfStoreCodes, jObject, null);
            List<string> accountCodes = GetParameter<List<string>>(ParameterNames.AccountCodes, jObject, null);
            // The exclude flag is read from the IncludeZeroBalance parameter name. Its value is
            // passed as-is as excludeZeroDollarAccountCodes.
            bool excludeZeroDollarAccountCodes = GetParameter<bool>(ParameterNames.IncludeZeroBalance, jObject, false);

            try
            {
                List<MonthEndAccountsPayableByAccountCode> data = MonthEndAccountsPayableByAccountCode.Get(jobDateRange, accountCodes, storeCodes, excludeZeroDollarAccountCodes);

                if (!asCsv)
                {
                    response = new AbstractMessageHandlerResponse(MethodInfo.GetCurrentMethod().Name, false, data);
                }
                else
                {                   
                    CSVOutputClass data_csv = new CSVOutputClass();
                    foreach (MonthEndAccountsPayableByAccountCode ap in data)
                    {
                        ap.WriteRecord(data_csv, ap);
                    }
                    // The file save has its own try, so a failed write only gets logged and the
                    // CSV is still returned to the client.
                    try
                    {
                        // The file name is fixed, so every CSV request targets the same
                        // MonthEndAPByAC.txt.
                        data_csv.SaveCSV("MonthEndAPByAC.txt", false);
                    }
                    catch (Exception fileException)
                    {
                        LOG.Error(fileException);
                    }
                    response = new AbstractMessageHandlerResponse(MethodInfo.GetCurrentMethod().Name, false, data_csv);
                }

            }
            catch (Exception ex)
            {
                response = new AbstractMessageHandlerResponse(MethodInfo.GetCurrentMethod().Name,
                                                                    new OperationResponseListJsonModel(ex, "Error getting Month End Accounts Payable By Account Code data"));
            }

            return response;
        }

        #endregion

        #region Customer Discount Report

        /// <summary>
        /// Month-end customer discount report for a date and a set of stores. It can return the
        /// claims-filtered rows as JSON, or as CSV built by a static helper on
        /// MonthEndCustomerDiscount.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Accounting_MonthEndCustomerDiscount(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;
            try
            {
                // The store default comes from Store.ListStoreCode(), which is evaluated even when
                // a store list is supplied.
                Date jobDateRange = GetParameter<Date>(ParameterNames.JobDateRange, jObject, Date.Now); // our end job date (ie in the month/year of interest)
                List<int> storeCodes = GetParameter<List<int>>(ParameterNames.ListOfStoreCodes, jObject, Store.ListStoreCode());
                // The ClaimsOnly enum is read from the ShowOnlyNegativeDeposits parameter name. It
                // falls back to the enum's default value when that parameter is absent.
                ClaimsOnly onlyIncludeClaims = GetParameter<ClaimsOnly>(ParameterNames.ShowOnlyNegativeDeposits, jObject, default(ClaimsOnly));
                // The details switch is read from the IncludeZeroBalance parameter name, so
                // clients request detail rows under that key.
                bool showDetails = GetParameter<bool>(ParameterNames.IncludeZeroBalance, jObject, false);
                bool AsCsv = GetParameter<bool>(ParameterNames.AsCSV, jObject, false);

                List<MonthEndCustomerDiscount> data = MonthEndCustomerDiscount.Get(jobDateRange, storeCodes, onlyIncludeClaims, showDetails);

                if (AsCsv)
                {
                    // The CSV is produced in one call by MonthEndCustomerDiscount.GetCSVOutput,
                    // instead of a WriteRecord loop as in the other month-end handlers.
                    CSVOutputClass discountCsv = MonthEndCustomerDiscount.GetCSVOutput(data);

                    response = new AbstractMessageHandlerResponse(MethodInfo.GetCurrentMethod().Name, false, discountCsv);
                }
                else
                {

                    response = new AbstractMessageHandlerResponse(MethodInfo.GetCurrentMethod().Name, false, data);
                }


            }
            catch (Exception ex)
            {
                response = new AbstractMessageHandlerResponse(MethodInfo.GetCurrentMethod().Name,
                                                                    new OperationResponseListJsonModel(ex, "Error getting Month End Customer Discount data"));
            }

            return response;
        }

        #endregion

        #region Accounts Payable by Supplier

        /// <summary>
        /// Month-end accounts payable for one supplier number, or for whatever Get does with null
        /// when no number is sent. It returns the rows or a CSV of them.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Accounting_MonthEndAccountsPayableBySupplier(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;
            try
            {
                Date jobDateRange = GetParameter<Date>(ParameterNames.JobDateRange, jObject, Date.Now);
                string supplierNumber = GetParameter<string>(ParameterNames.SupplierNumber, jObject, null);

                // The query runs before the CSV flag is read. A failure in either step lands in
                // the same catch below.
                List<MonthEndAccountsPayableBySupplier> data = MonthEndAccountsPayableBySupplier.Get(jobDateRange, supplierNumber);

                bool asCsv = GetParameter<bool>(ParameterNames.AsCSV, jObject, false);

                // The JSON path returns the MonthEndAccountsPayableBySupplier objects directly,
                // without JSON-model wrapping.
                if (!asCsv)
                {
                    response = new AbstractMessageHandlerResponse(MethodInfo.GetCurrentMethod().Name, false, data);
                }
                else
                {

                    // Each supplier row writes its own CSV record into the shared output, in the
                    // order Get returned them.
                    CSVOutputClass data_csv = new CSVOutputClass();
                    foreach (MonthEndAccountsPayableBySupplier ap in data)
                    {
                        ap.WriteRecord(data_csv, ap);
                    }
                    response = new AbstractMessageHandlerResponse(MethodInfo.GetCurrentMethod().Name, false, data_csv);

                }
            }
            catch (Exception ex)
            {
                response = new AbstractMessageHandlerResponse(MethodInfo.GetCurrentMethod().Name,
                                                                    new OperationResponseListJsonModel(ex, "Error getting Month End Accounts Payable By Supplier data"));
            }

            return response;
        }

        #endregion

        #endregion
    }
}
