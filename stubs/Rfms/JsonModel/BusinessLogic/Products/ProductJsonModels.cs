// Stand-in for the RFMS library (Rfms.JsonModel.BusinessLogic.Products): price changes, price points, range edits
// and costs as the client sends and takes them.
using Rfms.BusinessLogic.Products;
using Rfms.Model.Common;
using Rfms.Utility;
using System.Collections.Generic;
using System.Linq;

namespace Rfms.JsonModel.BusinessLogic.Products
{
    public partial class PriceCalculationParametersJsonModel : PriceCalculationParameters
    {
        public PriceCalculationParameters GenerateModel()
        {
            return Utilities.ConvertType<PriceCalculationParameters>(this, null);
        }
    }

    /// <summary>
    /// The new prices calculated: the client may send them back as the prices to update (PriceUpdateParameters).
    /// </summary>
    public partial class PriceCalculationResponseJsonModel
    {
        public PriceCalculationResponseJsonModel(List<PriceCalculationResult> prices)
        {
            Prices = prices;
            Products = prices.Select(p => p.SeqNum).Distinct().Count();
        }

        public int Products { get; set; }
        public List<PriceCalculationResult> Prices { get; set; }
    }

    public partial class PriceUpdateParametersJsonModel : PriceUpdateParameters
    {
        public PriceUpdateParameters GenerateModel()
        {
            return Utilities.ConvertType<PriceUpdateParameters>(this, null);
        }
    }

    public partial class PriceRangeEditParametersJsonModel : PriceRangeEditParameters
    {
        public PriceRangeEditParameters GenerateModel()
        {
            return Utilities.ConvertType<PriceRangeEditParameters>(this, null);
        }
    }

    public partial class PricePointsJsonModel : PricePoints
    {
        public static List<PricePointsJsonModel> toJson(List<PricePoints> points)
        {
            List<PricePointsJsonModel> json = new List<PricePointsJsonModel>();
            foreach (PricePoints point in points)
            {
                PricePointsJsonModel model = new PricePointsJsonModel();
                Utilities.Populate(point, model);
                json.Add(model);
            }
            return json;
        }
    }

    public partial class RangeEditJsonModel : RangeEdit
    {
        public RangeEdit GenerateModel()
        {
            return Utilities.ConvertType<RangeEdit>(this, null);
        }
    }

    /// <summary>
    /// The cost in force (all empty when none is).
    /// </summary>
    public partial class ActiveCostJsonModel : ProdCost
    {
        public ActiveCostJsonModel(ProdCost cost)
        {
            if (cost != null)
            {
                Utilities.Populate(cost, this);
            }
        }
    }
}
