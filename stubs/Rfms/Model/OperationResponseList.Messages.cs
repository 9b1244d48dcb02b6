// Stand-in for the RFMS library (Rfms.Model): the error messages of an outcome.
using System.Linq;

namespace Rfms.Model
{
    public partial class OperationResponseList
    {
        /// <summary>
        /// The error messages, a line each.
        /// </summary>
        public string ExceptionMessages
        {
            get
            {
                return string.Join("\n", Responses.Where(r => r.IsError).Select(r => r.Message));
            }
        }
    }
}
