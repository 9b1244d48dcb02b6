// Stand-in for the RFMS library (Rfms.Model): whether an exception ended the operation.
namespace Rfms.Model
{
    public partial class OperationResponseList
    {
        /// <summary>
        /// Set by an operation that an exception ended.
        /// </summary>
        public bool IsException { get; set; }
    }
}
