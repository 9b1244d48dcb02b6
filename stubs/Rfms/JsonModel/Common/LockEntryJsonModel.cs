// Stand-in for the RFMS library (Rfms.JsonModel.Common): a lock as the model API hands it to the client, who sends it
// back with a change that needs the lock.
using Rfms.Locking;
using Rfms.Utility;

namespace Rfms.JsonModel.Common
{
    public partial class LockEntryJsonModel : LockEntry
    {
        public LockEntryJsonModel()
        {
        }

        public LockEntryJsonModel(LockEntry entry)
        {
            Utilities.Populate(entry, this);
        }

        public LockEntry GetModel()
        {
            LockEntry entry = new LockEntry();
            Utilities.Populate(this, entry);
            return entry;
        }
    }
}
