// Stand-in for the RFMS library (Rfms.JsonModel and below, Rfms.Resolvers): the accounting records, rows, reports and
// criteria as the client takes and sends them, an operation's outcome made from an error that stopped it, and the
// descriptions of account codes and sub-accounts and the stores by number, for display.
using Newtonsoft.Json.Linq;
using Rfms.BusinessLogic.Accounting.AR;
using Rfms.BusinessLogic.Accounting.Checking;
using Rfms.BusinessLogic.Accounting.MonthEnd;
using Rfms.BusinessLogic.Accounting.Reports;
using Rfms.BusinessLogic.FinanceCharge;
using Rfms.Model.Common;
using Rfms.Model.Composite;
using Rfms.Model.Find;
using Rfms.Model.GridDataSources;
using Rfms.Resolvers;
using Rfms.Utility;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rfms.JsonModel
{
    public partial class OperationResponseListJsonModel
    {
        /// <summary>
        /// An error: the message, then the exception's own.
        /// </summary>
        public OperationResponseListJsonModel(Exception exception, string message)
        {
            IsError = true;
            Messages.Add(message);
            Messages.Add(exception.Message);
        }
    }
}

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
            return Utilities.ConvertType<Payable>(JObject.FromObject(this), null);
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
            return Utilities.ConvertType<ReceiptConfig>(JObject.FromObject(this), null);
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
            return Utilities.ConvertType<Check>(JObject.FromObject(this), null);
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
            return Utilities.ConvertType<CheckingAccount>(JObject.FromObject(this), null);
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

namespace Rfms.JsonModel.Composite
{
    public partial class FinanceChargeJsonModel : FinanceCharge
    {
        public FinanceChargeJsonModel(FinanceCharge financeCharge)
        {
            Utilities.Populate(financeCharge, this);
        }
    }

    public partial class FinanceChargeResultJsonModel : FinanceChargeResult
    {
        public FinanceChargeResultJsonModel(FinanceChargeResult result)
        {
            Utilities.Populate(result, this);
        }
    }

    public partial class JournalBatchEntriesJsonModel : JournalBatchEntries
    {
        public JournalBatchEntries GenerateModel()
        {
            return Utilities.ConvertType<JournalBatchEntries>(this, null);
        }
    }

    public partial class BalanceSheetRowJsonModel : BalanceSheetRow
    {
        public BalanceSheetRowJsonModel(BalanceSheetRow row)
        {
            Utilities.Populate(row, this);
        }
    }

    public partial class ArDueButtonJsonModel : ArDueButton
    {
        public ArDueButton GetModel()
        {
            return Utilities.ConvertType<ArDueButton>(this, null);
        }
    }

    public partial class ArDataJsonModel : StatementDataRow
    {
        public ArDataJsonModel(StatementDataRow row)
        {
            Utilities.Populate(row, this);
        }
    }
}

namespace Rfms.JsonModel.BusinessLogic.Accounting
{
    public partial class ReceiptRecapReportJsonModel : ReceiptRecapReport
    {
        public ReceiptRecapReportJsonModel(ReceiptRecapReport report)
        {
            Utilities.Populate(report, this);
        }
    }

    public partial class MonthEndCustomerDepositJsonModel : MonthEndCustomerDeposit
    {
        public MonthEndCustomerDepositJsonModel(MonthEndCustomerDeposit deposit)
        {
            Utilities.Populate(deposit, this);
        }
    }
}

namespace Rfms.JsonModel.Find
{
    public partial class PayableFindJsonModel : PayableFind
    {
        public PayableFind GetModel()
        {
            return Utilities.ConvertType<PayableFind>(this, null);
        }
    }

    public partial class ARStatementFindJsonModel : ARStatementFind
    {
        public ARStatementFind GetModel()
        {
            return Utilities.ConvertType<ARStatementFind>(this, null);
        }
    }

    public partial class ManagementCompanyCreditStatusReportFindJsonModel : ManagementCompanyCreditStatusReportFind
    {
        public ManagementCompanyCreditStatusReportFind GetModel()
        {
            return Utilities.ConvertType<ManagementCompanyCreditStatusReportFind>(this, null);
        }
    }

    public partial class ReceiptFindJsonModel : ReceiptFind
    {
        public ReceiptFind GetModel()
        {
            return Utilities.ConvertType<ReceiptFind>(this, null);
        }
    }

    public partial class BookedNotJobCostedFindJsonModel : BookedNotJobCostedFind
    {
    }

    public partial class JournalFindJsonModel : JournalFind
    {
        public JournalFind GetModel()
        {
            return Utilities.ConvertType<JournalFind>(this, null);
        }
    }
}

namespace Rfms.JsonModel.GridDataSources
{
    public partial class PayableDataRowJsonModel : PayableDataRow
    {
        public PayableDataRowJsonModel()
        {
        }

        public PayableDataRowJsonModel(PayableDataRow row)
        {
            Utilities.Populate(row, this);
        }
    }

    public partial class RecurringPayableDataRowJsonModel : RecurringPayableDataRow
    {
        public RecurringPayableDataRowJsonModel(RecurringPayableDataRow row)
        {
            Utilities.Populate(row, this);
        }
    }

    /// <summary>
    /// An empty statement row: the answer when no customer has a statement.
    /// </summary>
    public partial class StatementDataRowJsonModel : StatementDataRow
    {
    }

    public partial class AccountsReceivableAgingDataRowJSonModel : StatementDataRow
    {
        public AccountsReceivableAgingDataRowJSonModel(StatementDataRow row)
        {
            Utilities.Populate(row, this);
        }
    }

    public partial class ARDataDetailRowJsonModel : ARDataDetailRow
    {
        public ARDataDetailRowJsonModel(ARDataDetailRow row)
        {
            Utilities.Populate(row, this);
        }
    }

    public partial class ManagementCompanyCreditStatusReportDataRowJsonModel : ManagementCompanyCreditStatusReportDataRow
    {
        public ManagementCompanyCreditStatusReportDataRowJsonModel(ManagementCompanyCreditStatusReportDataRow row)
        {
            Utilities.Populate(row, this);
        }
    }

    public partial class ReceiptFindDataRowJsonModel : ReceiptFindDataRow
    {
        public ReceiptFindDataRowJsonModel(ReceiptFindDataRow row)
        {
            Utilities.Populate(row, this);
        }
    }
}

namespace Rfms.Resolvers
{
    public static partial class AccountCodeResolver
    {
        /// <summary>
        /// The description of each stored account code of the list (null: of every account code).
        /// </summary>
        public static Dictionary<string, string> GetAccountCodesDct(List<string> accountCodes)
        {
            return AccountCode.List().Where(a => accountCodes == null || accountCodes.Contains(a.Code)).ToDictionary(a => a.Code, a => a.Description);
        }

        /// <summary>
        /// The description of each stored sub-account of the list, named "account|sub".
        /// </summary>
        public static Dictionary<string, string> GetSubAccountCodesDct(List<string> subAccountCodes)
        {
            return SubAccount.List().GroupBy(s => s.AccountCode + "|" + s.Sub).Where(g => subAccountCodes == null || subAccountCodes.Contains(g.Key)).ToDictionary(g => g.Key, g => g.First().Description);
        }
    }

    public partial class StoreDisplay
    {
        public int StoreNumber { get; set; }
        public string Name { get; set; }
    }

    public static partial class StoreResolver
    {
        public static Dictionary<int, StoreDisplay> GetStoresDct()
        {
            return Store.AllStores.ToDictionary(s => s.StoreNumber, s => new StoreDisplay { StoreNumber = s.StoreNumber, Name = s.Name });
        }
    }
}
