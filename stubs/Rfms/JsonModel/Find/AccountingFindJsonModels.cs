// Stand-in for the RFMS library (Rfms.JsonModel.Find): the payables, receivables, receipts, month-end and journal
// criteria as the client sends them.
using Rfms.Model.Find;
using Rfms.Utility;

namespace Rfms.JsonModel.Find
{
    public partial class PayableFindJsonModel : PayableFind
    {
        public PayableFind GetModel()
        {
            return Utilities.ConvertType<PayableFind>(this, null);
        }
    }

    public partial class ARStatementFindJsonModel : ARStatementFind
    {
        public ARStatementFind GetModel()
        {
            return Utilities.ConvertType<ARStatementFind>(this, null);
        }
    }

    public partial class ManagementCompanyCreditStatusReportFindJsonModel : ManagementCompanyCreditStatusReportFind
    {
        public ManagementCompanyCreditStatusReportFind GetModel()
        {
            return Utilities.ConvertType<ManagementCompanyCreditStatusReportFind>(this, null);
        }
    }

    public partial class ReceiptFindJsonModel : ReceiptFind
    {
        public ReceiptFind GetModel()
        {
            return Utilities.ConvertType<ReceiptFind>(this, null);
        }
    }

    public partial class BookedNotJobCostedFindJsonModel : BookedNotJobCostedFind
    {
    }

    public partial class JournalFindJsonModel : JournalFind
    {
        public JournalFind GetModel()
        {
            return Utilities.ConvertType<JournalFind>(this, null);
        }
    }
}
