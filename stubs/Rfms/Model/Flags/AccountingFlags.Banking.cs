// Stand-in for the RFMS library (Rfms.Model.Flags): the kinds of the month-end reports of accounting II and what a
// check's remittance shows.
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
