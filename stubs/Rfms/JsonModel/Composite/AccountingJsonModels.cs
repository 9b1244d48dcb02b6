// Stand-in for the RFMS library (Rfms.JsonModel.Composite): finance charges, journal batch entries, balance sheet rows
// and the receivables view as the client takes and sends them.
using Rfms.BusinessLogic.Accounting.AR;
using Rfms.BusinessLogic.Accounting.Reports;
using Rfms.BusinessLogic.FinanceCharge;
using Rfms.Model.Composite;
using Rfms.Model.GridDataSources;
using Rfms.Utility;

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
