// Stand-in for the RFMS library (Rfms.JsonModel.GridDataSources): the customer query and quote cost comparison rows as
// the client takes them.
using Rfms.Model.GridDataSources;
using Rfms.Utility;
using System.Collections.Generic;
using System.Linq;

namespace Rfms.JsonModel.GridDataSources
{
    public partial class CustomerDataRowJsonModel : CustomerDataRow
    {
        public static List<CustomerDataRowJsonModel> Get(List<CustomerDataRow> rows)
        {
            return rows.Select(r => Utilities.ConvertType<CustomerDataRowJsonModel>(r, null)).ToList();
        }
    }

    public partial class CustomerLightWeightDataRowJsonModel : CustomerLightWeightDataRow
    {
        public static List<CustomerLightWeightDataRowJsonModel> Get(List<CustomerLightWeightDataRow> rows)
        {
            return rows.Select(r => Utilities.ConvertType<CustomerLightWeightDataRowJsonModel>(r, null)).ToList();
        }
    }

    public partial class QuoteCostComparisonDataRowJsonModel : QuoteCostComparisonReportDataRow
    {
        public QuoteCostComparisonDataRowJsonModel(QuoteCostComparisonReportDataRow row)
        {
            Utilities.Populate(row, this);
        }
    }
}
