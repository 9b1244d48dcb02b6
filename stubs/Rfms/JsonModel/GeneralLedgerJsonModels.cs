// Stand-in for the RFMS library (Rfms.JsonModel and below): the general ledger's and the checking register's records,
// rows and criteria (account codes, parameters, report configurations, recurring journal entries, finance charges,
// direct deposit's records, register, month-end and journal rows, a check's void) as the client takes and sends them.
using Newtonsoft.Json.Linq;
using Rfms.BusinessLogic.Accounting.Checking;
using Rfms.Model.Common;
using Rfms.Model.Composite;
using Rfms.Model.Find;
using Rfms.Model.GridDataSources;
using Rfms.Utility;
using System.Collections.Generic;
using System.Linq;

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
            return Utilities.ConvertType<AccountCode>(JObject.FromObject(this), null);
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
            return Utilities.ConvertType<GLParams>(JObject.FromObject(this), null);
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
            return Utilities.ConvertType<JournalRecurringEntry>(JObject.FromObject(this), null);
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
            return Utilities.ConvertType<EBUSI>(JObject.FromObject(this), null);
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
            return Utilities.ConvertType<ESetup>(JObject.FromObject(this), null);
        }
    }
}

namespace Rfms.JsonModel.Composite
{
    public partial class GeneralLedgerConfigurationCompositeJsonModel : GeneralLedgerConfigurationComposite
    {
        public GeneralLedgerConfigurationCompositeJsonModel()
        {
        }

        public GeneralLedgerConfigurationCompositeJsonModel(GeneralLedgerConfigurationComposite composite)
        {
            Utilities.Populate(composite, this);
        }

        public GeneralLedgerConfigurationComposite GenerateModel()
        {
            return Utilities.ConvertType<GeneralLedgerConfigurationComposite>(JObject.FromObject(this), null);
        }
    }
}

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

namespace Rfms.JsonModel.GridDataSources
{
    public partial class BankingDataRowJsonModel
    {
        public BankingDataRowJsonModel()
        {
        }

        public BankingDataRowJsonModel(BankingDataRow row)
        {
            Utilities.Populate(row, this);
        }

        public BankingDataRow GetModel()
        {
            return Utilities.ConvertType<BankingDataRow>(JObject.FromObject(this), null);
        }
    }

    public partial class BankingMonthEndReportDataRowJsonModel : BankingMonthEndReportDataRow
    {
        public string AccountDescription { get; set; }

        public static List<BankingMonthEndReportDataRowJsonModel> Get(List<BankingMonthEndReportDataRow> rows, Dictionary<string, string> accountCodes)
        {
            return rows.Select(r =>
            {
                BankingMonthEndReportDataRowJsonModel model = new BankingMonthEndReportDataRowJsonModel();
                string description;
                Utilities.Populate(r, model);
                model.AccountDescription = (r.AccountCode != null && accountCodes.TryGetValue(r.AccountCode, out description)) ? description : null;
                return model;
            }).ToList();
        }
    }

    public partial class JournalDataRowJsonModel : JournalDataRow
    {
        public static List<JournalDataRowJsonModel> ToJsonModel(List<JournalDataRow> rows)
        {
            return rows.Select(r =>
            {
                JournalDataRowJsonModel model = new JournalDataRowJsonModel();
                Utilities.Populate(r, model);
                return model;
            }).ToList();
        }
    }

    public partial class MonthEndAccountsReceivableDataRowJsonModel : MonthEndAccountsReceivableDataRow
    {
        public MonthEndAccountsReceivableDataRowJsonModel(MonthEndAccountsReceivableDataRow row)
        {
            Utilities.Populate(row, this);
        }
    }
}
