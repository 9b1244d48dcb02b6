/*
 * Answers JSON requests for electronic commerce data: EC832 supplier products and their product
 * codes, the EC832 do-not-import list, product and color force matching, EC832 supplier
 * cross-references, web service setup, store (PO_EDI) setup, invoice variances, invoices and
 * communication setup. Every handler follows the same path. It reads its inputs from the request
 * JObject through GetParameter, then either converts a JSON model into a domain model (GetModel or
 * GenerateModel) or loads a record by sequence number. It calls the model or business layer and
 * wraps the outcome in an AbstractMessageHandlerResponse whose first argument is the handler's own
 * method name. The handlers share no state here apart from LOG. Order matters in two places: the
 * store setup handlers call PO_EDI_Setup.VerifyEcommRecords before touching any record, and the
 * invoice variance list may add entries and then read the list again.
 */
using Newtonsoft.Json.Linq;
using Rfms.Core.Api;
using Rfms.JsonModel;
using Rfms.JsonModel.Common;
using Rfms.JsonModel.Composite;
using Rfms.JsonModel.Find;
using Rfms.JsonModel.GridDataSources;
using Rfms.Model;
using Rfms.Model.Common;
using Rfms.Model.Composite;
using Rfms.Model.GridDataSources;
using Rfms.Model.Query;
using System;
using System.Collections.Generic;
using Rfms.Model.Find;

namespace MeasureOrderEntryService.Model
{  
    public partial class ModelMessageHandler : IMessageHandler
    {
        #region Electronic Commerce EC_832 (SUPPLIER) Message Handlers

        /// <summary>
        /// Builds the EC832 product list from find parameters in the request: GetModel turns the
        /// JSON find model into an EC832Find, EC832ProductDataRow.List runs it, and each row is
        /// wrapped in its JSON model. If GetParameter yields null, no query runs and the caller
        /// gets a conversion error.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse EC832_ProductQuery(JObject jObject)
        {
            AbstractMessageHandlerResponse responseObject = null;

            EC832FindJsonModel findModel = GetParameter<EC832FindJsonModel>(ParameterNames.FindParameters, jObject);

            if (findModel != null)
            {
                try
                {
                    EC832Find findParameters = findModel.GetModel();
                    List<EC832ProductDataRowJsonModel> productRows = new List<EC832ProductDataRowJsonModel>();

                    // Rows are added in the order List returns them; an empty result still
                    // produces a success response with an empty list.
                    foreach (EC832ProductDataRow record in EC832ProductDataRow.List(findParameters))
                    {
                        productRows.Add(new EC832ProductDataRowJsonModel(record));
                    }

                    responseObject = new AbstractMessageHandlerResponse("EC832_ProductQuery", false, productRows);
                    // The criteria are attached only on the success path, after the response
                    // exists, so the caller can see which filter produced the rows; error
                    // responses carry no filter.
                    responseObject.AddFilter(findParameters);
                }
                catch (Exception ex)
                {
                    // This catch covers GetModel, the List call and every row conversion, so one
                    // failing row discards the whole result and no partial list is returned.
                    responseObject = new AbstractMessageHandlerResponse("EC832_ProductQuery", new OperationResponseListJsonModel(true, "Error while retreiving EC832Find records"));
                }
            }
            else
            {
                responseObject = new AbstractMessageHandlerResponse("EC832_ProductQuery", new OperationResponseListJsonModel(true, "Error while converting EC832ProductDataRowJsonModel to EC832Find"));
            }

            return responseObject;
        }

        /// <summary>
        /// Applies a new product code to the EC832 products selected by the find parameters. The
        /// overwrite flag is passed through to ProdCodeRangeEdit unchanged, with false given as the
        /// fallback argument when it is read. The find model is checked before the new code, so a
        /// request missing both reports only the find-model conversion error.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse EC832_ProductCodeRangeEdit(JObject jObject)
        {
            AbstractMessageHandlerResponse responseObject = null;

            EC832FindJsonModel ec832FindModelJson = GetParameter<EC832FindJsonModel>(ParameterNames.FindParameters, jObject, null);
            String newProdCode = GetParameter<String>(ParameterNames.NewProdCode, jObject, null);
            Boolean overwriteExisting = GetParameter<Boolean>(ParameterNames.BoolOverwriteExisting, jObject, false);

            if (ec832FindModelJson != null)
            {
                try
                {
                    EC832Find ec832FindModel = ec832FindModelJson.GetModel();

                    // Only null is rejected here; an empty string passes and reaches
                    // ProdCodeRangeEdit as given.
                    if (newProdCode != null)
                    {
                        int count = Rfms.Model.Composite.EC832Product.ProdCodeRangeEdit(ec832FindModel, newProdCode, overwriteExisting);
                        // The count returned by ProdCodeRangeEdit goes into the message, e.g. a
                        // count of 12 gives "Updated 12 EC832Product ProdCodes".
                        responseObject = new AbstractMessageHandlerResponse("EC832_ProductCodeRangeEdit", new OperationResponseListJsonModel(false, "Updated " + count.ToString() + " EC832Product ProdCodes"));
                    }
                    else
                    {
                        responseObject = new AbstractMessageHandlerResponse("EC832_ProductCodeRangeEdit", new OperationResponseListJsonModel(true, "New Product Code is Null"));
                    }
                }
                catch(Exception ex)
                {
                    // Exceptions from GetModel or ProdCodeRangeEdit both end here with the same
                    // fixed message.
                    responseObject = new AbstractMessageHandlerResponse("EC832_ProductCodeRangeEdit", new OperationResponseListJsonModel(true, "Error while updating EC832Product ProdCodes"));
                }
            }
            else
            {
                responseObject = new AbstractMessageHandlerResponse("EC832_ProductCodeRangeEdit", new OperationResponseListJsonModel(true, "Error while converting EC832ProductFindDataRowLiteJsonModel to EC832ProductFind"));
            }

            return responseObject;
        }

        /// <summary>
        /// This handler and the two below take nothing from the request. Each passes the
        /// OperationResponseList from the business layer through unchanged. None has a try block,
        /// so an exception from the business call leaves the handler uncaught.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse EC832_ClearProductCodes(JObject jObject)
        {
            OperationResponseList response = Rfms.BusinessLogic.ECommerce.EC832ProdCode.EC832ClearProdCodes();

            return new AbstractMessageHandlerResponse("EC832_ClearProductCodes", new OperationResponseListJsonModel(response));
        }

        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse EC832_AssignProductCodesFromProducts(JObject jObject)
        {
            OperationResponseList response = Rfms.BusinessLogic.ECommerce.EC832ProdCode.EC832AssignFromProducts();

            return new AbstractMessageHandlerResponse("EC832_AssignProductCodesFromProducts", new OperationResponseListJsonModel(response));
        }

        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse EC832_AssignProductCodesFromMaterialClassification(JObject jObject)
        {
            OperationResponseList response = Rfms.BusinessLogic.ECommerce.EC832ProdCode.EC832AssignFromMaterialClassification();

            return new AbstractMessageHandlerResponse("EC832_AssignProductCodesFromMaterialClassification", new OperationResponseListJsonModel(response));
        }

        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse EC832_ClearDoNotImportList(JObject jObject)
        {
            // The sequence value is read as a string under the IdsInput name, not SeqNum, and both
            // values keep a null fallback. They are handed to ClearDoNotImportList without any
            // null check here.
            String seqNum = GetParameter<String>(ParameterNames.IdsInput, jObject, null);
            String receiverId = GetParameter<string>(ParameterNames.EcReceiverID, jObject, null);

            OperationResponseList response = Rfms.Model.Composite.EC832DoNotImport.ClearDoNotImportList(seqNum, receiverId);

            return new AbstractMessageHandlerResponse("EC832_ClearDoNotImportList", new OperationResponseListJsonModel(response));
        }

        /// <summary>
        /// Lists every do-not-import record with no filtering; the request object is not read.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse EC832_DoNotImportListRecords(JObject jObject)
        {
            List<EC832DoNotImportJsonModel> records = new List<EC832DoNotImportJsonModel>();

            foreach (EC832DoNotImport record in EC832DoNotImport.List())
            {
                records.Add(new EC832DoNotImportJsonModel(record));
            }

            return new AbstractMessageHandlerResponse("EC832_DoNotImportListRecords", false, records);
        }
        
        /// <summary>
        /// Forces a match at product or color level. The ForceMatch domain object is read directly
        /// from the request, with no JSON model conversion step, and its ForceMatchType decides
        /// which Product method runs.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse EC832_ForceMatch(JObject jObject)
        {
            AbstractMessageHandlerResponse responseObject = null;

            Rfms.Model.Common.ForceMatch fMatchModel = GetParameter<ForceMatch>(ParameterNames.ForceMatch, jObject);

            if (fMatchModel != null)
            {
                OperationResponseList response;
                
                // Product and Color are the only two values dispatched; every other value falls
                // through to the explanatory response below.
                if(fMatchModel.ForceMatchType == ForceMatchType.Product)
                {
                    response = Rfms.Model.Composite.Product.ProductLevelForceMatch(fMatchModel);
                }
                else if(fMatchModel.ForceMatchType == ForceMatchType.Color)
                {
                    response = Rfms.Model.Composite.Product.ColorLevelForceMatch(fMatchModel);
                }
                else
                {
                    // The response is built under ModelOperation.ProdForceMatch, and the
                    // explanation is recorded with AddResult under this handler's name, so the
                    // caller gets an OperationResponseList in the same shape as the two force
                    // match paths.
                    response = new OperationResponseList(ModelOperation.ProdForceMatch, false, "Product");
                    response.AddResult("EC832_ForceMatch", "Force Match Type was not specified in the request");
                }

                responseObject = new AbstractMessageHandlerResponse("EC832_ForceMatch", new OperationResponseListJsonModel(response));
            }
            else
            {
                // A missing or unreadable ForceMatch parameter stops here before any force match
                // runs.
                responseObject = new AbstractMessageHandlerResponse("EC832_ForceMatch", new OperationResponseListJsonModel(true, "ProductForceMatch object was null"));
            }

            return responseObject;
        }

        #endregion

        #region Electronic Commerce - EC_832 Supplier XRef Message Handlers

        /// <summary>
        /// Saves an EC832 supplier cross-reference. There are two null checks, first on the JSON
        /// parameter and then on the model GenerateModel builds from it; only a non-null model
        /// reaches Save.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse EC832_SupplierXRefSaveRecord(JObject jObject)
        {
            AbstractMessageHandlerResponse responseObject = null;

            EC_832SupplierXRefJsonModel setupJson = GetParameter<EC_832SupplierXRefJsonModel>(ParameterNames.EC832SupplierXRef, jObject);

            if (setupJson != null)
            {
                EC_832SupplierXRef setupModel = setupJson.GenerateModel();

                if (setupModel != null)
                {
                    OperationResponseList response = setupModel.Save();

                    if (!response.IsError)
                    {
                        // On success the reply is a new JSON model built from the model object
                        // that was saved, rather than the request JSON sent back as received.
                        responseObject = new AbstractMessageHandlerResponse("EC832_SupplierXRefSaveRecord", false, new EC_832SupplierXRefJsonModel(setupModel));
                    }
                    else
                    {
                        // When Save reports an error, its own OperationResponseList is returned so
                        // the caller sees the save's details.
                        responseObject = new AbstractMessageHandlerResponse("EC832_SupplierXRefSaveRecord", new OperationResponseListJsonModel(response));
                    }
                }
                else
                {
                    responseObject = new AbstractMessageHandlerResponse("EC832_SupplierXRefSaveRecord", new OperationResponseListJsonModel(true, "Could not read EC_832SupplierXRef table"));
                }
            }
            else
            {
                responseObject = new AbstractMessageHandlerResponse("EC832_SupplierXRefSaveRecord", new OperationResponseListJsonModel(true, "No EC_832SupplierXRef record provided (null)"));
            }

            return responseObject;
        }

        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse EC832_SupplierXRefDeleteRecord(JObject jObject)
        {
            AbstractMessageHandlerResponse responseObject = null;

            // The sequence number has 0 as its fallback argument, while the force flag is read
            // without one. Whatever Get returns for the value decides between deleting and
            // reporting not-found.
            int seqNum = GetParameter<int>(ParameterNames.SeqNum, jObject, 0);
            bool isForce = GetParameter<bool>(ParameterNames.Force, jObject);

            EC_832SupplierXRef supplierXRef = EC_832SupplierXRef.Get(seqNum);

            if (supplierXRef != null)
            {
                // isForce is passed straight to Delete; this handler does not check it.
                OperationResponseList response = supplierXRef.Delete(isForce);

                if (!response.IsError)
                {
                    // On success the Delete response is replaced by a fixed confirmation message,
                    // so any detail it held is not returned.
                    responseObject = new AbstractMessageHandlerResponse("EC832_SupplierXRefDeleteRecord", new OperationResponseListJsonModel(false, "Deleted EC_832SupplierXRef setup record"));
                }
                else
                {
                    responseObject = new AbstractMessageHandlerResponse("EC832_SupplierXRefDeleteRecord", new OperationResponseListJsonModel(response));
                }
            }
            else
            {
                responseObject = new AbstractMessageHandlerResponse("EC832_SupplierXRefDeleteRecord", new OperationResponseListJsonModel(true, "EC_832SupplierXRef record was not found"));
            }

            return responseObject;
        }

        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse EC832_SupplierXRefGetRecord(JObject jObject)
        {
            // Reads one cross-reference by sequence number, with 0 as the fallback argument, and
            // returns either its JSON model or a not-found error.
            int seqNum = GetParameter<int>(ParameterNames.SeqNum, jObject, 0);

            EC_832SupplierXRef record = EC_832SupplierXRef.Get(seqNum);

            if (record != null)
            {
                return new AbstractMessageHandlerResponse("EC832_SupplierXRefGetRecord", false, new EC_832SupplierXRefJsonModel(record));
            }
            else
            {
                return new AbstractMessageHandlerResponse("EC832_SupplierXRefGetRecord", new OperationResponseListJsonModel(true, "EC_832SupplierXRef set up record was not found"));
            }
        }

        /// <summary>
        /// Returns every cross-reference record as JSON models; the request is not read.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse EC832_SupplierXRefListRecords(JObject jObject)
        {
            List<EC_832SupplierXRefJsonModel> records = new List<EC_832SupplierXRefJsonModel>();

            foreach (EC_832SupplierXRef record in EC_832SupplierXRef.List())
            {
                records.Add(new EC_832SupplierXRefJsonModel(record));
            }

            return new AbstractMessageHandlerResponse("EC832_SupplierXRefListRecords", false, records);
        }

        #endregion

        #region Electronic Commerce - EC_WebServiceSetup Message Handlers

        /// <summary>
        /// Returns one web service setup as JSON. It responds with the three-argument (name, flag,
        /// text) form in every branch, where most other handlers use an
        /// OperationResponseListJsonModel for failures.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse ECommerce_WebServiceSetupGet(JObject jObject)
        {   
            AbstractMessageHandlerResponse response = null;

            // -1 is the fallback argument, and the check below lets only positive values through.
            // For example, a missing value or 0 gets "Invalid SeqNum" without calling Get.
            int seqNum = GetParameter<int>(ParameterNames.SeqNum, jObject, -1);

            if (seqNum > 0)
            {
                ECWebServiceSetup ecWebServiceSetup = ECWebServiceSetup.Get(seqNum);
                if (ecWebServiceSetup != null)
                {
                    // The try covers only the JSON conversion; an exception from Get is outside
                    // it.
                    try
                    {
                        ECWebServiceSetupJsonModel jsonModel = new ECWebServiceSetupJsonModel(ecWebServiceSetup);
                        if (jsonModel != null)
                        {
                            response = new AbstractMessageHandlerResponse("ECommerce_WebServiceSetupGet", false, jsonModel);
                        }
                        else
                        {
                            response = new AbstractMessageHandlerResponse("ECommerce_WebServiceSetupGet", true, "Error converting to Json");
                        }
                    }
                    catch (Exception ex)
                    {
                        response = new AbstractMessageHandlerResponse("ECommerce_WebServiceSetupGet", true, "Exception thrown while converting to Json");
                    }
                }
                else
                {
                    response = new AbstractMessageHandlerResponse("ECommerce_WebServiceSetupGet", true, "No Web Service Setup found with that SeqNum");
                }
            }
            else
            {
                response = new AbstractMessageHandlerResponse("ECommerce_WebServiceSetupGet", true, "Invalid SeqNum");
            }

            return response;
        }
        #endregion

        #region Electronic Commerce - PO_EDI_Setup Message Handlers

        /// <summary>
        /// Every store setup handler calls VerifyEcommRecords as its first step, before any Get,
        /// List, Save or Delete, so the reads and writes that follow run only after that call
        /// returns.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse ECommerce_StoreSetupGetRecord(JObject jObject)
        {
            PO_EDI_Setup.VerifyEcommRecords();

            // 0 is the fallback argument for the sequence number; the record found, or null,
            // decides between a JSON reply and a not-found error.
            int seqNum = GetParameter<int>(ParameterNames.SeqNum, jObject, 0);

            PO_EDI_Setup record = PO_EDI_Setup.Get(seqNum);

            if (record != null)
            {
                return new AbstractMessageHandlerResponse("ECommerce_StoreSetupGetRecord", false, new PO_EDI_SetupJsonModel(record));
            }
            else
            {
                return new AbstractMessageHandlerResponse("ECommerce_StoreSetupGetRecord", new OperationResponseListJsonModel(true, "Store Setup record was not found"));
            }
        }

        /// <summary>
        /// Saves a store setup record. After VerifyEcommRecords it checks the JSON parameter and
        /// the model from GenerateModel for null in turn, and only a non-null model reaches Save.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse ECommerce_StoreSetupSaveRecord(JObject jObject)
        {
            PO_EDI_Setup.VerifyEcommRecords();

            AbstractMessageHandlerResponse responseObject = null;

            PO_EDI_SetupJsonModel setupJson = GetParameter<PO_EDI_SetupJsonModel>(ParameterNames.PoEdiSetup, jObject);

            if (setupJson != null)
            {
                PO_EDI_Setup setupModel = setupJson.GenerateModel();

                if (setupModel != null)
                {
                    OperationResponseList response = setupModel.Save();

                    if (!response.IsError)
                    {
                        // The reply is built from the model object that was saved, not from the
                        // request JSON.
                        responseObject = new AbstractMessageHandlerResponse("ECommerce_StoreSetupSaveRecord", false, new PO_EDI_SetupJsonModel(setupModel));
                    }
                    else
                    {
                        // A failed Save returns its own OperationResponseList so the caller sees
                        // the save's details.
                        responseObject = new AbstractMessageHandlerResponse("ECommerce_StoreSetupSaveRecord", new OperationResponseListJsonModel(response));
                    }
                }
                else
                {
                    responseObject = new AbstractMessageHandlerResponse("ECommerce_StoreSetupSaveRecord", new OperationResponseListJsonModel(true, "Ecommerce Store Setup record not found."));
                }
            }
            else
            {
                responseObject = new AbstractMessageHandlerResponse("ECommerce_StoreSetupSaveRecord", new OperationResponseListJsonModel(true, "Error reading ecommerce store setup record not found."));
            }

            return responseObject;
        }

        /// <summary>
        /// Lists every store setup record after VerifyEcommRecords has run; the request is not
        /// read.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse ECommerce_StoreSetupList(JObject jObject)
        {
            PO_EDI_Setup.VerifyEcommRecords();

            List<PO_EDI_SetupJsonModel> records = new List<PO_EDI_SetupJsonModel>();

            foreach (PO_EDI_Setup record in PO_EDI_Setup.List())
            {
                records.Add(new PO_EDI_SetupJsonModel(record));
            }

            return new AbstractMessageHandlerResponse("ECommerce_StoreSetupList", false, records);
        }

        /// <summary>
        /// Deletes a store setup by sequence number. Unlike the supplier cross-reference delete, it
        /// reads no force flag and calls Delete with no argument.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse ECommerce_StoreSetupDeleteRecord(JObject jObject)
        {
            PO_EDI_Setup.VerifyEcommRecords();

            AbstractMessageHandlerResponse responseObject = null;

            int seqNum = GetParameter<int>(ParameterNames.SeqNum, jObject, 0);

            PO_EDI_Setup ediSetupModel = PO_EDI_Setup.Get(seqNum);

            if (ediSetupModel != null)
            {
                OperationResponseList response = ediSetupModel.Delete();

                if (!response.IsError)
                {
                    // The Delete response is replaced by a fixed confirmation on success and
                    // returned intact on failure.
                    responseObject = new AbstractMessageHandlerResponse("ECommerce_StoreSetupDeleteRecord", new OperationResponseListJsonModel(false, "Ecommerce Store Setup record deleted."));
                }
                else
                {
                    responseObject = new AbstractMessageHandlerResponse("ECommerce_StoreSetupDeleteRecord", new OperationResponseListJsonModel(response));
                }
            }
            else
            {
                responseObject = new AbstractMessageHandlerResponse("ECommerce_StoreSetupDeleteRecord", new OperationResponseListJsonModel(true, "Ecommmerce Store Setup record was not found."));
            }

            return responseObject;
        }

        #endregion

        #region Electronic Commerce - Invoice Variance Message Handlers

        /// <summary>
        /// Reads one invoice variance record by sequence number, with 0 as the fallback argument,
        /// and returns its JSON model or a not-found error.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse ECommerce_InvoiceVarianceGetRecord(JObject jObject)
        {
            int SeqNum = GetParameter<int>(ParameterNames.SeqNum, jObject, 0);

            EC_810Variance record = EC_810Variance.Get(SeqNum);

            if (record != null)
            {
                return new AbstractMessageHandlerResponse("ECommerce_InvoiceVarianceGetRecord", false, new EC_810VarianceJsonModel(record));
            }
            else
            {
                return new AbstractMessageHandlerResponse("ECommerce_InvoiceVarianceGetRecord", new OperationResponseListJsonModel(true, "E-Commerce Variance record was not found"));
            }
        }

        /// <summary>
        /// Saves an invoice variance. It checks the JSON parameter and then the generated model for
        /// null; only a non-null model reaches Save.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse ECommerce_InvoiceVarianceSaveRecord(JObject jObject)
        {
            AbstractMessageHandlerResponse responseObject = null;

            EC_810VarianceJsonModel recordJson = GetParameter<EC_810VarianceJsonModel>(ParameterNames.EC810Var, jObject);

            if (recordJson != null)
            {
                EC_810Variance recordModel = recordJson.GenerateModel();

                if (recordModel != null)
                {
                    OperationResponseList response = recordModel.Save();

                    if (!response.IsError)
                    {
                        // The reply is built from the model object that was saved, so the caller
                        // gets the saved record back.
                        responseObject = new AbstractMessageHandlerResponse("ECommerce_InvoiceVarianceSaveRecord", false, new EC_810VarianceJsonModel(recordModel));
                    }
                    else
                    {
                        // A failed Save passes its own response list back to the caller.
                        responseObject = new AbstractMessageHandlerResponse("ECommerce_InvoiceVarianceSaveRecord", new OperationResponseListJsonModel(response));
                    }
                }
                else
                {
                    responseObject = new AbstractMessageHandlerResponse("ECommerce_InvoiceVarianceSaveRecord", new OperationResponseListJsonModel(true, "EC810Variance record not found."));
                }
            }
            else
            {
                responseObject = new AbstractMessageHandlerResponse("ECommerce_InvoiceVarianceSaveRecord", new OperationResponseListJsonModel(true, "Error reading ec810Variance record."));
            }

            return responseObject;

        }

        /// <summary>
        /// Lists invoice variances. It reads the list once and gives it to AddedNewSenderIDs
        /// together with the supplier and sender IDs from GetSupplierAndSenderIDs(true). The list
        /// is read a second time only when that call returns true, so there are at most two reads.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse ECommerce_InvoiceVarianceList(JObject jObject)
        {
            List<EC_810VarianceJsonModel> records = new List<EC_810VarianceJsonModel>();

            List<EC_810Variance> varianceList = EC_810Variance.List();
            // examine the varianceList for any sender IDs that don't have a record
            if(EC_810Variance.AddedNewSenderIDs(varianceList, Rfms.BusinessLogic.ECommerce.EcommerceSuppliers.GetSupplierAndSenderIDs(true)))
                varianceList = EC_810Variance.List(); // reget the list after adding entries

            // varianceList is either the first read or the re-read, so entries added just above
            // are in the reply.
            foreach (EC_810Variance record in varianceList)
            {
                records.Add(new EC_810VarianceJsonModel(record));
            }

            return new AbstractMessageHandlerResponse("ECommerce_InvoiceVarianceList", false, records);
        }

        #endregion

        #region Electronic Commerce - ECInvoice Message Handlers

        /// <summary>
        /// Returns one e-commerce invoice by sequence number, with 0 as the fallback argument, or a
        /// not-found error.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse ECommerce_InvoiceGetRecord(JObject jObject)
        {
            AbstractMessageHandlerResponse responseObject = null;

            int seqNum = GetParameter<int>(ParameterNames.SeqNum, jObject, 0);

            ECInvoice ecInvoice = ECInvoice.Get(seqNum);

            if (ecInvoice != null)
            {
                responseObject = new AbstractMessageHandlerResponse("ECommerce_InvoiceGetRecord", false, new ECInvoiceJsonModel(ecInvoice));
            }
            else
            {
                responseObject = new AbstractMessageHandlerResponse("ECommerce_InvoiceGetRecord", new OperationResponseListJsonModel(true, "E-Commerce Invoice record was not found"));
            }

            return responseObject;
        }

        /// <summary>
        /// Runs an invoice search. Unlike the EC832 product query, it converts the find model with
        /// GenerateModel and attaches no filter to the reply.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse ECommerce_InvoiceQuery(JObject jObject)
        {
            AbstractMessageHandlerResponse responseObject = null;

            ECInvoiceFindJsonModel findModel = GetParameter<ECInvoiceFindJsonModel>(ParameterNames.ECInvoiceFindParameters, jObject);

            if (findModel != null)
            {
                try
                {
                    ECInvoiceFind findParameters = findModel.GenerateModel();
                    List<ECInvoiceJsonModel> invoiceList = new List<ECInvoiceJsonModel>();

                    // Each matching invoice is converted as it is read, so the reply lists them in
                    // the order Query returns them.
                    foreach (ECInvoice record in ECInvoice.Query(findParameters))
                    {
                        invoiceList.Add(new ECInvoiceJsonModel(record));
                    }

                    responseObject = new AbstractMessageHandlerResponse("ECommerce_InvoiceQuery", false, invoiceList);
                }
                catch (Exception ex)
                {
                    responseObject = new AbstractMessageHandlerResponse("ECommerce_InvoiceQuery", new OperationResponseListJsonModel(true, "Error while retreiving ECInvoice records"));
                    // The error response is built first and the exception is then logged; the
                    // caller gets only the fixed message, not the exception text.
                    LOG.Error(ex, "ECommerce.InvoiceQuery Error");
                }
            }
            else
            {
                responseObject = new AbstractMessageHandlerResponse("ECommerce_InvoiceQuery", new OperationResponseListJsonModel(true, "Error while converting ECInvoiceFindJsonModel to ECInvoiceFind"));
            }

            return responseObject;
        }

        /// <summary>
        /// Cancels the invoices whose sequence numbers are listed in the request. It tells apart a
        /// list that could not be read (null) and an empty list, and only a non-empty list reaches
        /// ECInvoice.Cancel.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse ECommerce_InvoiceCancel(JObject jObject)
        {
            AbstractMessageHandlerResponse responseObject = null;

            List<int> cancelList = GetParameter<List<int>>(ParameterNames.ListIdsInput, jObject);

            if (cancelList != null)
            {
                if (cancelList.Count > 0)
                {
                    // For example, [101, 102] is passed whole to Cancel, duplicates included, and
                    // Cancel's response list is returned unchanged.
                    OperationResponseList response = ECInvoice.Cancel(cancelList);
                    responseObject = new AbstractMessageHandlerResponse("ECommerce_InvoiceCancel", new OperationResponseListJsonModel(response));
                }
                else
                {
                    // An empty list stops here without calling Cancel.
                    responseObject = new AbstractMessageHandlerResponse("ECommerce_InvoiceCancel", new OperationResponseListJsonModel(true, "Cancel List did not have any seqnums"));
                }
            }
            else
            {
                responseObject = new AbstractMessageHandlerResponse("ECommerce_InvoiceCancel", new OperationResponseListJsonModel(true, "Error while converting Cancel List from the json"));
            }

            return responseObject;
        }
        #endregion



        #region Electronic Commerce - EC Communication Setup Message Handlers

        /// <summary>
        /// Returns one communication setup by sequence number, with 0 as the fallback argument, or
        /// a not-found error.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse ECommerce_CommunicationSetupGetRecord(JObject jObject)
        {
            AbstractMessageHandlerResponse responseObject = null;

            int seqNum = GetParameter<int>(ParameterNames.SeqNum, jObject, 0);

            ECCommunicationSetup record = ECCommunicationSetup.Get(seqNum);

            if (record != null)
            {
                responseObject = new AbstractMessageHandlerResponse("ECommerce_CommunicationSetupGetRecord", false, new ECCommunicationSetupJsonModel(record));
            }
            else
            {
                responseObject = new AbstractMessageHandlerResponse("ECommerce_CommunicationSetupGetRecord", new OperationResponseListJsonModel(true, "E-Commerce Communication Setup record was not found"));
            }

            return responseObject;
        }

        /// <summary>
        /// Returns every communication setup as JSON models; an empty table gives an empty list and
        /// no error.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse ECommerce_CommunicationSetupListRecords(JObject jObject)
        {
            List<ECCommunicationSetupJsonModel> records = new List<ECCommunicationSetupJsonModel>();

            foreach (ECCommunicationSetup record in ECCommunicationSetup.List())
            {
                records.Add(new ECCommunicationSetupJsonModel(record));
            }

            return new AbstractMessageHandlerResponse("ECommerce_CommunicationSetupListRecords", false, records);
        }

        #endregion
    }
}
