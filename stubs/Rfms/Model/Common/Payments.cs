// Stand-in for the RFMS library (Rfms.Model.Common): card payment records: pre-authorizations of orders and quotes
// (PreAuth), the card processing configurations (CreditCardConf), what the payment gateway's web hook reports
// (NewCoPayTransaction) and a store's merchant account. The gateway (a host these machines lack) is not reached: a
// pre-authorization saved without the gateway's session key is given one here; nothing is charged.
using Rfms.Model.Flags;
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace Rfms.Model.Common
{
    public partial class PreAuth : Record<PreAuth>
    {
        /// <summary>
        /// The payment gateway's key of the pre-authorization.
        /// </summary>
        [Key]
        public string SessionKey { get; set; }
        public CreditCardDocumentType DocumentType { get; set; }
        public int DocumentNumber { get; set; }

        public override OperationResponseList Save()
        {
            if (string.IsNullOrWhiteSpace(SessionKey))
            {
                SessionKey = "pa_" + Guid.NewGuid().ToString("N");
            }
            return base.Save();
        }

        /// <summary>
        /// The last pre-authorization saved for the document; null when it has none.
        /// </summary>
        public static PreAuth Get(CreditCardDocumentType documentType, int documentNumber)
        {
            return List().LastOrDefault(p => p.DocumentType == documentType && p.DocumentNumber == documentNumber);
        }

        /// <summary>
        /// Deletes the pre-authorization of the session key; false when there is none.
        /// </summary>
        public static bool Delete(string sessionKey)
        {
            PreAuth preAuth = string.IsNullOrWhiteSpace(sessionKey) ? null : Get(sessionKey);
            return preAuth != null && !preAuth.Delete().IsError;
        }
    }

    /// <summary>
    /// A card processing configuration (the legacy API lists them too: ListCreditCardConfigs).
    /// </summary>
    public partial class CreditCardConf : Record<CreditCardConf>
    {
        [Key]
        public int SeqNum { get; set; }
    }

    public partial class NewCoPayTransaction : Record<NewCoPayTransaction>
    {
        /// <summary>
        /// The gateway's message id.
        /// </summary>
        [Key]
        public string Id { get; set; }
        public string Data { get; set; }
    }

    /// <summary>
    /// The store's own merchant account for card payments (its id, user name and password).
    /// </summary>
    public partial class Store
    {
        public string MerID { get; set; }
        public string MerUserName { get; set; }
        public string MerPW { get; set; }
    }
}
