// Stand-in for the RFMS library (Rfms.Core.Api.CMM): the customer records of CMM (ups/leads, appointments, tasks, remarks).
using Rfms.Model;
using System.ComponentModel.DataAnnotations;

namespace Rfms.Core.Api.CMM
{
    public partial class Up : Record<Up>
    {
        [Key]
        public int SeqNum { get; set; }
    }

    public partial class Appointment : Record<Appointment>
    {
        [Key]
        public int SeqNum { get; set; }
    }

    public partial class Task : Record<Task>
    {
        [Key]
        public int SeqNum { get; set; }
    }

    public partial class Remark : Record<Remark>
    {
        [Key]
        public int SeqNum { get; set; }
    }
}
