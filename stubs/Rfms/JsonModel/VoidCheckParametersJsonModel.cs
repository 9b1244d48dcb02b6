// Stand-in for the RFMS library (Rfms.JsonModel): a check's void as the client sends it.
using Rfms.BusinessLogic.Accounting.Checking;
using Rfms.Utility;

namespace Rfms.JsonModel
{
    public partial class VoidCheckParametersJsonModel : VoidCheckParameters
    {
        public VoidCheckParameters GetModel()
        {
            return Utilities.ConvertType<VoidCheckParameters>(this, null);
        }
    }
}
