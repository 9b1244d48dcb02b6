// Stand-in for the RFMS library (Rfms.Model): the outcome of an operation, as a list of messages.
using System.Collections.Generic;
using System.Linq;

namespace Rfms.Model
{
    public class OperationResponseList
    {
        public List<OperationResponse> Responses { get; } = new List<OperationResponse>();

        public bool IsError
        {
            get
            {
                return Responses.Any(r => r.IsError);
            }
        }

        public void Add(bool isError, string message)
        {
            Responses.Add(new OperationResponse { IsError = isError, Message = message });
        }
    }

    public class OperationResponse
    {
        public bool IsError { get; set; }
        public string Message { get; set; }
    }
}
