/*
 * Routes JSON-parameterised requests for provider records and SchedulePro alerts to model calls.
 * Each outcome is wrapped in an AbstractMessageHandlerResponse tagged with the handler's own
 * action name. Handlers that take inputs read them from the JObject through GetParameter with a
 * default, so a missing value arrives as that default instead of stopping the handler. The skills,
 * union-code and wage-determination handlers share one get/list/save/delete pattern. The
 * SchedulePro handlers cover single alerts, filtered alert queries, parameterless batch cleanup
 * and crew capacity lookup. Failures go back as OperationResponseListJsonModel payloads with
 * isError set, and no handler stores anything on the instance between calls.
 */
using Newtonsoft.Json.Linq;
using Rfms.Core.Api;
using Rfms.JsonModel;
using Rfms.JsonModel.Common;
using Rfms.JsonModel.Composite;
using Rfms.JsonModel.Find;
using Rfms.JsonModel.GridDataSources;
using Rfms.Model;
using Rfms.Model.BusinessLogic.SchedulePro;
using Rfms.Model.Common;
using Rfms.Model.Find;
using Rfms.Model.GridDataSources;
using Rfms.Model.Query;
using System;
using System.Collections.Generic;

namespace MeasureOrderEntryService.Model
{
    public partial class ModelMessageHandler : IMessageHandler
    {

        /// <summary>
        /// Creates a provider record from order-entry data by forwarding nine request parameters to
        /// Installer.CreateProviderRecord. Several values arrive under generic parameter names: the
        /// liability limit under Quantity, the skills id under AbstractIdentifier, the completion
        /// date under Date and the force-email flag under IsForced. Callers must send those keys,
        /// not names matching the local variables.
        /// </summary>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse Providers_PostFromOrderEntry(JObject jObject)
        {
            // An absent email becomes an empty string and absent numbers become 0 or 0.0. No
            // validation happens in this handler, so any checks on these values are left to
            // CreateProviderRecord.
            String provEmail = this.GetParameter(ParameterNames.ProvEmail, jObject, "");
            Int32 userId = this.GetParameter(ParameterNames.UserId, jObject, 0);
            // The cast types the null default so the generic GetParameter resolves to Date. When
            // no Date value is sent, completedOn is null and is passed on as such.
            Rfms.Model.Types.Date completedOn = this.GetParameter(ParameterNames.Date, jObject, (Rfms.Model.Types.Date)null);
            Double liabilityLimit = this.GetParameter(ParameterNames.Quantity, jObject, 0.0);
            Int32 provSkillsId = this.GetParameter(ParameterNames.AbstractIdentifier, jObject, 0);
            Boolean forceEmail = this.GetParameter(ParameterNames.IsForced, jObject, false);
            // The three extra limits use their own parameter names and default to 0.0 each, like
            // the liability limit.
            Double healthClinicsLimit = this.GetParameter(ParameterNames.HealthClinicsLimit, jObject, 0.0);
            Double retirementLimit = this.GetParameter(ParameterNames.RetirementLimit, jObject, 0.0);
            Double changeOrdersLimit = this.GetParameter(ParameterNames.ChangeOrdersLimit, jObject, 0.0);
            // CreateProviderRecord returns a pair: Item1 holds the operation results and Item2 the
            // Installer it produced.
            Tuple<Rfms.Model.OperationResponseList, Rfms.Model.Common.Installer> providerResults = Rfms.Model.Common.Installer.CreateProviderRecord(provEmail, userId, completedOn, liabilityLimit, provSkillsId, forceEmail, healthClinicsLimit, retirementLimit, changeOrdersLimit);
            // Only Item1 is serialized into the response, so the caller reads success or failure
            // from that operation list.
            Rfms.Core.Api.AbstractMessageHandlerResponse response = new Rfms.Core.Api.AbstractMessageHandlerResponse("Providers_PostFromOrderEntry", new Rfms.JsonModel.OperationResponseListJsonModel(providerResults.Item1));
            return response;
        }

        /// <summary>
        /// This class enables  retrieval of Provider Skills.
        /// </summary>
        /// <param name="jObject"></param>
        /// <returns></returns>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse Providers_ProviderSkillsGetRecord(JObject jObject)
        {

            // Looks up one provider skills record by id, with three outcomes. A found record is
            // returned serialized, and an unknown positive id gives an error naming that id. A
            // missing or non-positive id gives "No data provided".
            Rfms.Core.Api.AbstractMessageHandlerResponse response = null;
            // The -1 default sends a missing identifier into the "No data provided" branch,
            // together with explicit 0 and negative values.
            Int32 identifier = this.GetParameter(ParameterNames.AbstractIdentifier, jObject, -1);

            if (identifier > 0)
            {
                // Get is only reached for positive ids, and a null result is treated as "not
                // found".
                ProvSkills provSkills = ProvSkills.Get(identifier);   
                if(provSkills !=null)
                {
                    // On success the payload is the record converted to ProvSkillsJsonModel, not
                    // an operation-response list, so callers must handle two payload shapes.
                    response = new AbstractMessageHandlerResponse(
                        action: "Providers_ProviderSkillsGetRecord",
                        isError: false,
                        data: new Rfms.JsonModel.Common.ProvSkillsJsonModel(provSkills));
                }
                else
                {
                    // For example, identifier 42 with no matching record yields the error text
                    // "Provider Skills 42 not found".
                    response = new AbstractMessageHandlerResponse(
               action: "Providers_ProviderSkillsGetRecord",
               new Rfms.JsonModel.OperationResponseListJsonModel(isError: true, "Provider Skills " + identifier + " not found"));
                }
            }
            else
            {
                response = new AbstractMessageHandlerResponse(
                action: "Providers_ProviderSkillsGetRecord",
               new Rfms.JsonModel.OperationResponseListJsonModel(isError: true, "No data provided"));
            }
            return response;
        }

        /// <summary>
        /// This class enables listing of Provider Skills.
        /// </summary>
        /// <param name="jObject"></param>
        /// <returns></returns>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse Providers_ProviderSkillsListRecords(JObject jObject)
        {

            // Lists provider skills for a caller-supplied set of ids, converting each record that
            // Get returns into its JSON model in the order Get returns them.
            Rfms.Core.Api.AbstractMessageHandlerResponse response = null;
            // A missing AbstractIdentifiers parameter yields null and the error branch. An empty
            // list is not null, so it still reaches ProvSkills.Get.
            List<Int32> identifiers = this.GetParameter(ParameterNames.AbstractIdentifiers, jObject, (List<Int32>)null);

            if (identifiers != null)
            {
                // All ids are passed to Get in a single call instead of being fetched one at a
                // time.
                List<ProvSkills> provSkillsList = ProvSkills.Get(identifiers);
                List<Rfms.JsonModel.Common.ProvSkillsJsonModel> dataModels = new List<Rfms.JsonModel.Common.ProvSkillsJsonModel>();
                foreach (var item in provSkillsList)
                {
                    dataModels.Add(new Rfms.JsonModel.Common.ProvSkillsJsonModel(item));
                }
                if (dataModels != null)
                {
                    // The success payload is the plain list of JSON models, one entry per record
                    // Get returned, and it is empty if Get returned none.
                    response = new AbstractMessageHandlerResponse(
                        action: "Providers_ProviderSkillsListRecords",
                        isError: false,
                        data: dataModels);
                }
                else
                {
                    response = new AbstractMessageHandlerResponse(
               action: "Providers_ProviderSkillsListRecords",
               new Rfms.JsonModel.OperationResponseListJsonModel(isError: true, "Provider skills not found"));
                }
            }
            else
            {
                // Only a missing id list is reported as "No data provided"; the list's contents
                // are not checked before the lookup.
                response = new AbstractMessageHandlerResponse(
                action: "Providers_ProviderSkillsListRecords",
               new Rfms.JsonModel.OperationResponseListJsonModel(isError: true, "No data provided"));
            }
            return response;
        }

        /// <summary>
        /// This class handles the save for Provider Skills
        /// </summary>
        /// <param name="jObject"></param>
        /// <returns></returns>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse Providers_ProviderSkillsSaveRecord(JObject jObject)
        {

            // Saves a provider skills record sent as a JSON model. The reply carries either the
            // saved state or the save's own error list.
            Rfms.Core.Api.AbstractMessageHandlerResponse response = null;
            // With no JsonModel parameter, the null default sends the request to the "No data
            // provided" branch.
            Rfms.JsonModel.Common.ProvSkillsJsonModel jsonModel = this.GetParameter(ParameterNames.JsonModel, jObject, (Rfms.JsonModel.Common.ProvSkillsJsonModel)null);
            if (jsonModel != null)
            {
                // GenerateModel builds the ProvSkills model from the JSON, and Save then reports
                // its outcome as an OperationResponseList checked below.
                ProvSkills dataModel = jsonModel.GenerateModel();
                OperationResponseList orl = dataModel.Save();

                if (!orl.IsError)
                {
                    // The reply is re-serialized from dataModel after Save, so it reflects the
                    // model's state following the save instead of echoing the submitted JSON.
                    response = new AbstractMessageHandlerResponse(
                        action: "Providers_ProviderSkillsSaveRecord",
                        isError: false,
                        data: new Rfms.JsonModel.Common.ProvSkillsJsonModel(dataModel));
                }
                else
                {
                    // On failure, Save's own response list is returned as it is, so the caller
                    // sees the messages Save produced.
                    response = new AbstractMessageHandlerResponse(
               action: "Providers_ProviderSkillsSaveRecord",
               new Rfms.JsonModel.OperationResponseListJsonModel(orl));
                }
            }
            else
            {
                response = new AbstractMessageHandlerResponse(
                action: "Providers_ProviderSkillsSaveRecord",
               new Rfms.JsonModel.OperationResponseListJsonModel(isError: true, "No data provided"));
            }
            return response;
        }

        /// <summary>
        /// This class handles deletion of a Provider Skills
        /// </summary>
        /// <param name="jObject"></param>
        /// <returns></returns>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse Providers_ProviderSkillsDeleteRecord(JObject jObject)
        {

            // Deletes one provider skills record by id. The record is looked up first, so an
            // unknown id gives a not-found error and no delete is attempted.
            Rfms.Core.Api.AbstractMessageHandlerResponse response = null;
            Int32 identifier = this.GetParameter(ParameterNames.AbstractIdentifier, jObject, -1);

            // The list is created before the lookup and labelled as a ProvSkills delete operation.
            // In the found branch it later absorbs the results of Delete.
            OperationResponseList orl = new OperationResponseList(ModelOperation.Delete, true, "ProvSkills");
            if (identifier > 0)
            {
                ProvSkills provSkills = ProvSkills.Get(identifier);
                if (provSkills != null)
                {

                    // AddResults merges Delete's outcome into the seeded list. The response is
                    // built from that list whether Delete succeeded or failed, so the caller reads
                    // the result from its contents.
                    orl.AddResults(provSkills.Delete());

                    response = new AbstractMessageHandlerResponse(
                    action: "Providers_ProviderSkillsDeleteRecord",
                    new Rfms.JsonModel.OperationResponseListJsonModel(orl));
                }
                else
                {
                    // The wording is singular here, so id 7 with no record gives "Provider Skill 7
                    // not found".
                    response = new AbstractMessageHandlerResponse(
                    action: "Providers_ProviderSkillsDeleteRecord",
                    new Rfms.JsonModel.OperationResponseListJsonModel(isError: true, "Provider Skill " + identifier + " not found"));
                }
            }
            else
            {
                response = new AbstractMessageHandlerResponse(
                action: "Providers_ProviderSkillsDeleteRecord",
                new Rfms.JsonModel.OperationResponseListJsonModel(isError: true, "No data provided"));
            }
            return response;
        }

        /// <summary>
        /// This class enables  retrieval of Provider Union Codes.
        /// </summary>
        /// <param name="jObject"></param>
        /// <returns></returns>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse Providers_ProviderUnionCodesGetRecord(JObject jObject)
        {

            // Union-code counterpart of the skills lookup, with the same three outcomes: record
            // found, positive id not found, or missing or non-positive id.
            Rfms.Core.Api.AbstractMessageHandlerResponse response = null;
            // As with skills, the -1 default routes a missing identifier to "No data provided".
            Int32 identifier = this.GetParameter(ParameterNames.AbstractIdentifier, jObject, -1);


            if (identifier > 0)
            {
                // Get runs only for positive ids, and null means no union code has that id.
                ProvUnionCodes provUnionCodes = ProvUnionCodes.Get(identifier);   
                if(provUnionCodes !=null)
                {
                    response = new AbstractMessageHandlerResponse(
                        action: "Providers_ProviderUnionCodesGetRecord",
                        isError: false,
                        data: new Rfms.JsonModel.Common.ProvUnionCodesJsonModel(provUnionCodes));
                }
                else
                {
                    // For example, id 9 with no record gives "Provider Union Code 9 not found".
                    response = new AbstractMessageHandlerResponse(
               action: "Providers_ProviderUnionCodesGetRecord",
               new Rfms.JsonModel.OperationResponseListJsonModel(isError: true, "Provider Union Code " + identifier + " not found"));
                }
            }
            else
            {
                response = new AbstractMessageHandlerResponse(
                action: "Providers_ProviderUnionCodesGetRecord",
               new Rfms.JsonModel.OperationResponseListJsonModel(isError: true, "No data provided"));
            }
            return response;
        }

        /// <summary>
        /// This class enables listing of Provider Union Codes.
        /// </summary>
        /// <param name="jObject"></param>
        /// <returns></returns>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse Providers_ProviderUnionCodesListRecords(JObject jObject)
        {

            // Lists union codes for a list of ids and returns one ProvUnionCodesJsonModel per
            // record Get yields.
            Rfms.Core.Api.AbstractMessageHandlerResponse response = null;
            // Only a missing list is rejected; an empty list goes to the lookup.
            List<Int32> identifiers = this.GetParameter(ParameterNames.AbstractIdentifiers, jObject, (List<Int32>)null);

            if (identifiers != null)
            {
                // The whole id list goes to ProvUnionCodes.Get in one call.
                List<ProvUnionCodes> provUnionCodesList = ProvUnionCodes.Get(identifiers);   
                List<Rfms.JsonModel.Common.ProvUnionCodesJsonModel> dataModels = new List<Rfms.JsonModel.Common.ProvUnionCodesJsonModel>();
                foreach (var item in provUnionCodesList)
                {
                    dataModels.Add(new Rfms.JsonModel.Common.ProvUnionCodesJsonModel(item));
                }
                if (dataModels != null)
                {
                    // The payload is the list itself, which is empty when Get returns no records.
                    response = new AbstractMessageHandlerResponse(
                        action: "Providers_ProviderUnionCodesListRecords",
                        isError: false,
                        data: dataModels);
                }
                else
                {
                    response = new AbstractMessageHandlerResponse(
               action: "Providers_ProviderUnionCodesListRecords",
               new Rfms.JsonModel.OperationResponseListJsonModel(isError: true, "Provider Union Codes not found"));
                }
            }
            else
            {
                response = new AbstractMessageHandlerResponse(
                action: "Providers_ProviderUnionCodesListRecords",
               new Rfms.JsonModel.OperationResponseListJsonModel(isError: true, "No data provided"));
            }
            return response;
        }

        /// <summary>
        /// This class handles the save for Provider Union Codes
        /// </summary>
        /// <param name="jObject"></param>
        /// <returns></returns>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse Providers_ProviderUnionCodesSaveRecord(JObject jObject)
        {

            // Saves a union code from its JSON model, following the same convert, save and check
            // sequence as the skills save.
            Rfms.Core.Api.AbstractMessageHandlerResponse response = null;
            // A null default here means the JsonModel parameter was absent, which leads to "No
            // data provided".
            Rfms.JsonModel.Common.ProvUnionCodesJsonModel jsonModel = this.GetParameter(ParameterNames.JsonModel, jObject, (Rfms.JsonModel.Common.ProvUnionCodesJsonModel)null);
            if (jsonModel != null)
            {
                // The JSON model must be converted to a ProvUnionCodes model before Save can run,
                // because Save belongs to the model type.
                ProvUnionCodes dataModel = jsonModel.GenerateModel();
                OperationResponseList orl = dataModel.Save();

                if (!orl.IsError)
                {
                    // The success reply is rebuilt from the saved model, not from the incoming
                    // JSON.
                    response = new AbstractMessageHandlerResponse(
                        action: "Providers_ProviderUnionCodesSaveRecord",
                        isError: false,
                        data: new Rfms.JsonModel.Common.ProvUnionCodesJsonModel(dataModel));
                }
                else
                {
                    // Save's error list goes back to the caller as it is.
                    response = new AbstractMessageHandlerResponse(
               action: "Providers_ProviderUnionCodesSaveRecord",
               new Rfms.JsonModel.OperationResponseListJsonModel(orl));
                }
            }
            else
            {
                response = new AbstractMessageHandlerResponse(
                action: "Providers_ProviderUnionCodesSaveRecord",
               new Rfms.JsonModel.OperationResponseListJsonModel(isError: true, "No data provided"));
            }
            return response;
        }

        /// <summary>
        /// This class handles deletion of a Provider Union Code
        /// </summary>
        /// <param name="jObject"></param>
        /// <returns></returns>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse Providers_ProviderUnionCodesDeleteRecord(JObject jObject)
        {

            // Deletes one union code by id after confirming it exists.
            Rfms.Core.Api.AbstractMessageHandlerResponse response = null;
            Int32 identifier = this.GetParameter(ParameterNames.AbstractIdentifier, jObject, -1);

            // The operation list is labelled "ProvUnionCodes" and collects Delete's results in the
            // found branch.
            OperationResponseList orl = new OperationResponseList(ModelOperation.Delete, true, "ProvUnionCodes");
            if (identifier > 0)
            {
                ProvUnionCodes provUnionCodes = ProvUnionCodes.Get(identifier);
                if (provUnionCodes != null)
                {

                    // The reply uses the merged list whether Delete reported an error or not.
                    orl.AddResults(provUnionCodes.Delete());

                    response = new AbstractMessageHandlerResponse(
                    action: "Providers_ProviderUnionCodesDeleteRecord",
                    new Rfms.JsonModel.OperationResponseListJsonModel(orl));
                }
                else
                {
                    // For example, id 3 with no record gives "Provider Union Code 3 not found".
                    response = new AbstractMessageHandlerResponse(
                    action: "Providers_ProviderUnionCodesDeleteRecord",
                    new Rfms.JsonModel.OperationResponseListJsonModel(isError: true, "Provider Union Code " + identifier + " not found"));
                }
            }
            else
            {
                response = new AbstractMessageHandlerResponse(
                action: "Providers_ProviderUnionCodesDeleteRecord",
                new Rfms.JsonModel.OperationResponseListJsonModel(isError: true, "No data provided"));
            }
            return response;
        }

        /// <summary>
        /// This class enables  retrieval of Provider Wage Determinations.
        /// </summary>
        /// <param name="jObject"></param>
        /// <returns></returns>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse Providers_ProviderWageDeterminationsGetRecord(JObject jObject)
        {

            // Wage-determination counterpart of the single-record lookup, backed by
            // ProvWageDeters.
            Rfms.Core.Api.AbstractMessageHandlerResponse response = null;
            // A missing identifier becomes -1 and falls to "No data provided".
            Int32 identifier = this.GetParameter(ParameterNames.AbstractIdentifier, jObject, -1);


            if (identifier > 0)
            {
                // Get is called only for positive ids, and a null result means not found.
                ProvWageDeters provWageDeters = ProvWageDeters.Get(identifier);   
                if(provWageDeters !=null)
                {
                    response = new AbstractMessageHandlerResponse(
                        action: "Providers_ProviderWageDeterminationsGetRecord",
                        isError: false,
                        data: new Rfms.JsonModel.Common.ProvWageDetersJsonModel(provWageDeters));
                }
                else
                {
                    // For example, id 15 with no record gives "Provider Wage Determination 15 not
                    // found".
                    response = new AbstractMessageHandlerResponse(
               action: "Providers_ProviderWageDeterminationsGetRecord",
               new Rfms.JsonModel.OperationResponseListJsonModel(isError: true, "Provider Wage Determination " + identifier + " not found"));
                }
            }
            else
            {
                response = new AbstractMessageHandlerResponse(
                action: "Providers_ProviderWageDeterminationsGetRecord",
               new Rfms.JsonModel.OperationResponseListJsonModel(isError: true, "No data provided"));
            }
            return response;
        }

        /// <summary>
        /// This class enables listing of Provider Wage Determinations.
        /// </summary>
        /// <param name="jObject"></param>
        /// <returns></returns>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse Providers_ProviderWageDeterminationsListRecords(JObject jObject)
        {

            // Lists wage determinations for a list of ids, converting each returned ProvWageDeters
            // into its JSON model.
            Rfms.Core.Api.AbstractMessageHandlerResponse response = null;
            // An absent id list is the only input that is rejected before the lookup.
            List<Int32> identifiers = this.GetParameter(ParameterNames.AbstractIdentifiers, jObject, (List<Int32>)null);

            if (identifiers != null)
            {
                // All ids are looked up together in one Get call.
                List<ProvWageDeters> provWageDetersList = ProvWageDeters.Get(identifiers);   
                List<Rfms.JsonModel.Common.ProvWageDetersJsonModel> dataModels = new List<Rfms.JsonModel.Common.ProvWageDetersJsonModel>();
                foreach (var item in provWageDetersList)
                {
                    dataModels.Add(new Rfms.JsonModel.Common.ProvWageDetersJsonModel(item));
                }
                if (dataModels != null)
                {
                    // The success payload is the converted list, one entry per record returned.
                    response = new AbstractMessageHandlerResponse(
                        action: "Providers_ProviderWageDeterminationsListRecords",
                        isError: false,
                        data: dataModels);
                }
                else
                {
                    response = new AbstractMessageHandlerResponse(
               action: "Providers_ProviderWageDeterminationsListRecords",
               new Rfms.JsonModel.OperationResponseListJsonModel(isError: true, "Provider Wage Determinations not found"));
                }
            }
            else
            {
                response = new AbstractMessageHandlerResponse(
                action: "Providers_ProviderWageDeterminationsListRecords",
               new Rfms.JsonModel.OperationResponseListJsonModel(isError: true, "No data provided"));
            }
            return response;
        }

        /// <summary>
        /// This class handles the save for Provider Wage Determinations
        /// </summary>
        /// <param name="jObject"></param>
        /// <returns></returns>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse Providers_ProviderWageDeterminationsSaveRecord(JObject jObject)
        {

            // Saves a wage determination from its JSON model and replies with the post-save state
            // or Save's errors.
            Rfms.Core.Api.AbstractMessageHandlerResponse response = null;
            // With no JsonModel parameter the handler skips the save and returns "No data
            // provided".
            Rfms.JsonModel.Common.ProvWageDetersJsonModel jsonModel = this.GetParameter(ParameterNames.JsonModel, jObject, (Rfms.JsonModel.Common.ProvWageDetersJsonModel)null);
            if (jsonModel != null)
            {
                // The model is generated from JSON first, because Save and the reply serialization
                // both work on the ProvWageDeters model.
                ProvWageDeters dataModel = jsonModel.GenerateModel();
                OperationResponseList orl = dataModel.Save();

                if (!orl.IsError)
                {
                    // The reply serializes dataModel after Save, not the submitted JSON.
                    response = new AbstractMessageHandlerResponse(
                        action: "Providers_ProviderWageDeterminationsSaveRecord",
                        isError: false,
                        data: new Rfms.JsonModel.Common.ProvWageDetersJsonModel(dataModel));
                }
                else
                {
                    // Save's own OperationResponseList is passed back unchanged on failure.
                    response = new AbstractMessageHandlerResponse(
               action: "Providers_ProviderWageDeterminationsSaveRecord",
               new Rfms.JsonModel.OperationResponseListJsonModel(orl));
                }
            }
            else
            {
                response = new AbstractMessageHandlerResponse(
                action: "Providers_ProviderWageDeterminationsSaveRecord",
               new Rfms.JsonModel.OperationResponseListJsonModel(isError: true, "No data provided"));
            }
            return response;
        }

        /// <summary>
        /// This class handles deletion of a Provider Wage Determination
        /// </summary>
        /// <param name="jObject"></param>
        /// <returns></returns>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse Providers_ProviderWageDeterminationsDeleteRecord(JObject jObject)
        {

            // Deletes one wage determination by id, looking it up first so an unknown id is
            // reported instead of deleted.
            Rfms.Core.Api.AbstractMessageHandlerResponse response = null;
            Int32 identifier = this.GetParameter(ParameterNames.AbstractIdentifier, jObject, -1);

            // The operation list is labelled "ProvWageDeters" and collects Delete's results once
            // the record is found.
            OperationResponseList orl = new OperationResponseList(ModelOperation.Delete, true, "ProvWageDeters");
            if (identifier > 0)
            {
                ProvWageDeters provWageDeters = ProvWageDeters.Get(identifier);
                if (provWageDeters != null)
                {

                    // Delete's results are merged in, and the reply returns the merged list
                    // whatever their error state.
                    orl.AddResults(provWageDeters.Delete());

                    response = new AbstractMessageHandlerResponse(
                    action: "Providers_ProviderWageDeterminationsDeleteRecord",
                    new Rfms.JsonModel.OperationResponseListJsonModel(orl));
                }
                else
                {
                    // For example, id 21 with no record gives "Provider Wage Determination 21 not
                    // found".
                    response = new AbstractMessageHandlerResponse(
                    action: "Providers_ProviderWageDeterminationsDeleteRecord",
                    new Rfms.JsonModel.OperationResponseListJsonModel(isError: true, "Provider Wage Determination " + identifier + " not found"));
                }
            }
            else
            {
                response = new AbstractMessageHandlerResponse(
                action: "Providers_ProviderWageDeterminationsDeleteRecord",
                new Rfms.JsonModel.OperationResponseListJsonModel(isError: true, "No data provided"));
            }
            return response;
        }

        /// <summary>
        /// This class enables retrieval of ScheduleProAlerts.
        /// </summary>
        /// <param name="jObject"></param>
        /// <returns></returns>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse SchedulePro_AlertGetRecord(JObject jObject)
        {
            // Unlike the provider handlers, the id defaults to 0 and goes to XBCOE.Get with no
            // range check, so the only gate is whether Get returns a record.
            Int32 identifier = this.GetParameter(ParameterNames.AbstractIdentifier, jObject, 0);
            XBCOE xbcoe = XBCOE.Get(identifier);
            if(xbcoe != null)
            {
                // A found XBCOE record is returned as a ScheduleProAlertJsonModel.
                return new AbstractMessageHandlerResponse(
                    action: "SchedulePro_AlertGetRecord",
                    isError: false,
                    data: new ScheduleProAlertJsonModel(xbcoe));
            }
            // Reached whenever Get returns null. Unlike the provider handlers, the message does
            // not include the id.
            return new AbstractMessageHandlerResponse(
                action: "SchedulePro_AlertGetRecord",
                new OperationResponseListJsonModel(isError: true, "no alert record found"));
        }

        /// <summary>
        /// This class enables the deletion of a ScheduleProAlert record.
        /// </summary>
        /// <param name="jObject"></param>
        /// <returns></returns>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse SchedulePro_AlertDeleteRecord(JObject jObject)
        {
            // Deletes a single alert. On success the reply is a confirmation message, not the
            // deleted record.
            Rfms.Core.Api.AbstractMessageHandlerResponse response = null;
            // The default 0 goes to XBCOE.Get just like any other id, with no positive-id check
            // before the lookup.
            Int32 identifier = this.GetParameter(ParameterNames.AbstractIdentifier, jObject, 0);

            XBCOE xbcoe = XBCOE.Get(identifier);
            if (xbcoe != null)
            {
                // Delete's result decides the reply. On success a new non-error list is built with
                // the id in its message, for example "deleted alert record: 15". On failure
                // Delete's own list is returned.
                OperationResponseList result = xbcoe.Delete();
                if (!result.IsError)
                {
                    response = new AbstractMessageHandlerResponse(
                        action: "SchedulePro_AlertDeleteRecord",
                        new OperationResponseListJsonModel(isError: false, message: "deleted alert record: " + identifier));
                }
                else
                {
                    response = new AbstractMessageHandlerResponse(
                        action: "SchedulePro_AlertDeleteRecord",
                        new OperationResponseListJsonModel(result));
                }
            }
            else
            {
                // A null from Get is reported without the id that was requested.
                response = new AbstractMessageHandlerResponse(
                        action: "SchedulePro_AlertDeleteRecord",
                        new OperationResponseListJsonModel(isError: true, message: "alert record was not found"));
            }
            return response;
        }

        /// <summary>
        /// This class enables the save of a ScheduleProAlert.
        /// </summary>
        /// <param name="jObject"></param>
        /// <returns></returns>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse SchedulePro_AlertSaveRecord(JObject jObject)
        {
            // Saves an alert from its JSON model and checks two things separately: that JSON was
            // supplied, and that a model could be built from it.
            Rfms.Core.Api.AbstractMessageHandlerResponse response = null;
            // A missing JsonModel parameter leads to the "no alert record provided (null)" error,
            // and no model is generated.
            ScheduleProAlertJsonModel jsonModel = this.GetParameter(ParameterNames.JsonModel, jObject, (ScheduleProAlertJsonModel)null);
            if (jsonModel != null)
            {
                // A null from GenerateModel is handled as its own error case, so Save is never
                // called on a null model.
                XBCOE xbcoe = jsonModel.GenerateModel();
                if(xbcoe != null)
                {
                    // Save reports through an OperationResponseList, and its IsError flag picks
                    // the reply shape.
                    OperationResponseList orl = xbcoe.Save();
                    if(!orl.IsError)
                    {
                        // On success the saved XBCOE is serialized back into a
                        // ScheduleProAlertJsonModel, reflecting its state after Save.
                        response = new AbstractMessageHandlerResponse(
                            action: "SchedulePro_AlertSaveRecord",
                            isError: false,
                            data: new ScheduleProAlertJsonModel(xbcoe));
                    }
                    else
                    {
                        response = new AbstractMessageHandlerResponse(
                            action: "SchedulePro_AlertSaveRecord",
                            new OperationResponseListJsonModel(orl));
                    }
                }
                else
                {
                    // This branch is reached only when JSON was supplied but GenerateModel
                    // returned null.
                    response = new AbstractMessageHandlerResponse(
                        action: "SchedulePro_AlertSaveRecord",
                        new OperationResponseListJsonModel(isError: true, message: "could not read XBCOE table"));
                }
            }
            else
            {
                response = new AbstractMessageHandlerResponse(
                    action: "SchedulePro_AlertSaveRecord",
                    new OperationResponseListJsonModel(isError: true, message: "no alert record provided (null)"));
            }
            return response;
        }

        //SchedulePro_AlertQueryRecords
        /// <summary>
        /// This class queries ScheduleProAlert records.
        /// </summary>
        /// <param name="jObject"></param>
        /// <returns></returns>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse SchedulePro_AlertQueryRecords(JObject jObject)
        {
            // Runs a filtered alert query described by the FindLogic parameter and returns one
            // SPAlertDataRowJsonModel per matching row.
            Rfms.Core.Api.AbstractMessageHandlerResponse response = null;
            SPAlertFindJsonModel findJsonModel = this.GetParameter(ParameterNames.FindLogic, jObject, (SPAlertFindJsonModel)null);
            // The result list is created before the query, so a query matching nothing still
            // returns success with an empty list.
            List<SPAlertDataRowJsonModel> resultModel = new List<SPAlertDataRowJsonModel>();
            if(findJsonModel != null)
            {
                // The JSON find model becomes an SPAlertFind. That object both drives
                // SPAlertDataRow.Query and is attached to the response afterwards.
                SPAlertFind find = findJsonModel.GenerateModel();
                // Rows are converted in the order Query yields them.
                foreach (var item in SPAlertDataRow.Query(find))
                {
                    resultModel.Add(new SPAlertDataRowJsonModel(item));
                }

                response = new AbstractMessageHandlerResponse(
                    action: "SchedulePro_AlertQueryRecords",
                    isError: false,
                    data: resultModel);
                // AddFilter attaches the same find object used for the query, so the response
                // carries the criteria alongside the rows. It can only run once the response
                // exists.
                response.AddFilter(find);
            }
            else
            {
                // Without a find model no query runs, and the reply is an error instead of an
                // empty list.
                response = new AbstractMessageHandlerResponse(
                    action: "SchedulePro_AlertQueryRecords",
                    new OperationResponseListJsonModel(isError: true, message: "Error reading parameters"));
            }
            return response;
        }

        /// <summary>
        /// This class deletes alerts associated to job costed orders.
        /// </summary>
        /// <param name="jObject"></param>
        /// <returns></returns>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse SchedulePro_AlertDeleteForJobCostedOrders(JObject jObject)
        {
            // A batch cleanup that reads nothing from jObject. XBCOE.DeleteForJobCostedOrders
            // selects and removes the alerts itself.
            Rfms.Core.Api.AbstractMessageHandlerResponse response = null;
            // Item1 carries the outcome, and Item2 the number of alerts removed.
            Tuple<Rfms.Model.OperationResponseList, Int32> results = XBCOE.DeleteForJobCostedOrders();
            if(results.Item1.IsError)
            {
                response = new AbstractMessageHandlerResponse(
                action: "SchedulePro_AlertDeleteForJobCostedOrders",
                new OperationResponseListJsonModel(results.Item1));
            }
            else
            {
                // On success the payload is a plain text summary, not a model or list. For
                // example, Item2 = 12 gives "12 alerts deleted".
                response = new AbstractMessageHandlerResponse(
                action: "SchedulePro_AlertDeleteForJobCostedOrders",
                data: results.Item2.ToString() + " alerts deleted",
                isError: false);
            }
            return response;
        }

        /// <summary>
        /// This class  deletes Jobs and ScheduleProAlerts related to voided orders.
        /// </summary>
        /// <param name="jObject"></param>
        /// <returns></returns>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse SchedulePro_AlertDeleteForVoidedOrders(JObject jObject)
        {
            // Same shape as the job-costed cleanup, but the model call removes both alerts and
            // jobs for voided orders and returns two counts.
            Rfms.Core.Api.AbstractMessageHandlerResponse response = null;
            // Item1 is the outcome, Item2 counts alerts and Item3 counts jobs.
            Tuple<Rfms.Model.OperationResponseList, Int32, Int32> results = XBCOE.DeleteJobsAndAlertsForVoidedOrders();
            if (results.Item1.IsError)
            {
                response = new AbstractMessageHandlerResponse(
                action: "SchedulePro_AlertDeleteForVoidedOrders",
                new OperationResponseListJsonModel(results.Item1));
            }
            else
            {
                // With counts 4 and 2 the text reads "4 alerts deleted and 2 jobs deleted".
                response = new AbstractMessageHandlerResponse(
                action: "SchedulePro_AlertDeleteForVoidedOrders",
                data: results.Item2.ToString() + " alerts deleted and " + results.Item3.ToString() + " jobs deleted",
                isError: false);
            }
            return response;
        }

        /// <summary>
        /// This class deletes Job lines and ScheduleProAlerts related to deleted Order Lines.
        /// </summary>
        /// <param name="jObject"></param>
        /// <returns></returns>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse SchedulePro_AlertDeleteForDeletedOrderLines(JObject jObject)
        {
            // Removes alerts and job lines tied to deleted order lines; like the other batch
            // handlers it takes no parameters.
            Rfms.Core.Api.AbstractMessageHandlerResponse response = null;
            // Item2 counts alerts and Item3 counts job lines.
            Tuple<Rfms.Model.OperationResponseList, Int32, Int32> results = XBCOE.DeleteJobLinesAndAlertsForDeletedOrderLines();
            if (results.Item1.IsError)
            {
                response = new AbstractMessageHandlerResponse(
                action: "SchedulePro_AlertDeleteForDeletedOrderLines",
                new OperationResponseListJsonModel(results.Item1));
            }
            else
            {
                // With counts 5 and 3 the text reads "5 alerts deleted and 3 job lines deleted".
                response = new AbstractMessageHandlerResponse(
                action: "SchedulePro_AlertDeleteForDeletedOrderLines",
                data: results.Item2.ToString() + " alerts deleted and " + results.Item3.ToString() +" job lines deleted",
                isError: false);
            }
            return response;
        }

        //SchedulePro_AlertUpdateJobQuantityForEditedQuantity
        /// <summary>
        /// This class  handles the JobQuantity update for edited ScheduleProAlerts.
        /// </summary>
        /// <param name="jObject"></param>
        /// <returns></returns>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse SchedulePro_AlertUpdateJobQuantityForEditedQuantity(JObject jObject)
        {
            // Applies edited quantities from alerts to job lines through
            // XBCOE.UpdateScheduledQuantityForEditedQuantityAlerts, without reading any request
            // parameter.
            Rfms.Core.Api.AbstractMessageHandlerResponse response = null;
            // The tuple holds the outcome plus two counts. The reply labels Item2 as alerts
            // deleted and Item3 as job lines updated.
            Tuple<Rfms.Model.OperationResponseList, Int32, Int32> results = XBCOE.UpdateScheduledQuantityForEditedQuantityAlerts();
            if (results.Item1.IsError)
            {
                response = new AbstractMessageHandlerResponse(
                action: "SchedulePro_AlertUpdateJobQuantityForEditedQuantity",
                new OperationResponseListJsonModel(results.Item1));
            }
            else
            {
                // With counts 6 and 6 the text reads "6 alerts deleted and 6 job lines updated".
                response = new AbstractMessageHandlerResponse(
                action: "SchedulePro_AlertUpdateJobQuantityForEditedQuantity",
                data: results.Item2.ToString() + " alerts deleted and " + results.Item3.ToString() + " job lines updated",
                isError: false);
            }
            return response;
        }

        /// <summary>
        /// Get capacity using installer
        /// </summary>
        /// <param name="jObject">JObject parameters passed from the middleware</param>
        /// <returns></returns>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse SchedulePro_CapacityGetByCrew(JObject jObject)
        {
            // Returns capacity rows for one crew found by name. The crew name is required, while
            // the capacity type and date range are optional.
            Rfms.Core.Api.AbstractMessageHandlerResponse response = null;
            String crewName = this.GetParameter(ParameterNames.CrewName, jObject, (String)null);
            // The capacity type comes from the Status parameter and defaults to "ALL" when absent.
            String capacityType = this.GetParameter(ParameterNames.Status, jObject, "ALL");
            // A missing date range stays null and is passed on as it is; how a null range is
            // treated is up to ScheduleProCapacity.Get.
            Rfms.Model.Find.ValueRange<Rfms.Model.Types.Date> dateRange = this.GetParameter(ParameterNames.DateValueRange, jObject, (Rfms.Model.Find.ValueRange<Rfms.Model.Types.Date>)null);
            // Only a null name is rejected here, so an empty string still reaches the lookup.
            if (crewName == null)
            {
                response = new AbstractMessageHandlerResponse(
                    action: "SchedulePro_CapacityGetByCrew",
                    new Rfms.JsonModel.OperationResponseListJsonModel(isError: true, "Please provide a Crew name"));
            }
            else
            {
                // crewId is passed as null, so the crew is identified by name alone.
                List<ScheduleProCapacity> scheduleProCapacities = ScheduleProCapacity.Get(crewId: null, crewName, dateRange, capacityType);
                // Null and empty results both give "Error calculating capacities". A crew with no
                // capacity rows in the range therefore comes back as an error, not as an empty
                // success.
                if (scheduleProCapacities == null || scheduleProCapacities.Count == 0)
                {
                    response = new AbstractMessageHandlerResponse(
                    action: "SchedulePro_CapacityGetByCrew",
                    new Rfms.JsonModel.OperationResponseListJsonModel(isError: true, "Error calculating capacities"));
                }
                else
                {
                    List<ScheduleProCapacityJsonModel> scheduleProCapacityJsonModels = new List<ScheduleProCapacityJsonModel>();
                    foreach (var scheduleProCapacity in scheduleProCapacities)
                    {
                        scheduleProCapacityJsonModels.Add(new ScheduleProCapacityJsonModel(scheduleProCapacity));
                    }
                    // On success the data is the list of capacity JSON models, one per row, in the
                    // order Get returned them.
                    response = new AbstractMessageHandlerResponse(
                        action: "SchedulePro_CapacityGetByCrew",
                        isError: false,
                        scheduleProCapacityJsonModels);
                }
            }
            return response;
        }

    }
}
