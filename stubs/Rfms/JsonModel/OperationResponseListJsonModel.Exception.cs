// Stand-in for the RFMS library (Rfms.JsonModel): an operation's outcome made from an error that stopped it.
using System;

namespace Rfms.JsonModel
{
    public partial class OperationResponseListJsonModel
    {
        /// <summary>
        /// An error: the message, then the exception's own.
        /// </summary>
        public OperationResponseListJsonModel(Exception exception, string message)
        {
            IsError = true;
            Messages.Add(message);
            Messages.Add(exception.Message);
        }
    }
}
