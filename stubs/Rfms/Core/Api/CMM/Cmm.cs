// Stand-in for the RFMS library (Rfms.Core.Api.CMM): the customer records of CMM (ups/leads, appointments, tasks, remarks).
using Rfms.Model;
using Rfms.Model.Flags;
using Rfms.Model.Types;
using System.ComponentModel.DataAnnotations;

namespace Rfms.Core.Api.CMM
{
    /// <summary>
    /// What ups, appointments and tasks share: the customer they are for, their branch, their date, and whether
    /// they are completed or cancelled (the queries filter on these).
    /// </summary>
    public abstract class CmmRecord<T> : Record<T> where T : CmmRecord<T>
    {
        [Key]
        public int SeqNum { get; set; }
        public int CustSeqNum { get; set; }
        public string Branch { get; set; }
        public Date Date { get; set; }
        public bool Completed { get; set; }
        public bool Cancelled { get; set; }
    }

    /// <summary>
    /// A lead; OrderNumber is the order or quote saved with it.
    /// </summary>
    public partial class Up : CmmRecord<Up>
    {
        public string OrderNumber { get; set; }
    }

    public partial class Appointment : CmmRecord<Appointment>
    {
    }

    public partial class Task : CmmRecord<Task>
    {
    }

    /// <summary>
    /// A remark on the record that SourceTable and SourceSeqNum name; a PRIVATE one is seen only by its Username.
    /// </summary>
    public partial class Remark : Record<Remark>
    {
        [Key]
        public int SeqNum { get; set; }
        public SourceDestinationTable SourceTable { get; set; }
        public int SourceSeqNum { get; set; }
        public string Text { get; set; }
        public string RemarkType { get; set; }
        public bool OneTime { get; set; }
        public bool Permanent { get; set; }
        public ViewingRights ViewingRights { get; set; }
        public string Username { get; set; }
    }
}
