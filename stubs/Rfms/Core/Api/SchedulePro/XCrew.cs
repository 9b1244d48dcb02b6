// Stand-in for the RFMS library (Rfms.Core.Api.SchedulePro): an installer crew of SchedulePro.
using Rfms.Model;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Rfms.Core.Api.SchedulePro
{
    public partial class XCrew : Record<XCrew>
    {
        [Key]
        public string CrewName { get; set; }

        public static List<string> ListCrewnames(bool requireSecurity)
        {
            throw new NotImplementedException();
        }
    }
}
