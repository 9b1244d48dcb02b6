// Stand-in for the RFMS library (Rfms.Model.Modules.Config): setup tables (receipts, credit card configurations, line groups).
using Rfms.Model;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Rfms.Model.Modules.Config
{
    public partial class ReceiptConfig : Record<ReceiptConfig>
    {
        [Key]
        public int SeqNum { get; set; }

        public static List<ReceiptConfig> List(bool requireSecurity)
        {
            throw new NotImplementedException();
        }
    }

    public partial class CreditCardConf : Record<CreditCardConf>
    {
        [Key]
        public int SeqNum { get; set; }
    }

    public partial class LineGroup : Record<LineGroup>
    {
        [Key]
        public int SeqNum { get; set; }

        public static List<LineGroup> List(bool requireSecurity)
        {
            throw new NotImplementedException();
        }
    }
}
