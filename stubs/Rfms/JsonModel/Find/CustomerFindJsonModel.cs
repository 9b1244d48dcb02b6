// Stand-in for the RFMS library (Rfms.JsonModel.Find): the customer query's criteria as the client sends them.
using Rfms.Model.Find;
using Rfms.Utility;

namespace Rfms.JsonModel.Find
{
    public partial class CustomerFindJsonModel : CustomerFind
    {
        public CustomerFind GetModel()
        {
            return Utilities.ConvertType<CustomerFind>(this, null);
        }
    }
}
