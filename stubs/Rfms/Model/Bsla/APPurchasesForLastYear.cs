// Stand-in for the RFMS library (Rfms.Model.Bsla): purchases from suppliers over the last year.
using System;
using System.Collections.Generic;

namespace Rfms.Model.Bsla
{
    public partial class APPurchasesForLastYear
    {
        public static List<APPurchasesForLastYear> List(object find)
        {
            throw new NotImplementedException();
        }
    }
}
