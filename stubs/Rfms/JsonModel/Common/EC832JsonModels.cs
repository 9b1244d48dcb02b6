// Stand-in for the RFMS library (Rfms.JsonModel.Common): E-Commerce records as the client takes and gives them.
using Rfms.Model.Composite;
using System;

namespace Rfms.JsonModel.Common
{
    public partial class EC832ProductJsonModel
    {
        public EC832ProductJsonModel(EC832Product record)
        {
            throw new NotImplementedException();
        }
    }

    public partial class EC_832ProdCostJsonModel
    {
        public EC_832ProdCost GenerateModel()
        {
            throw new NotImplementedException();
        }
    }

    public partial class APPurchasesForLastYearJsonModel
    {
        public APPurchasesForLastYearJsonModel(Rfms.Model.Bsla.APPurchasesForLastYear row)
        {
            throw new NotImplementedException();
        }
    }
}
