// Stand-in for the RFMS library (Rfms.Model.Listings): filters of the customer record queries.
namespace Rfms.Model.Listings
{
    public enum Status
    {
        ALL
    }

    public enum Completed
    {
        ALL
    }

    public enum UpCompleted
    {
        ALL
    }
}
