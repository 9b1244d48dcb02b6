// Stand-in for the RFMS library (Rfms.Model.Find): the criteria of payroll's lists, the tax form generations and the
// financial summaries. A criterion left 0 or empty does not limit.
using Rfms.Model.QueryEngine;
using Rfms.Model.Types;

namespace Rfms.Model.Find
{
    public partial class DeductionFind
    {
        public int PersonnelSeqNum { get; set; }
    }

    public partial class StateTaxRateFind
    {
        public int PersonnelSeqNum { get; set; }
        public string State { get; set; }
    }

    /// <summary>
    /// Workers whose first or last name holds Name, of a department; inactive ones only when asked.
    /// </summary>
    public partial class PersonnelFind
    {
        public string Name { get; set; }
        public int DeptSeqNum { get; set; }
        public bool IncludeInactive { get; set; }
    }

    public partial class TaxFormAPFind
    {
        public int TaxYear { get; set; }
        public int SupplierNumber { get; set; }
    }

    public partial class TaxFormsFind
    {
        public int TaxYear { get; set; }
        public string FormType { get; set; }
    }

    /// <summary>
    /// AP tax forms for the suppliers paid at least MinimumAmount in the tax year.
    /// </summary>
    public partial class GenerateTaxFormAPFind
    {
        public int TaxYear { get; set; }
        public double MinimumAmount { get; set; }
    }

    /// <summary>
    /// Tax forms for the workers paid in the tax year.
    /// </summary>
    public partial class GenerateTaxFormFind
    {
        public int TaxYear { get; set; }
    }

    /// <summary>
    /// The orders dated in DateRange (missing: all).
    /// </summary>
    public partial class SummaryFind
    {
        public DateRange DateRange { get; set; }
    }
}

namespace Rfms.Model.Find.Payroll
{
    /// <summary>
    /// The annualized tax rates of a country and year (0: all years).
    /// </summary>
    public partial class AnnualizedTaxRatesFind : AbstractFindFilter
    {
        public Country Country { get; set; }
        public int Year { get; set; }
    }
}

namespace Rfms.Model.QueryEngine
{
    /// <summary>
    /// The criteria of a query, as a reply names them.
    /// </summary>
    public abstract partial class AbstractFindFilter
    {
    }
}
