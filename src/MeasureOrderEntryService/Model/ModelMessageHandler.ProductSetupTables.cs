/*
 * Answers request messages for seven kinds of product setup records: fiber manufacturers,
 * warranties, seam sealers, backings, sample types, ship weight units of measure and color types.
 * Each handler takes a JObject and returns an AbstractMessageHandlerResponse, and every one
 * follows one of four shapes. A save reads a JSON model, turns it into a model with GenerateModel
 * and calls Save(false); a delete loads by key and calls Delete with the request's force flag; a
 * get loads by key and wraps the model; a list wraps whatever List returns. Fiber manufacturers
 * have get, delete and list handlers here, and the other six types have all four. The handlers
 * read no fields of the class and need no call order; each uses only its own JObject, GetParameter
 * and the static Get and List methods of its model type.
 */
using System.Collections.Generic;

using Newtonsoft.Json.Linq;
using Rfms.Model;
using Rfms.Model.Query;
using Rfms.JsonModel;
using Rfms.JsonModel.Common;
using Rfms.Model.Common;
using Rfms.Core.Api;

namespace MeasureOrderEntryService.Model
{
    public partial class ModelMessageHandler : IMessageHandler
    {

        //
        // Delete 
        //
        [MessageHandlerMethod()]
        private AbstractMessageHandlerResponse Product_FiberManufacturerDeleteRecord(JObject jObject)
        {
            //
            // Prepare a return value
            //
            AbstractMessageHandlerResponse response = null;

            //
            // Load the needed parameters
            //
            int id = GetParameter(ParameterNames.KEY, jObject, 0);
            // The force-delete flag is read with false passed as its default and goes to Delete
            // unchanged; this handler never inspects it, so FiberManf.Delete decides what forcing
            // changes. The key just above is read with 0 as its default and reaches FiberManf.Get
            // with no range check, so any value GetParameter returns, including that default, is
            // used as the lookup key.
            bool forceDelete = GetParameter(ParameterNames.FORCE_DELETE, jObject, false);

            //
            // Attempt to get the Fiber Manf
            //
            FiberManf model = FiberManf.Get(id);
            // A null from Get is the only not-found case this method checks. In that case Delete
            // is never called, and the reply is an error model built from true and the text "fiber
            // manufacturer record was not found". For example, if Get(7) finds nothing, no
            // OperationResponseList from the data layer appears in the response, only that fixed
            // message.
            if (model != null)
            {
                //
                // Delete the model.
                //
                OperationResponseList results = model.Delete(forceDelete);
                // IsError chooses between the two replies. On success, a new
                // OperationResponseListJsonModel is built from false and a fixed message, so
                // nothing in results reaches the caller. On failure, the whole results list is
                // wrapped, so the caller sees every message Delete produced. Unlike the get and
                // save handlers, the success reply here carries no record, only the status model.
                if (!results.IsError)
                {
                    //
                    // Create a success response
                    //
                    response = new AbstractMessageHandlerResponse(
                        "Product_FiberManufacturerDeleteRecord",
                        new OperationResponseListJsonModel(false, "deleted fiber manufacturer setup record")
                    );
                }
                else
                {
                    //
                    // Create an error JSON Model
                    //
                    response = new AbstractMessageHandlerResponse(
                        "Product_FiberManufacturerDeleteRecord",
                        new OperationResponseListJsonModel(results)
                    );
                }
            }
            else
            {
                //
                // Unable to find the record
                //
                response = new AbstractMessageHandlerResponse(
                    "Product_FiberManufacturerDeleteRecord",
                    new OperationResponseListJsonModel(true, "fiber manufacturer record was not found")
                );
            }
            
            //
            // Return the response
            //
            return response;
        }

        //
        // Get Record
        //
        [MessageHandlerMethod()]
        private AbstractMessageHandlerResponse Product_FiberManufacturerGetRecord(JObject jObject)
        {
            //
            // Prepare a return value
            //
            AbstractMessageHandlerResponse response = null;

            //
            // Load the needed parameters
            //
            int id = GetParameter(ParameterNames.KEY, jObject, 0);

            //
            // Attempt to load the Fiber Manf
            //
            FiberManf model = FiberManf.Get(id);
            // Get returns either a model or null. A found record goes back through the
            // three-argument constructor with false and a FiberManfJsonModel wrapping it. A miss
            // uses the two-argument constructor with an error model whose text reads "set up
            // record was not found", which is worded differently from the delete handler's
            // message, so a client matching on text must allow for both.
            if (model != null)
            {
                //
                // Create a success response
                //
                response = new AbstractMessageHandlerResponse(
                    "Product_FiberManufacturerGetRecord",
                    false,
                    new FiberManfJsonModel(model)
                );
            }
            else
            {
                //
                // Create an error JSON Model
                //
                response = new AbstractMessageHandlerResponse(
                    "Product_FiberManufacturerGetRecord",
                    new OperationResponseListJsonModel(true, "fiber manufacturer set up record was not found")
                );
            }

            //
            // Return the response
            //
            return response;
        }

        //
        // List Records
        //
        [MessageHandlerMethod()]
        private AbstractMessageHandlerResponse Product_FiberManufacturerListRecords(JObject jObject)
        {
            //
            // Load all Fiber Manfs
            //
            List<FiberManfJsonModel> data = new List<FiberManfJsonModel>();
            // FiberManf.List is called with no filter or paging taken from the request. jObject is
            // not read at all in this handler, so every request gets the same full list.
            List<FiberManf> modelList = FiberManf.List();
            // Each model is wrapped one for one, so the reply keeps the count and order that List
            // returned. An empty list still gives a success response, with an empty data list and
            // false as the second argument.
            foreach (FiberManf model in modelList)
            {
                // Only these FiberManfJsonModel wrappers go into the response data, never the
                // FiberManf models themselves.
                data.Add(new FiberManfJsonModel(model));
            }

            //
            // Create a success response
            //
            return new AbstractMessageHandlerResponse(
                "Product_FiberManufacturerListRecords",
                false,
                data
            );
        }

        //
        // Save 
        //
        [MessageHandlerMethod()]
        private AbstractMessageHandlerResponse Product_WarrantySaveRecord(JObject jObject)
        {
            //
            // Prepare a return value
            //
            AbstractMessageHandlerResponse response = null;

            //
            // Load the needed JSON Model
            //
            WarrantyJsonModel jsonModel = GetParameter(ParameterNames.WARRANTY, jObject, (WarrantyJsonModel)null);
            // When GetParameter returns null (null is also the default passed in), the else branch
            // sends "no warranty record provided (null)", and no model is generated or saved. The
            // cast on the default argument fixes the value's type as WarrantyJsonModel.
            if (jsonModel != null)
            {
                //
                // Attempt to remote the model out of the json model
                //
                Warranty model = jsonModel.GenerateModel();
                // GenerateModel is the second gate. If a warranty JSON model was read but yields
                // null here, the reply is "could not read warranty table". This lets a caller tell
                // an absent parameter apart from one that could not be turned into a Warranty.
                if (model != null)
                {
                    //
                    // Attempt to save the model
                    //
                    OperationResponseList results = model.Save(false);
                    // Save is called with false, and the handler sets and reads that flag nowhere
                    // else. On success, the reply wraps a new WarrantyJsonModel built from the
                    // model Save ran on, not the JSON model from the request, so the client gets
                    // back that object's state after Save. On failure, results is wrapped whole,
                    // so every message from Save reaches the caller.
                    if (!results.IsError)
                    {
                        //
                        // Create a success response
                        //
                        response = new AbstractMessageHandlerResponse(
                            "Product_WarrantySaveRecord",
                            false,
                            new WarrantyJsonModel(model)
                        );
                    }
                    else
                    {
                        //
                        // Create an error JSON Model
                        //
                        response = new AbstractMessageHandlerResponse(
                            "Product_WarrantySaveRecord",
                            new OperationResponseListJsonModel(results)
                        );
                    }
                }
                else
                {
                    //
                    // Create an error JSON Model
                    //
                    response = new AbstractMessageHandlerResponse(
                        "Product_WarrantySaveRecord",
                        new OperationResponseListJsonModel(true, "could not read warranty table")
                    );
                }
            }
            else
            {
                //
                // Create an error JSON Model
                //
                response = new AbstractMessageHandlerResponse(
                    "Product_WarrantySaveRecord",
                    new OperationResponseListJsonModel(true, "no warranty record provided (null)")
                );
            }

            //
            // Return the response
            //
            return response;
        }

        //
        // Delete 
        //
        [MessageHandlerMethod()]
        private AbstractMessageHandlerResponse Product_WarrantyDeleteRecord(JObject jObject)
        {
            //
            // Prepare a return value
            //
            AbstractMessageHandlerResponse response = null;

            //
            // Load the needed parameters
            //
            int id = GetParameter(ParameterNames.KEY, jObject, 0);
            // As in the other delete handlers, the key (default 0) and the force flag (default
            // false) are read as two separate parameters. Both pass to the data layer unchanged:
            // the key to Warranty.Get and the flag to Delete.
            bool forceDelete = GetParameter(ParameterNames.FORCE_DELETE, jObject, false);

            //
            // Attempt to get the Warranty
            //
            Warranty model = Warranty.Get(id);
            // A null from Warranty.Get ends the delete early: Delete is not called, and the reply
            // is the error text "warranty record was not found".
            if (model != null)
            {
                //
                // Delete the model.
                //
                OperationResponseList results = model.Delete(forceDelete);
                // The OperationResponseList from Delete decides the reply. When IsError is false,
                // results is dropped and replaced by the fixed "deleted warranty setup record"
                // message with the error flag false. When it is true, the list itself is wrapped,
                // so the caller sees what stopped the delete.
                if (!results.IsError)
                {
                    //
                    // Create a success response
                    //
                    response = new AbstractMessageHandlerResponse(
                        "Product_WarrantyDeleteRecord",
                        new OperationResponseListJsonModel(false, "deleted warranty setup record")
                    );
                }
                else
                {
                    //
                    // Create an error JSON Model
                    //
                    response = new AbstractMessageHandlerResponse(
                        "Product_WarrantyDeleteRecord",
                        new OperationResponseListJsonModel(results)
                    );
                }
            }
            else
            {
                //
                // Unable to find the record
                //
                response = new AbstractMessageHandlerResponse(
                    "Product_WarrantyDeleteRecord",
                    new OperationResponseListJsonModel(true, "warranty record was not found")
                );
            }
            
            //
            // Return the response
            //
            return response;
        }

        //
        // Get Record
        //
        [MessageHandlerMethod()]
        private AbstractMessageHandlerResponse Product_WarrantyGetRecord(JObject jObject)
        {
            //
            // Prepare a return value
            //
            AbstractMessageHandlerResponse response = null;

            //
            // Load the needed parameters
            //
            int id = GetParameter(ParameterNames.KEY, jObject, 0);

            //
            // Attempt to load the Warranty
            //
            Warranty model = Warranty.Get(id);
            // The found branch sends a WarrantyJsonModel with false as the second constructor
            // argument. The not-found branch sends only an error model built from true and
            // "warranty set up record was not found". The payload type in the response therefore
            // depends on the outcome.
            if (model != null)
            {
                //
                // Create a success response
                //
                response = new AbstractMessageHandlerResponse(
                    "Product_WarrantyGetRecord",
                    false,
                    new WarrantyJsonModel(model)
                );
            }
            else
            {
                //
                // Create an error JSON Model
                //
                response = new AbstractMessageHandlerResponse(
                    "Product_WarrantyGetRecord",
                    new OperationResponseListJsonModel(true, "warranty set up record was not found")
                );
            }

            //
            // Return the response
            //
            return response;
        }

        //
        // List Records
        //
        [MessageHandlerMethod()]
        private AbstractMessageHandlerResponse Product_WarrantyListRecords(JObject jObject)
        {
            //
            // Load all Warranty
            //
            List<WarrantyJsonModel> data = new List<WarrantyJsonModel>();
            // Warranty.List takes nothing from the request; jObject is unused in this handler.
            List<Warranty> modelList = Warranty.List();
            // Models are converted one at a time in the order List gives them. Zero rows produce
            // an empty data list and a success response, not an error.
            foreach (Warranty model in modelList)
            {
                // The response built below uses a four-argument constructor call with null as the
                // last argument. The sample type list handler does the same, while the other list
                // handlers in this file pass only three arguments.
                data.Add(new WarrantyJsonModel(model));
            }

            //
            // Create a success response
            //
            return new AbstractMessageHandlerResponse(
                "Product_WarrantyListRecords",
                false,
                data,
                null
            );
        }

        //
        // Save 
        //
        [MessageHandlerMethod()]
        private AbstractMessageHandlerResponse Product_SeamSealerSaveRecord(JObject jObject)
        {
            //
            // Prepare a return value
            //
            AbstractMessageHandlerResponse response = null;

            //
            // Load the needed JSON Model
            //
            var jsonModel = GetParameter(ParameterNames.SEAM_SEALER, jObject, (SeamSealerJsonModel)null);
            // jsonModel is declared with var; its type comes from the cast null default,
            // SeamSealerJsonModel. If GetParameter returns null, the reply is "no seam sealer
            // record provided (null)", and GenerateModel is never reached.
            if (jsonModel != null)
            {
                //
                // Attempt to remote the model out of the json model
                //
                var model = jsonModel.GenerateModel();
                // If GenerateModel returns null for a seam sealer entry that was present, the
                // reply is "could not read seam sealer table" and nothing is saved.
                if (model != null)
                {
                    //
                    // Attempt to save the model
                    //
                    OperationResponseList results = model.Save(false);
                    // Save(false) decides the outcome. Success echoes a new SeamSealerJsonModel
                    // built from the model object that was saved. Failure wraps results unchanged,
                    // so the caller gets the same messages Save returned. No further step runs
                    // after Save in either case.
                    if (!results.IsError)
                    {
                        //
                        // Create a success response
                        //
                        response = new AbstractMessageHandlerResponse(
                            "Product_SeamSealerSaveRecord",
                            false,
                            new SeamSealerJsonModel(model)
                        );
                    }
                    else
                    {
                        //
                        // Create an error JSON Model
                        //
                        response = new AbstractMessageHandlerResponse(
                            "Product_SeamSealerSaveRecord",
                            new OperationResponseListJsonModel(results)
                        );
                    }
                }
                else
                {
                    //
                    // Create an error JSON Model
                    //
                    response = new AbstractMessageHandlerResponse(
                        "Product_SeamSealerSaveRecord",
                        new OperationResponseListJsonModel(true, "could not read seam sealer table")
                    );
                }
            }
            else
            {
                //
                // Create an error JSON Model
                //
                response = new AbstractMessageHandlerResponse(
                    "Product_SeamSealerSaveRecord",
                    new OperationResponseListJsonModel(true, "no seam sealer record provided (null)")
                );
            }

            //
            // Return the response
            //
            return response;
        }

        //
        // Delete 
        //
        [MessageHandlerMethod()]
        private AbstractMessageHandlerResponse Product_SeamSealerDeleteRecord(JObject jObject)
        {
            //
            // Prepare a return value
            //
            AbstractMessageHandlerResponse response = null;

            //
            // Load the needed parameters
            //
            int id = GetParameter(ParameterNames.KEY, jObject, 0);
            // The key and force flag are read the same way as in the other delete handlers. With
            // the defaults passed here, a request that yields no flag value deletes with false,
            // and one that yields no key looks up id 0.
            bool forceDelete = GetParameter(ParameterNames.FORCE_DELETE, jObject, false);

            //
            // Attempt to get the SeamSealer
            //
            SeamSealer model = SeamSealer.Get(id);
            // The lookup by key runs before any delete attempt. A null result means the reply is
            // the error "seam sealer record was not found" and SeamSealer.Delete is not called.
            if (model != null)
            {
                //
                // Delete the model.
                //
                OperationResponseList results = model.Delete(forceDelete);
                // On success, the reply is a status message only, "deleted seam sealer setup
                // record", and the deleted record is not echoed back. On error, the whole results
                // list from Delete is passed on.
                if (!results.IsError)
                {
                    //
                    // Create a success response
                    //
                    response = new AbstractMessageHandlerResponse(
                        "Product_SeamSealerDeleteRecord",
                        new OperationResponseListJsonModel(false, "deleted seam sealer setup record")
                    );
                }
                else
                {
                    //
                    // Create an error JSON Model
                    //
                    response = new AbstractMessageHandlerResponse(
                        "Product_SeamSealerDeleteRecord",
                        new OperationResponseListJsonModel(results)
                    );
                }
            }
            else
            {
                //
                // Unable to find the record
                //
                response = new AbstractMessageHandlerResponse(
                    "Product_SeamSealerDeleteRecord",
                    new OperationResponseListJsonModel(true, "seam sealer record was not found")
                );
            }
            
            //
            // Return the response
            //
            return response;
        }

        //
        // Get Record
        //
        [MessageHandlerMethod()]
        private AbstractMessageHandlerResponse Product_SeamSealerGetRecord(JObject jObject)
        {
            //
            // Prepare a return value
            //
            AbstractMessageHandlerResponse response = null;

            //
            // Load the needed parameters
            //
            int id = GetParameter(ParameterNames.KEY, jObject, 0);

            //
            // Attempt to load the SeamSealer
            //
            SeamSealer model = SeamSealer.Get(id);
            // A found seam sealer is wrapped in SeamSealerJsonModel. Otherwise the error text is
            // "seam sealer set up record was not found", which differs from the delete handler's
            // text by the words "set up".
            if (model != null)
            {
                //
                // Create a success response
                //
                response = new AbstractMessageHandlerResponse(
                    "Product_SeamSealerGetRecord",
                    false,
                    new SeamSealerJsonModel(model)
                );
            }
            else
            {
                //
                // Create an error JSON Model
                //
                response = new AbstractMessageHandlerResponse(
                    "Product_SeamSealerGetRecord",
                    new OperationResponseListJsonModel(true, "seam sealer set up record was not found")
                );
            }

            //
            // Return the response
            //
            return response;
        }

        //
        // List Records
        //
        [MessageHandlerMethod()]
        private AbstractMessageHandlerResponse Product_SeamSealerListRecords(JObject jObject)
        {
            //
            // Load all SeamSealer
            //
            List<SeamSealerJsonModel> data = new List<SeamSealerJsonModel>();
            // SeamSealer.List is called with no input from the request, so this handler returns
            // the same set however jObject is filled.
            List<SeamSealer> modelList = SeamSealer.List();
            // Each record becomes one SeamSealerJsonModel, in the order List gives them. An empty
            // list yields a success response with no entries.
            foreach (SeamSealer model in modelList)
            {
                // The data list holds only JSON wrappers; no SeamSealer model object is placed in
                // the response.
                data.Add(new SeamSealerJsonModel(model));
            }

            //
            // Create a success response
            //
            return new AbstractMessageHandlerResponse(
                "Product_SeamSealerListRecords",
                false,
                data
            );
        }

        //
        // Save 
        //
        [MessageHandlerMethod()]
        private AbstractMessageHandlerResponse Product_BackingSaveRecord(JObject jObject)
        {
            //
            // Prepare a return value
            //
            AbstractMessageHandlerResponse response = null;

            //
            // Load the needed JSON Model
            //
            BackingJsonModel jsonModel = GetParameter(ParameterNames.BACKING, jObject, (BackingJsonModel)null);
            // The BACKING parameter is read as a BackingJsonModel with a null default. A null
            // result is reported as "no Backing record provided (null)", spelled with a capital B,
            // as in every Backing message in this file.
            if (jsonModel != null)
            {
                //
                // Attempt to remote the model out of the json model
                //
                Backing model = jsonModel.GenerateModel();
                // If GenerateModel returns null, the reply is "could not read Backing table" and
                // Save is skipped. This is the only point where a read-but-unusable backing entry
                // is caught before the data layer.
                if (model != null)
                {
                    //
                    // Attempt to save the model
                    //
                    OperationResponseList results = model.Save(false);
                    // On success, the reply carries a fresh BackingJsonModel made from the model
                    // after Save(false), rather than the request's JSON model. On error, the full
                    // OperationResponseList is wrapped so every message reaches the caller.
                    if (!results.IsError)
                    {
                        //
                        // Create a success response
                        //
                        response = new AbstractMessageHandlerResponse(
                            "Product_BackingSaveRecord",
                            false,
                            new BackingJsonModel(model)
                        );
                    }
                    else
                    {
                        //
                        // Create an error JSON Model
                        //
                        response = new AbstractMessageHandlerResponse(
                            "Product_BackingSaveRecord",
                            new OperationResponseListJsonModel(results)
                        );
                    }
                }
                else
                {
                    //
                    // Create an error JSON Model
                    //
                    response = new AbstractMessageHandlerResponse(
                        "Product_BackingSaveRecord",
                        new OperationResponseListJsonModel(true, "could not read Backing table")
                    );
                }
            }
            else
            {
                //
                // Create an error JSON Model
                //
                response = new AbstractMessageHandlerResponse(
                    "Product_BackingSaveRecord",
                    new OperationResponseListJsonModel(true, "no Backing record provided (null)")
                );
            }

            //
            // Return the response
            //
            return response;
        }

        //
        // Delete 
        //
        [MessageHandlerMethod()]
        private AbstractMessageHandlerResponse Product_BackingDeleteRecord(JObject jObject)
        {
            //
            // Prepare a return value
            //
            AbstractMessageHandlerResponse response = null;

            //
            // Load the needed parameters
            //
            int id = GetParameter(ParameterNames.KEY, jObject, 0);
            // The key (default 0) and force-delete flag (default false) are read separately. The
            // key feeds Backing.Get, and the flag is only forwarded to Delete.
            bool forceDelete = GetParameter(ParameterNames.FORCE_DELETE, jObject, false);

            //
            // Attempt to get the Backing
            //
            Backing model = Backing.Get(id);
            // A null from Backing.Get means no delete is tried, and the reply is "Backing record
            // was not found".
            if (model != null)
            {
                //
                // Delete the model.
                //
                OperationResponseList results = model.Delete(forceDelete);
                // Only IsError is checked. A successful delete replaces whatever results held with
                // the fixed "deleted Backing setup record" message, while a failed one returns
                // results wrapped as it is.
                if (!results.IsError)
                {
                    //
                    // Create a success response
                    //
                    response = new AbstractMessageHandlerResponse(
                        "Product_BackingDeleteRecord",
                        new OperationResponseListJsonModel(false, "deleted Backing setup record")
                    );
                }
                else
                {
                    //
                    // Create an error JSON Model
                    //
                    response = new AbstractMessageHandlerResponse(
                        "Product_BackingDeleteRecord",
                        new OperationResponseListJsonModel(results)
                    );
                }
            }
            else
            {
                //
                // Unable to find the record
                //
                response = new AbstractMessageHandlerResponse(
                    "Product_BackingDeleteRecord",
                    new OperationResponseListJsonModel(true, "Backing record was not found")
                );
            }
            
            //
            // Return the response
            //
            return response;
        }

        //
        // Get Record
        //
        [MessageHandlerMethod()]
        private AbstractMessageHandlerResponse Product_BackingGetRecord(JObject jObject)
        {
            //
            // Prepare a return value
            //
            AbstractMessageHandlerResponse response = null;

            //
            // Load the needed parameters
            //
            int id = GetParameter(ParameterNames.KEY, jObject, 0);

            //
            // Attempt to load the Backing
            //
            Backing model = Backing.Get(id);
            // A found Backing goes back as a BackingJsonModel with false as the second argument. A
            // miss returns "Backing set up record was not found" in an error model with no record
            // payload.
            if (model != null)
            {
                //
                // Create a success response
                //
                response = new AbstractMessageHandlerResponse(
                    "Product_BackingGetRecord",
                    false,
                    new BackingJsonModel(model)
                );
            }
            else
            {
                //
                // Create an error JSON Model
                //
                response = new AbstractMessageHandlerResponse(
                    "Product_BackingGetRecord",
                    new OperationResponseListJsonModel(true, "Backing set up record was not found")
                );
            }

            //
            // Return the response
            //
            return response;
        }

        //
        // List Records
        //
        [MessageHandlerMethod()]
        private AbstractMessageHandlerResponse Product_BackingListRecords(JObject jObject)
        {
            //
            // Load all Backing
            //
            List<BackingJsonModel> data = new List<BackingJsonModel>();
            // Backing.List is called with no arguments; nothing from jObject narrows or orders the
            // result here.
            List<Backing> modelList = Backing.List();
            // The loop keeps List's order and count; zero backings produce an empty data list and
            // a success response.
            foreach (Backing model in modelList)
            {
                // Each Backing is wrapped in its own new BackingJsonModel before it goes into the
                // response data.
                data.Add(new BackingJsonModel(model));
            }

            //
            // Create a success response
            //
            return new AbstractMessageHandlerResponse(
                "Product_BackingListRecords",
                false,
                data
            );
        }

        //
        // Save 
        //
        [MessageHandlerMethod()]
        private AbstractMessageHandlerResponse Product_SampleTypeSaveRecord(JObject jObject)
        {
            //
            // Prepare a return value
            //
            AbstractMessageHandlerResponse response = null;

            //
            // Load the needed JSON Model
            //
            SampleTypeJsonModel jsonModel = GetParameter(ParameterNames.SAMPLE_TYPE, jObject, (SampleTypeJsonModel)null);
            // The SAMPLE_TYPE parameter is read as a SampleTypeJsonModel with a null default. A
            // null result gives "no sample type record provided (null)" without calling
            // GenerateModel.
            if (jsonModel != null)
            {
                //
                // Attempt to remote the model out of the json model
                //
                SampleType model = jsonModel.GenerateModel();
                // A null from GenerateModel gives "could not read sampleType table". Note the
                // message's camel-cased spelling, which differs from the other sample type
                // messages.
                if (model != null)
                {
                    //
                    // Attempt to save the model
                    //
                    OperationResponseList results = model.Save(false);
                    // Save(false) is the only write. Success echoes a SampleTypeJsonModel built
                    // from the model Save ran on; failure wraps the returned results so every
                    // message is passed on.
                    if (!results.IsError)
                    {
                        //
                        // Create a success response
                        //
                        response = new AbstractMessageHandlerResponse(
                            "Product_SampleTypeSaveRecord",
                            false,
                            new SampleTypeJsonModel(model)
                        );
                    }
                    else
                    {
                        //
                        // Create an error JSON Model
                        //
                        response = new AbstractMessageHandlerResponse(
                            "Product_SampleTypeSaveRecord",
                            new OperationResponseListJsonModel(results)
                        );
                    }
                }
                else
                {
                    //
                    // Create an error JSON Model
                    //
                    response = new AbstractMessageHandlerResponse(
                        "Product_SampleTypeSaveRecord",
                        new OperationResponseListJsonModel(true, "could not read sampleType table")
                    );
                }
            }
            else
            {
                //
                // Create an error JSON Model
                //
                response = new AbstractMessageHandlerResponse(
                    "Product_SampleTypeSaveRecord",
                    new OperationResponseListJsonModel(true, "no sample type record provided (null)")
                );
            }

            //
            // Return the response
            //
            return response;
        }

        //
        // Delete 
        //
        [MessageHandlerMethod()]
        private AbstractMessageHandlerResponse Product_SampleTypeDeleteRecord(JObject jObject)
        {
            //
            // Prepare a return value
            //
            AbstractMessageHandlerResponse response = null;

            //
            // Load the needed parameters
            //
            int id = GetParameter(ParameterNames.KEY, jObject, 0);
            // The key and force flag come from the same parameter names as every other delete
            // handler here, with defaults 0 and false. Both reach SampleType.Get and Delete
            // without change.
            bool forceDelete = GetParameter(ParameterNames.FORCE_DELETE, jObject, false);

            //
            // Attempt to get the SampleType
            //
            SampleType model = SampleType.Get(id);
            // A null from SampleType.Get means there is nothing to delete. The reply is then
            // "sample type record was not found", and Delete is not called.
            if (model != null)
            {
                //
                // Delete the model.
                //
                OperationResponseList results = model.Delete(forceDelete);
                // Success replaces results with "deleted sample type setup record" and the error
                // flag false. Failure wraps results as is, so the reasons Delete gave reach the
                // caller.
                if (!results.IsError)
                {
                    //
                    // Create a success response
                    //
                    response = new AbstractMessageHandlerResponse(
                        "Product_SampleTypeDeleteRecord",
                        new OperationResponseListJsonModel(false, "deleted sample type setup record")
                    );
                }
                else
                {
                    //
                    // Create an error JSON Model
                    //
                    response = new AbstractMessageHandlerResponse(
                        "Product_SampleTypeDeleteRecord",
                        new OperationResponseListJsonModel(results)
                    );
                }
            }
            else
            {
                //
                // Unable to find the record
                //
                response = new AbstractMessageHandlerResponse(
                    "Product_SampleTypeDeleteRecord",
                    new OperationResponseListJsonModel(true, "sample type record was not found")
                );
            }
            
            //
            // Return the response
            //
            return response;
        }

        //
        // Get Record
        //
        [MessageHandlerMethod()]
        private AbstractMessageHandlerResponse Product_SampleTypeGetRecord(JObject jObject)
        {
            //
            // Prepare a return value
            //
            AbstractMessageHandlerResponse response = null;

            //
            // Load the needed parameters
            //
            int id = GetParameter(ParameterNames.KEY, jObject, 0);

            //
            // Attempt to load the SampleType
            //
            SampleType model = SampleType.Get(id);
            // A found sample type is sent as a SampleTypeJsonModel. A miss sends "sample type set
            // up record was not found", which is worded differently from the delete handler's
            // not-found message.
            if (model != null)
            {
                //
                // Create a success response
                //
                response = new AbstractMessageHandlerResponse(
                    "Product_SampleTypeGetRecord",
                    false,
                    new SampleTypeJsonModel(model)
                );
            }
            else
            {
                //
                // Create an error JSON Model
                //
                response = new AbstractMessageHandlerResponse(
                    "Product_SampleTypeGetRecord",
                    new OperationResponseListJsonModel(true, "sample type set up record was not found")
                );
            }

            //
            // Return the response
            //
            return response;
        }

        //
        // List Records
        //
        [MessageHandlerMethod()]
        private AbstractMessageHandlerResponse Product_SampleTypeListRecords(JObject jObject)
        {
            //
            // Load all SampleType
            //
            List<SampleTypeJsonModel> data = new List<SampleTypeJsonModel>();
            // SampleType.List runs with no filter from the request; jObject is ignored.
            List<SampleType> modelList = SampleType.List();
            // One JSON model is made per record in List's order; an empty result is still a
            // success with an empty list.
            foreach (SampleType model in modelList)
            {
                // Like the warranty list, this handler builds its response with a fourth argument
                // of null after the data list, unlike the three-argument list replies elsewhere in
                // this file.
                data.Add(new SampleTypeJsonModel(model));
            }

            //
            // Create a success response
            //
            return new AbstractMessageHandlerResponse(
                "Product_SampleTypeListRecords",
                false,
                data,
                null
            );
        }

        //
        // Save 
        //
        [MessageHandlerMethod()]
        private AbstractMessageHandlerResponse Product_ShipWeightUOMSaveRecord(JObject jObject)
        {
            //
            // Prepare a return value
            //
            AbstractMessageHandlerResponse response = null;

            //
            // Load the needed JSON Model
            //
            ShipWeightUOMJsonModel jsonModel = GetParameter(ParameterNames.SHIP_WEIGHT_UOM, jObject, (ShipWeightUOMJsonModel)null);
            // The SHIP_WEIGHT_UOM parameter is read as a ShipWeightUOMJsonModel with a null
            // default. A null result produces "no shipWeightUOM record provided (null)" before any
            // model work is done.
            if (jsonModel != null)
            {
                //
                // Attempt to remote the model out of the json model
                //
                ShipWeightUOM model = jsonModel.GenerateModel();
                // If GenerateModel returns null, the reply is "could not read shipWeightUOM
                // table", and no save is attempted for this request.
                if (model != null)
                {
                    //
                    // Attempt to save the model
                    //
                    OperationResponseList results = model.Save(false);
                    // After Save(false), a clean result sends back a new ShipWeightUOMJsonModel
                    // made from the saved model object. An error result sends the whole
                    // OperationResponseList, wrapped, instead of a record.
                    if (!results.IsError)
                    {
                        //
                        // Create a success response
                        //
                        response = new AbstractMessageHandlerResponse(
                            "Product_ShipWeightUOMSaveRecord",
                            false,
                            new ShipWeightUOMJsonModel(model)
                        );
                    }
                    else
                    {
                        //
                        // Create an error JSON Model
                        //
                        response = new AbstractMessageHandlerResponse(
                            "Product_ShipWeightUOMSaveRecord",
                            new OperationResponseListJsonModel(results)
                        );
                    }
                }
                else
                {
                    //
                    // Create an error JSON Model
                    //
                    response = new AbstractMessageHandlerResponse(
                        "Product_ShipWeightUOMSaveRecord",
                        new OperationResponseListJsonModel(true, "could not read shipWeightUOM table")
                    );
                }
            }
            else
            {
                //
                // Create an error JSON Model
                //
                response = new AbstractMessageHandlerResponse(
                    "Product_ShipWeightUOMSaveRecord",
                    new OperationResponseListJsonModel(true, "no shipWeightUOM record provided (null)")
                );
            }

            //
            // Return the response
            //
            return response;
        }

        //
        // Delete 
        //
        [MessageHandlerMethod()]
        private AbstractMessageHandlerResponse Product_ShipWeightUOMDeleteRecord(JObject jObject)
        {
            //
            // Prepare a return value
            //
            AbstractMessageHandlerResponse response = null;

            //
            // Load the needed parameters
            //
            int id = GetParameter(ParameterNames.KEY, jObject, 0);
            // The key and force flag are read the same way as in the other delete handlers, with
            // defaults 0 and false. This handler does nothing with the flag except pass it to
            // ShipWeightUOM.Delete.
            bool forceDelete = GetParameter(ParameterNames.FORCE_DELETE, jObject, false);

            //
            // Attempt to get the ShipWeightUOM
            //
            ShipWeightUOM model = ShipWeightUOM.Get(id);
            // A null from ShipWeightUOM.Get gives "shipWeightUOM record was not found", and Delete
            // is not called.
            if (model != null)
            {
                //
                // Delete the model.
                //
                OperationResponseList results = model.Delete(forceDelete);
                // A clean Delete result is replaced by the fixed message "deleted shipWeightUOM
                // setup record". An error result is wrapped whole, so the caller sees the data
                // layer's own messages.
                if (!results.IsError)
                {
                    //
                    // Create a success response
                    //
                    response = new AbstractMessageHandlerResponse(
                        "Product_ShipWeightUOMDeleteRecord",
                        new OperationResponseListJsonModel(false, "deleted shipWeightUOM setup record")
                    );
                }
                else
                {
                    //
                    // Create an error JSON Model
                    //
                    response = new AbstractMessageHandlerResponse(
                        "Product_ShipWeightUOMDeleteRecord",
                        new OperationResponseListJsonModel(results)
                    );
                }
            }
            else
            {
                //
                // Unable to find the record
                //
                response = new AbstractMessageHandlerResponse(
                    "Product_ShipWeightUOMDeleteRecord",
                    new OperationResponseListJsonModel(true, "shipWeightUOM record was not found")
                );
            }
            
            //
            // Return the response
            //
            return response;
        }

        //
        // Get Record
        //
        [MessageHandlerMethod()]
        private AbstractMessageHandlerResponse Product_ShipWeightUOMGetRecord(JObject jObject)
        {
            //
            // Prepare a return value
            //
            AbstractMessageHandlerResponse response = null;

            //
            // Load the needed parameters
            //
            int id = GetParameter(ParameterNames.KEY, jObject, 0);

            //
            // Attempt to load the ShipWeightUOM
            //
            ShipWeightUOM model = ShipWeightUOM.Get(id);
            // Unlike the other get handlers, whose not-found text says "set up record", this one
            // uses "shipWeightUOM record was not found", the same text as its delete handler. A
            // found record is wrapped in ShipWeightUOMJsonModel with false as the second argument.
            if (model != null)
            {
                //
                // Create a success response
                //
                response = new AbstractMessageHandlerResponse(
                    "Product_ShipWeightUOMGetRecord",
                    false,
                    new ShipWeightUOMJsonModel(model)
                );
            }
            else
            {
                //
                // Create an error JSON Model
                //
                response = new AbstractMessageHandlerResponse(
                    "Product_ShipWeightUOMGetRecord",
                    new OperationResponseListJsonModel(true, "shipWeightUOM record was not found")
                );
            }

            //
            // Return the response
            //
            return response;
        }

        //
        // List Records
        //
        [MessageHandlerMethod()]
        private AbstractMessageHandlerResponse Product_ShipWeightUOMListRecords(JObject jObject)
        {
            //
            // Load all ShipWeightUOM
            //
            List<ShipWeightUOMJsonModel> data = new List<ShipWeightUOMJsonModel>();
            // ShipWeightUOM.List is called with no input from the request, so every call gets the
            // same full set.
            List<ShipWeightUOM> modelList = ShipWeightUOM.List();
            // Each unit record is wrapped in order; zero records still yield a success response
            // with an empty data list.
            foreach (ShipWeightUOM model in modelList)
            {
                // The response data holds only these new ShipWeightUOMJsonModel wrappers, never
                // the models.
                data.Add(new ShipWeightUOMJsonModel(model));
            }

            //
            // Create a success response
            //
            return new AbstractMessageHandlerResponse(
                "Product_ShipWeightUOMListRecords",
                false,
                data
            );
        }

        //
        // Save 
        //
        [MessageHandlerMethod()]
        private AbstractMessageHandlerResponse Product_ColorTypeSaveRecord(JObject jObject)
        {
            //
            // Prepare a return value
            //
            AbstractMessageHandlerResponse response = null;

            //
            // Load the needed JSON Model
            //
            ColorTypeJsonModel jsonModel = GetParameter(ParameterNames.COLOR_TYPE, jObject, (ColorTypeJsonModel)null);
            // The COLOR_TYPE parameter is read as a ColorTypeJsonModel with a null default. A null
            // result is answered with "no ColorType record provided (null)" and goes no further.
            if (jsonModel != null)
            {
                //
                // Attempt to remote the model out of the json model
                //
                ColorType model = jsonModel.GenerateModel();
                // If GenerateModel returns null, the reply is "could not read ColorType table" and
                // ColorType.Save is never called.
                if (model != null)
                {
                    //
                    // Attempt to save the model
                    //
                    OperationResponseList results = model.Save(false);
                    // Success after Save(false) echoes a ColorTypeJsonModel built from the model
                    // object that was saved. An error wraps results so the caller receives every
                    // message Save returned.
                    if (!results.IsError)
                    {
                        //
                        // Create a success response
                        //
                        response = new AbstractMessageHandlerResponse(
                            "Product_ColorTypeSaveRecord",
                            false,
                            new ColorTypeJsonModel(model)
                        );
                    }
                    else
                    {
                        //
                        // Create an error JSON Model
                        //
                        response = new AbstractMessageHandlerResponse(
                            "Product_ColorTypeSaveRecord",
                            new OperationResponseListJsonModel(results)
                        );
                    }
                }
                else
                {
                    //
                    // Create an error JSON Model
                    //
                    response = new AbstractMessageHandlerResponse(
                        "Product_ColorTypeSaveRecord",
                        new OperationResponseListJsonModel(true, "could not read ColorType table")
                    );
                }
            }
            else
            {
                //
                // Create an error JSON Model
                //
                response = new AbstractMessageHandlerResponse(
                    "Product_ColorTypeSaveRecord",
                    new OperationResponseListJsonModel(true, "no ColorType record provided (null)")
                );
            }

            //
            // Return the response
            //
            return response;
        }

        //
        // Delete 
        //
        [MessageHandlerMethod()]
        private AbstractMessageHandlerResponse Product_ColorTypeDeleteRecord(JObject jObject)
        {
            //
            // Prepare a return value
            //
            AbstractMessageHandlerResponse response = null;

            //
            // Load the needed parameters
            //
            int id = GetParameter(ParameterNames.KEY, jObject, 0);
            // The key (default 0) and force flag (default false) are read as in every other delete
            // handler here, and both pass straight to ColorType.Get and Delete.
            bool forceDelete = GetParameter(ParameterNames.FORCE_DELETE, jObject, false);

            //
            // Attempt to get the ColorType
            //
            ColorType model = ColorType.Get(id);
            // A null lookup skips Delete and replies "color type record was not found". The
            // success text below spells the type as "colortype", so the two messages use different
            // spellings.
            if (model != null)
            {
                //
                // Delete the model.
                //
                OperationResponseList results = model.Delete(forceDelete);
                // Only IsError is checked: false gives the fixed "deleted colortype setup record"
                // status with no record attached, and true wraps the results from Delete as they
                // are.
                if (!results.IsError)
                {
                    //
                    // Create a success response
                    //
                    response = new AbstractMessageHandlerResponse(
                        "Product_ColorTypeDeleteRecord",
                        new OperationResponseListJsonModel(false, "deleted colortype setup record")
                    );
                }
                else
                {
                    //
                    // Create an error JSON Model
                    //
                    response = new AbstractMessageHandlerResponse(
                        "Product_ColorTypeDeleteRecord",
                        new OperationResponseListJsonModel(results)
                    );
                }
            }
            else
            {
                //
                // Unable to find the record
                //
                response = new AbstractMessageHandlerResponse(
                    "Product_ColorTypeDeleteRecord",
                    new OperationResponseListJsonModel(true, "color type record was not found")
                );
            }
            
            //
            // Return the response
            //
            return response;
        }

        //
        // Get Record
        //
        [MessageHandlerMethod()]
        private AbstractMessageHandlerResponse Product_ColorTypeGetRecord(JObject jObject)
        {
            //
            // Prepare a return value
            //
            AbstractMessageHandlerResponse response = null;

            //
            // Load the needed parameters
            //
            int id = GetParameter(ParameterNames.KEY, jObject, 0);

            //
            // Attempt to load the ColorType
            //
            ColorType model = ColorType.Get(id);
            // A found color type goes back as a ColorTypeJsonModel. A miss replies "color type set
            // up record was not found" in an error model with no record.
            if (model != null)
            {
                //
                // Create a success response
                //
                response = new AbstractMessageHandlerResponse(
                    "Product_ColorTypeGetRecord",
                    false,
                    new ColorTypeJsonModel(model)
                );
            }
            else
            {
                //
                // Create an error JSON Model
                //
                response = new AbstractMessageHandlerResponse(
                    "Product_ColorTypeGetRecord",
                    new OperationResponseListJsonModel(true, "color type set up record was not found")
                );
            }

            //
            // Return the response
            //
            return response;
        }

        //
        // List Records
        //
        [MessageHandlerMethod()]
        private AbstractMessageHandlerResponse Product_ColorTypeListRecords(JObject jObject)
        {
            //
            // Load all ColorType
            //
            List<ColorTypeJsonModel> data = new List<ColorTypeJsonModel>();
            // ColorType.List takes nothing from the request; jObject is unused in this handler, as
            // in every list handler in this file.
            List<ColorType> modelList = ColorType.List();
            // Records are converted in List's order, one wrapper each; an empty result is still
            // reported as a success with an empty data list.
            foreach (ColorType model in modelList)
            {
                // Each ColorType is wrapped in a new ColorTypeJsonModel, and only these wrappers
                // go into the three-argument success response below.
                data.Add(new ColorTypeJsonModel(model));
            }

            //
            // Create a success response
            //
            return new AbstractMessageHandlerResponse(
                "Product_ColorTypeListRecords",
                false,
                data
            );
        }

    }

}
