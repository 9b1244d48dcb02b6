// Stand-in for the RFMS library (Rfms.JsonModel.Common): the communication, contact, customer setup, attachment and
// lock records of the model API as the client takes and sends them.
using Newtonsoft.Json.Linq;
using Rfms.Communication.Center;
using Rfms.JsonModel.Legacy;
using Rfms.Locking;
using Rfms.Model.Common;
using Rfms.Model.Common.Attachments;
using Rfms.Model.Lookups;
using Rfms.Utility;
using System.Collections.Generic;
using System.Linq;

namespace Rfms.JsonModel.Common
{
    public partial class OrderTrackingJsonModel : OrderTracking
    {
        public OrderTrackingJsonModel(OrderTracking model)
        {
            Utilities.Populate(model, this);
        }
    }

    public partial class PDFHistoryJsonModel : PDFHistory
    {
        public PDFHistoryJsonModel(PDFHistory model)
        {
            Utilities.Populate(model, this);
        }
    }

    public partial class RFMSMAILJsonModel : RFMSMAIL
    {
        public RFMSMAILJsonModel()
        {
        }

        public RFMSMAILJsonModel(RFMSMAIL model)
        {
            Utilities.Populate(model, this);
        }

        public RFMSMAIL GenerateModel()
        {
            return Utilities.ConvertType<RFMSMAIL>(this, null);
        }
    }

    /// <summary>
    /// The number of each kind of communication on a record.
    /// </summary>
    public partial class CommunicationsCountsJsonModel
    {
        public int Notes { get; set; }
        public int CCTs { get; set; }
        public int Post { get; set; }
        public int Email { get; set; }
    }

    public partial class CommunicationJsonModel : Rfms.Communication.Center.Communication
    {
        public CommunicationJsonModel()
        {
        }

        /// <summary>
        /// An attachment added for the record its group and related record name.
        /// </summary>
        public CommunicationJsonModel(int customerBranchId, Attachment attachment)
        {
            RelatedTable = attachment.Group.ToString();
            RelatedTableID = attachment.RelatedRecordId;
            Type = "Attachment";
            SeqNum = attachment.SeqNum;
            Text = attachment.ShortFileName;
            CustomerBranchId = customerBranchId;
        }

        public CommunicationJsonModel(string relatedTable, int relatedTableID, string type, Comments comments)
        {
            RelatedTable = relatedTable;
            RelatedTableID = relatedTableID;
            Type = type;
            SeqNum = comments.SeqNum;
            Text = comments.Text;
            Username = comments.Username;
            Date = comments.Date;
        }

        public Comments GetModel()
        {
            return new Comments { SeqNum = SeqNum, RelatedTable = RelatedTable, RelatedTableID = RelatedTableID, Type = Type, Text = Text };
        }

        public static List<CommunicationJsonModel> ToJsonModel(List<Rfms.Communication.Center.Communication> list)
        {
            return list.Select(c => Utilities.ConvertType<CommunicationJsonModel>(c, null)).ToList();
        }
    }

    /// <summary>
    /// A contact; with customer it names the contact's customer, with fullName it gives "first last".
    /// </summary>
    public partial class CMCNTCTSJsonModel : CMCNTCTS
    {
        public CMCNTCTSJsonModel()
        {
        }

        public CMCNTCTSJsonModel(CMCNTCTS model, bool customer, bool fullName)
        {
            Utilities.Populate(model, this);
            CustomerName = customer ? LegacyOrder.CustomerName(model.CustSeqNum) : null;
            FullName = fullName ? ((model.FirstName ?? "") + " " + (model.LastName ?? "")).Trim() : null;
        }

        public string CustomerName { get; set; }
        public string FullName { get; set; }

        /// <summary>
        /// The contact without the names this model adds.
        /// </summary>
        public CMCNTCTS GenerateModel()
        {
            JObject json = JObject.FromObject(this);
            json.Remove("CustomerName");
            json.Remove("FullName");
            return json.ToObject<CMCNTCTS>();
        }

        public static List<CMCNTCTSJsonModel> ToJsonModel(List<CMCNTCTS> list)
        {
            return list.Select(c => new CMCNTCTSJsonModel(c, true, true)).ToList();
        }
    }

    public partial class RecurDescJsonModel : RecurDesc
    {
        public RecurDescJsonModel()
        {
        }

        public RecurDescJsonModel(RecurDesc model)
        {
            Utilities.Populate(model, this);
        }

        public RecurDesc GenerateModel()
        {
            return Utilities.ConvertType<RecurDesc>(this, null);
        }
    }

    public partial class CertificationTypeJsonModel : CertificationType
    {
        public CertificationTypeJsonModel()
        {
        }

        public CertificationTypeJsonModel(CertificationType model)
        {
            Utilities.Populate(model, this);
        }

        public CertificationType GenerateModel()
        {
            return Utilities.ConvertType<CertificationType>(this, null);
        }
    }

    public partial class CMNOTESJsonModel : CMNOTES
    {
        public CMNOTESJsonModel()
        {
        }

        public CMNOTESJsonModel(CMNOTES model)
        {
            Utilities.Populate(model, this);
        }

        public CMNOTES GenerateModel()
        {
            return Utilities.ConvertType<CMNOTES>(this, null);
        }
    }

    public partial class CMRMTYPEJsonModel : CMRMTYPE
    {
        public CMRMTYPEJsonModel()
        {
        }

        public CMRMTYPEJsonModel(CMRMTYPE model)
        {
            Utilities.Populate(model, this);
        }

        public CMRMTYPE GenerateModel()
        {
            return Utilities.ConvertType<CMRMTYPE>(this, null);
        }
    }

    /// <summary>
    /// An attachment without its file (Attachment.Get gives the file).
    /// </summary>
    public partial class AttachmentJsonModel : Attachment
    {
        public AttachmentJsonModel(Attachment model)
        {
            Utilities.Populate(model, this);
            Data = null;
        }
    }

    public partial class PaperlessDocumentTypeJsonModel : PaperlessDocumentType
    {
        public PaperlessDocumentTypeJsonModel(PaperlessDocumentType model)
        {
            Utilities.Populate(model, this);
        }
    }

    public partial class LockResultsJsonModel : LockResults
    {
        public LockResultsJsonModel(LockResults model)
        {
            Utilities.Populate(model, this);
        }
    }
}
