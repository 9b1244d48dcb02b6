/*
 * Turns incoming JSON requests into calls on billing group, provider rate, inventory, picking, job
 * costing and payment token models, and wraps each outcome in an AbstractMessageHandlerResponse.
 * Each handler reads its inputs with GetParameter, giving a default for absent values, and checks
 * them before calling the model or service layer. It then builds either a success response
 * carrying a JSON model, list or object, or an error response carrying an
 * OperationResponseListJsonModel. The name string given to each response matches the handler's own
 * method name. The picking ticket handlers take a record lock on the order before reading it, and
 * no handler here uses shared state between calls.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Rfms.Core.Api;
using Rfms.JsonModel;
using Rfms.JsonModel.BusinessLogic;
using Rfms.JsonModel.BusinessLogic.OrderEntry;
using Rfms.JsonModel.Common;
using Rfms.JsonModel.Composite;
using Rfms.JsonModel.Find;
using Rfms.JsonModel.GridDataSources;
using Rfms.Locking;
using Rfms.Model;
using Rfms.Model.Common;
using Rfms.Model.Composite;
using Rfms.Model.Find;
using Rfms.Model.GridDataSources;
using Rfms.Model.Types;
using Rfms.Model.Query;
using Rfms.Payments;
using Rfms.BusinessLogic.Accounting;
using Rfms.BusinessLogic.OrderEntry;


namespace MeasureOrderEntryService.Model
{
    public partial class ModelMessageHandler : IMessageHandler
    {

        #region --order entry--

        #region --billing group--
        /// <summary>
        /// Looks up one billing group either by order number or by id. A non-blank OrderNumber wins
        /// and RowIndex is then ignored; otherwise RowIndex is used as the billing group id.
        /// GetDefaultsForValues is passed through to the JSON model. A null result from either
        /// lookup gives the same not-found error.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse OrderEntry_BillingGroupGet(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;

            // parameters
            string orderNumber = GetParameter<string>(ParameterNames.OrderNumber, jObject, null);
            // RowIndex defaults to 0 when absent, so a request with neither an order number nor a
            // row index still calls BillingGroup.Get with 0.
            int bgId = GetParameter<int>(ParameterNames.RowIndex, jObject, 0);
            bool returnDefaultsForValues = GetParameter<bool>(ParameterNames.GetDefaultsForValues, jObject, false);


            // method of getting record
            BillingGroup model = null;
            // An order number made only of whitespace counts as missing, so the lookup falls back
            // to the id.
            if (!string.IsNullOrWhiteSpace(orderNumber))
            {
                model = BillingGroup.GetForOrder(orderNumber);
            }
            else
            {
                model = BillingGroup.Get(bgId);
            }

            // process response
            if (model != null)
            {
                response = new AbstractMessageHandlerResponse("OrderEntry_BillingGroupGet", false, new BillingGroupJsonModel(model, returnDefaultsForValues));
            }
            else
            {
                response = new AbstractMessageHandlerResponse("OrderEntry_BillingGroupGet", new OperationResponseListJsonModel(true, "The billing group was not found"));
            }

            return response;

        }


        /// <summary>
        /// Runs a billing group search from the filter parameter. The JSON filter is converted to a
        /// BillingGroupFind, and the matching rows are converted to a JSON list. Only a missing
        /// filter is an error; a query that matches nothing still returns a success with an empty
        /// list.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse OrderEntry_BillingGroupQuery(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;

            // get filter parameter
            var findJsonModel = GetParameter<BillingGroupFindJsonModel>(ParameterNames.filter, jObject, null);

            if (findJsonModel != null)
            {
                // do query
                BillingGroupFind queryFilter = findJsonModel.GetModel();
                List<BillingGroupDataRow> result = BillingGroupDataRow.Query(queryFilter);

                //process response
                response = new AbstractMessageHandlerResponse("OrderEntry_BillingGroupQuery", false, BillingGroupDataRowJsonModel.ToList(result));
                // The filter that was actually applied is attached to the response, so the caller
                // receives it together with the rows.
                response.AddFilter(queryFilter);
            }
            else
            {
                response = new AbstractMessageHandlerResponse("OrderEntry_BillingGroupQuery", new OperationResponseListJsonModel(true, "No query filter provided"));
            }

            return response;

        }


        /// <summary>
        /// Creates a billing group from the new_value parameter, which uses the create-specific
        /// JSON model rather than the full BillingGroupJsonModel taken by
        /// OrderEntry_BillingGroupSave. The generated model is saved. On success, the same instance
        /// is serialized back, so anything Save sets on it appears in the response. Save errors are
        /// returned as the OperationResponseList unchanged.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse OrderEntry_BillingGroupCreate(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;

            // parameters
            var model = GetParameter<BillingGroupCreateJsonModel>(ParameterNames.new_value, jObject, null);
            bool returnDefaultsForValues = GetParameter<bool>(ParameterNames.GetDefaultsForValues, jObject, false);


            // save model
            if (model != null)
            {
                Rfms.Model.Composite.BillingGroup newModel = model.GenerateModel();
                OperationResponseList operationResponse = newModel.Save();

                if (!operationResponse.IsError)
                {
                    response = new AbstractMessageHandlerResponse("OrderEntry_BillingGroupCreate", false, new BillingGroupJsonModel(newModel, returnDefaultsForValues));
                }
                else
                {
                    response = new AbstractMessageHandlerResponse("OrderEntry_BillingGroupCreate", new OperationResponseListJsonModel(operationResponse));
                }
            }
            else
            {
                response = new AbstractMessageHandlerResponse("OrderEntry_BillingGroupCreate", new OperationResponseListJsonModel(true, "A billing group create was not provided"));
            }

            return response;
        }



        /// <summary>
        /// Saves a billing group supplied in full under the value parameter. It follows the same
        /// steps as OrderEntry_BillingGroupCreate: generate the model, save it, then return the
        /// saved instance on success or the save's own error list otherwise. A missing parameter
        /// gives a fixed error message.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse OrderEntry_BillingGroupSave(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;

            // parameters
            var model = GetParameter<BillingGroupJsonModel>(ParameterNames.value, jObject, null);
            bool returnDefaultsForValues = GetParameter<bool>(ParameterNames.GetDefaultsForValues, jObject, false);


            // save model
            if (model != null)
            {
                BillingGroup newModel = model.GenerateModel();
                OperationResponseList operationResponse = newModel.Save();

                if (!operationResponse.IsError)
                {
                    response = new AbstractMessageHandlerResponse("OrderEntry_BillingGroupSave", false, new BillingGroupJsonModel(newModel, returnDefaultsForValues));
                }
                else
                {
                    response = new AbstractMessageHandlerResponse("OrderEntry_BillingGroupSave", new OperationResponseListJsonModel(operationResponse));
                }
            }
            else
            {
                response = new AbstractMessageHandlerResponse("OrderEntry_BillingGroupSave", new OperationResponseListJsonModel(true, "A billing group was not provided"));
            }

            return response;
        }


        /// <summary>
        /// Add an order to a billing group
        /// </summary>
        /// <param name="jObject"></param>
        /// <returns></returns>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse OrderEntry_BillingGroupAddOrder(JObject jObject)
        {
            // Both ids default to 0 when absent, and a 0 in either one is rejected before any
            // lookup. The order is identified by its join id under OrderJoinId, not by its order
            // number.
            AbstractMessageHandlerResponse response = null;

            // parameters
            int bgId = GetParameter<int>(ParameterNames.bill_group_id, jObject, 0);
            int orderseqnum = GetParameter<int>(ParameterNames.OrderJoinId, jObject, 0);
            bool returnDefaultsForValues = GetParameter<bool>(ParameterNames.GetDefaultsForValues, jObject, false);


            // get exisitng model
            if (bgId != 0 && orderseqnum != 0)
            {
                Rfms.Model.Composite.BillingGroup model = Rfms.Model.Composite.BillingGroup.Get(bgId);
                if (model != null)
                {
                    // Add returns null when it does not attach the order, and this handler reports
                    // that as the order already being in a billing group. The group is saved only
                    // after a non-null result, so a refused add writes nothing.
                    var orderJoin = model.Add(orderseqnum);
                    if (orderJoin !=null )
                    {
                        OperationResponseList operationResponse = model.Save();
                        if (!operationResponse.IsError)
                        {
                            response = new AbstractMessageHandlerResponse("OrderEntry_BillingGroupAddOrder", false, new BillingGroupJsonModel(model, returnDefaultsForValues));
                        }
                        else
                        {
                            response = new AbstractMessageHandlerResponse("OrderEntry_BillingGroupAddOrder", new OperationResponseListJsonModel(operationResponse));
                        }

                    } 
                    else
                    {
                        response = new AbstractMessageHandlerResponse("OrderEntry_BillingGroupAddOrder", new OperationResponseListJsonModel(true, "The order is already in a billing group"));
                    }

                    
                }
                else
                {
                    response = new AbstractMessageHandlerResponse("OrderEntry_BillingGroupAddOrder", new OperationResponseListJsonModel(true, "billing group does not exist"));
                }
            }
            else
            {
                response = new AbstractMessageHandlerResponse("OrderEntry_BillingGroupAddOrder", new OperationResponseListJsonModel(true, "missing parameters"));
            }

            return response;
        }




        /// <summary>
        /// remove an order from a billing group
        /// </summary>
        /// <param name="jObject"></param>
        /// <returns></returns>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse OrderEntry_BillingGroupRemoveOrder(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;

            // parameters
            string orderNumber = GetParameter<string>(ParameterNames.OrderNumber, jObject, null);
            bool returnDefaultsForValues = GetParameter<bool>(ParameterNames.GetDefaultsForValues, jObject, false);

            (bool, Rfms.Model.Composite.BillingGroup) results = Rfms.Model.Composite.BillingGroup.RemoveOrder(orderNumber);
            // RemoveOrder locates the group from the order number alone and returns a pair. A
            // false first element is treated as success, and the group in the second element is
            // serialized. A true first element gives a fixed failure message with no further
            // detail.
            if (!results.Item1)
            {
                response = new AbstractMessageHandlerResponse("OrderEntry_BillingGroupRemoveOrder", false, new BillingGroupJsonModel(results.Item2, returnDefaultsForValues));
            }
            else
            {
                response = new AbstractMessageHandlerResponse("OrderEntry_BillingGroupRemoveOrder", new OperationResponseListJsonModel(true, "Failed to remove order from billing group"));
            }
            return response;
        }
        #endregion --billing group--


        #region --Provider Rates--

        /// <summary>
        /// Searches provider rates with the filter read from FindFilter, whereas the billing group
        /// query reads the filter parameter. The rows and the applied filter are returned together,
        /// as in OrderEntry_BillingGroupQuery. Only a missing filter is an error, and an empty
        /// result is still a success.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse OrderEntry_ProviderRatesQuery(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;

            // get filter parameter
            var findJsonModel = GetParameter<ProviderRateFindJsonModel>(ParameterNames.FindFilter, jObject, null);

            if (findJsonModel != null)
            {
                // do query
                ProviderRateFind queryFilter = findJsonModel.GetModel();

                List<ProviderRatesDataRow> result = ProviderRatesDataRow.Query(queryFilter);

                //process response
                response = new AbstractMessageHandlerResponse("OrderEntry_ProviderRatesQuery", false, ProviderRatesDataRowJsonModel.ToList(result));
                response.AddFilter(queryFilter);
            }
            else
            {
                response = new AbstractMessageHandlerResponse("OrderEntry_ProviderRatesQuery", new OperationResponseListJsonModel(true, "No query filter provided"));
            }

            return response;

        }


        /// <summary>
        /// Fetches one provider rate record by RowIndex. The default is -1 and the value must be
        /// above 0, so a missing, zero or negative seqnum is rejected without a lookup. The raw
        /// ProvRates row is wrapped in a ProviderRates model before it is serialized.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse OrderEntry_ProviderRatesGetRecord(JObject jObject)
        {
            // parameters
            int seqnum = GetParameter<int>(ParameterNames.RowIndex, jObject, -1);
            AbstractMessageHandlerResponse response;

            // method of getting record
            if (seqnum > 0)
            {
                ProvRates rawModel = ProvRates.Get(seqnum);

                if (rawModel != null)
                {
                    ProviderRates model = new ProviderRates(rawModel);

                    // process response
                    response = new AbstractMessageHandlerResponse("OrderEntry_ProviderRatesGetRecord", false, new ProviderRatesJsonModel(model));
                }
                else
                {
                    response = new AbstractMessageHandlerResponse("OrderEntry_ProviderRatesGetRecord", new OperationResponseListJsonModel(true, "Provider Rate '" + seqnum + "' not found"));
                }
            }
            else
            {
                response = new AbstractMessageHandlerResponse("OrderEntry_ProviderRatesGetRecord", new OperationResponseListJsonModel(true, "No Provider Rate seqnum found"));
            }

            return response;
        }


        /// <summary>
        /// Deletes a provider rate by RowIndex. Here the default is 0 and only 0 is rejected, so a
        /// negative seqnum still reaches ProvRates.Get, which differs from
        /// OrderEntry_ProviderRatesGetRecord.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse OrderEntry_ProviderRatesDeleteRecord(JObject jObject)
        {
            AbstractMessageHandlerResponse response;

            // parameters
            int seqnum = GetParameter<int>(ParameterNames.RowIndex, jObject, 0);
            
            
            // model
            OperationResponseList operationResponse = new OperationResponseList(ModelOperation.DoNotPerform,false, "ProviderRates");

            if (seqnum != 0)
            {
                ProvRates rawModel = ProvRates.Get(seqnum);
                if (rawModel != null)
                {
                    ProviderRates model = new ProviderRates(rawModel);
                    // The response is built from the Delete result whether or not that result
                    // reports an error. No deleted record is returned to the caller.
                    operationResponse = model.Delete();

                    // process response
                    response = new AbstractMessageHandlerResponse("OrderEntry_ProviderRatesDeleteRecord", new OperationResponseListJsonModel(operationResponse));

                }
                else
                {
                    response = new AbstractMessageHandlerResponse("OrderEntry_ProviderRatesDeleteRecord", new OperationResponseListJsonModel(true, "Provider Rates Matrix not found"));
                }
            }
            else
            {
                response = new AbstractMessageHandlerResponse("OrderEntry_ProviderRatesDeleteRecord", new OperationResponseListJsonModel(true, "No data found"));
            }

            return response;
        }

        /// <summary>
        /// Saves a provider rate supplied under the data parameter. A null from GenerateModel is
        /// reported with its own message, separate from a missing parameter, so the caller can tell
        /// a conversion failure from an absent value. On success, the saved model is serialized
        /// back.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse OrderEntry_ProviderRatesSaveRecord(JObject jObject)
        {
            AbstractMessageHandlerResponse response;

            // parameters
            var model = GetParameter<ProviderRatesJsonModel>(ParameterNames.data, jObject, null);

            if (model != null)
            {
                ProviderRates rawModel = model.GenerateModel();

                if (rawModel != null)
                {
                    OperationResponseList operationResponse = rawModel.Save();

                    if (!operationResponse.IsError)
                    {
                        response = new AbstractMessageHandlerResponse("OrderEntry_ProviderRatesSaveRecord", false, new ProviderRatesJsonModel(rawModel));
                    }
                    else
                    {
                        response = new AbstractMessageHandlerResponse("OrderEntry_ProviderRatesSaveRecord", new OperationResponseListJsonModel(operationResponse));
                    }
                }
                else
                {
                    response = new AbstractMessageHandlerResponse("OrderEntry_ProviderRatesSaveRecord", new OperationResponseListJsonModel(true, "Could not generate Provider Rates model from given json data"));
                }

            }
            else
            {
                response = new AbstractMessageHandlerResponse("OrderEntry_ProviderRatesSaveRecord", new OperationResponseListJsonModel(true, "No provider rates or error reading provider rates"));
            }

            return response;
        }

        #endregion --provider rates--


        /// <summary>
        /// Reports the inventory available to one order line at a location. Every string parameter
        /// defaults to an empty string and the line defaults to 0, so absent values reach
        /// AvailableInventoryForOrderLine.Get as empty or zero rather than null.
        /// ThrowIndividualItemUsedException defaults to false and is passed straight through. The
        /// result object itself becomes the payload, with no JSON wrapper model.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse OrderEntry_AvailableInventoryForOrderLine(JObject jObject)
        {
            AbstractMessageHandlerResponse response;

            // parameters
            string locCode = GetParameter(ParameterNames.loc_code, jObject, "");
            string orderNumber = GetParameter(ParameterNames.inv_num, jObject, "");
            int orderLine = GetParameter(ParameterNames.inv_line, jObject, 0);
            string itemCode = GetParameter(ParameterNames.item_code, jObject, "");
            string colorCode = GetParameter(ParameterNames.color_code, jObject, "");
            string upgrade = GetParameter(ParameterNames.upgrade, jObject, "");
            bool throwIndividualItemUsedException = GetParameter(ParameterNames.ThrowIndividualItemUsedException, jObject, false);

            // model
            AvailableInventoryForOrderLine models = AvailableInventoryForOrderLine.Get(itemCode, locCode, colorCode, upgrade, orderNumber, orderLine, throwIndividualItemUsedException);

            if (models != null)
            {
                response = new AbstractMessageHandlerResponse("OrderEntry_AvailableInventoryForOrderLine", false, models, null);
            }
            else
            {
                response = new AbstractMessageHandlerResponse("OrderEntry_AvailableInventoryForOrderLine", new OperationResponseListJsonModel(true, "No records found"));
            }

            return response;
        }




        /// <summary>
        /// Marks an order as ready to pick in the warehouse through
        /// PickingTicket.SetWarehouseReadyToPick. All four parameters default to null, including
        /// the list of skipped order lines and the picking ticket number.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse OrderEntry_SetWarehouseReadyToPick(JObject jObject)
        {
            string orderNumber = GetParameter(ParameterNames.inv_num, jObject, (string)null);
            List<int> skippedOrderLines = GetParameter(ParameterNames.SkippedOrderLines, jObject, (List<int>)null);
            string pickingTicketNumber = GetParameter(ParameterNames.PickingTicketNumber, jObject, (string)null);
            LockEntryJsonModel lockEntry = GetParameter(ParameterNames.lockEntry, jObject, (LockEntryJsonModel)null);

            // When no lock entry is supplied, the null-conditional call passes null in place of a
            // lock model.
            SetReadyToPickResults response = PickingTicket.SetWarehouseReadyToPick(lockEntry?.GetModel(), orderNumber, skippedOrderLines, pickingTicketNumber);

            // Unlike the other handlers, this one always uses the payload constructor and copies
            // IsError from the result. The SetReadyToPickResults object is therefore returned
            // whether or not it failed.
            return new AbstractMessageHandlerResponse("OrderEntry_SetWarehouseReadyToPick", response.IsError, response);
        }


        /// <summary>
        /// Lists the orders ready to pick, excluding any states listed in FilterOutStates. When
        /// that parameter is absent, an empty list is passed, so this handler asks for no
        /// exclusions.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse OrderEntry_GetOrdersReadyToPick(JObject jObject)
        {
            // parameters
            List<int> filterOutTheseStates = GetParameter(ParameterNames.FilterOutStates, jObject, new List<int>());

            AbstractMessageHandlerResponse response;

            // model
            List<OrdersReadyToPickDataRow> models = PickingTicket.GetListOfOrdersReadyToPick(filterOutTheseStates);

            // An empty result is reported as an error rather than as an empty success list, which
            // differs from the query handlers above.
            if (models.Count != 0)
            {
                response = new AbstractMessageHandlerResponse("OrderEntry_GetOrdersReadyToPick", false, models);
            }
            else
            {
                response = new AbstractMessageHandlerResponse("OrderEntry_GetOrdersReadyToPick", new OperationResponseListJsonModel(true, "No Orders ready to pick"));
            }

            return response;
        }

        /// <summary>
        /// Lists the pickable lines of one order. The order header is read first, then a record
        /// lock of type Order is requested on its Inv_Num. The lock is not released within this
        /// handler. An order with no pickable lines gives an error, and so does a failed lock.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse OrderEntry_GetLinesReadyToPickForOrder(JObject jObject)
        {
            AbstractMessageHandlerResponse response;

            string orderNumber = GetParameter(ParameterNames.inv_num, jObject, (string)null);
            Header rawOrder = Header.Get(orderNumber);

            if (rawOrder != null)
            {
                // check for lock on the order for the person currently viewing this order
                LockResults lockingResults = RecordLocking.Lock(Rfms.Locking.LockType.Order, rawOrder.Inv_Num);

                // Both conditions are required. A lock call that reports no error but does not
                // hold the lock is treated the same as a failed call.
                if (lockingResults.IsError == false && lockingResults.Locked == true)
                {
                    List<LinesReadyToPickDataRow> results = PickingTicket.GetLinesReadyToPickForOrder(new Order(rawOrder));

                    if (results.Count > 0)
                    {
                        response = new AbstractMessageHandlerResponse("OrderEntry_GetLinesReadyToPickForOrder", false, results);
                    }
                    else
                    {
                        response = new AbstractMessageHandlerResponse("OrderEntry_GetLinesReadyToPickForOrder", new OperationResponseListJsonModel(true, "No lines ready to pick for selected Order"));
                    }
                }
                else
                {
                    response = new AbstractMessageHandlerResponse("OrderEntry_GetLinesReadyToPickForOrder", new OperationResponseListJsonModel(true, "Could not gain ownership of lock"));
                }
            }
            else
            {
                response = new AbstractMessageHandlerResponse("OrderEntry_GetLinesReadyToPickForOrder", new OperationResponseListJsonModel(true, "Could not find the order"));
            }
            return response;
        }


        /// <summary>
        /// Builds the picking ticket for one order under the same rule as
        /// OrderEntry_GetLinesReadyToPickForOrder: first the header lookup, then the Order lock,
        /// which must report no error and Locked. A missing header and a failed lock give separate
        /// error messages.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse OrderEntry_GetPickingTicketForOrder(JObject jObject)
        {
            AbstractMessageHandlerResponse response;

            string orderNumber = GetParameter(ParameterNames.inv_num, jObject, (string)null);
            Header rawOrder = Header.Get(orderNumber);

            if (rawOrder != null)
            {
                // check for lock on the order for the person currently viewing this order
                LockResults lockingResults = RecordLocking.Lock(Rfms.Locking.LockType.Order, rawOrder.Inv_Num);

                if (lockingResults.IsError == false && lockingResults.Locked == true)
                {

                    Order order = new Order(rawOrder);
                    if (order != null)
                    {
                        PickingTicketJsonModel model = new PickingTicketJsonModel(order);
                        Dictionary<string, object> returnVals = new Dictionary<string, object>();

                        if (model != null)
                        {
                            // The payload is a dictionary with two keys: Value holds the
                            // PickingTicketJsonModel, and lockinfo holds the LockResults from the
                            // lock call. The caller therefore receives both the ticket and the
                            // current lock state.
                            returnVals.Add("Value", model);
                            returnVals.Add("lockinfo", lockingResults);
                            response = new AbstractMessageHandlerResponse("OrderEntry_GetPickingTicketForOrder", false, returnVals);
                        }
                        else
                        {
                            response = new AbstractMessageHandlerResponse("OrderEntry_GetPickingTicketForOrder", new OperationResponseListJsonModel(true, "The order is not ready to be picked"));
                        }
                    }
                    else
                    {
                        response = new AbstractMessageHandlerResponse("OrderEntry_GetPickingTicketForOrder", new OperationResponseListJsonModel(true, "Could not find the order"));
                    }
                }
                else
                {
                    response = new AbstractMessageHandlerResponse("OrderEntry_GetPickingTicketForOrder", new OperationResponseListJsonModel(true, "Could not gain ownership of lock"));
                }

            }
            else
            {
                response = new AbstractMessageHandlerResponse("OrderEntry_GetPickingTicketForOrder", new OperationResponseListJsonModel(true, "Could not find the order"));
            }

            return response;
        }



        /// <summary>
        /// Asks JobCoster whether an order may be job costed. On success, the payload is a plain
        /// message string that names the order number. Otherwise, the checker's own error list is
        /// returned.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse OrderEntry_OkToJobCost(JObject jObject)
        {
            AbstractMessageHandlerResponse response;


            var jObjModel = GetParameter<JobCostParametersJsonModel>(ParameterNames.JobCostParameters, jObject, null);


            if (jObjModel != null)
            {
                JobCostParameters model = jObjModel.GetModel();
                // The JobCostDate must differ from default(Date), and the OrderNumber must not be
                // blank. For example, a request with an order number but no date fails here with
                // the required-fields message, and JobCoster is never called.
                if (model != null && model.JobCostDate != default(Date) && !string.IsNullOrWhiteSpace(model.OrderNumber))
                {

                    OperationResponseList operationResponses = JobCoster.OkToJobCost(model);
                    if (!operationResponses.IsError)
                    {
                        response = new AbstractMessageHandlerResponse("OrderEntry_OkToJobCost", false, "ok to job cost order number: " + model.OrderNumber);
                    }
                    else
                    {
                        response = new AbstractMessageHandlerResponse("OrderEntry_OkToJobCost", new OperationResponseListJsonModel(operationResponses));
                    }

                }
                else
                {
                    response = new AbstractMessageHandlerResponse("OrderEntry_OkToJobCost", new OperationResponseListJsonModel(true, "Order Number and JobCostDate are required"));
                }
            }
            else
            {
                response = new AbstractMessageHandlerResponse("OrderEntry_OkToJobCost", new OperationResponseListJsonModel(true, "no parameters provided"));
            }

            return response;
        }






        #endregion --order entry--


        #region --Payments--

        /// <summary>
        /// Stores a credit card token. The token JSON is read under the inv_seqnum parameter name
        /// and converted with GenerateModel. A null parameter gives the no-token error.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Payment_AddCreditCardToken(JObject jObject)
        {
            AbstractMessageHandlerResponse response;

            // parameters
            var jObjModel = GetParameter<TokenInfoJsonModel>(ParameterNames.inv_seqnum, jObject, null);

            if (jObjModel != null)
            {
                TokenInfo token = jObjModel.GenerateModel();

                // A token that reports ExistsInDatabase is not saved again and is returned as a
                // success. A new token is saved, then returned along with its saved state, or the
                // save errors are returned instead.
                if (!token.ExistsInDatabase)
                {
                    OperationResponseList operationResponses = token.Save();
                    if (!operationResponses.IsError)
                    {
                        response = new AbstractMessageHandlerResponse("Payment_AddCreditCardToken", false, new TokenInfoJsonModel(token));
                    }
                    else
                    {
                        response = new AbstractMessageHandlerResponse("Payment_AddCreditCardToken", new OperationResponseListJsonModel(operationResponses));
                    }
                }
                else
                {
                    response = new AbstractMessageHandlerResponse("Payment_AddCreditCardToken", false, new TokenInfoJsonModel(token));
                }
            }
            else
            {
                response = new AbstractMessageHandlerResponse("Payment_AddCreditCardToken", new OperationResponseListJsonModel(true, "no token provided (null)"));
            }

            return response;
        }



        /// <summary>
        /// Deletes a stored token found by RowIndex. An absent RowIndex gives 0, which goes to
        /// TokenInfo.Get like any other value. A successful delete returns a non-error list with
        /// the message deleted, not the token. A failed delete returns the Delete errors.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Payment_DeleteCreditCardToken(JObject jObject)
        {
            AbstractMessageHandlerResponse response;

            // parameters
            int tokenSeqnum = GetParameter<int>(ParameterNames.RowIndex, jObject, 0);

            // model
            TokenInfo token = TokenInfo.Get(tokenSeqnum);
            if (token != null)
            {
                OperationResponseList operationResponse = token.Delete();
                if (!operationResponse.IsError)
                {
                    response = new AbstractMessageHandlerResponse("Payment_DeleteCreditCardToken", new OperationResponseListJsonModel(false, "deleted"));
                }
                else
                {
                    response = new AbstractMessageHandlerResponse("Payment_DeleteCreditCardToken", new OperationResponseListJsonModel(operationResponse));
                }
            }
            else
            {
                response = new AbstractMessageHandlerResponse("Payment_DeleteCreditCardToken", new OperationResponseListJsonModel(true, "token info was not found"));
            }

            return response;
        }




        /// <summary>
        /// Lists the payment options for an order. Only the order number is required; the customer
        /// seqnum defaults to 0 and LinkPartialPayment defaults to false.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Payment_GetPaymentOptions(JObject jObject)
        {
            string orderNumber = GetParameter(ParameterNames.OrderNumber, jObject, "");
            int customerSeqnum = GetParameter(ParameterNames.cust_seqnum, jObject, 0);
            // arQueue is fixed at true rather than read from the request, and the fourth argument
            // to GetPaymentOptions is also a literal true.
            bool arQueue = true;
            bool linkPartialPayment = GetParameter(ParameterNames.LinkPartialPayment, jObject, false);

            if (!string.IsNullOrWhiteSpace(orderNumber))
            {

                List<PaymentOptionJsonModel> model = new List<PaymentOptionJsonModel>();

                // Each option is wrapped in a PaymentOptionJsonModel in the order
                // GetPaymentOptions yields them. An empty list is still returned as a success.
                foreach (PaymentOption mod in PaymentOption.GetPaymentOptions(orderNumber, customerSeqnum, arQueue, true, linkPartialPayment))
                {
                    model.Add(new PaymentOptionJsonModel(mod));
                }
                return new AbstractMessageHandlerResponse("Payment_GetPaymentOptions", false, model);
            }
            else
            {
                return new AbstractMessageHandlerResponse("Payment_GetPaymentOptions", new OperationResponseListJsonModel(true, "No invoice number provided"));
            }
        }


        /// <summary>
        /// Lists the stored tokens for an AR customer. GetSnapshot defaults to true while
        /// ReturnDefaultsForValues defaults to false, and both go to TokenInfo.List. This handler
        /// has no error path: an absent customer seqnum becomes 0, and an empty list is returned as
        /// a success.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Payment_ListCreditCardTokens(JObject jObject)
        {
            // parameters
            int arCustSeqnum = GetParameter<int>(ParameterNames.ar_cust_seqnum, jObject, 0);
            bool returnArSnapshot = GetParameter<bool>(ParameterNames.GetSnapshot, jObject, true);
            bool returnDefaultsForValues = GetParameter<bool>(ParameterNames.ReturnDefaultsForValues, jObject, false);

            // model
            List<TokenInfoJsonModel> tokens = new List<TokenInfoJsonModel>();
            foreach (TokenInfo token in TokenInfo.List(arCustSeqnum, returnArSnapshot, returnDefaultsForValues))
            {
                tokens.Add(new TokenInfoJsonModel(token));
            }

            return new AbstractMessageHandlerResponse("Payment_ListCreditCardTokens", false, tokens);
        }



        #endregion --Payments--


    }
}
