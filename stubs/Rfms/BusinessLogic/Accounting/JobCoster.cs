// Stand-in for the RFMS library (Rfms.BusinessLogic.Accounting): the checks before an order is job costed.
using Rfms.Database;
using Rfms.Model;
using Rfms.Model.Composite;
using Rfms.Model.Flags;
using Rfms.Model.Types;
using System.Linq;

namespace Rfms.BusinessLogic.Accounting
{
    public partial class JobCostParameters
    {
        public string OrderNumber { get; set; }
        public Date JobCostDate { get; set; }
    }

    public static class JobCoster
    {
        /// <summary>
        /// An order may be job costed when it is stored, not void, has lines, all delivered, and the date's accounting
        /// period is open.
        /// </summary>
        public static OperationResponseList OkToJobCost(JobCostParameters parameters)
        {
            OperationResponseList result = new OperationResponseList(ModelOperation.DoNotPerform, true, "JobCost");
            Order order = Order.Get(OrderTypeFlag.ORDER, parameters.OrderNumber, false, false);
            if (order == null || order.Header.Voided)
            {
                result.AddResult("OrderNumber", "Order " + parameters.OrderNumber + ((order == null) ? " was not found" : " is void"));
            }
            else if (order.Lines.Count == 0 || order.Lines.Any(l => !l.Delivered))
            {
                result.AddResult("OrderNumber", "Order " + order.Header.OrderNumber + " has lines not delivered");
            }
            else if (DbLogon.SystemConfiguration.AccountingSettings.PeriodClosed(parameters.JobCostDate))
            {
                result.AddResult("JobCostDate", "The accounting period of " + parameters.JobCostDate + " is closed");
            }
            return result;
        }
    }
}
