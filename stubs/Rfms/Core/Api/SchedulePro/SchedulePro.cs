// Stand-in for the RFMS library (Rfms.Core.Api.SchedulePro): SchedulePro's jobs and alerts.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Rfms.Core.Api.SchedulePro.InstallerPro.WorkTime;
using Rfms.JsonModel.Legacy;
using Rfms.Model;
using Rfms.Model.Composite;
using Rfms.Model.Types;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace Rfms.Core.Api.SchedulePro
{
    /// <summary>
    /// An installation job: lines of an order given to a crew (none: unassigned) from ScheduledDate through EndDate
    /// (blank: unscheduled; no EndDate: one day), with the crew's times and the notes.
    /// </summary>
    [JsonObject(ItemNullValueHandling = NullValueHandling.Ignore)]
    public partial class XJob : Record<XJob>
    {
        [Key]
        public int JobSeqNum { get; set; }
        public string OrderNumber { get; set; }
        public string CrewName { get; set; }
        public Date ScheduledDate { get; set; } = new Date(Date.BLANK);
        public Date EndDate { get; set; }
        public int Timeslot { get; set; }
        public string Status { get; set; } = "";
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public List<XJobLine> Lines { get; set; } = new List<XJobLine>();
        public List<XJobNote> Notes { get; set; } = new List<XJobNote>();
        public List<JobTime> WorkTimes { get; set; } = new List<JobTime>();
        public List<JobTime> ReconciledTimes { get; set; } = new List<JobTime>();
        public List<Hours> InstallerTimes { get; set; } = new List<Hours>();

        [JsonIgnore]
        public Date LastDate
        {
            get
            {
                return (EndDate != null && EndDate.CompareTo(ScheduledDate) > 0) ? EndDate : ScheduledDate;
            }
        }

        /// <summary>
        /// An order number as stored: a client may leave off an order's letter and zeros.
        /// </summary>
        public static string Number(string orderNumber)
        {
            return Order.IsInvoice(orderNumber) ? Order.GetInvoiceNumber(orderNumber) : (orderNumber ?? "").Trim().ToUpperInvariant();
        }

        public bool HasCrew(string crewName)
        {
            return !string.IsNullOrWhiteSpace(CrewName) && string.Equals(CrewName.Trim(), (crewName ?? "").Trim(), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// True for the order's jobs: equal asks for that order, else for every order number holding the text.
        /// </summary>
        public bool IsForOrder(string orderNumber, bool equal)
        {
            string number = OrderNumber ?? "";
            return equal ? string.Equals(number, Number(orderNumber), StringComparison.OrdinalIgnoreCase) : number.IndexOf((orderNumber ?? "").Trim(), StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// True when the job's days meet the range; a null or blank bound is open.
        /// </summary>
        public bool Within(Date from, Date to)
        {
            return (from == null || from.IsBlank || LastDate.CompareTo(from) >= 0) && (to == null || to.IsBlank || ScheduledDate.CompareTo(to) <= 0);
        }

        public bool IsInstalled(List<XJobStatus> statuses)
        {
            return statuses.Any(s => s.Installed && string.Equals(s.Code, Status, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The job as an installer's reply shows it: the notes of the kind asked for and, unless all event times are
        /// asked for, each crew's last work time of each type.
        /// </summary>
        public XJob ForInstaller(InstallerNotes installerNotes, bool includeAllEvents)
        {
            Notes = Notes.Where(n => installerNotes == InstallerNotes.ALL || n.NoteType == installerNotes).ToList();
            foreach (XJobLine line in Lines)
            {
                line.Notes = line.Notes.Where(n => installerNotes == InstallerNotes.ALL || n.NoteType == installerNotes).ToList();
            }
            if (!includeAllEvents)
            {
                WorkTimes = WorkTimes.GroupBy(t => new { t.Type, Crew = (t.CrewName ?? "").ToUpperInvariant() })
                    .Select(g => g.OrderBy(t => (t.WorkDate ?? new Date(Date.BLANK)).Value + (t.WorkTime ?? new Time("")).Value).Last()).ToList();
            }
            return this;
        }

        /// <summary>
        /// Stores the job of a stored order, with a known crew or none; new lines and installer times are numbered
        /// after the last of all jobs, as a line note or a time names them without their job.
        /// </summary>
        public override OperationResponseList Save()
        {
            OperationResponseList result = new OperationResponseList();
            OrderNumber = Number(OrderNumber);
            if (!Order.IsInvoice(OrderNumber) || LegacyOrder.Get(OrderNumber) == null)
            {
                result.Add(true, "Order was not found");
            }
            if (!string.IsNullOrWhiteSpace(CrewName) && XCrew.Get(CrewName) == null)
            {
                result.Add(true, "Crew was not found");
            }
            if (!result.IsError)
            {
                List<XJob> jobs = List().Where(j => j.JobSeqNum != JobSeqNum).Concat(new[] { this }).ToList();
                int lastLine = jobs.SelectMany(j => j.Lines).Max(l => (int?)l.JobLineNum) ?? 0;
                foreach (XJobLine line in Lines.Where(l => l.JobLineNum == 0))
                {
                    line.JobLineNum = ++lastLine;
                }
                int lastTime = jobs.SelectMany(j => j.InstallerTimes).Max(h => (int?)h.SeqNum) ?? 0;
                foreach (Hours hours in InstallerTimes.Where(h => h.SeqNum == 0))
                {
                    hours.SeqNum = ++lastTime;
                }
                result = base.Save();
            }
            return result;
        }
    }

    /// <summary>
    /// A line of a job: the order line (LineNumber) and the hours the crew gives it.
    /// </summary>
    [JsonObject(ItemNullValueHandling = NullValueHandling.Ignore)]
    public class XJobLine
    {
        [JsonExtensionData]
        private IDictionary<string, JToken> _fields = new Dictionary<string, JToken>();

        public int JobLineNum { get; set; }
        public int LineNumber { get; set; }
        public string ItemNumber { get; set; }
        public string Description { get; set; }
        public double Quantity { get; set; }
        public double Hours { get; set; }
        public List<XJobNote> Notes { get; set; } = new List<XJobNote>();
    }

    public class XJobNote
    {
        public string LogType { get; set; }
        public string Message { get; set; }
        public InstallerNotes NoteType { get; set; }
        public string Username { get; set; }
        public Date Entered { get; set; }
    }

    /// <summary>
    /// A status a job may be given; an Installed one marks the job installed.
    /// </summary>
    public partial class XJobStatus : Record<XJobStatus>
    {
        [Key]
        public string Code { get; set; }
        public bool Installed { get; set; }
    }

    /// <summary>
    /// A job without its lines, times and notes, as the lists give it.
    /// </summary>
    public class LightweightJob
    {
        public LightweightJob(XJob job)
        {
            JobSeqNum = job.JobSeqNum;
            OrderNumber = job.OrderNumber;
            CrewName = job.CrewName;
            ScheduledDate = job.ScheduledDate;
            EndDate = job.EndDate;
            Timeslot = job.Timeslot;
            Status = job.Status;
            FirstName = job.FirstName;
            LastName = job.LastName;
        }

        public int JobSeqNum { get; set; }
        public string OrderNumber { get; set; }
        public string CrewName { get; set; }
        public Date ScheduledDate { get; set; }
        public Date EndDate { get; set; }
        public int Timeslot { get; set; }
        public string Status { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
    }

    /// <summary>
    /// A SchedulePro alert for a user on a day.
    /// </summary>
    public partial class XBCOE : Record<XBCOE>
    {
        [Key]
        public int SeqNum { get; set; }
        public string Username { get; set; }
        public Date AlertDate { get; set; }
    }
}
