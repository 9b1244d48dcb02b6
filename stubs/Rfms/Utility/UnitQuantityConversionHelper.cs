// Stand-in for the RFMS library (Rfms.Utility): quantities of roll goods as shown to the user and as kept. A product
// code (ProdCode) says whether its goods are roll goods and how many kept units one shown unit is (DisplayFactor).
using Rfms.Model.Common;

namespace Rfms.Utility
{
    public static class UnitQuantityConversionHelper
    {
        public static bool IsRollGoods(string productCode)
        {
            ProdCode code = ProdCode.Get((productCode ?? "").Trim());
            return code != null && code.RollGoods;
        }

        /// <summary>
        /// The kept quantity of a quantity shown for goods of the product code (as shown when the code has no factor).
        /// </summary>
        public static double AdjustQuantityFromDisplay(string productCode, double quantity)
        {
            ProdCode code = ProdCode.Get((productCode ?? "").Trim());
            return (code == null || code.DisplayFactor == 0) ? quantity : System.Math.Round(quantity * code.DisplayFactor, 4);
        }
    }
}

namespace Rfms.Model.Common
{
    public partial class ProdCode
    {
        public bool RollGoods { get; set; }

        /// <summary>
        /// Kept units per unit shown (0: the same).
        /// </summary>
        public double DisplayFactor { get; set; }
    }
}
