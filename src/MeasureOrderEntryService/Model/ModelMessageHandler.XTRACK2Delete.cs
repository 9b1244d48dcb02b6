/*
 * Deletes an XTRACK2 setup record for a SchedulePro message by reading the record ID and an
 * ignore-usage flag from the JSON, loading the record, and asking it to delete itself. Each
 * outcome is wrapped in a response named after this handler, so a missing record or a failed
 * delete comes back as an error response.
 */
using Rfms.Model;
using Rfms.Model.Common;
using Rfms.Model.Query;

using Rfms.JsonModel;

using Rfms.Core.Api;

using Newtonsoft.Json.Linq;

namespace MeasureOrderEntryService.Model
{
    public partial class ModelMessageHandler : IMessageHandler
    {
        #region Command Handlers
        #region SchedulePro

        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse SchedulePro_XTRACK2DeleteRecord(JObject jObject)
        {
            AbstractMessageHandlerResponse response = null;

            // The ID is read as a byte, and 0 is passed as the default.
            byte xTRACK2RecordID = GetParameter<byte>(ParameterNames.xTRACK2_ID, jObject, 0);
            bool ignoreUsage = GetParameter<bool>(ParameterNames.IgnoreUsage, jObject, false);

            XTRACK2 model = XTRACK2.Get(xTRACK2RecordID);
            if (model != null)
            {
                OperationResponseList result = model.Delete(ignoreUsage);
                if (!result.IsError)
                {
                    response = new AbstractMessageHandlerResponse(nameof(SchedulePro_XTRACK2DeleteRecord), new OperationResponseListJsonModel(false, "deleted xTRACK2 setup record"));
                }
                else
                {
                    // On failure, the delete operation's own messages are returned instead of a
                    // fixed text.
                    response = new AbstractMessageHandlerResponse(nameof(SchedulePro_XTRACK2DeleteRecord), new OperationResponseListJsonModel(result));
                }
            }
            else
            {
                // The error flag is true and Delete is never called.
                response = new AbstractMessageHandlerResponse(nameof(SchedulePro_XTRACK2DeleteRecord), new OperationResponseListJsonModel(true, "xTRACK2 record was not found"));
            }

            return response;
        }

        #endregion
        #endregion

    }
}
