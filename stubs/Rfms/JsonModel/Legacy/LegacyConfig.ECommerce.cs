// Stand-in for the RFMS library (Rfms.JsonModel.Legacy): a product code's EDI 832 material classification.
namespace Rfms.JsonModel.Legacy
{
    public partial class LegacyProductCode
    {
        /// <summary>
        /// The material classification of the EDI 832 products that take this code.
        /// </summary>
        public string MaterialClassification { get; set; }
    }
}
