// Stand-in for the RFMS library (Rfms.Model.Modules.OrderEntry): order-entry setup tables (customer/job types, up types, ad sources).
using Rfms.Model;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Rfms.Model.Modules.OrderEntry
{
    public partial class JobType : Record<JobType>
    {
        [Key]
        public string Code { get; set; }

        public static List<JobType> List(bool requireSecurity)
        {
            throw new NotImplementedException();
        }
    }

    public partial class CMUPTYPE : Record<CMUPTYPE>
    {
        [Key]
        public string Code { get; set; }

        public static List<CMUPTYPE> List(bool requireSecurity)
        {
            throw new NotImplementedException();
        }
    }

    public partial class AdSource : Record<AdSource>
    {
        [Key]
        public string Code { get; set; }

        public static List<AdSource> List(bool requireSecurity)
        {
            throw new NotImplementedException();
        }
    }
}
