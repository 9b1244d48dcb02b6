// Stand-in for the RFMS library (Rfms.Model.Util): report rows written as CSV.
namespace Rfms.Model.Util
{
    public partial class CSVOutputClass
    {
    }
}
