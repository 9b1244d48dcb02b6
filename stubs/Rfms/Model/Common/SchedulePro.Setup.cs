// Stand-in for the RFMS library (Rfms.Model.Common): SchedulePro's setup records (job statuses, skills, times,
// material product codes) and the job header and alert records as the model API reads them. A job header is a row
// of the XJob table and an alert a row of the XBCOE table, the records the legacy API keeps (Rfms.Core.Api.SchedulePro);
// a status is a row of the XJobStatus table, which the legacy API finds by its Code.
using Rfms.Core.Api.SchedulePro;
using Rfms.Database;
using Rfms.JsonModel.Legacy;
using Rfms.Model.Composite;
using Rfms.Model.Types;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;

namespace Rfms.Model.Common
{
    [Table("XJob")]
    public partial class XJOBHDR : Record<XJOBHDR>
    {
        [Key]
        public int JobSeqNum { get; set; }
    }

    /// <summary>
    /// A job status (xStatus): Code is what a job's Status holds; an Installed one marks the job installed.
    /// </summary>
    [Table("XJobStatus")]
    public partial class XSTATUS : Record<XSTATUS>
    {
        [Key]
        public byte ID { get; set; }
        public string Code { get; set; }
        public bool Installed { get; set; }

        /// <summary>
        /// Stores the status; its code must be given and no other status may have it.
        /// </summary>
        public override OperationResponseList Save()
        {
            OperationResponseList result = new OperationResponseList();
            Code = (Code ?? "").Trim();
            if (Code.Length == 0 || List().Any(s => (ID == 0 || s.ID != ID) && string.Equals(s.Code, Code, StringComparison.OrdinalIgnoreCase)))
            {
                result.Add(true, "xStatus code '" + Code + "' is blank or used by another status");
            }
            else
            {
                result = base.Save();
            }
            return result;
        }
    }

    public partial class XSKILLS : Record<XSKILLS>
    {
        [Key]
        public byte ID { get; set; }
    }

    /// <summary>
    /// A time slot of SchedulePro; the client numbers it (TimeID).
    /// </summary>
    public partial class XTIME : Record<XTIME>
    {
        [Key]
        public byte TimeID { get; set; }
    }

    /// <summary>
    /// The SchedulePro material type (ScheduleProMaterialType.ID) of a product code.
    /// </summary>
    public partial class XMATPC : Record<XMATPC>
    {
        [Key]
        public string ProductCode { get; set; }
        public int MaterialTypeID { get; set; }

        public override OperationResponseList Save()
        {
            OperationResponseList result = new OperationResponseList();
            if (string.IsNullOrWhiteSpace(ProductCode))
            {
                result.Add(true, "A product code is needed");
            }
            else if (ScheduleProMaterialType.Get(MaterialTypeID) == null)
            {
                result.Add(true, "Material type " + MaterialTypeID + " was not found");
            }
            else
            {
                result = base.Save();
            }
            return result;
        }
    }

    /// <summary>
    /// A SchedulePro alert: order entry tells the scheduler that an order was job costed (JOBCOSTED) or voided
    /// (VOIDED), or that one of its lines was deleted (LINEDELETED) or had its quantity edited (QUANTITYEDITED).
    /// </summary>
    [Table("XBCOE")]
    public partial class XBCOE : Record<XBCOE>
    {
        public const string JOBCOSTED = "JOBCOSTED";
        public const string VOIDED = "VOIDED";
        public const string LINEDELETED = "LINEDELETED";
        public const string QUANTITYEDITED = "QUANTITYEDITED";

        [Key]
        public int SeqNum { get; set; }
        public string Username { get; set; }
        public Date AlertDate { get; set; }
        public string AlertType { get; set; }
        public string OrderNumber { get; set; }
        public int LineNumber { get; set; }
        public string Message { get; set; }

        /// <summary>
        /// Stores the alert (no user: the caller's; no date: today), with its type in capitals and its order's full number.
        /// </summary>
        public override OperationResponseList Save()
        {
            Username = string.IsNullOrWhiteSpace(Username) ? DbLogon.Username : Username;
            AlertDate = AlertDate ?? Date.Now;
            AlertType = (AlertType ?? "").Trim().ToUpperInvariant();
            OrderNumber = string.IsNullOrWhiteSpace(OrderNumber) ? OrderNumber : XJob.Number(OrderNumber);
            return base.Save();
        }

        /// <summary>
        /// Deletes every alert of the orders that have a JOBCOSTED alert; gives how many.
        /// </summary>
        public static Tuple<OperationResponseList, int> DeleteForJobCostedOrders()
        {
            List<string> orders = Orders(JOBCOSTED);
            return Tuple.Create(new OperationResponseList(), DeleteAlerts(a => orders.Contains(a.OrderNumber)));
        }

        /// <summary>
        /// Deletes the jobs and the alerts of the orders that have a VOIDED alert; gives how many alerts and jobs.
        /// </summary>
        public static Tuple<OperationResponseList, int, int> DeleteJobsAndAlertsForVoidedOrders()
        {
            List<string> orders = Orders(VOIDED);
            List<XJob> jobs = XJob.List().Where(j => orders.Contains(j.OrderNumber)).ToList();
            jobs.ForEach(j => j.Delete());
            return Tuple.Create(new OperationResponseList(), DeleteAlerts(a => orders.Contains(a.OrderNumber)), jobs.Count);
        }

        /// <summary>
        /// Takes the order lines of the LINEDELETED alerts off their jobs and deletes those lines' alerts; gives how
        /// many alerts and job lines.
        /// </summary>
        public static Tuple<OperationResponseList, int, int> DeleteJobLinesAndAlertsForDeletedOrderLines()
        {
            List<XBCOE> deleted = List().Where(a => a.AlertType == LINEDELETED).ToList();
            OperationResponseList result = new OperationResponseList();
            int lines = 0;
            foreach (XJob job in XJob.List())
            {
                int removed = job.Lines.RemoveAll(l => deleted.Any(a => a.OrderNumber == job.OrderNumber && a.LineNumber == l.LineNumber));
                if (removed > 0)
                {
                    result.AddResults(job.Save());
                    lines += removed;
                }
            }
            return Tuple.Create(result, DeleteAlerts(a => deleted.Any(d => d.OrderNumber == a.OrderNumber && d.LineNumber == a.LineNumber)), lines);
        }

        /// <summary>
        /// Gives the job lines of each QUANTITYEDITED alert's order line that line's quantity now, and deletes those
        /// alerts; gives how many alerts and job lines.
        /// </summary>
        public static Tuple<OperationResponseList, int, int> UpdateScheduledQuantityForEditedQuantityAlerts()
        {
            List<XBCOE> edited = List().Where(a => a.AlertType == QUANTITYEDITED).ToList();
            OperationResponseList result = new OperationResponseList();
            int lines = 0;
            foreach (XJob job in XJob.List())
            {
                LegacyOrder order = LegacyOrder.Get(job.OrderNumber);
                List<XJobLine> changed = job.Lines.Where(l => order != null && edited.Any(a => a.OrderNumber == job.OrderNumber && a.LineNumber == l.LineNumber)
                    && order.Lines.Any(o => o.LineNumber == l.LineNumber && o.Quantity != l.Quantity)).ToList();
                changed.ForEach(l => l.Quantity = order.Lines.First(o => o.LineNumber == l.LineNumber).Quantity);
                if (changed.Count > 0)
                {
                    result.AddResults(job.Save());
                    lines += changed.Count;
                }
            }
            return Tuple.Create(result, DeleteAlerts(a => edited.Any(e => e.SeqNum == a.SeqNum)), lines);
        }

        private static List<string> Orders(string alertType)
        {
            return List().Where(a => a.AlertType == alertType).Select(a => a.OrderNumber).Distinct().ToList();
        }

        private static int DeleteAlerts(Func<XBCOE, bool> which)
        {
            List<XBCOE> alerts = List().Where(which).ToList();
            alerts.ForEach(a => a.Delete());
            return alerts.Count;
        }
    }
}
