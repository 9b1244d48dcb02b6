// Stand-in for the RFMS library (Rfms.Model.Find): the criteria of the order-entry queries. A criterion left empty
// (0, blank, a missing date) does not limit.
using Rfms.JsonModel.Legacy;
using Rfms.Model.Flags;
using Rfms.Model.Types;
using System;

namespace Rfms.Model.Find
{
    /// <summary>
    /// Cities whose name and zip code start with these.
    /// </summary>
    public partial class CountyFind
    {
        public string Name { get; set; }
        public string ZipCode { get; set; }
    }

    /// <summary>
    /// Billing groups whose name holds Name, that hold the order OrderNumber.
    /// </summary>
    public partial class BillingGroupFind
    {
        public string Name { get; set; }
        public string OrderNumber { get; set; }
    }

    public partial class ProviderRateFind
    {
        public int ProviderSeqNum { get; set; }
        public string ItemNumber { get; set; }
    }
}

namespace Rfms.Model.Find.Order
{
    public enum OrderSearchType
    {
        /// <summary>
        /// Orders with lines that no SchedulePro job holds yet.
        /// </summary>
        ScheduleProOrdersToBeScheduled
    }

    /// <summary>
    /// Orders (ORDER), quotes (QUOTE) or both (NONE) of a customer and salesperson, dated from StartDate to EndDate;
    /// OrderSearchType chooses the SchedulePro search.
    /// </summary>
    public partial class OrderFind
    {
        public OrderSearchType OrderSearchType { get; set; }
        public OrderTypeFlag OrderType { get; set; }
        public int CustSeqNum { get; set; }
        public string Salesperson { get; set; }
        public Date StartDate { get; set; }
        public Date EndDate { get; set; }

        /// <summary>
        /// True when the order is the customer's and the salesperson's, dated in the range.
        /// </summary>
        public bool Matches(LegacyOrder order)
        {
            return (CustSeqNum == 0 || order.CustSeqNum == CustSeqNum) && (string.IsNullOrWhiteSpace(Salesperson) || string.Equals(order.Salesperson, Salesperson, StringComparison.OrdinalIgnoreCase))
                && Date.InRange(order.OrderDate, StartDate, EndDate);
        }
    }

    public partial class OrderFindJsonModel : OrderFind
    {
        public OrderFind GetModel()
        {
            return Utility.Utilities.ConvertType<OrderFind>(this, null);
        }
    }
}
