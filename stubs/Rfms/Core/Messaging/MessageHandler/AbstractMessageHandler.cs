// Stand-in for the RFMS library (Rfms.Core.Messaging.MessageHandler): the base of the legacy API's message handler.
// This part reads a call's parameters; the API's methods (__Name) stand in the other AbstractMessageHandler.*.cs files.
using Newtonsoft.Json.Linq;
using Rfms.Database;
using Rfms.Model.Flags;
using Rfms.Model.Query;
using System;
using System.Collections.Generic;
using System.Net;

namespace Rfms.Core.Messaging.MessageHandler
{
    public abstract partial class AbstractMessageHandler
    {
        /// <summary>
        /// The call's options: user (username, else the default), zip, lightweight, paging (page from 1,
        /// items_per_page) and the search text (query).
        /// </summary>
        protected QueryParameters GetQueryParameters(string defaultUsername, JObject jObject)
        {
            QueryParameters queryParameters = new QueryParameters();
            queryParameters.Username = GetParameter<string>(ParameterNames.RFMSAPI_OPTIONS_USERNAME, jObject, null, defaultUsername);
            queryParameters.Zip = Value<bool>(jObject, "zip", false);
            queryParameters.LightWeight = Value<bool>(jObject, "lightweight", false);
            queryParameters.CurrentPage = Value<int>(jObject, "page", 1);
            queryParameters.ItemsPerPage = Value<int>(jObject, "items_per_page", 0);
            queryParameters.QueryString = Value<string>(jObject, "query", "");
            return queryParameters;
        }

        /// <summary>
        /// The parameter from the request's JSON (by its Name(), any case), else from the query parameters, else the default.
        /// </summary>
        protected T GetParameter<T>(ParameterNames name, JObject jObject, QueryParameters queryParameters, T defaultValue)
        {
            return GetParameter<T>(new List<ParameterNames>() { name }, jObject, queryParameters, defaultValue);
        }

        /// <summary>
        /// The first of the names that the request holds.
        /// </summary>
        protected T GetParameter<T>(List<ParameterNames> names, JObject jObject, QueryParameters queryParameters, T defaultValue)
        {
            foreach (ParameterNames name in names)
            {
                JToken token = null;
                if (jObject != null && jObject.TryGetValue(name.Name(), StringComparison.OrdinalIgnoreCase, out token))
                {
                    try
                    {
                        return token.ToObject<T>();
                    }
                    catch (Exception)
                    {
                        return defaultValue;
                    }
                }
                if (queryParameters != null && queryParameters.HasParameter(name))
                {
                    return queryParameters.GetParameter<T>(name, defaultValue);
                }
            }
            return defaultValue;
        }

        protected void CopyToQueryParameters<T>(ParameterNames name, JObject jObject, QueryParameters queryParameters, T defaultValue)
        {
            queryParameters.AddParameter(name, GetParameter<T>(name, jObject, queryParameters, defaultValue));
        }

        /// <summary>
        /// A request with "rollback": true runs in a transaction that is rolled back.
        /// </summary>
        public static bool IsRollback(JObject jObject)
        {
            return Value<bool>(jObject, "rollback", false);
        }

        /// <summary>
        /// The order type named by order_type, else ORDER when is_order (default true), else QUOTE.
        /// </summary>
        protected OrderTypeFlag GetOrderType(JObject jObject, QueryParameters queryParameters)
        {
            OrderTypeFlag orderType = GetParameter<OrderTypeFlag>(ParameterNames.PARAMETERNAMES_ORDER_TYPE, jObject, queryParameters, OrderTypeFlag.NONE);
            if (orderType == OrderTypeFlag.NONE)
            {
                orderType = GetParameter<bool>(ParameterNames.PARAMETERNAMES_IS_ORDER, jObject, queryParameters, true) ? OrderTypeFlag.ORDER : OrderTypeFlag.QUOTE;
            }
            return orderType;
        }

        /// <summary>
        /// The installer crew the call is for: crew_name, else the user's name.
        /// </summary>
        protected string GetCrewName(JObject jObject, QueryParameters queryParameters)
        {
            return GetParameter<string>(ParameterNames.PARAMETERNAMES_CREW_NAME, jObject, queryParameters, DbLogon.Username);
        }

        /// <summary>
        /// The base64 text held at the url (a data URL loses its "data:...;base64," head); null when it cannot be read.
        /// </summary>
        protected string DownloadBase64Blob(string url)
        {
            try
            {
                using (WebClient client = new WebClient())
                {
                    string text = client.DownloadString(url);
                    return text.Contains(",") ? text.Split(',')[1] : text;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static T Value<T>(JObject jObject, string name, T defaultValue)
        {
            JToken token = null;
            try
            {
                return (jObject != null && jObject.TryGetValue(name, StringComparison.OrdinalIgnoreCase, out token)) ? token.ToObject<T>() : defaultValue;
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }
    }
}
