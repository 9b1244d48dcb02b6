// Stand-in for the RFMS library (Rfms.JsonModel.Common): account codes, general ledger parameters, recurring journal
// entries, finance charges and direct deposit's records as the client takes and sends them.
using Rfms.Model.Common;
using Rfms.Utility;
using System.Linq;

namespace Rfms.JsonModel.Common
{
    public partial class AccountCodeJsonModel : AccountCode
    {
        public AccountCodeJsonModel()
        {
        }

        public AccountCodeJsonModel(AccountCode accountCode)
        {
            Utilities.Populate(accountCode, this);
        }

        /// <summary>
        /// With its inactive sub-accounts only when asked.
        /// </summary>
        public AccountCodeJsonModel(AccountCode accountCode, bool includeInactive)
            : this(accountCode)
        {
            SubAccounts = (SubAccounts == null) ? null : SubAccounts.Where(s => includeInactive || !s.Inactive).ToList();
        }

        public AccountCode GenerateModel()
        {
            AccountCode accountCode = new AccountCode();
            Utilities.Populate(this, accountCode);
            return accountCode;
        }
    }

    public partial class SubAccountJsonModel : SubAccount
    {
        public SubAccountJsonModel(SubAccount subAccount)
        {
            Utilities.Populate(subAccount, this);
        }
    }

    public partial class GLParamsJsonModel : GLParams
    {
        public GLParamsJsonModel()
        {
        }

        public GLParamsJsonModel(GLParams glParams)
        {
            Utilities.Populate(glParams, this);
        }

        public GLParams GenerateModel()
        {
            GLParams glParams = new GLParams();
            Utilities.Populate(this, glParams);
            return glParams;
        }
    }

    public partial class JournalRecurringEntryJsonModel : JournalRecurringEntry
    {
        public JournalRecurringEntryJsonModel()
        {
        }

        public JournalRecurringEntryJsonModel(JournalRecurringEntry entry)
        {
            Utilities.Populate(entry, this);
        }

        public JournalRecurringEntry GenerateModel()
        {
            JournalRecurringEntry entry = new JournalRecurringEntry();
            Utilities.Populate(this, entry);
            return entry;
        }
    }

    public partial class FinanceChargeHeaderJsonModel : FinanceChargeHeader
    {
        public FinanceChargeHeaderJsonModel(FinanceChargeHeader header)
        {
            Utilities.Populate(header, this);
        }
    }

    public partial class EFTBusinessInformationJsonModel : EBUSI
    {
        public EFTBusinessInformationJsonModel()
        {
        }

        public EFTBusinessInformationJsonModel(EBUSI business)
        {
            Utilities.Populate(business, this);
        }

        public EBUSI GenerateModel()
        {
            EBUSI business = new EBUSI();
            Utilities.Populate(this, business);
            return business;
        }
    }

    public partial class ESetupJsonModel : ESetup
    {
        public ESetupJsonModel()
        {
        }

        public ESetupJsonModel(ESetup setup)
        {
            Utilities.Populate(setup, this);
        }

        public ESetup GenerateModel()
        {
            ESetup setup = new ESetup();
            Utilities.Populate(this, setup);
            return setup;
        }
    }
}
