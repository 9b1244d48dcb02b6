// Stand-in for the RFMS library (Rfms.JsonModel.Find): payroll's criteria as the client sends them.
using Rfms.Model.Find;
using Rfms.Model.Find.Payroll;
using Rfms.Utility;

namespace Rfms.JsonModel.Find
{
    public partial class DeductionFindJsonModel : DeductionFind
    {
        public DeductionFind GetModel()
        {
            return Utilities.ConvertType<DeductionFind>(this, null);
        }
    }

    public partial class StateTaxRateFindJsonModel : StateTaxRateFind
    {
        public StateTaxRateFind GetModel()
        {
            return Utilities.ConvertType<StateTaxRateFind>(this, null);
        }
    }

    public partial class PersonnelFindJsonModel : PersonnelFind
    {
        public PersonnelFind GetModel()
        {
            return Utilities.ConvertType<PersonnelFind>(this, null);
        }
    }

    public partial class TaxFormAPFindJsonModel : TaxFormAPFind
    {
        public TaxFormAPFind GenerateModel()
        {
            return Utilities.ConvertType<TaxFormAPFind>(this, null);
        }
    }

    public partial class TaxFormFindJsonModel : TaxFormsFind
    {
        public TaxFormsFind GenerateModel()
        {
            return Utilities.ConvertType<TaxFormsFind>(this, null);
        }
    }

    public partial class GenerateTaxFormAPFindJsonModel : GenerateTaxFormAPFind
    {
        public GenerateTaxFormAPFind GenerateModel()
        {
            return Utilities.ConvertType<GenerateTaxFormAPFind>(this, null);
        }
    }

    public partial class GenerateTaxFormFindJsonModel : GenerateTaxFormFind
    {
        public GenerateTaxFormFind GenerateModel()
        {
            return Utilities.ConvertType<GenerateTaxFormFind>(this, null);
        }
    }

    public partial class AnnualizedTaxRatesFindJsonModel : AnnualizedTaxRatesFind
    {
        public AnnualizedTaxRatesFind GetModel()
        {
            return Utilities.ConvertType<AnnualizedTaxRatesFind>(this, null);
        }
    }
}
