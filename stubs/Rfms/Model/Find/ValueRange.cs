// Stand-in for the RFMS library (Rfms.Model.Find): a range of values, From to To; JSON carries it as
// { "From": ..., "To": ... }.
using Rfms.Model.Types;
using Rfms.Model.Validation;

namespace Rfms.Model.Find
{
    public partial class ValueRange<T>
    {
        public ValueRange()
        {
        }

        public ValueRange(T from, T to)
        {
            From = from;
            To = to;
        }

        public T From { get; set; }
        public T To { get; set; }

        /// <summary>
        /// A date range is valid when both dates are given and From is not after To.
        /// </summary>
        public static ValidationResultList ValidateDateRange(ValueRange<Date> range)
        {
            ValidationResultList result = new ValidationResultList();
            if (range == null || range.From == null || range.To == null)
            {
                result.Add("A date range from and to was not given");
            }
            else if (range.From > range.To)
            {
                result.Add("The date range starts after it ends");
            }
            return result;
        }
    }
}
