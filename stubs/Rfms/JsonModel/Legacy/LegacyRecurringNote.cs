// Stand-in for the RFMS library (Rfms.JsonModel.Legacy): a recurring (standard) note as the legacy API gives it.
using Rfms.Model.Modules.Config;

namespace Rfms.JsonModel.Legacy
{
    public partial class LegacyRecurringNote
    {
        public LegacyRecurringNote(StandardNote note)
        {
            SeqNum = note.SeqNum;
            Title = note.Title;
            Note = note.Note;
        }

        public int SeqNum { get; set; }
        public string Title { get; set; }
        public string Note { get; set; }
    }
}
