// Stand-in for the RFMS library (Rfms.Model.Flags): what an attachment belongs to.
namespace Rfms.Model.Flags
{
    public enum PictureGroups
    {
        UNINITIALIZED,
        INVOICE,
        QUOTE,
        COMPLETED_INVOICE,
        CUSTOMER,
        ESTIMATE,
        JOB
    }
}
