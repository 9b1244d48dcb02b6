// Stand-in for the RFMS library (Rfms.Locking): the locks held, as the model API's Utilities.LockEntryList gives them.
using Rfms.JsonModel.Common;
using Rfms.Model;
using System.Collections.Generic;
using System.Linq;

namespace Rfms.Locking
{
    public partial class LockEntry
    {
        /// <summary>
        /// The locks of the Lock table (the legacy API's order locks with the rest), as the client takes them.
        /// </summary>
        public static new List<LockEntryJsonModel> List()
        {
            return Record<LockEntry>.List().Select(l => new LockEntryJsonModel(l)).ToList();
        }
    }
}
