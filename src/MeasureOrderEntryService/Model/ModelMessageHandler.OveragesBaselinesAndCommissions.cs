/*
 * Message handlers for overages, quote export, baselines, extra commission setup and per-order
 * commissions, as one part of the partial ModelMessageHandler class. Each handler reads named
 * values from the incoming JObject with GetParameter, rejects missing or unusable input, calls a
 * static method on a model or composite class, and wraps the outcome in an
 * AbstractMessageHandlerResponse whose first argument is the handler's own name. A payload is sent
 * through the constructor form that takes false and the payload. Messages are sent through the
 * form that takes an OperationResponseListJsonModel, which carries its own error flag. Overage
 * updates rely on a record lock the caller already holds, while quote export takes and releases
 * its own lock.
 */
using Newtonsoft.Json.Linq;
using Rfms.JsonModel.BusinessLogic.OrderEntry;
using Rfms.JsonModel.Common;
using Rfms.JsonModel.Composite;
using Rfms.Core.Api;
using Rfms.Model.Query;
using Rfms.JsonModel;
using System;
using System.Collections.Generic;
using Rfms.Model;
using Rfms.Model.Common;
using Rfms.Model.Flags;
using Rfms.Model.Composite;
using Rfms.Database;
using Rfms.Locking;
using Rfms.BusinessLogic.OrderEntry;
using Rfms.BusinessLogic.OrderEntry.Reports;

namespace MeasureOrderEntryService.Model
{
    public partial class ModelMessageHandler : IMessageHandler
    {
        #region Overage

        /// <summary>
        /// Looks up one overage by the Seqnum parameter. It returns the overage as an
        /// OverageJsonModel, or a "Not found" error when Overage.Get returns null.
        /// </summary>
        [MessageHandlerMethod]
        AbstractMessageHandlerResponse OrderEntry_OverageGetRecord(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;
            Overage model = Overage.Get(GetParameter<int>(ParameterNames.Seqnum, jObject));

            if (model != null)
            {
                response = new AbstractMessageHandlerResponse("OrderEntry_OverageGetRecord", false, new OverageJsonModel(model));
            }
            else
            {
                response = new AbstractMessageHandlerResponse("OrderEntry_OverageGetRecord", new OperationResponseListJsonModel(true, "Not found"));
            }

            return response;
        }

        /// <summary>
        /// Lists the overages for one invoice number. The parameter defaults to "", so a missing,
        /// empty or whitespace-only value takes the error branch before any query runs.
        /// </summary>
        [MessageHandlerMethod]
        AbstractMessageHandlerResponse OrderEntry_OverageListRecords(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;
            string invoiceNumber = GetParameter<string>(ParameterNames.InvoiceNumber, jObject, "");

            if (!string.IsNullOrWhiteSpace(invoiceNumber))
            {
                List<OverageJsonModel> list = new List<OverageJsonModel>();

                // Each model is wrapped one to one. An invoice with no overages gives an empty
                // list, which is still sent as a success and not as an error.
                foreach (Overage model in Overage.List(invoiceNumber))
                {
                    list.Add(new OverageJsonModel(model));
                }

                response = new AbstractMessageHandlerResponse("OrderEntry_OverageListRecords", false, list);
            }
            else
            {
                response = new AbstractMessageHandlerResponse("OrderEntry_OverageListRecords", new OperationResponseListJsonModel(true, "No invoice number provided"));
            }

            return response;
        }

        /// <summary>
        /// Saves an overage header together with its lines. An insert calls Save directly. An
        /// update first requires the caller to own the record lock described by the LockEntry
        /// parameter. On success the reply is the whole overage order, reloaded with Order.Get,
        /// rather than the posted model, so the client receives the state as stored.
        /// </summary>
        [MessageHandlerMethod]
        AbstractMessageHandlerResponse OrderEntry_OverageSaveRecord(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;
            OverageJsonModel model = GetParameter<OverageJsonModel>(ParameterNames.Overage, jObject);
            LockEntryJsonModel lockEntryJsonModel = GetParameter<LockEntryJsonModel>(ParameterNames.LockEntry, jObject);
            // Both line lists are optional. A missing list leaves its converted list empty rather
            // than null, so Save always receives two lists.
            List<OrderLineJsonModel> originalOrderLines = GetParameter<List<OrderLineJsonModel>>(ParameterNames.OrderLines, jObject);
            List<OverageLineJsonModel> overageLines = GetParameter<List<OverageLineJsonModel>>(ParameterNames.ModelList, jObject);

            if (model != null)
            {
                // This conversion must run first, because order lines bind to
                // overage.OriginalOrder and overage lines bind to the overage itself.
                Overage overage = model.GetModel();

                List<OrderLine> orderLines = new List<OrderLine>();

                if (originalOrderLines != null)
                {
                    foreach (OrderLineJsonModel orderLine in originalOrderLines)
                    {
                        orderLines.Add(orderLine.GetModel(overage.OriginalOrder));
                    }
                }

                List<OverageLine> overageLinesNew = new List<OverageLine>();

                if (overageLines != null)
                {
                    foreach (OverageLineJsonModel overageLine in overageLines)
                    {
                        overageLinesNew.Add(overageLine.GetModel(overage));
                    }
                }

                // A new record has nothing to lock yet, so the lock check is skipped for inserts.
                if (overage.IsInsert)
                {
                    OperationResponseList orl = overage.Save(overageLinesNew, orderLines, false);

                    if (!orl.IsError)
                    {
                        // The order is read back by the header's Control_Num after Save has run,
                        // so the reply shows the stored record.
                        Order order = Order.Get(OrderTypeFlag.Overage, overage.OverageHeader.Control_Num, true, true);
                        response = new AbstractMessageHandlerResponse("OrderEntry_OverageSaveRecord", false, new OrderJsonModel(order));
                    }
                    else
                    {
                        response = new AbstractMessageHandlerResponse("OrderEntry_OverageSaveRecord", new OperationResponseListJsonModel(orl));
                    }
                }
                else
                {
                    // An update with no lock entry is refused before anything is written.
                    if (lockEntryJsonModel != null)
                    {
                        LockEntry lockEntry = lockEntryJsonModel.GetModel();

                        // Only the result of the ownership check is used here. This path neither
                        // takes nor releases a lock, so the caller must hold one for the duration
                        // of the save.
                        OwnLockResults results = DbLogon.RecordLocking.OwnLock(lockEntry, overage);

                        if (results.OwnLock)
                        {
                            OperationResponseList orl = overage.Save(overageLinesNew, orderLines, false);

                            if (!orl.IsError)
                            {
                                Order order = Order.Get(OrderTypeFlag.Overage, overage.OverageHeader.Control_Num, true, true);
                                response = new AbstractMessageHandlerResponse("OrderEntry_OverageSaveRecord", false, new OrderJsonModel(order));
                            }
                            else
                            {
                                response = new AbstractMessageHandlerResponse("OrderEntry_OverageSaveRecord", new OperationResponseListJsonModel(orl));
                            }
                        }
                        else
                        {
                            // The lock layer's own error message is passed through unchanged, so
                            // the client sees why ownership failed.
                            response = new AbstractMessageHandlerResponse("OrderEntry_OverageSaveRecord", new OperationResponseListJsonModel(true, results.ErrorMessage));
                        }
                    }
                    else
                    {
                        response = new AbstractMessageHandlerResponse("OrderEntry_OverageSaveRecord", new OperationResponseListJsonModel(true, "No lock provided"));
                    }
                }
            }
            else
            {
                response = new AbstractMessageHandlerResponse("OrderEntry_OverageSaveRecord", new OperationResponseListJsonModel(true, "No overage provided"));
            }

            return response;
        }
        #endregion

        /// <summary>
        /// Exports a CS quote. The export parameters are optional: without them, defaults are built
        /// from the quote itself. The quote is locked around the export and unlocked in a finally
        /// block, so an exception thrown by ExportQuote still reaches the unlock.
        /// </summary>
        [MessageHandlerMethod]
        AbstractMessageHandlerResponse OrderEntry_ExportQuote(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;

            string quoteNumber = GetParameter<string>(ParameterNames.QuoteNumber, jObject, "");
            ExportQuoteParametersJsonModel exportQuoteParametersJsonModel = GetParameter<ExportQuoteParametersJsonModel>(ParameterNames.Parameters, jObject);

            // A missing QuoteNumber becomes "" and is still looked up. The null check below turns
            // a failed lookup into "Failed to find quote".
            Order quote = Order.Get(OrderTypeFlag.CSQuote, quoteNumber, true, true);

            if (quote != null)
            {
                ExportQuoteParameters parameters;

                if (exportQuoteParametersJsonModel != null)
                {
                    parameters = exportQuoteParametersJsonModel.GetModel();
                }
                else
                {
                    parameters = new ExportQuoteParameters(quote);
                }

                LockResults lockResults = DbLogon.RecordLocking.Lock(quote, true, null, false);

                try
                {
                    if (lockResults.Locked)
                    {
                        // On success the reply carries results.ResultObject, the Order returned by
                        // ExportQuote, not the quote that was loaded above.
                        OperationResults<Order> results = Order.ExportQuote(quote, parameters);

                        if (results.ResponseList.IsError)
                        {
                            response = new AbstractMessageHandlerResponse("OrderEntry_ExportQuote", new OperationResponseListJsonModel(results.ResponseList));
                        }
                        else
                        {
                            response = new AbstractMessageHandlerResponse("OrderEntry_ExportQuote", false, new OrderJsonModel(results.ResultObject));
                        }
                    }
                    else
                    {
                        response = new AbstractMessageHandlerResponse("OrderEntry_ExportQuote", new OperationResponseListJsonModel(true, "Failed to lock quote"));
                    }
                }
                finally
                {
                    // UnLock runs whenever Lock returned a result object, on the success path, the
                    // error path and the exception path alike.
                    if (lockResults != null)
                    {
                        DbLogon.RecordLocking.UnLock(lockResults.LockEntry);
                    }
                }
            }
            else
            {
                response = new AbstractMessageHandlerResponse("OrderEntry_ExportQuote", new OperationResponseListJsonModel(true, "Failed to find quote"));
            }

            return response;
        }

        /// <summary>
        /// Reports whether a baseline exists for a seqnum and a BaseLineType, and returns a bare
        /// bool. The seqnum is checked before the type, so a request missing both gets "No Seqnum
        /// provided".
        /// </summary>
        [MessageHandlerMethod]
        AbstractMessageHandlerResponse OrderEntry_BaseLineExists(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;

            BaseLineType reportType = GetParameter<BaseLineType>(ParameterNames.ReportType, jObject, BaseLineType.Unknown);
            int reportId = GetParameter<int>(ParameterNames.Seqnum, jObject);

            if (reportId != 0)
            {
                if (reportType != BaseLineType.Unknown)
                {
                    bool retVal = BaseLineComposite.BaseLineExists(reportId, reportType);

                    response = new AbstractMessageHandlerResponse("OrderEntry_BaseLineExists", false, retVal);
                }
                else
                {
                    response = new AbstractMessageHandlerResponse("OrderEntry_BaseLineExists", new OperationResponseListJsonModel(true, "No BaseLineType provided"));
                }
            }
            else
            {
                response = new AbstractMessageHandlerResponse("OrderEntry_BaseLineExists", new OperationResponseListJsonModel(true, "No Seqnum provided"));
            }

            return response;
        }

        /// <summary>
        /// Builds the financial progress of a baseline from a BaseLineProgressParameters object.
        /// Null parameters and ReportType Unknown are rejected before BaselineFinancialProgress.Get
        /// runs.
        /// </summary>
        [MessageHandlerMethod]
        AbstractMessageHandlerResponse OrderEntry_BaselineProgress(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;

            BaseLineProgressParameters parameters = GetParameter<BaseLineProgressParameters>(ParameterNames.BaselineParameters, jObject, null);

            if (parameters != null)
            {
                if (parameters.ReportType != BaseLineType.Unknown)
                {
                    BaselineFinancialProgressJsonModel retVal = new BaselineFinancialProgressJsonModel(BaselineFinancialProgress.Get(parameters));

                    if (retVal != null)
                    {
                        response = new AbstractMessageHandlerResponse("OrderEntry_BaselineProgress", false, retVal);
                    }
                    else
                    {
                        response = new AbstractMessageHandlerResponse("OrderEntry_BaselineProgress", new OperationResponseListJsonModel(true, "Error Generating Baseline Financial Progress. Returned null."));
                    }
                }
                else
                {
                    response = new AbstractMessageHandlerResponse("OrderEntry_BaselineProgress", new OperationResponseListJsonModel(true, "No BaseLineType provided"));
                }
            }
            else
            {
                response = new AbstractMessageHandlerResponse("OrderEntry_BaselineProgress", new OperationResponseListJsonModel(true, "Baseline Parameters were null"));
            }

            return response;
        }

        /// <summary>
        /// Creates a baseline from BaseLineProgressParameters. If one already exists and
        /// OverwriteExistingBaseline is true, the existing baseline is deleted and a new one is
        /// created. If one exists and the flag is false, nothing changes and an error is returned.
        /// If none exists, it is created directly. Both creation paths read the returned tuple in
        /// the same way.
        /// </summary>
        [MessageHandlerMethod]
        AbstractMessageHandlerResponse OrderEntry_CreateBaseline(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;

            BaseLineProgressParameters parameters = GetParameter<BaseLineProgressParameters>(ParameterNames.BaselineParameters, jObject, null);

            if (parameters != null)
            {
                if (parameters.ReportType != BaseLineType.Unknown)
                {
                    if (BaseLineComposite.BaseLineExists(parameters.ReportID, parameters.ReportType))//Does the baseline already exist
                    {
                        if (parameters.OverwriteExistingBaseline) // yes - do we want to overwite the existing baseline
                        {
                            // yes - delete existing baseline and then start progress and recreate that baseline.
                            BaseLineComposite.DeleteExistingBaseline(parameters.ReportID, parameters.ReportType);

                            // The delete runs before the create. If CreateBaseline then reports an
                            // error, the earlier baseline has already been removed.
                            Tuple<OperationResponseList, BaseLineComposite> obj = BaseLineComposite.CreateBaseline(parameters);

                            if (obj != null)
                            {
                                OperationResponseList ORL = obj.Item1;
                                BaseLineComposite blc = obj.Item2;
                                // The tuple is read in three cases. When both items are present,
                                // ORL.IsError decides between the composite and the messages. When
                                // only ORL is present, its messages are returned. When ORL is
                                // null, a generic error is returned whatever blc holds.
                                if (ORL != null && blc != null)
                                {
                                    if (!ORL.IsError)
                                    {
                                        response = new AbstractMessageHandlerResponse("OrderEntry_CreateBaseline", false, new BaseLineCompositeJsonModel(blc));
                                    }
                                    else
                                    {
                                        response = new AbstractMessageHandlerResponse("OrderEntry_CreateBaseline", new OperationResponseListJsonModel(ORL));
                                    }
                                }
                                else if (ORL != null && blc == null)
                                {
                                    response = new AbstractMessageHandlerResponse("OrderEntry_CreateBaseline", new OperationResponseListJsonModel(ORL));
                                }
                                else
                                {
                                    response = new AbstractMessageHandlerResponse("OrderEntry_CreateBaseline", new OperationResponseListJsonModel(true, "Error in CreateBaseline: Returned null Tuple.Item(n)"));
                                }
                            }
                            else
                            {
                                response = new AbstractMessageHandlerResponse("OrderEntry_CreateBaseline", new OperationResponseListJsonModel(true, "Error in CreateBaseline: Returned null Tuple"));
                            }
                        }
                        else
                        {
                            response = new AbstractMessageHandlerResponse("OrderEntry_CreateBaseline", new OperationResponseListJsonModel(true, "Baseline already exists and OverwriteExistingBaseline is set to false"));
                        }
                    }
                    else
                    {
                        // the baseline does not already exist, start progress and create it!
                        Tuple<OperationResponseList, BaseLineComposite> obj = BaseLineComposite.CreateBaseline(parameters);

                        if (obj != null)
                        {
                            OperationResponseList ORL = obj.Item1;
                            BaseLineComposite blc = obj.Item2;
                            if (ORL != null && blc != null)
                            {
                                if (!ORL.IsError)
                                {
                                    response = new AbstractMessageHandlerResponse("OrderEntry_CreateBaseline", false, new BaseLineCompositeJsonModel(blc));
                                }
                                else
                                {
                                    response = new AbstractMessageHandlerResponse("OrderEntry_CreateBaseline", new OperationResponseListJsonModel(ORL));
                                }
                            }
                            else if (ORL != null && blc == null)
                            {
                                response = new AbstractMessageHandlerResponse("OrderEntry_CreateBaseline", new OperationResponseListJsonModel(ORL));
                            }
                            else
                            {
                                response = new AbstractMessageHandlerResponse("OrderEntry_CreateBaseline", new OperationResponseListJsonModel(true, "Error in CreateBaseline: Returned null Tuple.Item(n)"));
                            }
                        }
                        else
                        {
                            response = new AbstractMessageHandlerResponse("OrderEntry_CreateBaseline", new OperationResponseListJsonModel(true, "Error in CreateBaseline: Returned null Tuple"));
                        }
                    }
                }
                else
                {
                    response = new AbstractMessageHandlerResponse("OrderEntry_CreateBaseline", new OperationResponseListJsonModel(true, "No BaseLineType provided"));
                }
            }
            else
            {
                response = new AbstractMessageHandlerResponse("OrderEntry_CreateBaseline", new OperationResponseListJsonModel(true, "Baseline Parameters were null"));
            }

            return response;
        }

        /// <summary>
        /// Compares a baseline with the actual order lines. A nonzero HeaderSeqnum takes precedence
        /// and is checked against a Sold baseline. Otherwise the billing group is checked against a
        /// Cascade baseline. Either way, both seqnums go to the BaselineDiscrepancies constructor.
        /// For example, header 0 and billing 17 checks the Cascade baseline for 17 and then
        /// constructs (17, 0).
        /// </summary>
        [MessageHandlerMethod]
        AbstractMessageHandlerResponse OrderEntry_BaselineDiscrepancies(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;

            int headerSeqNum = GetParameter<int>(ParameterNames.HeaderSeqnum, jObject);
            int billingSeqNum = GetParameter<int>(ParameterNames.BillingGroupSeqnum, jObject);

            // At least one key is required. Both being zero is rejected before any baseline
            // lookup.
            if (headerSeqNum == 0 && billingSeqNum == 0)
            {
                response = new AbstractMessageHandlerResponse("OrderEntry_BaselineDiscrepancies", new OperationResponseListJsonModel(true, "Billing Group Seqnum and Header Seqnum cannot both be zero"));
            }
            else
            {
                BaselineDiscrepancies discrepancies = null;

                if (headerSeqNum != 0)
                {
                    if (BaseLineComposite.BaseLineExists(headerSeqNum, BaseLineType.Sold))//Does a baseline even exist
                    {
                        discrepancies = new BaselineDiscrepancies(billingSeqNum, headerSeqNum);
                    }
                    else
                    {
                        response = new AbstractMessageHandlerResponse("OrderEntry_BaselineDiscrepancies", new OperationResponseListJsonModel(true, "No baseline data found"));
                    }
                }
                else
                {
                    if (BaseLineComposite.BaseLineExists(billingSeqNum, BaseLineType.Cascade)) // does a baseline currently exist
                    {
                        discrepancies = new BaselineDiscrepancies(billingSeqNum, headerSeqNum);
                    }
                    else
                    {
                        response = new AbstractMessageHandlerResponse("OrderEntry_BaselineDiscrepancies", new OperationResponseListJsonModel(true, "No baseline data found"));
                    }
                }

                // discrepancies stays null only when no baseline of the chosen type was found.
                if (discrepancies != null)
                {
                    if (discrepancies.BaselineDiscrepanciesDataRows != null)
                    {
                        // An empty row list is sent as a message built with false, unlike the
                        // error messages here, which use true. Clients must therefore expect a
                        // non-error reply that carries text instead of data.
                        if (discrepancies.BaselineDiscrepanciesDataRows.Count > 0)
                        {
                            // The BaselineDiscrepancies object itself is the payload; it is not
                            // wrapped in a JSON model.
                            response = new AbstractMessageHandlerResponse("OrderEntry_BaselineDiscrepancies", false, discrepancies);
                        }
                        else
                        {
                            response = new AbstractMessageHandlerResponse("OrderEntry_BaselineDiscrepancies", new OperationResponseListJsonModel(false, "There are no discrepancies between the Baseline and the Actual Order Lines"));
                        }
                    }
                    else
                    {
                        response = new AbstractMessageHandlerResponse("OrderEntry_BaselineDiscrepancies", new OperationResponseListJsonModel(true, "No baseline data found"));
                    }
                }
                else
                {
                    response = new AbstractMessageHandlerResponse("OrderEntry_BaselineDiscrepancies", new OperationResponseListJsonModel(true, "No baseline data found"));
                }
            }

            return response;
        }

        /// <summary>
        /// Lists every ExtraComm setup record. It reads no parameters and always replies with
        /// success; an empty table gives an empty list.
        /// </summary>
        [MessageHandlerMethod]
        AbstractMessageHandlerResponse OrderEntry_AdditionalCommissionSetupListRecords(JObject jObject)
        {
            List<ExtraComm> extra = ExtraComm.ListAll();
            List<ExtraCommJsonModel> list = new List<ExtraCommJsonModel>();

            foreach (ExtraComm model in extra)
            {
                list.Add(new ExtraCommJsonModel(model));
            }

            return new AbstractMessageHandlerResponse("OrderEntry_AdditionalCommissionSetupListRecords", false, list);
        }

        /// <summary>
        /// Seqnum defaults to -1, so a missing, zero or negative value gets "No data provided".
        /// Only positive seqnums reach ExtraComm.Get.
        /// </summary>
        [MessageHandlerMethod]
        AbstractMessageHandlerResponse OrderEntry_AdditionalCommissionSetupGetRecord(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;

            int seqNum = GetParameter<int>(ParameterNames.Seqnum, jObject, -1);

            if (seqNum > 0)
            {
                ExtraComm extra = ExtraComm.Get(seqNum);

                if (extra != null)
                {
                    response = new AbstractMessageHandlerResponse("OrderEntry_AdditionalCommissionSetupGetRecord", false, new ExtraCommJsonModel(extra));
                }
                else
                {
                    // The message includes the requested seqnum; for example, 42 gives "Extra
                    // commission 42 not found".
                    response = new AbstractMessageHandlerResponse("OrderEntry_AdditionalCommissionSetupGetRecord", new OperationResponseListJsonModel(true, "Extra commission " + seqNum.ToString() + " not found"));
                }
            }
            else
            {
                response = new AbstractMessageHandlerResponse("OrderEntry_AdditionalCommissionSetupGetRecord", new OperationResponseListJsonModel(true, "No data provided"));
            }

            return response;
        }

        /// <summary>
        /// Saves an ExtraComm record built from the Model parameter. On success the reply is
        /// rebuilt from the same instance that Save was called on, so any values Save set on it are
        /// included.
        /// </summary>
        [MessageHandlerMethod]
        AbstractMessageHandlerResponse OrderEntry_AdditionalCommissionSetupSaveRecord(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;

            ExtraCommJsonModel jsonModel = GetParameter<ExtraCommJsonModel>(ParameterNames.Model, jObject);

            if (jsonModel != null)
            {
                ExtraComm extra = jsonModel.GenerateModel();

                OperationResponseList retVal = extra.Save(false);

                if (!retVal.IsError)
                {
                    response = new AbstractMessageHandlerResponse("OrderEntry_AdditionalCommissionSetupSaveRecord", false, new ExtraCommJsonModel(extra));
                }
                else
                {
                    response = new AbstractMessageHandlerResponse("OrderEntry_AdditionalCommissionSetupSaveRecord", new OperationResponseListJsonModel(retVal));
                }
            }
            else
            {
                response = new AbstractMessageHandlerResponse("OrderEntry_AdditionalCommissionSetupSaveRecord", new OperationResponseListJsonModel(true, "No data provided"));
            }

            return response;
        }

        /// <summary>
        /// Deletes one ExtraComm record by a positive seqnum. A missing, zero or negative seqnum
        /// and an unknown record are reported before any delete is tried.
        /// </summary>
        [MessageHandlerMethod]
        AbstractMessageHandlerResponse OrderEntry_AdditionalCommissionSetupDeleteRecord(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;

            int seqNum = GetParameter<int>(ParameterNames.Seqnum, jObject, -1);

            OperationResponseList retVal = new OperationResponseList(ModelOperation.Delete, true, "ExtraComm");

            if (seqNum > 0)
            {
                ExtraComm extra = ExtraComm.Get(seqNum);

                if (extra != null)
                {
                    retVal = extra.Delete(false);

                    // Success and failure of Delete go through the same
                    // OperationResponseListJsonModel, so the caller must read the list's error
                    // flag to tell them apart.
                    response = new AbstractMessageHandlerResponse("OrderEntry_AdditionalCommissionSetupDeleteRecord", new OperationResponseListJsonModel(retVal));
                }
                else
                {
                    response = new AbstractMessageHandlerResponse("OrderEntry_AdditionalCommissionSetupDeleteRecord", new OperationResponseListJsonModel(true, "Extra commission " + seqNum.ToString() + " not found"));
                }
            }
            else
            {
                response = new AbstractMessageHandlerResponse("OrderEntry_AdditionalCommissionSetupDeleteRecord", new OperationResponseListJsonModel(true, "No data provided"));
            }

            return response;
        }

        /// <summary>
        /// Gets the additional commissions for one order. It requires a positive Seqnum and a
        /// non-empty OrderNumber. OrderType is optional, defaults to Unknown and is passed to
        /// JCXTComm.Get unchanged. An order with no commissions gives an empty list as a success.
        /// </summary>
        [MessageHandlerMethod]
        AbstractMessageHandlerResponse OrderEntry_AdditionalCommissionGetRecord(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;

            AddCommOrderType orderType = GetParameter<AddCommOrderType>(ParameterNames.OrderType, jObject, AddCommOrderType.Unknown);
            int headerSeqNum = GetParameter<int>(ParameterNames.Seqnum, jObject, -1);
            string orderNumber = GetParameter<string>(ParameterNames.OrderNumber, jObject, "");

            // orderNumber is compared with "" exactly, so a whitespace-only number passes this
            // check.
            if (headerSeqNum > 0 && orderNumber != "")
            {
                List<JCXTComm> commissions = JCXTComm.Get(headerSeqNum, orderNumber, orderType);

                List<JCXTCommJsonModel> commissionJsonModels = new List<JCXTCommJsonModel>();

                foreach (JCXTComm model in commissions)
                {
                    commissionJsonModels.Add(new JCXTCommJsonModel(model));
                }

                if (commissionJsonModels != null)
                {
                    response = new AbstractMessageHandlerResponse("OrderEntry_AdditionalCommissionGetRecord", false, commissionJsonModels);
                }
                else
                {
                    response = new AbstractMessageHandlerResponse("OrderEntry_AdditionalCommissionGetRecord", new OperationResponseListJsonModel(true, "Extra commission not found"));
                }
            }
            else
            {
                response = new AbstractMessageHandlerResponse("OrderEntry_AdditionalCommissionGetRecord", new OperationResponseListJsonModel(true, "No data provided"));
            }

            return response;
        }

        /// <summary>
        /// Lists the additional commissions for several header seqnums in one call. Only a missing
        /// list is rejected; an empty list is passed through to JCXTComm.List. OrderType defaults
        /// to Unknown, as in the single-order handler.
        /// </summary>
        [MessageHandlerMethod]
        AbstractMessageHandlerResponse OrderEntry_AdditionalCommissionListRecords(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;

            AddCommOrderType orderType = GetParameter<AddCommOrderType>(ParameterNames.OrderType, jObject, AddCommOrderType.Unknown);
            List<int> requestedHeaderSeqNum = GetParameter<List<int>>(ParameterNames.List, jObject, null);

            if (requestedHeaderSeqNum != null)
            {
                List<JCXTComm> commissions = JCXTComm.List(requestedHeaderSeqNum, orderType);

                List<JCXTCommJsonModel> commissionJsonModels = new List<JCXTCommJsonModel>();

                foreach (JCXTComm model in commissions)
                {
                    commissionJsonModels.Add(new JCXTCommJsonModel(model));
                }

                if (commissionJsonModels != null)
                {
                    response = new AbstractMessageHandlerResponse("OrderEntry_AdditionalCommissionListRecords", false, commissionJsonModels);
                }
                else
                {
                    response = new AbstractMessageHandlerResponse("OrderEntry_AdditionalCommissionListRecords", new OperationResponseListJsonModel(true, "Extra commission not found"));
                }
            }
            else
            {
                response = new AbstractMessageHandlerResponse("OrderEntry_AdditionalCommissionListRecords", new OperationResponseListJsonModel(true, "No data provided"));
            }

            return response;
        }

        /// <summary>
        /// Saves one JCXTComm record built from the Model parameter, following the same flow as the
        /// ExtraComm save. On success the reply is rebuilt from the saved instance; on failure the
        /// reply is the list that Save returned.
        /// </summary>
        [MessageHandlerMethod]
        AbstractMessageHandlerResponse OrderEntry_AdditionalCommissionSaveRecord(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;

            JCXTCommJsonModel jsonModel = GetParameter<JCXTCommJsonModel>(ParameterNames.Model, jObject);

            if (jsonModel != null)
            {
                JCXTComm model = jsonModel.GenerateModel();

                OperationResponseList retVal = model.Save(false);

                if (!retVal.IsError)
                {
                    response = new AbstractMessageHandlerResponse("OrderEntry_AdditionalCommissionSaveRecord", false, new JCXTCommJsonModel(model));
                }
                else
                {
                    response = new AbstractMessageHandlerResponse("OrderEntry_AdditionalCommissionSaveRecord", new OperationResponseListJsonModel(retVal));
                }
            }
            else
            {
                response = new AbstractMessageHandlerResponse("OrderEntry_AdditionalCommissionSaveRecord", new OperationResponseListJsonModel(true, "No data provided"));
            }

            return response;
        }
    }
}
