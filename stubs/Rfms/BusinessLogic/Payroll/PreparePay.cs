// Stand-in for the RFMS library (Rfms.BusinessLogic.Payroll.PreparePay): preparing a payroll. Each active worker's
// pay for the pay date is computed from the stored worker (PayRate), its deductions and its state and local tax
// rates, and kept as unpaid pay history (PayHistory without a check number).
using Rfms.BusinessLogic.Payroll.PreparePay;
using Rfms.Database;
using Rfms.Model;
using Rfms.Model.Common.Payroll;
using Rfms.Model.Common.PersonnelManagement;
using Rfms.Model.Types;
using Rfms.Utility;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rfms.BusinessLogic.Payroll.PreparePay
{
    /// <summary>
    /// The workers of DeptSeqNum (0: all) are paid on PaidEndDate; a reset first clears their unpaid pay dated from
    /// PeriodEndDate on. AdjustYTD adds the pay to the workers' year-to-date gross. The stand-in posts no provider records.
    /// </summary>
    public partial class PreparePayParameters
    {
        public int DeptSeqNum { get; set; }
        public Date PeriodEndDate { get; set; }
        public Date PaidEndDate { get; set; }
        public bool AdjustYTD { get; set; }
        public bool IsOkToResetExistingPayDate { get; set; }
        public bool IsPostingProviderRecords { get; set; }
        public int ProviderPostOrder { get; set; }
    }

    /// <summary>
    /// A worker's prepared pay, with the worker's name.
    /// </summary>
    public partial class PreparePayroll : PayHistory
    {
        public string Name { get; set; }

        public static OperationResponseList Get(PreparePayParameters parameters)
        {
            return Get(Personnel.Get(parameters), parameters.AdjustYTD, parameters.PaidEndDate, parameters.IsPostingProviderRecords, parameters.ProviderPostOrder);
        }

        /// <summary>
        /// The workers' pay on the pay date: pay already prepared for the date is kept, the others' is prepared. The
        /// outcome's Model is the list of PreparePayroll.
        /// </summary>
        public static OperationResponseList Get(List<Personnel> workers, bool adjustYTD, Date payDate, bool postProviderRecords, int providerPostOrder)
        {
            List<PreparePayroll> prepared = new List<PreparePayroll>();
            OperationResponseList result = new OperationResponseList(ModelOperation.Create, true, prepared);
            if (payDate == null || payDate.IsBlank)
            {
                result.Add(true, "A pay date was not given");
                return result;
            }
            List<PayHistory> history = PayHistory.List();
            foreach (Personnel worker in workers)
            {
                PayHistory pay = history.FirstOrDefault(h => h.PersonnelSeqNum == worker.SeqNum && payDate.Equals(h.PayDate)) ?? Prepare(worker, payDate, adjustYTD);
                PreparePayroll row = ModelCopy.Copy<PreparePayroll>(pay);
                row.Name = Personnel.NameOf(worker.SeqNum);
                prepared.Add(row);
            }
            return result;
        }

        private static PayHistory Prepare(Personnel worker, Date payDate, bool adjustYTD)
        {
            double gross = Math.Round(worker.PayRate, 2);
            PayHistory pay = new PayHistory { PersonnelSeqNum = worker.SeqNum, PayDate = payDate, Gross = gross, PreparedBy = DbLogon.Username, YtdAdjusted = adjustYTD };
            pay.Deductions = Math.Round(Model.Common.Payroll.Deductions.List().Where(d => d.PersonnelSeqNum == worker.SeqNum).Sum(d => d.Amount), 2);
            pay.StateTax = Math.Round(gross * PersonnelState.GetByPersonnelSeqNum(worker.SeqNum).Sum(s => s.Rate) / 100, 2);
            pay.LocalTax = Math.Round(gross * PersonnelLocal.List().Where(l => l.PersonnelSeqNum == worker.SeqNum).Sum(l => l.Rate) / 100, 2);
            pay.Net = Math.Round(gross - pay.Deductions - pay.StateTax - pay.LocalTax, 2);
            pay.Save();
            if (adjustYTD)
            {
                worker.YtdGross = Math.Round(worker.YtdGross + gross, 2);
                worker.Save();
            }
            return pay;
        }
    }
}

namespace Rfms.BusinessLogic.Payroll.JsonModel
{
    public partial class PreparePayParametersJsonModel : PreparePayParameters
    {
        public PreparePayParameters GenerateModel()
        {
            return Utilities.ConvertType<PreparePayParameters>(this, null);
        }
    }

    public partial class PreparePayrollJsonModel : PreparePayroll
    {
        public PreparePayrollJsonModel()
        {
        }

        public PreparePayrollJsonModel(PreparePayroll model)
        {
            ModelCopy.Fill(model, this);
        }

        public static List<PreparePayrollJsonModel> ToJsonModel(List<PreparePayroll> list)
        {
            return (list ?? new List<PreparePayroll>()).Select(m => new PreparePayrollJsonModel(m)).ToList();
        }
    }
}
