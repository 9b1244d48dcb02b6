// Stand-in for the RFMS library (Rfms.JsonModel.Common): checks, checking accounts and check runs as the client takes
// and sends them.
using Rfms.BusinessLogic.Accounting.Checking;
using Rfms.Model.Common;
using Rfms.Utility;

namespace Rfms.JsonModel.Common
{
    public partial class CheckJsonModel : Check
    {
        public CheckJsonModel()
        {
        }

        public CheckJsonModel(Check check)
        {
            Utilities.Populate(check, this);
        }

        public Check GetModel()
        {
            Check check = new Check();
            Utilities.Populate(this, check);
            return check;
        }
    }

    public partial class CheckingAccountJsonModel : CheckingAccount
    {
        public CheckingAccountJsonModel()
        {
        }

        public CheckingAccountJsonModel(CheckingAccount account)
        {
            Utilities.Populate(account, this);
        }

        public CheckingAccount GenerateModel()
        {
            CheckingAccount account = new CheckingAccount();
            Utilities.Populate(this, account);
            return account;
        }
    }

    public partial class CheckWritingParametersJsonModel : CheckWritingParameters
    {
        public CheckWritingParameters GetModel()
        {
            return Utilities.ConvertType<CheckWritingParameters>(this, null);
        }
    }
}
