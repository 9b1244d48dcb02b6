// Stand-in for the RFMS library (Rfms.BusinessLogic.Payroll): payroll's services. The maker's tax-rate update service
// is a host these machines lack: the stand-in finds no rates newer than the stored ones, so those stand.
using Rfms.Contexts.Payroll;
using Rfms.Model.Common;
using System.Collections.Generic;

namespace Rfms.BusinessLogic.Payroll
{
    public partial class PayrollService
    {
        /// <summary>
        /// Brings the system country's annualized tax rates up to the update service's; gives the rates now in use.
        /// </summary>
        public List<TaxRates> UpdateSystemTaxRates()
        {
            IPayrollDBContext context = new PayrollDbContext();
            return context.TaxRatesRepository.ListActive(context.SystemConfiguration.CommonSettings.CountryCode);
        }
    }
}
