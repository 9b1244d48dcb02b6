/*
 * Exposes setup and scheduling requests as handler methods on the partial ModelMessageHandler.
 * Each method takes the request's JObject, reads named values with GetParameter, calls a static
 * model operation (Query, List, BulkLoad, Get, Save or Delete) and wraps the result in an
 * AbstractMessageHandlerResponse. Save handlers turn the posted JSON model into a model with
 * GenerateModel, save it, and rebuild a JSON model from the saved object. Delete handlers look the
 * record up by TableID first, then call Delete with the Permanent flag. The handlers share no
 * fields, so they can be called in any order.
 */
namespace MeasureOrderEntryService.Model
{
    public partial class ModelMessageHandler : IMessageHandler
    {
        /// <summary>
        /// Returns the order rows for one fixed search type. The client supplies the rest of the
        /// filter, and this handler overrides the search type before running the query.
        /// </summary>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse SchedulePro_OrdersReadyToSchedule(Newtonsoft.Json.Linq.JObject jObject)
        {
            // Starts as null and is set on both branches below, so the single return at the end
            // always has a value.
            Rfms.Core.Api.AbstractMessageHandlerResponse response = null;
            // Null is passed as the fallback, and the check below treats a null result as "no
            // order parameters provided", so the query never runs without a filter.
            var parameterModel = GetParameter<Rfms.Model.Find.Order.OrderFindJsonModel>(Rfms.Model.Query.ParameterNames.OrderFindModel, jObject, null);


            if (parameterModel != null)
            {
                // GetModel turns the posted JSON filter into the model object that
                // OrderToScheduleDataRow.Query consumes. Every filter field except the search type
                // comes from the client.
                var orderModel = parameterModel.GetModel();
                // Overwrites whatever search type the client sent, so this handler can only run
                // the ScheduleProOrdersToBeScheduled search, whatever the request says.
                orderModel.OrderSearchType = Rfms.Model.Find.Order.OrderSearchType.ScheduleProOrdersToBeScheduled;


                // Rows are collected into a list before the response is built. A query that
                // matches nothing gives an empty list with a success response, not an error.
                var jsonRows = new System.Collections.Generic.List<Rfms.JsonModel.GridDataSources.OrderToScheduleDataRowJsonModel>();
                // Each row from Query is wrapped one to one, so the reply keeps the same count and
                // order as the query result.
                foreach (var orderRow in Rfms.Model.GridDataSources.OrderToScheduleDataRow.Query(orderModel))
                {
                    jsonRows.Add(new Rfms.JsonModel.GridDataSources.OrderToScheduleDataRowJsonModel(orderRow));
                }


                // In this file, successful replies use the three-argument form (name, false,
                // payload). Every response here is labelled with a string equal to its handler's
                // method name.
                response = new Rfms.Core.Api.AbstractMessageHandlerResponse("SchedulePro_OrdersReadyToSchedule", false, jsonRows);
                // The filter is attached after the override, so the reply reports the forced
                // search type and not the one the client sent.
                response.AddFilter(orderModel);

            }
            else
            {
                // Failures use the two-argument form with a message model whose first argument is
                // true. In this file that argument is true on every failure path and false only on
                // the delete-success messages.
                response = new Rfms.Core.Api.AbstractMessageHandlerResponse("SchedulePro_OrdersReadyToSchedule", new Rfms.JsonModel.OperationResponseListJsonModel(true, "No order parameters provided"));
            }
            return response;
        }

        /// <summary>
        /// Lists every XMATPC record. The JObject is not read, so any parameters in the request are
        /// ignored.
        /// </summary>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse SchedulePro_MaterialProductCodeListRecords(Newtonsoft.Json.Linq.JObject jObject)
        {
            // An empty table gives an empty list and still a success response.
            var lstJsonModel = new System.Collections.Generic.List<Rfms.JsonModel.Common.XMATPCJsonModel>();
            foreach (var model in Rfms.Model.Common.XMATPC.List())
            {
                lstJsonModel.Add(new Rfms.JsonModel.Common.XMATPCJsonModel(model));
            }

            return new Rfms.Core.Api.AbstractMessageHandlerResponse("SchedulePro_MaterialProductCodeListRecords", false, lstJsonModel);
        }

        /// <summary>
        /// Saves one XMATPC record. The request can fail at three points, each with its own
        /// message: no model supplied, GenerateModel returning null, or Save reporting an error.
        /// </summary>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse SchedulePro_MaterialProductCodeSaveRecord(Newtonsoft.Json.Linq.JObject jObject)
        {
            Rfms.Core.Api.AbstractMessageHandlerResponse response = null;
            // ParameterNames.ParameterModel is the key that every save handler in this file reads.
            // Each handler deserialises it into its own JSON model type.
            var parameterModel = GetParameter<Rfms.JsonModel.Common.XMATPCJsonModel>(Rfms.Model.Query.ParameterNames.ParameterModel, jObject, null);
            if (parameterModel != null)
            {
                // A null result here is reported as "could not read XMATPC table", which is kept
                // apart from the earlier check on the posted model itself.
                var model = parameterModel.GenerateModel();
                if (model != null)
                {
                    // Save is called with false. The reply is built from the model object after
                    // Save returns, not from the incoming JSON model.
                    var operationResponse = model.Save(false);
                    if (!operationResponse.IsError)
                    {
                        response = new Rfms.Core.Api.AbstractMessageHandlerResponse("SchedulePro_MaterialProductCodeSaveRecord", false, new Rfms.JsonModel.Common.XMATPCJsonModel(model));
                    }
                    else
                    {
                        // On failure, the whole OperationResponse from Save is wrapped, so its own
                        // messages reach the caller instead of a fixed text.
                        response = new Rfms.Core.Api.AbstractMessageHandlerResponse("SchedulePro_MaterialProductCodeSaveRecord", new Rfms.JsonModel.OperationResponseListJsonModel(operationResponse));
                    }
                }
                else
                {
                    response = new Rfms.Core.Api.AbstractMessageHandlerResponse("SchedulePro_MaterialProductCodeSaveRecord", new Rfms.JsonModel.OperationResponseListJsonModel(true, "could not read XMATPC table"));
                }
            }
            else
            {
                response = new Rfms.Core.Api.AbstractMessageHandlerResponse("SchedulePro_MaterialProductCodeSaveRecord", new Rfms.JsonModel.OperationResponseListJsonModel(true, "no XMATPC record provided (null)"));
            }
            return response;
        }

        /// <summary>
        /// Fetches one material type setup record. Its TableID is read as an int with 0 as the
        /// fallback, while the other Get and Delete handlers here read it as a byte.
        /// </summary>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse SchedulePro_MaterialTypeGetRecord(Newtonsoft.Json.Linq.JObject jObject)
        {
            // If TableID is absent, Get receives 0. Whatever Get returns for 0 decides between the
            // two replies below.
            var materialType = Rfms.Model.Composite.ScheduleProMaterialType.Get(GetParameter<int>(Rfms.Model.Query.ParameterNames.TableID, jObject, 0));
            if (materialType != null)
            {
                return new Rfms.Core.Api.AbstractMessageHandlerResponse("SchedulePro_MaterialTypeGetRecord", false, new Rfms.JsonModel.Composite.ScheduleProMaterialTypeJsonModel(materialType));
            }
            // A null from Get gives this not-found message. No exception is raised for an unknown
            // id.
            return new Rfms.Core.Api.AbstractMessageHandlerResponse("SchedulePro_MaterialTypeGetRecord", new Rfms.JsonModel.OperationResponseListJsonModel(true, "Material Type set up record was not found"));
        }
        /// <summary>
        /// Lists material type setup records through BulkLoad, where the other list handlers call
        /// List. The request body is not read.
        /// </summary>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse SchedulePro_MaterialTypeListRecords(Newtonsoft.Json.Linq.JObject jObject)
        {
            var lstJsonModel = new System.Collections.Generic.List<Rfms.JsonModel.Composite.ScheduleProMaterialTypeJsonModel>();
            foreach (var model in Rfms.Model.Composite.ScheduleProMaterialType.BulkLoad())
            {
                lstJsonModel.Add(new Rfms.JsonModel.Composite.ScheduleProMaterialTypeJsonModel(model));
            }

            return new Rfms.Core.Api.AbstractMessageHandlerResponse("SchedulePro_MaterialTypeListRecords", false, lstJsonModel);
        }

        /// <summary>
        /// Saves a material type setup record in the same three stages as the XMATPC save: check
        /// the posted model, generate the model, then save it.
        /// </summary>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse SchedulePro_MaterialTypeSaveRecord(Newtonsoft.Json.Linq.JObject jObject)
        {
            Rfms.Core.Api.AbstractMessageHandlerResponse response = null;
            var parameterModel = GetParameter<Rfms.JsonModel.Composite.ScheduleProMaterialTypeJsonModel>(Rfms.Model.Query.ParameterNames.ParameterModel, jObject, null);
            if (parameterModel != null)
            {
                // GenerateModel works only from the posted JSON, so an unusable payload stops here
                // before any Save is tried.
                var materialType = parameterModel.GenerateModel();
                if (materialType != null)
                {
                    var operationResponse = materialType.Save(false);
                    if (!operationResponse.IsError)
                    {
                        // The echoed record is rebuilt from materialType after Save, so the caller
                        // receives the state of the object that was saved.
                        response = new Rfms.Core.Api.AbstractMessageHandlerResponse("SchedulePro_MaterialTypeSaveRecord", false, new Rfms.JsonModel.Composite.ScheduleProMaterialTypeJsonModel(materialType));
                    }
                    else
                    {
                        response = new Rfms.Core.Api.AbstractMessageHandlerResponse("SchedulePro_MaterialTypeSaveRecord", new Rfms.JsonModel.OperationResponseListJsonModel(operationResponse));
                    }
                }
                else
                {
                    response = new Rfms.Core.Api.AbstractMessageHandlerResponse("SchedulePro_MaterialTypeSaveRecord", new Rfms.JsonModel.OperationResponseListJsonModel(true, "could not read Material Type table"));
                }
            }
            else
            {
                response = new Rfms.Core.Api.AbstractMessageHandlerResponse("SchedulePro_MaterialTypeSaveRecord", new Rfms.JsonModel.OperationResponseListJsonModel(true, "no Material Type record provided (null)"));
            }
            return response;
        }

        /// <summary>
        /// Deletes a material type setup record by its int TableID. Permanent defaults to false
        /// when the request leaves it out, so the Delete(false) path is what runs unless the caller
        /// asks otherwise.
        /// </summary>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse SchedulePro_MaterialTypeDeleteRecord(Newtonsoft.Json.Linq.JObject jObject)
        {
            Rfms.Core.Api.AbstractMessageHandlerResponse response = null;
            var tableID = GetParameter<int>(Rfms.Model.Query.ParameterNames.TableID, jObject, 0);
            var permanent = GetParameter<bool>(Rfms.Model.Query.ParameterNames.Permanent, jObject, false);

            // The lookup comes before the delete, so an unknown id (or a missing id, read as 0)
            // returns "not found" without ever calling Delete.
            var model = Rfms.Model.Composite.ScheduleProMaterialType.Get(tableID);
            if (model != null)
            {
                // The permanent flag is passed straight through to Delete, and this handler does
                // not act on it otherwise.
                var operationResponse = model.Delete(permanent);
                if (!operationResponse.IsError)
                {
                    // Unlike save, a successful delete replies with a message model (first
                    // argument false), not with the record, because the record is no longer
                    // returned to the caller.
                    response = new Rfms.Core.Api.AbstractMessageHandlerResponse("SchedulePro_MaterialTypeDeleteRecord", new Rfms.JsonModel.OperationResponseListJsonModel(false, "deleted Material Type setup record"));
                }
                else
                {
                    response = new Rfms.Core.Api.AbstractMessageHandlerResponse("SchedulePro_MaterialTypeDeleteRecord", new Rfms.JsonModel.OperationResponseListJsonModel(operationResponse));
                }
            }
            else
            {
                response = new Rfms.Core.Api.AbstractMessageHandlerResponse("SchedulePro_MaterialTypeDeleteRecord", new Rfms.JsonModel.OperationResponseListJsonModel(true, "Material Type record was not found"));
            }
            return response;
        }

        /// <summary>
        /// Saves an XSTATUS record in the same three stages as the other save handlers.
        /// </summary>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse SchedulePro_XStatusSaveRecord(Newtonsoft.Json.Linq.JObject jObject)
        {
            Rfms.Core.Api.AbstractMessageHandlerResponse response = null;
            var parameterModel = GetParameter<Rfms.JsonModel.Common.XSTATUSJsonModel>(Rfms.Model.Query.ParameterNames.ParameterModel, jObject, null);
            if (parameterModel != null)
            {
                var model = parameterModel.GenerateModel();
                if (model != null)
                {
                    var operationResponse = model.Save(false);
                    if (!operationResponse.IsError)
                    {
                        // The reply carries a new XSTATUSJsonModel built from the saved model.
                        response = new Rfms.Core.Api.AbstractMessageHandlerResponse("SchedulePro_XStatusSaveRecord", false, new Rfms.JsonModel.Common.XSTATUSJsonModel(model));
                    }
                    else
                    {
                        response = new Rfms.Core.Api.AbstractMessageHandlerResponse("SchedulePro_XStatusSaveRecord", new Rfms.JsonModel.OperationResponseListJsonModel(operationResponse));
                    }
                }
                else
                {
                    response = new Rfms.Core.Api.AbstractMessageHandlerResponse("SchedulePro_XStatusSaveRecord", new Rfms.JsonModel.OperationResponseListJsonModel(true, "could not read xStatus table"));
                }
            }
            else
            {
                response = new Rfms.Core.Api.AbstractMessageHandlerResponse("SchedulePro_XStatusSaveRecord", new Rfms.JsonModel.OperationResponseListJsonModel(true, "no xStatus record provided (null)"));
            }
            return response;
        }

        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse SchedulePro_XStatusGetRecord(Newtonsoft.Json.Linq.JObject jObject)
        {
            // TableID is read as a byte here, so ids for this table lie within 0 to 255. A missing
            // id arrives as 0.
            var detail = Rfms.Model.Common.XSTATUS.Get(GetParameter<byte>(Rfms.Model.Query.ParameterNames.TableID, jObject, 0));
            if (detail != null)
            {
                return new Rfms.Core.Api.AbstractMessageHandlerResponse("SchedulePro_XStatusGetRecord", false, new Rfms.JsonModel.Common.XSTATUSJsonModel(detail));
            }
            // The same message covers a missing id and an id with no matching record, because both
            // reach this line only through a null from Get.
            return new Rfms.Core.Api.AbstractMessageHandlerResponse("SchedulePro_XStatusGetRecord", new Rfms.JsonModel.OperationResponseListJsonModel(true, "no xStatus record provided (null or 0)"));
        }

        /// <summary>
        /// Returns all XSTATUS records wrapped one to one in JSON models. No request parameter is
        /// read.
        /// </summary>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse SchedulePro_XStatusListRecords(Newtonsoft.Json.Linq.JObject jObject)
        {
            var lstJsonModel = new System.Collections.Generic.List<Rfms.JsonModel.Common.XSTATUSJsonModel>();
            foreach (var model in Rfms.Model.Common.XSTATUS.List())
            {
                lstJsonModel.Add(new Rfms.JsonModel.Common.XSTATUSJsonModel(model));
            }

            return new Rfms.Core.Api.AbstractMessageHandlerResponse("SchedulePro_XStatusListRecords", false, lstJsonModel);
        }

        /// <summary>
        /// Deletes an XSTATUS record in the same order as the material type delete (look up first,
        /// then delete), but with a byte id.
        /// </summary>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse SchedulePro_XStatusDeleteRecord(Newtonsoft.Json.Linq.JObject jObject)
        {
            Rfms.Core.Api.AbstractMessageHandlerResponse response = null;
            var tableID = GetParameter<byte>(Rfms.Model.Query.ParameterNames.TableID, jObject, 0);
            var permanent = GetParameter<bool>(Rfms.Model.Query.ParameterNames.Permanent, jObject, false);

            // A null result skips Delete and gives "xStatus record was not found".
            var model = Rfms.Model.Common.XSTATUS.Get(tableID);
            if (model != null)
            {
                // Any error from Delete is passed back whole. On success only a fixed text is
                // returned.
                var operationResponse = model.Delete(permanent);
                if (!operationResponse.IsError)
                {
                    response = new Rfms.Core.Api.AbstractMessageHandlerResponse("SchedulePro_XStatusDeleteRecord", new Rfms.JsonModel.OperationResponseListJsonModel(false, "deleted xStatus setup record"));
                }
                else
                {
                    response = new Rfms.Core.Api.AbstractMessageHandlerResponse("SchedulePro_XStatusDeleteRecord", new Rfms.JsonModel.OperationResponseListJsonModel(operationResponse));
                }
            }
            else
            {
                response = new Rfms.Core.Api.AbstractMessageHandlerResponse("SchedulePro_XStatusDeleteRecord", new Rfms.JsonModel.OperationResponseListJsonModel(true, "xStatus record was not found"));
            }
            return response;
        }
        /// <summary>
        /// Saves an XSKILLS record. The posted model is checked, converted with GenerateModel, then
        /// saved with Save(false).
        /// </summary>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse SchedulePro_XSKILLSSaveRecord(Newtonsoft.Json.Linq.JObject jObject)
        {
            Rfms.Core.Api.AbstractMessageHandlerResponse response = null;
            var parameterModel = GetParameter<Rfms.JsonModel.Common.XSKILLSJsonModel>(Rfms.Model.Query.ParameterNames.ParameterModel, jObject, null);
            if (parameterModel != null)
            {
                var model = parameterModel.GenerateModel();
                if (model != null)
                {
                    var operationResponse = model.Save(false);
                    if (!operationResponse.IsError)
                    {
                        // On success, the reply is rebuilt from the saved model.
                        response = new Rfms.Core.Api.AbstractMessageHandlerResponse("SchedulePro_XSKILLSSaveRecord", false, new Rfms.JsonModel.Common.XSKILLSJsonModel(model));
                    }
                    else
                    {
                        response = new Rfms.Core.Api.AbstractMessageHandlerResponse("SchedulePro_XSKILLSSaveRecord", new Rfms.JsonModel.OperationResponseListJsonModel(operationResponse));
                    }
                }
                else
                {
                    response = new Rfms.Core.Api.AbstractMessageHandlerResponse("SchedulePro_XSKILLSSaveRecord", new Rfms.JsonModel.OperationResponseListJsonModel(true, "could not read XSKILLS table"));
                }
            }
            else
            {
                response = new Rfms.Core.Api.AbstractMessageHandlerResponse("SchedulePro_XSKILLSSaveRecord", new Rfms.JsonModel.OperationResponseListJsonModel(true, "no XSKILLS record provided (null)"));
            }
            return response;
        }
        /// <summary>
        /// Deletes an XSKILLS record, looked up by a byte TableID, with Permanent defaulting to
        /// false.
        /// </summary>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse SchedulePro_XSKILLSDeleteRecord(Newtonsoft.Json.Linq.JObject jObject)
        {
            Rfms.Core.Api.AbstractMessageHandlerResponse response = null;
            var tableID = GetParameter<byte>(Rfms.Model.Query.ParameterNames.TableID, jObject, 0);
            var permanent = GetParameter<bool>(Rfms.Model.Query.ParameterNames.Permanent, jObject, false);

            // An absent TableID is read as 0 and looked up like any other id.
            var model = Rfms.Model.Common.XSKILLS.Get(tableID);
            if (model != null)
            {
                var operationResponse = model.Delete(permanent);
                if (!operationResponse.IsError)
                {
                    // A successful delete returns a message with a false first argument, not the
                    // record.
                    response = new Rfms.Core.Api.AbstractMessageHandlerResponse("SchedulePro_XSKILLSDeleteRecord", new Rfms.JsonModel.OperationResponseListJsonModel(false, "deleted XSKILLS setup record"));
                }
                else
                {
                    response = new Rfms.Core.Api.AbstractMessageHandlerResponse("SchedulePro_XSKILLSDeleteRecord", new Rfms.JsonModel.OperationResponseListJsonModel(operationResponse));
                }
            }
            else
            {
                response = new Rfms.Core.Api.AbstractMessageHandlerResponse("SchedulePro_XSKILLSDeleteRecord", new Rfms.JsonModel.OperationResponseListJsonModel(true, "XSKILLS record was not found"));
            }
            return response;
        }

        /// <summary>
        /// Fetches one XSKILLS record by a byte TableID, which falls back to 0 if absent.
        /// </summary>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse SchedulePro_XSKILLSGetRecord(Newtonsoft.Json.Linq.JObject jObject)
        {
            var model = Rfms.Model.Common.XSKILLS.Get(GetParameter<byte>(Rfms.Model.Query.ParameterNames.TableID, jObject, 0));
            if (model != null)
            {
                return new Rfms.Core.Api.AbstractMessageHandlerResponse("SchedulePro_XSKILLSGetRecord", false, new Rfms.JsonModel.Common.XSKILLSJsonModel(model));
            }
            // Reached only when Get returns null.
            return new Rfms.Core.Api.AbstractMessageHandlerResponse("SchedulePro_XSKILLSGetRecord", new Rfms.JsonModel.OperationResponseListJsonModel(true, "XSKILLS set up record was not found"));
        }

        /// <summary>
        /// Returns every XSKILLS record. The JObject is not read.
        /// </summary>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse SchedulePro_XSKILLSListRecords(Newtonsoft.Json.Linq.JObject jObject)
        {
            var lstJsonModel = new System.Collections.Generic.List<Rfms.JsonModel.Common.XSKILLSJsonModel>();
            foreach (var model in Rfms.Model.Common.XSKILLS.List())
            {
                lstJsonModel.Add(new Rfms.JsonModel.Common.XSKILLSJsonModel(model));
            }

            return new Rfms.Core.Api.AbstractMessageHandlerResponse("SchedulePro_XSKILLSListRecords", false, lstJsonModel);
        }
        /// <summary>
        /// Saves an XTIME record, with one extra rule compared with the other save handlers: the
        /// generated model's TimeID must not be 0, or Save is never called.
        /// </summary>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse SchedulePro_XTIMESaveRecord(Newtonsoft.Json.Linq.JObject jObject)
        {
            Rfms.Core.Api.AbstractMessageHandlerResponse response = null;
            var parameterModel = GetParameter<Rfms.JsonModel.Common.XTIMEJsonModel>(Rfms.Model.Query.ParameterNames.ParameterModel, jObject, null);
            if (parameterModel != null)
            {
                var model = parameterModel.GenerateModel();
                if (model != null)
                {
                    // For example, a posted record with TimeID 0 gets the error reply below and
                    // nothing is written, while TimeID 5 goes on to Save.
                    if (model.TimeID != 0)
                    {
                        var operationResponse = model.Save(false);
                        if (!operationResponse.IsError)
                        {
                            response = new Rfms.Core.Api.AbstractMessageHandlerResponse("SchedulePro_XTIMESaveRecord", false, new Rfms.JsonModel.Common.XTIMEJsonModel(model));
                        }
                        else
                        {
                            // Save's own OperationResponse is forwarded whole when it reports an
                            // error.
                            response = new Rfms.Core.Api.AbstractMessageHandlerResponse("SchedulePro_XTIMESaveRecord", new Rfms.JsonModel.OperationResponseListJsonModel(operationResponse));
                        }
                    }
                    else
                    {
                        response = new Rfms.Core.Api.AbstractMessageHandlerResponse("SchedulePro_XTIMESaveRecord", new Rfms.JsonModel.OperationResponseListJsonModel(true, "SeqNum can not equal 0 (null)"));
                    }
                }
                else
                {
                    // Reached when the posted model exists but GenerateModel returns null, so this
                    // comes before the TimeID check.
                    response = new Rfms.Core.Api.AbstractMessageHandlerResponse("SchedulePro_XTIMESaveRecord", new Rfms.JsonModel.OperationResponseListJsonModel(true, "could not read xTime table"));
                }
            }
            else
            {
                response = new Rfms.Core.Api.AbstractMessageHandlerResponse("SchedulePro_XTIMESaveRecord", new Rfms.JsonModel.OperationResponseListJsonModel(true, "no xTime record provided (null)"));
            }
            return response;
        }
        /// <summary>
        /// Fetches one XTIME record by a byte TableID, which defaults to 0 when absent.
        /// </summary>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse SchedulePro_XTIMEGetRecord(Newtonsoft.Json.Linq.JObject jObject)
        {
            var model = Rfms.Model.Common.XTIME.Get(GetParameter<byte>(Rfms.Model.Query.ParameterNames.TableID, jObject, 0));
            if (model != null)
            {
                return new Rfms.Core.Api.AbstractMessageHandlerResponse("SchedulePro_XTIMEGetRecord", false, new Rfms.JsonModel.Common.XTIMEJsonModel(model));
            }
            // The same reply covers a missing id and an id with no record.
            return new Rfms.Core.Api.AbstractMessageHandlerResponse("SchedulePro_XTIMEGetRecord", new Rfms.JsonModel.OperationResponseListJsonModel(true, "no xTime record provided (null or 0)"));
        }
        /// <summary>
        /// Lists all XTIME records, each wrapped in an XTIMEJsonModel. An empty table gives a
        /// success reply with an empty list.
        /// </summary>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse SchedulePro_XTIMEListRecords(Newtonsoft.Json.Linq.JObject jObject)
        {
            var lstJsonModel = new System.Collections.Generic.List<Rfms.JsonModel.Common.XTIMEJsonModel>();
            foreach (var model in Rfms.Model.Common.XTIME.List())
            {
                lstJsonModel.Add(new Rfms.JsonModel.Common.XTIMEJsonModel(model));
            }

            return new Rfms.Core.Api.AbstractMessageHandlerResponse("SchedulePro_XTIMEListRecords", false, lstJsonModel);
        }

        /// <summary>
        /// Fetches one XTRACK1 record by a byte TableID, which falls back to 0.
        /// </summary>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse SchedulePro_XTRACK1GetRecord(Newtonsoft.Json.Linq.JObject jObject)
        {
            var model = Rfms.Model.Common.XTRACK1.Get(GetParameter<byte>(Rfms.Model.Query.ParameterNames.TableID, jObject, 0));
            if (model != null)
            {
                return new Rfms.Core.Api.AbstractMessageHandlerResponse("SchedulePro_XTRACK1GetRecord", false, new Rfms.JsonModel.Common.XTRACK1JsonModel(model));
            }
            // Returned whenever Get yields null, whether the id was absent or simply matched
            // nothing.
            return new Rfms.Core.Api.AbstractMessageHandlerResponse("SchedulePro_XTRACK1GetRecord", new Rfms.JsonModel.OperationResponseListJsonModel(true, "no xTRACK1 record provided (null or 0)"));
        }
        /// <summary>
        /// Saves an XTRACK1 record in the usual three stages: posted model present, GenerateModel
        /// non-null, then Save without error.
        /// </summary>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse SchedulePro_XTRACK1SaveRecord(Newtonsoft.Json.Linq.JObject jObject)
        {
            Rfms.Core.Api.AbstractMessageHandlerResponse response = null;
            var parameterModel = GetParameter<Rfms.JsonModel.Common.XTRACK1JsonModel>(Rfms.Model.Query.ParameterNames.ParameterModel, jObject, null);
            if (parameterModel != null)
            {
                var model = parameterModel.GenerateModel();
                if (model != null)
                {
                    var operationResponse = model.Save(false);
                    if (!operationResponse.IsError)
                    {
                        // The reply echoes a JSON model built from the model after Save, not the
                        // posted payload.
                        response = new Rfms.Core.Api.AbstractMessageHandlerResponse("SchedulePro_XTRACK1SaveRecord", false, new Rfms.JsonModel.Common.XTRACK1JsonModel(model));
                    }
                    else
                    {
                        response = new Rfms.Core.Api.AbstractMessageHandlerResponse("SchedulePro_XTRACK1SaveRecord", new Rfms.JsonModel.OperationResponseListJsonModel(operationResponse));
                    }
                }
                else
                {
                    response = new Rfms.Core.Api.AbstractMessageHandlerResponse("SchedulePro_XTRACK1SaveRecord", new Rfms.JsonModel.OperationResponseListJsonModel(true, "could not read xTRACK1 table"));
                }
            }
            else
            {
                response = new Rfms.Core.Api.AbstractMessageHandlerResponse("SchedulePro_XTRACK1SaveRecord", new Rfms.JsonModel.OperationResponseListJsonModel(true, "no xTRACK1 record provided (null)"));
            }
            return response;
        }

        /// <summary>
        /// Returns every XTRACK1 record. No parameters are read from the request.
        /// </summary>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse SchedulePro_XTRACK1ListRecords(Newtonsoft.Json.Linq.JObject jObject)
        {
            var lstJsonModel = new System.Collections.Generic.List<Rfms.JsonModel.Common.XTRACK1JsonModel>();
            foreach (var model in Rfms.Model.Common.XTRACK1.List())
            {
                lstJsonModel.Add(new Rfms.JsonModel.Common.XTRACK1JsonModel(model));
            }

            return new Rfms.Core.Api.AbstractMessageHandlerResponse("SchedulePro_XTRACK1ListRecords", false, lstJsonModel);
        }
        /// <summary>
        /// Deletes an XTRACK1 record by a byte TableID. Permanent is passed to Delete and defaults
        /// to false.
        /// </summary>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse SchedulePro_XTRACK1DeleteRecord(Newtonsoft.Json.Linq.JObject jObject)
        {
            Rfms.Core.Api.AbstractMessageHandlerResponse response = null;
            var tableID = GetParameter<byte>(Rfms.Model.Query.ParameterNames.TableID, jObject, 0);
            var permanent = GetParameter<bool>(Rfms.Model.Query.ParameterNames.Permanent, jObject, false);
            // The lookup runs first, so an unknown id returns "not found" without calling Delete.
            var model = Rfms.Model.Common.XTRACK1.Get(tableID);
            if (model != null)
            {
                var operationResponse = model.Delete(permanent);
                if (!operationResponse.IsError)
                {
                    // Success replies with a fixed message whose first argument is false, and does
                    // not include the deleted record.
                    response = new Rfms.Core.Api.AbstractMessageHandlerResponse("SchedulePro_XTRACK1DeleteRecord", new Rfms.JsonModel.OperationResponseListJsonModel(false, "deleted xTRACK1 setup record"));
                }
                else
                {
                    response = new Rfms.Core.Api.AbstractMessageHandlerResponse("SchedulePro_XTRACK1DeleteRecord", new Rfms.JsonModel.OperationResponseListJsonModel(operationResponse));
                }
            }
            else
            {
                response = new Rfms.Core.Api.AbstractMessageHandlerResponse("SchedulePro_XTRACK1DeleteRecord", new Rfms.JsonModel.OperationResponseListJsonModel(true, "xTRACK1 record was not found"));
            }
            return response;
        }

        /// <summary>
        /// Fetches one XTRACK2 record by a byte TableID, which defaults to 0 when missing.
        /// </summary>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse SchedulePro_XTRACK2GetRecord(Newtonsoft.Json.Linq.JObject jObject)
        {
            var model = Rfms.Model.Common.XTRACK2.Get(GetParameter<byte>(Rfms.Model.Query.ParameterNames.TableID, jObject, 0));
            if (model != null)
            {
                return new Rfms.Core.Api.AbstractMessageHandlerResponse("SchedulePro_XTRACK2GetRecord", false, new Rfms.JsonModel.Common.XTRACK2JsonModel(model));
            }
            // Reached only when Get returns null.
            return new Rfms.Core.Api.AbstractMessageHandlerResponse("SchedulePro_XTRACK2GetRecord", new Rfms.JsonModel.OperationResponseListJsonModel(true, "no xTRACK2 record provided (null or 0)"));
        }
        /// <summary>
        /// Saves an XTRACK2 record: the posted model must exist, GenerateModel must succeed, and
        /// Save must not report an error.
        /// </summary>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse SchedulePro_XTRACK2SaveRecord(Newtonsoft.Json.Linq.JObject jObject)
        {
            Rfms.Core.Api.AbstractMessageHandlerResponse response = null;
            var parameterModel = GetParameter<Rfms.JsonModel.Common.XTRACK2JsonModel>(Rfms.Model.Query.ParameterNames.ParameterModel, jObject, null);
            if (parameterModel != null)
            {
                var model = parameterModel.GenerateModel();
                if (model != null)
                {
                    var operationResponse = model.Save(false);
                    if (!operationResponse.IsError)
                    {
                        // The reply is rebuilt from the saved model object.
                        response = new Rfms.Core.Api.AbstractMessageHandlerResponse("SchedulePro_XTRACK2SaveRecord", false, new Rfms.JsonModel.Common.XTRACK2JsonModel(model));
                    }
                    else
                    {
                        response = new Rfms.Core.Api.AbstractMessageHandlerResponse("SchedulePro_XTRACK2SaveRecord", new Rfms.JsonModel.OperationResponseListJsonModel(operationResponse));
                    }
                }
                else
                {
                    response = new Rfms.Core.Api.AbstractMessageHandlerResponse("SchedulePro_XTRACK2SaveRecord", new Rfms.JsonModel.OperationResponseListJsonModel(true, "could not read xTRACK2 table"));
                }
            }
            else
            {
                response = new Rfms.Core.Api.AbstractMessageHandlerResponse("SchedulePro_XTRACK2SaveRecord", new Rfms.JsonModel.OperationResponseListJsonModel(true, "no xTRACK2 record provided (null)"));
            }
            return response;
        }
        /// <summary>
        /// Returns every XTRACK2 record wrapped one to one. The request body is not read.
        /// </summary>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse SchedulePro_XTRACK2ListRecords(Newtonsoft.Json.Linq.JObject jObject)
        {
            var lstJsonModel = new System.Collections.Generic.List<Rfms.JsonModel.Common.XTRACK2JsonModel>();
            foreach (var model in Rfms.Model.Common.XTRACK2.List())
            {
                lstJsonModel.Add(new Rfms.JsonModel.Common.XTRACK2JsonModel(model));
            }

            return new Rfms.Core.Api.AbstractMessageHandlerResponse("SchedulePro_XTRACK2ListRecords", false, lstJsonModel);
        }

    }
}
