// Stand-in for the RFMS library (Rfms.Model.Find, .Flags): the criteria of the checking register and of the month-end
// accrual, work in progress and tax reports, the journal find's period as those reports read it, the kinds of those
// reports and what a check's remittance shows.
using Newtonsoft.Json;
using Rfms.Model.Flags;
using Rfms.Model.Types;
using System.Collections.Generic;

namespace Rfms.Model.Find
{
    public enum BankingFindType
    {
        All,

        /// <summary>
        /// What is not reconciled, dated up to the statement ending date (none: any).
        /// </summary>
        Outstanding,

        /// <summary>
        /// The rows in the date range whose payee holds the text.
        /// </summary>
        Search
    }

    public partial class BankingFind
    {
        public BankingFindType FindType { get; set; }
        public Date StatementEndingDate { get; set; }
        public ValueRange<Date> DateRange { get; set; }
        public string Payee { get; set; }
    }

    /// <summary>
    /// A month-end report's day (ReportDate) and stores (none: all), combined into one (store 0) or not.
    /// </summary>
    public abstract class MonthEndFind
    {
        public Date Date { get; set; }
        public List<int> Stores { get; set; }
        public bool CombineStores { get; set; }

        [JsonIgnore]
        public Date ReportDate
        {
            get
            {
                return Date;
            }
            set
            {
                Date = value;
            }
        }
    }

    public partial class MonthEndAccruedInventoryFind : MonthEndFind
    {
    }

    public partial class MonthEndAccruedLaborFind : MonthEndFind
    {
    }

    public partial class MonthEndWIPReportFind : MonthEndFind
    {
        public WIPReportType ReportType { get; set; }
    }

    public partial class ARMonthEndUnbookedFind : MonthEndFind
    {
    }

    /// <summary>
    /// The taxes of the orders dated in the history range, else in the report date's month.
    /// </summary>
    public partial class MonthEndTaxReportFind : MonthEndFind
    {
        public ValueRange<Date> HistoryDateRange { get; set; }
        public MonthEndTaxReportType ReportType { get; set; }
    }

    public partial class MonthEndInventoryBalanceReportFind : MonthEndFind
    {
    }

    public partial class JournalFind
    {
        [JsonIgnore]
        public ValueRange<Date> TransDate
        {
            get
            {
                return TransactionDate;
            }
        }
    }
}

namespace Rfms.Model.Flags
{
    public enum WIPReportType
    {
        Material,
        MaterialPercentBilled,
        LaborPercentBilled,
        Labor
    }

    public enum MonthEndTaxReportType
    {
        /// <summary>
        /// By tax code and store.
        /// </summary>
        Summary,

        /// <summary>
        /// Order by order.
        /// </summary>
        Detail
    }

    public enum RemittancePaidSelectorFlag
    {
        /// <summary>
        /// What was paid on the payables.
        /// </summary>
        None,

        /// <summary>
        /// What is left to pay on them now (less the discount they still get).
        /// </summary>
        Main
    }
}
