// Stand-in for the RFMS library (Rfms.Model.Flags): flags shared by the order-entry model.
namespace Rfms.Model.Flags
{
    public enum OrderTypeFlag
    {
        NONE,
        ORDER,
        QUOTE,
        ESTIMATE,
        Overage,
        CSQuote,
        Customer,
        Measure
    }

    public enum ProductType
    {
        PRODUCT,
        INVENTORY,
        SERVICE
    }

    /// <summary>
    /// The kind of order an order header is looked up as.
    /// </summary>
    public enum InvoiceType
    {
        NONE,
        NonSpecified,
        Order,
        WebOrder,
        Claim,
        OTS
    }
}
