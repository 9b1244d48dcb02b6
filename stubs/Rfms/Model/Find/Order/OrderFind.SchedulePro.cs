// Stand-in for the RFMS library (Rfms.Model.Find.Order): the order query's criteria, with the search that chooses
// which orders it gives; the client sends them as an OrderFindJsonModel.
using Rfms.Utility;

namespace Rfms.Model.Find.Order
{
    public enum OrderSearchType
    {
        /// <summary>
        /// Orders with lines that no SchedulePro job holds yet.
        /// </summary>
        ScheduleProOrdersToBeScheduled
    }

    public partial class OrderFind
    {
        public OrderSearchType OrderSearchType { get; set; }
    }

    public partial class OrderFindJsonModel : OrderFind
    {
        public OrderFind GetModel()
        {
            return Utilities.ConvertType<OrderFind>(this, null);
        }
    }
}
