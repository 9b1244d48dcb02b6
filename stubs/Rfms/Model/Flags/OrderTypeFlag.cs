// Stand-in for the RFMS library (Rfms.Model.Flags): flags shared by the order-entry model.
namespace Rfms.Model.Flags
{
    public enum OrderTypeFlag
    {
        NONE,
        ORDER,
        QUOTE,
        ESTIMATE
    }

    public enum ProductType
    {
        PRODUCT,
        INVENTORY,
        SERVICE
    }
}
