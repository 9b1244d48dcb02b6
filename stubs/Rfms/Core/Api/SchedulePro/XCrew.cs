// Stand-in for the RFMS library (Rfms.Core.Api.SchedulePro): an installer crew of SchedulePro.
using Rfms.Model;
using Rfms.Model.Common;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace Rfms.Core.Api.SchedulePro
{
    public partial class XCrew : Record<XCrew>, ISecured
    {
        [Key]
        public string CrewName { get; set; }
        public string Security { get; set; }

        public static List<string> ListCrewnames(bool requireSecurity)
        {
            return User.Secure(List(), requireSecurity).Select(c => c.CrewName).ToList();
        }
    }
}
