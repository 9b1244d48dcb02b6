// Stand-in for the RFMS library (Rfms.JsonModel.GridDataSources): SchedulePro's query rows as the client takes them.
using Rfms.Model.GridDataSources;
using Rfms.Utility;

namespace Rfms.JsonModel.GridDataSources
{
    public partial class ScheduleProDataRowJsonModel : ScheduleProDataRow
    {
        public ScheduleProDataRowJsonModel(ScheduleProDataRow row)
        {
            Utilities.Populate(row, this);
        }
    }

    public partial class JobSummaryDataRowJsonModel : JobSummaryDataRow
    {
        public JobSummaryDataRowJsonModel(JobSummaryDataRow row)
        {
            Utilities.Populate(row, this);
        }
    }

    public partial class OrderToScheduleDataRowJsonModel : OrderToScheduleDataRow
    {
        public OrderToScheduleDataRowJsonModel(OrderToScheduleDataRow row)
        {
            Utilities.Populate(row, this);
        }
    }

    public partial class SPAlertDataRowJsonModel : SPAlertDataRow
    {
        public SPAlertDataRowJsonModel(SPAlertDataRow row)
        {
            Utilities.Populate(row, this);
        }
    }
}
