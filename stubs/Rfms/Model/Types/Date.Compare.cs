// Stand-in for the RFMS library (Rfms.Model.Types): dates compare in calendar order; a missing date comes first.
namespace Rfms.Model.Types
{
    public partial class Date
    {
        public static bool operator <(Date left, Date right)
        {
            return Compare(left, right) < 0;
        }

        public static bool operator >(Date left, Date right)
        {
            return Compare(left, right) > 0;
        }

        public static bool operator <=(Date left, Date right)
        {
            return Compare(left, right) <= 0;
        }

        public static bool operator >=(Date left, Date right)
        {
            return Compare(left, right) >= 0;
        }

        private static int Compare(Date left, Date right)
        {
            return ((object)left == null) ? (((object)right == null) ? 0 : -1) : left.CompareTo(right);
        }
    }
}
