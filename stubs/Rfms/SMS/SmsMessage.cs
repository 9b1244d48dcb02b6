// Stand-in for the RFMS library (Rfms.SMS): a text message sent to or received from a customer.
namespace Rfms.SMS
{
    public partial class SmsMessage
    {
    }
}
