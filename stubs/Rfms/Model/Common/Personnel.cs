// Stand-in for the RFMS library (Rfms.Model.Common): payroll's workers, departments, deductions and pay.
// A worker is a row of the Personnel table (the legacy API's personnel list); Personnel, PersonnelMulti and Employee
// (Rfms.Model.Composite) are views of that row. The stand-in database keeps the others in tables of their names.
using Rfms.BusinessLogic.Payroll.PreparePay;
using Rfms.Database;
using Rfms.Model.Common.Payroll;
using Rfms.Model.Common.PersonnelManagement;
using Rfms.Model.Find;
using Rfms.Model.GridDataSources;
using Rfms.Model.Types;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;

namespace Rfms.Model.Common
{
    public partial class PersonnelDept : Record<PersonnelDept>
    {
        [Key]
        public int SeqNum { get; set; }
        public string Description { get; set; }
        public bool Inactive { get; set; }

        public static List<PersonnelDept> GetAll()
        {
            return List().OrderBy(d => d.SeqNum).ToList();
        }

        /// <summary>
        /// A department with workers in it is kept unless usage is ignored.
        /// </summary>
        public override OperationResponseList Delete(bool ignoreUsage)
        {
            OperationResponseList result = new OperationResponseList();
            if (!ignoreUsage && DbLogon.IsUsed("Personnel", "DeptSeqNum", SeqNum))
            {
                result.Add(true, "Department " + SeqNum + " has workers and was kept");
                return result;
            }
            return Delete();
        }
    }
}

namespace Rfms.Model.Common.PersonnelManagement
{
    /// <summary>
    /// A worker as payroll prepares its pay: PayRate is its pay for one pay period, YtdGross its gross pay this year.
    /// </summary>
    [Table("Personnel")]
    public partial class Personnel : Record<Personnel>
    {
        [Key]
        public int SeqNum { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public int DeptSeqNum { get; set; }
        public double PayRate { get; set; }
        public double YtdGross { get; set; }
        public bool Inactive { get; set; }

        /// <summary>
        /// The worker's first and last name; "" when there is no such worker.
        /// </summary>
        public static string NameOf(int seqNum)
        {
            Personnel worker = Get(seqNum);
            return (worker == null) ? "" : ((worker.FirstName ?? "") + " " + (worker.LastName ?? "")).Trim();
        }

        /// <summary>
        /// The active workers of the parameters' department (0: all).
        /// </summary>
        public static List<Personnel> Get(PreparePayParameters parameters)
        {
            return List().Where(w => w.SeqNum > 0 && !w.Inactive && (parameters.DeptSeqNum == 0 || w.DeptSeqNum == parameters.DeptSeqNum)).ToList();
        }

        /// <summary>
        /// Deletes the workers' prepared pay not yet paid by check that is dated from the period's end on.
        /// </summary>
        public static OperationResponseList ClearExistingPay(List<Personnel> workers, Date periodEndDate)
        {
            OperationResponseList result = new OperationResponseList(ModelOperation.Delete, true, workers);
            if (periodEndDate == null || periodEndDate.IsBlank)
            {
                result.Add(true, "A period end date was not given");
                return result;
            }
            List<PayHistory> cleared = PayHistory.List().Where(h => workers.Any(w => w.SeqNum == h.PersonnelSeqNum) && string.IsNullOrWhiteSpace(h.CheckNumber) && h.PayDate >= periodEndDate).ToList();
            foreach (PayHistory pay in cleared)
            {
                pay.Delete();
                Personnel worker = Get(pay.PersonnelSeqNum);
                if (pay.YtdAdjusted && worker != null)
                {
                    worker.YtdGross = Math.Round(worker.YtdGross - pay.Gross, 2);
                    worker.Save();
                }
            }
            result.Add(false, cleared.Count + " prepared pay records were cleared");
            return result;
        }

        /// <summary>
        /// True when the user has prepared pay dated on the day.
        /// </summary>
        public static bool DoesWorkerHaveMatchingPayDate(Date payDate, string userName)
        {
            return PayHistory.List().Any(h => payDate.Equals(h.PayDate) && string.Equals(h.PreparedBy, userName, StringComparison.OrdinalIgnoreCase));
        }
    }

    /// <summary>
    /// The department a worker is in.
    /// </summary>
    [Table("Personnel")]
    public partial class PersonnelMulti : Record<PersonnelMulti>
    {
        [Key]
        public int SeqNum { get; set; }
        public int DeptSeqNum { get; set; }

        public static PersonnelMulti GetByPersonnelSeqNum(int personnelSeqNum)
        {
            return Get(personnelSeqNum);
        }
    }

    /// <summary>
    /// A worker's local tax: Rate percent of gross pay.
    /// </summary>
    public partial class PersonnelLocal : Record<PersonnelLocal>
    {
        [Key]
        public int SeqNum { get; set; }
        public int PersonnelSeqNum { get; set; }
        public string Locality { get; set; }
        public double Rate { get; set; }

        public static PersonnelLocal GetByPersonnelSeqNum(int personnelSeqNum)
        {
            return List().FirstOrDefault(l => l.PersonnelSeqNum == personnelSeqNum);
        }
    }

    /// <summary>
    /// A worker's state tax: Rate percent of gross pay.
    /// </summary>
    public partial class PersonnelState : Record<PersonnelState>
    {
        [Key]
        public int SeqNum { get; set; }
        public int PersonnelSeqNum { get; set; }
        public string State { get; set; }
        public double Rate { get; set; }

        public static List<PersonnelState> GetByPersonnelSeqNum(int personnelSeqNum)
        {
            return List().Where(s => s.PersonnelSeqNum == personnelSeqNum).ToList();
        }

        public static List<PersonnelState> List(StateTaxRateFind find)
        {
            return List().Where(s => (find.PersonnelSeqNum == 0 || s.PersonnelSeqNum == find.PersonnelSeqNum) && (string.IsNullOrEmpty(find.State) || string.Equals(s.State, find.State, StringComparison.OrdinalIgnoreCase))).ToList();
        }
    }
}

namespace Rfms.Model.Common.Payroll
{
    /// <summary>
    /// An amount taken from a worker's pay each pay period.
    /// </summary>
    public partial class Deductions : Record<Deductions>
    {
        [Key]
        public int SeqNum { get; set; }
        public int PersonnelSeqNum { get; set; }
        public string Description { get; set; }
        public double Amount { get; set; }

        public static List<Deductions> List(DeductionFind find)
        {
            return List().Where(d => find.PersonnelSeqNum == 0 || d.PersonnelSeqNum == find.PersonnelSeqNum).ToList();
        }
    }

    /// <summary>
    /// A worker's pay on a pay date: prepared (no CheckNumber yet) or paid by check.
    /// </summary>
    public partial class PayHistory : Record<PayHistory>
    {
        [Key]
        public int SeqNum { get; set; }
        public int PersonnelSeqNum { get; set; }
        public Date PayDate { get; set; }
        public string CheckNumber { get; set; }
        public double Gross { get; set; }
        public double Deductions { get; set; }
        public double StateTax { get; set; }
        public double LocalTax { get; set; }
        public double Net { get; set; }
        public string PreparedBy { get; set; }
        public bool YtdAdjusted { get; set; }

        /// <summary>
        /// True when the check of the banking row paid a worker of the payee's name.
        /// </summary>
        public static bool IsPayrollCheck(BankingDataRow row, string payee)
        {
            string checkNumber = (row.CheckNumber ?? "").Trim();
            return checkNumber != "" && List().Any(h => string.Equals((h.CheckNumber ?? "").Trim(), checkNumber, StringComparison.OrdinalIgnoreCase)
                && string.Equals(Personnel.NameOf(h.PersonnelSeqNum), (payee ?? "").Trim(), StringComparison.OrdinalIgnoreCase));
        }
    }
}
