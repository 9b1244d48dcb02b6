// Stand-in for the RFMS library (Rfms.Communication.Center): the messaging center. Its communications are the stored
// remarks (Notes), comments (CCTs), PDF documents sent (Post) and mail (Email) of a customer, up, appointment or task.
using Rfms.Database;
using Rfms.JsonModel.Common;
using Rfms.Model;
using Rfms.Model.Common;
using Rfms.Model.Flags;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace Rfms.Communication.Center
{
    /// <summary>
    /// The kind of record whose communications are asked for (the kinds a remark is made on).
    /// </summary>
    public enum CountsType
    {
        Undefined,
        Customer,
        Up,
        Appointment,
        Task
    }

    public enum AllNotesType
    {
        Undefined,
        Customer,
        Product
    }

    /// <summary>
    /// One communication on the record that RelatedTable and RelatedTableID name; Type is its kind (Notes, CCTs, Post,
    /// Email, Attachment).
    /// </summary>
    public partial class Communication
    {
        public string RelatedTable { get; set; }
        public int RelatedTableID { get; set; }
        public string Type { get; set; }
        public int SeqNum { get; set; }
        public string Text { get; set; }
        public string Username { get; set; }
        public DateTime? Date { get; set; }
        public int CustomerBranchId { get; set; }
    }

    /// <summary>
    /// A comment on a record (a CCT of the messaging center), stamped with its author and time.
    /// </summary>
    public partial class Comments : Record<Comments>
    {
        [Key]
        public int SeqNum { get; set; }
        public string RelatedTable { get; set; }
        public int RelatedTableID { get; set; }
        public string Type { get; set; }
        public string Text { get; set; }
        public string Username { get; set; }
        public DateTime? Date { get; set; }

        public override OperationResponseList Save()
        {
            OperationResponseList result = new OperationResponseList();
            if (string.IsNullOrWhiteSpace(Text))
            {
                result.Add(true, "No comment was given");
                return result;
            }
            Username = DbLogon.Username;
            Date = DateTime.Now;
            return base.Save();
        }
    }

    public static class CommunicationsCenter
    {
        public const string NOTES = "Notes";
        public const string CCTS = "CCTs";
        public const string POST = "Post";
        public const string EMAIL = "Email";

        /// <summary>
        /// The number of each kind of communication on the record (see GetCommunications).
        /// </summary>
        public static CommunicationsCountsJsonModel GetCounts(CountsType countType, int seqNum, string unReadMsgEmailAddress)
        {
            Dictionary<string, List<CommunicationJsonModel>> all = GetCommunications(countType, seqNum, unReadMsgEmailAddress);
            return new CommunicationsCountsJsonModel { Notes = all[NOTES].Count, CCTs = all[CCTS].Count, Post = all[POST].Count, Email = all[EMAIL].Count };
        }

        /// <summary>
        /// The communications on the record by kind: its remarks (those the user may see), comments, PDF documents and
        /// mail; with an address, only the unread mail sent to it.
        /// </summary>
        public static Dictionary<string, List<CommunicationJsonModel>> GetCommunications(CountsType countType, int seqNum, string unReadMsgEmailAddress)
        {
            string table = countType.ToString();
            Func<string, int, bool> about = (t, id) => string.Equals(t, table, StringComparison.OrdinalIgnoreCase) && id == seqNum;
            Dictionary<string, List<Communication>> all = new Dictionary<string, List<Communication>>
            {
                { NOTES, CMNOTES.List().Where(r => about(r.SourceTable.ToString(), r.SourceSeqNum) && r.IsVisible).Select(r => Of(r)).ToList() },
                { CCTS, Comments.List().Where(c => about(c.RelatedTable, c.RelatedTableID)).Select(c => Of(c)).ToList() },
                { POST, PDFHistory.List().Where(p => about(p.RelatedTable, p.RelatedTableID)).Select(p => new Communication { RelatedTable = table, RelatedTableID = seqNum, Type = POST, SeqNum = p.PdfNum, Text = p.Description ?? p.FileName, Username = p.Username, Date = p.Date }).ToList() },
                { EMAIL, RFMSMAIL.List().Where(m => about(m.RelatedTable, m.RelatedTableID) && (string.IsNullOrWhiteSpace(unReadMsgEmailAddress) || (!m.Read && (m.To ?? "").IndexOf(unReadMsgEmailAddress.Trim(), StringComparison.OrdinalIgnoreCase) >= 0)))
                    .Select(m => new Communication { RelatedTable = table, RelatedTableID = seqNum, Type = EMAIL, SeqNum = m.SeqNum, Text = m.Subject, Username = m.From, Date = m.Sent }).ToList() }
            };
            return all.ToDictionary(k => k.Key, k => CommunicationJsonModel.ToJsonModel(k.Value));
        }

        /// <summary>
        /// A customer's remarks and comments (custUid: its number), or a product's comments (prodUid: its number).
        /// </summary>
        public static List<Communication> GetAllNotesAndRemarks(AllNotesType allNotesType, string prodUid, string custUid)
        {
            List<Communication> notes = new List<Communication>();
            string uid = (allNotesType == AllNotesType.Customer) ? custUid : prodUid;
            if (allNotesType != AllNotesType.Undefined && int.TryParse(uid, out int seqNum))
            {
                if (allNotesType == AllNotesType.Customer)
                {
                    notes.AddRange(CMNOTES.List().Where(r => r.SourceTable == SourceDestinationTable.CUSTOMER && r.SourceSeqNum == seqNum && r.IsVisible).Select(r => Of(r)));
                }
                string table = allNotesType.ToString();
                notes.AddRange(Comments.List().Where(c => string.Equals(c.RelatedTable, table, StringComparison.OrdinalIgnoreCase) && c.RelatedTableID == seqNum).Select(c => Of(c)));
            }
            return notes;
        }

        private static Communication Of(CMNOTES remark)
        {
            return new Communication { RelatedTable = remark.SourceTable.ToString(), RelatedTableID = remark.SourceSeqNum, Type = NOTES, SeqNum = remark.SeqNum, Text = remark.Text, Username = remark.Username };
        }

        private static Communication Of(Comments comment)
        {
            return new Communication { RelatedTable = comment.RelatedTable, RelatedTableID = comment.RelatedTableID, Type = CCTS, SeqNum = comment.SeqNum, Text = comment.Text, Username = comment.Username, Date = comment.Date };
        }
    }
}
