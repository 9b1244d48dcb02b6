using Newtonsoft.Json.Linq;
using Rfms.Core.Api;

namespace MeasureOrderEntryService
{
    /// <summary>
    /// API for RFMS message handlers
    /// </summary>
    public interface IMessageHandler
    {
        /// <summary>
        /// Runs one named method call with its JSON arguments and returns the response to send
        /// back.
        /// </summary>
        AbstractMessageHandlerResponse HandleMethodCall(string defaultUsername, string messageId, string methodName, JObject jObject);
    }
}
