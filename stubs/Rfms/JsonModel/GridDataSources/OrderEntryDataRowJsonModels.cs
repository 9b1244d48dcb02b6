// Stand-in for the RFMS library (Rfms.JsonModel.GridDataSources): the order-entry query rows as the client takes them.
using Rfms.Model.GridDataSources;
using Rfms.Utility;
using System.Collections.Generic;
using System.Linq;

namespace Rfms.JsonModel.GridDataSources
{
    public partial class OrderDataRowJsonModel : OrderDataRow
    {
        public OrderDataRowJsonModel(OrderDataRow row)
        {
            Utilities.Populate(row, this);
        }
    }

    public partial class BillingGroupDataRowJsonModel : BillingGroupDataRow
    {
        public static List<BillingGroupDataRowJsonModel> ToList(List<BillingGroupDataRow> rows)
        {
            return rows.Select(r => Utilities.ConvertType<BillingGroupDataRowJsonModel>(r, null)).ToList();
        }
    }

    public partial class ProviderRatesDataRowJsonModel : ProviderRatesDataRow
    {
        public static List<ProviderRatesDataRowJsonModel> ToList(List<ProviderRatesDataRow> rows)
        {
            return rows.Select(r => Utilities.ConvertType<ProviderRatesDataRowJsonModel>(r, null)).ToList();
        }
    }
}
