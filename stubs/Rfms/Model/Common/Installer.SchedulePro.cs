// Stand-in for the RFMS library (Rfms.Model.Common): the provider record of a SchedulePro line's crew.
using Rfms.Core.Api.SchedulePro;
using Rfms.Model.Composite;
using System;
using System.Linq;

namespace Rfms.Model.Common
{
    public partial class Installer
    {
        /// <summary>
        /// The provider (installer) of the crew that works the line's job: the installer of the crew's name, stored
        /// when it is not yet.
        /// </summary>
        public static Tuple<OperationResponseList, Installer> CreateProviderRecord(ScheduleProLine scheduleProLine)
        {
            OperationResponseList result = new OperationResponseList(ModelOperation.Create, true, null);
            XJob job = XJob.Get(scheduleProLine.JobSeqNum);
            Installer installer = null;
            if (job == null || !job.Lines.Any(l => l.JobLineNum == scheduleProLine.JobLineNum))
            {
                result.Add(true, "Schedule Pro line was not found");
            }
            else if (string.IsNullOrWhiteSpace(job.CrewName))
            {
                result.Add(true, "The job of the Schedule Pro line has no crew");
            }
            else
            {
                installer = List().FirstOrDefault(i => string.Equals((i.Name ?? "").Trim(), job.CrewName.Trim(), StringComparison.OrdinalIgnoreCase));
                if (installer == null)
                {
                    installer = new Installer { Name = job.CrewName.Trim() };
                    result.AddResults(installer.Save());
                    result.Add(false, "Provider record " + installer.SeqNum + " was created for " + installer.Name);
                }
                else
                {
                    result.Add(false, "Provider record " + installer.SeqNum + " of " + installer.Name + " is already stored");
                }
                result.Model = installer;
            }
            return new Tuple<OperationResponseList, Installer>(result, installer);
        }
    }
}
