// Stand-in for the RFMS library (Rfms.Utility): small conversions.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace Rfms.Utility
{
    public static class Utilities
    {
        /// <summary>
        /// Converts a value (string, number, JSON token) to T; the default when it is null or does not convert.
        /// </summary>
        public static T ConvertType<T>(object value, T defaultValue)
        {
            try
            {
                if (value == null)
                {
                    return defaultValue;
                }
                if (value is T typed)
                {
                    return typed;
                }
                JToken token = (value is JToken) ? (JToken)value : JToken.FromObject(value);
                return token.ToObject<T>();
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Copies the values of the source's properties onto the target's properties of the same names.
        /// </summary>
        public static void Populate(object source, object target)
        {
            JsonConvert.PopulateObject(JsonConvert.SerializeObject(source), target);
        }

        /// <summary>
        /// Up to count items of the list from start.
        /// </summary>
        public static List<T> GetSubset<T>(List<T> list, int start, int count)
        {
            return list.GetRange(start, Math.Min(count, list.Count - start));
        }
    }
}
