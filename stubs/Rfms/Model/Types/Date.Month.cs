// Stand-in for the RFMS library (Rfms.Model.Types): the month-end dates of the accounting reports.
using System;
using System.Globalization;

namespace Rfms.Model.Types
{
    public partial class Date
    {
        public static Date LastDayOfMonth(Date date)
        {
            return new Date(new DateTime(date.Value.Year, date.Value.Month, 1).AddMonths(1).AddDays(-1));
        }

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
