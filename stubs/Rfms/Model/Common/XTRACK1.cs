// Stand-in for the RFMS library (Rfms.Model.Common): a SchedulePro tracking (xTRACK1) setup record.
using Rfms.Model;
using System.ComponentModel.DataAnnotations;

namespace Rfms.Model.Common
{
    public partial class XTRACK1 : Record<XTRACK1>
    {
        [Key]
        public byte ID { get; set; }
    }
}
