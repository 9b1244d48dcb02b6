/*
 * Handles web messages for product bundles and templates, product sets, price-level labels and
 * several sales reports. Each handler reads its inputs from the incoming JObject through the
 * class's GetParameter helper, passing a default for every key. It then calls a model or
 * business-logic type to load, save, duplicate or report, and wraps the outcome in an
 * AbstractMessageHandlerResponse tagged with a message name. Failures are reported either as an
 * error flag with text or as an OperationResponseListJsonModel. The handlers keep no state between
 * calls, and the job-cost and adjustment reports can return CSV output instead of row lists when
 * the CsvOutput flag is set.
 */
using System;
using System.Collections.Generic;
using Rfms.Core.Api;
using Rfms.Model;
using Rfms.Model.Query;
using Rfms.Model.Composite;
using Rfms.Model.Common;
using Rfms.Model.GridDataSources;
using Rfms.Model.Find;
using Rfms.Model.Find.Product;
using Newtonsoft.Json.Linq;
using Rfms.JsonModel;
using Rfms.JsonModel.Common;
using Rfms.JsonModel.Composite;
using Rfms.BusinessLogic.SalesReports.AdjustmentReport;
using Rfms.Utility;
using Rfms.Model.Flags;
using Rfms.JsonModel.Find;
using Rfms.BusinessLogic.SalesReports.JobCostAnalysis;
using Rfms.BusinessLogic.SalesReports.OpenOrdersReport;
using Rfms.BusinessLogic.SalesReports.QuoteReport;
using Rfms.BusinessLogic.SalesReports.OrdersQuotesProfitReport;
using Rfms.JsonModel.GridDataSources;
using Rfms.BusinessLogic.SalesReports.Common;


namespace MeasureOrderEntryService.Model
{
    public partial class ModelMessageHandler : IMessageHandler
    {
        /// <summary>
        /// Lists the detail rows of one bundle. The Type parameter picks the table: Product reads
        /// ProductBundleDetail rows and Template reads GenericBundleDetail rows, both looked up by
        /// the bundle's seq num.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Product_ProductTemplatesBundlesListDetails(JObject jObject)
        {

            AbstractMessageHandlerResponse response = null;
            // No range check is made on the seq num; whatever arrives, including the -1 default,
            // goes straight to the lookup.
            int seqNum = this.GetParameter(ParameterNames.SeqNum, jObject, -1);
            // When the request carries no Type, the Product branch is used.
            BundleTemplateTypeFlag compositeType = this.GetParameter(ParameterNames.Type, jObject, BundleTemplateTypeFlag.Product);

            switch (compositeType)
            {
                case BundleTemplateTypeFlag.Product:
                    List<ProductBundleDetailJsonModel> detailJsonModels = new List<ProductBundleDetailJsonModel>();
                    List<ProductBundleDetail> productBundleDetails = ProductBundleDetail.GetWithBundleSeqnum(seqNum);

                    // An empty result is not sent back as an empty success list. It becomes an
                    // error-flagged OperationResponseListJsonModel with "No Bundle Details
                    // Found.", so the client must check the error flag before reading rows.
                    if (productBundleDetails.Count > 0)
                    {
                        foreach (ProductBundleDetail detail in productBundleDetails)
                        {
                            // Each model row is wrapped one-to-one in its JSON model, so the reply
                            // keeps the order returned by GetWithBundleSeqnum.
                            detailJsonModels.Add(new ProductBundleDetailJsonModel(detail));
                        }
                        response = new AbstractMessageHandlerResponse("Product_ProductTemplatesBundlesListDetails", false, detailJsonModels);
                    }
                    else
                    {
                        response = new AbstractMessageHandlerResponse("Product_ProductTemplatesBundlesListDetails", new Rfms.JsonModel.OperationResponseListJsonModel(true, "No Bundle Details Found."));
                    }
                    break;
                case BundleTemplateTypeFlag.Template:
                    List<GenericBundleDetailJsonModel> genericDetailJsonModels = new List<GenericBundleDetailJsonModel>();
                    // This branch mirrors the Product branch but uses the generic detail table and
                    // its own not-found text.
                    List<GenericBundleDetail> genericBundleDetails = GenericBundleDetail.GetWithBundleSeqnum(seqNum);

                    if (genericBundleDetails.Count > 0)
                    {
                        foreach (GenericBundleDetail detail in genericBundleDetails)
                        {
                            genericDetailJsonModels.Add(new GenericBundleDetailJsonModel(detail));
                        }
                        response = new AbstractMessageHandlerResponse("Product_ProductTemplatesBundlesListDetails", false, genericDetailJsonModels);
                    }
                    else
                    {
                        response = new AbstractMessageHandlerResponse("Product_ProductTemplatesBundlesListDetails", new Rfms.JsonModel.OperationResponseListJsonModel(true, "No Template Details Found."));
                    }
                    break;

                default:
                    // Reached for any flag value other than Product and Template. The exception
                    // leaves the handler, because no response is built for those values.
                    throw new NotImplementedException();
            }

            return response;
        }

        /// <summary>
        /// Searches bundle and template headers. The query text, limit and ProductFind are all
        /// optional, with defaults of null, 0 and null. They go unchanged to
        /// BundleTemplateComposite.Query, which decides what a null query or zero limit means.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Product_ProductTemplatesBundlesQuery(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;
            BundleTemplateTypeFlag compositeType = this.GetParameter(ParameterNames.Type, jObject, BundleTemplateTypeFlag.Product);
            string query = this.GetParameter<string>(ParameterNames.Query, jObject, null);
            int limit = this.GetParameter<int>(ParameterNames.Limit, jObject, 0);
            ProductFind productFind = this.GetParameter<ProductFind>(ParameterNames.ProductFind, jObject, null);
            List<BundleTemplateComposite> bundleTemplates = BundleTemplateComposite.Query(compositeType, query, productFind, limit);
            List<BundleTemplateCompositeJsonModel> bundleTemplateJsonModels = new List<BundleTemplateCompositeJsonModel>();

            
            // As with the detail lookup, no matches produce an error-flagged response ("No
            // Products or Templates Found.") rather than an empty list.
            if (bundleTemplates.Count > 0)
            {
                foreach (BundleTemplateComposite composite in bundleTemplates)
                {
                    bundleTemplateJsonModels.Add(new BundleTemplateCompositeJsonModel(composite, false));
                }
                // The reply is tagged Product_ProductTemplatesBundlesListHeaders, not this
                // handler's own name, so a client matching replies by tag must look for that name.
                response = new AbstractMessageHandlerResponse("Product_ProductTemplatesBundlesListHeaders", false, bundleTemplateJsonModels);
            }
            else
            {
                response = new AbstractMessageHandlerResponse("Product_ProductTemplatesBundlesListHeaders", new OperationResponseListJsonModel(true, "No Products or Templates Found."));
            }
            return response;
        }

        /// <summary>
        /// Saves a bundle or template sent as a BundleTemplateCompositeJsonModel under the Data
        /// key, then returns the stored record.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Product_ProductTemplatesBundlesSave(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;
            BundleTemplateCompositeJsonModel jsonModel = this.GetParameter(ParameterNames.Data, jObject, (BundleTemplateCompositeJsonModel)null);

            if (jsonModel != null)
            {
                // Both GenerateModel and Save run inside the try. Any exception from either
                // becomes the same generic "exception occured during the save" text, and the
                // exception details are dropped.
                try
                {
                    BundleTemplateComposite saveComposite = jsonModel.GenerateModel();
                    OperationResponseList orl = saveComposite.Save(false);

                    if (!orl.IsError)
                    {
                        // After a successful save, the record is read back using the SeqNum and
                        // CompositeType taken from saveComposite after Save returns. The reply
                        // therefore shows what was stored, not the JSON that was submitted.
                        BundleTemplateComposite resultComposite = BundleTemplateComposite.GetSingle(saveComposite.SeqNum, saveComposite.CompositeType);
                        response = new AbstractMessageHandlerResponse("Product_ProductTemplatesBundlesSave", false, new BundleTemplateCompositeJsonModel(resultComposite, false));
                    }
                    else
                    {
                        // Validation or save errors from the OperationResponseList are passed
                        // through to the client unchanged.
                        response = new AbstractMessageHandlerResponse("Product_ProductTemplatesBundlesSave", new OperationResponseListJsonModel(orl));
                    }
                }
                catch (Exception)
                {
                    response = new AbstractMessageHandlerResponse("Product_ProductTemplatesBundlesSave", true, "An exception occured during the save.");
                }
            }
            else
            {
                response = new AbstractMessageHandlerResponse("Product_ProductTemplatesBundlesSave", true, "Unable to retrieve BundleTemplateCompositeJsonModel from parameter.");
            }
            return response;
        }

        /// <summary>
        /// Copies an existing bundle or template, looked up by seq num and Type, and returns the
        /// new copy.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Product_ProductTemplatesBundlesDuplicate(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;
            int seqNum = this.GetParameter<int>(ParameterNames.SeqNum, jObject, -1);
            BundleTemplateTypeFlag type = this.GetParameter<BundleTemplateTypeFlag>(ParameterNames.Type, jObject, BundleTemplateTypeFlag.Product);


            // Only positive seq nums are accepted. The -1 default for a missing key, and 0, are
            // both answered with "Invalid seq num" before any lookup.
            if (seqNum > 0)
            {
                // Get returns a list; only its first element is used as the source of the copy.
                List<BundleTemplateComposite> bundleTemplates = BundleTemplateComposite.Get(seqNum, type);

                if (bundleTemplates.Count > 0)
                {
                    BundleTemplateComposite composite = bundleTemplates[0];
                    BundleTemplateComposite duplicate = composite.CreateDuplicate();

                    // Three outcomes follow. A null duplicate is an error. A copy with a different
                    // SeqNum is success: for example, source 42 giving copy 57 returns the copy. A
                    // copy still carrying SeqNum 42 is an error, because the record returned is
                    // indistinguishable from the source.
                    if (duplicate == null)
                    {
                        // Every reply from this handler carries the
                        // Product_ProductTemplatesBundlesSave tag rather than a duplicate-specific
                        // name.
                        response = new AbstractMessageHandlerResponse("Product_ProductTemplatesBundlesSave", true, "An error has occured, no record has been duplicated.");
                    }
                    else if (duplicate.SeqNum != composite.SeqNum)
                    {
                        response = new AbstractMessageHandlerResponse("Product_ProductTemplatesBundlesSave", false, new BundleTemplateCompositeJsonModel(duplicate, false));
                    }
                    else
                    {
                        response = new AbstractMessageHandlerResponse("Product_ProductTemplatesBundlesSave", true, "An error occured during duplication, an identical record was returned");
                    }
                }
                else
                {
                    response = new AbstractMessageHandlerResponse("Product_ProductTemplatesBundlesSave", true, "No matching results for seq num");
                }
            }
            else
            {
                response = new AbstractMessageHandlerResponse("Product_ProductTemplatesBundlesSave", true, "Invalid seq num");
            }
            return response;
        }

        /// <summary>
        /// Saves a product set composite read from the ProductSets key.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Product_SetsSaveRecord(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;
            Rfms.JsonModel.Composite.ProductSetsCompositeJsonModel jsonModel = this.GetParameter(ParameterNames.ProductSets, jObject, (ProductSetsCompositeJsonModel)null);

            if (jsonModel != null)
            {
                // GenerateModel may give null; that case is reported as "could not read Product
                // Set table" and Save is not attempted.
                ProductSetsComposite composite = jsonModel.GenerateModel();

                if (composite != null)
                {
                    // Save(false) is called with the same argument the bundle save uses.
                    OperationResponseList orl = composite.Save(false);

                    if (!orl.IsError)
                    {
                        // Unlike the bundle save, the reply is built from the in-memory composite
                        // after Save, not from a fresh database read.
                        response = new AbstractMessageHandlerResponse("Product_SetsSaveRecord", false, new ProductSetsCompositeJsonModel(composite));
                    }
                    else
                    {
                        // Errors from Save are passed to the client as the full
                        // OperationResponseList.
                        response = new AbstractMessageHandlerResponse("Product_SetsSaveRecord", new OperationResponseListJsonModel(orl));
                    }
                }
                else
                {
                    response = new AbstractMessageHandlerResponse("Product_SetsSaveRecord", new OperationResponseListJsonModel(true, "could not read Product Set table"));
                }
            }
            else
            {
                response = new AbstractMessageHandlerResponse("Product_SetsSaveRecord", new OperationResponseListJsonModel(true, "no Product Set record provided (null)"));
            }
            return response;
        }
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Product_SetsUpdate(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;
            // This placeholder result is replaced by UpdateSets whenever parameters are present.
            // If parameters are missing, the null-parameter branch below is answered instead.
            OperationResponseList orl = new OperationResponseList(ModelOperation.Update, false, null);
            ProductSetsParameters parameters = this.GetParameter(ParameterNames.Data, jObject, (ProductSetsParameters)null);

            if (parameters != null)
            {
                // UpdateSets applies the whole ProductSetsParameters request and reports through a
                // single OperationResponseList.
                orl = ProductSetsComposite.UpdateSets(parameters);

                if (!orl.IsError)
                {
                    // On success, a fixed message is returned instead of any data.
                    response = new AbstractMessageHandlerResponse("Product_SetsUpdate", false, new OperationResponseListJsonModel(false, "Product Sets Updated Successfully"));
                }
                else
                {
                    // On failure, the error flag is set on both the response and the list model,
                    // and AllMessages carries the text of every message in the list.
                    response = new AbstractMessageHandlerResponse("Product_SetsUpdate", true, new OperationResponseListJsonModel(true, orl.AllMessages));
                }
            }
            else
            {
                response = new AbstractMessageHandlerResponse("Product_SetsUpdate", new OperationResponseListJsonModel(true, "no Product Set Parameters provided (null)"));
            }

            return response;
        }

        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Product_SetsGetRecord(JObject jObject)
        {
            // A missing SeqNum defaults to 0 and is passed to Get as-is. A null result is the only
            // case answered as "not found".
            var composite = Rfms.Model.Composite.ProductSetsComposite.Get(this.GetParameter(ParameterNames.SeqNum, jObject, 0));

            if (composite != null)
            {
                return new AbstractMessageHandlerResponse("Product_SetsGetRecord", false, new Rfms.JsonModel.Composite.ProductSetsCompositeJsonModel(composite));
            }
            else
            {
                return new AbstractMessageHandlerResponse("Product_SetsGetRecord", new OperationResponseListJsonModel(true, "Product Set record was not found"));
            }
        }

        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Product_SetsListRecords(JObject jObject)
        {
            // The ListSets result is sent back directly, with no JSON-model wrapping. Only a null
            // result is treated as not found, so an empty list is returned as success.
            var productSets = Rfms.Model.Common.ProductGroupDescriptions.ListSets(this.GetParameter(ParameterNames.SeqNum, jObject, 0));



            if (productSets != null)
            {
                return new AbstractMessageHandlerResponse("Product_SetsListRecords", false, productSets);
            }
            else
            {
                return new AbstractMessageHandlerResponse("Product_SetsListRecords", new OperationResponseListJsonModel(true, "Product Set record was not found"));
            }
        }

        /// <summary>
        /// Handles the 'Product_SetsFindRecords' web message
        /// </summary>
        /// <param name="jObject">A <c>JObject</c> object containing the parameters for the messsage.</param>
        /// <returns>A <c>AbstractMessageHandlerResponse</c> object containing the results of the message.</returns>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Product_SetsFindRecords(JObject jObject)
        {
            // The find filter is optional; a missing Data key gives null here.
            ProductSetsFind.ProductSetsFindJsonModel productSetFind = this.GetParameter(ParameterNames.Data, jObject, (ProductSetsFind.ProductSetsFindJsonModel)null);

            List<ProductSetsDataRow> productSets = new List<ProductSetsDataRow>();



            if (productSetFind != null)
            {
                // GetModel turns the JSON filter into the ProductSetsFind that List expects.
                productSets = ProductSetsDataRow.List(productSetFind.GetModel());
            }
            else
            {
                // With no filter, List is called with a blank DisplayName and price list 0. What
                // those values match is decided inside ProductSetsDataRow.List.
                productSets = ProductSetsDataRow.List(new ProductSetsFind() { DisplayName = "", PriceListSeqnum = 0 });
            }


            // The reply is always flagged as success, even when no rows are found.
            return new AbstractMessageHandlerResponse("Product_SetsFindRecords", false, productSets);
        }



        /// <summary>
        /// Reads no parameters; jObject is not used. The handler returns every price label from
        /// PriceLabels.List, converted to JSON models.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Product_GetPriceLevelPrompts(JObject jObject)
        {
            List<PriceLabelsJsonModel> priceLabels = PriceLabelsJsonModel.ToJsonModel(PriceLabels.List());
            return new AbstractMessageHandlerResponse("Product_GetPriceLevelPrompts", false, priceLabels);
        }




        /// <summary>
        /// Handles the 'Report_GetOpenOrdersReport' web message
        /// </summary>
        /// <param name="jObject">A <c>JObject</c> object containing the parameters for the messsage.</param>
        /// <returns>A <c>AbstractMessageHandlerResponse</c> object containing the results of the message.</returns>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Reports_GetOpenOrdersReport(JObject jObject)
        {
            // Request parameters come from the ReportParameters key; without them, the handler
            // replies "No report parameters provided".
            OpenOrdersParameters parameters = this.GetParameter(ParameterNames.ReportParameters, jObject, (OpenOrdersParameters)null);
            if (parameters != null)
            {
                SalesReportsParameters reportParameters = new SalesReportsParameters(parameters);
                // The generator is built before the branch. Which of its properties is sent
                // depends on the Report value in the converted parameters: WhichReport.OpenOrders
                // sends headers, and any other value sends line items.
                SalesReportsGenerator generator = new SalesReportsGenerator(reportParameters);

                //return our header or line items
                if (reportParameters.Report == WhichReport.OpenOrders)
                {
                    return new AbstractMessageHandlerResponse("Reports_GetOpenOrdersReport", false, generator.OpenOrdersHeaders);
                }
                else
                {
                    return new AbstractMessageHandlerResponse("Reports_GetOpenOrdersReport", false, generator.OpenOrdersLines);
                }
            }
            else
            {
                return new AbstractMessageHandlerResponse("Reports_GetOpenOrdersReport", new OperationResponseListJsonModel(true, "No report parameters provided"));
            }
        }




        /// <summary>
        /// Handles the 'Report_GetQuoteReport' web message
        /// </summary>
        /// <param name="jObject">A <c>JObject</c> object containing the parameters for the messsage.</param>
        /// <returns>A <c>AbstractMessageHandlerResponse</c> object containing the results of the message.</returns>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Reports_GetQuoteReport(JObject jObject)
        {
            // Quote-report parameters are wrapped in SalesReportsParameters the same way as the
            // open-orders report.
            QuoteReportParameters parameters = this.GetParameter(ParameterNames.ReportParameters, jObject, (QuoteReportParameters)null);

            if (parameters != null)
            {
                SalesReportsGenerator generator = new SalesReportsGenerator(new SalesReportsParameters(parameters));
                // Only the header rows are sent for this report, with no check for an empty
                // result.
                return new AbstractMessageHandlerResponse("Reports_GetQuoteReport", false, generator.QuoteReportHeaders);
            }
            else
            {
                return new AbstractMessageHandlerResponse("Reports_GetQuoteReport", new OperationResponseListJsonModel(true, "No report parameters provided"));
            }
        }




        /// <summary>
        /// Handles the 'Reports_GetProfitReport' web message
        /// </summary>
        /// <param name="jObject">A <c>JObject</c> object containing the parameters for the messsage.</param>
        /// <returns>A <c>AbstractMessageHandlerResponse</c> object containing the results of the message.</returns>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Reports_GetProfitReport(JObject jObject)
        {
            // Uses the same generator as the other sales reports, with profit parameters.
            OrdersQuotesProfitParameters parameters = this.GetParameter(ParameterNames.ReportParameters, jObject, (OrdersQuotesProfitParameters)null);

            if (parameters != null)
            {
                SalesReportsGenerator generator = new SalesReportsGenerator(new SalesReportsParameters(parameters));

                if (generator != null)
                {
                    // An empty ProfitReportDataRows list is turned into an error response ("no
                    // data found matching parameters") instead of an empty success list.
                    if (generator.ProfitReportDataRows.Count > 0)
                    {
                        return new AbstractMessageHandlerResponse("Reports_GetProfitReport", false, generator.ProfitReportDataRows);
                    }
                    else
                    {
                        return new AbstractMessageHandlerResponse("Reports_GetProfitReport", new OperationResponseListJsonModel(true, "no data found matching parameters"));
                    }
                }
                else
                {
                    return new AbstractMessageHandlerResponse("Reports_GetProfitReport", new OperationResponseListJsonModel(true, "error generating report"));
                }
            }
            else
            {
                return new AbstractMessageHandlerResponse("Reports_GetProfitReport", new OperationResponseListJsonModel(true, "No report parameters provided"));
            }
        }


        #region XMessage handler

        /// <summary>
        /// Builds the detailed job-cost analysis report, as JSON rows or as CSV depending on the
        /// CsvOutput flag.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Reports_JobCostAnalysisDetailExtendedAndAbbreviated(JObject jObject)
        {

            AbstractMessageHandlerResponse response = null;

            // This handler reads its find model from the Data key, while the summary-compare
            // handler below reads the same type from ParametersObj.
            JobCostAnalysisDetailExtendedAndAbbreviatedFindJsonModel jcaFindModel = this.GetParameter(ParameterNames.Data, jObject, (JobCostAnalysisDetailExtendedAndAbbreviatedFindJsonModel)null);
            // CsvOutput defaults to false, so requests without the flag get JSON rows.
            bool outputCSV = this.GetParameter(ParameterNames.CsvOutput, jObject, false);
            
            if (jcaFindModel != null)
            {
                // The find object is built with a constructor from the JSON model, where the
                // compare handler calls GetModel instead.
                JobCostAnalysisDetailExtendedAndAbbreviatedFind jcaFind = new JobCostAnalysisDetailExtendedAndAbbreviatedFind(jcaFindModel);

                if (jcaFind != null)
                {
                    List<JobCostAnalysisDetailExtendedAndAbbreviatedDataRow> jcaReport = JobCostAnalysisDetailExtendedAndAbbreviatedDataRow.Get(jcaFind);

                    if (jcaReport != null)
                    {
                        if (outputCSV)
                        {
                            // The CSV is produced from the rows already fetched, so the query runs
                            // once whichever output is chosen.
                            CSVOutputClass csvReport = JobCostAnalysisDetailExtendedAndAbbreviatedDataRow.GetCsvOutput(jcaReport);
                            response = new AbstractMessageHandlerResponse("Reports_JobCostAnalysisDetailExtendedAndAbbreviated", false, csvReport);
                        }
                        else
                        {
                            response = new AbstractMessageHandlerResponse("Reports_JobCostAnalysisDetailExtendedAndAbbreviated", false, jcaReport);
                        }
                    }
                    else
                    {
                        // A null report is answered with the error flag set and a null payload,
                        // with no message text.
                        response = new AbstractMessageHandlerResponse("Reports_JobCostAnalysisDetailExtendedAndAbbreviated", true, null);
                    }

                }
            }

            // When no find model arrives, response stays null and that null is returned.
            return response;
        }

        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Reports_JobCostAnalysisSummaryCompare(JObject jObject)
        {

            AbstractMessageHandlerResponse response = null;

            // Same find type as the detail report, but read from the ParametersObj key.
            JobCostAnalysisDetailExtendedAndAbbreviatedFindJsonModel jcaFindModel = this.GetParameter(ParameterNames.ParametersObj, jObject, (JobCostAnalysisDetailExtendedAndAbbreviatedFindJsonModel)null);
            bool outputCSV = this.GetParameter(ParameterNames.CsvOutput, jObject, false);
            
            if (jcaFindModel != null)
            {
                // GetModel converts the JSON find; a null result skips the report and leaves
                // response null.
                JobCostAnalysisDetailExtendedAndAbbreviatedFind jcaFind = jcaFindModel.GetModel();

                if (jcaFind != null)
                {
                    // GetReport builds the comparison rows, and the CSV branch below reuses them
                    // without a second query.
                    List<JCACompareSummary> jcaReport = JCACompareSummary.GetReport(jcaFind);

                    if (jcaReport != null)
                    {
                        if (outputCSV)
                        {
                            CSVOutputClass csvReport = JCACompareSummary.GetCsvOutput(jcaReport);
                            response = new AbstractMessageHandlerResponse("Reports_JobCostAnalysisSummaryCompare", false, csvReport);
                        }
                        else
                        {
                            response = new AbstractMessageHandlerResponse("Reports_JobCostAnalysisSummaryCompare", false, jcaReport);
                        }
                    }
                    else
                    {
                        // Unlike the detail report, a null result here comes back with an
                        // OperationResponseListJsonModel holding "error generating report".
                        response = new AbstractMessageHandlerResponse("Reports_JobCostAnalysisSummaryCompare", true, new OperationResponseListJsonModel(true, "error generating report"));
                    }

                }
            }

            // Null is returned when the find model or its converted model is missing.
            return response;
        }

        #endregion



        #region XMessages
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse SalesReports_AdjustmentReport(JObject jObject)
        {

            AbstractMessageHandlerResponse response = null;

            // The adjustment filter is read straight into the model type AdjustmentReportFind,
            // with no separate JSON model.
            AdjustmentReportFind adjustmentReportFind = this.GetParameter(ParameterNames.ParametersObj, jObject, (AdjustmentReportFind)null);
            bool outputCSV = this.GetParameter(ParameterNames.CsvOutput, jObject, false);

            if (adjustmentReportFind != null)
            {
                
                    // Query runs once; its rows feed either the CSV builder or the JSON reply.
                    List<AdjustmentReport> adjustmentReports = AdjustmentReport.Query(adjustmentReportFind);

                    if (adjustmentReports != null)
                    {
                        if (outputCSV)
                        {
                            // For CSV, one output object is filled by each report row in list
                            // order. Each row passes itself as the record to write.
                            CSVOutputClass csvReport = new CSVOutputClass();

                            foreach(AdjustmentReport report in adjustmentReports)
                            {
                                report.WriteRecord(csvReport, report);
                            }

                            response = new AbstractMessageHandlerResponse("SalesReports_AdjustmentReport", false, csvReport);
                        }
                        else
                        {
                            response = new AbstractMessageHandlerResponse("SalesReports_AdjustmentReport", false, adjustmentReports);
                        }
                    }
                    else
                    {
                        // A null query result is answered with the error flag and "error
                        // generating report".
                        response = new AbstractMessageHandlerResponse("SalesReports_AdjustmentReport", true, "error generating report");
                    }

                
            }

            // If no filter arrived, response stays null and that null is returned.
            return response;
        }

        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse SalesReports_JobCostAnalysisSummary(JObject jObject)
        {

            AbstractMessageHandlerResponse response = null;

            // The summary filter is read from ParametersObj as a JSON model and converted with
            // GetModel only after it passes the check below.
            JobCostAnalysisSummaryFindJsonModel jcaFind = this.GetParameter(ParameterNames.ParametersObj, jObject, (JobCostAnalysisSummaryFindJsonModel)null);

            // Both a missing filter and a filter without a Date are rejected. They get the same
            // "error generating report" text as a null report result, so the client cannot tell
            // these cases apart.
            if (jcaFind != null && jcaFind.Date != null)
            {
                List<JobCostAnalysisSummary> jcaReport = JobCostAnalysisSummary.List(jcaFind.GetModel());

                if (jcaReport != null)
                {
                    // The summary rows are sent as returned by List, with no CSV option in this
                    // handler.
                    response = new AbstractMessageHandlerResponse("SalesReports_JobCostAnalysisSummary", false, jcaReport);
                }
                else
                {
                    response = new AbstractMessageHandlerResponse("SalesReports_JobCostAnalysisSummary", true, "error generating report");
                }
            }
            else
            {
                response = new AbstractMessageHandlerResponse("SalesReports_JobCostAnalysisSummary", true, "error generating report");
            }

            return response;
        }


        /// <summary>
        /// Handles the 'Reports_SalesJobCashFlow' web message
        /// </summary>
        /// <param name="jObject">A <c>JObject</c> object containing the parameters for the messsage.</param>
        /// <returns>A <c>AbstractMessageHandlerResponse</c> object containing the results of the message.</returns>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Reports_SalesJobCashFlow(JObject jObject)
        {

            AbstractMessageHandlerResponse response = null;
            List<JobCashFlowDataRowJsonModel> cashFlowResults = new List<JobCashFlowDataRowJsonModel>();

            // Keys and StatusFlags default to empty lists when absent. Both go unchanged to
            // GetReportData, which decides what empty lists select.
            List<int> keys = this.GetParameter(ParameterNames.Keys, jObject, new List<int>());
            List<string> statusFlags = this.GetParameter(ParameterNames.StatusFlags, jObject, new List<string>());


            List<JobCashFlowReportDataRow> dataRows = JobCashFlowReportDataRow.GetReportData(keys, statusFlags);
            if (dataRows != null)
            {
                foreach (JobCashFlowReportDataRow row in dataRows)
                {
                    // Each report row is wrapped in a JobCashFlowDataRowJsonModel, keeping the
                    // order of GetReportData.
                    cashFlowResults.Add(new JobCashFlowDataRowJsonModel(row));


                }
                // An empty result and a null result both produce the same "No data found" error,
                // so only a non-empty list is returned as success.
                if (cashFlowResults.Count != 0)
                {
                    response = new AbstractMessageHandlerResponse("Reports_SalesJobCashFlow", false, cashFlowResults);
                }
                else
                {
                    response = new AbstractMessageHandlerResponse("Reports_SalesJobCashFlow", new OperationResponseListJsonModel(true, "No data found"));
                }
            }
            else
            {
                response = new AbstractMessageHandlerResponse("Reports_SalesJobCashFlow", new OperationResponseListJsonModel(true, "No data found"));
            }

            return response;
        }








        #endregion



    }
}
