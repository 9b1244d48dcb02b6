/*
 * Handles inventory, costing, adjustment, consolidation, notification-setup and order-entry
 * requests for one message handler, with every method marked MessageHandlerMethod, taking a
 * JObject and returning an AbstractMessageHandlerResponse tagged with that method's own name. Each
 * method reads named parameters from the JObject, usually converts a JSON model into a domain
 * model with GenerateModel or GetModel, calls a business-logic operation, and wraps the result
 * back into a JSON model. Failures are returned as responses rather than thrown, carrying an error
 * flag with a text message or an OperationResponseListJsonModel. Some flows depend on call order
 * inside one handler: costing checks locks before it processes, and the direct-post handlers force
 * DirectPost on before calling the costing code.
 */
using Newtonsoft.Json.Linq;
using Rfms.BusinessLogic.ECommerce.Costing;
using Rfms.BusinessLogic.Inventory;
using Rfms.BusinessLogic.Inventory.Adjustments;
using Rfms.Core.Api;
using Rfms.JsonModel;
using Rfms.JsonModel.BusinessLogic.Inventory;
using Rfms.JsonModel.BusinessLogic.Inventory.Consolidate;
using Rfms.JsonModel.Common;
using Rfms.JsonModel.Composite;
using Rfms.JsonModel.Find;
using Rfms.JsonModel.GridDataSources;
using Rfms.Model;
using Rfms.Model.Common;
using Rfms.Model.Composite;
using Rfms.Model.Flags;
using Rfms.Model.GridDataSources;
using System;
using System.Collections.Generic;

namespace MeasureOrderEntryService.Model
{
    public partial class ModelMessageHandler : IMessageHandler
    {


        #region Inventory

        /// <summary>
        /// Saves a soft reserve sent as JSON and returns either the saved record or the save's
        /// error messages.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Inventory_SoftReserveSaveRecord(JObject jObject)
        {
            // Starts as null, but every branch below assigns it, so the single return at the end
            // always has a value.
            AbstractMessageHandlerResponse messageHandlerResponse = null;
            // The soft reserve model is read under the InventoryCostingParameters parameter name.
            // The typed null cast gives GetParameter both its type argument and its default, and
            // the method tests that default next.
            Rfms.JsonModel.Common.SoftResvJsonModel softresvjsonmodel = GetParameter(Rfms.Model.Query.ParameterNames.InventoryCostingParameters, jObject, (Rfms.JsonModel.Common.SoftResvJsonModel)null);
            if (softresvjsonmodel != null)
            {
                // The JSON model is turned into the SoftResv domain object, and that object is
                // what gets saved and later echoed back.
                SoftResv record = softresvjsonmodel.GenerateModel();
                // The OperationResponseList returned by Save decides the outcome: IsError false
                // echoes the record, and IsError true returns the list itself.
                OperationResponseList response = record.Save(false);
                if (!response.IsError)
                {
                    // The success payload is a new JSON model built from the record after Save, so
                    // values Save assigned to the record reach the caller.
                    messageHandlerResponse = new AbstractMessageHandlerResponse("Inventory_SoftReserveSaveRecord", false, new SoftResvJsonModel(record));
                }
                else
                {
                    // On failure the save's message list is the payload, passed through the
                    // constructor form that takes no explicit error flag.
                    messageHandlerResponse = new AbstractMessageHandlerResponse("Inventory_SoftReserveSaveRecord", new OperationResponseListJsonModel(response));
                }
            }
            else
            {
                // A missing model is reported with an OperationResponseListJsonModel built from an
                // error flag and a fixed message, the same pattern the other "not provided" paths
                // use.
                messageHandlerResponse = new AbstractMessageHandlerResponse("Inventory_SoftReserveSaveRecord", new OperationResponseListJsonModel(true, "No data provided"));
            }
            return messageHandlerResponse;
        }

        /// <summary>
        /// Deletes one soft reserve by its key and returns the delete's message list or a lookup
        /// error.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Inventory_SoftReserveDeleteRecord(JObject jObject)
        {
            AbstractMessageHandlerResponse messageHandlerResponse = null;
            // The key is read under the InvoiceSeqnum parameter name with -1 as the default, so a
            // missing key fails the positive check below.
            int input = GetParameter(Rfms.Model.Query.ParameterNames.InvoiceSeqnum, jObject, -1);
            OperationResponseList response = new OperationResponseList(ModelOperation.Delete, true, "SoftResv");
            // Only positive keys are looked up. Zero or a negative value, including the -1
            // default, gives "No data provided".
            if (input > 0)
            {
                SoftResv record = SoftResv.Get(input);
                if (record != null)
                {
                    // The delete's message list is returned whether or not it reports an error, so
                    // the caller has to inspect it for failures.
                    response = record.Delete(false);
                    messageHandlerResponse = new AbstractMessageHandlerResponse("Inventory_SoftReserveDeleteRecord", new OperationResponseListJsonModel(response));
                }
                else
                {
                    // A positive key with no matching record gets its own message, separate from
                    // missing input.
                    messageHandlerResponse = new AbstractMessageHandlerResponse("Inventory_SoftReserveDeleteRecord", new OperationResponseListJsonModel(true, "Soft Reserve not found"));
                }
            }
            else
            {
                messageHandlerResponse = new AbstractMessageHandlerResponse("Inventory_SoftReserveDeleteRecord", new OperationResponseListJsonModel(true, "No data provided"));
            }
            return messageHandlerResponse;
        }

        #endregion


        #region Costing

        /// <summary>
        /// Lock inventory to in process for costing
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Costing_LockInventory(JObject jObject)
        {
            // The same InventoryCostingParameters parameter name is read here as a list of
            // inventory row JSON models, while the other costing handlers read it as a single
            // parameters object.
            List<InventoryDataRowJsonModel> inventory = GetParameter(Rfms.Model.Query.ParameterNames.InventoryCostingParameters, jObject, (List<InventoryDataRowJsonModel>)null);
            List<InventoryDataRow> invItems = null;
            if (inventory != null)
            {
                // Each JSON row is converted with GetModel in input order. An empty input list
                // yields an empty invItems, not null, so it still goes on to the refresh step.
                invItems = new List<InventoryDataRow>();
                foreach (InventoryDataRowJsonModel itemJM in inventory)
                {
                    invItems.Add(itemJM.GetModel());
                }
            }
            // Set only from the merged message list after every row has been processed.
            bool opResponseError = false;
            // Item1 collects the JSON form of every row returned by LockInventory. Item2 starts as
            // a non-error View list and absorbs every lock attempt's messages through AddResults.
            Tuple<List<InventoryDataRowJsonModel>, OperationResponseList> outputMessages = new Tuple<List<InventoryDataRowJsonModel>, OperationResponseList>(new List<InventoryDataRowJsonModel>(), new OperationResponseList(ModelOperation.View, false, "Costing_LockInventory"));
            if (invItems != null)
            {
                // Locking works on the rows returned by RefreshDataRow, not on the converted
                // client rows. If the refresh returns no rows, the handler stops with an error and
                // locks nothing.
                List<InventoryDataRow> refreshedInvItems = InventoryDataRow.RefreshDataRow(invItems);
                if (refreshedInvItems.Count > 0)
                {
                    // Every refreshed row goes through LockInventory even after an earlier one
                    // fails. The results are merged, and rows handled before or after a failing
                    // row are not reverted in this method.
                    foreach (InventoryDataRow iDr in refreshedInvItems)
                    {
                        Tuple<InventoryDataRow, OperationResponseList> op = InventoryLocking.LockInventory(iDr);
                        outputMessages.Item1.Add(new InventoryDataRowJsonModel(op.Item1));
                        outputMessages.Item2.AddResults(op.Item2);
                    }
                    // One failing lock makes the merged list an error. For example, three rows
                    // where only the second fails still produce an error response.
                    if (outputMessages.Item2.IsError)
                    {
                        opResponseError = true;
                    }
                    if (outputMessages != null)
                    {
                        if (!opResponseError)
                        {
                            // On success only the locked row models are returned, and the message
                            // list is dropped.
                            return new AbstractMessageHandlerResponse("Costing_LockInventory", false, outputMessages.Item1);
                        }
                        else
                        {
                            // On failure only the merged messages are returned, not the row
                            // models, even for rows that locked without error.
                            return new AbstractMessageHandlerResponse("Costing_LockInventory", true, outputMessages.Item2);
                        }
                    }
                    else
                    {
                        return new AbstractMessageHandlerResponse("Costing_LockInventory", true, "Error Locking Inventory");
                    }
                }
                else
                {
                    // This case is reached when RefreshDataRow returns an empty list for a
                    // non-null input.
                    return new AbstractMessageHandlerResponse("Costing_LockInventory", true, "Error: Inventory Data Row refresh did not return datarows");
                }
            }
            else
            {
                return new AbstractMessageHandlerResponse("Costing_LockInventory", true, "Error: Inventory Data Row was null");
            }
        }

        /// <summary>Generates a Payable upon Posting a PVS</summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Costing_GeneratePayableForCosting(JObject jObject)
        {
            Rfms.Core.Api.AbstractMessageHandlerResponse messageHandlerResponse;
            // The costing parameters object is read with an explicit type argument and a null
            // default, which is tested next.
            Rfms.JsonModel.BusinessLogic.Inventory.InventoryCostingParametersJsonModel jsonModel = this.GetParameter<Rfms.JsonModel.BusinessLogic.Inventory.InventoryCostingParametersJsonModel>(Rfms.Model.Query.ParameterNames.InventoryCostingParameters, jObject, null);
            if (jsonModel != null)
            {
                InventoryCostingParameters invParams = jsonModel.GenerateModel();
                // GenerateAP returns both the payable and its messages. A null tuple is reported
                // separately from a tuple whose message list is an error.
                Tuple<Payable, OperationResponseList> payable = CostingGeneratePayable.GenerateAP(invParams);
                if (payable != null)
                {
                    if (!payable.Item2.IsError)
                    {
                        // The new payable is attached to the same parameters object, and that
                        // whole object is echoed back. The caller therefore gets its own
                        // parameters with Payable filled in.
                        invParams.Payable = payable.Item1;
                        messageHandlerResponse = new AbstractMessageHandlerResponse("Costing_GeneratePayableForCosting", false, new InventoryCostingParametersJsonModel(invParams));
                    }
                    else
                    {
                        // When GenerateAP reports an error, its message list is returned and no
                        // payable is attached.
                        messageHandlerResponse = new AbstractMessageHandlerResponse("Costing_GeneratePayableForCosting", new OperationResponseListJsonModel(payable.Item2));
                    }
                }
                else
                {
                    messageHandlerResponse = new AbstractMessageHandlerResponse("Costing_GeneratePayableForCosting", true, "Error: CostingGeneratePayable.GenerateAP returned a null");
                }
            }
            else
            {
                messageHandlerResponse = new AbstractMessageHandlerResponse("Costing_GeneratePayableForCosting", true, "Error: Costing Parameters were null");
            }
            return messageHandlerResponse;
        }

        /// <summary>Costing for matched PIs</summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Costing_CostInventory(JObject jObject)
        {
            Rfms.Core.Api.AbstractMessageHandlerResponse messageHandlerResponse;
            // Reads the same parameters object under the same name as the payable handler, so one
            // client model can feed both calls.
            Rfms.JsonModel.BusinessLogic.Inventory.InventoryCostingParametersJsonModel jsonModel = this.GetParameter<Rfms.JsonModel.BusinessLogic.Inventory.InventoryCostingParametersJsonModel>(Rfms.Model.Query.ParameterNames.InventoryCostingParameters, jObject, null);
            if (jsonModel != null)
            {
                InventoryCostingParameters invParams = jsonModel.GenerateModel();
                // CheckLocks runs before any costing. An error here returns at once with the lock
                // messages, and ProcessCosting is never called.
                OperationResponseList lockCheckResponse = InventoryCosting.CheckLocks(invParams);
                if (lockCheckResponse.IsError)
                {
                    messageHandlerResponse = new AbstractMessageHandlerResponse("Costing_CostInventory", true, new OperationResponseListJsonModel(lockCheckResponse));
                    return messageHandlerResponse;
                }
                // ProcessCosting returns a list of strings together with messages. On success only
                // the strings reach the caller, wrapped in a CostingProcessResponseJsonModel.
                Tuple<List<string>, OperationResponseList> checkCostingOutput = InventoryCosting.ProcessCosting(invParams);
                if (!checkCostingOutput.Item2.IsError)
                {
                    messageHandlerResponse = new AbstractMessageHandlerResponse("Costing_CostInventory", false, new CostingProcessResponseJsonModel(checkCostingOutput.Item1));
                    // UnLockCosting is called only on this success path, after the response has
                    // been built. The lock-check and costing-error paths return without calling
                    // it.
                    InventoryCosting.UnLockCosting(invParams);
                }
                else
                {
                    // A costing error returns only the message list, and the string list from
                    // ProcessCosting is discarded.
                    messageHandlerResponse = new AbstractMessageHandlerResponse("Costing_CostInventory", new OperationResponseListJsonModel(checkCostingOutput.Item2));
                }
            }
            else
            {
                messageHandlerResponse = new AbstractMessageHandlerResponse("Costing_CostInventory", true, "Error: Costing Parameters were null");
            }
            return messageHandlerResponse;
        }

        /// <summary>
        /// Auto-Matching to calculate amounts to apply to Proform Invoices
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Costing_CalculateTotals(JObject jObject)
        {
            Rfms.Core.Api.AbstractMessageHandlerResponse messageHandlerResponse;
            // Reads the costing parameters that the totals calculation runs on.
            Rfms.JsonModel.BusinessLogic.Inventory.InventoryCostingParametersJsonModel jsonModel = this.GetParameter<Rfms.JsonModel.BusinessLogic.Inventory.InventoryCostingParametersJsonModel>(Rfms.Model.Query.ParameterNames.InventoryCostingParameters, jObject, null);
            if (jsonModel != null)
            {
                InventoryCostingParameters invParams = jsonModel.GenerateModel();
                // Guards against GenerateModel returning null, which gets a message distinct from
                // missing input.
                if (invParams != null)
                {
                    // The calculator is created with CostingCallingLocation.Costing as its calling
                    // location. Calculate must run before the JSON model is built from iCost, so
                    // the model reflects the calculated state.
                    CostingCalculateTotals iCost = new CostingCalculateTotals(invParams, Rfms.Model.Flags.CostingCallingLocation.Costing);
                    iCost.Calculate();
                    // No error check follows Calculate, so any request with a usable model gets a
                    // success response carrying the calculator's JSON form.
                    messageHandlerResponse = new AbstractMessageHandlerResponse("Costing_CalculateTotals", false, new CostingCalculateTotalsJsonModel(iCost));
                }
                else
                {
                    messageHandlerResponse = new AbstractMessageHandlerResponse("Costing_CalculateTotals", true, "Error: Costing_CalculateTotals - Can not generate model");
                }
            }
            else
            {
                messageHandlerResponse = new AbstractMessageHandlerResponse("Costing_CalculateTotals", true, "Error: Costing_CalculateTotals - Costing Parameters were null");
            }
            return messageHandlerResponse;
        }





        /// <summary>
        /// Builds auto-match costing parameters for one invoice and returns them as JSON.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Costing_AutoMatch(JObject jObject)
        {
            AbstractMessageHandlerResponse messageHandlerResponse;
            // The invoice key defaults to 0, and only positive values go on to
            // BuildAutoMatchOjbect.
            int invoice_seqnum = GetParameter(Rfms.Model.Query.ParameterNames.InvoiceSeqnum, jObject, 0);
            if (invoice_seqnum > 0)
            {
                // BuildAutoMatchOjbect builds a complete InventoryCostingParameters for the
                // invoice. On success that object is what the caller receives.
                Tuple<InventoryCostingParameters, OperationResponseList> outParams = CostingProcess.BuildAutoMatchOjbect(invoice_seqnum);
                if (!outParams.Item2.IsError)
                {
                    InventoryCostingParametersJsonModel outParamsJM = new InventoryCostingParametersJsonModel(outParams.Item1);
                    messageHandlerResponse = new AbstractMessageHandlerResponse("Costing_AutoMatch", false, outParamsJM);
                }
                else
                {
                    // The error path passes the OperationResponseList itself as the payload, with
                    // the error flag set to true.
                    messageHandlerResponse = new AbstractMessageHandlerResponse("Costing_AutoMatch", true, outParams.Item2);
                }
            }
            else
            {
                // Zero and negative keys both end up here, although the message names only 0.
                messageHandlerResponse = new AbstractMessageHandlerResponse("Costing_AutoMatch", true, "Error: Costing_AutoMatch - Invoice Seqnum is 0");
            }
            return messageHandlerResponse;
        }

        /// <summary>Are POs Auto-Match eligible</summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Costing_IsAutoMatchEligible(JObject jObject)
        {
            AbstractMessageHandlerResponse messageHandlerResponse;
            // Reads a list of integer keys under ListAPSeqNums. The typed null default lets null
            // and empty input be reported separately.
            List<int> AP_SeqNums = GetParameter(Rfms.Model.Query.ParameterNames.ListAPSeqNums, jObject, (List<int>)null);
            if (AP_SeqNums != null)
            {
                // A null list and an empty list are rejected with different messages, and
                // FindValidAutoMatch runs only for a non-empty list.
                if (AP_SeqNums.Count > 0)
                {
                    List<CostingAutoMatchEligible> outAM = CostingProcess.FindValidAutoMatch(AP_SeqNums);
                    // An empty eligibility result is returned with the error flag true and a
                    // "Message:" text rather than as an empty list, so callers must treat that
                    // flag as "nothing eligible".
                    if (outAM.Count > 0)
                    {
                        // ListToJson converts the eligible entries into JSON models in one call.
                        List<CostingAutoMatchEligibleJsonModel> outAMM = CostingAutoMatchEligibleJsonModel.ListToJson(outAM);
                        messageHandlerResponse = new AbstractMessageHandlerResponse("Costing_IsAutoMatchEligible", false, outAMM);
                    }
                    else
                    {
                        messageHandlerResponse = new AbstractMessageHandlerResponse("Costing_IsAutoMatchEligible", true, "Message: Costing.IsAutoMatchValid - No matched returned");
                    }
                }
                else
                {
                    messageHandlerResponse = new AbstractMessageHandlerResponse("Costing_IsAutoMatchEligible", true, "Error: Costing.IsAutoMatchValid - Invoice Seqnum list count is 0");
                }
            }
            else
            {
                messageHandlerResponse = new AbstractMessageHandlerResponse("Costing_IsAutoMatchEligible", true, "Error: Costing.IsAutoMatchValid - Invoice Seqnum list is null");
            }
            return messageHandlerResponse;
        }


        #endregion


        #region Costing Direct Post

        /// <summary>Generates a Payable upon Posting a PVS</summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Costing_DirectPostGeneratePayable(JObject jObject)
        {
            AbstractMessageHandlerResponse messageHandlerResponse = null;
            // This empty object is replaced by GenerateModel whenever the model is present, and it
            // is not used on the null path.
            InventoryCostingParameters invParams = new InventoryCostingParameters();
            Rfms.JsonModel.BusinessLogic.Inventory.InventoryCostingParametersJsonModel jm = GetParameter(Rfms.Model.Query.ParameterNames.InventoryCostingParameters, jObject, (Rfms.JsonModel.BusinessLogic.Inventory.InventoryCostingParametersJsonModel)null);
            if (jm != null)
            {
                invParams = jm.GenerateModel();
                // DirectPost is set after GenerateModel, so it is true whatever the client sent.
                // Apart from this flag and the response name, the steps match
                // Costing_GeneratePayableForCosting.
                invParams.DirectPost = true;
                Tuple<Payable, OperationResponseList> genP = CostingGeneratePayable.GenerateAP(invParams);
                if (genP != null)
                {
                    if (!genP.Item2.IsError)
                    {
                        // As in the non-direct handler, the payable is attached to the parameters,
                        // and the whole object is returned so the caller can send it on.
                        invParams.Payable = genP.Item1;
                        messageHandlerResponse = new AbstractMessageHandlerResponse("Costing_DirectPostGeneratePayable", false, new InventoryCostingParametersJsonModel(invParams));
                    }
                    else
                    {
                        messageHandlerResponse = new AbstractMessageHandlerResponse("Costing_DirectPostGeneratePayable", new OperationResponseListJsonModel(genP.Item2));
                    }
                }
                else
                {
                    messageHandlerResponse = new AbstractMessageHandlerResponse("Costing_DirectPostGeneratePayable", true, "Error: CostingGeneratePayable.GenerateAP returned a null");
                }
            }
            else
            {
                messageHandlerResponse = new AbstractMessageHandlerResponse("Costing_DirectPostGeneratePayable", true, "Error: Costing Parameters were null");
            }
            return messageHandlerResponse;
        }

        /// <summary>Costing for matched PIs</summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Costing_DirectPostPostPayable(JObject jObject)
        {
            AbstractMessageHandlerResponse messageHandlerResponse = null;
            // Reads the same parameters object as the direct-post payable handler.
            InventoryCostingParametersJsonModel jm = GetParameter(Rfms.Model.Query.ParameterNames.InventoryCostingParameters, jObject, (InventoryCostingParametersJsonModel)null);
            if (jm != null)
            {
                InventoryCostingParameters invParams = jm.GenerateModel();
                // DirectPost is forced to true after GenerateModel, overriding the client value
                // before DirectPostPostPayable runs.
                invParams.DirectPost = true;
                // DirectPostPostPayable returns only messages. Success therefore returns an empty
                // CostingProcessResponseJsonModel, and failure returns the messages.
                OperationResponseList directPostResponse = InventoryCosting.DirectPostPostPayable(invParams);
                if (!directPostResponse.IsError)
                {
                    messageHandlerResponse = new AbstractMessageHandlerResponse("Costing_DirectPostPostPayable", false, new CostingProcessResponseJsonModel());
                }
                else
                {
                    messageHandlerResponse = new AbstractMessageHandlerResponse("Costing_DirectPostPostPayable", new OperationResponseListJsonModel(directPostResponse));
                }
            }
            else
            {
                messageHandlerResponse = new AbstractMessageHandlerResponse("Costing_DirectPostPostPayable", true, "Error: Costing Parameters were null");
            }
            return messageHandlerResponse;
        }
        #endregion


        #region InventoryAdjustment

        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Inventory_InventoryAdjustmentTypes(JObject jObject)
        {
            // OnlyVisibleRecords defaults to true and is passed to AdjustmentType.List. The
            // resulting types are converted with ToJsonModel, and the response is always a
            // success.
            List<AdjustmentTypeJsonModel> records = Rfms.JsonModel.Common.AdjustmentTypeJsonModel.ToJsonModel(Rfms.Model.Common.AdjustmentType.List(GetParameter(Rfms.Model.Query.ParameterNames.OnlyVisibleRecords, jObject, true)));
            return new AbstractMessageHandlerResponse("Inventory_InventoryAdjustmentTypes", false, records);
        }

        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Inventory_InventoryAdjustments(JObject jObject)
        {
            // Accumulator that starts as a non-error New list and receives GenerateAdjustments'
            // results through AddResults.
            OperationResponseList response = new OperationResponseList(ModelOperation.New, false, "InventoryAdjustments");
            // The adjustment parameters are read directly as the InventoryAdjustmentParameters
            // domain type, with no JSON model conversion step.
            InventoryAdjustmentParameters invAdjParams = GetParameter(Rfms.Model.Query.ParameterNames.AdjustmentSelectedParams, jObject, (InventoryAdjustmentParameters)null);
            // The adjustments object is built from whatever GetParameter returned, before the null
            // check that follows.
            InventoryAdjustments iAdj = new InventoryAdjustments(invAdjParams);
            if (invAdjParams != null)
            {
                // Adjustments are generated only when the accounting settings report the
                // adjustment date's period as not closed. A closed period returns an error without
                // calling GenerateAdjustments.
                if (!Rfms.Database.DbLogon.SystemConfiguration.AccountingSettings.PeriodClosed(invAdjParams.AdjustmentDate))
                {
                    // GenerateAdjustments' messages are merged into the accumulator, and the
                    // merged list decides success or error.
                    response.AddResults(iAdj.GenerateAdjustments());
                    if (!response.IsError)
                    {
                        // On success the raw OperationResponseList is the payload. The error
                        // branch wraps it in an OperationResponseListJsonModel instead.
                        return new AbstractMessageHandlerResponse("Inventory_InventoryAdjustments", false, response);
                    }
                    else
                    {
                        return new AbstractMessageHandlerResponse("Inventory_InventoryAdjustments", true, new OperationResponseListJsonModel(response));
                    }
                }
                else
                {
                    return new AbstractMessageHandlerResponse("Inventory_InventoryAdjustments", true, "Error: Adjustment Date cannot be in closed GL period");
                }
            }
            else
            {
                return new AbstractMessageHandlerResponse("Inventory_InventoryAdjustments", true, "Error: Adjustment Parameters were null");
            }
        }

        #endregion


        #region Consolidate


        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Inventory_GetConsolidateList(JObject jObject)
        {
            AbstractMessageHandlerResponse messageHandlerResponse = null;
            // The consolidation request is read under the ComponentGetInformation parameter name.
            ConsolidateGetInventoryJsonModel incCons = GetParameter(Rfms.Model.Query.ParameterNames.ComponentGetInformation, jObject, (ConsolidateGetInventoryJsonModel)null);
            if (incCons != null)
            {
                ConsolidateGetInventory consOp = incCons.GenerateModel();
                // Only an exactly empty TargetInventory is rejected by this comparison. A null or
                // whitespace value is not equal to "" and goes on to GetConsolidatableList.
                if (consOp.TargetInventory == "")
                {
                    messageHandlerResponse = new AbstractMessageHandlerResponse("Inventory_GetConsolidateList", new OperationResponseListJsonModel(true, "No TargetInventory data provided"));
                }
                else
                {
                    // GetConsolidatableList is a static method called with the generated model.
                    // Its rows are converted one by one into JSON models in the order returned.
                    List<InventoryDataRow> ConsMfgItems = Rfms.JsonModel.BusinessLogic.Inventory.Consolidate.ConsolidateGetInventory.GetConsolidatableList(consOp);
                    List<InventoryDataRowJsonModel> ConsMfgItemsJ = new List<InventoryDataRowJsonModel>();
                    foreach (InventoryDataRow rec in ConsMfgItems)
                    {
                        ConsMfgItemsJ.Add(new InventoryDataRowJsonModel(rec));
                    }
                    // An empty result is still returned as a success with an empty list.
                    messageHandlerResponse = new AbstractMessageHandlerResponse("Inventory_GetConsolidateList", false, ConsMfgItemsJ);
                }
            }
            else
            {
                messageHandlerResponse = new AbstractMessageHandlerResponse("Inventory_GetConsolidateList", new OperationResponseListJsonModel(true, "No ConsolidateGetInventoryJsonModel provided"));
            }
            return messageHandlerResponse;
        }

        #endregion


        #region Notifications


        #region NotificationSetUp


        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Notifications_SaveSetUpRecord(JObject jObject)
        {
            AbstractMessageHandlerResponse messageHandlerResponse = null;

            // The setup record is read under NotificationSetUpInputData.
            NotificationSetUpJsonModel input = GetParameter(Rfms.Model.Query.ParameterNames.NotificationSetUpInputData, jObject, (NotificationSetUpJsonModel)null);
            if (input != null)
            {
                NotificationSetUp record = input.GenerateModel();
                // A null result from GenerateModel is reported separately from missing input.
                if (record != null)
                {
                    OperationResponseList response = record.Save(false);
                    if (!response.IsError)
                    {
                        // On a successful save, the saved record is echoed back as a new JSON
                        // model.
                        messageHandlerResponse = new AbstractMessageHandlerResponse("Notifications_SaveSetUpRecord", false, new NotificationSetUpJsonModel(record));
                    }
                    else
                    {
                        messageHandlerResponse = new AbstractMessageHandlerResponse("Notifications_SaveSetUpRecord", new OperationResponseListJsonModel(response));
                    }
                }
                else
                {
                    messageHandlerResponse = new AbstractMessageHandlerResponse("Notifications_SaveSetUpRecord", new OperationResponseListJsonModel(true, "could not read notification setup data"));
                }
            }
            else
            {
                messageHandlerResponse = new AbstractMessageHandlerResponse("Notifications_SaveSetUpRecord", new OperationResponseListJsonModel(true, "no set up record provided (null)"));
            }
            return messageHandlerResponse;
        }


        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Notifications_DeleteSetUpRecord(JObject jObject)
        {
            AbstractMessageHandlerResponse messageHandlerResponse = null;

            // The key is read under the InvoiceSeqnum parameter name with 0 as the default. There
            // is no range check: whatever value results goes straight to Get, and only a null
            // result is reported.
            int input = GetParameter(Rfms.Model.Query.ParameterNames.InvoiceSeqnum, jObject, 0);
            NotificationSetUp record = NotificationSetUp.Get(input);
            if (record != null)
            {
                OperationResponseList response = record.Delete(false);
                if (!response.IsError)
                {
                    // A successful delete returns a fixed "deleted" message with the error flag
                    // false instead of Delete's own message list.
                    messageHandlerResponse = new AbstractMessageHandlerResponse("Notifications_DeleteSetUpRecord", new OperationResponseListJsonModel(false, "deleted"));
                }
                else
                {
                    // A failed delete returns Delete's message list so the caller sees the
                    // specific errors.
                    messageHandlerResponse = new AbstractMessageHandlerResponse("Notifications_DeleteSetUpRecord", new OperationResponseListJsonModel(response));
                }
            }
            else
            {
                messageHandlerResponse = new AbstractMessageHandlerResponse("Notifications_DeleteSetUpRecord", new OperationResponseListJsonModel(true, "notifications setup record was not found"));
            }
            return messageHandlerResponse;
        }


        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Notifications_GetSetUpRecord(JObject jObject)
        {
            AbstractMessageHandlerResponse messageHandlerResponse = null;
            // Same key handling as the delete handler: the InvoiceSeqnum name with default 0 and
            // no range check before Get.
            int input = GetParameter(Rfms.Model.Query.ParameterNames.InvoiceSeqnum, jObject, 0);
            NotificationSetUp record = NotificationSetUp.Get(input);
            if (record != null)
            {
                messageHandlerResponse = new AbstractMessageHandlerResponse("Notifications_GetSetUpRecord", false, new NotificationSetUpJsonModel(record));
            }
            else
            {
                messageHandlerResponse = new AbstractMessageHandlerResponse("Notifications_GetSetUpRecord", new OperationResponseListJsonModel(true, "notification set up record was not found"));
            }
            return messageHandlerResponse;
        }

        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Notifications_ListSetUpRecords(JObject jObject)
        {
            AbstractMessageHandlerResponse messageHandlerResponse = null;
            // OnlyVisibleRecords defaults to true and is passed unchanged to
            // NotificationSetUp.List.
            bool input = GetParameter(Rfms.Model.Query.ParameterNames.OnlyVisibleRecords, jObject, true);
            List<NotificationSetUpJsonModel> records = new List<NotificationSetUpJsonModel>();
            foreach (NotificationSetUp record in NotificationSetUp.List(input))
            {
                records.Add(new NotificationSetUpJsonModel(record));
            }
            // Always a success response, even when the list is empty.
            messageHandlerResponse = new AbstractMessageHandlerResponse("Notifications_ListSetUpRecords", false, records);
            return messageHandlerResponse;
        }

        #endregion

        #endregion


        #region OrderEntry


        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse OrderEntry_ReceiptsForCreditCardRefund(JObject jObject)
        {
            AbstractMessageHandlerResponse messageHandlerResponse;
            // The refund search criteria are read under the OrderFind parameter name as a find
            // model.
            ReceiptsForCreditCardRefundFindJsonModel input = GetParameter(Rfms.Model.Query.ParameterNames.OrderFind, jObject, (ReceiptsForCreditCardRefundFindJsonModel)null);
            if (input != null)
            {
                // The invoice number, last four, store and amount come from the find model, with a
                // literal 0 in the second argument position.
                List<ReceiptForRefundDataRow> records = ReceiptForRefundDataRow.List(input.InvoiceNumber, 0, input.LastFour, input.Store, input.Amount);
                List<ReceiptForRefundJsonModel> recordsJ = new List<ReceiptForRefundJsonModel>();
                foreach (ReceiptForRefundDataRow record in records)
                {
                    recordsJ.Add(new ReceiptForRefundJsonModel(record));
                }
                // A search with no matches is still a success with an empty list.
                messageHandlerResponse = new AbstractMessageHandlerResponse("OrderEntry_ReceiptsForCreditCardRefund", false, recordsJ);
            }
            else
            {
                messageHandlerResponse = new AbstractMessageHandlerResponse("OrderEntry_ReceiptsForCreditCardRefund", true, "No Parameters");
            }
            return messageHandlerResponse;
        }


        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse OrderEntry_GetOrder(JObject jObject)
        {
            AbstractMessageHandlerResponse messageHandlerResponse = null;
            // The order number defaults to null. Calculate and Copy default to false and are
            // passed unchanged to the Order constructor.
            string orderNumInput = GetParameter(Rfms.Model.Query.ParameterNames.OrderNumber, jObject, (string)null);
            bool calculate = GetParameter(Rfms.Model.Query.ParameterNames.Calculate, jObject, false);
            bool copy = GetParameter(Rfms.Model.Query.ParameterNames.Copy, jObject, false);
            // Null, empty and whitespace-only order numbers are rejected before any lookup.
            if (!string.IsNullOrWhiteSpace(orderNumInput))
            {
                // The header is fetched by order number with InvoiceType.NonSpecified, and a null
                // result means not found.
                Header header = Header.Get(orderNumInput, InvoiceType.NonSpecified);
                if (header != null)
                {
                    // The Order is built from the fetched header with both flags, and its JSON
                    // model is the success payload.
                    Order order = new Order(header, calculate, copy);
                    messageHandlerResponse = new AbstractMessageHandlerResponse("OrderEntry_GetOrder", false, new OrderJsonModel(order));
                }
                else
                {
                    // The not-found message repeats the order number exactly as the caller
                    // supplied it.
                    messageHandlerResponse = new AbstractMessageHandlerResponse("OrderEntry_GetOrder", new OperationResponseListJsonModel(true, "Order '" + orderNumInput + "' not found"));
                }
            }
            else
            {
                messageHandlerResponse = new AbstractMessageHandlerResponse("OrderEntry_GetOrder", new OperationResponseListJsonModel(true, "No order number provided"));
            }
            return messageHandlerResponse;
        }
        #endregion
    }
}
