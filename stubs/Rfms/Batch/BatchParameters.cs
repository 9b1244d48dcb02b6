// Stand-in for the RFMS library (Rfms.Batch): the queries of one batch call, each an API method with its own
// parameters, e.g. { "Queries": [ { "Method": "GetOrder", "Parameters": { "order_number": "O000001" } } ] }.
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace Rfms.Batch
{
    public partial class BatchParameters
    {
        public List<BatchQueryItem> Queries { get; set; }
    }

    public class BatchQueryItem
    {
        public string Method { get; set; }
        public JObject Parameters { get; set; }
    }
}
