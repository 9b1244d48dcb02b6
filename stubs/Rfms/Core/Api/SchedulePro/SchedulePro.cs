// Stand-in for the RFMS library (Rfms.Core.Api.SchedulePro): SchedulePro's jobs and alerts.
using Rfms.Model;
using System.ComponentModel.DataAnnotations;

namespace Rfms.Core.Api.SchedulePro
{
    public partial class XJob : Record<XJob>
    {
        [Key]
        public int JobSeqNum { get; set; }
    }

    public partial class XBCOE : Record<XBCOE>
    {
        [Key]
        public int SeqNum { get; set; }
    }
}
