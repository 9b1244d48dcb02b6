// Stand-in for the RFMS library (Rfms.Core.Api): an answer given as one result object.
using Rfms.JsonModel;

namespace Rfms.Core.Api
{
    public partial class AbstractMessageHandlerResponse
    {
        /// <summary>
        /// An error when the result is an operation's outcome that is one.
        /// </summary>
        public AbstractMessageHandlerResponse(string methodName, object result)
            : this(methodName, (result is OperationResponseListJsonModel) && ((OperationResponseListJsonModel)result).IsError, result, null)
        {
        }
    }
}
