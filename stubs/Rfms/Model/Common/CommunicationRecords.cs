// Stand-in for the RFMS library (Rfms.Model.Common): the communication records of the model API: order tracking, PDF
// documents sent, mail, remarks (the legacy API's Remark table) and remark types (the legacy RemarkType table).
using Newtonsoft.Json;
using Rfms.Database;
using Rfms.Model.Flags;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;

namespace Rfms.Model.Common
{
    /// <summary>
    /// The tracking of an order as Measure Mobile follows it; Recovered marks tracking already read back.
    /// </summary>
    public partial class OrderTracking : Record<OrderTracking>
    {
        [Key]
        public string OrderNum { get; set; }
        public string Status { get; set; }
        public DateTime? Updated { get; set; }
        public bool Recovered { get; set; }

        /// <summary>
        /// The tracking of the orders named (all when none are), without that recovered before unless recoveredPrev.
        /// </summary>
        public static List<OrderTracking> Get(List<string> orderNums, bool recoveredPrev)
        {
            return List().Where(t => (orderNums == null || orderNums.Count == 0 || orderNums.Contains(t.OrderNum, StringComparer.OrdinalIgnoreCase)) && (recoveredPrev || !t.Recovered)).ToList();
        }
    }

    /// <summary>
    /// A PDF document sent (posted) for a record.
    /// </summary>
    public partial class PDFHistory : Record<PDFHistory>
    {
        [Key]
        public int PdfNum { get; set; }
        public string RelatedTable { get; set; }
        public int RelatedTableID { get; set; }
        public string FileName { get; set; }
        public string Description { get; set; }
        public string Username { get; set; }
        public DateTime? Date { get; set; }

        public static OperationResponseList Delete(int pdfNum)
        {
            return Found.Delete(Get(pdfNum), "PDF history");
        }
    }

    /// <summary>
    /// A mail message. These machines have no SMTP server: saving the message records it as sent (Sent), nothing is sent.
    /// </summary>
    public partial class RFMSMAIL : Record<RFMSMAIL>
    {
        [Key]
        public int SeqNum { get; set; }
        public string From { get; set; }
        public string To { get; set; }
        public string Cc { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public string RelatedTable { get; set; }
        public int RelatedTableID { get; set; }
        public DateTime? Sent { get; set; }
        public bool Read { get; set; }

        public override OperationResponseList Save()
        {
            OperationResponseList result = new OperationResponseList();
            if (string.IsNullOrWhiteSpace(To))
            {
                result.Add(true, "No recipient was given");
                return result;
            }
            From = string.IsNullOrWhiteSpace(From) ? DbLogon.Username : From;
            Sent = DateTime.Now;
            return base.Save();
        }

        public static OperationResponseList Delete(int seqNum)
        {
            return Found.Delete(Get(seqNum), "Mail message");
        }
    }

    /// <summary>
    /// A remark on the record that SourceTable and SourceSeqNum name (the legacy API's Remark); a PRIVATE one is seen
    /// only by its Username.
    /// </summary>
    [Table("Remark")]
    public partial class CMNOTES : Record<CMNOTES>
    {
        [Key]
        public int SeqNum { get; set; }
        public SourceDestinationTable SourceTable { get; set; }
        public int SourceSeqNum { get; set; }
        public string Text { get; set; }
        public string RemarkType { get; set; }
        public bool OneTime { get; set; }
        public bool Permanent { get; set; }
        public ViewingRights ViewingRights { get; set; }
        public string Username { get; set; }

        [JsonIgnore]
        public bool IsVisible
        {
            get
            {
                return ViewingRights == ViewingRights.PUBLIC || string.Equals(Username, DbLogon.Username, StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// The remark, when the user may see it.
        /// </summary>
        public static CMNOTES Get(int seqNum)
        {
            CMNOTES remark = Record<CMNOTES>.Get(seqNum);
            return (remark != null && remark.IsVisible) ? remark : null;
        }

        /// <summary>
        /// Stores the remark; a new one is the calling user's.
        /// </summary>
        public override OperationResponseList Save()
        {
            OperationResponseList result = new OperationResponseList();
            if (string.IsNullOrWhiteSpace(Text))
            {
                result.Add(true, "No remark was given");
                return result;
            }
            if (SeqNum != 0 && Get(SeqNum) == null)
            {
                result.Add(true, "Remark was not found");
                return result;
            }
            Username = (SeqNum == 0 || string.IsNullOrWhiteSpace(Username)) ? DbLogon.Username : Username;
            return base.Save();
        }

        public static OperationResponseList Delete(int seqNum)
        {
            return Found.Delete(Get(seqNum), "Remark");
        }
    }

    /// <summary>
    /// A remark type (the legacy API's RemarkType, there known by its Code).
    /// </summary>
    [Table("RemarkType")]
    public partial class CMRMTYPE : Record<CMRMTYPE>
    {
        [Key]
        public int SeqNum { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        public bool Inactive { get; set; }
        public bool IsSystemGenerated { get; set; }

        public static List<CMRMTYPE> List(bool inactives)
        {
            return List().Where(t => inactives || !t.Inactive).ToList();
        }

        public static OperationResponseList Delete(int seqNum)
        {
            return Found.Delete(Get(seqNum), "Remark type");
        }
    }

    /// <summary>
    /// Deletes a record that was found; names what was not.
    /// </summary>
    internal static class Found
    {
        public static OperationResponseList Delete<T>(T record, string name) where T : Record<T>
        {
            OperationResponseList result = (record != null) ? record.Delete() : new OperationResponseList();
            if (record == null)
            {
                result.Add(true, name + " was not found");
            }
            return result;
        }
    }
}
