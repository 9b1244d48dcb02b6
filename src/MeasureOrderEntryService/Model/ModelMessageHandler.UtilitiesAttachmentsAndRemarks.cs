/*
 * Answers client request messages for quote cost reports, settings, record locks, cache refresh,
 * attachments, paperless document types, comments and remarks. Each method marked
 * [MessageHandlerMethod] takes the request JObject and reads its inputs by key with GetParameter,
 * passing a default for each. It then calls the matching model type, such as
 * QuoteCostComparisonReportDataRow, DbLogon.RecordLocking, Attachment, PaperlessApiWrapper,
 * CMNOTES or CMRMTYPE, and wraps the result in an AbstractMessageHandlerResponse labelled with the
 * handler's own name. The handlers keep no state between calls; the only shared state they use is
 * static, through DbLogon. Most attachment handlers catch exceptions, log them through LOG and
 * return an exception response, while the other handlers let exceptions propagate.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Rfms.Model.Query;
using Rfms.JsonModel.GridDataSources;
using Rfms.JsonModel;
using Rfms.JsonModel.Settings;
using Rfms.Model.Settings;
using Rfms.Database;
using Rfms.JsonModel.Common;
using Rfms.Model.Common;
using Rfms.Model.Common.Attachments;
using System;
using Rfms.Communication.Center;

namespace MeasureOrderEntryService.Model
{
    public partial class ModelMessageHandler : IMessageHandler
    {
        #region Message Event Handlers

        /// <summary>
        /// Loads quote cost comparison rows for the given filters and converts each row to a
        /// QuoteCostComparisonDataRowJsonModel. A null result and an empty result both produce the
        /// same "No data found" response with its flag set to true, so the client cannot tell them
        /// apart. Only a non-empty list is returned as data, through the four-argument constructor
        /// with a trailing null.
        /// </summary>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse Reports_QuoteCostComparison(JObject jObject)
        {
            Rfms.Core.Api.AbstractMessageHandlerResponse response = null;

            List<QuoteCostComparisonDataRowJsonModel> modelList = new List<QuoteCostComparisonDataRowJsonModel>();

            // When a filter is absent, the default passed here is used instead: empty stage and
            // season lists, an empty cabinet style, the current date and sales estimates off.
            // These values go unchanged into List, so List alone decides what an empty list or an
            // empty string selects.
            List<int> stageNums = this.GetParameter<List<int>>(ParameterNames.QUOTE_STAGE_NUM, jObject, new List<int>());
            List<string> economicSzns = this.GetParameter<List<string>>(ParameterNames.ECONOMIC_SZNS, jObject, new List<string>());
            string cabinetStyle = this.GetParameter<string>(ParameterNames.CABSTYLE, jObject, "");
            Rfms.Model.Types.Date testDate = this.GetParameter<Rfms.Model.Types.Date>(ParameterNames.TEST_DATE, jObject, Rfms.Model.Types.Date.Now);
            bool useSalesEstimates = this.GetParameter<bool>(ParameterNames.USE_SALES_ESTIMATES, jObject, false);

            List<Rfms.Model.GridDataSources.QuoteCostComparisonReportDataRow> reportRows = Rfms.Model.GridDataSources.QuoteCostComparisonReportDataRow.List(stageNums, economicSzns, cabinetStyle, testDate, useSalesEstimates);

            if (reportRows != null)
            {
                foreach (var model in reportRows)
                {
                    modelList.Add(new QuoteCostComparisonDataRowJsonModel(model));
                }

                // reportRows can be non-null but empty. Checking the converted list's count sends
                // that case to the same "No data found" reply as a null result.
                if (modelList.Count != 0)
                {
                    response = new Rfms.Core.Api.AbstractMessageHandlerResponse("Reports_QuoteCostComparison", false, modelList, null);
                }
                else
                {
                    response = new Rfms.Core.Api.AbstractMessageHandlerResponse("Reports_QuoteCostComparison", new Rfms.JsonModel.OperationResponseListJsonModel(true, "No data found"));
                }
            }
            else
            {
                response = new Rfms.Core.Api.AbstractMessageHandlerResponse("Reports_QuoteCostComparison", new Rfms.JsonModel.OperationResponseListJsonModel(true, "No data found"));
            }

            return response;
        }


        /// <summary>
        /// Passes the SECTION value, which defaults to null when absent, straight to ListSettings
        /// and returns the resulting string-keyed dictionary with the flag false. There is no empty
        /// check, so an empty dictionary is still returned as data.
        /// </summary>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse Settings_UserSettingList(JObject jObject)
        {
            Dictionary<string, SettingsJsonModel> modelList = SettingsJsonModel.ListSettings(this.GetParameter<string>(ParameterNames.SECTION, jObject, null));

            return new Rfms.Core.Api.AbstractMessageHandlerResponse("Settings_UserSettingList", false, modelList);
        }


        /// <summary>
        /// Reads nothing from the request. Each call builds a new SystemInformation and returns its
        /// JSON form with the flag false.
        /// </summary>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse Settings_SystemInformationGetRecord(JObject jObject)
        {
            SystemInformationJsonModel record = new SystemInformationJsonModel(new SystemInformation());
            return new Rfms.Core.Api.AbstractMessageHandlerResponse("Settings_SystemInformationGetRecord", false, record);
        }


        /// <summary>
        /// Reads nothing from the request and returns whatever DbLogon.GetServiceInformation
        /// produces, with the flag false.
        /// </summary>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse Utilities_GetServiceInformation(JObject jObject)
        {
            return new Rfms.Core.Api.AbstractMessageHandlerResponse("Utilities_GetServiceInformation", false, DbLogon.GetServiceInformation());
        }



        /// <summary>
        /// Takes a lock through DbLogon.RecordLocking.Lock. LockType defaults to UNKNOWN when
        /// absent, and this handler does not reject UNKNOWN itself. The response's flag is copied
        /// from lrjm.IsError, as in the other handlers' (name, flag, data) calls, so a refused lock
        /// comes back flagged while still carrying the full lock result model.
        /// </summary>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse Utilities_Lock(JObject jObject)
        {
            Rfms.Locking.LockType lockType = this.GetParameter<Rfms.Locking.LockType>(ParameterNames.LOCK_TYPE, jObject, Rfms.Locking.LockType.UNKNOWN);
            // The three lock parameters are read as plain objects, so whatever JSON shape the
            // client sends is handed to Lock without any typing or checks here.
            object param1 = this.GetParameter<object>(ParameterNames.LOCK_PARAM1, jObject, null);
            object param2 = this.GetParameter<object>(ParameterNames.LOCK_PARAM2, jObject, null);
            object param3 = this.GetParameter<object>(ParameterNames.LOCK_PARAM3, jObject, null);

            LockResultsJsonModel lrjm = new LockResultsJsonModel(DbLogon.RecordLocking.Lock(lockType, param1, param2, param3, true));

            return new Rfms.Core.Api.AbstractMessageHandlerResponse("Utilities_Lock", lrjm.IsError, lrjm);
        }


        /// <summary>
        /// Releases one lock. Two cases reach "Lock not provided": the LOCK_ENTRY parameter is
        /// absent, or GetModel returns null for it. Otherwise the boolean from UnLock picks the
        /// "Successful" or "failed" response.
        /// </summary>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse Utilities_UnLock(JObject jObject)
        {
            Rfms.Core.Api.AbstractMessageHandlerResponse response = null;
            LockEntryJsonModel lock1 = this.GetParameter<LockEntryJsonModel>(ParameterNames.LOCK_ENTRY, jObject, null);
            Rfms.Locking.LockEntry le = null;

            if (lock1 != null)
            {
                le = lock1.GetModel();
            }
            
            if (le != null)
            {
                if (DbLogon.RecordLocking.UnLock(le))
                {
                    response = new Rfms.Core.Api.AbstractMessageHandlerResponse("Utilities_UnLock", new Rfms.JsonModel.OperationResponseListJsonModel(false, "Successful"));
                }
                else
                {
                    response = new Rfms.Core.Api.AbstractMessageHandlerResponse("Utilities_UnLock", new Rfms.JsonModel.OperationResponseListJsonModel(true, "failed"));
                }
            }
            else
            {
                response = new Rfms.Core.Api.AbstractMessageHandlerResponse("Utilities_UnLock", new Rfms.JsonModel.OperationResponseListJsonModel(true, "Lock not provided"));
            }

            return response;
        }


        /// <summary>
        /// Converts every supplied entry with GetModel and calls UnLockList once for the whole
        /// batch. The value UnLockList returns is not read, so "Successful" is sent whenever at
        /// least one entry was supplied. A missing or empty list leaves the list empty and returns
        /// "Locks not provided".
        /// </summary>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse Utilities_UnLockList(JObject jObject)
        {
            Rfms.Core.Api.AbstractMessageHandlerResponse response = null;

            List<LockEntryJsonModel> lockEntryList = this.GetParameter<List<LockEntryJsonModel>>(ParameterNames.LOCK_ENTRY_LIST, jObject, null);
            List<Rfms.Locking.LockEntry> list = new List<Rfms.Locking.LockEntry>();

            if (lockEntryList != null)
            {
                foreach (LockEntryJsonModel lock1 in lockEntryList)
                {
                    list.Add(lock1.GetModel());
                }
            }

            if (list.Count != 0)
            {
                DbLogon.RecordLocking.UnLockList(list);
                response = new Rfms.Core.Api.AbstractMessageHandlerResponse("Utilities_UnLockList", new Rfms.JsonModel.OperationResponseListJsonModel(false, "Successful"));
            }
            else
            {
                response = new Rfms.Core.Api.AbstractMessageHandlerResponse("Utilities_UnLockList", new Rfms.JsonModel.OperationResponseListJsonModel(true, "Locks not provided"));
            }

            return response;
        }



        /// <summary>
        /// Runs CacheRefresh.Fetch for the requested cache kinds. Only a missing REFRESH_LIST is
        /// rejected. An empty but present list still goes to Fetch, and Fetch's result is returned
        /// with the flag false.
        /// </summary>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse Utilities_CacheRefresh(JObject jObject)
        {
            Rfms.Core.Api.AbstractMessageHandlerResponse response = null;

            List<CacheRefreshEnum> refreshList = this.GetParameter<List<CacheRefreshEnum>>(ParameterNames.REFRESH_LIST, jObject, null);
            // The refreshClients flag is read from the INACTIVES key and defaults to true when
            // that key is absent.
            bool refreshClients = this.GetParameter<bool>(ParameterNames.INACTIVES, jObject, true);

            if (refreshList != null)
            {
                response = new Rfms.Core.Api.AbstractMessageHandlerResponse("Utilities_CacheRefresh", false, CacheRefresh.Fetch(refreshList, refreshClients));
            }
            else
            {
                response = new Rfms.Core.Api.AbstractMessageHandlerResponse("Utilities_CacheRefresh", new Rfms.JsonModel.OperationResponseListJsonModel(true, "No lookup values provided"));
            }

            return response;
        }

        /// <summary>
        /// LockEntry.List already returns JSON models, so the list is passed back without any
        /// conversion.
        /// </summary>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse Utilities_LockEntryList(JObject jObject)
        {
            List<LockEntryJsonModel> list = Rfms.Locking.LockEntry.List();

            return new Rfms.Core.Api.AbstractMessageHandlerResponse("Utilities_LockEntryList", false, list);
        }

        

        /// <summary>
        /// Stores a new attachment. A non-blank PAPERLESS_DOC_TYPE selects the paperless branch,
        /// which passes the doc type string in the data position, sets the last argument to true
        /// and ignores FILE_DATA. A blank doc type makes the file content come from FILE_DATA
        /// instead, with the last argument false. On success the stored attachment is wrapped in a
        /// CommunicationJsonModel together with the customer branch id.
        /// </summary>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse Attachment_Add(JObject jObject)
        {
            PictureGroups pictureGroup = this.GetParameter<PictureGroups>(ParameterNames.PICTURE_GROUP, jObject, PictureGroups.UNKNOWN);
            int customerBranchId = this.GetParameter<int>(ParameterNames.CUST_BRANCH_ID, jObject, 0);
            object param1 = this.GetParameter<object>(ParameterNames.RELATED_OBJECT1, jObject, null);
            object param2 = this.GetParameter<object>(ParameterNames.RELATED_OBJECT2, jObject, null);
            object param3 = this.GetParameter<object>(ParameterNames.RELATED_OBJECT3, jObject, null);
            string docType = this.GetParameter<string>(ParameterNames.PAPERLESS_DOC_TYPE, jObject, "");

            string base64FileData = this.GetParameter<string>(ParameterNames.FILE_DATA, jObject, "");
            string fileName = this.GetParameter<string>(ParameterNames.FILE_NAME, jObject, "");
            string tags = this.GetParameter<string>(ParameterNames.TAGS, jObject, "");
            int relatedRecordId = this.GetParameter<int>(ParameterNames.RELATED_RECORD_ID, jObject, 0);

            Rfms.Core.Api.AbstractMessageHandlerResponse response = null;

            try
            {
                AttachmentParameters attachmentParam = new AttachmentParameters(pictureGroup, param1, param2, param3);

                (Attachment model, string errorMessage) attachmentResult = (null, "");

                if (!string.IsNullOrWhiteSpace(docType))
                {
                     attachmentResult = Attachment.Add(docType, fileName, tags, docType, attachmentParam, relatedRecordId, true);
                }
                else
                {

                    // FILE_DATA first passes through DownloadBase64Blob, and the resulting text is
                    // decoded. Convert.FromBase64String throws FormatException when that text is
                    // not valid base64, and the catch below turns the exception into an exception
                    // response.
                    byte[] base64DecodedBytes = Convert.FromBase64String(DownloadBase64Blob(base64FileData));

                    attachmentResult = Attachment.Add(base64DecodedBytes, fileName, tags, docType, attachmentParam, relatedRecordId, false);
                }

                CommunicationJsonModel communicationJsonModel = null;

                // A null model means Add did not store anything. The response then falls through
                // to the error branch, which carries Add's errorMessage with the flag set to true.
                if (attachmentResult.model != null)
                {
                    communicationJsonModel = new CommunicationJsonModel(customerBranchId, attachmentResult.model);
                }

                if (communicationJsonModel != null)
                {
                    response = new Rfms.Core.Api.AbstractMessageHandlerResponse("Attachment_Add", false, communicationJsonModel);
                }
                else
                {
                    response = new Rfms.Core.Api.AbstractMessageHandlerResponse("Attachment_Add", true, attachmentResult.errorMessage);
                }
            }
            catch (Exception ex)
            {
                // Logs every failure from either branch, including decode errors, and returns the
                // exception form of the response instead of rethrowing it.
                LOG.Error(ex);
                response = new Rfms.Core.Api.AbstractMessageHandlerResponse("Attachment_Add", ex);
            }

            return response;
        }


        /// <summary>
        /// Fetches an attachment's data as a base64 string by RECORD_ID, which defaults to 0 when
        /// absent. A null result from GetAttachmentData returns "Failed to find image" with the
        /// flag set to true.
        /// </summary>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse Attachment_Get(JObject jObject)
        {
            int attachId = this.GetParameter<int>(ParameterNames.RECORD_ID, jObject, 0);

            Rfms.Core.Api.AbstractMessageHandlerResponse response = null;

            try
            {
                string base64DataString = Attachment.GetAttachmentData(attachId);

                if (base64DataString != null)
                {
                    response = new Rfms.Core.Api.AbstractMessageHandlerResponse("Attachment_Get", false, base64DataString);
                    // SkipJsonSerialize is set only on this success path. The error and exception
                    // responses keep whatever the constructor gave them.
                    response.SkipJsonSerialize = true;
                }
                else
                {
                    response = new Rfms.Core.Api.AbstractMessageHandlerResponse("Attachment_Get", true, "Failed to find image");
                }
            }
            catch (Exception ex)
            {
                LOG.Error(ex);
                response = new Rfms.Core.Api.AbstractMessageHandlerResponse("Attachment_Get", ex);
            }

            return response;
        }


        /// <summary>
        /// Deletes by RECORD_ID, which defaults to 0. On success the data is the literal true; a
        /// false from Delete returns a text message with the flag set to true.
        /// </summary>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse Attachment_Delete(JObject jObject)
        {
            int attachId = this.GetParameter<int>(ParameterNames.RECORD_ID, jObject, 0);

            Rfms.Core.Api.AbstractMessageHandlerResponse response = null;
            try
            {
                if (Attachment.Delete(attachId))
                {
                    response = new Rfms.Core.Api.AbstractMessageHandlerResponse("Attachment_Delete", false, true);
                }
                else
                {
                    response = new Rfms.Core.Api.AbstractMessageHandlerResponse("Attachment_Delete", true, "failed to delete attachment");
                }
            }
            catch(Exception ex)
            {
                LOG.Error(ex);
                response = new Rfms.Core.Api.AbstractMessageHandlerResponse("Attachment_Delete", ex);
            }

            return response;
        }


        /// <summary>
        /// Lists the attachments linked to a picture group and up to three related objects. UNKNOWN
        /// is both the default for a missing PICTURE_GROUP and the value rejected with "Invalid
        /// parameters", so that parameter is effectively required. Unlike the other attachment
        /// handlers there is no try/catch here, so an exception from Attachment.List propagates out
        /// of this handler.
        /// </summary>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse Attachment_List(JObject jObject)
        {
            PictureGroups pictureGroup = this.GetParameter<PictureGroups>(ParameterNames.PICTURE_GROUP, jObject, PictureGroups.UNKNOWN);
            object param1 = this.GetParameter<object>(ParameterNames.RELATED_OBJECT1, jObject, null);
            object param2 = this.GetParameter<object>(ParameterNames.RELATED_OBJECT2, jObject, null);
            object param3 = this.GetParameter<object>(ParameterNames.RELATED_OBJECT3, jObject, null);

            Rfms.Core.Api.AbstractMessageHandlerResponse response = null;
            if (pictureGroup != PictureGroups.UNKNOWN)
            {
                List<AttachmentJsonModel> list = new List<AttachmentJsonModel>();
                AttachmentParameters attachmentParam = new AttachmentParameters(pictureGroup, param1, param2, param3);

                foreach (var att in Attachment.List(attachmentParam))
                {
                    list.Add(new AttachmentJsonModel(att));
                }

                response = new Rfms.Core.Api.AbstractMessageHandlerResponse("Attachment_List", false, list);
            }
            else
            {
                response = new Rfms.Core.Api.AbstractMessageHandlerResponse("Attachment_List", true, "Invalid parameters");
            }


            return response;
        }

        /// <summary>
        /// Re-links an existing attachment, identified by ATTACHMENT_ID (default 0), to the given
        /// picture group and related objects through UpdatePaperlessLinking. A null result produces
        /// a fixed failure message; a non-null result is returned as an AttachmentJsonModel.
        /// </summary>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse Attachment_PaperlessUpdateLinking(JObject jObject)
        {
            PictureGroups pictureGroup = this.GetParameter<PictureGroups>(ParameterNames.PICTURE_GROUP, jObject, PictureGroups.UNKNOWN);
            object param1 = this.GetParameter<object>(ParameterNames.RELATED_OBJECT1, jObject, null);
            object param2 = this.GetParameter<object>(ParameterNames.RELATED_OBJECT2, jObject, null);
            object param3 = this.GetParameter<object>(ParameterNames.RELATED_OBJECT3, jObject, null);
            int attachId = this.GetParameter<int>(ParameterNames.ATTACHMENT_ID, jObject, 0);

            Rfms.Core.Api.AbstractMessageHandlerResponse response = null;

            try
            {
                AttachmentJsonModel model = null;
                AttachmentParameters attachmentParam = new AttachmentParameters(pictureGroup, param1, param2, param3);
                Attachment att = Attachment.UpdatePaperlessLinking(attachmentParam, attachId);

                if (att != null)
                {
                    model = new AttachmentJsonModel(att);
                }

                if (model != null)
                {
                    response = new Rfms.Core.Api.AbstractMessageHandlerResponse("Attachment_PaperlessUpdateLinking", false, model);
                }
                else
                {
                    response = new Rfms.Core.Api.AbstractMessageHandlerResponse("Attachment_PaperlessUpdateLinking", true, "Failed to update paperless attachment linking");
                }
            }
            catch(Exception ex)
            {
                LOG.Error(ex);
                response = new Rfms.Core.Api.AbstractMessageHandlerResponse("Attachment_PaperlessUpdateLinking", ex);
            }

            return response;
        }


        /// <summary>
        /// The description filter is read from the SECTION key. When UsePaperless is off, the list
        /// stays empty and is still returned with the flag false, so the client sees no types
        /// rather than an error. The literal 1 passed to ListPaperlessDocumentTypes appears
        /// unexplained here.
        /// </summary>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse Attachment_PaperlessListDocumentTypes(JObject jObject)
        {
            string description = this.GetParameter<string>(ParameterNames.SECTION, jObject, "");
            PictureGroups pictureGroup = this.GetParameter<PictureGroups>(ParameterNames.PICTURE_GROUP, jObject, PictureGroups.UNKNOWN);

            Rfms.Core.Api.AbstractMessageHandlerResponse response = null;

            try
            {
                List<PaperlessDocumentTypeJsonModel> list = new List<PaperlessDocumentTypeJsonModel>();

                if(DbLogon.SystemConfiguration.CommonSettings.UsePaperless)
                {
                    foreach(var type in PaperlessApiWrapper.ListPaperlessDocumentTypes(description, pictureGroup, 1))
                    {
                        list.Add(new PaperlessDocumentTypeJsonModel(type));
                    }
                }

                response = new Rfms.Core.Api.AbstractMessageHandlerResponse("Attachment_PaperlessListDocumentTypes", false, list);
            }
            catch(Exception ex)
            {
                LOG.Error(ex);
                response = new Rfms.Core.Api.AbstractMessageHandlerResponse("Attachment_PaperlessListDocumentTypes", ex);
            }

            return response;
        }


        /// <summary>
        /// Returns the default paperless document type id for the picture group. When UsePaperless
        /// is off, the id stays 0 and is returned with the flag false, so a 0 can mean either the
        /// feature is off or that value came back from GetPaperlessDefaultDocumentType.
        /// </summary>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse Attachment_PaperlessDefaultDocumentType(JObject jObject)
        {
            PictureGroups pictureGroup = this.GetParameter<PictureGroups>(ParameterNames.PICTURE_GROUP, jObject, PictureGroups.UNKNOWN);

            Rfms.Core.Api.AbstractMessageHandlerResponse response = null;
            try
            {
                int paperlessId = 0;
                if(DbLogon.SystemConfiguration.CommonSettings.UsePaperless)
                {
                    paperlessId = PaperlessApiWrapper.GetPaperlessDefaultDocumentType(pictureGroup, 1);
                }

                response = new Rfms.Core.Api.AbstractMessageHandlerResponse("Attachment_PaperlessDefaultDocumentType", false, paperlessId);
            }
            catch(Exception ex)
            {
                LOG.Error(ex);
                response = new Rfms.Core.Api.AbstractMessageHandlerResponse("Attachment_PaperlessDefaultDocumentType", ex);
            }

            return response;
        }


        /// <summary>
        /// Saves a comment sent as a CommunicationJsonModel. On error, the OperationResponseList
        /// from Save is returned as data with the flag set to true. On success, a new
        /// CommunicationJsonModel is built from the request's RelatedTable, RelatedTableID and Type
        /// plus the saved comms object, so any values Save wrote into comms reach the client.
        /// </summary>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse Communication_SaveComment(JObject jObject)
        {
            Rfms.Core.Api.AbstractMessageHandlerResponse response = null;

            CommunicationJsonModel commJsonModel = this.GetParameter<CommunicationJsonModel>(ParameterNames.COMM_MODEL, jObject, null);

            if (commJsonModel != null)
            {
                Comments comms = commJsonModel.GetModel();
                Rfms.Model.OperationResponseList orl = comms.Save();
                
                if (orl.IsError)
                {
                    response = new Rfms.Core.Api.AbstractMessageHandlerResponse("Communication_SaveComment", true, new OperationResponseListJsonModel(orl));
                }
                else
                {
                    response = new Rfms.Core.Api.AbstractMessageHandlerResponse("Communication_SaveComment", false, new CommunicationJsonModel(commJsonModel.RelatedTable, commJsonModel.RelatedTableID, commJsonModel.Type, comms));
                }
            }
            else
            {
                response = new Rfms.Core.Api.AbstractMessageHandlerResponse("Communication_SaveComment", new Rfms.JsonModel.OperationResponseListJsonModel(true, "Missing parameters"));
            }

            return response;
        }

        /// <summary>
        /// Looks up a remark by RECORD_ID, which defaults to 0 when absent. A null from CMNOTES.Get
        /// returns "Remark was not found" with the flag set to true.
        /// </summary>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse Communication_RemarksGet(JObject jObject)
        {
            Rfms.Core.Api.AbstractMessageHandlerResponse response = null;
            int cmNotesId = this.GetParameter<int>(ParameterNames.RECORD_ID, jObject, 0);
            
            CMNOTES cmNote = CMNOTES.Get(cmNotesId);    

            if (cmNote != null)
            {
                CMNOTESJsonModel cmNotesJsonModel = new CMNOTESJsonModel(cmNote);
                response = new Rfms.Core.Api.AbstractMessageHandlerResponse("Communication_RemarksGet", false, cmNotesJsonModel);
            }
            else
            {
                response = new Rfms.Core.Api.AbstractMessageHandlerResponse("Communication_RemarksGet", new Rfms.JsonModel.OperationResponseListJsonModel(true, "Remark was not found"));
            }

            return response;
        }

        /// <summary>
        /// Builds a CMNOTES from the ENTITY_OBJECT parameter and saves it with Save(false). The
        /// success response is built from the saved object rather than the request, so values set
        /// during Save are returned to the client. A missing parameter returns the "could not read
        /// Contact data from database" message.
        /// </summary>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse Communication_RemarksSave(JObject jObject)
        {
            Rfms.Core.Api.AbstractMessageHandlerResponse response = null;

            CMNOTESJsonModel cmNotesJsonModel = this.GetParameter<CMNOTESJsonModel>(ParameterNames.ENTITY_OBJECT, jObject, null);

            if (cmNotesJsonModel != null)
            {
                CMNOTES cmNotes = cmNotesJsonModel.GenerateModel();

                Rfms.Model.OperationResponseList orl = cmNotes.Save(false);

                if (!orl.IsError)
                {
                    response = new Rfms.Core.Api.AbstractMessageHandlerResponse("Communication_RemarksSave", false, new CMNOTESJsonModel(cmNotes));
                }
                else
                {
                    response = new Rfms.Core.Api.AbstractMessageHandlerResponse("Communication_RemarksSave", new Rfms.JsonModel.OperationResponseListJsonModel(orl));
                }
            }
            else
            {
                response = new Rfms.Core.Api.AbstractMessageHandlerResponse("Communication_RemarksSave", new Rfms.JsonModel.OperationResponseListJsonModel(true, "could not read Contact data from database"));
            }

            return response;
        }

        /// <summary>
        /// The OperationResponseList from CMNOTES.Delete decides the outcome: on error that list is
        /// returned as is, and otherwise a fixed "Remark deleted" message is sent.
        /// </summary>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse Communication_RemarksDelete(JObject jObject)
        {
            Rfms.Core.Api.AbstractMessageHandlerResponse response = null;
            int cmNotesId = this.GetParameter<int>(ParameterNames.RECORD_ID, jObject, 0);

            Rfms.Model.OperationResponseList orl = CMNOTES.Delete(cmNotesId);

            if (orl.IsError)
            {
                response = new Rfms.Core.Api.AbstractMessageHandlerResponse("Communication_RemarksDelete", new Rfms.JsonModel.OperationResponseListJsonModel(orl));
            }
            else
            {
                response = new Rfms.Core.Api.AbstractMessageHandlerResponse("Communication_RemarksDelete", new Rfms.JsonModel.OperationResponseListJsonModel(false, "Remark deleted"));
            }

            return response;
        }

        /// <summary>
        /// Looks up a remark type by RECORD_ID, which defaults to 0 when absent. A null from
        /// CMRMTYPE.Get returns "Remark Type was not found".
        /// </summary>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse Communication_RemarksTypeGet(JObject jObject)
        {
            Rfms.Core.Api.AbstractMessageHandlerResponse response = null;
            int cmNotesRTypeId = this.GetParameter<int>(ParameterNames.RECORD_ID, jObject, 0);

            CMRMTYPE cmNotesType = CMRMTYPE.Get(cmNotesRTypeId);
            
            if (cmNotesType != null)
            {
                CMRMTYPEJsonModel cmNotesTypeJsonModel = new CMRMTYPEJsonModel(cmNotesType);
                response = new Rfms.Core.Api.AbstractMessageHandlerResponse("Communication_RemarksTypeGet", false, cmNotesTypeJsonModel);
            }
            else
            {
                response = new Rfms.Core.Api.AbstractMessageHandlerResponse("Communication_RemarksTypeGet", new Rfms.JsonModel.OperationResponseListJsonModel(true, "Remark Type was not found"));
            }

            return response;

        }

        /// <summary>
        /// The null-conditional call leaves cmNotesType null when ENTITY_OBJECT is absent, and the
        /// jsonModel check below keeps that case away from the IsSystemGenerated access. Remark
        /// types marked IsSystemGenerated are never saved; they return "Can not update the Remark"
        /// instead.
        /// </summary>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse Communication_RemarksTypeSave(JObject jObject)
        {
            Rfms.Core.Api.AbstractMessageHandlerResponse response = null;
            CMRMTYPEJsonModel jsonModel = this.GetParameter<CMRMTYPEJsonModel>(ParameterNames.ENTITY_OBJECT, jObject, null);
            CMRMTYPE cmNotesType = jsonModel?.GenerateModel();

            if (jsonModel != null)
            {
                if (!cmNotesType.IsSystemGenerated)
                {   
                  Rfms.Model.OperationResponseList orl = cmNotesType.Save(false);

                    if (!orl.IsError)
                    {
                        response = new Rfms.Core.Api.AbstractMessageHandlerResponse("Communication_RemarksTypeSave", false, new CMRMTYPEJsonModel(cmNotesType));
                    }
                    else
                    {
                        response = new Rfms.Core.Api.AbstractMessageHandlerResponse("Communication_RemarksTypeSave", new Rfms.JsonModel.OperationResponseListJsonModel(orl));
                    }
                }
                else
                {
                    response = new Rfms.Core.Api.AbstractMessageHandlerResponse("Communication_RemarksTypeSave", new Rfms.JsonModel.OperationResponseListJsonModel(true, "Can not update the Remark"));
                }
            }
            else
            {
                response = new Rfms.Core.Api.AbstractMessageHandlerResponse("Communication_RemarksTypeSave", new Rfms.JsonModel.OperationResponseListJsonModel(true, "could not read Contact data from database"));
            }

            return response;
        }

        /// <summary>
        /// Deletes a remark type by RECORD_ID (default 0). On success it replies with the same
        /// "Remark deleted" text used by the remark delete handler.
        /// </summary>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse Communication_RemarksTypeDelete(JObject jObject)
        {
            Rfms.Core.Api.AbstractMessageHandlerResponse response = null;

            int cmRmTypeId = this.GetParameter<int>(ParameterNames.RECORD_ID, jObject, 0);

            Rfms.Model.OperationResponseList orl = CMRMTYPE.Delete(cmRmTypeId);

            if (orl.IsError)
            {
                response = new Rfms.Core.Api.AbstractMessageHandlerResponse("Communication_RemarksTypeDelete", new Rfms.JsonModel.OperationResponseListJsonModel(orl));
            }
            else
            {
                response = new Rfms.Core.Api.AbstractMessageHandlerResponse("Communication_RemarksTypeDelete", new Rfms.JsonModel.OperationResponseListJsonModel(false, "Remark deleted"));
            }

            return response;
        }



        /// <summary>
        /// Passes the INACTIVES value, which defaults to true when absent, to CMRMTYPE.List, and
        /// converts every returned type to a CMRMTYPEJsonModel. An empty result is still returned
        /// as an empty list with the flag false.
        /// </summary>
        [MessageHandlerMethod]
        private Rfms.Core.Api.AbstractMessageHandlerResponse Communication_RemarksTypeListRecords(JObject jObject)
        {
            List<CMRMTYPEJsonModel> models = new List<CMRMTYPEJsonModel>();
            foreach (CMRMTYPE _model in CMRMTYPE.List(this.GetParameter<bool>(ParameterNames.INACTIVES, jObject, true)))
            {
                models.Add(new CMRMTYPEJsonModel(_model));
            }
            return new Rfms.Core.Api.AbstractMessageHandlerResponse("Communication_RemarksTypeListRecords", false, models);
        }

        #endregion
    }
}
