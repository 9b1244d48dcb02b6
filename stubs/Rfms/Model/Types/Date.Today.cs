// Stand-in for the RFMS library (Rfms.Model.Types): a new Date is today's.
using System;

namespace Rfms.Model.Types
{
    public partial class Date
    {
        public Date()
            : this(DateTime.Today)
        {
        }
    }
}
