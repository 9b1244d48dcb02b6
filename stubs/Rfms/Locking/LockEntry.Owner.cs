// Stand-in for the RFMS library (Rfms.Locking): who holds a lock, as the accounting rules ask it.
using Newtonsoft.Json;

namespace Rfms.Locking
{
    public partial class LockEntry
    {
        [JsonIgnore]
        public string Owner
        {
            get
            {
                return Username;
            }
        }
    }
}
