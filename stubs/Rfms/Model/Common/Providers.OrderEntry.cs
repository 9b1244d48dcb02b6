// Stand-in for the RFMS library (Rfms.Model.Common): the providers' (installers') skills, union codes and wage
// determinations, and a provider record made from order entry.
using Rfms.Model.Types;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace Rfms.Model.Common
{
    public partial class ProvSkills : Record<ProvSkills>
    {
        [Key]
        public int SeqNum { get; set; }

        /// <summary>
        /// The records of those numbers that are stored; an empty list gives them all.
        /// </summary>
        public static List<ProvSkills> Get(List<int> seqNums)
        {
            return List().Where(r => seqNums.Count == 0 || seqNums.Contains(r.SeqNum)).ToList();
        }
    }

    public partial class ProvUnionCodes : Record<ProvUnionCodes>
    {
        [Key]
        public int SeqNum { get; set; }

        /// <summary>
        /// The records of those numbers that are stored; an empty list gives them all.
        /// </summary>
        public static List<ProvUnionCodes> Get(List<int> seqNums)
        {
            return List().Where(r => seqNums.Count == 0 || seqNums.Contains(r.SeqNum)).ToList();
        }
    }

    public partial class ProvWageDeters : Record<ProvWageDeters>
    {
        [Key]
        public int SeqNum { get; set; }

        /// <summary>
        /// The records of those numbers that are stored; an empty list gives them all.
        /// </summary>
        public static List<ProvWageDeters> Get(List<int> seqNums)
        {
            return List().Where(r => seqNums.Count == 0 || seqNums.Contains(r.SeqNum)).ToList();
        }
    }

    public partial class Installer
    {
        public int UserId { get; set; }
        public Date CompletedOn { get; set; }
        public double LiabilityLimit { get; set; }
        public int ProvSkillsId { get; set; }
        public double HealthClinicsLimit { get; set; }
        public double RetirementLimit { get; set; }
        public double ChangeOrdersLimit { get; set; }

        /// <summary>
        /// A new provider posted from order entry, with its e-mail, the user who posted it, its skills record (0: none)
        /// and its limits. The e-mail must be given and, unless forceEmail, not be another provider's.
        /// </summary>
        public static Tuple<OperationResponseList, Installer> CreateProviderRecord(string provEmail, int userId, Date completedOn, double liabilityLimit, int provSkillsId, bool forceEmail, double healthClinicsLimit, double retirementLimit, double changeOrdersLimit)
        {
            OperationResponseList result = new OperationResponseList();
            Installer installer = null;
            string email = (provEmail ?? "").Trim();
            if (email.Length == 0)
            {
                result.Add(true, "A provider e-mail is needed");
            }
            else if (!forceEmail && List().Any(i => string.Equals((i.Email ?? "").Trim(), email, StringComparison.OrdinalIgnoreCase)))
            {
                result.Add(true, "A provider with e-mail " + email + " already exists");
            }
            else if (provSkillsId != 0 && ProvSkills.Get(provSkillsId) == null)
            {
                result.Add(true, "Provider skills " + provSkillsId + " was not found");
            }
            else
            {
                installer = new Installer { Email = email, UserId = userId, CompletedOn = completedOn, LiabilityLimit = liabilityLimit, ProvSkillsId = provSkillsId, HealthClinicsLimit = healthClinicsLimit, RetirementLimit = retirementLimit, ChangeOrdersLimit = changeOrdersLimit };
                result = installer.Save();
                result.Add(false, "Provider " + installer.SeqNum + " was created for " + email);
            }
            return Tuple.Create(result, installer);
        }
    }
}
