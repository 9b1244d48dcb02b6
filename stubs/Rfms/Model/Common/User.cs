// Stand-in for the RFMS library (Rfms.Model.Common): a user of RFMS (salesperson, installer, office staff).
using Rfms.Model;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Rfms.Model.Common
{
    public partial class User : Record<User>
    {
        [Key]
        public string Username { get; set; }

        public static List<User> List(bool requireSecurity)
        {
            throw new NotImplementedException();
        }
    }
}
