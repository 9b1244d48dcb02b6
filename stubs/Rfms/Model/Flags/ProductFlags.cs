// Stand-in for the RFMS library (Rfms.Model.Flags): the flags of the product model API.
namespace Rfms.Model.Flags
{
    /// <summary>
    /// What a product query gives: the rows found (refresh), or the counts found so far (progressive).
    /// </summary>
    public enum ProdutQueryReturnType
    {
        refresh,
        progressive
    }

    /// <summary>
    /// The kind of item a product code is for (its ProductType).
    /// </summary>
    public enum InventoryTypeForFind
    {
        Product,
        Inventory,
        Service
    }

    /// <summary>
    /// A price of a product: its list price (UnitPrice) or its Cost.
    /// </summary>
    public enum PriceType
    {
        None,
        UnitPrice,
        Cost
    }
}
