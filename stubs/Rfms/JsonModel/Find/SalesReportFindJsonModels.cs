// Stand-in for the RFMS library (Rfms.JsonModel.Find): the criteria of the job cost analysis reports as the client
// sends them.
using Rfms.Model.Find;
using Rfms.Utility;

namespace Rfms.JsonModel.Find
{
    public partial class JobCostAnalysisDetailExtendedAndAbbreviatedFindJsonModel : JobCostAnalysisDetailExtendedAndAbbreviatedFind
    {
        public JobCostAnalysisDetailExtendedAndAbbreviatedFind GetModel()
        {
            return ModelCopy.Copy<JobCostAnalysisDetailExtendedAndAbbreviatedFind>(this);
        }
    }

    public partial class JobCostAnalysisSummaryFindJsonModel : JobCostAnalysisSummaryFind
    {
        public JobCostAnalysisSummaryFind GetModel()
        {
            return ModelCopy.Copy<JobCostAnalysisSummaryFind>(this);
        }
    }
}
