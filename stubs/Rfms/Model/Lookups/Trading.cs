// Stand-in for the RFMS library (Rfms.Model.Lookups): the trading lists (accounts, GST codes, promotions, personnel);
// the suppliers are Rfms.Model.Common.Supplier.
using Rfms.Model.Common;
using Rfms.Model.Types;
using System;
using System.ComponentModel.DataAnnotations;

namespace Rfms.Model.Lookups
{
    public class Account : Record<Account>, ISecured
    {
        [Key]
        public string Code { get; set; }
        public string Security { get; set; }
    }

    public class GstCode : Record<GstCode>
    {
        [Key]
        public string Code { get; set; }
    }

    public class Promotion : Record<Promotion>
    {
        [Key]
        public string Code { get; set; }
        public Date StartDate { get; set; }
        public Date EndDate { get; set; }

        /// <summary>
        /// True while the day lies within the promotion's dates (a missing or blank date is open).
        /// </summary>
        public bool IsActive(DateTime day)
        {
            return (StartDate == null || StartDate.IsBlank || StartDate.Value <= day.Date)
                && (EndDate == null || EndDate.IsBlank || EndDate.Value >= day.Date);
        }
    }

    public class Personnel : Record<Personnel>, ISecured
    {
        [Key]
        public string Code { get; set; }
        public string Security { get; set; }
    }
}
