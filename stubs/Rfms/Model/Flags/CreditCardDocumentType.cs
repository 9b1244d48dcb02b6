// Stand-in for the RFMS library (Rfms.Model.Flags): the kind of document a card pre-authorization is for.
namespace Rfms.Model.Flags
{
    public enum CreditCardDocumentType
    {
        Order,
        Quote
    }
}
