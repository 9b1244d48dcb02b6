// Stand-in for the RFMS library (Rfms.Model.Bsla): each supplier's purchases (payables invoiced) over the last year.
using Rfms.Model.Common;
using Rfms.Model.Types;
using System.Collections.Generic;
using System.Linq;

namespace Rfms.Model.Bsla
{
    public partial class APPurchasesForLastYear
    {
        public int SupplierNumber { get; set; }
        public string SupplierName { get; set; }
        public int InvoiceCount { get; set; }
        public double Amount { get; set; }

        public static List<APPurchasesForLastYear> List(object find)
        {
            Date start = Date.Now.AddDays(-365);
            return Payable.List().Where(p => p.InvoiceDate != null && p.InvoiceDate.CompareTo(start) >= 0)
                .GroupBy(p => p.SupplierNumber)
                .Select(g => new APPurchasesForLastYear { SupplierNumber = g.Key, SupplierName = g.First().SupplierName, InvoiceCount = g.Count(), Amount = g.Sum(p => p.Amount) })
                .OrderBy(r => r.SupplierNumber).ToList();
        }
    }
}
