// Stand-in for the RFMS library (Rfms.JsonModel.Legacy): an attachment as the legacy API names it.
namespace Rfms.JsonModel.Legacy
{
    public partial class LegacyAttachmentDescriptor
    {
        public int SeqNum { get; set; }
    }
}
