/*
 * Message handlers for one part of a dispatching class, covering UK country and county records, a
 * web product download, financial summaries, payroll tax rates and departments, and an HTML/RTF
 * round trip. Each method marked with MessageHandlerMethod takes the request JObject and reads its
 * inputs through GetParameter with a typed fallback value. It then calls model or business-logic
 * code and wraps the outcome in an AbstractMessageHandlerResponse tagged with the handler's own
 * name. The success form passes false followed by the payload, and failures carry an
 * OperationResponseListJsonModel, a message, or an exception. The only state held between calls is
 * the PayrollService property, which the tax-rate update handler creates on first use.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Newtonsoft.Json.Linq;
using Rfms.BusinessLogic.Financials;
using Rfms.BusinessLogic.Payroll;
using Rfms.Contexts.Payroll;
using Rfms.Core.Api;
using Rfms.Database;
using Rfms.DataDump;
using Rfms.JsonModel;
using Rfms.JsonModel.Common;
using Rfms.JsonModel.Find;
using Rfms.JsonModel.Payroll;
using Rfms.Model;
using Rfms.Model.Common;
using Rfms.Model.Find;
using Rfms.Model.Find.Payroll;
using Rfms.Model.Interfaces;
using Rfms.Model.Query;
using Rfms.Model.Types;
using Rfms.Utility;

namespace MeasureOrderEntryService.Model
{
    public partial class ModelMessageHandler : IMessageHandler
    {
    #region Common-UK_Country Methods
        /// <summary>
        /// Turns the model container into a UK_Country and saves it. On success the reply is
        /// rebuilt from the model object after Save, rather than echoing the incoming json. On
        /// failure the reply carries the save's operation response list.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Customer_UKCountrySave(JObject jObject)
        {
            // Each branch below assigns this, so the initial null never reaches the return.
            AbstractMessageHandlerResponse response = null;
            // The typed null is the fallback handed to GetParameter. When the result is null, the
            // handler replies "No data provided" without building or saving anything.
            UK_CountryJsonModel json = GetParameter(ParameterNames.ModelContainer, jObject, (UK_CountryJsonModel) null);
            if (json != null)
            {
                UK_Country model = json.GenerateModel();
                OperationResponseList operationResponseList = model.Save(false);
                // IsError picks between the success overload, which takes the name, false and the
                // payload, and the error overload, which takes the name and a response list.
                if (!operationResponseList.IsError)
                    response = new AbstractMessageHandlerResponse("Customer_UKCountrySave", false, new UK_CountryJsonModel(model));
                else
                    response = new AbstractMessageHandlerResponse("Customer_UKCountrySave", new OperationResponseListJsonModel(operationResponseList));
            }
            else
                response = new AbstractMessageHandlerResponse("Customer_UKCountrySave", new OperationResponseListJsonModel(true, "No data provided"));
            return response;
        }

        /// <summary>
        /// Looks up the record by SeqNum, falling back to 0 when the parameter is absent, and
        /// deletes it. Unlike Save, the reply carries the operation response list whether the
        /// delete succeeded or not.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Customer_UKCountryDelete(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;
            // Any null returned by Get, whatever the SeqNum, leads to the "Record not found"
            // branch.
            UK_Country model = UK_Country.Get(GetParameter(ParameterNames.SeqNum, jObject, 0));
            if (model != null)
            {
                OperationResponseList operationResponseList = model.Delete(false);
                // The delete's response list goes back as is, so the caller must read it to learn
                // whether the delete succeeded.
                response = new AbstractMessageHandlerResponse("Customer_UKCountryDelete", new OperationResponseListJsonModel(operationResponseList));
            }
            else
                response = new AbstractMessageHandlerResponse("Customer_UKCountryDelete", new OperationResponseListJsonModel(true, "Record not found"));
            return response;
        }
    #endregion

    #region Common-UK_County Methods
        /// <summary>
        /// Reads no request parameters and converts every county returned by List into its json
        /// form. An empty list yields an empty collection with the success flag, not an error.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Customer_UKCountyList(JObject jObject)
        {
            List<UK_CountyJsonModel> collection = new List<UK_CountyJsonModel>();
            List<UK_County> ukCountyList = UK_County.List();
            foreach (UK_County ukCounty in ukCountyList)
                collection.Add(new UK_CountyJsonModel(ukCounty));
            // The trailing null is the fourth argument of this response overload. The other
            // list-style replies in this file use the three-argument form.
            return new AbstractMessageHandlerResponse("Customer_UKCountyList", false, collection, null);
        }

        /// <summary>
        /// Same save flow as the country handler. The incoming json becomes a UK_County, is saved,
        /// and on success the saved model is serialized back.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Customer_UKCountySave(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;
            UK_CountyJsonModel json = GetParameter(ParameterNames.ModelContainer, jObject, (UK_CountyJsonModel) null);
            if (json != null)
            {
                UK_County model = json.GenerateModel();
                OperationResponseList operationResponseList = model.Save(false);
                if (!operationResponseList.IsError)
                    response = new AbstractMessageHandlerResponse("Customer_UKCountySave", false, new UK_CountyJsonModel(model));
                else
                    response = new AbstractMessageHandlerResponse("Customer_UKCountySave", new OperationResponseListJsonModel(operationResponseList));
            }
            else
                response = new AbstractMessageHandlerResponse("Customer_UKCountySave", new OperationResponseListJsonModel(true, "No data provided"));
            return response;
        }

        /// <summary>
        /// Same delete flow as the country handler. A SeqNum that Get cannot resolve gives "Record
        /// not found", and otherwise the delete's response list is returned.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Customer_UKCountyDelete(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;
            UK_County model = UK_County.Get(GetParameter(ParameterNames.SeqNum, jObject, 0));
            if (model != null)
            {
                OperationResponseList operationResponseList = model.Delete(false);
                response = new AbstractMessageHandlerResponse("Customer_UKCountyDelete", new OperationResponseListJsonModel(operationResponseList));
            }
            else
                response = new AbstractMessageHandlerResponse("Customer_UKCountyDelete", new OperationResponseListJsonModel(true, "Record not found"));
            return response;
        }
    #endregion
        /// <summary>
        /// Ignores the request and returns the ProductInfo list from GetShownOnWeb directly as the
        /// payload, with no json model wrapper and no error branch.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse DataDump_DailyProductDownload(JObject jObject)
        {
            List<ProductInfo> productList = ProductInfo.GetShownOnWeb();
            return new AbstractMessageHandlerResponse("DataDump_DailyProductDownload", false, productList);
        }
        #region "Financials"
        /// <summary>
        /// Gathers accounts payable, accounts receivable, cash and inventory into one record.
        /// Unlike the single-summary handlers below, it does not check any piece for null and
        /// always replies with the success form.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Financials_CurrentTotals(JObject jObject)
        {
            CurrentTotalsJsonModel record = new CurrentTotalsJsonModel();
            //get Accounts Payable
            record.AccountsPayable = SummaryAP.GetSummaryAP();
            //get Accounts Receivable
            record.AccountsReceivable = SummaryAR.GetSummaryAR();
            //get Cash
            record.Cash = SummaryCash.GetCashSummary();
            //get Inventory
            record.Inventory = new SummaryInventory(Rfms.Model.Composite.Inventory.GetInventoryMoneyTotals());
            return new AbstractMessageHandlerResponse("Financials_CurrentTotals", false, record);
        }

        /// <summary>
        /// Requires a SummaryFind and refuses ranges that end after the journal date held in the
        /// system accounting settings. For example, with journal date D, a range ending on D is
        /// accepted and one ending the day after D is rejected.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Financials_FinancialRatios(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;
            SummaryFind find = GetParameter(ParameterNames.Find, jObject, (SummaryFind) null);
            if (find != null)
            {
                // Only the end of the range is compared. The start is passed on unchecked, and the
                // comparison is inclusive.
                if (find.DateRange.To <= DbLogon.SystemConfiguration.AccountingSettings.JournalDate)
                {
                    FinancialRatios results = FinancialRatios.GetFinancialRatios(find.DateRange);
                    // A null from GetFinancialRatios is reported as an error, and any non-null
                    // result is returned as the payload.
                    response = results != null ? new AbstractMessageHandlerResponse("Financials_FinancialRatios", false, results) : new AbstractMessageHandlerResponse("Financials_FinancialRatios", new OperationResponseListJsonModel(true, "error retrieving financial ratios"));
                }
                else
                {
                    response = new AbstractMessageHandlerResponse("Financials_FinancialRatios", new OperationResponseListJsonModel(true, "Date range exceeds last journal date"));
                }
            }
            else
                response = new AbstractMessageHandlerResponse("Financials_FinancialRatios", new OperationResponseListJsonModel(true, "error reading parameters"));
            return response;
        }

        /// <summary>
        /// Takes no parameters. The report object is returned directly, and a null result becomes
        /// "error generating report".
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Financials_SummaryAP(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;
            SummaryAP record = SummaryAP.GetSummaryAP();
            response = record != null ? new AbstractMessageHandlerResponse("Financials_SummaryAP", false, record) : new AbstractMessageHandlerResponse("Financials_SummaryAP", new OperationResponseListJsonModel(true, "error generating report"));
            return response;
        }

        /// <summary>
        /// Same shape as the payables summary but for receivables: null becomes an error, anything
        /// else is the payload.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Financials_SummaryAR(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;
            SummaryAR record = SummaryAR.GetSummaryAR();
            response = record != null ? new AbstractMessageHandlerResponse("Financials_SummaryAR", false, record) : new AbstractMessageHandlerResponse("Financials_SummaryAR", new OperationResponseListJsonModel(true, "error generating report"));
            return response;
        }

        /// <summary>
        /// Builds the cash summary straight from the database rather than through SummaryCash. It
        /// first collects the register table names, then reads one balance per table, and emits
        /// plain JObjects with fixed "Name" and "Balance" keys.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Financials_SummaryCash(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;
            // Names are gathered in full before any balance query. The first reader is then
            // disposed before the same command is reused for the per-table readers.
            List<string> tableNames = new List<string>();
            JArray rows = new JArray();
            // The command is disposed when the block ends. Its CommandText is replaced for each
            // query, so the steps must run in this order.
            using (SqlCommand command = DbLogon.SqlCommand)
            {
                //first get a list of table names for all the cash accounts
                command.CommandText = " select * from (Select [Name] From Sys.Tables Where [Type] = 'U' and [Name] like '[C][K][0-9]%') register ";
                using (SqlDataReader reader = command.ExecuteReader())
                    while (reader.Read())
                        tableNames.Add(reader.GetString(0));
                //then cycle through the cash account tables and get the current balance from each - the most recent entry (highest seqNum) for the most recent date (highest Julian value) for the highest check number (both assigned and voided)
                foreach (string tableName in tableNames)
                {
                    // The table name comes from the list just read and is wrapped in square
                    // brackets so it is treated as one identifier. With three descending keys, Top
                    // 1 is the row with the highest Chk_Num, then the latest Date, then the
                    // highest SeqNum.
                    command.CommandText = " Select Top 1 [balance] From [" + tableName + "] Order By [Chk_Num] Desc , [Date] Desc , [SeqNum] Desc";
                    using (SqlDataReader reader = command.ExecuteReader())
                        if (reader.Read())
                        {
                            //here we're hardcoding the labels because we have a client that wants a specific format and this removes the serialization dependency
                            //note that we also only return the last balance value for any account that actually has records in it. 
                            JObject row = new JObject();
                            row.Add("Name", tableName);
                            // GetDouble does no conversion, so the balance column must be a SQL
                            // float. A NULL balance or another numeric type throws instead of
                            // producing a row.
                            row.Add("Balance", reader.GetDouble(0));
                            rows.Add(row);
                        }
                }
            }
            // When there are no matching tables, or every table is empty, the handler reports "no
            // data found matching parameters" even though this request takes no parameters.
            if (rows.Count > 0)
                response = new AbstractMessageHandlerResponse("Financials_SummaryCash", false, rows);
            else
                response = new AbstractMessageHandlerResponse("Financials_SummaryCash", new OperationResponseListJsonModel(true, "no data found matching parameters"));
            return response;
        }

        /// <summary>
        /// Requires a SummaryFind and passes it to the customer-type report. A null list is an
        /// error, while an empty list is still returned as a success.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Financials_SummaryCustomerType(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;
            // A missing Find leads to "No report parameters provided" rather than a report over
            // some default range.
            SummaryFind modelFind = GetParameter(ParameterNames.Find, jObject, (SummaryFind) null);
            if (modelFind != null)
            {
                List<SummaryCustomerType> records = SummaryCustomerType.GetSummaryByCustomerType(modelFind);
                response = records != null ? new AbstractMessageHandlerResponse("Financials_SummaryCustomerType", false, records) : new AbstractMessageHandlerResponse("Financials_SummaryCustomerType", new OperationResponseListJsonModel(true, "error generating report"));
            }
            else
                response = new AbstractMessageHandlerResponse("Financials_SummaryCustomerType", new OperationResponseListJsonModel(true, "No report parameters provided"));
            return response;
        }

        /// <summary>
        /// Returns the inventory money totals as a JObject, with Item1 under "Value" and Item2
        /// under "OnOrder".
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Financials_SummaryInventory(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;
            //get Inventory
            Tuple<double, double> inventoryTotals = Rfms.Model.Composite.Inventory.GetInventoryMoneyTotals();
            JObject record = new JObject();
            // The null-conditional access lets the record be built even when the totals are null.
            // The check below then discards it in favour of an error reply.
            record.Add("Value", inventoryTotals?.Item1);
            record.Add("OnOrder", inventoryTotals?.Item2);
            if (inventoryTotals != null)
                response = new AbstractMessageHandlerResponse("Financials_SummaryInventory", false, record);
            else
                response = new AbstractMessageHandlerResponse("Financials_SummaryInventory", new OperationResponseListJsonModel(true, "error generating report"));
            return response;
        }

        /// <summary>
        /// Same pattern as the customer-type summary, but for the product-code breakdown from
        /// SummaryPC.GetPCBreakdown. A missing Find or a null list each produce an error reply.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Financials_SummaryProductCode(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;
            SummaryFind modelFind = GetParameter(ParameterNames.Find, jObject, (SummaryFind) null);
            if (modelFind != null)
            {
                List<SummaryPC> records = SummaryPC.GetPCBreakdown(modelFind);
                response = records != null ? new AbstractMessageHandlerResponse("Financials_SummaryProductCode", false, records) : new AbstractMessageHandlerResponse("Financials_SummaryProductCode", new OperationResponseListJsonModel(true, "error generating report"));
            }
            else
                response = new AbstractMessageHandlerResponse("Financials_SummaryProductCode", new OperationResponseListJsonModel(true, "no report parameters provided"));
            return response;
        }

        /// <summary>
        /// Same pattern again for SummarySales.GetSalesSummary. A null list is an error and an
        /// empty list is a success.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Financials_SummarySales(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;
            SummaryFind modelFind = GetParameter(ParameterNames.Find, jObject, (SummaryFind) null);
            if (modelFind != null)
            {
                List<SummarySales> records = SummarySales.GetSalesSummary(modelFind);
                response = records != null ? new AbstractMessageHandlerResponse("Financials_SummarySales", false, records) : new AbstractMessageHandlerResponse("Financials_SummarySales", new OperationResponseListJsonModel(true, "error generating report"));
            }
            else
                response = new AbstractMessageHandlerResponse("Financials_SummarySales", new OperationResponseListJsonModel(true, "No report parameters provided"));
            return response;
        }

        /// <summary>
        /// Same pattern for the salesperson summary. The Find is required, and a null result from
        /// GetSummaryBySalesperson becomes "error generating report".
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Financials_SummarySalesperson(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;
            SummaryFind modelFind = GetParameter(ParameterNames.Find, jObject, (SummaryFind) null);
            if (modelFind != null)
            {
                List<SummarySalesperson> records = SummarySalesperson.GetSummaryBySalesperson(modelFind);
                response = records != null ? new AbstractMessageHandlerResponse("Financials_SummarySalesperson", false, records) : new AbstractMessageHandlerResponse("Financials_SummarySalesperson", new OperationResponseListJsonModel(true, "error generating report"));
            }
            else
                response = new AbstractMessageHandlerResponse("Financials_SummarySalesperson", new OperationResponseListJsonModel(true, "No report parameters provided"));
            return response;
        }
        #endregion
        #region "HumanResources"

        /// <summary>
        /// Created by the tax-rate update handler on its first call and reused by later calls on
        /// the same handler instance.
        /// </summary>
        private PayrollService PayrollService { get; set; }

        /// <summary>
        /// Opens a fresh PayrollDbContext, reads the country code from its system configuration,
        /// and lists the active tax rates for that country. The error reply uses the overload that
        /// takes a flag and a plain message.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse HumanResources_AnnualizedTaxRatesList(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;
            IPayrollDBContext context = new PayrollDbContext();
            Country country = context.SystemConfiguration.CommonSettings.CountryCode;
            // The country always comes from configuration, so the request cannot choose which
            // country's rates are listed.
            List<TaxRatesJsonModel> ratesJson = TaxRatesJsonModel.ToJsonModel(context.TaxRatesRepository.ListActive(country));
            if (ratesJson != null)
                response = new AbstractMessageHandlerResponse("HumanResources_AnnualizedTaxRatesList", false, ratesJson);
            else
                response = new AbstractMessageHandlerResponse("HumanResources_AnnualizedTaxRatesList", true, "Unable to retrieve annualized tax rates.");
            return response;
        }

        /// <summary>
        /// Asks the payroll service to update the system tax rates. Any exception is logged and
        /// returned through the exception overload instead of propagating to the dispatcher.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse HumanResources_AnnualizedTaxRatesCheckForUpdate(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;
            try
            {
                // Lazy creation means the first update call also pays for constructing the
                // service.
                if (PayrollService == null)
                {
                    PayrollService = new PayrollService();
                }

                PayrollService.UpdateSystemTaxRates();
                // The success text is fixed and is sent whenever UpdateSystemTaxRates returns
                // without throwing.
                response = new AbstractMessageHandlerResponse("HumanResources_AnnualizedTaxRatesCheckForUpdate", false, "Annualized tax rates were updated to the latest version.");
            }
            catch (Exception e)
            {
                LOG.Error(e);
                response = new AbstractMessageHandlerResponse("HumanResources_AnnualizedTaxRatesCheckForUpdate", e);
            }

            return response;
        }

        /// <summary>
        /// Fetches one tax-rate record by SeqNum through the repository, falling back to 0 when the
        /// parameter is absent. A missing record gives the plain-message error reply.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse HumanResources_AnnualizedTaxRatesGet(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;
            int seqNum = GetParameter(ParameterNames.SeqNum, jObject, 0);
            IPayrollDBContext context = new PayrollDbContext();
            TaxRates taxRate = context.TaxRatesRepository.GetBySeqNum(seqNum);
            // Wrapping only a non-null entity lets the single null check below cover the
            // record-not-found case.
            TaxRatesJsonModel taxRateJson = (taxRate != null) ? new TaxRatesJsonModel(taxRate) : null;
            if (taxRateJson != null)
                response = new AbstractMessageHandlerResponse("HumanResources_AnnualizedTaxRatesGet", false, taxRateJson);
            else
                response = new AbstractMessageHandlerResponse("HumanResources_AnnualizedTaxRatesGet", true, "Annualized tax rate with this seqnum does not exist.");
            return response;
        }

        /// <summary>
        /// Saves a tax-rate record from the model container. There are two null checks: a missing
        /// container, and a container that GenerateModel could not turn into a model.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse HumanResources_AnnualizedTaxRatesSave(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;
            TaxRatesJsonModel json = GetParameter(ParameterNames.ModelContainer, jObject, (TaxRatesJsonModel) null);
            if (json != null)
            {
                TaxRates model = json.GenerateModel();
                // A null from GenerateModel leads to "Error saving annualized tax rate record."
                // before Save is attempted.
                if (model != null)
                {
                    OperationResponseList operationResponseList = model.Save(false);
                    if (!operationResponseList.IsError)
                        response = new AbstractMessageHandlerResponse("HumanResources_AnnualizedTaxRatesSave", false, new TaxRatesJsonModel(model));
                    else
                        response = new AbstractMessageHandlerResponse("HumanResources_AnnualizedTaxRatesSave", new OperationResponseListJsonModel(operationResponseList));
                }
                else
                    response = new AbstractMessageHandlerResponse("HumanResources_AnnualizedTaxRatesSave", new OperationResponseListJsonModel(true, "Error saving annualized tax rate record."));
            }
            else
                response = new AbstractMessageHandlerResponse("HumanResources_AnnualizedTaxRatesSave", new OperationResponseListJsonModel(true, "Annualized tax rate record not found."));
            return response;
        }

        /// <summary>
        /// Looks the record up through the static TaxRates.Get, not the context repository used by
        /// the Get handler, then deletes it and returns the delete's response list.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse HumanResources_AnnualizedTaxRatesDelete(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;
            TaxRates model = TaxRates.Get(GetParameter(ParameterNames.SeqNum, jObject, 0));
            if (model != null)
            {
                OperationResponseList operationResponseList = model.Delete(false);
                response = new AbstractMessageHandlerResponse("HumanResources_AnnualizedTaxRatesDelete", new OperationResponseListJsonModel(operationResponseList));
            }
            else
                response = new AbstractMessageHandlerResponse("HumanResources_AnnualizedTaxRatesDelete", new OperationResponseListJsonModel(true, "Unable to delete annualized tax rate."));
            return response;
        }

        /// <summary>
        /// Runs a filtered tax-rate search and returns the matches as json models. The filter used
        /// is attached to the reply through AddFilter.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse HumanResources_AnnualizedTaxRatesQuery(JObject jObject)
        {
            AbstractMessageHandlerResponse response;
            AnnualizedTaxRatesFindJsonModel jsonFind = GetParameter(ParameterNames.AnnualizedTaxFind, jObject, (AnnualizedTaxRatesFindJsonModel) null);
            if (jsonFind != null)
            {
                IPayrollDBContext context = new PayrollDbContext();
                List<TaxRatesJsonModel> taxRatesJsonList = new List<TaxRatesJsonModel>();
                AnnualizedTaxRatesFind modelFind = jsonFind.GetModel();
                // The country is set after GetModel, so any country in the request is replaced by
                // the configured one. The filter echoed back also carries this value.
                modelFind.Country = context.SystemConfiguration.CommonSettings.CountryCode;
                foreach (ITaxRates taxRates in context.TaxRatesRepository.Query(modelFind))
                {
                    // The repository yields ITaxRates, and the json model takes a TaxRates. Any
                    // other implementation of the interface would make this cast throw
                    // InvalidCastException.
                    TaxRates rates = (TaxRates) taxRates;
                    taxRatesJsonList.Add(new TaxRatesJsonModel(rates));
                }
                response = new AbstractMessageHandlerResponse("HumanResources_AnnualizedTaxRatesQuery", false, taxRatesJsonList);
                response.AddFilter(modelFind);
            }
            else
                response = new AbstractMessageHandlerResponse("HumanResources_AnnualizedTaxRatesQuery", new OperationResponseListJsonModel(true, "No search parameters provided"));
            return response;
        }

        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Payroll_PercentageTaxRatesGet(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;

            return response;
        }

        /// <summary>
        /// Returns one personnel department by SeqNum. Values of 0 or below, including the fallback
        /// for a missing parameter, are refused before any lookup.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Payroll_DepartmentGet(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;
            int seqNum = GetParameter(ParameterNames.SeqNum, jObject, 0);
            // Both failure branches give the caller an error response list, one for a bad SeqNum
            // and one for a missing department.
            if (seqNum > 0)
            {
                PersonnelDept dept = PersonnelDept.Get(seqNum);
                if (dept != null)
                    response = new AbstractMessageHandlerResponse("Payroll_DepartmentGet", false, new PersonnelDeptJsonModel(dept));
                else
                    response = new AbstractMessageHandlerResponse("Payroll_DepartmentGet", new OperationResponseListJsonModel(true, "could not retrieve department"));
            }
            else
                response = new AbstractMessageHandlerResponse("Payroll_DepartmentGet", new OperationResponseListJsonModel(true, "Could not retrieve department"));
            return response;
        }

        /// <summary>
        /// Deletes a personnel department after the same positive-SeqNum check and lookup used by
        /// the Get handler. The delete results are wrapped together with the department in
        /// OperationResults.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Payroll_DepartmentDelete(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;
            int seqNum = GetParameter(ParameterNames.SeqNum, jObject, 0);
            if (seqNum > 0)
            {
                PersonnelDept dept = PersonnelDept.Get(seqNum);
                if (dept != null)
                {
                    OperationResponseList results = dept.Delete(false);
                    OperationResults<PersonnelDept> returnOR = new OperationResults<PersonnelDept>(results, dept);
                    // A null results list is treated as a failure. Both outcomes send
                    // returnOR.ResponseList, but success uses the overload that takes false and a
                    // payload.
                    if (results != null && !(results.IsError))
                        response = new AbstractMessageHandlerResponse("Payroll_DepartmentDelete", false, new OperationResponseListJsonModel(returnOR.ResponseList));
                    else
                        response = new AbstractMessageHandlerResponse("Payroll_DepartmentDelete", new OperationResponseListJsonModel(returnOR.ResponseList));
                }
                else
                    response = new AbstractMessageHandlerResponse("Payroll_DepartmentDelete", new OperationResponseListJsonModel(true, "Could not find department"));
            }
            else
                response = new AbstractMessageHandlerResponse("Payroll_DepartmentDelete", new OperationResponseListJsonModel(true, "Invalid seqnum"));
            return response;
        }
        #endregion

        /// <summary>
        /// Converts the supplied HTML to RTF and back, logging each stage at info level. The
        /// round-tripped HTML is returned under the "note" key so it can be compared with the
        /// input.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse InternalTesting_HTML(JObject jObject)
        {
            String note = GetParameter(ParameterNames.HtmlText, jObject, (string) null);
            AbstractMessageHandlerResponse response = null;
            if(note != null) {
                // Each log line contains the full text of that stage, so large inputs produce
                // equally large log entries.
                LOG.Info("Starting HTML: '" + note + "'");
                String rtf = RtfHelper.HtmlToRtf(note);
                LOG.Info("Generated RTF: '" + rtf + "'");
                // The reply holds the HTML rebuilt from the RTF, not the original input, so any
                // change made by the two conversions is visible to the caller.
                String generatedHtml = RtfHelper.RtfToHtml(rtf);
                LOG.Info("Round Trip HTML: '" + generatedHtml + "'");
                
                Dictionary<string, string> testModel = new Dictionary<string, string>();
                testModel.Add("note", generatedHtml);
                response = new AbstractMessageHandlerResponse("InternalTesting_HTML", false, testModel);
            } else
            {
                response = new AbstractMessageHandlerResponse("InternalTesting_HTML", true, "null / no note provided");
            }
            return response;
        }
    }
}
