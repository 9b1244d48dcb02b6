// Stand-in for the RFMS library (Rfms.JsonModel.Find): the checking register's criteria as the client sends them.
using Rfms.Model.Find;
using Rfms.Utility;

namespace Rfms.JsonModel.Find
{
    public partial class BankingFindJsonModel : BankingFind
    {
        public BankingFind GetModel()
        {
            return Utilities.ConvertType<BankingFind>(this, null);
        }
    }
}
