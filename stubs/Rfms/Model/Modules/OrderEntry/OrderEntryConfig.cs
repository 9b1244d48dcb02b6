// Stand-in for the RFMS library (Rfms.Model.Modules.OrderEntry): order-entry setup tables (up types, ad sources; the customer/job types are Rfms.Model.Common.JobType).
using Rfms.Model;
using Rfms.Model.Common;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Rfms.Model.Modules.OrderEntry
{
    /// <summary>
    /// An up (lead) type; one with a Salesperson is that salesperson's own code.
    /// </summary>
    public partial class CMUPTYPE : Record<CMUPTYPE>, ISecured
    {
        [Key]
        public string Code { get; set; }
        public string Salesperson { get; set; }
        public string Security { get; set; }

        public static List<CMUPTYPE> List(bool requireSecurity)
        {
            return User.Secure(List(), requireSecurity);
        }
    }

    public partial class AdSource : Record<AdSource>, ISecured
    {
        [Key]
        public string Code { get; set; }
        public string Security { get; set; }

        public static List<AdSource> List(bool requireSecurity)
        {
            return User.Secure(List(), requireSecurity);
        }
    }
}
