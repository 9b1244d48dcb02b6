// Stand-in for the RFMS library (Rfms.Core.Api): the card a payment was made with.
namespace Rfms.Core.Api
{
    public partial class Payment
    {
        /// <summary>
        /// The last four digits of the card paid with (none: not a card payment).
        /// </summary>
        public string LastFour { get; set; }
    }
}
