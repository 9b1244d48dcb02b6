// Stand-in for the RFMS library (Rfms.Model.Common.Attachments): what an attachment belongs to.
namespace Rfms.Model.Common.Attachments
{
    public enum PictureGroups
    {
        UNINITIALIZED,
        INVOICE,
        QUOTE,
        COMPLETED_INVOICE,
        CUSTOMER,
        ESTIMATE,
        JOB,
        UNKNOWN
    }
}
