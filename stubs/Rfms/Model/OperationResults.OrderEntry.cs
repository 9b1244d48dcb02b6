// Stand-in for the RFMS library (Rfms.Model): whether an operation with a result failed.
namespace Rfms.Model
{
    public partial class OperationResults<T>
    {
        public bool IsError
        {
            get
            {
                return ResponseList == null || ResponseList.IsError;
            }
        }
    }
}
