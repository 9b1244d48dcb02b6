// Stand-in for the RFMS library (Rfms.JsonModel.Common): E-Commerce records and purchase totals as the client takes them.
using Newtonsoft.Json;
using Rfms.Model.Bsla;
using Rfms.Model.Composite;
using Rfms.Utility;
using System.Collections.Generic;

namespace Rfms.JsonModel.Common
{
    /// <summary>
    /// The product with its colors and costs.
    /// </summary>
    public partial class EC832ProductJsonModel
    {
        public EC832ProductJsonModel(EC832Product record)
        {
            Product = record;
            Colors = EC832Color.List().FindAll(c => c.ProductRcdId == record.RcdId);
            Costs = EC_832ProdCost.List().FindAll(c => c.ProdSeqNum == record.RcdId);
        }

        public EC832Product Product { get; set; }
        public List<EC832Color> Colors { get; set; }
        public List<EC_832ProdCost> Costs { get; set; }
    }

    public partial class EC_832ProdCostJsonModel : EC_832ProdCost
    {
        public EC_832ProdCost GenerateModel()
        {
            return JsonConvert.DeserializeObject<EC_832ProdCost>(JsonConvert.SerializeObject(this));
        }
    }

    public partial class APPurchasesForLastYearJsonModel : APPurchasesForLastYear
    {
        public APPurchasesForLastYearJsonModel(APPurchasesForLastYear row)
        {
            Utilities.Populate(row, this);
        }
    }
}
