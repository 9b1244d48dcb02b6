// Stand-in for the RFMS library (Rfms.JsonModel.GridDataSources): a job cash flow row as the client takes it.
using Rfms.Model.GridDataSources;
using Rfms.Utility;

namespace Rfms.JsonModel.GridDataSources
{
    public partial class JobCashFlowDataRowJsonModel : JobCashFlowReportDataRow
    {
        public JobCashFlowDataRowJsonModel(JobCashFlowReportDataRow model)
        {
            Utilities.Populate(model, this);
        }
    }
}
