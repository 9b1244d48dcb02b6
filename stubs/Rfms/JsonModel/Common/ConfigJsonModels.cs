// Stand-in for the RFMS library (Rfms.JsonModel.Common): setup records as the client takes them.
using Rfms.Model.Modules.Config;
using System;
using System.Collections.Generic;

namespace Rfms.JsonModel.Common
{
    public partial class CreditCardConfJsonModel
    {
        public static List<CreditCardConfJsonModel> ToJsonModel(List<CreditCardConf> list)
        {
            throw new NotImplementedException();
        }
    }

    public partial class LineGroupJsonModel
    {
        public static List<LineGroupJsonModel> ToJsonModel(List<LineGroup> list)
        {
            throw new NotImplementedException();
        }
    }
}
