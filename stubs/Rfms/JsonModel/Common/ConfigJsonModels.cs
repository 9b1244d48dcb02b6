// Stand-in for the RFMS library (Rfms.JsonModel.Common): setup records as the client takes them (every field of the record).
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Rfms.Model.Common;
using Rfms.Model.Modules.Config;
using System.Collections.Generic;

namespace Rfms.JsonModel.Common
{
    public partial class CreditCardConfJsonModel
    {
        [JsonExtensionData]
        private IDictionary<string, JToken> _fields = new Dictionary<string, JToken>();

        public static List<CreditCardConfJsonModel> ToJsonModel(List<CreditCardConf> list)
        {
            return JArray.FromObject(list).ToObject<List<CreditCardConfJsonModel>>();
        }
    }

    public partial class LineGroupJsonModel
    {
        [JsonExtensionData]
        private IDictionary<string, JToken> _fields = new Dictionary<string, JToken>();

        public static List<LineGroupJsonModel> ToJsonModel(List<LineGroup> list)
        {
            return JArray.FromObject(list).ToObject<List<LineGroupJsonModel>>();
        }
    }
}
