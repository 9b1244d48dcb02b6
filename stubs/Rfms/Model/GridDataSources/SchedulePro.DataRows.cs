// Stand-in for the RFMS library (Rfms.Model.GridDataSources): SchedulePro's query rows, computed from the stored jobs
// (XJob), orders (LegacyOrder) and alerts (XBCOE) by the find's criteria.
using Rfms.Core.Api.SchedulePro;
using Rfms.JsonModel.Legacy;
using Rfms.Model.Composite;
using Rfms.Model.Find;
using Rfms.Model.Find.Order;
using Rfms.Model.Flags;
using Rfms.Model.Types;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rfms.Model.GridDataSources
{
    /// <summary>
    /// A job found: its order, crew, days and status, the customer's name and its lines' quantity and hours.
    /// </summary>
    public partial class ScheduleProDataRow
    {
        public int JobSeqNum { get; set; }
        public string OrderNumber { get; set; }
        public string CrewName { get; set; }
        public Date ScheduledDate { get; set; }
        public Date EndDate { get; set; }
        public string Status { get; set; }
        public string CustomerName { get; set; }
        public int LineCount { get; set; }
        public double Quantity { get; set; }
        public double Hours { get; set; }

        public static List<ScheduleProDataRow> List(ScheduleProFind find)
        {
            return Jobs(find).Select(j => new ScheduleProDataRow
            {
                JobSeqNum = j.JobSeqNum, OrderNumber = j.OrderNumber, CrewName = j.CrewName, ScheduledDate = j.ScheduledDate, EndDate = j.EndDate, Status = j.Status,
                CustomerName = ((j.FirstName ?? "") + " " + (j.LastName ?? "")).Trim(), LineCount = j.Lines.Count, Quantity = j.Lines.Sum(l => l.Quantity), Hours = j.Lines.Sum(l => l.Hours)
            }).ToList();
        }

        /// <summary>
        /// The jobs the find names, by day, time slot and number.
        /// </summary>
        internal static List<XJob> Jobs(ScheduleProFind find)
        {
            return XJob.List().Where(j => (string.IsNullOrWhiteSpace(find.CrewName) || j.HasCrew(find.CrewName))
                && (string.IsNullOrWhiteSpace(find.OrderNumber) || j.IsForOrder(find.OrderNumber, true))
                && (string.IsNullOrWhiteSpace(find.Status) || string.Equals(find.Status.Trim(), j.Status, StringComparison.OrdinalIgnoreCase))
                && j.Within(find.StartDate, find.EndDate))
                .OrderBy(j => j.ScheduledDate).ThenBy(j => j.Timeslot).ThenBy(j => j.JobSeqNum).ToList();
        }
    }

    /// <summary>
    /// A line of a job found (the detailed job summary).
    /// </summary>
    public partial class JobSummaryDataRow
    {
        public int JobSeqNum { get; set; }
        public string OrderNumber { get; set; }
        public string CrewName { get; set; }
        public Date ScheduledDate { get; set; }
        public int JobLineNum { get; set; }
        public int LineNumber { get; set; }
        public string ItemNumber { get; set; }
        public string Description { get; set; }
        public double Quantity { get; set; }
        public double Hours { get; set; }

        public static List<JobSummaryDataRow> Query(ScheduleProFind find)
        {
            return ScheduleProDataRow.Jobs(find).SelectMany(j => j.Lines.Select(l => new JobSummaryDataRow
            {
                JobSeqNum = j.JobSeqNum, OrderNumber = j.OrderNumber, CrewName = j.CrewName, ScheduledDate = j.ScheduledDate,
                JobLineNum = l.JobLineNum, LineNumber = l.LineNumber, ItemNumber = l.ItemNumber, Description = l.Description, Quantity = l.Quantity, Hours = l.Hours
            })).ToList();
        }
    }

    /// <summary>
    /// An order with lines that no job holds yet: how many and their quantity.
    /// </summary>
    public partial class OrderToScheduleDataRow
    {
        public string OrderNumber { get; set; }
        public int CustSeqNum { get; set; }
        public string CustomerName { get; set; }
        public Date OrderDate { get; set; }
        public int LinesToSchedule { get; set; }
        public double Quantity { get; set; }

        public static List<OrderToScheduleDataRow> Query(OrderFind find)
        {
            List<OrderToScheduleDataRow> rows = new List<OrderToScheduleDataRow>();
            foreach (LegacyOrder order in LegacyOrder.List().Where(o => o.OrderType != OrderTypeFlag.QUOTE && Composite.Order.IsInvoice(o.OrderNumber) && find.Matches(o)).OrderBy(o => o.OrderNumber))
            {
                List<int> scheduled = ScheduleProJob.ScheduledLines(order.OrderNumber, 0);
                List<LegacyOrderLine> lines = order.Lines.Where(l => !scheduled.Contains(l.LineNumber)).ToList();
                if (lines.Count > 0)
                {
                    rows.Add(new OrderToScheduleDataRow { OrderNumber = order.OrderNumber, CustSeqNum = order.CustSeqNum, CustomerName = LegacyOrder.CustomerName(order.CustSeqNum), OrderDate = order.OrderDate, LinesToSchedule = lines.Count, Quantity = lines.Sum(l => l.Quantity) });
                }
            }
            return rows;
        }
    }

    /// <summary>
    /// An alert found, earliest first.
    /// </summary>
    public partial class SPAlertDataRow
    {
        public int SeqNum { get; set; }
        public string Username { get; set; }
        public Date AlertDate { get; set; }
        public string AlertType { get; set; }
        public string OrderNumber { get; set; }
        public int LineNumber { get; set; }
        public string Message { get; set; }

        public static List<SPAlertDataRow> Query(SPAlertFind find)
        {
            return Rfms.Model.Common.XBCOE.List().Where(a => (string.IsNullOrWhiteSpace(find.Username) || string.Equals(find.Username.Trim(), a.Username, StringComparison.OrdinalIgnoreCase))
                && (string.IsNullOrWhiteSpace(find.AlertType) || string.Equals(find.AlertType.Trim(), a.AlertType, StringComparison.OrdinalIgnoreCase))
                && (string.IsNullOrWhiteSpace(find.OrderNumber) || a.OrderNumber == XJob.Number(find.OrderNumber))
                && Date.InRange(a.AlertDate, find.StartDate, find.EndDate))
                .OrderBy(a => a.AlertDate).ThenBy(a => a.SeqNum)
                .Select(a => new SPAlertDataRow { SeqNum = a.SeqNum, Username = a.Username, AlertDate = a.AlertDate, AlertType = a.AlertType, OrderNumber = a.OrderNumber, LineNumber = a.LineNumber, Message = a.Message }).ToList();
        }
    }
}
