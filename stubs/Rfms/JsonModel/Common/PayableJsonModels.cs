// Stand-in for the RFMS library (Rfms.JsonModel.Common): payables, checks, checking accounts, check runs and receipt
// types as the client takes and sends them.
using Rfms.BusinessLogic.Accounting.Checking;
using Rfms.Model.Common;
using Rfms.Resolvers;
using Rfms.Utility;
using System.Collections.Generic;

namespace Rfms.JsonModel.Common
{
    public partial class PayableJsonModel : Payable
    {
        public PayableJsonModel()
        {
        }

        public PayableJsonModel(Payable payable)
        {
            Utilities.Populate(payable, this);
        }

        /// <summary>
        /// With its store's name and the descriptions of its lines' account and sub-account ("account|sub") codes.
        /// </summary>
        public PayableJsonModel(Payable payable, Dictionary<int, StoreDisplay> stores, Dictionary<string, string> accountCodes, Dictionary<string, string> subAccountCodes)
            : this(payable)
        {
            StoreDisplay store;
            StoreName = stores.TryGetValue(payable.Store, out store) ? store.Name : null;
            AccountCodes = accountCodes;
            SubAccountCodes = subAccountCodes;
        }

        public string StoreName { get; set; }
        public Dictionary<string, string> AccountCodes { get; set; }
        public Dictionary<string, string> SubAccountCodes { get; set; }

        public Payable GenerateModel()
        {
            Payable payable = new Payable();
            Utilities.Populate(this, payable);
            return payable;
        }
    }

    public partial class PayableDetailJsonModel : PayableDetail
    {
        public PayableDetailJsonModel(PayableDetail detail)
        {
            Utilities.Populate(detail, this);
        }
    }

    public partial class PayableInventoryJsonModel : PayableInventory
    {
        public PayableInventoryJsonModel(PayableInventory inventory)
        {
            Utilities.Populate(inventory, this);
        }
    }

    public partial class SplitPayableJsonModel
    {
        public SplitPayableJsonModel(Payable payable, Payable split)
        {
            Payable = new PayableJsonModel(payable);
            Split = new PayableJsonModel(split);
        }

        public PayableJsonModel Payable { get; set; }
        public PayableJsonModel Split { get; set; }
    }

    public partial class VoidedPayableJsonModel : VoidedPayable
    {
        public VoidedPayableJsonModel(VoidedPayable voided)
        {
            Utilities.Populate(voided, this);
        }
    }

    public partial class ReceiptConfigJsonModel : ReceiptConfig
    {
        public ReceiptConfigJsonModel()
        {
        }

        public ReceiptConfigJsonModel(ReceiptConfig config)
        {
            Utilities.Populate(config, this);
        }

        public ReceiptConfig GenerateModel()
        {
            ReceiptConfig config = new ReceiptConfig();
            Utilities.Populate(this, config);
            return config;
        }
    }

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
