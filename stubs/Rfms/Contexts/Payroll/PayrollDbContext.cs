// Stand-in for the RFMS library (Rfms.Contexts.Payroll): payroll's database context. Its repositories work on the
// stand-in database's tables (TaxFormAP, TaxForms, TaxRates) and compute the year-end forms from the stored
// payables (Payable) and pay (PayHistory).
using Rfms.Contexts.Payroll.Repositories;
using Rfms.Database;
using Rfms.Model;
using Rfms.Model.Common;
using Rfms.Model.Common.Payroll;
using Rfms.Model.Common.PersonnelManagement;
using Rfms.Model.Find;
using Rfms.Model.Find.Payroll;
using Rfms.Model.Interfaces;
using Rfms.Model.Types;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rfms.Contexts.Payroll
{
    public interface IPayrollDBContext
    {
        SystemConfiguration SystemConfiguration { get; }
        TaxFormAPRepository TaxFormAPRepository { get; }
        TaxFormRepository TaxFormRepository { get; }
        TaxRatesRepository TaxRatesRepository { get; }
    }

    public partial class PayrollDbContext : IPayrollDBContext
    {
        public SystemConfiguration SystemConfiguration
        {
            get
            {
                return DbLogon.SystemConfiguration;
            }
        }

        public TaxFormAPRepository TaxFormAPRepository { get; } = new TaxFormAPRepository();
        public TaxFormRepository TaxFormRepository { get; } = new TaxFormRepository();
        public TaxRatesRepository TaxRatesRepository { get; } = new TaxRatesRepository();
    }
}

namespace Rfms.Contexts.Payroll.Repositories
{
    public partial class TaxFormAPRepository
    {
        public TaxFormAP Get(int seqNum)
        {
            return TaxFormAP.Get(seqNum);
        }

        public OperationResponseList Delete(TaxFormAP taxForm)
        {
            return taxForm.Delete();
        }

        public List<TaxFormAP> List(TaxFormAPFind find)
        {
            return TaxFormAP.List().Where(f => find == null || ((find.TaxYear == 0 || f.TaxYear == find.TaxYear) && (find.SupplierNumber == 0 || f.SupplierNumber == find.SupplierNumber))).ToList();
        }

        /// <summary>
        /// Makes the supplier's tax form (1099) of the year from the AP tax form, replacing the one made before.
        /// </summary>
        public TaxForms TaxFormTransfer(TaxFormAP taxFormAP)
        {
            TaxForms taxForm = TaxForms.List().FirstOrDefault(f => f.FormType == TaxForms.SUPPLIER && f.TaxYear == taxFormAP.TaxYear && f.SupplierNumber == taxFormAP.SupplierNumber)
                ?? new TaxForms { FormType = TaxForms.SUPPLIER, TaxYear = taxFormAP.TaxYear, SupplierNumber = taxFormAP.SupplierNumber };
            taxForm.Name = taxFormAP.SupplierName;
            taxForm.Amount = taxFormAP.Amount;
            taxForm.Save();
            taxFormAP.Transferred = true;
            taxFormAP.Save();
            return taxForm;
        }

        /// <summary>
        /// An AP tax form for each supplier paid at least the minimum in the tax year, replacing the year's forms made
        /// before; the outcome's Model is the forms.
        /// </summary>
        public OperationResponseList Generate(GenerateTaxFormAPFind find)
        {
            OperationResponseList result = new OperationResponseList(ModelOperation.Create, true, new List<TaxFormAP>());
            if (find.TaxYear <= 0)
            {
                result.Add(true, "A tax year was not given");
                return result;
            }
            foreach (IGrouping<int, Payable> paid in Payable.List().Where(p => p.AmountPaid > 0 && p.PaidDate != null && !p.PaidDate.IsBlank && p.PaidDate.Value.Year == find.TaxYear).GroupBy(p => p.SupplierNumber))
            {
                double amount = Math.Round(paid.Sum(p => p.AmountPaid), 2);
                if (amount >= find.MinimumAmount)
                {
                    TaxFormAP taxForm = List(new TaxFormAPFind { TaxYear = find.TaxYear, SupplierNumber = paid.Key }).FirstOrDefault() ?? new TaxFormAP { TaxYear = find.TaxYear, SupplierNumber = paid.Key };
                    taxForm.SupplierName = paid.First().SupplierName;
                    taxForm.Amount = amount;
                    taxForm.Save();
                    ((List<TaxFormAP>)result.Model).Add(taxForm);
                }
            }
            result.Add(false, ((List<TaxFormAP>)result.Model).Count + " AP tax forms were generated for " + find.TaxYear);
            return result;
        }
    }

    public partial class TaxFormRepository
    {
        public TaxForms Get(int seqNum)
        {
            return TaxForms.Get(seqNum);
        }

        public OperationResponseList Delete(TaxForms taxForm)
        {
            return taxForm.Delete();
        }

        public List<TaxForms> List(TaxFormsFind find)
        {
            return TaxForms.List(find);
        }

        /// <summary>
        /// A wage tax form (W-2) for each worker paid in the tax year, from the year's pay, replacing the year's forms
        /// made before; the outcome's Model is the forms.
        /// </summary>
        public OperationResponseList Generate(GenerateTaxFormFind find)
        {
            OperationResponseList result = new OperationResponseList(ModelOperation.Create, true, new List<TaxForms>());
            if (find.TaxYear <= 0)
            {
                result.Add(true, "A tax year was not given");
                return result;
            }
            foreach (IGrouping<int, PayHistory> pay in PayHistory.List().Where(h => h.PayDate != null && !h.PayDate.IsBlank && h.PayDate.Value.Year == find.TaxYear).GroupBy(h => h.PersonnelSeqNum))
            {
                TaxForms taxForm = TaxForms.List().FirstOrDefault(f => f.FormType == TaxForms.WAGES && f.TaxYear == find.TaxYear && f.PersonnelSeqNum == pay.Key)
                    ?? new TaxForms { FormType = TaxForms.WAGES, TaxYear = find.TaxYear, PersonnelSeqNum = pay.Key };
                taxForm.Name = Personnel.NameOf(pay.Key);
                taxForm.Amount = Math.Round(pay.Sum(h => h.Gross), 2);
                taxForm.StateTax = Math.Round(pay.Sum(h => h.StateTax), 2);
                taxForm.LocalTax = Math.Round(pay.Sum(h => h.LocalTax), 2);
                taxForm.Save();
                ((List<TaxForms>)result.Model).Add(taxForm);
            }
            result.Add(false, ((List<TaxForms>)result.Model).Count + " tax forms were generated for " + find.TaxYear);
            return result;
        }
    }

    public partial class TaxRatesRepository
    {
        /// <summary>
        /// The country's tax rates in use.
        /// </summary>
        public List<TaxRates> ListActive(Country country)
        {
            return TaxRates.List().Where(r => r.Country == country && !r.Inactive).OrderBy(r => r.Year).ThenBy(r => r.IncomeFrom).ToList();
        }

        public TaxRates GetBySeqNum(int seqNum)
        {
            return TaxRates.Get(seqNum);
        }

        public List<ITaxRates> Query(AnnualizedTaxRatesFind find)
        {
            return TaxRates.List().Where(r => r.Country == find.Country && (find.Year == 0 || r.Year == find.Year)).OrderBy(r => r.Year).ThenBy(r => r.IncomeFrom).Cast<ITaxRates>().ToList();
        }
    }
}
