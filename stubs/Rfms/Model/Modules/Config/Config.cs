// Stand-in for the RFMS library (Rfms.Model.Modules.Config): setup tables (line groups).
using Rfms.Model;
using Rfms.Model.Common;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Rfms.Model.Modules.Config
{
    public partial class LineGroup : Record<LineGroup>, ISecured
    {
        [Key]
        public int SeqNum { get; set; }
        public string Security { get; set; }

        public static List<LineGroup> List(bool requireSecurity)
        {
            return User.Secure(List(), requireSecurity);
        }
    }
}
