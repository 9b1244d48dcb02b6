// Stand-in for the RFMS library (Rfms.JsonModel.Legacy): an attachment as the legacy API names it (without its file).
using Rfms.Model.Common.Attachments;
using Rfms.Model.Flags;

namespace Rfms.JsonModel.Legacy
{
    public partial class LegacyAttachmentDescriptor
    {
        public LegacyAttachmentDescriptor()
        {
        }

        public LegacyAttachmentDescriptor(Attachment attachment)
        {
            SeqNum = attachment.SeqNum;
            Group = attachment.Group;
            Number1 = attachment.Number1;
            Number2 = attachment.Number2;
            Number3 = attachment.Number3;
            ShortFileName = attachment.ShortFileName;
            DocumentType = attachment.DocumentType;
        }

        public int SeqNum { get; set; }
        public PictureGroups Group { get; set; }
        public string Number1 { get; set; }
        public string Number2 { get; set; }
        public string Number3 { get; set; }
        public string ShortFileName { get; set; }
        public string DocumentType { get; set; }
    }
}
