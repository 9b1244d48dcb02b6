using Newtonsoft.Json.Linq;
using Rfms.Core.Api;
using Rfms.Core.Messaging.MessageHandler;

namespace MeasureOrderEntryService
{
    /// <summary>
    /// API for RFMS message handlers
    /// </summary>
    public interface IMessageHandler
    {
        AbstractMessageHandlerResponse HandleMethodCall(string defaultUsername, string messageId, string methodName, JObject jObject);
    }
}
