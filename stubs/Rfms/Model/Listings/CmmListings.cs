// Stand-in for the RFMS library (Rfms.Model.Listings): filters of the customer record queries.
namespace Rfms.Model.Listings
{
    public enum Status
    {
        ALL,
        ACTIVE,
        CANCELLED
    }

    public enum Completed
    {
        ALL,
        COMPLETED,
        NOT_COMPLETED
    }

    public enum UpCompleted
    {
        ALL,
        COMPLETED,
        NOT_COMPLETED
    }
}
