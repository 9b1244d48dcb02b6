// Stand-in for the RFMS library (Rfms.Batch): the queries of one batch call.
namespace Rfms.Batch
{
    public partial class BatchParameters
    {
    }
}
