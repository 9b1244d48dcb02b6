// Stand-in for the RFMS library (Rfms.Model.Composite): SchedulePro's crews, depots, jobs and material types as the
// model API works with them. A crew is a row of the XCrew table and a job a row of the XJob table, the records the
// legacy API keeps (Rfms.Core.Api.SchedulePro), so both APIs see the same crews and jobs. A crew's CrewName is the
// legacy key: it must be given and be the crew's own.
using Newtonsoft.Json;
using Rfms.Core.Api.SchedulePro;
using Rfms.Database;
using Rfms.JsonModel.Legacy;
using Rfms.Locking;
using Rfms.Model.Common;
using Rfms.Model.Flags;
using Rfms.Model.Types;
using Rfms.Utility;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;

namespace Rfms.Model.Composite
{
    /// <summary>
    /// An installer crew, based at a depot, that installs Capacity (units of job line quantity) a day.
    /// </summary>
    [Table("XCrew")]
    public partial class ScheduleProCrew : Record<ScheduleProCrew>, ISecured
    {
        [Key]
        public int SeqNum { get; set; }
        public string CrewName { get; set; }
        public string Security { get; set; }
        public string Depot { get; set; }
        public string CapacityType { get; set; }
        public double Capacity { get; set; }

        /// <summary>
        /// Loaded on request, not stored: the crew's jobs.
        /// </summary>
        public List<XJob> Jobs { get; set; }

        /// <summary>
        /// Loaded on request, not stored: the crew's lock, held by the caller (null when another user holds it).
        /// </summary>
        public LockEntry LockEntry { get; set; }

        /// <summary>
        /// The crew; loadCollections: with its jobs (loadRelatedCollections: with their lines); lockModels: locked for
        /// the caller. A lock the caller holds is given back whatever ownLock says (RecordLocking.Lock).
        /// </summary>
        public static ScheduleProCrew Get(int seqNum, bool loadCollections = false, bool loadRelatedCollections = false, bool lockModels = false, bool ownLock = false)
        {
            ScheduleProCrew crew = Record<ScheduleProCrew>.Get(seqNum);
            if (crew != null && loadCollections)
            {
                crew.Jobs = XJob.List().Where(j => j.HasCrew(crew.CrewName)).ToList();
                crew.Jobs.ForEach(j => j.Lines = loadRelatedCollections ? j.Lines : new List<XJobLine>());
            }
            if (crew != null && lockModels)
            {
                crew.LockEntry = RecordLocking.Lock(crew).LockEntry;
            }
            return crew;
        }

        /// <summary>
        /// The crews the caller may see (see User.Secure).
        /// </summary>
        public static List<ScheduleProCrew> List(bool requireSecurity)
        {
            return User.Secure(List(), requireSecurity).OrderBy(c => c.CrewName).ToList();
        }

        public override OperationResponseList Save()
        {
            OperationResponseList result = new OperationResponseList();
            CrewName = (CrewName ?? "").Trim();
            if (CrewName.Length == 0 || List().Any(c => (SeqNum == 0 || c.SeqNum != SeqNum) && string.Equals(c.CrewName, CrewName, StringComparison.OrdinalIgnoreCase)))
            {
                result.Add(true, "Crew name '" + CrewName + "' is blank or used by another crew");
            }
            else
            {
                List<XJob> jobs = Jobs;
                LockEntry lockEntry = LockEntry;
                Jobs = null;
                LockEntry = null;
                result = base.Save();
                Jobs = jobs;
                LockEntry = lockEntry;
            }
            return result;
        }

        /// <summary>
        /// Deletes the crew; one that jobs are given to is kept.
        /// </summary>
        public override OperationResponseList Delete()
        {
            OperationResponseList result = new OperationResponseList();
            if (XJob.List().Any(j => j.HasCrew(CrewName)))
            {
                result.Add(true, "Crew " + CrewName + " has jobs");
            }
            else
            {
                result = base.Delete();
            }
            return result;
        }
    }

    /// <summary>
    /// A depot: the crews whose Depot is its Name are based there.
    /// </summary>
    public partial class ScheduleProDepot : Record<ScheduleProDepot>
    {
        [Key]
        public int SeqNum { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// Loaded on request, not stored: the crews based at the depot.
        /// </summary>
        public List<ScheduleProCrew> Crews { get; set; }

        /// <summary>
        /// Loaded on request, not stored: the jobs of the depot's crews that are not installed.
        /// </summary>
        public List<XJob> ActiveJobs { get; set; }

        public static ScheduleProDepot Get(int seqNum, bool loadCollections = false, bool loadActiveJobs = false)
        {
            ScheduleProDepot depot = Record<ScheduleProDepot>.Get(seqNum);
            List<ScheduleProCrew> crews = (depot == null) ? null : ScheduleProCrew.List().Where(c => string.Equals((c.Depot ?? "").Trim(), (depot.Name ?? "").Trim(), StringComparison.OrdinalIgnoreCase)).ToList();
            if (depot != null && loadCollections)
            {
                depot.Crews = crews;
            }
            if (depot != null && loadActiveJobs)
            {
                List<XJobStatus> statuses = XJobStatus.List();
                depot.ActiveJobs = XJob.List().Where(j => crews.Any(c => j.HasCrew(c.CrewName)) && !j.IsInstalled(statuses)).ToList();
            }
            return depot;
        }

        public override OperationResponseList Save()
        {
            List<ScheduleProCrew> crews = Crews;
            List<XJob> activeJobs = ActiveJobs;
            Crews = null;
            ActiveJobs = null;
            OperationResponseList result = base.Save();
            Crews = crews;
            ActiveJobs = activeJobs;
            return result;
        }

        /// <summary>
        /// Reads the depot again as stored.
        /// </summary>
        public void Refresh()
        {
            Utilities.Populate(Record<ScheduleProDepot>.Get(SeqNum), this);
        }
    }

    /// <summary>
    /// A warning about a job (a line already scheduled on another job); the client overrides it to save anyway.
    /// </summary>
    public partial class JobCheck
    {
        public string Message { get; set; }
        public bool Override { get; set; }
    }

    /// <summary>
    /// A SchedulePro job: a stored XJob, locked as itself or, with LockOrder, as its order.
    /// </summary>
    public partial class ScheduleProJob : XJob
    {
        public ScheduleProJob()
        {
        }

        /// <summary>
        /// The stored job; loadCollections: with its lines and times; loadRelatedCollections: with the notes of the
        /// job and of its lines.
        /// </summary>
        public ScheduleProJob(XJOBHDR header, bool loadCollections, bool loadRelatedCollections)
        {
            Read(XJob.Get(header.JobSeqNum));
            if (!loadCollections)
            {
                Lines = new List<XJobLine>();
                WorkTimes.Clear();
                ReconciledTimes.Clear();
                InstallerTimes.Clear();
            }
            if (!loadRelatedCollections)
            {
                Notes.Clear();
                Lines.ForEach(l => l.Notes.Clear());
            }
        }

        /// <summary>
        /// A new job for the lines of an order (order 5 is O000005), in the customer's name.
        /// </summary>
        public ScheduleProJob(int headerSeqNum, List<int> lineSeqNums)
        {
            OrderNumber = Order.Format(Order.ORDER_PREFIX, headerSeqNum);
            LegacyOrder order = LegacyOrder.Get(OrderNumber);
            LegacyCustomer customer = (order == null) ? null : LegacyCustomer.Get(order.CustSeqNum);
            FirstName = (customer == null) ? null : customer.FirstName;
            LastName = (customer == null) ? null : customer.LastName;
            foreach (int lineNumber in lineSeqNums)
            {
                LegacyOrderLine line = (order == null) ? null : order.Lines.FirstOrDefault(l => l.LineNumber == lineNumber);
                Lines.Add((line == null) ? new XJobLine { LineNumber = lineNumber } : new XJobLine { LineNumber = lineNumber, ItemNumber = line.ItemNumber, Description = line.Description, Quantity = line.Quantity });
            }
        }

        [JsonIgnore]
        public int JobID
        {
            get
            {
                return JobSeqNum;
            }
        }

        /// <summary>
        /// True: the job's lock is its order's (see Header.ToLockEntry).
        /// </summary>
        [JsonIgnore]
        public bool LockOrder { get; set; }

        /// <summary>
        /// Not stored: the warnings of the last save that checked them, as the client sends them back (Override).
        /// </summary>
        public List<JobCheck> JobChecks { get; set; }

        public static ScheduleProJob Get(int jobID)
        {
            XJob job = XJob.Get(jobID);
            return (job == null) ? null : Utilities.ConvertType<ScheduleProJob>(job, null);
        }

        /// <summary>
        /// The numbers of the order's lines that jobs other than exceptJobSeqNum hold.
        /// </summary>
        public static List<int> ScheduledLines(string orderNumber, int exceptJobSeqNum)
        {
            return XJob.List().Where(j => j.JobSeqNum != exceptJobSeqNum && j.OrderNumber == orderNumber).SelectMany(j => j.Lines).Select(l => l.LineNumber).ToList();
        }

        /// <summary>
        /// Puts the lines of the orders that no job holds yet on a new unassigned job each, on lastJobdte (none:
        /// unscheduled); gives how many orders were scheduled. Nothing is scheduled when an order is not stored.
        /// </summary>
        public static Tuple<OperationResponseList, int> BatchSchedule(List<int> orderSeqNums, Date lastJobdte)
        {
            OperationResponseList result = new OperationResponseList();
            int count = 0;
            foreach (int seqNum in orderSeqNums.Where(n => LegacyOrder.Get(Order.Format(Order.ORDER_PREFIX, n)) == null))
            {
                result.Add(true, "Order " + Order.Format(Order.ORDER_PREFIX, seqNum) + " was not found");
            }
            foreach (int seqNum in result.IsError ? new List<int>() : orderSeqNums.Distinct())
            {
                string number = Order.Format(Order.ORDER_PREFIX, seqNum);
                List<int> scheduled = ScheduledLines(number, 0);
                List<int> lines = LegacyOrder.Get(number).Lines.Select(l => l.LineNumber).Where(n => !scheduled.Contains(n)).ToList();
                if (lines.Count > 0)
                {
                    ScheduleProJob job = new ScheduleProJob(seqNum, lines);
                    job.ScheduledDate = lastJobdte ?? new Date(Date.BLANK);
                    OperationResponseList saved = job.Save(false);
                    result.AddResults(saved);
                    count += saved.IsError ? 0 : 1;
                }
            }
            return Tuple.Create(result, count);
        }

        /// <summary>
        /// Stores the job (see XJob.Save) when its lines are its order's; checkWarnings: not while a line is on another
        /// job, unless the client overrode that warning (JobChecks).
        /// </summary>
        public override OperationResponseList Save(bool checkWarnings)
        {
            OperationResponseList result = new OperationResponseList();
            LegacyOrder order = LegacyOrder.Get(Number(OrderNumber));
            foreach (XJobLine line in (order == null) ? new List<XJobLine>() : Lines.Where(l => !order.Lines.Any(o => o.LineNumber == l.LineNumber)))
            {
                result.Add(true, "Line " + line.LineNumber + " is not on order " + order.OrderNumber);
            }
            if (checkWarnings && order != null && !result.IsError)
            {
                List<int> scheduled = ScheduledLines(order.OrderNumber, JobSeqNum);
                List<JobCheck> checks = Lines.Where(l => scheduled.Contains(l.LineNumber)).Select(l => new JobCheck { Message = "Line " + l.LineNumber + " of " + order.OrderNumber + " is already scheduled" }).ToList();
                checks.ForEach(c => c.Override = JobChecks != null && JobChecks.Any(j => j.Override && j.Message == c.Message));
                JobChecks = checks;
                if (checks.Any(c => !c.Override))
                {
                    result.Add(true, "The job has warnings");
                }
            }
            if (!result.IsError)
            {
                List<JobCheck> jobChecks = JobChecks;
                JobChecks = null;
                result = Save();
                JobChecks = jobChecks;
            }
            return result;
        }

        /// <summary>
        /// Reads the job again as stored.
        /// </summary>
        public void Refresh()
        {
            Read(XJob.Get(JobSeqNum));
        }

        public override LockEntry ToLockEntry()
        {
            return LockOrder ? LockEntry.For(OrderTypeFlag.NONE, OrderNumber, 0) : base.ToLockEntry();
        }

        private void Read(XJob job)
        {
            JsonConvert.PopulateObject(JsonConvert.SerializeObject(job), this, new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace });
        }
    }

    /// <summary>
    /// A SchedulePro material type (carpet, vinyl, ...); XMATPC gives the product codes of each.
    /// </summary>
    public partial class ScheduleProMaterialType : Record<ScheduleProMaterialType>
    {
        [Key]
        public int ID { get; set; }
        public string Description { get; set; }

        public static List<ScheduleProMaterialType> BulkLoad()
        {
            return List().OrderBy(m => m.ID).ToList();
        }
    }
}
