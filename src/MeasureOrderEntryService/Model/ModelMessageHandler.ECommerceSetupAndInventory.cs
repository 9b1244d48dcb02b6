/*
 * Message handlers for e-commerce communication and web service setup records, vendor and account
 * number lists, and inventory, roll, purchase order, location history and soft reserve lookups and
 * updates. Each handler is marked with MessageHandlerMethod, takes the request as a JObject and
 * reads its inputs with GetParameter, passing a default for each value. It then loads or builds an
 * Rfms model, calls that model's query, save, delete or status operation, and wraps the result in
 * a JSON model inside an AbstractMessageHandlerResponse labelled with the handler's own name.
 * Failures that the code checks for are returned as error responses, either an
 * OperationResponseListJsonModel with its error flag set or the overload taking a flag and text.
 * The handlers share no state, and only the purchase order save checks a record lock before it
 * writes.
 */
using Newtonsoft.Json.Linq;
using Rfms.Core.Api;
using Rfms.JsonModel;
using Rfms.Model;
using Rfms.Model.Find;
using Rfms.Model.Query;
using Rfms.Model.Validation;
using System;
using System.Collections.Generic;
using static Rfms.Database.DbLogon;
using Rfms.JsonModel.Common;

namespace MeasureOrderEntryService.Model
{
    public partial class ModelMessageHandler : IMessageHandler
    {
        /// <summary>
        /// Update a specific comm setup record
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse ECommerce_CommunicationSetupSaveRecord(JObject jObject)
        {
            // Every branch below assigns rt, so the method has a single return at the end.
            AbstractMessageHandlerResponse rt = null;

            // The setup record arrives as JSON under JsonRequestRfmsData, and null is the default,
            // so a request without it takes the final else branch.
            Rfms.JsonModel.Composite.ECCommunicationSetupJsonModel commSetupJsonModel = GetParameter<Rfms.JsonModel.Composite.ECCommunicationSetupJsonModel>(ParameterNames.JsonRequestRfmsData, jObject, null);

            if (commSetupJsonModel != null)
            {
                // GenerateModel turns the JSON model into the domain record, and a null result is
                // reported as "not found" rather than as a bad request.
                Rfms.Model.Composite.ECCommunicationSetup commSetup = commSetupJsonModel.GenerateModel();

                if (commSetup != null)
                {
                    // The save result decides which response is built: the refreshed record on
                    // success, or the save's own messages on error.
                    Rfms.Model.OperationResponseList saveResponse = commSetup.Save(false);

                    if (!saveResponse.IsError)
                    {
                        // Refresh is only reached after a save without error, and the refreshed
                        // commSetup, not the incoming JSON, is what gets serialized back to the
                        // caller.
                        commSetup.Refresh();

                        rt = new AbstractMessageHandlerResponse("ECommerce_CommunicationSetupSaveRecord", false, new Rfms.JsonModel.Composite.ECCommunicationSetupJsonModel(commSetup));
                    }
                    else
                    {
                        // On error the full save response list is passed through, so the caller
                        // sees every message the save produced.
                        rt = new AbstractMessageHandlerResponse("ECommerce_CommunicationSetupSaveRecord", new OperationResponseListJsonModel(saveResponse));
                    }

                }
                else
                {
                    rt = new AbstractMessageHandlerResponse("ECommerce_CommunicationSetupSaveRecord", new OperationResponseListJsonModel(true, "ECCommunicationSetup record was not found"));
                }
            }
            else
            {
                rt = new AbstractMessageHandlerResponse("ECommerce_CommunicationSetupSaveRecord", new OperationResponseListJsonModel(true, "No ECCommunicationSetup record provided (null)"));
            }


            return rt;
        }

        /// <summary>
        /// Delete a specific comm setup record
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse ECommerce_CommunicationSetupDeleteRecord(JObject jObject)
        {
            AbstractMessageHandlerResponse rt = null;

            // Seqnum defaults to 0 and goes straight to Get with no range check, so a missing key
            // relies on Get returning null to reach the not-found branch.
            Rfms.Model.Composite.ECCommunicationSetup commSetup = Rfms.Model.Composite.ECCommunicationSetup.Get(GetParameter<int>(ParameterNames.Seqnum, jObject, 0));

            if (commSetup != null)
            {
                // Unlike the web service setup delete, this loads the record first and deletes
                // through the instance.
                OperationResponseList response = commSetup.Delete(true);

                if (!response.IsError)
                {
                    // On success the delete's own response list is dropped and a fixed
                    // confirmation message is returned instead.
                    rt = new AbstractMessageHandlerResponse("ECommerce_CommunicationSetupDeleteRecord", new OperationResponseListJsonModel(false, "Deleted ECCommunicationSetup record"));
                }
                else
                {
                    rt = new AbstractMessageHandlerResponse("ECommerce_CommunicationSetupDeleteRecord", new OperationResponseListJsonModel(response));
                }
            }
            else
            {
                rt = new AbstractMessageHandlerResponse("ECommerce_CommunicationSetupDeleteRecord", new OperationResponseListJsonModel(true, "ECCommunicationSetup record was not found"));
            }
            return rt;
        }

        /// <summary>
        /// Delete a specific web service setup record by passing in the key
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse ECommerce_WebServiceSetupDeleteRecord(JObject jObject)
        {
            AbstractMessageHandlerResponse rt = null;
            // Seqnum defaults to 0 when the key is absent.
            int seqnum = GetParameter<int>(ParameterNames.Seqnum, jObject, 0);

            // The guard rejects both the 0 default and negative keys before any delete is
            // attempted, for example seqnum -3 returns "seqnum is not valid".
            if (seqnum > 0)
            {
                // The delete goes through the static Delete by key, without loading the record
                // first.
                OperationResponseList response = Rfms.Model.Composite.ECWebServiceSetup.Delete(seqnum);

                // The delete response is wrapped whether or not it holds an error, so the caller
                // reads success or failure from the wrapped list itself.
                rt = new AbstractMessageHandlerResponse("ECommerce_WebServiceSetupDeleteRecord", new OperationResponseListJsonModel(response));
            }
            else
            {
                rt = new AbstractMessageHandlerResponse("ECommerce_WebServiceSetupDeleteRecord", true, "seqnum is not valid");
            }
            return rt;
        }

        /// <summary>
        /// Get a list of web service setup records
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse ECommerce_WebServiceSetupList(JObject jObject)
        {
            AbstractMessageHandlerResponse rt = null;


            // A null from List is treated as a retrieval error, while an empty list still succeeds
            // and returns an empty array.
            List<Rfms.Model.Composite.ECWebServiceSetup> configs = Rfms.Model.Composite.ECWebServiceSetup.List();


            if (configs != null)
            {
                // Each domain record is copied into its own JSON model, preserving the order that
                // List returned.
                List<Rfms.JsonModel.Composite.ECWebServiceSetupJsonModel> model = new List<Rfms.JsonModel.Composite.ECWebServiceSetupJsonModel>();
                foreach (Rfms.Model.Composite.ECWebServiceSetup current in configs)
                {
                    model.Add(new Rfms.JsonModel.Composite.ECWebServiceSetupJsonModel(current));
                }
                rt = new AbstractMessageHandlerResponse("ECommerce_WebServiceSetupList", false, model);
            }
            else
            {
                rt = new AbstractMessageHandlerResponse("ECommerce_WebServiceSetupList", true, "error while retrieving WebServiceSetupList");
            }

            return rt;
        }

        /// <summary>
        /// Saves an EC Web Setup
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse ECommerce_WebServiceSetupSave(JObject jObject)
        {
            AbstractMessageHandlerResponse rt = null;

            // A null here covers an absent payload and leads to the "error deserializing json
            // request" branch.
            Rfms.JsonModel.Composite.ECWebServiceSetupJsonModel webSetJsonModel = GetParameter<Rfms.JsonModel.Composite.ECWebServiceSetupJsonModel>(ParameterNames.JsonRequestRfmsData, jObject, null);

            if (webSetJsonModel != null)
            {
                // A null from GenerateModel is reported as not being able to find the setup in the
                // request.
                Rfms.Model.Composite.ECWebServiceSetup webSetup = webSetJsonModel.GenerateModel();
                if (webSetup != null)
                {
                    // Validation runs before any save, and the operation passed to it depends on
                    // whether the record is already stored: Update if ExistsInDatabase is true,
                    // Insert otherwise.
                    IDataValidator validator = webSetup.GetDataValidator();
                    ModelOperation operation = webSetup.ExistsInDatabase ? ModelOperation.Update : ModelOperation.Insert;
                    ValidationResultList valresults = validator.Validate(operation);
                    if (!valresults.IsError)
                    {
                        
                        // Only reached when validation reports no error, and the save response is
                        // returned as-is without refreshing or returning the record.
                        Rfms.Model.OperationResponseList saveResponse = webSetup.Save(true);
                        rt = new AbstractMessageHandlerResponse("ECommerce_WebServiceSetupSave", new OperationResponseListJsonModel(saveResponse));
                    }
                    else
                    {
                        // Validation messages are returned instead of a save result, and nothing
                        // has been written at this point.
                        rt = new AbstractMessageHandlerResponse("ECommerce_WebServiceSetupSave", true, valresults.Messages);
                    }

                }
                else
                {
                    rt = new AbstractMessageHandlerResponse("ECommerce_WebServiceSetupSave", true, "could not find the ECWebServiceSetup from the request");
                }
            }
            else
            {
                rt = new AbstractMessageHandlerResponse("ECommerce_WebServiceSetupSave", true, "error deserializing json request");
            }


            return rt;
        }

        /// <summary>
        /// Returns the vendor list as JSON models; IsActive defaults to true, so a request without
        /// it passes true to GetVendors.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Ecommerce_VendorListRecords(JObject jObject)
        {
            List<Rfms.JsonModel.BusinessLogic.ECommerce.Setup.EcommerceVendorListJsonModel> vendorList = Rfms.JsonModel.BusinessLogic.ECommerce.Setup.EcommerceVendorListJsonModel.GetJsonModelList(Rfms.BusinessLogic.ECommerce.Setup.VendorList.GetVendors(GetParameter<bool>(ParameterNames.IsActive, jObject, true)));
            return new AbstractMessageHandlerResponse("Ecommerce_VendorListRecords", false, vendorList);
        }

        /// <summary>
        /// Returns account numbers, always calling GetAccountNumbers with true; nothing from the
        /// request is read.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Ecommerce_AccountNumberListRecords(JObject jObject)
        {
            Rfms.JsonModel.BusinessLogic.ECommerce.Setup.EcommerceAccountNumberListJsonModel accountList = new Rfms.JsonModel.BusinessLogic.ECommerce.Setup.EcommerceAccountNumberListJsonModel(Rfms.Model.Common.EComm.GetAccountNumbers(true));
            return new AbstractMessageHandlerResponse("Ecommerce_AccountNumberListRecords", false, accountList);
        }

        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Inventory_Query(JObject jObject)
        {
            AbstractMessageHandlerResponse rt;
            // The search criteria arrive under InventoryFind, and null is the default, so a
            // request without them gets "No search parameters provided".
            Rfms.JsonModel.Find.InventoryFindJsonModel inventoryFindJsonModel = GetParameter<Rfms.JsonModel.Find.InventoryFindJsonModel>(ParameterNames.InventoryFind, jObject, null);

            if (inventoryFindJsonModel != null)
            {
                List<Rfms.JsonModel.GridDataSources.InventoryDataRowJsonModel> rList = new List<Rfms.JsonModel.GridDataSources.InventoryDataRowJsonModel>();
                // The same converted filter is used both to run the query and, below, to attach to
                // the response.
                InventoryFind inventoryFind = inventoryFindJsonModel.GetModel();

                foreach (Rfms.Model.GridDataSources.InventoryDataRow current in Rfms.Model.GridDataSources.InventoryDataRow.Query(inventoryFind))
                {
                    rList.Add(new Rfms.JsonModel.GridDataSources.InventoryDataRowJsonModel(current));
                }

                rt = new AbstractMessageHandlerResponse("Inventory_Query", false, rList);
                // AddFilter places the applied filter on the response alongside the rows.
                rt.AddFilter(inventoryFind);
            }
            else
            {
                rt = new AbstractMessageHandlerResponse("Inventory_Query", new OperationResponseListJsonModel(true, "No search parameters provided"));
            }
            return rt;
        }

        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Inventory_GetItemInventory(JObject jObject)
        {
            // The item code defaults to an empty string and the branch key is read from Seqnum
            // with a default of 0.
            string itemCode = GetParameter<string>(ParameterNames.ItemCode, jObject, "");
            int branchSeqnum = GetParameter<int>(ParameterNames.Seqnum, jObject, 0);
            // The three flags default to false and are passed in this order to the Inventory
            // constructor, which the roll handler below also uses.
            bool getReservations = GetParameter<bool>(ParameterNames.OrderReservations, jObject, false);
            bool getLocationReservations = GetParameter<bool>(ParameterNames.LocationReservations, jObject, false);
            bool getReceiversForMultipleLocations = GetParameter<bool>(ParameterNames.Receivers, jObject, false);

            // A null lookup falls through to the "Inventory was not found" response after the if.
            Rfms.Model.Common.ItemInventory itemInventory = Rfms.Model.Common.ItemInventory.Get(itemCode, branchSeqnum);
            if (itemInventory != null)
            {
                return new AbstractMessageHandlerResponse("Inventory_GetItemInventory", false, new Rfms.JsonModel.Composite.InventoryJsonModel(new Rfms.Model.Composite.Inventory(itemInventory, getReservations, getLocationReservations, getReceiversForMultipleLocations)));
            }
            return new AbstractMessageHandlerResponse("Inventory_GetItemInventory", new OperationResponseListJsonModel(true, "Inventory was not found"));
        }

        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Inventory_GetItemInventoryHistory(JObject jObject)
        {
            string itemCode = GetParameter<string>(ParameterNames.ItemCode, jObject, "");
            int branchSeqnum = GetParameter<int>(ParameterNames.Seqnum, jObject, 0);
            // FiscalYear defaults to null and is passed to ItemHst.Get unchanged.
            string fiscalYear = GetParameter<string>(ParameterNames.FiscalYear, jObject, null);

            List<Rfms.JsonModel.Composite.InventoryHistoryJsonModel> model = new List<Rfms.JsonModel.Composite.InventoryHistoryJsonModel>();
            List<Rfms.Model.Common.ItemHst> records = Rfms.Model.Common.ItemHst.Get(itemCode, branchSeqnum, fiscalYear);
            // Each ItemHst is wrapped in an InventoryHistory before conversion, so item and roll
            // history share the same JSON shape.
            foreach (Rfms.Model.Common.ItemHst current in records)
            {
                model.Add(new Rfms.JsonModel.Composite.InventoryHistoryJsonModel(new Rfms.Model.Composite.InventoryHistory(current)));
            }
            return new AbstractMessageHandlerResponse("Inventory_GetItemInventoryHistory", false, model);

        }

        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Inventory_GetRollInventory(JObject jObject)
        {
            // Unlike the item lookup, a roll is found by RollId alone, with no branch key.
            string rollId = GetParameter<string>(ParameterNames.RollId, jObject, "");
            bool getReservations = GetParameter<bool>(ParameterNames.OrderReservations, jObject, false);
            bool getLocationReservations = GetParameter<bool>(ParameterNames.LocationReservations, jObject, false);
            bool getReceiversForMultipleLocations = GetParameter<bool>(ParameterNames.Receivers, jObject, false);

            // A null result falls through to the "Inventory was not found" response.
            Rfms.Model.Common.RollInventory rollInventory = Rfms.Model.Common.RollInventory.Get(rollId);
            if (rollInventory != null)
            {
                return new AbstractMessageHandlerResponse("Inventory_GetRollInventory", false, new Rfms.JsonModel.Composite.InventoryJsonModel(new Rfms.Model.Composite.Inventory(rollInventory, getReservations, getLocationReservations, getReceiversForMultipleLocations)));
            }
            return new AbstractMessageHandlerResponse("Inventory_GetRollInventory", new OperationResponseListJsonModel(true, "Inventory was not found"));
        }

        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Inventory_GetRollInventoryHistory(JObject jObject)
        {
            string rollId = GetParameter<string>(ParameterNames.RollId, jObject, "");
            string fiscalYear = GetParameter<string>(ParameterNames.FiscalYear, jObject, null);
            // PriceCode defaults to 0 and is passed as the third argument to RollHst.Get, after
            // rollId and fiscalYear.
            int priceCode = GetParameter<int>(ParameterNames.PriceCode, jObject, 0);


            List<Rfms.JsonModel.Composite.InventoryHistoryJsonModel> model = new List<Rfms.JsonModel.Composite.InventoryHistoryJsonModel>();
            List<Rfms.Model.Common.RollHst> records = Rfms.Model.Common.RollHst.Get(rollId, fiscalYear, priceCode);
            foreach (Rfms.Model.Common.RollHst current in records)
            {
                model.Add(new Rfms.JsonModel.Composite.InventoryHistoryJsonModel(new Rfms.Model.Composite.InventoryHistory(current)));
            }
            return new AbstractMessageHandlerResponse("Inventory_GetRollInventoryHistory", false, model);
        }

        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Inventory_GetPurchaseOrder(JObject jObject)
        {
            // PurID defaults to null, while vendorId defaults to an empty string and the order
            // number to 0.
            string purID = GetParameter<string>(ParameterNames.PurID, jObject, null);
            string vendorId = GetParameter<string>(ParameterNames.VendorId, jObject, "");
            int poNumber = GetParameter<int>(ParameterNames.Pnum, jObject, 0);

            Rfms.Model.Common.PurOrder purOrder = null;
            Rfms.Model.Composite.PurchaseOrderComposite model = null;


            // A non-blank PurID takes precedence; otherwise the pair is used, for example PurID ""
            // with vendor "V1" and Pnum 12 calls Get("V1", 12).
            if (!string.IsNullOrWhiteSpace(purID))
            {
                purOrder = Rfms.Model.Common.PurOrder.Get(purID);
            } else
            {
                purOrder = Rfms.Model.Common.PurOrder.Get(vendorId, poNumber);
            }
           
            if (purOrder != null)
            {
                // The composite is only built when the order was found, and the two false flags
                // are passed to its constructor.
                model = new Rfms.Model.Composite.PurchaseOrderComposite(purOrder, false, false);
            }

            // model stays null when purOrder is null, which leads to the "Purchase order was not
            // found" response.
            if (model != null)
            {
                return new AbstractMessageHandlerResponse("Inventory_GetPurchaseOrder", false, new Rfms.JsonModel.Composite.PurchaseOrderCompositeJsonModel(model));
            }
            return new AbstractMessageHandlerResponse("Inventory_GetPurchaseOrder", new OperationResponseListJsonModel(true, "Purchase order was not found"));

        }


        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Inventory_CreatePurchaseOrderTemplate(JObject jObject)
        {
            AbstractMessageHandlerResponse rt = null;

            // The vendor is read from VendorCode, not VendorId as in the other purchase order
            // handlers, and the order number is read from PriceCode.
            string vendorId = GetParameter<string>(ParameterNames.VendorCode, jObject, "");
            int poNumber = GetParameter<int>(ParameterNames.PriceCode, jObject, 0);

            // Item1 holds the template or null, and on null Item2 supplies the error text returned
            // to the caller.
            Tuple<Rfms.Model.Composite.PurchaseOrderComposite, string> createResult = Rfms.Model.Composite.PurchaseOrderComposite.CreateTemplateForOrder(vendorId, poNumber);

            if (createResult.Item1 != null)
            {
                rt = new AbstractMessageHandlerResponse("Inventory_CreatePurchaseOrderTemplate", false, new Rfms.JsonModel.Composite.PurchaseOrderCompositeJsonModel(createResult.Item1));
            }
            else
            {
                rt = new AbstractMessageHandlerResponse("Inventory_CreatePurchaseOrderTemplate", new OperationResponseListJsonModel(true, createResult.Item2));
            }

            return rt;
        }

        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Inventory_SavePurchaseOrder(JObject jObject)
        {
            AbstractMessageHandlerResponse rt = null;

            // get the lock information we need to check
            Rfms.JsonModel.Common.LockEntryJsonModel lockEntryJsonModel = GetParameter<Rfms.JsonModel.Common.LockEntryJsonModel>(ParameterNames.LockData, jObject, null);

            // get model data for purchase order
            Rfms.JsonModel.Composite.PurchaseOrderCompositeJsonModel purOrderCompJsonModel = GetParameter<Rfms.JsonModel.Composite.PurchaseOrderCompositeJsonModel>(ParameterNames.PurchaseOrder, jObject, null);

            if (purOrderCompJsonModel != null)
            {
                // IsInsert on the generated composite decides whether a lock is required.
                Rfms.Model.Composite.PurchaseOrderComposite purOrderComposite = purOrderCompJsonModel.GenerateModel();

                bool doSave = false;

                // New orders are saved without any lock check.
                if (purOrderComposite.IsInsert == true)
                {
                    doSave = true;
                }
                else
                {
                    // For an update, a missing lock entry or one that OwnLock reports as not held
                    // for this purchase order returns "Invalid lock" at once, before anything is
                    // saved.
                    Rfms.Locking.LockEntry lockEntry = (lockEntryJsonModel != null) ? lockEntryJsonModel.GetModel() : null;
                    // The composite itself is passed as the ILockable record that the lock entry
                    // is checked against.
                    Rfms.Locking.ILockable lockableRecord = purOrderComposite;
                    if ((lockEntry != null) && (RecordLocking.OwnLock(lockEntry, lockableRecord).OwnLock))
                    {
                        doSave = true;
                    }
                    else
                    {
                        return new AbstractMessageHandlerResponse("Inventory_SavePurchaseOrder", new OperationResponseListJsonModel(true, "Invalid lock"));
                    }
                }

                if (doSave)
                {
                    // On error the save's messages are replaced by a generic "Could not save
                    // purchase order".
                    Rfms.Model.OperationResponseList response = purOrderComposite.Save(false);
                    if (!response.IsError)
                    {
                        // On success the same composite instance that was saved is serialized
                        // back.
                        rt = new AbstractMessageHandlerResponse("Inventory_SavePurchaseOrder", false, new Rfms.JsonModel.Composite.PurchaseOrderCompositeJsonModel(purOrderComposite));
                    }
                    else
                    {
                        rt = new AbstractMessageHandlerResponse("Inventory_SavePurchaseOrder", new OperationResponseListJsonModel(true, "Could not save purchase order"));
                    }
                }

            }
            else
            {
                rt = new AbstractMessageHandlerResponse("Inventory_SavePurchaseOrder", new OperationResponseListJsonModel(true, "No data provided"));
            }

            return rt;

        }

        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Inventory_PurchaseOrderList(JObject jObject)
        {
            AbstractMessageHandlerResponse rt = null;

            // The filter arrives under PurchaseOrderFind, and a request without it gets "No data
            // provided".
            Rfms.JsonModel.Find.PurchaseOrderFindJsonModel purchaseOrderFindJsonModel  = GetParameter<Rfms.JsonModel.Find.PurchaseOrderFindJsonModel>(ParameterNames.PurchaseOrderFind, jObject, null);

            if (purchaseOrderFindJsonModel != null)
            {
                Rfms.Model.Find.PurchaseOrderFind filter = purchaseOrderFindJsonModel.GetModel();
                // FromList converts the queried grid rows, and the filter used is attached to the
                // response below.
                List<Rfms.JsonModel.GridDataSources.PurchaseOrderDataRowJsonModel> model = Rfms.JsonModel.GridDataSources.PurchaseOrderDataRowJsonModel.FromList(Rfms.Model.GridDataSources.PurchaseOrderDataRow.Query(filter));
                rt = new AbstractMessageHandlerResponse("Inventory_PurchaseOrderList", false, model);
                rt.AddFilter(filter);
            }
            else
            {
                rt = new AbstractMessageHandlerResponse("Inventory_PurchaseOrderList", new OperationResponseListJsonModel(true, "No data provided"));
            }

            return rt;

        }


        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Inventory_PurchaseOrderToggleStatus(JObject jObject)
        {
            AbstractMessageHandlerResponse rt = null;
            Rfms.Model.Common.PurOrder purOrder = null;

            string vendorId = GetParameter<string>(ParameterNames.VendorId, jObject, "");
            int poNumber = GetParameter<int>(ParameterNames.Pnum, jObject, 0);

            // A blank vendor or an order number of 0, including the defaults when either key is
            // absent, is rejected before any lookup.
            if (string.IsNullOrWhiteSpace(vendorId) || poNumber == 0)
            {
                return new AbstractMessageHandlerResponse("Inventory_PurchaseOrderToggleStatus", new OperationResponseListJsonModel(true, "Insufficient Data Provided"));
            }

            purOrder = Rfms.Model.Common.PurOrder.Get(vendorId, poNumber);

            if (purOrder != null)
            {
                // The status toggle is applied to the order loaded by vendor and number.
                OperationResponseList response = purOrder.ToggleStatusOpenBackOrder();

                if (!response.IsError)
                {
                    // After a successful toggle the order's grid row is re-queried through
                    // RefreshList holding only its SeqNum, so the caller gets the updated row.
                    PurchaseOrderFind filter = new PurchaseOrderFind();
                    filter.RefreshList = new List<int>() { purOrder.SeqNum };
                    List<Rfms.Model.GridDataSources.PurchaseOrderDataRow> model = Rfms.Model.GridDataSources.PurchaseOrderDataRow.Query(filter);
                    Rfms.JsonModel.GridDataSources.PurchaseOrderDataRowJsonModel poToReturn = null;
                    // If the query does not return exactly one row, poToReturn stays null and the
                    // response still reports success with a null payload.
                    if (model.Count == 1)
                    {
                        poToReturn = new Rfms.JsonModel.GridDataSources.PurchaseOrderDataRowJsonModel(model[0]);
                    }
                    rt = new AbstractMessageHandlerResponse("Inventory_PurchaseOrderToggleStatus", false, poToReturn);
                }
                else
                {
                    // A failed toggle returns a generic message and drops the toggle's own
                    // messages.
                    rt = new AbstractMessageHandlerResponse("Inventory_PurchaseOrderToggleStatus", new OperationResponseListJsonModel(true, "Could not save purchase order"));
                }
            }
            else
            {
                rt = new AbstractMessageHandlerResponse("Inventory_PurchaseOrderToggleStatus", new OperationResponseListJsonModel(true, "Purchase order was not found"));
            }

            return rt;

        }

        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Inventory_PurchaseOrderCancelPO(JObject jObject)
        {
            AbstractMessageHandlerResponse rt = null;

            string vendorId = GetParameter<string>(ParameterNames.VendorId, jObject, "");
            int poNumber = GetParameter<int>(ParameterNames.Pnum, jObject, 0);
            // IsBatchJob defaults to false and is passed straight to CancelPO.
            bool batchJob = GetParameter<bool>(ParameterNames.IsBatchJob, jObject, false);

            // data check first
            if (string.IsNullOrWhiteSpace(vendorId) || poNumber == 0)
            {
                return new AbstractMessageHandlerResponse("Inventory_PurchaseOrderCancelPO", new OperationResponseListJsonModel(true, "Insufficient Data Provided"));
            }

            Rfms.Model.Common.PurOrder purOrder = Rfms.Model.Common.PurOrder.Get(vendorId, poNumber);

            if (purOrder != null)
            {
                OperationResponseList response = purOrder.CancelPO(batchJob);
                // Cancel only counts as success when the response has neither IsError nor
                // IsException set, and on success the full response list is returned through the
                // four-argument constructor with a null last argument.
                if ((!response.IsError) && (!response.IsException))
                {
                    rt = new AbstractMessageHandlerResponse("Inventory_PurchaseOrderCancelPO", false, new OperationResponseListJsonModel(response), null);
                }
                else
                {
                    // Any error or exception is reported with a generic message rather than the
                    // cancel's own messages.
                    rt = new AbstractMessageHandlerResponse("Inventory_PurchaseOrderCancelPO", new OperationResponseListJsonModel(true, "Could not cancel purchase order"));
                }
            }
            else
            {
                rt = new AbstractMessageHandlerResponse("Inventory_PurchaseOrderCancelPO", new OperationResponseListJsonModel(true, "Purchase Order was not found"));
            }

            return rt;

        }

        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Inventory_PurchaseOrderGetStockPONumber(JObject jObject)
        {
            AbstractMessageHandlerResponse rt = null;

            // The stock PO number comes from inventory settings, and nothing from the request is
            // read.
            string lastUsedNumber = Rfms.Settings.InventorySettings.GetStockPONumber();

            // A null, empty or whitespace value is treated as a failure to get the number.
            if (!string.IsNullOrWhiteSpace(lastUsedNumber))
            {
                rt = new AbstractMessageHandlerResponse("Inventory_PurchaseOrderGetStockPONumber", false, lastUsedNumber);
            }
            else
            {
                rt = new AbstractMessageHandlerResponse("Inventory_PurchaseOrderGetStockPONumber", new OperationResponseListJsonModel(true, "Error getting Stock PO Number"));
            }

            return rt;

        }

        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Inventory_LocationHistoryQuery(JObject jObject)
        {
            List<Rfms.JsonModel.Common.LocationHistoryJsonModel> returnList = new List<LocationHistoryJsonModel>();

            // ImportNum defaults to an empty string and the detail number is read from Seqnum with
            // a default of 0; both are passed to LocationHistory.List.
            string importNum = GetParameter<string>(ParameterNames.ImportNum, jObject, "");
            int detnum = GetParameter<int>(ParameterNames.Seqnum, jObject, 0);

            foreach (Rfms.Model.Common.LocationHistory current in Rfms.Model.Common.LocationHistory.List(importNum, detnum))
            {
                returnList.Add(new LocationHistoryJsonModel(current));
            }

            return new AbstractMessageHandlerResponse("Inventory_LocationHistoryQuery", false, returnList);
        }

        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Inventory_SoftReserveList(JObject jObject)
        {

            // The roll is read from the Roll key, not RollId as in the roll inventory handlers.
            string rollId = GetParameter<string>(ParameterNames.Roll, jObject, "");
            string importNum = GetParameter<string>(ParameterNames.ImportNum, jObject, "");
            int detnum = GetParameter<int>(ParameterNames.Seqnum, jObject, 0);
            // SoftResv.Get takes importNum first and rollId second, the reverse of the order in
            // which they are read above.
            List<Rfms.Model.Common.SoftResv> listModel = Rfms.Model.Common.SoftResv.Get(importNum, rollId, detnum);

            List<Rfms.JsonModel.Common.SoftResvJsonModel> jsonModel = new List<Rfms.JsonModel.Common.SoftResvJsonModel>();

            foreach (Rfms.Model.Common.SoftResv current in listModel)
            {
                jsonModel.Add(new Rfms.JsonModel.Common.SoftResvJsonModel(current));
            }

            return new AbstractMessageHandlerResponse("Inventory_SoftReserveList", false, jsonModel);

        }

        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Inventory_SoftReserveGetRecord(JObject jObject)
        {
            AbstractMessageHandlerResponse rtvl = null;

            // The default of -1 means an absent key fails the check below, and 0 is rejected as
            // well, both with "No data provided".
            int seqnum = GetParameter<int>(ParameterNames.Seqnum, jObject, -1);

            if (seqnum > 0)
            {
                Rfms.Model.Common.SoftResv record = Rfms.Model.Common.SoftResv.Get(seqnum);
                if (record != null)
                {
                    rtvl = new AbstractMessageHandlerResponse("Inventory_SoftReserveGetRecord", false, new Rfms.JsonModel.Common.SoftResvJsonModel(record));
                }
                else
                {
                    // The message includes the requested key, for example seqnum 42 gives "Soft
                    // Reserve 42 not found".
                    rtvl = new AbstractMessageHandlerResponse("Inventory_SoftReserveGetRecord", new OperationResponseListJsonModel(true, "Soft Reserve " + seqnum + " not found"));
                }
            }
            else
            {
                rtvl = new AbstractMessageHandlerResponse("Inventory_SoftReserveGetRecord", new OperationResponseListJsonModel(true, "No data provided"));
            }

            return rtvl;
        }

    }

}
