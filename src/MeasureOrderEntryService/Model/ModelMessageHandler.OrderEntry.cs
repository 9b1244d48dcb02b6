/*
 * Handles order-entry requests that arrive as JSON objects. Each handler reads its named
 * parameters from the JObject, calls the Rfms model or business-logic layer, and wraps the outcome
 * in an AbstractMessageHandlerResponse tagged with the handler's own name. Read handlers look a
 * record up and serialize it through a JSON model. Save and delete handlers rebuild the model from
 * JSON, persist it, and return either the refreshed object or an operation response list. Handlers
 * that change orders, deliver lines or change addon and credit memo records first check through
 * the shared RecordLocking object that the caller's lock entry owns the record; the void handler
 * takes and releases its own lock instead.
 */
using System;
using System.Collections.Generic;

using Rfms.Core.Api;
using Rfms.JsonModel;
using Rfms.JsonModel.Common;
using Rfms.JsonModel.Composite;
using Rfms.JsonModel.Find;
using Rfms.JsonModel.GridDataSources;
using Rfms.Locking;
using Rfms.Model;
using Rfms.Model.Common;
using Rfms.Model.Composite;
using Rfms.Model.Find;
using Rfms.Model.Find.Order;
using Rfms.Model.Flags;
using Rfms.Model.GridDataSources;

using Newtonsoft.Json.Linq;
using Params = Rfms.Model.Query.ParameterNames;
namespace MeasureOrderEntryService.Model
{
    public partial class ModelMessageHandler : IMessageHandler
    {
        // OE
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse OrderEntry_GetWebOrder(JObject jObject)
        {

            // Loads a web order by number and returns it as an OrderJsonModel. TF and CRec are
            // read as booleans with false as the fallback and passed straight into the Order
            // constructor as its second and third arguments. A blank or whitespace-only number is
            // rejected before any lookup. A number with no matching web-order header gives a
            // not-found error that echoes the number back.
            AbstractMessageHandlerResponse response = null;
            string number = GetParameter<string>(Params.OrderNumber, jObject, null);
            bool initFlags = GetParameter<bool>(Params.TF, jObject, false);
            bool clearRecords = GetParameter<bool>(Params.CRec, jObject, false);
            if (!String.IsNullOrWhiteSpace(number))
            {
                // The claim handler uses this same lookup; the two differ only in the InvoiceType
                // passed.
                Header header = Header.Get(number, InvoiceType.WebOrder);
                if (header != null)
                {
                    Order order = new Order(header, initFlags, clearRecords);
                    // The false second argument marks success; the Save handler's failure branches
                    // pass true in the same position.
                    response = new AbstractMessageHandlerResponse("OrderEntry_GetWebOrder", false, new OrderJsonModel(order));

                }
                else
                {
                    response = new AbstractMessageHandlerResponse("OrderEntry_GetWebOrder", new OperationResponseListJsonModel(true, "Web Order '" + number + "' not found"));
                }
            }
            else
            {
                response = new AbstractMessageHandlerResponse("OrderEntry_GetWebOrder", new OperationResponseListJsonModel(true, "No order number provided"));
            }
            return response;

        }

        /// <summary>
        /// Same flow as the web order handler, but the header must be of type Claim and the error
        /// messages name a claim.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse OrderEntry_GetClaim(JObject jObject)
        {

            AbstractMessageHandlerResponse response = null;
            string number = GetParameter<string>(Params.OrderNumber, jObject, null);
            bool initFlags = GetParameter<bool>(Params.TF, jObject, false);
            bool clearRecords = GetParameter<bool>(Params.CRec, jObject, false);
            if (!String.IsNullOrWhiteSpace(number))
            {
                Header header = Header.Get(number, InvoiceType.Claim);
                if (header != null)
                {
                    Order order = new Order(header, initFlags, clearRecords);
                    response = new AbstractMessageHandlerResponse("OrderEntry_GetClaim", false, new OrderJsonModel(order));

                }
                else
                {
                    response = new AbstractMessageHandlerResponse("OrderEntry_GetClaim", new OperationResponseListJsonModel(true, "Claim '" + number + "' not found"));
                }
            }
            else
            {
                response = new AbstractMessageHandlerResponse("OrderEntry_GetClaim", new OperationResponseListJsonModel(true, "No claim number provided"));
            }
            return response;

        }

        /// <summary>
        /// Quotes come from Estimate rather than Header. The same Order constructor and
        /// OrderJsonModel are still used, so a client receives a quote in the same shape as an
        /// order.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse OrderEntry_GetQuote(JObject jObject)
        {

            AbstractMessageHandlerResponse response = null;
            string number = GetParameter<string>(Params.OrderNumber, jObject, null);
            bool initFlags = GetParameter<bool>(Params.TF, jObject, false);
            bool clearRecords = GetParameter<bool>(Params.CRec, jObject, false);
            if (!String.IsNullOrWhiteSpace(number))
            {
                Estimate header = Estimate.Get(number);
                if (header != null)
                {
                    Order order = new Order(header, initFlags, clearRecords);
                    response = new AbstractMessageHandlerResponse("OrderEntry_GetQuote", false, new OrderJsonModel(order));

                }
                else
                {
                    response = new AbstractMessageHandlerResponse("OrderEntry_GetQuote", new OperationResponseListJsonModel(true, "Quote '" + number + "' not found"));
                }
            }
            else
            {
                response = new AbstractMessageHandlerResponse("OrderEntry_GetQuote", new OperationResponseListJsonModel(true, "No quote number provided"));
            }
            return response;

        }

        /// <summary>
        /// Rebuilds an Order from the posted JSON and checks that the caller's lock entry owns the
        /// lock on that order. It then saves the order and, on success, returns it as it stands
        /// after Save. The lock entry is optional in the request; when it is absent, null is handed
        /// to OwnLock and the outcome rests on the OwnLock result.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse OrderEntry_Save(JObject jObject)
        {

            AbstractMessageHandlerResponse response = null;
            OrderJsonModel orderJsonModel = GetParameter<OrderJsonModel>(Params.Order, jObject, null);
            LockEntryJsonModel lockEntryJsonModel = GetParameter<LockEntryJsonModel>(Params.LockEntry, jObject, null);
            // The null-conditional leaves lockEntry null, instead of throwing, when no lock entry
            // was posted.
            LockEntry lockEntry = lockEntryJsonModel?.GetModel();
            if (orderJsonModel != null)
            {
                Order order = orderJsonModel.GenerateModel();
                // Ownership is only checked here, not acquired, so the lock must already be held
                // under the posted entry.
                Rfms.Locking.OwnLockResults ownLockResults = Rfms.Database.DbLogon.RecordLocking.OwnLock(lockEntry, order);
                if (ownLockResults.OwnLock)
                {
                    var orderModelResponse = order.Save();
                    if (orderModelResponse.IsError)
                    {
                        // Save's response list is passed through whole, so every message it
                        // carries reaches the client.
                        response = new AbstractMessageHandlerResponse("OrderEntry_Save", true, new OperationResponseListJsonModel(orderModelResponse));
                    }
                    else
                    {
                        response = new AbstractMessageHandlerResponse("OrderEntry_Save", false, new OrderJsonModel(order));
                    }
                }
                else
                {
                    // Unlike the other lock failures in this file, the error message is passed as
                    // the payload directly rather than wrapped in an
                    // OperationResponseListJsonModel.
                    response = new AbstractMessageHandlerResponse("OrderEntry_Save", true, ownLockResults.ErrorMessage);
                }
            }
            else
            {
                response = new AbstractMessageHandlerResponse("OrderEntry_Save", new OperationResponseListJsonModel(true, "No order or error reading order"));
            }
            return response;
            

        }

        /// <summary>
        /// Runs an order search from the posted OrderFind criteria. It returns one
        /// OrderDataRowJsonModel per row that OrderDataRow.Query yields, in the order they are
        /// yielded. A search with no hits gives an empty list, not an error; without OrderFind no
        /// query is run at all.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse OrderEntry_OrderQuery(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;
            OrderFindJsonModel orderFindJsonModel = GetParameter<OrderFindJsonModel>(Params.OrderFind, jObject, null);
            if (orderFindJsonModel != null)
            {
                OrderFind orderFind = orderFindJsonModel.GetModel();
                List<OrderDataRowJsonModel> orderDataRowJsonModels = new List<OrderDataRowJsonModel>();
                foreach (OrderDataRow orderDataRow in OrderDataRow.Query(orderFind))
                {
                    orderDataRowJsonModels.Add(new OrderDataRowJsonModel(orderDataRow));
                }
                response = new AbstractMessageHandlerResponse("OrderEntry_OrderQuery", false, orderDataRowJsonModels);
                // The search criteria travel back with the rows through AddFilter.
                response.AddFilter(orderFind);
            }
            else
            {
                response = new AbstractMessageHandlerResponse("OrderEntry_OrderQuery", new OperationResponseListJsonModel(true, "No order parameters provided"));
            }
            return response;

        }

        /// <summary>
        /// Voids the order named by InvoiceNumber. Unlike the save handlers, it takes the lock
        /// itself rather than checking one the client holds. It then voids by invoice number and
        /// releases the lock afterward, whatever the void's outcome. A null result and an error
        /// result from VoidOrder are reported separately, the error with its full response list.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse OrderEntry_VoidOrder(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;
            OperationResults<Order> operationResults = null;
            // No InvoiceType is given, so the lookup is by number alone; a missing parameter
            // reaches Header.Get as null.
            Header header = Header.Get(GetParameter<string>(Params.InvoiceNumber, jObject, null));
            if (header != null)
            {
                // Lock is called with true as its second argument, and the void goes ahead only
                // when the result reports ownership.
                Rfms.Locking.LockResults lockResults = Rfms.Database.DbLogon.RecordLocking.Lock(header, true);
                if (lockResults.OwnLock)
                {
                    // VoidOrder receives the invoice number from the loaded header rather than the
                    // raw parameter. Its ResultObject is the Order serialized on success.
                    operationResults = Rfms.BusinessLogic.OrderEntry.Void.VoidOrder(header.Inv_Num);
                    if (operationResults != null && !operationResults.IsError)
                    {
                        response = new AbstractMessageHandlerResponse("OrderEntry_VoidOrder", false, new OrderJsonModel(operationResults.ResultObject));
                    }
                    else if (operationResults != null)
                    {
                        response = new AbstractMessageHandlerResponse("OrderEntry_VoidOrder", new OperationResponseListJsonModel(operationResults.ResponseList));
                    }
                    else
                    {
                        response = new AbstractMessageHandlerResponse("OrderEntry_VoidOrder", new OperationResponseListJsonModel(true, "Could not void order"));
                    }
                    // Released only after the response is built, so the lock covers the whole
                    // void; the not-owned branch skips this because no lock was gained.
                    Rfms.Database.DbLogon.RecordLocking.UnLock(lockResults.LockEntry);
                }
                else
                {
                    response = new AbstractMessageHandlerResponse("OrderEntry_VoidOrder", new OperationResponseListJsonModel(true, "Could not gain ownership of lock"));
                }
            }
            else
            {
                response = new AbstractMessageHandlerResponse("OrderEntry_VoidOrder", new OperationResponseListJsonModel(true, "Could not retrieve order header"));
            }
            return response;
        }

        /// <summary>
        /// Delivers selected lines of an order. The deliver parameters and the lock info are both
        /// required, and the lock comes from the LockInfo parameter rather than LockEntry as in the
        /// other handlers. The header must be of type Order, and the caller's lock entry must own
        /// its lock before a freshly loaded Order is put into the parameters and handed to
        /// DeliverLines.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse OrderEntry_DeliverLines(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;
            Rfms.BusinessLogic.OrderEntry.DeliverLinesParameters deliverParameters = GetParameter<Rfms.BusinessLogic.OrderEntry.DeliverLinesParameters>(Params.DeliverParameters, jObject, null);
            LockEntryJsonModel lockEntryJsonModel = GetParameter<LockEntryJsonModel>(Params.LockInfo, jObject, null);

            if (deliverParameters != null)
            {
                if (lockEntryJsonModel != null)
                {
                    LockEntry lockEntry = lockEntryJsonModel.GetModel();
                    // Only a header of type Order qualifies, looked up by the number inside the
                    // deliver parameters.
                    Header header = Header.Get(deliverParameters.OrderNumber, InvoiceType.Order);
                    if (header != null)
                    {
                        OwnLockResults ownLockResults = Rfms.Database.DbLogon.RecordLocking.OwnLock(lockEntry, header);
                        if (ownLockResults.OwnLock)
                        {
                            // The Order is built from the stored header with both flags true and
                            // replaces whatever Order the deserialized parameters held, so
                            // delivery works on the stored data.
                            Order order = new Order(header, true, true);
                            deliverParameters.Order = order;
                            // An empty selection is reported as an error, and DeliverLines is
                            // never constructed.
                            if (deliverParameters.SelectedLineNumbers.Count > 0)
                            {
                                var deliverlines = new Rfms.BusinessLogic.OrderEntry.DeliverLines(deliverParameters);
                                var result = deliverlines.Deliver();
                                if (!result.IsError)
                                {
                                    // && binds tighter than ||, so this reads (ERRM true and
                                    // DoingExpress true) or ERRM false. For example, ERRM false
                                    // gives Cut whatever DoingExpress is, ERRM true with
                                    // DoingExpress true also gives Cut, and ERRM true with
                                    // DoingExpress false falls to Staged. Both messages carry
                                    // false, so either one is a success.
                                    if (deliverParameters.Order.ERRM == true && deliverParameters.DoingExpress == true || deliverParameters.Order.ERRM == false)
                                    {
                                        response = new AbstractMessageHandlerResponse("OrderEntry_DeliverLines", new OperationResponseListJsonModel(false, "Cut Lines Processed"));
                                    }
                                    else
                                    {
                                        response = new AbstractMessageHandlerResponse("OrderEntry_DeliverLines", new OperationResponseListJsonModel(false, "Staged Lines Processed"));
                                    }
                                }
                                else
                                {
                                    // The result is passed through whole, so the client sees each
                                    // message DeliverLines produced.
                                    response = new AbstractMessageHandlerResponse("OrderEntry_DeliverLines", new OperationResponseListJsonModel(result));
                                }
                            }
                            else
                            {
                                response = new AbstractMessageHandlerResponse("OrderEntry_DeliverLines", new OperationResponseListJsonModel(true, "No Lines Were Processed"));
                            }
                        }
                        else
                        {
                            // The lock error message is wrapped in a response list here, unlike in
                            // the order Save handler.
                            response = new AbstractMessageHandlerResponse("OrderEntry_DeliverLines", new OperationResponseListJsonModel(true, ownLockResults.ErrorMessage));
                        }
                    }
                    else
                    {
                        response = new AbstractMessageHandlerResponse("OrderEntry_DeliverLines", new OperationResponseListJsonModel(true, "could not find order"));
                    }

                }
                else
                {
                    response = new AbstractMessageHandlerResponse("OrderEntry_DeliverLines", new OperationResponseListJsonModel(true, "No lock info provided"));
                }
            }
            else
            {
                response = new AbstractMessageHandlerResponse("OrderEntry_DeliverLines", new OperationResponseListJsonModel(true, "No deliver parameters provided"));
            }
            return response;

        }

        // City
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse OrderEntry_CityGetRecord(JObject jObject)
        {
            // City records are stored as County. The seqnum falls back to -1 and only positive
            // numbers are looked up, so 0 and negatives get the no-seqnum error.
            AbstractMessageHandlerResponse response = null;
            int cityNumber = GetParameter<int>(Params.Seqnum, jObject, -1);
            if (cityNumber > 0)
            {
                County county = County.Get(cityNumber);
                if (county != null)
                {
                    response = new AbstractMessageHandlerResponse("OrderEntry_CityGetRecord", false, new CountyJsonModel(county));
                }
                else
                {
                    response = new AbstractMessageHandlerResponse("OrderEntry_CityGetRecord", new OperationResponseListJsonModel(true, "City '" + cityNumber.ToString() + "' not found"));
                }
            }
            else
            {
                response = new AbstractMessageHandlerResponse("OrderEntry_CityGetRecord", new OperationResponseListJsonModel(true, "No City seqnum found"));
            }
            return response;
        }

        /// <summary>
        /// Here the fallback is 0 and only 0 is rejected, so a negative seqnum reaches County.Get,
        /// unlike in the get handler. County.Delete's response list is returned whole, so a failed
        /// delete and a successful one both come back through this one response.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse OrderEntry_CityDeleteRecord(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;
            int cityNumber = GetParameter<int>(Params.Seqnum, jObject, 0);
            OperationResponseList orl = new OperationResponseList(ModelOperation.Delete, false, "County");
            if (cityNumber != 0)
            {
                County county = County.Get(cityNumber);
                if (county != null)
                {
                    orl = county.Delete();
                    response = new AbstractMessageHandlerResponse("OrderEntry_CityDeleteRecord", new OperationResponseListJsonModel(orl));
                }
                else
                {
                    response = new AbstractMessageHandlerResponse("OrderEntry_CityDeleteRecord", new OperationResponseListJsonModel(true, "City not found"));
                }
            }
            else
            {
                response = new AbstractMessageHandlerResponse("OrderEntry_CityDeleteRecord", new OperationResponseListJsonModel(true, "No data provided"));
            }
            return response;
        }

        /// <summary>
        /// Builds a County from the posted JSON and saves it, returning the saved County on success
        /// or its response list on failure. No lock is checked for city records.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse OrderEntry_CitySaveRecord(JObject jObject)
        {

            AbstractMessageHandlerResponse response = null;
            CountyJsonModel countyJsonModel = GetParameter<CountyJsonModel>(Params.City, jObject, null);

            if (countyJsonModel != null)
            {
                County county = countyJsonModel.GenerateModel();
                // This holds the County's save result despite its name.
                var orderModelResponse = county.Save();
                if (!orderModelResponse.IsError)
                {
                    response = new AbstractMessageHandlerResponse("OrderEntry_CitySaveRecord", false, new CountyJsonModel(county));
                }
                else
                {
                    response = new AbstractMessageHandlerResponse("OrderEntry_CitySaveRecord", new OperationResponseListJsonModel(orderModelResponse));
                }
            }
            else
            {
                response = new AbstractMessageHandlerResponse("OrderEntry_CitySaveRecord", new OperationResponseListJsonModel(true, "No city or error reading city"));
            }
            return response;
        }

        /// <summary>
        /// No filter is required. When CityFind is absent, countyFind stays null and County.Query
        /// receives null, so this handler has no error response of its own.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse OrderEntry_CityQuery(JObject jObject)
        {
            List<CountyJsonModel> countyJsonModels = new List<CountyJsonModel>();
            CountyFindJsonModel countyFindJsonModel = GetParameter<CountyFindJsonModel>(Params.CityFind, jObject, null);
            CountyFind countyFind = null;
            if (countyFindJsonModel != null)
            {
                countyFind = countyFindJsonModel.GetModel();
            }
            foreach (County county in County.Query(countyFind))
            {
                countyJsonModels.Add(new CountyJsonModel(county));
            }
            return new AbstractMessageHandlerResponse("OrderEntry_CityQuery", false, countyJsonModels);

        }


        // Customer Type
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse OrderEntry_CustomerTypeGetRecord(JObject jObject)
        {
            // Customer types are JobType records. The seqnum is not checked before the lookup, so
            // a missing value reaches JobType.Get as 0, and any null result is reported as an
            // error.
            AbstractMessageHandlerResponse response = null;
            JobType jobType = JobType.Get(GetParameter<int>(Params.Seqnum, jObject, 0));
            if (jobType != null)
            {
                response = new AbstractMessageHandlerResponse("OrderEntry_CustomerTypeGetRecord", false, new JobTypeJsonModel(jobType));
            }
            else
            {
                response = new AbstractMessageHandlerResponse("OrderEntry_CustomerTypeGetRecord", new OperationResponseListJsonModel(true, "Error obtaining customer type"));
            }
            return response;
        }

        /// <summary>
        /// Two guards apply here. A missing JobType parameter gives the not-found message, and a
        /// model that GenerateModel returns as null gives the read error.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse OrderEntry_CustomerTypeSaveRecord(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;
            JobTypeJsonModel jobTypeJsonModel = GetParameter<JobTypeJsonModel>(Params.JobType, jObject, null);
            if (jobTypeJsonModel != null)
            {
                JobType jobType = jobTypeJsonModel.GenerateModel();
                if (jobType != null)
                {
                    var orderModelResponse = jobType.Save();
                    if (!orderModelResponse.IsError)
                    {
                        response = new AbstractMessageHandlerResponse("OrderEntry_CustomerTypeSaveRecord", false, new JobTypeJsonModel(jobType));
                    }
                    else
                    {
                        response = new AbstractMessageHandlerResponse("OrderEntry_CustomerTypeSaveRecord", new OperationResponseListJsonModel(orderModelResponse));
                    }
                }
                else
                {
                    response = new AbstractMessageHandlerResponse("OrderEntry_CustomerTypeSaveRecord", new OperationResponseListJsonModel(true, "Error reading customer type record."));
                }
            }
            else
            {
                response = new AbstractMessageHandlerResponse("OrderEntry_CustomerTypeSaveRecord", new OperationResponseListJsonModel(true, "Customer type not found"));
            }
            return response;
        }

        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse OrderEntry_CustomerTypeList(JObject jObject)
        {
            List<JobTypeJsonModel> jobTypeJsonModels = new List<JobTypeJsonModel>();
            // No criteria come from the request; every record JobType.List(true) returns is
            // serialized, and this handler has no error branch.
            foreach (JobType jobType in JobType.List(true))
            {
                jobTypeJsonModels.Add(new JobTypeJsonModel(jobType));
            }
            return new AbstractMessageHandlerResponse("OrderEntry_CustomerTypeList", false, jobTypeJsonModels);
        }

        /// <summary>
        /// Looks the record up by the JobTypeNumber parameter rather than Seqnum, as the get
        /// handler does, and returns Delete's response list whole.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse OrderEntry_CustomerTypeDeleteRecord(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;
            JobType jobType = JobType.Get(GetParameter<int>(Params.JobTypeNumber, jObject, 0));
            if (jobType != null)
            {
                OperationResponseList orl = jobType.Delete();
                response = new AbstractMessageHandlerResponse("OrderEntry_CustomerTypeDeleteRecord", new OperationResponseListJsonModel(orl));
            }
            else
            {
                response = new AbstractMessageHandlerResponse("OrderEntry_CustomerTypeDeleteRecord", new OperationResponseListJsonModel(true, "Customer type not found"));
            }
            return response;
        }
        
       // AddonCreditMemo
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse OrderEntry_AddonCreditMemoGetRecord(JObject jObject)
        {
            // Addon and credit memo records are Header rows fetched by integer seqnum and wrapped
            // in AddonCreditMemo before serialization.
            AbstractMessageHandlerResponse response = null;
            Header header = Header.Get(GetParameter<int>(Params.Seqnum, jObject, 0));
            if (header != null)
            {
                AddonCreditMemoJsonModel addonCreditMemoJsonModel = new AddonCreditMemoJsonModel(new AddonCreditMemo(header));
                response = new AbstractMessageHandlerResponse("OrderEntry_AddonCreditMemoGetRecord", false, addonCreditMemoJsonModel);
            }
            else
            {
                response = new AbstractMessageHandlerResponse("OrderEntry_AddonCreditMemoGetRecord", new OperationResponseListJsonModel(true, "Not found"));
            }
            return response;
        }

        /// <summary>
        /// Lists an order's addons and credit memos; each header Header.GetChangeOrders returns for
        /// the invoice number becomes one AddonCreditMemoJsonModel. The fallback is an empty
        /// string, which the whitespace check rejects.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse OrderEntry_AddonCreditMemoListRecords(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;
            string orderNumber = GetParameter<string>(Params.InvoiceNumber, jObject, "");
            if (!String.IsNullOrWhiteSpace(orderNumber))
            {
                List<AddonCreditMemoJsonModel> addonCreditMemoJsonModels = new List<AddonCreditMemoJsonModel>();
                foreach (Header header in Header.GetChangeOrders(orderNumber))
                {
                    addonCreditMemoJsonModels.Add(new AddonCreditMemoJsonModel(new AddonCreditMemo(header)));
                }
                response = new AbstractMessageHandlerResponse("OrderEntry_AddonCreditMemoListRecords", false, addonCreditMemoJsonModels);
            }
            else
            {
                response = new AbstractMessageHandlerResponse("OrderEntry_AddonCreditMemoListRecords", new OperationResponseListJsonModel(true, "No invoice number provided"));
            }
            return response;
        }

        /// <summary>
        /// Both the memo and a lock entry are required, and lock ownership is checked against the
        /// memo itself. After a successful save, the parent order is reloaded by the memo's
        /// OrderNumber with both flags true and returned. The client therefore gets the whole order
        /// with the change in place, not just the memo.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse OrderEntry_AddonCreditMemoSaveRecord(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;
            AddonCreditMemoJsonModel addonCreditMemoJsonModel = GetParameter<AddonCreditMemoJsonModel>(Params.Addon_CreditMemo, jObject, null);
            LockEntryJsonModel lockEntryJsonModel = GetParameter<LockEntryJsonModel>(Params.LockEntry, jObject, null);
            if (addonCreditMemoJsonModel != null && lockEntryJsonModel != null)
            {
                AddonCreditMemo addonCreditMemo = addonCreditMemoJsonModel.GetModel();
                LockEntry lockEntry = lockEntryJsonModel.GetModel();
                Rfms.Locking.OwnLockResults ownLockResults = Rfms.Database.DbLogon.RecordLocking.OwnLock(lockEntry, addonCreditMemo);
                if (ownLockResults.OwnLock)
                {
                    var orderModelResponse = addonCreditMemo.Save();
                    if (!orderModelResponse.IsError)
                    {
                        Order order = new Order(Header.Get(addonCreditMemo.OrderNumber), true, true);
                        response = new AbstractMessageHandlerResponse("OrderEntry_AddonCreditMemoSaveRecord", false, new OrderJsonModel(order));
                    }
                    else
                    {
                        response = new AbstractMessageHandlerResponse("OrderEntry_AddonCreditMemoSaveRecord", new OperationResponseListJsonModel(orderModelResponse));
                    }
                }
                else
                {
                    response = new AbstractMessageHandlerResponse("OrderEntry_AddonCreditMemoSaveRecord", new OperationResponseListJsonModel(true, ownLockResults.ErrorMessage));
                }
            }
            else
            {
                response = new AbstractMessageHandlerResponse("OrderEntry_AddonCreditMemoSaveRecord", new OperationResponseListJsonModel(true, "Addon \\ Credit memo not provided"));
            }
            return response;
        }

        /// <summary>
        /// Uses -99999 as a fallback sentinel to tell a missing seqnum apart from any real one,
        /// including 0 and negatives. The header is read by seqnum, lock ownership is checked on
        /// it, and its type must be A or C before it is deleted. The parent order is then
        /// re-totalled, saved and returned.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse OrderEntry_AddonCreditMemoDeleteRecord(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;
            int seqnum = GetParameter<int>(Params.Seqnum, jObject, -99999);
            LockEntryJsonModel lockEntryJsonModel = GetParameter<LockEntryJsonModel>(Params.LockEntry, jObject, null);
            if (seqnum != -99999 && lockEntryJsonModel != null)
            {
                LockEntry lockEntry = lockEntryJsonModel.GetModel();
                Header header = Header.Get(seqnum);
                Rfms.Locking.OwnLockResults ownLockResults = Rfms.Database.DbLogon.RecordLocking.OwnLock(lockEntry, header);
                if (ownLockResults.OwnLock)
                {
                    // validate it's an A or C
                    string orderNumber = header.Inv_Num;
                    // Any other type gets the same message as a failed delete, so the client
                    // cannot tell these two cases apart.
                    if (header.Inv_Type == "A" || header.Inv_Type == "C")
                    {
                        // Delete is passed true. Inv_Num was copied into orderNumber before this
                        // call so the order can be reloaded after the row is removed.
                        var deleteResponse = header.Delete(true);
                        if (!deleteResponse.IsError)
                        {
                            Order order = new Order(Header.Get(orderNumber), true, true);
                            // Totals are recomputed after the addon or credit memo is gone and
                            // then saved, so the stored order totals reflect the deletion before
                            // the order is returned.
                            order.TotalOrder();
                            order.Save();
                            response = new AbstractMessageHandlerResponse("OrderEntry_AddonCreditMemoDeleteRecord", false, new OrderJsonModel(order));
                        }
                        else
                        {
                            response = new AbstractMessageHandlerResponse("OrderEntry_AddonCreditMemoDeleteRecord", new OperationResponseListJsonModel(true, "Could not delete Addon / Credit memo"));
                        }
                    }
                    else
                    {
                        response = new AbstractMessageHandlerResponse("OrderEntry_AddonCreditMemoDeleteRecord", new OperationResponseListJsonModel(true, "Could not delete Addon / Credit memo"));
                    }
                }
                else
                {
                    response = new AbstractMessageHandlerResponse("OrderEntry_AddonCreditMemoDeleteRecord", new OperationResponseListJsonModel(true, ownLockResults.ErrorMessage));
                }
            }
            else
            {
                response = new AbstractMessageHandlerResponse("OrderEntry_AddonCreditMemoDeleteRecord", new OperationResponseListJsonModel(true, "Missing required parameters"));
            }
            return response;
        }

    }
}
