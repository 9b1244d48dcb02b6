// Stand-in for the RFMS library (Rfms.Core.Api.SchedulePro.InstallerPro.WorkTime): the time an installer crew works on a job.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Rfms.Model.Types;
using System.Collections.Generic;

namespace Rfms.Core.Api.SchedulePro.InstallerPro.WorkTime
{
    /// <summary>
    /// The kind of a job note; asked of a reply, the notes it shows (ALL: every kind).
    /// </summary>
    public enum InstallerNotes
    {
        BOM_SERVICES,
        INSTALLER,
        ALL
    }

    public enum JobTimeType
    {
        INSTALL
    }

    /// <summary>
    /// Hours a crew puts on a job; SeqNum numbers them across all jobs, as a change names it without its job.
    /// </summary>
    public partial class Hours
    {
        [JsonExtensionData]
        private IDictionary<string, JToken> _fields = new Dictionary<string, JToken>();

        public int SeqNum { get; set; }
        public string CrewName { get; set; }
        public Date WorkDate { get; set; }
        public double HoursWorked { get; set; }
    }

    /// <summary>
    /// A work time a crew posts on a job; a reconciled one runs from WorkTime to CompletedTime.
    /// </summary>
    public class JobTime
    {
        public JobTimeType Type { get; set; }
        public string CrewName { get; set; }
        public Date WorkDate { get; set; }
        public Time WorkTime { get; set; }
        public Time CompletedTime { get; set; }

        public double Hours
        {
            get
            {
                return (WorkTime == null || CompletedTime == null) ? 0 : (CompletedTime.Value - WorkTime.Value).TotalHours;
            }
        }
    }
}
