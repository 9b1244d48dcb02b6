// Stand-in for the RFMS library (Rfms.Model.Common.Attachments): the attachments as the model API adds and reads them
// (the legacy API's Attachment table), and the paperless document types.
using Rfms.Model.Lookups;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rfms.Model.Common.Attachments
{
    public partial class Attachment
    {
        public string Tags { get; set; }
        public int RelatedRecordId { get; set; }

        /// <summary>
        /// The paperless document an attachment without data of its own names.
        /// </summary>
        public string PaperlessDocument { get; set; }

        /// <summary>
        /// Stores the file (its bytes) for the record the parameters name; the error says why it was not.
        /// </summary>
        public static (Attachment model, string errorMessage) Add(byte[] data, string fileName, string tags, string docType, AttachmentParameters parameters, int relatedRecordId, bool paperless)
        {
            return (data == null || data.Length == 0) ? (null, "No file was given") : Store(Convert.ToBase64String(data), null, fileName, tags, docType, parameters, relatedRecordId);
        }

        /// <summary>
        /// Stores an attachment naming a paperless document (with no data of its own).
        /// </summary>
        public static (Attachment model, string errorMessage) Add(string paperlessDocument, string fileName, string tags, string docType, AttachmentParameters parameters, int relatedRecordId, bool paperless)
        {
            return Store(null, paperlessDocument, fileName, tags, docType, parameters, relatedRecordId);
        }

        private static (Attachment model, string errorMessage) Store(string data, string paperlessDocument, string fileName, string tags, string docType, AttachmentParameters parameters, int relatedRecordId)
        {
            if (parameters.Group == PictureGroups.UNKNOWN || parameters.Group == PictureGroups.UNINITIALIZED)
            {
                return (null, "Attachment type was not given");
            }
            Attachment attachment = new Attachment { Data = data, PaperlessDocument = paperlessDocument, ShortFileName = fileName, Tags = tags, DocumentType = docType, RelatedRecordId = relatedRecordId };
            attachment.Link(parameters);
            OperationResponseList result = attachment.Save();
            return result.IsError ? (null, result.AllMessages) : (attachment, "");
        }

        /// <summary>
        /// The attachment's file (base64); null when there is no such attachment or it has no data of its own.
        /// </summary>
        public static string GetAttachmentData(int seqNum)
        {
            Attachment attachment = Get(seqNum);
            return (attachment != null) ? attachment.Data : null;
        }

        public static bool Delete(int seqNum)
        {
            return !new Attachment { SeqNum = seqNum }.Delete().IsError;
        }

        /// <summary>
        /// Links the attachment to the record the parameters name; null when there is no such attachment or no group.
        /// </summary>
        public static Attachment UpdatePaperlessLinking(AttachmentParameters parameters, int seqNum)
        {
            Attachment attachment = Get(seqNum);
            if (attachment == null || parameters.Group == PictureGroups.UNKNOWN || parameters.Group == PictureGroups.UNINITIALIZED)
            {
                return null;
            }
            attachment.Link(parameters);
            return attachment.Save().IsError ? null : attachment;
        }
    }

    /// <summary>
    /// The paperless system's document types (the PaperlessDocumentType table).
    /// </summary>
    public static class PaperlessApiWrapper
    {
        /// <summary>
        /// The types of the group (UNKNOWN: all groups) whose description holds the text given; libraryId names the
        /// paperless library (the stand-in database holds one).
        /// </summary>
        public static List<PaperlessDocumentType> ListPaperlessDocumentTypes(string description, PictureGroups group, int libraryId)
        {
            return PaperlessDocumentType.List().Where(t => (group == PictureGroups.UNKNOWN || t.Group == group)
                && (t.Description ?? "").IndexOf(description ?? "", StringComparison.OrdinalIgnoreCase) >= 0).ToList();
        }

        /// <summary>
        /// The group's type marked IsDefault, else its first; 0 when it has none.
        /// </summary>
        public static int GetPaperlessDefaultDocumentType(PictureGroups group, int libraryId)
        {
            PaperlessDocumentType type = ListPaperlessDocumentTypes("", group, libraryId).OrderBy(t => !t.IsDefault).FirstOrDefault();
            return (type != null) ? type.SeqNum : 0;
        }
    }
}
