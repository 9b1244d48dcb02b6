// Stand-in for the RFMS library (Rfms.Model.Find): the criteria of the job cost analysis and adjustment reports
// (with those the sales reports share: dates, salesperson, store).
using Rfms.BusinessLogic.SalesReports.Common;
using Rfms.JsonModel.Find;
using Rfms.Model.Types;
using Rfms.Utility;

namespace Rfms.Model.Find
{
    /// <summary>
    /// The orders of the job cost analysis: a row for each line (extended), or for each order (Abbreviated).
    /// </summary>
    public partial class JobCostAnalysisDetailExtendedAndAbbreviatedFind : SalesReportsCriteria
    {
        public JobCostAnalysisDetailExtendedAndAbbreviatedFind()
        {
        }

        public JobCostAnalysisDetailExtendedAndAbbreviatedFind(JobCostAnalysisDetailExtendedAndAbbreviatedFindJsonModel model)
        {
            ModelCopy.Fill(model, this);
        }

        public bool Abbreviated { get; set; }
    }

    /// <summary>
    /// The orders of the job cost summary: those dated in Date (its bounds as StartDate and EndDate would be).
    /// </summary>
    public partial class JobCostAnalysisSummaryFind : SalesReportsCriteria
    {
        public DateRange Date { get; set; }

        internal override bool Matches(ReportOrder order)
        {
            return Matches(order, (Date == null) ? null : Date.From, (Date == null) ? null : Date.To);
        }
    }

    /// <summary>
    /// The change orders of the adjustment report: of Type (A: addons, C: credit memos; none: both).
    /// </summary>
    public partial class AdjustmentReportFind : SalesReportsCriteria
    {
        public string Type { get; set; }
    }
}
