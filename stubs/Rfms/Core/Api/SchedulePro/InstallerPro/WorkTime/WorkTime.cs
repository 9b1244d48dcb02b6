// Stand-in for the RFMS library (Rfms.Core.Api.SchedulePro.InstallerPro.WorkTime): the time an installer crew works on a job.
namespace Rfms.Core.Api.SchedulePro.InstallerPro.WorkTime
{
    public enum InstallerNotes
    {
        BOM_SERVICES
    }

    public enum JobTimeType
    {
        INSTALL
    }

    public partial class Hours
    {
    }
}
