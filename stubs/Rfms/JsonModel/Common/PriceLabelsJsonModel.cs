// Stand-in for the RFMS library (Rfms.JsonModel.Common): the names of the price levels as the client takes them.
using Rfms.Model.Common;
using Rfms.Utility;
using System.Collections.Generic;
using System.Linq;

namespace Rfms.JsonModel.Common
{
    public partial class PriceLabelsJsonModel : PriceLabels
    {
        public PriceLabelsJsonModel(PriceLabels model)
        {
            Utilities.Populate(model, this);
        }

        /// <summary>
        /// The labels by level.
        /// </summary>
        public static List<PriceLabelsJsonModel> ToJsonModel(List<PriceLabels> models)
        {
            return models.OrderBy(m => m.Level).Select(m => new PriceLabelsJsonModel(m)).ToList();
        }
    }
}
