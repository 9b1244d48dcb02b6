// Stand-in for the RFMS library (Rfms.Model.Composite): billing groups (orders billed together), baselines (a
// snapshot of an order's or billing group's lines to compare the orders with later) and providers' rates with their
// provider. The stand-in database keeps them in its BillingGroup, BaseLine and ProvRates tables.
using Rfms.BusinessLogic.OrderEntry;
using Rfms.Database;
using Rfms.Model.Common;
using Rfms.Model.Flags;
using Rfms.Model.Types;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;

namespace Rfms.Model.Composite
{
    [Table("BillingGroup")]
    public partial class BillingGroup : Record<BillingGroup>
    {
        [Key]
        public int SeqNum { get; set; }
        public string Name { get; set; }
        public List<BillingGroupOrder> Orders { get; set; } = new List<BillingGroupOrder>();

        /// <summary>
        /// The totals of the group's orders.
        /// </summary>
        public double Total
        {
            get
            {
                return Math.Round(Orders.Select(o => Order.Get(OrderTypeFlag.ORDER, o.OrderNumber, false, false)).Where(o => o != null).Sum(o => o.Total), 2);
            }
            set
            {
            }
        }

        public static BillingGroup GetForOrder(string orderNumber)
        {
            string number = Order.GetNumber(OrderTypeFlag.ORDER, orderNumber);
            return List().FirstOrDefault(g => g.Orders.Any(o => o.OrderNumber == number));
        }

        /// <summary>
        /// Joins the order (by its number's digits) to the group; null when it is already in a billing group.
        /// </summary>
        public BillingGroupOrder Add(int orderSeqNum)
        {
            BillingGroupOrder join = new BillingGroupOrder { OrderNumber = Order.Format(Order.ORDER_PREFIX, orderSeqNum) };
            bool grouped = Orders.Any(o => o.OrderNumber == join.OrderNumber) || List().Any(g => g.SeqNum != SeqNum && g.Orders.Any(o => o.OrderNumber == join.OrderNumber));
            if (!grouped)
            {
                Orders.Add(join);
            }
            return grouped ? null : join;
        }

        /// <summary>
        /// Stores the group when its orders are stored and in no other group.
        /// </summary>
        public override OperationResponseList Save()
        {
            OperationResponseList result = new OperationResponseList(ModelOperation.Save, true, this);
            Orders = Orders ?? new List<BillingGroupOrder>();
            foreach (BillingGroupOrder join in Orders)
            {
                join.OrderNumber = Order.GetNumber(OrderTypeFlag.ORDER, join.OrderNumber);
                BillingGroup other = GetForOrder(join.OrderNumber);
                if (Order.Get(OrderTypeFlag.ORDER, join.OrderNumber, false, false) == null)
                {
                    result.AddResult("Orders", "Order " + join.OrderNumber + " was not found");
                }
                else if (other != null && other.SeqNum != SeqNum)
                {
                    result.AddResult("Orders", "Order " + join.OrderNumber + " is in billing group " + other.SeqNum);
                }
            }
            return result.IsError ? result : base.Save();
        }

        /// <summary>
        /// Takes the order out of its billing group: (true, null) when it is in none.
        /// </summary>
        public static (bool, BillingGroup) RemoveOrder(string orderNumber)
        {
            BillingGroup group = GetForOrder(orderNumber);
            if (group != null)
            {
                group.Orders.RemoveAll(o => o.OrderNumber == Order.GetNumber(OrderTypeFlag.ORDER, orderNumber));
                group.Save();
            }
            return (group == null, group);
        }
    }

    public partial class BillingGroupOrder
    {
        public string OrderNumber { get; set; }
    }

    /// <summary>
    /// A baseline: the lines of the order (Sold, ReportID its number's digits) or of the billing group's orders
    /// (Cascade, ReportID the group) as they were when it was made.
    /// </summary>
    [Table("BaseLine")]
    public partial class BaseLineComposite : Record<BaseLineComposite>
    {
        [Key]
        public int SeqNum { get; set; }
        public int ReportID { get; set; }
        public BaseLineType ReportType { get; set; }
        public Date CreatedDate { get; set; }
        public string CreatedBy { get; set; }
        public List<BaseLineLine> Lines { get; set; } = new List<BaseLineLine>();

        public double Total
        {
            get
            {
                return Math.Round(Lines.Sum(l => l.Amount), 2);
            }
            set
            {
            }
        }

        public static BaseLineComposite Find(int reportId, BaseLineType reportType)
        {
            return List().FirstOrDefault(b => b.ReportID == reportId && b.ReportType == reportType);
        }

        public static bool BaseLineExists(int reportId, BaseLineType reportType)
        {
            return Find(reportId, reportType) != null;
        }

        public static void DeleteExistingBaseline(int reportId, BaseLineType reportType)
        {
            Find(reportId, reportType)?.Delete();
        }

        /// <summary>
        /// The orders a baseline is about: the order, or the billing group's orders; null when that is not stored.
        /// </summary>
        public static List<Order> Orders(int reportId, BaseLineType reportType)
        {
            BillingGroup group = (reportType == BaseLineType.Cascade) ? BillingGroup.Get(reportId) : null;
            List<string> numbers = (reportType == BaseLineType.Cascade) ? group?.Orders.Select(o => o.OrderNumber).ToList() : new List<string> { reportId.ToString() };
            List<Order> orders = numbers?.Select(n => Order.Get(OrderTypeFlag.ORDER, n, false, false)).Where(o => o != null).ToList();
            return (orders == null || (reportType == BaseLineType.Sold && orders.Count == 0)) ? null : orders;
        }

        /// <summary>
        /// The lines of the orders as they are now.
        /// </summary>
        public static List<BaseLineLine> CurrentLines(List<Order> orders)
        {
            return orders.SelectMany(o => o.Lines).Select(l => new BaseLineLine { OrderNumber = l.Inv_Num, LineNumber = l.LineNumber, ItemNumber = l.ItemNumber, Description = l.Description, Quantity = l.Quantity, UnitPrice = l.UnitPrice }).ToList();
        }

        /// <summary>
        /// Makes and stores the baseline of the order or billing group as it is now.
        /// </summary>
        public static Tuple<OperationResponseList, BaseLineComposite> CreateBaseline(BaseLineProgressParameters parameters)
        {
            OperationResponseList result = new OperationResponseList(ModelOperation.Create, true, "BaseLine");
            List<Order> orders = Orders(parameters.ReportID, parameters.ReportType);
            BaseLineComposite baseline = null;
            if (orders == null)
            {
                result.AddResult("ReportID", (parameters.ReportType == BaseLineType.Cascade ? "Billing group " : "Order ") + parameters.ReportID + " was not found");
            }
            else
            {
                baseline = new BaseLineComposite { ReportID = parameters.ReportID, ReportType = parameters.ReportType, CreatedDate = Date.Now, CreatedBy = DbLogon.Username, Lines = CurrentLines(orders) };
                result.AddResults(baseline.Save());
            }
            return new Tuple<OperationResponseList, BaseLineComposite>(result, baseline);
        }
    }

    public partial class BaseLineLine
    {
        public string OrderNumber { get; set; }
        public int LineNumber { get; set; }
        public string ItemNumber { get; set; }
        public string Description { get; set; }
        public double Quantity { get; set; }
        public double UnitPrice { get; set; }

        public double Amount
        {
            get
            {
                return Math.Round(Quantity * UnitPrice, 2);
            }
            set
            {
            }
        }
    }

    /// <summary>
    /// A provider's rate with the provider's name; it is stored only for a stored provider.
    /// </summary>
    public partial class ProviderRates : ProvRates
    {
        public ProviderRates()
        {
        }

        public ProviderRates(ProvRates rates)
        {
            Utility.Utilities.Populate(rates, this);
        }

        public string ProviderName
        {
            get
            {
                return Installer.Get(ProviderSeqNum)?.Name;
            }
            set
            {
            }
        }

        public override OperationResponseList Save()
        {
            OperationResponseList result = new OperationResponseList(ModelOperation.Save, true, this);
            if (Installer.Get(ProviderSeqNum) == null)
            {
                result.AddResult("ProviderSeqNum", "Provider " + ProviderSeqNum + " was not found");
            }
            return result.IsError ? result : base.Save();
        }
    }
}
