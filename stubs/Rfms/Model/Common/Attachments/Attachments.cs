// Stand-in for the RFMS library (Rfms.Model.Common.Attachments): what an attachment is linked to.
using Rfms.Model.Flags;

namespace Rfms.Model.Common.Attachments
{
    public partial class AttachmentParameters
    {
        public AttachmentParameters(PictureGroups group, object number1, object number2, object number3)
        {
            Group = group;
            Number1 = number1;
            Number2 = number2;
            Number3 = number3;
        }

        public PictureGroups Group { get; set; }
        public object Number1 { get; set; }
        public object Number2 { get; set; }
        public object Number3 { get; set; }
    }
}
