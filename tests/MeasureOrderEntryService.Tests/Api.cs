using MeasureOrderEntryService;
using MeasureOrderEntryService.Model;
using Newtonsoft.Json.Linq;
using Rfms.Core.Api;
using Rfms.Database;
using Rfms.JsonModel.Converters;
using Rfms.Model.Flags;
using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MeasureOrderEntryService.Tests
{
    /// <summary>
    /// Calls the service's message handlers as RfmsDataEndpoint does, over a fresh stand-in database.
    /// </summary>
    public static class Api
    {
        /// <summary>
        /// Every call is made as this user, so saved rows carry it as Username.
        /// </summary>
        public const string USER = "tester";

        /// <summary>
        /// Opens a new database holding the tables given ({ "Customer": [ {...} ], ... }).
        /// </summary>
        public static string Database(string tables = "{}")
        {
            // A new GUID folder per call means no test sees rows left by another.
            string folder = Path.Combine(Path.GetTempPath(), "moes-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, DbLogon.DATA_FILE), new JObject { ["Tables"] = JObject.Parse(tables) }.ToString());
            // DbLogon keeps its state process-wide and each call replaces it, which is why test
            // parallelization is disabled for the assembly.
            DbLogon.Initialize(folder, USER, UnitTestDatabase.RfmsData);
            return folder;
        }

        /// <summary>
        /// Gives the reply even when it is an error; legacy picks MessageHandler, otherwise
        /// ModelMessageHandler.
        /// </summary>
        public static AbstractMessageHandlerResponse Call(string method, object parameters = null, bool legacy = true)
        {
            JObject jObject = (parameters == null) ? new JObject() : JObject.FromObject(parameters);
            IMessageHandler handler = legacy ? (IMessageHandler)new MessageHandler() : new ModelMessageHandler();
            return handler.HandleMethodCall(USER, "test-message", method, jObject);
        }

        /// <summary>
        /// The reply's JSON body, as the client reads it.
        /// </summary>
        public static JToken Json(AbstractMessageHandlerResponse response)
        {
            // Serialized and parsed back so assertions see exactly what RfmsJsonSerializer emits.
            return JToken.Parse(RfmsJsonSerializer.SerializeToString(response.Results, false));
        }

        /// <summary>
        /// Calls a method that must succeed and gives its JSON body.
        /// </summary>
        public static JToken Ok(string method, object parameters = null, bool legacy = true)
        {
            AbstractMessageHandlerResponse response = Call(method, parameters, legacy);
            // The failing reply's body goes into the assertion message.
            Assert.False(response.IsError, method + ": " + Json(response));
            return Json(response);
        }
    }
}
