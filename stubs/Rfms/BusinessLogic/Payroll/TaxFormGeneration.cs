// Stand-in for the RFMS library (Rfms.BusinessLogic.Payroll): the defaults of the year-end tax form generations, from
// the date and the forms already stored.
using Rfms.BusinessLogic.Payroll.APTaxForm;
using Rfms.BusinessLogic.Payroll.TaxFormGeneration;
using Rfms.Contexts.Payroll;
using Rfms.Model.Find;
using Rfms.Model.Types;
using Rfms.Utility;
using System;

namespace Rfms.BusinessLogic.Payroll.APTaxForm
{
    /// <summary>
    /// AP tax forms are made after the tax year (the year before the date) for the suppliers paid at least
    /// MinimumAmount (600, the 1099 threshold); FormsGenerated counts the year's forms already stored.
    /// </summary>
    public partial class TaxFormAPGenerationParameters
    {
        public const double MINIMUM_AMOUNT = 600;

        public int TaxYear { get; set; }
        public double MinimumAmount { get; set; }
        public int FormsGenerated { get; set; }

        public static TaxFormAPGenerationParameters Get(IPayrollDBContext context, Date date)
        {
            int year = ((date == null || date.IsBlank) ? DateTime.Today.Year : date.Value.Year) - 1;
            int generated = context.TaxFormAPRepository.List(new TaxFormAPFind { TaxYear = year }).Count;
            return new TaxFormAPGenerationParameters { TaxYear = year, MinimumAmount = MINIMUM_AMOUNT, FormsGenerated = generated };
        }
    }
}

namespace Rfms.BusinessLogic.Payroll.TaxFormGeneration
{
    /// <summary>
    /// Workers' tax forms are made after the tax year (last year); FormsGenerated counts the year's forms already stored.
    /// </summary>
    public partial class TaxFormGenerationParameters
    {
        public int TaxYear { get; set; }
        public int FormsGenerated { get; set; }

        public static TaxFormGenerationParameters Get(IPayrollDBContext context)
        {
            int year = DateTime.Today.Year - 1;
            int generated = context.TaxFormRepository.List(new TaxFormsFind { TaxYear = year, FormType = Model.Common.TaxForms.WAGES }).Count;
            return new TaxFormGenerationParameters { TaxYear = year, FormsGenerated = generated };
        }
    }
}

namespace Rfms.JsonModel.BusinessLogic.Payroll.TaxFormGeneration
{
    public partial class TaxFormAPGenerationParametersJsonModel : TaxFormAPGenerationParameters
    {
        public TaxFormAPGenerationParametersJsonModel(TaxFormAPGenerationParameters model)
        {
            ModelCopy.Fill(model, this);
        }
    }

    public partial class TaxFormGenerationParametersJsonModel : TaxFormGenerationParameters
    {
        public TaxFormGenerationParametersJsonModel(TaxFormGenerationParameters model)
        {
            ModelCopy.Fill(model, this);
        }
    }
}
