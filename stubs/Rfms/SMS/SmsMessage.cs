// Stand-in for the RFMS library (Rfms.SMS): a text message sent to or received from a customer. With no SMS service
// on these machines, a reply is only recorded: ReplyToSeqNum names the message it answers.
using Rfms.Model;
using System.ComponentModel.DataAnnotations;

namespace Rfms.SMS
{
    public partial class SmsMessage : Record<SmsMessage>
    {
        [Key]
        public int SeqNum { get; set; }
        public int CustSeqNum { get; set; }
        public int ReplyToSeqNum { get; set; }
        public string Message { get; set; }
    }
}
