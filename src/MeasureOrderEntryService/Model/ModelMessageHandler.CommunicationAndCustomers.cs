/*
 * Serves request messages for order tracking, PDF history, stored mail, contacts,
 * communication-center counts and lists, notes, customers, recurring descriptions, certification
 * types and the UK country list. Each handler reads its inputs from the incoming JObject with
 * GetParameter, calls a static Get/Query/List/Delete or an instance Save/Delete on a model type,
 * and wraps the result in an AbstractMessageHandlerResponse tagged with a handler name string. The
 * handlers share no state with each other. The Communication_Contacts* handlers forward the same
 * JObject to the Contacts_* handlers. Save handlers convert the incoming JSON model into a domain
 * object, call Save on it, and on success build a new JSON model from that saved instance.
 */
using Newtonsoft.Json.Linq;
using Rfms.Communication.Center;
using Rfms.Core.Api;
using Rfms.JsonModel;
using Rfms.JsonModel.Common;
using Rfms.JsonModel.Composite;
using Rfms.JsonModel.Find;
using Rfms.JsonModel.GridDataSources;
using Rfms.Model;
using Rfms.Model.Common;
using Rfms.Model.Composite;
using Rfms.Model.Find;
using Rfms.Model.GridDataSources;
using Rfms.Model.Query;
using System.Collections.Generic;

namespace MeasureOrderEntryService.Model
{
    public partial class ModelMessageHandler : IMessageHandler
    {
        #region Common Methods

        #region Communication_OrderTrackingGet
        /// <summary>
        /// Return existing Order Tracking
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Communication_OrderTrackingGet(JObject jObject)
        {
            // The order number has a null fallback, so a missing value and an empty or
            // whitespace-only value are both rejected by the check below before any lookup runs.
            string orderNum = GetParameter<string>(ParameterNames.OrderNum, jObject, null);

            // Every branch assigns response, so the method has a single return at the end.
            AbstractMessageHandlerResponse response = null;
            if (!string.IsNullOrWhiteSpace(orderNum))
            {
                // A null result from the lookup is reported as a failure to read tracking data,
                // not as an empty result.
                OrderTracking orderTracking = OrderTracking.Get(orderNum);
                if (orderTracking != null)
                {
                    OrderTrackingJsonModel jsonModel = new OrderTrackingJsonModel(orderTracking);
                    // The false flag marks a non-error response, and the tracking data goes back
                    // as its payload.
                    response = new AbstractMessageHandlerResponse("Communication_OrderTrackingGet", false, jsonModel);
                }
                else
                {
                    // This error path uses the OperationResponseListJsonModel constructor with
                    // true and a message, so the caller gets text instead of tracking data.
                    response = new AbstractMessageHandlerResponse("Communication_OrderTrackingGet", new OperationResponseListJsonModel(true, "could not read tracking data from database"));
                }

            }
            else { response = new AbstractMessageHandlerResponse("Communication_OrderTrackingGet", new OperationResponseListJsonModel(true, "Incorrect parameters provided")); }


            return response;
        }
        #endregion

        #region Communication_OrderTrackingList
        /// <summary>
        /// Return existing Order Tracking
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Communication_OrderTrackingList(JObject jObject)
        {
            // OrderNums falls back to a new empty list rather than null, so OrderTracking.Get
            // always receives a list. What it returns for an empty list is decided there.
            List<string> paramValue = GetParameter<List<string>>(ParameterNames.OrderNums, jObject, new List<string>());
            // RecoveredPrev defaults to false and is passed to the lookup unchanged.
            bool recoveredPrev = GetParameter<bool>(ParameterNames.RecoveredPrev, jObject, false);

            List<OrderTrackingJsonModel> jsonList = new List<OrderTrackingJsonModel>();

            // Each returned record becomes one JSON model, in the order the lookup returned them.
            foreach (OrderTracking orderTracking in OrderTracking.Get(paramValue, recoveredPrev))
            {
                jsonList.Add(new OrderTrackingJsonModel(orderTracking));
            }

            // There is no error branch. The response is always marked non-error, even when the
            // list is empty.
            return new AbstractMessageHandlerResponse("Communication_OrderTrackingList", false, jsonList);
        }
        #endregion

        #region Communication_PdfHistoryGet
        /// <summary>
        /// Gets an existing pdf history by pdfNum
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Communication_PdfHistoryGet(JObject jObject)
        {
            // The PDF number is read from the Seqnum key. When it is missing, 0 is passed to Get
            // without a check, and a not-found result is caught by the null check below.
            int PdfNum = GetParameter<int>(ParameterNames.Seqnum, jObject, 0);

            AbstractMessageHandlerResponse response = null;

            // A null return means no history exists for that number.
            PDFHistory pdfHistory = PDFHistory.Get(PdfNum);

            if (pdfHistory != null)
            {
                PDFHistoryJsonModel pdfHistoryModel = new PDFHistoryJsonModel(pdfHistory);
                // On success the payload is the converted history record.
                response = new AbstractMessageHandlerResponse("Communication_PdfHistoryGet", false, pdfHistoryModel);
            }
            else
            {
                response = new AbstractMessageHandlerResponse("Communication_PdfHistoryGet", new OperationResponseListJsonModel(true, "PDF History not found"));
            }

            return response;
        }
        #endregion

        #region Communication_PdfHistoryDelete
        /// <summary>
        /// Deletes an existing pdf history by pdfNum
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Communication_PdfHistoryDelete(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;

            // The same Seqnum key as the Get handler is used, and its 0 fallback goes to Delete
            // without a check.
            int PdfNum = GetParameter<int>(ParameterNames.Seqnum, jObject, 0);

            // Delete reports its outcome in an OperationResponseList, and IsError chooses the
            // branch below.
            OperationResponseList opList = PDFHistory.Delete(PdfNum);

            if (opList.IsError)
            {
                // On failure the whole list from Delete is forwarded, so the caller sees every
                // message it produced. On success it is replaced by one fixed message.
                response = new AbstractMessageHandlerResponse("Communication_PdfHistoryDelete", new OperationResponseListJsonModel(opList));
            }
            else
            {
                response = new AbstractMessageHandlerResponse("Communication_PdfHistoryDelete", new OperationResponseListJsonModel(false, "PDF History deleted"));
            }

            return response;
        }
        #endregion

        #region Communication_RfmsMailGet
        /// <summary>
        /// Gets an existing rfms email by seqnum
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Communication_RfmsMailGet(JObject jObject)
        {
            // Seqnum falls back to 0, which is passed to the lookup unchecked. Only a null result
            // leads to the not-found response.
            int seqnum = GetParameter<int>(ParameterNames.Seqnum, jObject, 0);

            AbstractMessageHandlerResponse response = null;

            // A null return means no mail record matched the seqnum.
            RFMSMAIL email = RFMSMAIL.Get(seqnum);

            if (email != null)
            {
                RFMSMAILJsonModel emailModel = new RFMSMAILJsonModel(email);
                // On success the stored mail goes back as a converted JSON model.
                response = new AbstractMessageHandlerResponse("Communication_RfmsMailGet", false, emailModel);
            }
            else
            {
                response = new AbstractMessageHandlerResponse("Communication_RfmsMailGet", new OperationResponseListJsonModel(true, "Mail message not found"));
            }

            return response;
        }
        #endregion

        #region Communication_RfmsMailDelete
        /// <summary>
        /// Deletes an existing rfms email by seqnum
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Communication_RfmsMailDelete(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;

            int seqnum = GetParameter<int>(ParameterNames.Seqnum, jObject, 0);

            // As with the PDF delete, the seqnum goes straight to Delete and only IsError on the
            // returned list decides the response.
            OperationResponseList opList = RFMSMAIL.Delete(seqnum);

            if (opList.IsError)
            {
                response = new AbstractMessageHandlerResponse("Communication_RfmsMailDelete", new OperationResponseListJsonModel(opList));
            }
            else
            {
                response = new AbstractMessageHandlerResponse("Communication_RfmsMailDelete", new OperationResponseListJsonModel(false, "RFMS Mail deleted"));
            }

            return response;
        }
        #endregion

        #region Communication_RfmsMailSave
        /// <summary>
        /// Save existing rfms email
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Communication_RfmsMailSave(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;

            // The Email parameter is read straight into an RFMSMAILJsonModel. It is null when
            // absent, which leads to the error in the final else.
            RFMSMAILJsonModel emailJsonModel = GetParameter<RFMSMAILJsonModel>(ParameterNames.Email, jObject, null);

            if (emailJsonModel != null)
            {
                // GenerateModel builds the domain object, and Save is called on that instance.
                RFMSMAIL email = emailJsonModel.GenerateModel();

                // The list returned by Save is the only signal of success or failure.
                OperationResponseList opList = email.Save();

                if (opList.IsError)
                {
                    response = new AbstractMessageHandlerResponse("Communication_RfmsMailSave", new OperationResponseListJsonModel(opList));
                }
                else
                {
                    // The success payload is built from the saved instance, not from the incoming
                    // JSON model.
                    response = new AbstractMessageHandlerResponse("Communication_RfmsMailSave", false, new RFMSMAILJsonModel(email));
                }

            }
            else { response = new AbstractMessageHandlerResponse("Communication_RfmsMailSave", new OperationResponseListJsonModel(true, "No email parameter provided")); }

            return response;
        }
        #endregion

        #region Communication_ContactsGet
        /// <summary>
        /// Gets an existing contact by seqnum
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Communication_ContactsGet(JObject jObject)
        {
            // The Contacts_Get response is passed back unchanged, so it carries the name
            // "Contacts_Get" rather than this handler's name.
            return Contacts_Get(jObject);
        }
        #endregion

        #region Communication_ContactsSave
        /// <summary>
        /// Save existing contact
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Communication_ContactsSave(JObject jObject)
        {
            // Forwards the same JObject, so the contact must be under the Data key. The response
            // keeps the "Contacts_Save" name.
            return Contacts_Save(jObject);
        }
        #endregion

        #region Communication_ContactsDelete
        /// <summary>
        /// Deletes an existing contact by seqnum
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Communication_ContactsDelete(JObject jObject)
        {
            // Forwards to Contacts_Delete with the same Seqnum handling. The response keeps the
            // "Contacts_Delete" name.
            return Contacts_Delete(jObject);
        }
        #endregion

        #region Communication_CountsGet
        /// <summary>
        /// Returns the number(s) of communications that are currently in the messaging center for a specified type
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Communication_CountsGet(JObject jObject)
        {
            // The CountsType is inferred from the Undefined default. Undefined is also what the
            // check below treats as "no type given".
            CountsType countType = GetParameter(ParameterNames.Type, jObject, CountsType.Undefined);
            // -999 is the sentinel for "not supplied", so a seqnum of 0 counts as a real value
            // here, unlike the handlers that fall back to 0.
            int singleCMSeq = GetParameter(ParameterNames.Seqnum, jObject, -999);
            // The unread-message address is optional. When absent, null is passed on to the
            // communications center.
            string unReadMsgEmailAddress = GetParameter<string>(ParameterNames.UnReadMsgEmailAddress, jObject, null);

            // Both values are required. For example, a valid Type with no Seqnum leaves
            // singleCMSeq at -999, so the invalid-parameters response is returned.
            if (countType != CountsType.Undefined && singleCMSeq != -999)
            {
                // The counts come back already as a JSON model and are sent without further
                // conversion.
                CommunicationsCountsJsonModel counts = CommunicationsCenter.GetCounts(countType, singleCMSeq, unReadMsgEmailAddress);
                return new AbstractMessageHandlerResponse("Communication_CountsGet", false, counts);
            }
            // This error uses the constructor that takes a bool and a plain message, not an
            // OperationResponseListJsonModel.
            return new AbstractMessageHandlerResponse("Communication_CountsGet", true, "Invalid parameters");
        }
        #endregion

        #region Communication_CommunicationsGet
        /// <summary>
        /// Returns an existing communication(s) (Notes, CCTs, Post or Email) for a specified type
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Communication_CommunicationsGet(JObject jObject)
        {
            // The parameter handling matches Communication_CountsGet: Undefined and -999 are the
            // sentinels for missing values.
            CountsType countType = GetParameter(ParameterNames.Type, jObject, CountsType.Undefined);
            int singleCMSeq = GetParameter(ParameterNames.Seqnum, jObject, -999);
            string unReadMsgEmailAddress = GetParameter<string>(ParameterNames.UnReadMsgEmailAddress, jObject, null);

            // The same two-part check as the counts handler applies, so both handlers reject the
            // same incomplete input.
            if (countType != CountsType.Undefined && singleCMSeq != -999)
            {
                // The result is a dictionary from string keys to lists of communications, and it
                // goes back as is.
                Dictionary<string, List<CommunicationJsonModel>> communications = CommunicationsCenter.GetCommunications(countType, singleCMSeq, unReadMsgEmailAddress);
                return new AbstractMessageHandlerResponse("Communication_CommunicationsGet", false, communications);
            }
            // This error form matches the counts handler: a true flag with a plain message string.
            return new AbstractMessageHandlerResponse("Communication_CommunicationsGet", true, "Invalid parameters");
        }
        #endregion

        #region Communication_CommunicationsGetAllNotes
        /// <summary>
        /// Returns all notes and remarks
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Communication_CommunicationsGetAllNotes(JObject jObject)
        {
            // There is no validation. An Undefined type and the empty-string defaults for ProdUid
            // and CustUid go straight to GetAllNotesAndRemarks.
            AllNotesType allNotesType = GetParameter(ParameterNames.Type, jObject, AllNotesType.Undefined);
            string prodUid = GetParameter(ParameterNames.ProdUid, jObject, "");
            string custUid = GetParameter(ParameterNames.CustUid, jObject, "");
            // ToJsonModel converts the whole returned collection in one call.
            List<CommunicationJsonModel> notes = CommunicationJsonModel.ToJsonModel(CommunicationsCenter.GetAllNotesAndRemarks(allNotesType, prodUid, custUid));
            // The response is always marked non-error, whatever the notes query returned.
            return new AbstractMessageHandlerResponse("Communication_CommunicationsGetAllNotes", false, notes);
        }
        #endregion

        #endregion

        #region Customer Contacts Methods

        #region Contacts_Get
        /// <summary>
        /// Gets an existing contact by seqnum
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Contacts_Get(JObject jObject)
        {
            // Seqnum falls back to 0, which goes to CMCNTCTS.Get unchecked. Only a null result
            // produces the not-found message.
            int seqnum = GetParameter<int>(ParameterNames.Seqnum, jObject, 0);

            AbstractMessageHandlerResponse response = null;

            CMCNTCTS contact = CMCNTCTS.Get(seqnum);

            if (contact != null)
            {
                // Contacts_Save passes the same two true flags to CMCNTCTSJsonModel, so a fetched
                // contact and a saved contact come back in the same shape.
                CMCNTCTSJsonModel contactModel = new CMCNTCTSJsonModel(contact, true, true);
                response = new AbstractMessageHandlerResponse("Contacts_Get", false, contactModel);
            }
            else
            {
                // A missing contact is reported through an OperationResponseListJsonModel with the
                // error flag set.
                response = new AbstractMessageHandlerResponse("Contacts_Get", new OperationResponseListJsonModel(true, "Contact was not found"));
            }

            return response;
        }
        #endregion

        #region Contacts_Save
        /// <summary>
        /// Save existing contact
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Contacts_Save(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;

            // The contact is read from the Data key. The mail save uses Email and the customer
            // save uses Customer.
            CMCNTCTSJsonModel contactJsonModel = GetParameter<CMCNTCTSJsonModel>(ParameterNames.Data, jObject, null);

            if (contactJsonModel != null)
            {
                // GenerateModel turns the JSON contact into the domain object that is then saved.
                CMCNTCTS contact = contactJsonModel.GenerateModel();

                OperationResponseList opList = contact.Save();

                // The test is the inverse of the mail save's, but the outcome is the same: success
                // returns the saved contact and failure returns the list.
                if (!opList.IsError)
                {
                    response = new AbstractMessageHandlerResponse("Contacts_Save", false, new CMCNTCTSJsonModel(contact, true, true));

                }
                else
                {
                    // On failure the list returned by Save is forwarded so the caller sees each
                    // message.
                    response = new AbstractMessageHandlerResponse("Contacts_Save", new OperationResponseListJsonModel(opList));
                }

            }
            else { response = new AbstractMessageHandlerResponse("Contacts_Save", new OperationResponseListJsonModel(true, "No contact was provided")); }

            return response;
        }
        #endregion

        #region Contacts_Delete
        /// <summary>
        /// Deletes an existing contact by seqnum
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Contacts_Delete(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;

            int seqnum = GetParameter<int>(ParameterNames.Seqnum, jObject, 0);

            // Delete is called without first loading the contact. Its OperationResponseList alone
            // decides the response.
            OperationResponseList opList = CMCNTCTS.Delete(seqnum);

            if (opList.IsError)
            {
                response = new AbstractMessageHandlerResponse("Contacts_Delete", new OperationResponseListJsonModel(opList));
            }
            else
            {
                // On success the list is replaced by one fixed message.
                response = new AbstractMessageHandlerResponse("Contacts_Delete", new OperationResponseListJsonModel(false, "Contact deleted"));
            }

            return response;
        }
        #endregion

        #region Contacts_Query
        /// <summary>
        /// Returns a list of contacts matching search parameters
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Contacts_Query(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;

            // Either a search text or a non-empty refresh list is enough to run the query.
            string searchValue = GetParameter<string>(ParameterNames.SearchValue, jObject, null);
            // RefreshList falls back to null, which the condition below checks before reading
            // Count.
            List<int> refreshList = GetParameter<List<int>>(ParameterNames.RefreshList, jObject, null);

            // The filter is built before the check so it can be attached to the response on both
            // paths.
            CMCNTCTSFind filter = new CMCNTCTSFind();
            filter.SearchValue = searchValue;
            filter.RefreshList = refreshList;

            // For example, a searchValue of "  " with an empty refreshList gives the error
            // response, while a null searchValue with refreshList [5] runs the query.
            if (!string.IsNullOrWhiteSpace(searchValue) || (refreshList != null && refreshList.Count > 0))
            {
                // Query results are converted in one ToJsonModel call.
                response = new AbstractMessageHandlerResponse("Contacts_Query", false, CMCNTCTSJsonModel.ToJsonModel(CMCNTCTS.Query(filter)));
            }
            else
            {
                response = new AbstractMessageHandlerResponse("Contacts_Query", new OperationResponseListJsonModel(true, "No search value provided"));
            }

            // The filter is added to the response whether the query ran or not.
            response.AddFilter(filter);

            return response;
        }
        #endregion

        #endregion

        #region Customer Methods

        #region Customer_Query
        /// <summary>

        /// Search for customers matching the find parameters
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Customer_Query(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;

            // FindParameters is read into a CustomerFindJsonModel, and a null value leads to the
            // error in the final else.
            CustomerFindJsonModel findFilterJsonModel = GetParameter<CustomerFindJsonModel>(ParameterNames.FindParameters, jObject, null);

            if (findFilterJsonModel != null)
            {
                // GetModel converts the JSON filter into the CustomerFind used by the query.
                CustomerFind customerFind = findFilterJsonModel.GetModel();

                // The query returns full customer data rows, which Customer_QueryLightWeight
                // replaces with a lighter row type.
                List<CustomerDataRow> results = CustomerDataRow.Query(customerFind);

                response = new AbstractMessageHandlerResponse("Customer_Query", false, CustomerDataRowJsonModel.Get(results));
                // Here the filter is attached only on success, unlike Contacts_Query, which
                // attaches it on both paths.
                response.AddFilter(customerFind);
            }
            else { response = new AbstractMessageHandlerResponse("Customer_Query", new OperationResponseListJsonModel(true, "No search parameters provided")); }

            return response;
        }
        #endregion

        #region Customer_Get
        /// <summary>
        /// Gets an existing customer by seqnum
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Customer_Get(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;

            // Seqnum falls back to 0, which is passed to the lookup unchecked.
            int seqnum = GetParameter<int>(ParameterNames.Seqnum, jObject, 0);
            // Contacts are loaded with the customer unless the request sets this parameter to
            // false.
            bool includeContacts = GetParameter<bool>(ParameterNames.Contacts, jObject, true);

            // A null composite means no customer exists for the seqnum.
            CustomerComposite customer = CustomerComposite.Get(seqnum, includeContacts);

            if (customer != null)
            {
                // The payload is the whole composite converted by CustomerCompositeJsonModel.
                response = new AbstractMessageHandlerResponse("Customer_Get", false, new CustomerCompositeJsonModel(customer));
            }
            else
            {
                response = new AbstractMessageHandlerResponse("Customer_Get", new OperationResponseListJsonModel(true, "Customer not found"));
            }

            return response;
        }
        #endregion

        #region Customer_Save
        /// <summary>
        /// Save existing Customer
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Customer_Save(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;

            // The customer is read from the Customer key as a composite JSON model.
            CustomerCompositeJsonModel jsonModel = GetParameter<CustomerCompositeJsonModel>(ParameterNames.Customer, jObject, null);

            if (jsonModel != null)
            {
                // Composite models are converted with GetModel, not the GenerateModel used by the
                // simpler types.
                CustomerComposite customer = jsonModel.GetModel();

                // Save is called on the composite, and its result list decides the response.
                OperationResponseList opList = customer.Save();

                if (opList.IsError)
                {
                    response = new AbstractMessageHandlerResponse("Customer_Save", new OperationResponseListJsonModel(opList));
                }
                else
                {
                    // The success payload is rebuilt from the saved composite, not the incoming
                    // JSON.
                    response = new AbstractMessageHandlerResponse("Customer_Save", false, new CustomerCompositeJsonModel(customer));
                }

            }
            else { response = new AbstractMessageHandlerResponse("Customer_Save", new OperationResponseListJsonModel(true, "No customer provided")); }

            return response;
        }
        #endregion

        #region Customer_Delete
        /// <summary>
        /// Deletes an existing customer by seqnum
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Customer_Delete(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;

            // A nullable int tells a missing seqnum apart from an explicit 0. Only absence is
            // rejected, and an explicit 0 goes on to the lookup.
            int? seqnum = GetParameter<int?>(ParameterNames.Seqnum, jObject, null);

            if (seqnum.HasValue)
            {
                // The customer is loaded with contacts (true) before deletion, so a missing record
                // is reported as not found instead of reaching Delete.
                CustomerComposite customer = CustomerComposite.Get(seqnum.Value, true);

                if (customer != null)
                {
                    // Delete runs on the loaded composite instance, and its list decides between
                    // the error and success responses.
                    OperationResponseList opList = customer.Delete(); 

                    if (opList.IsError)
                    {
                        response = new AbstractMessageHandlerResponse("Customer_Delete", new OperationResponseListJsonModel(opList));
                    }
                    else
                    {
                        response = new AbstractMessageHandlerResponse("Customer_Delete", new OperationResponseListJsonModel(false, "Customer deleted"));
                    }

                }
                else
                {
                    // This not-found case is separate from the missing-seqnum case handled by the
                    // outer else.
                    response = new AbstractMessageHandlerResponse("Customer_Delete", new OperationResponseListJsonModel(true, "Customer was not found"));
                }
            }
            else { response = new AbstractMessageHandlerResponse("Customer_Delete", new OperationResponseListJsonModel(true, "Customer seqnum not provided")); }

            return response;
        }
        #endregion

        #region Customer_QueryLightWeight
        /// <summary>

        /// Search for customers matching the find parameters
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Customer_QueryLightWeight(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;

            // The input handling is the same as Customer_Query, so both handlers accept the same
            // filter model.
            CustomerFindJsonModel findFilterJsonModel = GetParameter<CustomerFindJsonModel>(ParameterNames.FindParameters, jObject, null);

            if (findFilterJsonModel != null)
            {
                CustomerFind customerFind = findFilterJsonModel.GetModel();

                // Only the row type differs from Customer_Query: the lightweight query returns
                // CustomerLightWeightDataRow results.
                List<CustomerLightWeightDataRow> results = CustomerLightWeightDataRow.Query(customerFind);

                response = new AbstractMessageHandlerResponse("Customer_QueryLightWeight", false, CustomerLightWeightDataRowJsonModel.Get(results));
                // As in Customer_Query, the filter is attached only when the query ran.
                response.AddFilter(customerFind);
            }
            else { response = new AbstractMessageHandlerResponse("Customer_QueryLightWeight", new OperationResponseListJsonModel(true, "No search parameters provided")); }

            return response;
        }
        #endregion

        #region Customer_GetMainCustomerList
        /// <summary>
        /// Gets a light list of main customers
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Customer_GetMainCustomerList(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;

            // No parameters are read, so the contents of jObject have no effect on the result.
            List<CustomerMainDataRow> results = CustomerMainDataRow.Query();

            // Both branches pass false. When the query returns null, the payload is a plain
            // message instead of a list.
            if (results != null)
            {
                // The raw data rows are returned without conversion to JSON models.
                response = new AbstractMessageHandlerResponse("Customer_GetMainCustomerList", false, results);
            }
            else
            {
                response = new AbstractMessageHandlerResponse("Customer_GetMainCustomerList", false, "No records were found");
            }

            return response;
        }
        #endregion

        #region Customer_RecurDescList
        /// <summary>
        /// Gets a list of all Recurring descriptions
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Customer_RecurDescList(JObject jObject)
        {
            List<RecurDescJsonModel> recurList = new List<RecurDescJsonModel>();
            // RecurDesc.List takes no arguments, and each entry it returns is converted.
            foreach (RecurDesc recurDesc in RecurDesc.List())
            {
                recurList.Add(new RecurDescJsonModel(recurDesc));
            }

            return new AbstractMessageHandlerResponse("Customer_RecurDescList", false, recurList);
        }
        #endregion

        #region Customer_RecurDescSave
        /// <summary>
        /// Save recurring description
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Customer_RecurDescSave(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;

            // The recurring description is read from the Data key and is null when absent.
            RecurDescJsonModel recurDescJsonModel = GetParameter<RecurDescJsonModel>(ParameterNames.Data, jObject, null);

            if (recurDescJsonModel != null)
            {
                // GenerateModel builds the domain object that Save is called on.
                RecurDesc recurDesc = recurDescJsonModel.GenerateModel();

                OperationResponseList opList = recurDesc.Save();

                // Success returns the saved instance as a new JSON model, and failure returns
                // Save's list.
                if (!opList.IsError)
                {
                    response = new AbstractMessageHandlerResponse("Customer_RecurDescSave", false, new RecurDescJsonModel(recurDesc));
                }
                else
                {
                    response = new AbstractMessageHandlerResponse("Customer_RecurDescSave", new OperationResponseListJsonModel(opList));
                }

            }
            else { response = new AbstractMessageHandlerResponse("Customer_RecurDescSave", new OperationResponseListJsonModel(true, "No data provided")); }

            return response;
        }
        #endregion

        #region Customer_RecurDescDelete
        /// <summary>
        /// Deletes a recurring description
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Customer_RecurDescDelete(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;

            // The seqnum is read inline with a 0 fallback. A null result from Get leads to "Record
            // not found".
            RecurDesc recurDesc = RecurDesc.Get(GetParameter<int>(ParameterNames.Seqnum, jObject, 0));

            if (recurDesc != null)
            {
                OperationResponseList opList = recurDesc.Delete();
                // Delete's list is wrapped whether or not it holds an error, so this handler has
                // no separate success message.
                response = new AbstractMessageHandlerResponse("Customer_RecurDescDelete", new OperationResponseListJsonModel(opList));
            }
            else
            {
                response = new AbstractMessageHandlerResponse("Customer_RecurDescDelete", new OperationResponseListJsonModel(true, "Record not found"));
            }

            return response;
        }
        #endregion

        #region Customer_CertificationTypeList
        /// <summary>
        /// Gets a list of Certification Types
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Customer_CertificationTypeList(JObject jObject)
        {
            // ShowDeleted falls back to true, so omitting it includes deleted certification types
            // in the list.
            bool showDeleted = GetParameter<bool>(ParameterNames.ShowDeleted, jObject, true);

            List<CertificationTypeJsonModel> list = new List<CertificationTypeJsonModel>();
            // Each certification type returned for the showDeleted setting is converted in order.
            foreach (CertificationType certificationType in CertificationType.List(showDeleted))
            {
                list.Add(new CertificationTypeJsonModel(certificationType));
            }

            // The list is always returned as a non-error response.
            return new AbstractMessageHandlerResponse("Customer_CertificationTypeList", false, list);
        }
        #endregion

        #region Customer_CertificationTypeSave
        /// <summary>
        /// Save Certification Type
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Customer_CertificationTypeSave(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;

            // The certification type is read from the Data key, and null leads to the "No data
            // provided" error.
            CertificationTypeJsonModel certificationTypeJsonModel = GetParameter<CertificationTypeJsonModel>(ParameterNames.Data, jObject, null);

            if (certificationTypeJsonModel != null)
            {
                // GenerateModel converts the JSON model into the domain object that is saved.
                CertificationType certificationType = certificationTypeJsonModel.GenerateModel();

                OperationResponseList opList = certificationType.Save();

                // Success returns a JSON model rebuilt from the saved instance, and failure
                // forwards Save's list.
                if (!opList.IsError)
                {
                    response = new AbstractMessageHandlerResponse("Customer_CertificationTypeSave", false, new CertificationTypeJsonModel(certificationType));
                }
                else
                {
                    response = new AbstractMessageHandlerResponse("Customer_CertificationTypeSave", new OperationResponseListJsonModel(opList));
                }

            }
            else { response = new AbstractMessageHandlerResponse("Customer_CertificationTypeSave", new OperationResponseListJsonModel(true, "No data provided")); }

            return response;
        }
        #endregion

        #region Customer_CertificationTypeDelete
        /// <summary>
        /// Deletes a Certification Type
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Customer_CertificationTypeDelete(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;

            // The seqnum is read inline with a 0 fallback. The record is loaded first so a missing
            // one is reported before Delete is attempted.
            CertificationType certificationType = CertificationType.Get(GetParameter<int>(ParameterNames.Seqnum, jObject, 0));

            if (certificationType != null)
            {
                OperationResponseList opList = certificationType.Delete();
                // As in the recurring-description delete, Delete's list is returned on both
                // success and failure.
                response = new AbstractMessageHandlerResponse("Customer_CertificationTypeDelete", new OperationResponseListJsonModel(opList));
            }
            else
            {
                response = new AbstractMessageHandlerResponse("Customer_CertificationTypeDelete", new OperationResponseListJsonModel(true, "Record not found"));
            }

            return response;
        }
        #endregion

        #region Customer_UKCountryList
        /// <summary>
        /// Gets a list of UKCountry
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Customer_UKCountryList(JObject jObject)
        {
            // UK_Country.List takes no filter, so the response holds every entry it returns.
            List<UK_CountryJsonModel> list = new List<UK_CountryJsonModel>();
            foreach (UK_Country uK_Country in UK_Country.List())
            {
                list.Add(new UK_CountryJsonModel(uK_Country));
            }

            // The response is always marked non-error.
            return new AbstractMessageHandlerResponse("Customer_UKCountryList", false, list);
        }
        #endregion

        #endregion
    }
}
