// Stand-in for the RFMS library (Rfms.Model.Types): a range of dates, From to To.
using Rfms.Model.Find;

namespace Rfms.Model.Types
{
    public partial class DateRange : ValueRange<Date>
    {
    }
}
