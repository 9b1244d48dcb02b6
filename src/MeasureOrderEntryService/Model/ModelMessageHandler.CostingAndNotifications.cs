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

        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Inventory_SoftReserveSaveRecord(JObject jObject)
        {
            AbstractMessageHandlerResponse authResponse = null;
            Rfms.JsonModel.Common.SoftResvJsonModel softresvjsonmodel = GetParameter(Rfms.Model.Query.ParameterNames.InventoryCostingParameters, jObject, (Rfms.JsonModel.Common.SoftResvJsonModel)null);
            if (softresvjsonmodel != null)
            {
                SoftResv record = softresvjsonmodel.GenerateModel();
                OperationResponseList response = record.Save(false);
                if (!response.IsError)
                {
                    authResponse = new AbstractMessageHandlerResponse("Inventory_SoftReserveSaveRecord", false, new SoftResvJsonModel(record));
                }
                else
                {
                    authResponse = new AbstractMessageHandlerResponse("Inventory_SoftReserveSaveRecord", new OperationResponseListJsonModel(response));
                }
            }
            else
            {
                authResponse = new AbstractMessageHandlerResponse("Inventory_SoftReserveSaveRecord", new OperationResponseListJsonModel(true, "No data provided"));
            }
            return authResponse;
        }

        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Inventory_SoftReserveDeleteRecord(JObject jObject)
        {
            AbstractMessageHandlerResponse authResponse = null;
            int input = GetParameter(Rfms.Model.Query.ParameterNames.InvoiceSeqnum, jObject, -1);
            OperationResponseList response = new OperationResponseList(ModelOperation.Delete, true, "SoftResv");
            if (input > 0)
            {
                SoftResv record = SoftResv.Get(input);
                if (record != null)
                {
                    response = record.Delete(false);
                    authResponse = new AbstractMessageHandlerResponse("Inventory_SoftReserveDeleteRecord", new OperationResponseListJsonModel(response));
                }
                else
                {
                    authResponse = new AbstractMessageHandlerResponse("Inventory_SoftReserveDeleteRecord", new OperationResponseListJsonModel(true, "Soft Reserve not found"));
                }
            }
            else
            {
                authResponse = new AbstractMessageHandlerResponse("Inventory_SoftReserveDeleteRecord", new OperationResponseListJsonModel(true, "No data provided"));
            }
            return authResponse;
        }

        #endregion


        #region Costing

        /// <summary>
        /// Lock inventory to in process for costing
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Costing_LockInventory(JObject jObject)
        {
            List<InventoryDataRowJsonModel> inventory = GetParameter(Rfms.Model.Query.ParameterNames.InventoryCostingParameters, jObject, (List<InventoryDataRowJsonModel>)null);
            List<InventoryDataRow> invItems = null;
            if (inventory != null)
            {
                invItems = new List<InventoryDataRow>();
                foreach (InventoryDataRowJsonModel itemJM in inventory)
                {
                    invItems.Add(itemJM.GetModel());
                }
            }
            bool opResponseError = false;
            Tuple<List<InventoryDataRowJsonModel>, OperationResponseList> outputMessages = new Tuple<List<InventoryDataRowJsonModel>, OperationResponseList>(new List<InventoryDataRowJsonModel>(), new OperationResponseList(ModelOperation.View, false, "Costing_LockInventory"));
            if (invItems != null)
            {
                List<InventoryDataRow> refreshedInvItems = InventoryDataRow.RefreshDataRow(invItems);
                if (refreshedInvItems.Count > 0)
                {
                    foreach (InventoryDataRow iDr in refreshedInvItems)
                    {
                        Tuple<InventoryDataRow, OperationResponseList> op = InventoryLocking.LockInventory(iDr);
                        outputMessages.Item1.Add(new InventoryDataRowJsonModel(op.Item1));
                        outputMessages.Item2.AddResults(op.Item2);
                    }
                    if (outputMessages.Item2.IsError)
                    {
                        opResponseError = true;
                    }
                    if (outputMessages != null)
                    {
                        if (!opResponseError)
                        {
                            return new AbstractMessageHandlerResponse("Costing_LockInventory", false, outputMessages.Item1);
                        }
                        else
                        {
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
            Rfms.JsonModel.BusinessLogic.Inventory.InventoryCostingParametersJsonModel jsonModel = this.GetParameter<Rfms.JsonModel.BusinessLogic.Inventory.InventoryCostingParametersJsonModel>(Rfms.Model.Query.ParameterNames.InventoryCostingParameters, jObject, (Rfms.JsonModel.BusinessLogic.Inventory.InventoryCostingParametersJsonModel)null);
            string str;
            if (jsonModel != null)
            {
                InventoryCostingParameters invParams = jsonModel.GenerateModel();
                Tuple<Payable, OperationResponseList> payable = CostingGeneratePayable.GenerateAP(invParams);
                if (payable != null)
                {
                    if (!payable.Item2.IsError)
                    {
                        invParams.Payable = payable.Item1;
                        messageHandlerResponse = new AbstractMessageHandlerResponse("Costing_GeneratePayableForCosting", false, (object)new InventoryCostingParametersJsonModel(invParams));
                    }
                    else
                    {
                        messageHandlerResponse = new AbstractMessageHandlerResponse("Costing_GeneratePayableForCosting", (object)new OperationResponseListJsonModel(payable.Item2));
                    }
                }
                else
                {
                    messageHandlerResponse = new AbstractMessageHandlerResponse("Costing_GeneratePayableForCosting", true, (object)"Error: CostingGeneratePayable.GenerateAP returned a null");
                }
            }
            else
            {
                str = "Error: Costing Parameters were null";
                messageHandlerResponse = new AbstractMessageHandlerResponse("Costing_GeneratePayableForCosting", true, (object)str);
            }
            return messageHandlerResponse;
        }

        /// <summary>Costing for matched PIs</summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Costing_CostInventory(JObject jObject)
        {
            Rfms.Core.Api.AbstractMessageHandlerResponse messageHandlerResponse;
            Rfms.JsonModel.BusinessLogic.Inventory.InventoryCostingParametersJsonModel jsonModel = this.GetParameter<Rfms.JsonModel.BusinessLogic.Inventory.InventoryCostingParametersJsonModel>(Rfms.Model.Query.ParameterNames.InventoryCostingParameters, jObject, (Rfms.JsonModel.BusinessLogic.Inventory.InventoryCostingParametersJsonModel)null);
            string str;
            if (jsonModel != null)
            {
                InventoryCostingParameters invParams = jsonModel.GenerateModel();
                OperationResponseList lockCheckResponse = InventoryCosting.CheckLocks(invParams);
                if (lockCheckResponse.IsError)
                {
                    messageHandlerResponse = new AbstractMessageHandlerResponse("Costing_CostInventory", true, (object)new OperationResponseListJsonModel(lockCheckResponse));
                    return messageHandlerResponse;
                }
                Tuple<List<string>, OperationResponseList> checkCostingOutput = InventoryCosting.ProcessCosting(invParams);
                if (!checkCostingOutput.Item2.IsError)
                {
                    messageHandlerResponse = new AbstractMessageHandlerResponse("Costing_CostInventory", false, (object)new CostingProcessResponseJsonModel(checkCostingOutput.Item1));
                    InventoryCosting.UnLockCosting(invParams);
                }
                else
                {
                    messageHandlerResponse = new AbstractMessageHandlerResponse("Costing_CostInventory", (object)new OperationResponseListJsonModel(checkCostingOutput.Item2));
                }
            }
            else
            {
                str = "Error: Costing Parameters were null";
                messageHandlerResponse = new AbstractMessageHandlerResponse("Costing_CostInventory", true, (object)str);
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
            Rfms.JsonModel.BusinessLogic.Inventory.InventoryCostingParametersJsonModel jsonModel = this.GetParameter<Rfms.JsonModel.BusinessLogic.Inventory.InventoryCostingParametersJsonModel>(Rfms.Model.Query.ParameterNames.InventoryCostingParameters, jObject, (Rfms.JsonModel.BusinessLogic.Inventory.InventoryCostingParametersJsonModel)null);
            string str;
            if (jsonModel != null)
            {
                InventoryCostingParameters invParams = jsonModel.GenerateModel();
                if (invParams != null)
                {
                    CostingCalculateTotals iCost = new CostingCalculateTotals(invParams, Rfms.Model.Flags.CostingCallingLocation.Costing);
                    iCost.Calculate();
                    messageHandlerResponse = new AbstractMessageHandlerResponse("Costing_CalculateTotals", false, (object)new CostingCalculateTotalsJsonModel(iCost));
                }
                else
                {
                    messageHandlerResponse = new AbstractMessageHandlerResponse("Costing_CalculateTotals", true, (object)"Error: Costing_CalculateTotals - Can not generate model");
                }
            }
            else
            {
                str = "Error: Costing_CalculateTotals - Costing Parameters were null";
                messageHandlerResponse = new AbstractMessageHandlerResponse("Costing_CalculateTotals", true, (object)str);
            }
            return messageHandlerResponse;
        }





        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Costing_AutoMatch(JObject jObject)
        {
            AbstractMessageHandlerResponse authResponse;
            int invoice_seqnum = GetParameter(Rfms.Model.Query.ParameterNames.InvoiceSeqnum, jObject, 0);
            if (invoice_seqnum > 0)
            {
                Tuple<InventoryCostingParameters, OperationResponseList> outParams = CostingProcess.BuildAutoMatchOjbect(invoice_seqnum);
                if (!outParams.Item2.IsError)
                {
                    InventoryCostingParametersJsonModel outParamsJM = new InventoryCostingParametersJsonModel(outParams.Item1);
                    authResponse = new AbstractMessageHandlerResponse("Costing_AutoMatch", false, outParamsJM);
                }
                else
                {
                    authResponse = new AbstractMessageHandlerResponse("Costing_AutoMatch", true, outParams.Item2);
                }
            }
            else
            {
                authResponse = new AbstractMessageHandlerResponse("Costing_AutoMatch", true, "Error: Costing_AutoMatch - Invoice Seqnum is 0");
            }
            return authResponse;
        }

        /// <summary>Are POs Auto-Match eligible</summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Costing_IsAutoMatchEligible(JObject jObject)
        {
            AbstractMessageHandlerResponse authResponse;
            List<int> AP_SeqNums = GetParameter(Rfms.Model.Query.ParameterNames.ListAPSeqNums, jObject, (List<int>)null);
            if (AP_SeqNums != null)
            {
                if (AP_SeqNums.Count > 0)
                {
                    List<CostingAutoMatchEligible> outAM = CostingProcess.FindValidAutoMatch(AP_SeqNums);
                    if (outAM.Count > 0)
                    {
                        List<CostingAutoMatchEligibleJsonModel> outAMM = CostingAutoMatchEligibleJsonModel.ListToJson(outAM);
                        authResponse = new AbstractMessageHandlerResponse("Costing_IsAutoMatchEligible", false, outAMM);
                    }
                    else
                    {
                        authResponse = new AbstractMessageHandlerResponse("Costing_IsAutoMatchEligible", true, "Message: Costing.IsAutoMatchValid - No matched returned");
                    }
                }
                else
                {
                    authResponse = new AbstractMessageHandlerResponse("Costing_IsAutoMatchEligible", true, "Error: Costing.IsAutoMatchValid - Invoice Seqnum list count is 0");
                }
            }
            else
            {
                authResponse = new AbstractMessageHandlerResponse("Costing_IsAutoMatchEligible", true, "Error: Costing.IsAutoMatchValid - Invoice Seqnum list is null");
            }
            return authResponse;
        }


        #endregion


        #region Costing Py Post

        /// <summary>Generates a Payable upon Posting a PVS</summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Costing_DirectPostGeneratePayable(JObject jObject)
        {
            AbstractMessageHandlerResponse authResponse = null;
            InventoryCostingParameters invParams = new InventoryCostingParameters();
            Rfms.JsonModel.BusinessLogic.Inventory.InventoryCostingParametersJsonModel jm = GetParameter(Rfms.Model.Query.ParameterNames.InventoryCostingParameters, jObject, (Rfms.JsonModel.BusinessLogic.Inventory.InventoryCostingParametersJsonModel)null);
            if (jm != null)
            {
                invParams = jm.GenerateModel();
                invParams.DirectPost = true;
                Tuple<Payable, OperationResponseList> genP = CostingGeneratePayable.GenerateAP(invParams);
                if (genP != null)
                {
                    if (!genP.Item2.IsError)
                    {
                        invParams.Payable = genP.Item1;
                        authResponse = new AbstractMessageHandlerResponse("Costing_DirectPostGeneratePayable", false, new InventoryCostingParametersJsonModel(invParams));
                    }
                    else
                    {
                        authResponse = new AbstractMessageHandlerResponse("Costing_DirectPostGeneratePayable", new OperationResponseListJsonModel(genP.Item2));
                    }
                }
                else
                {
                    authResponse = new AbstractMessageHandlerResponse("Costing_DirectPostGeneratePayable", true, "Error: CostingGeneratePayable.GenerateAP returned a null");
                }
            }
            else
            {
                authResponse = new AbstractMessageHandlerResponse("Costing_DirectPostGeneratePayable", true, "Error: Costing Parameters were null");
            }
            return authResponse;
        }

        /// <summary>Costing for matched PIs</summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Costing_DirectPostPostPayable(JObject jObject)
        {
            AbstractMessageHandlerResponse authResponse = null;
            InventoryCostingParametersJsonModel jm = GetParameter(Rfms.Model.Query.ParameterNames.InventoryCostingParameters, jObject, (InventoryCostingParametersJsonModel)null);
            if (jm != null)
            {
                InventoryCostingParameters invParams = jm.GenerateModel();
                invParams.DirectPost = true;
                OperationResponseList pyPostResponse = InventoryCosting.DirectPostPostPayable(invParams);
                if (!pyPostResponse.IsError)
                {
                    authResponse = new AbstractMessageHandlerResponse("Costing_DirectPostPostPayable", false, new CostingProcessResponseJsonModel());
                }
                else
                {
                    authResponse = new AbstractMessageHandlerResponse("Costing_DirectPostPostPayable", new OperationResponseListJsonModel(pyPostResponse));
                }
            }
            else
            {
                authResponse = new AbstractMessageHandlerResponse("Costing_DirectPostPostPayable", true, "Error: Costing Parameters were null");
            }
            return authResponse;
        }
        #endregion


        #region InventoryAdjustment

        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Inventory_InventoryAdjustmentTypes(JObject jObject)
        {
            List<AdjustmentTypeJsonModel> records = Rfms.JsonModel.Common.AdjustmentTypeJsonModel.ToJsonModel(Rfms.Model.Common.AdjustmentType.List(GetParameter(Rfms.Model.Query.ParameterNames.OnlyVisibleRecords, jObject, true)));
            return new AbstractMessageHandlerResponse("Inventory_InventoryAdjustmentTypes", false, records);
        }

        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Inventory_InventoryAdjustments(JObject jObject)
        {
            OperationResponseList response = new OperationResponseList(ModelOperation.New, false, "InventoryAdjustments");
            InventoryAdjustmentParameters invAdjParams = GetParameter(Rfms.Model.Query.ParameterNames.AdjustmentSelectedParams, jObject, (InventoryAdjustmentParameters)null);
            InventoryAdjustments iAdj = new InventoryAdjustments(invAdjParams);
            if (invAdjParams != null)
            {
                if (!Rfms.Database.DbLogon.SystemConfiguration.AccountingSettings.PeriodClosed(invAdjParams.AdjustmentDate))
                {
                    response.AddResults(iAdj.GenerateAdjustments());
                    if (!response.IsError)
                    {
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
            AbstractMessageHandlerResponse NonDefault = null;
            ConsolidateGetInventoryJsonModel incCons = GetParameter(Rfms.Model.Query.ParameterNames.ComponentGetInformation, jObject, (ConsolidateGetInventoryJsonModel)null);
            if (incCons != null)
            {
                ConsolidateGetInventory consOp = incCons.GenerateModel();
                if (consOp.TargetInventory == "")
                {
                    NonDefault = new AbstractMessageHandlerResponse("Inventory_GetConsolidateList", new OperationResponseListJsonModel(true, "No TargetInventory data provided"));
                }
                else
                {
                    List<InventoryDataRow> ConsMfgItems = Rfms.JsonModel.BusinessLogic.Inventory.Consolidate.ConsolidateGetInventory.GetConsolidatableList(consOp);
                    List<InventoryDataRowJsonModel> ConsMfgItemsJ = new List<InventoryDataRowJsonModel>();
                    foreach (InventoryDataRow rec in ConsMfgItems)
                    {
                        ConsMfgItemsJ.Add(new InventoryDataRowJsonModel(rec));
                    }
                    NonDefault = new AbstractMessageHandlerResponse("Inventory_GetConsolidateList", false, ConsMfgItemsJ);
                }
            }
            else
            {
                NonDefault = new AbstractMessageHandlerResponse("Inventory_GetConsolidateList", new OperationResponseListJsonModel(true, "No ConsolidateGetInventoryJsonModel provided"));
            }
            return NonDefault;
        }

        #endregion


        #region Notifications


        #region NotificationSetUp


        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Notifications_SaveSetUpRecord(JObject jObject)
        {
            AbstractMessageHandlerResponse authResponse = null;

            NotificationSetUpJsonModel input = GetParameter(Rfms.Model.Query.ParameterNames.NotificationSetUpInputData, jObject, (NotificationSetUpJsonModel)null);
            if (input != null)
            {
                NotificationSetUp record = input.GenerateModel();
                if (record != null)
                {
                    OperationResponseList response = record.Save(false);
                    if (!response.IsError)
                    {
                        authResponse = new AbstractMessageHandlerResponse("Notifications_SaveSetUpRecord", false, new NotificationSetUpJsonModel(record));
                    }
                    else
                    {
                        authResponse = new AbstractMessageHandlerResponse("Notifications_SaveSetUpRecord", new OperationResponseListJsonModel(response));
                    }
                }
                else
                {
                    authResponse = new AbstractMessageHandlerResponse("Notifications_SaveSetUpRecord", new OperationResponseListJsonModel(true, "could not read notification setup data"));
                }
            }
            else
            {
                authResponse = new AbstractMessageHandlerResponse("Notifications_SaveSetUpRecord", new OperationResponseListJsonModel(true, "no set up record provided (null)"));
            }
            return authResponse;
        }


        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Notifications_DeleteSetUpRecord(JObject jObject)
        {
            AbstractMessageHandlerResponse authResponse = null;

            int input = GetParameter(Rfms.Model.Query.ParameterNames.InvoiceSeqnum, jObject, 0);
            NotificationSetUp record = NotificationSetUp.Get(input);
            if (record != null)
            {
                OperationResponseList response = record.Delete(false);
                if (!response.IsError)
                {
                    authResponse = new AbstractMessageHandlerResponse("Notifications_DeleteSetUpRecord", new OperationResponseListJsonModel(false, "deleted"));
                }
                else
                {
                    authResponse = new AbstractMessageHandlerResponse("Notifications_DeleteSetUpRecord", new OperationResponseListJsonModel(response));
                }
            }
            else
            {
                authResponse = new AbstractMessageHandlerResponse("Notifications_DeleteSetUpRecord", new OperationResponseListJsonModel(true, "notifications setup record was not found"));
            }
            return authResponse;
        }


        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Notifications_GetSetUpRecord(JObject jObject)
        {
            AbstractMessageHandlerResponse authResponse = null;
            int input = GetParameter(Rfms.Model.Query.ParameterNames.InvoiceSeqnum, jObject, 0);
            NotificationSetUp record = NotificationSetUp.Get(input);
            if (record != null)
            {
                authResponse = new AbstractMessageHandlerResponse("Notifications_GetSetUpRecord", false, new NotificationSetUpJsonModel(record));
            }
            else
            {
                authResponse = new AbstractMessageHandlerResponse("Notifications_GetSetUpRecord", new OperationResponseListJsonModel(true, "notification set up record was not found"));
            }
            return authResponse;
        }

        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Notifications_ListSetUpRecords(JObject jObject)
        {
            AbstractMessageHandlerResponse authResponse = null;
            bool input = GetParameter(Rfms.Model.Query.ParameterNames.OnlyVisibleRecords, jObject, true);
            List<NotificationSetUpJsonModel> records = new List<NotificationSetUpJsonModel>();
            foreach (NotificationSetUp record in NotificationSetUp.List(input))
            {
                records.Add(new NotificationSetUpJsonModel(record));
            }
            authResponse = new AbstractMessageHandlerResponse("Notifications_ListSetUpRecords", false, records);
            return authResponse;
        }

        #endregion

        #endregion


        #region OrderEntry


        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse OrderEntry_ReceiptsForCreditCardRefund(JObject jObject)
        {
            AbstractMessageHandlerResponse authResponse;
            ReceiptsForCreditCardRefundFindJsonModel input = GetParameter(Rfms.Model.Query.ParameterNames.OrderFind, jObject, (ReceiptsForCreditCardRefundFindJsonModel)null);
            if (input != null)
            {
                List<ReceiptForRefundDataRow> records = ReceiptForRefundDataRow.List(input.InvoiceNumber, 0, input.LastFour, input.Store, input.Amount);
                List<ReceiptForRefundJsonModel> recordsJ = new List<ReceiptForRefundJsonModel>();
                foreach (ReceiptForRefundDataRow record in records)
                {
                    recordsJ.Add(new ReceiptForRefundJsonModel(record));
                }
                authResponse = new AbstractMessageHandlerResponse("OrderEntry_ReceiptsForCreditCardRefund", false, recordsJ);
            }
            else
            {
                authResponse = new AbstractMessageHandlerResponse("OrderEntry_ReceiptsForCreditCardRefund", true, "No Parameters");
            }
            return authResponse;
        }


        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse OrderEntry_GetOrder(JObject jObject)
        {
            AbstractMessageHandlerResponse authResponse = null;
            string orderNumInput = GetParameter(Rfms.Model.Query.ParameterNames.OrderNumber, jObject, (string)null);
            bool calculate = GetParameter(Rfms.Model.Query.ParameterNames.Calculate, jObject, false);
            bool copy = GetParameter(Rfms.Model.Query.ParameterNames.Copy, jObject, false);
            if (!string.IsNullOrWhiteSpace(orderNumInput))
            {
                Header header = Header.Get(orderNumInput, InvoiceType.NonSpecified);
                if (header != null)
                {
                    Order order = new Order(header, calculate, copy);
                    authResponse = new AbstractMessageHandlerResponse("OrderEntry_GetOrder", false, new OrderJsonModel(order));
                }
                else
                {
                    authResponse = new AbstractMessageHandlerResponse("OrderEntry_GetOrder", new OperationResponseListJsonModel(true, "Order '" + orderNumInput + "' not found"));
                }
            }
            else
            {
                authResponse = new AbstractMessageHandlerResponse("OrderEntry_GetOrder", new OperationResponseListJsonModel(true, "No order number provided"));
            }
            return authResponse;
        }
        #endregion
    }
}
