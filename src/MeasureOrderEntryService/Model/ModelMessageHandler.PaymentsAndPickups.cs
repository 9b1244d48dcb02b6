/*
 * Routes payment, pickup, product and setup-table requests to the model layer and wraps each
 * result in an AbstractMessageHandlerResponse. Each handler marked with MessageHandlerMethod reads
 * its inputs from the incoming JObject through GetParameter and loads, saves or deletes model
 * records. It then returns either a JSON model with the error flag cleared or an
 * OperationResponseListJsonModel that carries the outcome or error text. Handlers do not call one
 * another and share no instance state. The one shared item is a static lock that makes credit card
 * webhook callbacks run one at a time.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Rfms.JsonModel;
using Rfms.JsonModel.Composite;
using Rfms.JsonModel.Common;
using Rfms.JsonModel.GridDataSources;
using Rfms.Model;
using Rfms.Model.Common;
using Rfms.Model.Query;
using Rfms.Model.Composite;
using Rfms.Model.GridDataSources;
using Rfms.Model.Flags;
using Rfms.Core.Api;
using Rfms.Database;
using Rfms.Crypto;
using Rfms.Utility;
using BusinessLogic = Rfms.BusinessLogic;
using Utility = Rfms.Utility;

namespace MeasureOrderEntryService.Model
{
    public partial class ModelMessageHandler : IMessageHandler
    {
        /// <summary>
        /// Static, so a single lock is shared by every handler instance in the process.
        /// Payment_CreditCardPaymentWebHookCallBack holds it for its whole lookup-then-save
        /// sequence.
        /// </summary>
        private static readonly object webHookCallBackLock = new object();

        #region Payment Calls
        #region Credit Cards

        /// <summary>
        /// Looks up token info by the RecordId parameter. Returns the token as a
        /// TokenInfoJsonModel, or an error response when TokenInfo.Get finds nothing.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Payment_GetCreditCardToken(Newtonsoft.Json.Linq.JObject jObject)
        {
            // The record id is read and passed straight to the lookup, so an id of 0 simply gets
            // whatever TokenInfo.Get returns for 0.
            TokenInfo tokenInfo = TokenInfo.Get(GetParameter<int>(ParameterNames.RecordId, jObject));
            if (tokenInfo != null)
            {
                return new AbstractMessageHandlerResponse("Payment_GetCreditCardToken", false, new TokenInfoJsonModel(tokenInfo));
            }
            return new AbstractMessageHandlerResponse("Payment_GetCreditCardToken", new OperationResponseListJsonModel(true, "token info was not found"));
        }
        /// <summary>
        /// Writes the primary merchant id onto the shared system configuration's payment settings
        /// and always answers "updated". No lookup or validation happens first.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Payment_SetPrimaryMerchantId(Newtonsoft.Json.Linq.JObject jObject)
        {
            // If the request has no MerchantId, the default "" is assigned, which sets the primary
            // merchant id to an empty string.
            string merchantId = GetParameter<string>(ParameterNames.MerchantId, jObject, "");
            Rfms.Database.DbLogon.SystemConfiguration.PaymentSettings.PrimaryMerchantId = merchantId;
            return new AbstractMessageHandlerResponse("Payment_SetPrimaryMerchantId", new OperationResponseListJsonModel(false, "updated"));
        }
        /// <summary>
        /// Replaces the merchant id, user name and password on the store chosen by StoreNumber,
        /// then saves the store. The user name and password arrive Base64-encoded and encrypted,
        /// and are decrypted before storing.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Payment_UpdateMerchantId(Newtonsoft.Json.Linq.JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;
            int storeNumber = GetParameter<int>(ParameterNames.StoreNumber, jObject);
            string merchantId = GetParameter<string>(ParameterNames.MerchantId, jObject, "");
            // User name and password default to null here. The blocks below turn null or
            // whitespace into "", so they never reach the store as null.
            string merchantUserName = GetParameter<string>(ParameterNames.MerchantUserName, jObject,null);
            string merchantPw = GetParameter<string>(ParameterNames.MerchantPw, jObject,null);
            //decrypt
            if (!string.IsNullOrWhiteSpace(merchantUserName))
            {
                // The Base64 text is decoded to bytes first. Text that is not valid Base64 makes
                // Convert.FromBase64String throw a FormatException, which this method does not
                // catch.
                merchantUserName = Aes.Decrypt(Convert.FromBase64String(merchantUserName), "AES_KEY_PLACEHOLDER", new byte[16]);
            }
            else
            {
                // A blank or missing user name still overwrites the stored value. Sending only a
                // new merchant id therefore clears the saved credentials.
                merchantUserName = "";
            }
            if (!string.IsNullOrWhiteSpace(merchantPw))
            {
                merchantPw = Aes.Decrypt(Convert.FromBase64String(merchantPw), "AES_KEY_PLACEHOLDER", new byte[16]);
            }
            else
            {
                merchantPw = "";
            }

            // All three merchant fields are assigned together and saved in one store.Save call. A
            // failed save returns the save's own messages instead of "updated".
            Store store = Store.GetByStoreNumber(storeNumber);
            if (store != null)
            {
                store.MerID = merchantId;
                store.MerUserName = merchantUserName;
                store.MerPW = merchantPw;
                OperationResponseList orl = store.Save();
                if (!orl.IsError)
                {
                    response = new AbstractMessageHandlerResponse("Payment_UpdateMerchantId", new OperationResponseListJsonModel(false, "updated"));
                }
                else
                {
                    response = new AbstractMessageHandlerResponse("Payment_UpdateMerchantId", new OperationResponseListJsonModel(orl));
                }
            }
            else
            {
                // When no store matches, nothing is saved and the store number is echoed in the
                // error text, e.g. "store '12' was not found".
                response = new AbstractMessageHandlerResponse("Payment_UpdateMerchantId", new OperationResponseListJsonModel(true, "store '" + storeNumber.ToString() + "' was not found"));
            }

            return response;
        }
        #endregion
        #region PreAuth
        /// <summary>
        /// Builds a PreAuth model from the posted PreAuthJsonModel and saves it. On success it
        /// returns the saved model re-wrapped as JSON, so any values set during Save are sent back
        /// to the caller.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Payment_AddPreAuthorization(Newtonsoft.Json.Linq.JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;
            PreAuthJsonModel preAuthInput = GetParameter<PreAuthJsonModel>(ParameterNames.PreAuthInput, jObject);
            // A null here means the PreAuthInput parameter was absent or could not be read into
            // the model. That case is reported as an error without touching the database.
            if (preAuthInput != null)
            {
                PreAuth preAuth = preAuthInput.GenerateModel();
                OperationResponseList orl = preAuth.Save();
                if (!orl.IsError)
                {
                    response = new AbstractMessageHandlerResponse("Payment_AddPreAuthorization", false, new PreAuthJsonModel(preAuth));
                }
                else
                {
                    response = new AbstractMessageHandlerResponse("Payment_AddPreAuthorization", new OperationResponseListJsonModel(orl));
                }
            }
            else
            {
                response = new AbstractMessageHandlerResponse("Payment_AddPreAuthorization", new OperationResponseListJsonModel(true, "could not read preauthorization data"));
            }
            return response;
        }
        /// <summary>
        /// Fetches the pre-authorization for a document type and number pair.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Payment_GetPreAuthorization(Newtonsoft.Json.Linq.JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;
            CreditCardDocumentType docType = GetParameter<CreditCardDocumentType>(ParameterNames.DocumentType, jObject);
            int docNumber = GetParameter<int>(ParameterNames.DocumentNumber, jObject);
            PreAuth preAuth = PreAuth.Get(docType, docNumber);
            if (preAuth != null)
            {
                response = new AbstractMessageHandlerResponse("Payment_GetPreAuthorization", false, new PreAuthJsonModel(preAuth));
            }
            else
            {
                // A missing pre-authorization is reported with the error flag false, so callers
                // see "No preauthorization found" as an ordinary message rather than a failure.
                response = new AbstractMessageHandlerResponse("Payment_GetPreAuthorization", new OperationResponseListJsonModel(false, "No preauthorization found"));
            }

            return response;
        }
        /// <summary>
        /// Deletes a pre-authorization by its session key. The bool result of PreAuth.Delete is the
        /// only signal, so no further detail reaches the caller on failure.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Payment_DeletePreAuthorization(Newtonsoft.Json.Linq.JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;
            // A missing key defaults to "" and is still passed to PreAuth.Delete.
            string preAuthSessionKey = GetParameter<string>(ParameterNames.PreAuthSessionKey, jObject, "");
            if (PreAuth.Delete(preAuthSessionKey))
            {
                response = new AbstractMessageHandlerResponse("Payment_DeletePreAuthorization", new OperationResponseListJsonModel(false, "deleted"));
            }
            else
            {
                response = new AbstractMessageHandlerResponse("Payment_DeletePreAuthorization", new OperationResponseListJsonModel(true, "Failed to delete preauthorization"));
            }
            return response;
        }
        #endregion
        #region Manually Capture payment
        /// <summary>
        /// Lists receipts that can be refunded, using the customer, sale type, invoice-number,
        /// store and refund-amount filters. All filtering is left to ReceiptForRefundDataRow.List,
        /// and this method only maps each row to a ReceiptForRefundJsonModel.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Payment_ListReceiptsForRefund(Newtonsoft.Json.Linq.JObject jObject)
        {
            string customerNumber = GetParameter<string>(ParameterNames.CustomerNumber, jObject, "");
            int saleTypeFilter = GetParameter<int>(ParameterNames.SaleTypeFlag, jObject);
            string invNumFilter = GetParameter<string>(ParameterNames.InvoiceNumberFilter, jObject, "");
            int storeNumber = GetParameter<int>(ParameterNames.StoreNumber, jObject);
            double refundAmount= GetParameter<double>(ParameterNames.RefundAmount, jObject);
            // The filters are passed through unchanged. Omitted string filters arrive as "", and
            // the int and double filters arrive as whatever GetParameter returns when they are
            // absent.
            List<ReceiptForRefundDataRow> list = ReceiptForRefundDataRow.List(customerNumber, saleTypeFilter, invNumFilter, storeNumber, refundAmount);
            List<ReceiptForRefundJsonModel> receiptList = new List<ReceiptForRefundJsonModel>();
            foreach (ReceiptForRefundDataRow r in list)
            {
                receiptList.Add(new ReceiptForRefundJsonModel(r));
            }
            // An empty result still gives a success response with an empty list.
            return new AbstractMessageHandlerResponse("Payment_ListReceiptsForRefund", false, receiptList);
        }
        /// <summary>
        /// Stores the payload of a credit card payment webhook against its message Id. It updates
        /// the transaction with that Id when one exists and creates one when it does not.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Payment_CreditCardPaymentWebHookCallBack(Newtonsoft.Json.Linq.JObject jObject)
        {
            // Lookup and save happen under the shared lock. Without it, two callbacks for the same
            // new Id could both find no record and both try to insert one.
            lock (webHookCallBackLock)
            {

                AbstractMessageHandlerResponse response = null;
                string data = GetParameter<string>(ParameterNames.Data, jObject);
                string Id = GetParameter<string>(ParameterNames.Id, jObject);
                // The Id is looked up before it is checked for blank. A null or whitespace Id only
                // reaches the error branch if this lookup returns null.
                NewCoPayTransaction transaction = NewCoPayTransaction.Get(Id);
                OperationResponseList resp = null;
                if (transaction != null)
                {
                    transaction.Data = data;
                    // Save is called with true on both the update and the insert path.
                    resp = transaction.Save(true);
                }
                else if (!string.IsNullOrWhiteSpace(Id))
                {
                    transaction = new NewCoPayTransaction();
                    transaction.Id = Id;
                    transaction.Data = data;
                    resp = transaction.Save(true);
                }
                else
                {
                    // Only this branch sets the response directly. resp stays null, so the checks
                    // below leave this error response unchanged.
                    response = new AbstractMessageHandlerResponse("Payment_CreditCardPaymentWebHookCallBack", true, "there was no record matching that message Id");
                }

                // resp is non-null only when a save ran. A clean save returns no payload, and a
                // failed save returns its exception messages with the error flag set.
                if (resp != null && !resp.IsError)
                {
                    response = new AbstractMessageHandlerResponse("Payment_CreditCardPaymentWebHookCallBack", false, null);
                }
                else if (resp != null)
                {
                    response = new AbstractMessageHandlerResponse("Payment_CreditCardPaymentWebHookCallBack", true, resp.ExceptionMessages);
                }

                return response;
            }
        }
        #endregion
        #region Configuration

        /// <summary>
        /// Saves a credit card configuration built from the posted CreditCardConfJsonModel. On
        /// success it returns the saved model; otherwise it returns the save's operation responses.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Payment_CreditCardConfigSave(Newtonsoft.Json.Linq.JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;
            CreditCardConfJsonModel input = GetParameter<CreditCardConfJsonModel>(ParameterNames.CreditCardConfig, jObject);
            if (input != null)
            {
                CreditCardConf conf = input.GenerateModel();
                OperationResponseList orl = conf.Save();
                if (!orl.IsError)
                {
                    response = new AbstractMessageHandlerResponse("Payment_CreditCardConfigSave", false, new CreditCardConfJsonModel(conf));
                }
                else
                {
                    response = new AbstractMessageHandlerResponse("Payment_CreditCardConfigSave", new OperationResponseListJsonModel(orl));
                }
            }
            else
            {
                // A missing or unreadable config is rejected here before any model is built.
                response = new AbstractMessageHandlerResponse("Payment_CreditCardConfigSave", true, "No credit card config provided");
            }

            return response;
        }
        /// <summary>
        /// Deletes the credit card configuration with the given RecordId. The delete's operation
        /// response list is returned as-is whether it succeeded or failed, so callers must inspect
        /// its error flag.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Payment_CreditCardConfigDelete(Newtonsoft.Json.Linq.JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;
            int confId = GetParameter<int>(ParameterNames.RecordId, jObject);
            CreditCardConf conf = CreditCardConf.Get(confId);
            if (conf != null)
            {
                OperationResponseList orl = conf.Delete();
                response = new AbstractMessageHandlerResponse("Payment_CreditCardConfigDelete", new OperationResponseListJsonModel(orl));
            }
            else
            {
                response = new AbstractMessageHandlerResponse("Payment_CreditCardConfigDelete", true, "Credit card config not found");
            }

            return response;
        }
        /// <summary>
        /// Returns every credit card configuration converted in one call by
        /// CreditCardConfJsonModel.ToJsonModel. The response is always flagged as a success.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Payment_CreditCardConfigList(Newtonsoft.Json.Linq.JObject jObject)
        {
            return new AbstractMessageHandlerResponse("Payment_CreditCardConfigList", false, CreditCardConfJsonModel.ToJsonModel(CreditCardConf.List()));
        }
        #endregion
        #endregion
        #region Pickup Calls
        /// <summary>
        /// Returns the open pickups for one invoice, each mapped to a CusotmerPickupJsonModel. When
        /// none are open, the result is an empty list flagged as success.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Pickup_GetOpen(Newtonsoft.Json.Linq.JObject jObject)
        {
            string invoiceNumber = GetParameter<string>(ParameterNames.InvoiceNumber, jObject);
            List<CusotmerPickupJsonModel> list = new List<CusotmerPickupJsonModel>();
            foreach (Rfms.BusinessLogic.Pickup.CustomerPickup customerPickup in BusinessLogic.Pickup.CustomerPickup.GetOpen(invoiceNumber))
            {
                list.Add(new CusotmerPickupJsonModel(customerPickup));
            }
            return new AbstractMessageHandlerResponse("Pickup_GetOpen", false, list);
        }
        /// <summary>
        /// Same shape as Pickup_GetOpen, but it returns the invoice's pickup history from
        /// CustomerPickup.ListHistory.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Pickup_ListHistory(Newtonsoft.Json.Linq.JObject jObject)
        {
            string invoiceNumber = GetParameter<string>(ParameterNames.InvoiceNumber, jObject);
            List<CusotmerPickupJsonModel> list = new List<CusotmerPickupJsonModel>();
            foreach (Rfms.BusinessLogic.Pickup.CustomerPickup customerPickup in BusinessLogic.Pickup.CustomerPickup.ListHistory(invoiceNumber))
            {
                list.Add(new CusotmerPickupJsonModel(customerPickup));
            }
            return new AbstractMessageHandlerResponse("Pickup_ListHistory", false, list);
        }
        /// <summary>
        /// Lists open pickups across all invoices through the parameterless GetOpen overload.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Pickup_ListOpen(Newtonsoft.Json.Linq.JObject jObject)
        {
            List<CusotmerPickupJsonModel> list = new List<CusotmerPickupJsonModel>();
            foreach (Rfms.BusinessLogic.Pickup.CustomerPickup customerPickup in BusinessLogic.Pickup.CustomerPickup.GetOpen())
            {
                list.Add(new CusotmerPickupJsonModel(customerPickup));
            }
            return new AbstractMessageHandlerResponse("Pickup_ListOpen", false, list);
        }
        /// <summary>
        /// Records a pickup for an invoice. The posted quantities are keyed by customer line
        /// number. Roll-goods line quantities are first converted from their display form through
        /// UnitQuantityConversionHelper. The adjusted quantities are then applied to each open
        /// pickup on the invoice, and one response per pickup is returned.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Pickup_Pickup(Newtonsoft.Json.Linq.JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;
            string invoiceNumber = GetParameter<string>(ParameterNames.InvoiceNumber, jObject);
            // When the parameter is absent the default is an empty dictionary, so the Count check
            // below rejects the request instead of failing on null.
            Dictionary<int, double> pickupQuantities = GetParameter<Dictionary<int, double>>(ParameterNames.PickupQuantitiesKeyIdValueQuanity, jObject, new Dictionary<int, double>());
            string cashier = GetParameter<string>(ParameterNames.Cashier, jObject, "");
            DateTime? exportDate = GetParameter<DateTime?>(ParameterNames.ExportDate, jObject);
            // Both an invoice number and at least one line quantity are required. Otherwise
            // nothing is read or changed and "Incomplete pickup information provided" is returned.
            if (!string.IsNullOrWhiteSpace(invoiceNumber) && pickupQuantities.Count > 0)
            {
                SqlCommand cmd = DbLogon.SqlCommand;
                try
                {
                    // Reads the line number and product code of every line on the invoice, so
                    // roll-goods lines can be found among the posted keys. NOLOCK reads the rows
                    // without taking shared locks.
                    cmd.CommandText = @"SELECT [Line_Num],[Pr_Code] FROM [dbo].[CustLine] WITH(NOLOCK) WHERE [Inv_Num]=@Inv_Num";
                    SqlHelper.AddWithValue(cmd, "@Inv_Num", invoiceNumber);
                    SqlDataReader rdr = cmd.ExecuteReader();
                    try
                    {
                        while (rdr.Read())
                        {
                            // Line_Num is read with GetInt16, so the column must hold a 16-bit
                            // integer. Any other column type makes GetInt16 throw
                            // InvalidCastException.
                            int lineNum = rdr.GetInt16(0);
                            if ((pickupQuantities.ContainsKey(lineNum)) && (Utility.UnitQuantityConversionHelper.IsRollGoods(rdr.GetString(1))))
                            {
                                // The dictionary is changed in place, so the adjusted values are
                                // the ones later passed to every CustomerPickup.Pickup call.
                                pickupQuantities[lineNum] = Utility.UnitQuantityConversionHelper.AdjustQuantityFromDisplay("01", pickupQuantities[lineNum]);
                            }
                        }
                    }
                    finally { rdr.Dispose(); }
                }
                finally { cmd.Dispose(); }
                // Open pickups are loaded only after the quantity adjustment, so each one receives
                // the converted quantities.
                List<BusinessLogic.Pickup.CustomerPickup> openPickups = BusinessLogic.Pickup.CustomerPickup.GetOpen(invoiceNumber);
                if (openPickups != null && openPickups.Count > 0)
                {
                    List< BusinessLogic.Pickup.CustomerPickupResponse > pickupResponses = new List<BusinessLogic.Pickup.CustomerPickupResponse>();
                    foreach (Rfms.BusinessLogic.Pickup.CustomerPickup customerPickup in openPickups)
                    {
                        // The same quantity dictionary, cashier and export date go to every open
                        // pickup on the invoice, and each call yields its own
                        // CustomerPickupResponse.
                        pickupResponses.Add(customerPickup.Pickup(pickupQuantities, cashier, exportDate));
                    }

                    List<BusinessLogic.Pickup.JsonModel.CustomerPickupResponseJsonModel> responseList = new List<BusinessLogic.Pickup.JsonModel.CustomerPickupResponseJsonModel>();
                    bool hasError = false;
                    foreach (var pickupResponse in pickupResponses)
                    {
                        responseList.Add(new BusinessLogic.Pickup.JsonModel.CustomerPickupResponseJsonModel(pickupResponse));
                        // One failed pickup marks the whole response as an error, but every
                        // per-pickup result is still returned so the caller can see which ones
                        // succeeded.
                        if (pickupResponse.IsError) { hasError = true; }
                    }
                    response = new AbstractMessageHandlerResponse("Pickup_Pickup", hasError, responseList);    
                }
                else
                {
                    // The quantities were valid, but no open pickup exists for the invoice, so
                    // nothing is picked up.
                    response = new AbstractMessageHandlerResponse("Pickup_Pickup", new OperationResponseListJsonModel(true, "Could not find open pickup information for invoice"));
                }
            }
            else
            {
                response = new AbstractMessageHandlerResponse("Pickup_Pickup", new OperationResponseListJsonModel(true, "Incomplete pickup information provided"));
            }

            return response;
        }
        #endregion
        #region Product Lines
        /// <summary>
        /// Loads a product by ProductId and returns it as a ProductJsonModel, or "product not
        /// found" as an error.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Products_GetProduct(Newtonsoft.Json.Linq.JObject jObject)
        {
            Product product = Product.Get(GetParameter<int>(ParameterNames.ProductId, jObject));
            if (product!=null)
            {
                return new AbstractMessageHandlerResponse("Products_GetProduct", false, new ProductJsonModel(product));
            }
            return new AbstractMessageHandlerResponse("Products_GetProduct", new OperationResponseListJsonModel(true, "product not found"));
        }
        #endregion
        #region Other
        #region Adhesive
        /// <summary>
        /// Saves an adhesive setup record. A missing input and an input that GenerateModel cannot
        /// turn into a model give different error messages. Only a successful save returns the
        /// saved record.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Product_AdhesiveSaveRecord(Newtonsoft.Json.Linq.JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;
            AdhesiveJsonModel input = GetParameter<AdhesiveJsonModel>(ParameterNames.AdhesiveRecord, jObject);
            if (input != null)
            {
                Adhesive record = input.GenerateModel();
                // GenerateModel can return null even when input is present, so the null check is
                // needed before calling Save.
                if (record != null)
                {
                    OperationResponseList orl = record.Save();
                    if (!orl.IsError)
                    {
                        response = new AbstractMessageHandlerResponse("Product_AdhesiveSaveRecord", false, new AdhesiveJsonModel(record));
                    }
                    else
                    {
                        response = new AbstractMessageHandlerResponse("Product_AdhesiveSaveRecord", new OperationResponseListJsonModel(orl));
                    }
                }
                else
                {
                    response = new AbstractMessageHandlerResponse("Product_AdhesiveSaveRecord", new OperationResponseListJsonModel(true, "could not read adhesive table"));
                }
            }
            else
            {
                response = new AbstractMessageHandlerResponse("Product_AdhesiveSaveRecord", new OperationResponseListJsonModel(true, "no adhesive record provided (null)"));
            }

            return response;
        }
        /// <summary>
        /// Deletes an adhesive record by id. ForceDelete is passed to Adhesive.Delete unchanged,
        /// and that method decides how the flag affects the delete.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Product_AdhesiveDeleteRecord(Newtonsoft.Json.Linq.JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;
            int recordId = GetParameter<int>(ParameterNames.RecordId, jObject);
            bool forceDelete = GetParameter<bool>(ParameterNames.ForceDelete, jObject);
            Adhesive record = Adhesive.Get(recordId);
            if (record != null)
            {
                // A delete that Adhesive.Delete refuses comes back as its own operation responses
                // rather than a generic message.
                OperationResponseList orl = record.Delete(forceDelete);
                if (!orl.IsError)
                {
                    response = new AbstractMessageHandlerResponse("Product_AdhesiveDeleteRecord", new OperationResponseListJsonModel(false, "deleted adhesive setup record"));
                }
                else
                {
                    response = new AbstractMessageHandlerResponse("Product_AdhesiveDeleteRecord", new OperationResponseListJsonModel(orl));
                }
            }
            else
            {
                response = new AbstractMessageHandlerResponse("Product_AdhesiveDeleteRecord", new OperationResponseListJsonModel(true, "adhesive record was not found"));
            }

            return response;
        }
        /// <summary>
        /// Loads one adhesive setup record by RecordId. A missing record gives an error response.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Product_AdhesiveGetRecord(Newtonsoft.Json.Linq.JObject jObject)
        {
            Adhesive record = Adhesive.Get(GetParameter<int>(ParameterNames.RecordId, jObject));
            if (record != null)
            {
                return new AbstractMessageHandlerResponse("Product_AdhesiveGetRecord", false, new AdhesiveJsonModel(record));
            }
            return new AbstractMessageHandlerResponse("Product_AdhesiveGetRecord", new OperationResponseListJsonModel(true, "adhesive set up record was not found"));
        }
        /// <summary>
        /// Returns all adhesive setup records. An empty table still gives a success response with
        /// an empty list.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Product_AdhesiveListRecords(Newtonsoft.Json.Linq.JObject jObject)
        {
            List<AdhesiveJsonModel> recordJsonModels = new List<AdhesiveJsonModel>();
            List<Adhesive> records = Adhesive.List();
            foreach (Adhesive a in records)
            {
                recordJsonModels.Add(new AdhesiveJsonModel(a));
            }
            return new AbstractMessageHandlerResponse("Product_AdhesiveListRecords", false, recordJsonModels);
        }

        #endregion
        #region Fiber
        /// <summary>
        /// Saves a fiber setup record. It follows the same checks as the adhesive save: null input,
        /// then a null generated model, then the save's own errors.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Product_FiberSaveRecord(Newtonsoft.Json.Linq.JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;
            FiberJsonModel input = GetParameter<FiberJsonModel>(ParameterNames.FiberRecord, jObject);
            if (input != null)
            {
                Fiber record = input.GenerateModel();
                if (record != null)
                {
                    OperationResponseList orl = record.Save();
                    if (!orl.IsError)
                    {
                        response = new AbstractMessageHandlerResponse("Product_FiberSaveRecord", false, new FiberJsonModel(record));
                    }
                    else
                    {
                        response = new AbstractMessageHandlerResponse("Product_FiberSaveRecord", new OperationResponseListJsonModel(orl));
                    }
                }
                else
                {
                    response = new AbstractMessageHandlerResponse("Product_FiberSaveRecord", new OperationResponseListJsonModel(true, "could not read fiber table"));
                }
            }
            else
            {
                response = new AbstractMessageHandlerResponse("Product_FiberSaveRecord", new OperationResponseListJsonModel(true, "no fiber record provided (null)"));
            }

            return response;
        }
        /// <summary>
        /// Deletes a fiber record by id and passes ForceDelete on to Fiber.Delete. A record that is
        /// not found is reported before any delete is attempted.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Product_FiberDeleteRecord(Newtonsoft.Json.Linq.JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;
            int recordId = GetParameter<int>(ParameterNames.RecordId, jObject);
            bool forceDelete = GetParameter<bool>(ParameterNames.ForceDelete, jObject);
            Fiber record = Fiber.Get(recordId);
            if (record != null)
            {
                OperationResponseList orl = record.Delete(forceDelete);
                if (!orl.IsError)
                {
                    response = new AbstractMessageHandlerResponse("Product_FiberDeleteRecord", new OperationResponseListJsonModel(false, "deleted fiber setup record"));
                }
                else
                {
                    response = new AbstractMessageHandlerResponse("Product_FiberDeleteRecord", new OperationResponseListJsonModel(orl));
                }
            }
            else
            {
                response = new AbstractMessageHandlerResponse("Product_FiberDeleteRecord", new OperationResponseListJsonModel(true, "fiber record was not found"));
            }

            return response;
        }
        /// <summary>
        /// Loads one fiber setup record by RecordId, or returns an error when none exists.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Product_FiberGetRecord(Newtonsoft.Json.Linq.JObject jObject)
        {
            Fiber record = Fiber.Get(GetParameter<int>(ParameterNames.RecordId, jObject));
            if (record != null)
            {
                return new AbstractMessageHandlerResponse("Product_FiberGetRecord", false, new FiberJsonModel(record));
            }
            return new AbstractMessageHandlerResponse("Product_FiberGetRecord", new OperationResponseListJsonModel(true, "fiber set up record was not found"));
        }
        /// <summary>
        /// Returns all fiber setup records as JSON models and is always flagged as a success.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Product_FiberListRecords(Newtonsoft.Json.Linq.JObject jObject)
        {
            List<FiberJsonModel> recordJsonModels = new List<FiberJsonModel>();
            List<Fiber> records = Fiber.List();
            foreach (Fiber a in records)
            {
                recordJsonModels.Add(new FiberJsonModel(a));
            }
            return new AbstractMessageHandlerResponse("Product_FiberListRecords", false, recordJsonModels);
        }
        #endregion
        #region FiberManufacturer
        /// <summary>
        /// Saves a fiber manufacturer record built from FiberManfJsonModel. A missing input is
        /// rejected, then a model that could not be generated, and then any errors from Save. On
        /// success the saved record is echoed back.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Product_FiberManufacturerSaveRecord(Newtonsoft.Json.Linq.JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;
            FiberManfJsonModel input = GetParameter<FiberManfJsonModel>(ParameterNames.FiberManufacturerRecord, jObject);
            if (input != null)
            {
                // A null here means the posted data could not be turned into a FiberManf. That is
                // reported separately from a missing record.
                FiberManf record = input.GenerateModel();
                if (record != null)
                {
                    OperationResponseList orl = record.Save();
                    if (!orl.IsError)
                    {
                        response = new AbstractMessageHandlerResponse("Product_FiberManufacturerSaveRecord", false, new FiberManfJsonModel(record));
                    }
                    else
                    {
                        response = new AbstractMessageHandlerResponse("Product_FiberManufacturerSaveRecord", new OperationResponseListJsonModel(orl));
                    }
                }
                else
                {
                    response = new AbstractMessageHandlerResponse("Product_FiberManufacturerSaveRecord", new OperationResponseListJsonModel(true, "could not read fiber manufacturer table"));
                }
            }
            else
            {
                response = new AbstractMessageHandlerResponse("Product_FiberManufacturerSaveRecord", new OperationResponseListJsonModel(true, "no fiber manufacturer record provided (null)"));
            }

            return response;
        }
        #endregion
        #endregion
    }
}
