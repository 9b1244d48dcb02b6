// Stand-in for the RFMS library (Rfms.Model.Common): a user of RFMS (salesperson, installer, office staff).
using Rfms.Database;
using Rfms.Model;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace Rfms.Model.Common
{
    /// <summary>
    /// A record that a security code can hide from users who do not hold it (see User.Secure).
    /// </summary>
    public interface ISecured
    {
        string Security { get; }
    }

    public partial class User : Record<User>, ISecured
    {
        [Key]
        public string Username { get; set; }
        public bool IsSalesperson { get; set; }
        public string Security { get; set; }
        public List<string> SecurityCodes { get; set; } = new List<string>();

        public static List<User> List(bool requireSecurity)
        {
            return Secure(List(), requireSecurity);
        }

        /// <summary>
        /// The records the calling user (DbLogon.Username) may see: with requireSecurity, a record with a Security code
        /// only when that user's SecurityCodes hold the code; without, all.
        /// </summary>
        public static List<T> Secure<T>(List<T> records, bool requireSecurity) where T : ISecured
        {
            User user = requireSecurity ? Get(DbLogon.Username) : null;
            return records.Where(r => !requireSecurity || string.IsNullOrEmpty(r.Security)
                || (user != null && user.SecurityCodes.Contains(r.Security, StringComparer.OrdinalIgnoreCase))).ToList();
        }
    }
}
