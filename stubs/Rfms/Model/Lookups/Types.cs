// Stand-in for the RFMS library (Rfms.Model.Lookups): the type lists (remark, appointment, task, service, contract and
// user order types, time slots, job statuses, estimate print groups, paperless document types).
using Rfms.Model.Common;
using Rfms.Model.Common.Attachments;
using System.ComponentModel.DataAnnotations;

namespace Rfms.Model.Lookups
{
    public class RemarkType : Record<RemarkType>, ISecured
    {
        [Key]
        public string Code { get; set; }
        public string Security { get; set; }
    }

    public class AppointmentType : Record<AppointmentType>, ISecured
    {
        [Key]
        public string Code { get; set; }
        public string Security { get; set; }
    }

    public class TaskType : Record<TaskType>, ISecured
    {
        [Key]
        public string Code { get; set; }
        public string Security { get; set; }
    }

    public class ServiceType : Record<ServiceType>, ISecured
    {
        [Key]
        public string Code { get; set; }
        public string Security { get; set; }
    }

    public class ContractType : Record<ContractType>, ISecured
    {
        [Key]
        public string Code { get; set; }
        public string Security { get; set; }
    }

    public class UserOrderType : Record<UserOrderType>, ISecured
    {
        [Key]
        public string Code { get; set; }
        public string Security { get; set; }
    }

    public class TimeSlot : Record<TimeSlot>, ISecured
    {
        [Key]
        public int SeqNum { get; set; }
        public string Security { get; set; }
    }

    public class EstimatePrintGroup : Record<EstimatePrintGroup>
    {
        [Key]
        public int SeqNum { get; set; }
    }

    /// <summary>
    /// A kind of paperless document of one picture group; IsDefault marks the group's default.
    /// </summary>
    public class PaperlessDocumentType : Record<PaperlessDocumentType>
    {
        [Key]
        public int SeqNum { get; set; }
        public string Description { get; set; }
        public PictureGroups Group { get; set; }
        public bool IsDefault { get; set; }
    }
}
