// Stand-in for the RFMS library (Rfms.Model.Modules.Config): a standard (recurring) note.
using Rfms.Model;
using System.ComponentModel.DataAnnotations;

namespace Rfms.Model.Modules.Config
{
    public partial class StandardNote : Record<StandardNote>
    {
        [Key]
        public int SeqNum { get; set; }
        public string Title { get; set; }
        public string Note { get; set; }
    }
}
