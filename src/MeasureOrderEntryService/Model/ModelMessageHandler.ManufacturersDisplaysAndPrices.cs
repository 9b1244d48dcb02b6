/*
 * Exposes product data operations as message handlers on the partial ModelMessageHandler:
 * manufacturers, product codes, estimation measurement copying, displays, price changes and
 * bundle/template records. Each handler tagged with MessageHandlerMethod takes the request JObject
 * and pulls typed values out with GetParameter and a default. It then calls a model or business
 * class and wraps the outcome in an AbstractMessageHandlerResponse labelled with its own method
 * name. Successes mostly use the (name, false, payload) form carrying a json model or list, and
 * failures mostly carry an OperationResponseListJsonModel with its error flag set. Apart from
 * GetParameter and LOG, the handlers here touch no class members, so each call stands alone.
 */
using Newtonsoft.Json.Linq;
using Rfms.BusinessLogic.Products;
using Rfms.Core.Api;
using Rfms.JsonModel;
using Rfms.JsonModel.BusinessLogic.Products;
using Rfms.JsonModel.Common;
using Rfms.JsonModel.Composite;
using Rfms.JsonModel.Find;
using Rfms.Model;
using Rfms.Model.Composite;
using Rfms.Model.Flags;
using Rfms.Model.Query;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MeasureOrderEntryService.Model
{
    public partial class ModelMessageHandler : IMessageHandler
    {
        // HERE ARE THE MESSAGE HANDLERS - REQUIRED

        #region Data

        #region Manufacturer

        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Product_ManufacturerGetRecord(JObject jObject)
        {
            // A missing seq num defaults to 0. The composite is built even when Get finds nothing,
            // so whether the record exists is judged below by its Manufacturer property rather
            // than by the composite itself.
            ManufacturerComposite results = new ManufacturerComposite(Rfms.Model.Common.Manufacturer.Get(GetParameter<int>(ParameterNames.ManufacturerCompSeqNum, jObject, 0)));

            // A found record goes back as a composite json model. Otherwise the caller gets an
            // error status with a not-found message rather than an empty payload.
            if (results.Manufacturer != null) return new AbstractMessageHandlerResponse("Product_ManufacturerGetRecord", false, new ManufacturerCompositeJsonModel(results));
            return new AbstractMessageHandlerResponse("Product_ManufacturerGetRecord", new OperationResponseListJsonModel(true, "Manufacturer record was not found"));
        }

        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Product_ManufacturerDeleteRecord(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;
            // The record is loaded first, so an unknown seq num yields a not-found message instead
            // of a delete attempt.
            var manufacturer = Rfms.Model.Common.Manufacturer.Get(GetParameter<int>(ParameterNames.ManufacturerCompSeqNum, jObject, 0));
            if (manufacturer != null)
            {
                // Delete(false) returns an OperationResponseList. Its messages are passed through
                // unchanged when IsError is set; otherwise a fixed success message replaces them.
                OperationResponseList result = manufacturer.Delete(false);
                if (!result.IsError)
                {
                    response = new AbstractMessageHandlerResponse("Product_ManufacturerDeleteRecord", new OperationResponseListJsonModel(false, "Deleted manufacturer record"));
                }
                else
                {
                    response = new AbstractMessageHandlerResponse("Product_ManufacturerDeleteRecord", new OperationResponseListJsonModel(result));
                }
            }
            else { response = new AbstractMessageHandlerResponse("Product_ManufacturerDeleteRecord", new OperationResponseListJsonModel(true, "Manufacturer record was not found")); }
            return response;
        }

        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Product_ManufacturerSaveRecord(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;
            // Two separate null checks follow: the json parameter may be absent, and GenerateModel
            // may fail to build a composite. Each gets its own message, so the caller can tell
            // which step failed.
            ManufacturerCompositeJsonModel jsonManufacturer = GetParameter<ManufacturerCompositeJsonModel>(ParameterNames.ManufacturerRecord, jObject, null);
            if (jsonManufacturer != null)
            {
                ManufacturerComposite manufacturer = jsonManufacturer.GenerateModel();
                if (manufacturer != null)
                {
                    OperationResponseList result = manufacturer.Save(false);
                    if (!result.IsError)
                    {
                        // The reply is rebuilt from the model after Save, not from the incoming
                        // json, so it reflects the model's state after saving.
                        response = new AbstractMessageHandlerResponse("Product_ManufacturerSaveRecord", false, new ManufacturerCompositeJsonModel(manufacturer));
                    }
                    else
                    {
                        response = new AbstractMessageHandlerResponse("Product_ManufacturerSaveRecord", new OperationResponseListJsonModel(result));
                    }
                }
                else { response = new AbstractMessageHandlerResponse("Product_ManufacturerSaveRecord", new OperationResponseListJsonModel(true, "Could not generate manufacturer model from given json data")); }
            }
            else { response = new AbstractMessageHandlerResponse("Product_ManufacturerSaveRecord", new OperationResponseListJsonModel(true, "No manufacturer record provided (null)")); }
            return response;
        }

        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Product_ManufacturerQuery(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;
            List<ManufacturerCompositeJsonModel> manufacturerJson = new List<ManufacturerCompositeJsonModel>();
            try
            {
                // The find criteria are optional. Without them, find stays null and is handed to
                // Query as is.
                ManufacturerFindJsonModel jsonMnfFind = GetParameter<ManufacturerFindJsonModel>(ParameterNames.ManufacturerFind, jObject, null);
                ManufacturerFind find = null;
                if (jsonMnfFind != null) find = jsonMnfFind.GetModel();

                var results = ManufacturerComposite.Query(find);
                // Each composite is wrapped on its own, and an empty result still gives a success
                // response with an empty list.
                foreach (ManufacturerComposite compMan in results)
                {
                    manufacturerJson.Add(new ManufacturerCompositeJsonModel(compMan));
                }
                response = new AbstractMessageHandlerResponse("Product_ManufacturerQuery", false, manufacturerJson);
            }
            catch (Exception ex)
            {
                // Any exception from parsing, querying or conversion becomes an error status
                // holding only the exception message. Because response is assigned only after the
                // loop, the caller never receives a partial list.
                response = new AbstractMessageHandlerResponse("Product_ManufacturerQuery", new OperationResponseListJsonModel(true, ex.Message));
            }

            return response;
        }

        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Product_ManufacturerList(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;
            List<ManufacturerCompositeJsonModel> manufacturerJson = new List<ManufacturerCompositeJsonModel>();
            try
            {
                // Same shape as the query handler but with no criteria; jObject is not read.
                var results = ManufacturerComposite.List();
                foreach (ManufacturerComposite compMan in results)
                {
                    manufacturerJson.Add(new ManufacturerCompositeJsonModel(compMan));
                }
                response = new AbstractMessageHandlerResponse("Product_ManufacturerList", false, manufacturerJson);
            }
            catch (Exception ex)
            {
                response = new AbstractMessageHandlerResponse("Product_ManufacturerList", new OperationResponseListJsonModel(true, ex.Message));
            }

            return response;
        }

        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Product_ManufacturerLightweight(JObject jObject)
        {
            List<ManufacturerComposite> manufacturers = new List<ManufacturerComposite>();
            List<ManufacturerLightweightJsonModel> responseModel = new List<ManufacturerLightweightJsonModel>();

            // Uses the same List call as Product_ManufacturerList but emits the lightweight model.
            // There is no try/catch here, so an exception from List or the model constructor
            // leaves this method instead of becoming an error status.
            manufacturers = ManufacturerComposite.List();
            foreach(var man in manufacturers)
            {
                responseModel.Add(new ManufacturerLightweightJsonModel(man));
            }

            return new AbstractMessageHandlerResponse("Product_ManufacturerLightweight", false, responseModel);
        }

        #endregion Manufacturer

        #region Product Code

        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Product_ProductCodeGetRecord(JObject jObject)
        {
            // Null marks a missing parameter, and any other string is passed on to Get.
            string prodCode = GetParameter<string>(ParameterNames.ProdCode, jObject, null);

            if (prodCode != null)
            {
                var pcDescriptor = Rfms.Model.Common.ProdCode.Get(prodCode);
                if (pcDescriptor != null) return new AbstractMessageHandlerResponse("Product_ProductCodeGetRecord", false, new ProdCodeJsonModel(pcDescriptor));
                return new AbstractMessageHandlerResponse("Product_ProductCodeGetRecord", new OperationResponseListJsonModel(true, "Product Code record was not found"));
            }
            return new AbstractMessageHandlerResponse("Product_ProductCodeGetRecord", new OperationResponseListJsonModel(true, "No product code record provided (null)"));
        }

        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Product_ProductCodeListRecords(JObject jObject)
        {
            List<ProdCodeJsonModel> response = new List<ProdCodeJsonModel>();
            // ListAll defaults to true and InventoryType defaults to Product, so a bare request
            // returns every code that passes the Product inventory check.
            bool listAllRecords = GetParameter<bool>(ParameterNames.ListAll, jObject, true);
            InventoryTypeForFind prodInvType = GetParameter<InventoryTypeForFind>(ParameterNames.InventoryType, jObject, InventoryTypeForFind.Product);
            // With ListAll false, only active codes are read, in the order ListActiveProdCodes
            // returns them; with ListAll true, every code is read and sorted by Pr_Code. Both
            // paths filter through ProductCodeOK for the requested inventory type.
            if (!listAllRecords)
            {
                foreach (var pcDescriptor in Rfms.Model.Common.ProdCode.ListActiveProdCodes())
                {
                    if (Rfms.Model.Common.ProdCode.ProductCodeOK(pcDescriptor.Pr_Code, prodInvType)) response.Add(new ProdCodeJsonModel(pcDescriptor));
                }
            }
            else
            {
                // A code that fails ProductCodeOK is skipped without being reported.
                foreach (var pcDescriptor in Rfms.Model.Common.ProdCode.List().OrderBy(o => o.Pr_Code).ToList())
                {
                    if (Rfms.Model.Common.ProdCode.ProductCodeOK(pcDescriptor.Pr_Code, prodInvType)) response.Add(new ProdCodeJsonModel(pcDescriptor));
                }

            }
            // An empty filtered list is still sent as a success.
            return new AbstractMessageHandlerResponse("Product_ProductCodeListRecords", false, response);
        }

        #endregion Product Code

        #region Estimation Measurement Copy

        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Product_EstimationMeasurementCopy(JObject jObject)
        {
            // CopyAllMeasurements defaults to true, so a request without it copies all
            // measurements.
            Rfms.Model.OperationResponseList opR = EstimationMeasurementCopy.EstimationMeasurement(GetParameter<bool>(ParameterNames.CopyAllMeasurements, jObject, true));
            // The outer response is always marked non-error. Whether the copy failed is carried
            // only inside the status model, through opR.IsError and its combined messages.
            return new AbstractMessageHandlerResponse("Product_EstimationMeasurementCopy", false, new OperationResponseListJsonModel(opR.IsError, opR.AllMessages));
        }

        #endregion Estimation Measurement Copy

        #region Displays

        #region Get / List
        /// <summary>
        /// Gets all display records given the incoming find json model and returns it to the appropriate endpoint handler.
        /// </summary>
        /// <param name="jObject">The display find json model.</param>
        /// <returns>A response composed of a json model of Displays.</returns>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Product_DisplaysQuery(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;
            List<DisplaysJsonModel> jsonResponse = new List<DisplaysJsonModel>();
            // The find parameter is required here; unlike the manufacturer query, there is no
            // fallback to a null find.
            DisplaysFindJsonModel jsonFind = GetParameter<DisplaysFindJsonModel>(ParameterNames.Find, jObject, null);

            if (jsonFind != null)
            {
                // GetModel converts the json criteria into the model find passed to Displays.List,
                // and each display is wrapped as it is enumerated.
                foreach (var display in Displays.List(jsonFind.GetModel()))
                {
                    jsonResponse.Add(new DisplaysJsonModel(display));
                }

                response = new AbstractMessageHandlerResponse("Product_DisplaysQuery", false, jsonResponse);
            }
            else
            {
                response = new AbstractMessageHandlerResponse("Product_DisplaysQuery", new OperationResponseListJsonModel(true, "Error while converting DisplaysFindJsonModel to DisplaysFind"));
            }

            return response;
        }

        /// <summary>
        /// Gets a list of all slots for a given display record, based on the display record seq num provided in the json.
        /// </summary>
        /// <param name="jObject">A JObject containing a display_seq_num for one of the Display record that are in the database.</param>
        /// <returns>The lists of slots on the display record in the form of a SlotsJsonModel.</returns>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Product_DisplaysGetSlots(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;
            List<SlotsJsonModel> jsonResponse = new List<SlotsJsonModel>();
            // The display seq num is read under the ManufacturerCompSeqNum parameter name, so
            // callers must send it with that key. The default of 0 is rejected before any lookup.
            int displaySeqNum = GetParameter<int>(ParameterNames.ManufacturerCompSeqNum, jObject, 0);

            if (displaySeqNum != 0)
            {
                // A Displays is built from the seq num alone and GetSlotData supplies the slots.
                // An empty slot list still returns success.
                foreach (var slot in new Displays(displaySeqNum).GetSlotData())
                {
                    jsonResponse.Add(new SlotsJsonModel(slot));
                }

                response = new AbstractMessageHandlerResponse("Product_DisplaysGetSlots", false, jsonResponse);
            }
            else
            {
                response = new AbstractMessageHandlerResponse("Product_DisplaysGetSlots", new OperationResponseListJsonModel(true, "SeqNum was either invalid or null"));
            }

            return response;
        }

        /// <summary>
        /// Returns a single display record when a seq num of a display is provided in the jobject.
        /// </summary>
        /// <param name="jObject">JOBject containg a display seq num for a record in the Display tables in the database.</param>
        /// <returns>The display record retrieved in the form of a DisplaysJsonModel.</returns>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Product_DisplaysGet(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;
            // Same key and zero check as Product_DisplaysGetSlots.
            int displaySeqNum = GetParameter<int>(ParameterNames.ManufacturerCompSeqNum, jObject, 0);

            if (displaySeqNum != 0)
            {
                // The record is fetched and wrapped, and LoadSlots runs before the
                // DisplaysJsonModel is built, so any slot data the json model copies is already
                // loaded.
                Displays display = new Displays(Rfms.Model.Common.RXE_Displays.Get(displaySeqNum));
                display.LoadSlots();

                response = new AbstractMessageHandlerResponse("Product_DisplaysGet", false, new DisplaysJsonModel(display));
            }
            else
            {
                response = new AbstractMessageHandlerResponse("Product_DisplaysGet", new OperationResponseListJsonModel(true, "SeqNum was either invalid or null"));
            }


            return response;
        }
        #endregion

        #region Save
        /// <summary>
        /// Saves the display record of the json model contained in the jObject.
        /// </summary>
        /// <param name="jObject">The jObject as received from the caller of the end point.</param>
        /// <returns>A response letting the caller know if the save was a success or failure.</returns>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Product_DisplaysSave(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;
            // The whole display composite is read from the DisplayComposite parameter, and null
            // here is reported as a creation error.
            DisplaysJsonModel saveDisplayComposite = GetParameter<DisplaysJsonModel>(ParameterNames.DisplayComposite, jObject, null);

            if (saveDisplayComposite != null)
            {
                // A null from GenerateModel is reported with its own message, separate from a
                // missing parameter.
                Displays displayModel = saveDisplayComposite.GenerateModel();
                if (displayModel != null)
                {
                    // On success the reply is rebuilt from displayModel after Save; on failure the
                    // save's own messages are returned.
                    OperationResponseList save = displayModel.Save(false);
                    if (!save.IsError)
                    {
                        response = new AbstractMessageHandlerResponse("Product_DisplaysSave", false, new DisplaysJsonModel(displayModel));
                    }
                    else
                    {
                        response = new AbstractMessageHandlerResponse("Product_DisplaysSave", new OperationResponseListJsonModel(save));
                    }
                }
                else
                {
                    response = new AbstractMessageHandlerResponse("Product_DisplaysSave", new OperationResponseListJsonModel(true, "Error encountered generating Display model."));
                }
            }
            else
            {
                response = new AbstractMessageHandlerResponse("Product_DisplaysSave", new OperationResponseListJsonModel(true, "Error creating Display from provided data."));
            }

            return response;
        }
        #endregion
        #endregion Displays

        #region Price Change

        /// <summary>
        /// Calculates prices for products 
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Product_CalculateProductPrices(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;
            // The price parameters arrive as one json model, and the generated model's Prices
            // dictionary is keyed by PriceType.
            PriceCalculationParametersJsonModel jmodel = GetParameter<PriceCalculationParametersJsonModel>(ParameterNames.PriceCalculationParams, jObject, null);

            if (jmodel != null)
            {
                PriceCalculationParameters model = jmodel.GenerateModel();
                // A request that lists PriceType.None among its formulas is refused whole before
                // any calculation runs, even if its other formulas are valid. For example, keys
                // {None, another type} yield only the 'None' error.
                if (!model.Prices.ContainsKey(PriceType.None))
                {
                    // CalculateNewPrices returns a status and results as a tuple, and the results
                    // are sent only when the status has no error.
                    var (opR, results) = PriceChange.CalculateNewPrices(model);

                    //check for errors
                    if (opR.IsError) 
                    { 
                        // The error messages are flattened into one string via AllMessages rather
                        // than passing the list through, as the manufacturer handlers do.
                        response = new AbstractMessageHandlerResponse("Product_CalculateProductPrices", new OperationResponseListJsonModel(true, opR.AllMessages)); 
                    }
                    else
                    {
                        response = new AbstractMessageHandlerResponse("Product_CalculateProductPrices", false, new PriceCalculationResponseJsonModel(results));
                    }
                }
                else { response = new AbstractMessageHandlerResponse("Product_CalculateProductPrices", new OperationResponseListJsonModel(true, "A price cannot be calculated for formula 'None', please dis-include this from your list of formulas to change"));}
            }
            else { response = new AbstractMessageHandlerResponse("Product_CalculateProductPrices", new OperationResponseListJsonModel(true, "The provided Json could not be parsed.")); }

            return response;
        }

        /// <summary>
        /// Updates Prices in the Database using the Price Calculation Response Summary (Should be the same data that Calculate Prices returns)
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Product_PriceUpdate(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;
            // GenerateModel's result goes straight to UpdatePrices, whose result carries both a
            // status and the seq nums it changed.
            PriceUpdateParametersJsonModel jmodel = GetParameter<PriceUpdateParametersJsonModel>(ParameterNames.PriceUpdateParameters, jObject, null);

            if (jmodel != null)
            {
                //Run Update Function in BLL Price Change.cs 
                var result = PriceChange.UpdatePrices(jmodel.GenerateModel());
                // On success the payload is only the list of updated seq nums, not the changed
                // records.
                if (!result.Response.IsError)
                {
                    // Return List of Affected SeqNums;
                    response = new AbstractMessageHandlerResponse("Product_PriceUpdate", false, result.UpdatedSeqNums);
                }
                else
                {
                    // The error is worded by how many seq nums were updated. With an error message
                    // 'X' and 3 updated seq nums, the caller gets 'Error Occured During Teardown:
                    // X'; with 0 updated, the caller gets 'X No Records Changed.'.
                    if (result.UpdatedSeqNums.Count > 0)
                    {
                        response = new AbstractMessageHandlerResponse("Product_PriceUpdate", new OperationResponseListJsonModel(true, "Error Occured During Teardown: " + result.Response.AllMessages));
                    }
                    else
                    {
                        // return Error for Same Failure State As Unsaved / Do Not Exist
                        response = new AbstractMessageHandlerResponse("Product_PriceUpdate", new OperationResponseListJsonModel(true, result.Response.AllMessages + " No Records Changed."));
                    }
                }
            }
            else { response = new AbstractMessageHandlerResponse("Product_PriceUpdate", new OperationResponseListJsonModel(true, "The provided Json could not be parsed.")); }

            return response;
        }

        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Product_PriceRangeEdit(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;
            PriceRangeEditParametersJsonModel jmodel = GetParameter<PriceRangeEditParametersJsonModel>(ParameterNames.PriceRangeEditParameters, jObject, null);

            if (jmodel != null)
            {
                // Unlike the other price handlers, both outcomes return the whole result object
                // rather than a status model, and the error flag on the response follows
                // result.Response.IsError.
                var result = PriceChange.PriceRangeEdit(jmodel.GenerateModel());
                if (result.Response.IsError)
                {
                    // Return Error Message
                    response = new AbstractMessageHandlerResponse("Product_PriceRangeEdit", true, result);
                }
                else
                {
                    // Response is cleared on success, so the operation messages travel with the
                    // result only on the error path.
                    result.Response = null;
                    response = new AbstractMessageHandlerResponse("Product_PriceRangeEdit", false, result);
                    
                    // Return Good Status and Summary Message
                }
            }
            else { response = new AbstractMessageHandlerResponse("Product_PriceRangeEdit", new OperationResponseListJsonModel(true, "The provided Json could not be parsed.")); }
            return response;
        }

        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Product_GetProductPrices(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;
            // The SKU seq num is read under ManufacturerCompSeqNum. FabricSeqNum defaults to 0 and
            // is passed on unchanged, so a request without it asks GetProductPrices for fabric 0.
            int skuSeqNum = GetParameter<int>(ParameterNames.ManufacturerCompSeqNum, jObject, 0);
            int fabSeqNum = GetParameter<int>(ParameterNames.FabricSeqNum, jObject, 0);
            // Neither a missing SKU nor an empty price set is an error. Both send a success
            // response with an empty string list, so callers cannot tell them apart from the
            // status alone.
            if (skuSeqNum != 0) 
            { 
                var results = PricePoints.GetProductPrices(skuSeqNum, fabSeqNum);
                if (results.Count > 0)
                {
                    // toJson converts the whole results collection in one call rather than item by
                    // item.
                    response = new AbstractMessageHandlerResponse("Product_GetProductPrices", false, PricePointsJsonModel.toJson(results));
                }
                else
                {
                    response = new AbstractMessageHandlerResponse("Product_GetProductPrices", false, new List<string>());
                }   
            }
            else { response = new AbstractMessageHandlerResponse("Product_GetProductPrices", false, new List<string>()); }

            return response;
        }

        #endregion  Price Change

        #region Product Templates

        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Product_ProductTemplatesBundlesGet(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;
            // The default of -1 and the > 0 test reject a missing seq num as well as 0 or negative
            // values before any lookup. The type defaults to Product.
            int seqNum = GetParameter<int>(ParameterNames.ManufacturerCompSeqNum, jObject, -1);
            BundleTemplateTypeFlag type = GetParameter<BundleTemplateTypeFlag>(ParameterNames.BundleTemplateType, jObject, BundleTemplateTypeFlag.Product);
            if (seqNum > 0)
            {
                //Get Comp By Type check the list count is greater than 0
                List<BundleTemplateComposite> comps = new List<BundleTemplateComposite>();
                try
                {
                    // Get returns a list of composites for one seq num and type. An empty list is
                    // treated as an error here, not as an empty success.
                    comps = BundleTemplateComposite.Get(seqNum, type);
                    if (comps.Count > 0)
                    {
                        List<BundleTemplateCompositeJsonModel> jsonComps = new List<BundleTemplateCompositeJsonModel>();
                        foreach(var comp in comps)
                        {
                            // Full composites are built with the false flag, whereas the headers
                            // handler passes true to the same constructor.
                            jsonComps.Add(new BundleTemplateCompositeJsonModel(comp, false));
                        }

                        response = new AbstractMessageHandlerResponse("Product_ProductTemplatesBundlesGet", false, jsonComps);
                    }
                    else
                    {
                        response = new AbstractMessageHandlerResponse("Product_ProductTemplatesBundlesGet", new OperationResponseListJsonModel(true, "No results found for that SeqNum and type"));
                    }
                }
                catch (Exception e)
                {
                    // The exception is logged and replaced by a generic message, so its details go
                    // to the log rather than into the response.
                    LOG.Error(e);
                    response = new AbstractMessageHandlerResponse("Product_ProductTemplatesBundlesGet", new OperationResponseListJsonModel(true, "An error occured during execution"));
                }
            }
            else { response = new AbstractMessageHandlerResponse("Product_ProductTemplatesBundlesGet", new OperationResponseListJsonModel(true, "Invalid SeqNum")); }
            return response;
        }

        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Product_ProductTemplatesBundlesListHeaders(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;
            // No parameters are read, and an empty header list is reported as an error.
            List<BundleTemplateComposite> comps = BundleTemplateComposite.ListHeaders();
            if (comps.Count > 0)
            {
                List<BundleTemplateCompositeJsonModel> jsonComps = new List<BundleTemplateCompositeJsonModel>();
                foreach (var comp in comps)
                {
                    jsonComps.Add(new BundleTemplateCompositeJsonModel(comp, true));
                }
                response = new AbstractMessageHandlerResponse("Product_ProductTemplatesBundlesListHeaders", false, jsonComps);
            }
            else { response = new AbstractMessageHandlerResponse("Product_ProductTemplatesBundlesListHeaders", new OperationResponseListJsonModel(true, "No Products or Templates Found.")); }
            return response;
        }

        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Product_ProductTemplatesBundlesDelete(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;
            // Unlike the Get handler, this seq num is not range-checked: -1 or 0 goes straight to
            // Get, and an empty result reaches the not-found branch.
            int seqNum = GetParameter<int>(ParameterNames.ManufacturerCompSeqNum, jObject, -1);
            BundleTemplateTypeFlag type = GetParameter<BundleTemplateTypeFlag>(ParameterNames.BundleTemplateType, jObject, BundleTemplateTypeFlag.Product);
            var comps = BundleTemplateComposite.Get(seqNum, type);
            // One OperationResponseList, set up as a Delete of BundleTemplateComposite, collects
            // the results of every composite's delete.
            var result = new OperationResponseList(ModelOperation.Delete, false, "BundleTemplateComposite");
            if (comps.Count > 0)
            {
                // The loop keeps deleting after a composite fails. The combined IsError afterwards
                // decides between the success message and returning all collected messages.
                foreach(var comp in comps)
                {
                    result.AddResults(comp.Delete(false));
                }

                if (!result.IsError)
                {
                    response = new AbstractMessageHandlerResponse("Product_ProductTemplatesBundlesDelete", new OperationResponseListJsonModel(false, "Bundle/Template records have been deleted"));
                }
                else
                {
                    response = new AbstractMessageHandlerResponse("Product_ProductTemplatesBundlesDelete", new OperationResponseListJsonModel(result));
                }
            }
            else { response = new AbstractMessageHandlerResponse("Product_ProductTemplatesBundlesDelete", new OperationResponseListJsonModel(true, "No Products or Templates Found to Delete.")); }
            return response;
        }

        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Product_ProductTemplatesBundlesDeleteDetail(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;
            // This seq num names a detail row rather than a composite, though it uses the same
            // parameter key and default as the other template handlers.
            int detailSeqNum = GetParameter<int>(ParameterNames.ManufacturerCompSeqNum, jObject, -1);
            BundleTemplateTypeFlag type = GetParameter<BundleTemplateTypeFlag>(ParameterNames.BundleTemplateType, jObject, BundleTemplateTypeFlag.Product);

            // resultRsp stays null unless a delete ran, and each branch that does not delete sets
            // response to an error instead.
            OperationResponseList resultRsp = null;
            // Only Product and GenericTemplate map to detail records, through ProductBundleDetail
            // and GenericBundleDetail; any other flag value falls to default.
            switch (type)
            {
                case BundleTemplateTypeFlag.Product:
                    var prodDetail = Rfms.Model.Common.ProductBundleDetail.Get(detailSeqNum);
                    if (prodDetail != null) { resultRsp = prodDetail.Delete(false);  }
                    else { response = new AbstractMessageHandlerResponse("Product_ProductTemplatesBundlesDeleteDetail", new OperationResponseListJsonModel(true, "No bundle detail found for that seq num.")); }
                    break;
                case BundleTemplateTypeFlag.GenericTemplate:
                    var genericDetail = Rfms.Model.Common.GenericBundleDetail.Get(detailSeqNum);
                    if (genericDetail != null) { resultRsp = genericDetail.Delete(false);  }
                    else { response = new AbstractMessageHandlerResponse("Product_ProductTemplatesBundlesDeleteDetail", new OperationResponseListJsonModel(true, "No template detail found for that seq num.")); }
                    break;
                default:
                    response = new AbstractMessageHandlerResponse("Product_ProductTemplatesBundlesDeleteDetail", new OperationResponseListJsonModel(true, "Bundle Template Composite type unable to be parsed, or invalid"));
                    break;
            }
            // Reached with a non-null resultRsp only after a delete ran. The not-found and default
            // branches never set it, so their error responses are kept as they are.
            if (resultRsp != null)
            {
                if (!resultRsp.IsError)
                {
                    response = new AbstractMessageHandlerResponse("Product_ProductTemplatesBundlesDeleteDetail", new OperationResponseListJsonModel(false, "Bundle/Template detail havs been deleted"));
                }
                else
                {
                    response = new AbstractMessageHandlerResponse("Product_ProductTemplatesBundlesDeleteDetail", new OperationResponseListJsonModel(resultRsp));
                }
            }
            return response;
        }

        #endregion Product Templates

        #endregion Data
    }
}
