// Stand-in for the RFMS library (Rfms.JsonModel.Find): the journal reports' criteria as the client sends them.
using Rfms.Model.Find;
using Rfms.Utility;

namespace Rfms.JsonModel.Find
{
    public partial class JournalFindJsonModel : JournalFind
    {
        public JournalFind GetModel()
        {
            return Utilities.ConvertType<JournalFind>(this, null);
        }
    }
}
