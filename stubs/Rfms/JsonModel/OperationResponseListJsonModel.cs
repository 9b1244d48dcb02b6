// Stand-in for the RFMS library (Rfms.JsonModel): an operation's outcome as it goes to the client.
using Rfms.Model;
using System.Collections.Generic;
using System.Linq;

namespace Rfms.JsonModel
{
    public partial class OperationResponseListJsonModel
    {
        public OperationResponseListJsonModel()
        {
        }

        public OperationResponseListJsonModel(bool isError, string message)
        {
            IsError = isError;
            Messages.Add(message);
        }

        public OperationResponseListJsonModel(OperationResponseList list)
        {
            IsError = list.IsError;
            Messages.AddRange(list.Responses.Select(r => r.Message));
        }

        public bool IsError { get; set; }
        public List<string> Messages { get; set; } = new List<string>();
    }
}
