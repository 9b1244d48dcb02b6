// Stand-in for the RFMS library (Rfms.Model.Types): the month-end dates of the accounting reports.
using System;
using System.Globalization;

namespace Rfms.Model.Types
{
    public partial class Date
    {
        /// <summary>
        /// The last day of the date's month.
        /// </summary>
        public static Date LastDayOfMonth(Date date)
        {
            return new Date(new DateTime(date.Value.Year, date.Value.Month, 1).AddMonths(1).AddDays(-1));
        }

        /// <summary>
        /// The last day of the month before the date's.
        /// </summary>
        public static Date LastDayOfMonth_LastMonth(Date date)
        {
            return new Date(new DateTime(date.Value.Year, date.Value.Month, 1).AddDays(-1));
        }

        /// <summary>
        /// "January 2026".
        /// </summary>
        public string ToMonthYearVerbose()
        {
            return Value.ToString("MMMM yyyy", CultureInfo.InvariantCulture);
        }
    }
}
