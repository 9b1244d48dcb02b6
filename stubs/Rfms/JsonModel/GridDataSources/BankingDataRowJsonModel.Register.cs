// Stand-in for the RFMS library (Rfms.JsonModel.GridDataSources): register rows, the month-end banking and accounts
// receivable rows and journal rows as the client takes (and, for a register row, sends) them.
using Rfms.Model.GridDataSources;
using Rfms.Utility;
using System.Collections.Generic;
using System.Linq;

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
            BankingDataRow row = new BankingDataRow();
            Utilities.Populate(this, row);
            return row;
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
