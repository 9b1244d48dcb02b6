// Stand-in for the RFMS library (Rfms.Model.Types): the first and last dates RFMS keeps.
using System;

namespace Rfms.Model.Types
{
    public partial class Date
    {
        /// <summary>
        /// The blank date, which leaves a range open at its start.
        /// </summary>
        public static Date MinRfmsDate
        {
            get
            {
                return new Date(BLANK);
            }
        }

        public static Date MaxRfmsDate
        {
            get
            {
                return new Date(DateTime.MaxValue);
            }
        }
    }
}
