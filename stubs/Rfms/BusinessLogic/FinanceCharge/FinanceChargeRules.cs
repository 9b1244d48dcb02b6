// Stand-in for the RFMS library (Rfms.BusinessLogic.FinanceCharge): what posting a finance charge gave, and the
// parameters and validation of a finance charge query.
using Rfms.Model;
using Rfms.Model.Find;
using Rfms.Model.Validation;

namespace Rfms.BusinessLogic.FinanceCharge
{
    public partial class FinanceChargeResult
    {
        public int FinanceChargeSeqNum { get; set; }
        public int CustSeqNum { get; set; }
        public string CustomerName { get; set; }
        public double PastDueBalance { get; set; }
        public double Amount { get; set; }
        public string Message { get; set; }
    }

    public partial class FinanceChargeParameters
    {
        public FinanceChargeParameters(FinanceChargeFind find)
        {
            Find = find;
        }

        public FinanceChargeFind Find { get; set; }
    }

    public partial class FinanceChargeValidator
    {
        private readonly FinanceChargeParameters _parameters;

        public FinanceChargeValidator(FinanceChargeParameters parameters)
        {
            _parameters = parameters;
        }

        /// <summary>
        /// A statement date range must not start after it ends.
        /// </summary>
        public ValidationResultList Validate(ModelOperation operation)
        {
            ValidationResultList result = new ValidationResultList();
            ValueRange<Rfms.Model.Types.Date> range = (_parameters.Find == null) ? null : _parameters.Find.StatementDate;
            if (range != null && range.From != null && range.To != null && range.From > range.To)
            {
                result.Add("The statement date range starts after it ends");
            }
            return result;
        }
    }
}
