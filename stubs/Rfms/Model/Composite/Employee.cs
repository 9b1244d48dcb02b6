// Stand-in for the RFMS library (Rfms.Model.Composite): a worker as payroll keeps it (a row of the Personnel table,
// as Rfms.Model.Common.PersonnelManagement.Personnel is), and a line of a SchedulePro job as it is posted to providers.
using Rfms.Database;
using Rfms.Model.Interfaces;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Rfms.Model.Composite
{
    [Table("Personnel")]
    public partial class Employee : Record<Employee>, IEmployee
    {
        [Key]
        public int SeqNum { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public int DeptSeqNum { get; set; }
        public double PayRate { get; set; }
        public bool Inactive { get; set; }

        /// <summary>
        /// A worker with pay history is kept unless usage is ignored.
        /// </summary>
        public override OperationResponseList Delete(bool ignoreUsage)
        {
            OperationResponseList result = new OperationResponseList();
            if (!ignoreUsage && DbLogon.IsUsed("PayHistory", "PersonnelSeqNum", SeqNum))
            {
                result.Add(true, "Worker " + SeqNum + " has pay history and was kept");
                return result;
            }
            return Delete();
        }
    }

    /// <summary>
    /// A line (JobLineNum) of a SchedulePro job (JobSeqNum).
    /// </summary>
    public partial class ScheduleProLine
    {
        public int JobSeqNum { get; set; }
        public int JobLineNum { get; set; }
    }
}

namespace Rfms.Model.Interfaces
{
    public interface IEmployee
    {
        int SeqNum { get; set; }
        string FirstName { get; set; }
        string LastName { get; set; }
        int DeptSeqNum { get; set; }
        double PayRate { get; set; }
        bool Inactive { get; set; }
    }
}
