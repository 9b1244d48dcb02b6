// Stand-in for the RFMS library (Rfms.Model.Listings): what a search looks at.
namespace Rfms.Model.Listings
{
    public enum SearchBy
    {
        NONE,
        NAME,
        ZIP
    }
}
