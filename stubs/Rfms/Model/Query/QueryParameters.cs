// Stand-in for the RFMS library (Rfms.Model.Query): the options of one API call (user, paging, zip, search
// text) and the named parameters a handler passes on to the queries.
using Rfms.Utility;
using System.Collections.Generic;

namespace Rfms.Model.Query
{
    public class QueryParameters
    {
        private readonly Dictionary<ParameterNames, object> _parameters = new Dictionary<ParameterNames, object>();

        public string Username { get; set; }
        public bool Zip { get; set; }
        public bool LightWeight { get; set; }
        public int CurrentPage { get; set; }
        public int ItemsPerPage { get; set; }
        public string QueryString { get; set; }
        public List<string> QueryStringTokens { get; } = new List<string>();
        public string Category { get; set; }
        public bool UseMoeProductWithColors { get; set; }

        public void AddParameter(ParameterNames name, object value)
        {
            _parameters[name] = value;
        }

        public bool HasParameter(ParameterNames name)
        {
            return _parameters.ContainsKey(name);
        }

        public T GetParameter<T>(ParameterNames name, T defaultValue)
        {
            object value;
            return _parameters.TryGetValue(name, out value) ? Utilities.ConvertType<T>(value, defaultValue) : defaultValue;
        }
    }
}
