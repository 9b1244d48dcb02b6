// Stand-in for the RFMS library (Rfms.Model.BusinessLogic.SchedulePro): the capacity of SchedulePro's crews, day by
// day: what a crew installs a day (ScheduleProCrew.Capacity) against the job line quantity its jobs give it that day
// (a job over several days gives each day its share).
using Rfms.Core.Api.SchedulePro;
using Rfms.Model.Composite;
using Rfms.Model.Find;
using Rfms.Model.Types;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rfms.Model.BusinessLogic.SchedulePro
{
    public partial class ScheduleProCapacity
    {
        public Date Date { get; set; }
        public string CrewName { get; set; }
        public string Depot { get; set; }
        public string CapacityType { get; set; }
        public double Capacity { get; set; }
        public double Scheduled { get; set; }
        public double Available { get; set; }

        /// <summary>
        /// A row per day of the range and crew: the crews based at the depot crewId (null: any), of the name crewName
        /// (null: any) and of the capacityType ("ALL": any). None when the range is not a valid date range.
        /// </summary>
        public static List<ScheduleProCapacity> Get(string crewId, string crewName, ValueRange<Date> dateRange, string capacityType)
        {
            List<ScheduleProCapacity> rows = new List<ScheduleProCapacity>();
            if (!ValueRange<Date>.ValidateDateRange(dateRange).IsError)
            {
                List<ScheduleProCrew> crews = ScheduleProCrew.List().Where(c => Matches(crewId, c.Depot) && Matches(crewName, c.CrewName)
                    && (string.Equals(capacityType, "ALL", StringComparison.OrdinalIgnoreCase) || Matches(capacityType, c.CapacityType))).OrderBy(c => c.CrewName).ToList();
                List<XJob> jobs = XJob.List();
                for (Date day = dateRange.From; day <= dateRange.To; day = day.AddDays(1))
                {
                    foreach (ScheduleProCrew crew in crews)
                    {
                        double scheduled = jobs.Where(j => j.HasCrew(crew.CrewName) && j.Within(day, day)).Sum(j => j.Lines.Sum(l => l.Quantity) / ((j.LastDate.Value - j.ScheduledDate.Value).Days + 1));
                        rows.Add(new ScheduleProCapacity { Date = day, CrewName = crew.CrewName, Depot = crew.Depot, CapacityType = crew.CapacityType, Capacity = crew.Capacity, Scheduled = Math.Round(scheduled, 2), Available = Math.Round(crew.Capacity - scheduled, 2) });
                    }
                }
            }
            return rows;
        }

        private static bool Matches(string wanted, string value)
        {
            return wanted == null || string.Equals(wanted.Trim(), (value ?? "").Trim(), StringComparison.OrdinalIgnoreCase);
        }
    }
}
