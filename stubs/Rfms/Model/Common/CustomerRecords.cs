// Stand-in for the RFMS library (Rfms.Model.Common): the customer records of the model API: contacts, recurring
// descriptions and certification types.
using Rfms.JsonModel.Legacy;
using Rfms.Model.Find;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace Rfms.Model.Common
{
    /// <summary>
    /// A contact person of a customer (CustSeqNum, a customer of the legacy API's Customer table).
    /// </summary>
    public partial class CMCNTCTS : Record<CMCNTCTS>
    {
        [Key]
        public int SeqNum { get; set; }
        public int CustSeqNum { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Title { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }

        public override OperationResponseList Save()
        {
            OperationResponseList result = new OperationResponseList();
            if (CustSeqNum != 0 && LegacyCustomer.Get(CustSeqNum) == null)
            {
                result.Add(true, "Customer was not found");
                return result;
            }
            return base.Save();
        }

        public static OperationResponseList Delete(int seqNum)
        {
            return Found.Delete(Get(seqNum), "Contact");
        }

        /// <summary>
        /// The contacts of the refresh list, and those whose name, phone or e-mail holds every word of the search value.
        /// </summary>
        public static List<CMCNTCTS> Query(CMCNTCTSFind find)
        {
            string[] words = (find.SearchValue ?? "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            return List().Where(c => (find.RefreshList != null && find.RefreshList.Contains(c.SeqNum))
                || (words.Length > 0 && words.All(w => string.Join(" ", c.FirstName, c.LastName, c.Phone, c.Email).IndexOf(w, StringComparison.OrdinalIgnoreCase) >= 0)))
                .OrderBy(c => c.LastName).ThenBy(c => c.FirstName).ToList();
        }
    }

    public partial class RecurDesc : Record<RecurDesc>
    {
        [Key]
        public int SeqNum { get; set; }
        public string Description { get; set; }
    }

    /// <summary>
    /// A certification type; a deleted one stays, marked Deleted.
    /// </summary>
    public partial class CertificationType : Record<CertificationType>
    {
        [Key]
        public int SeqNum { get; set; }
        public string Description { get; set; }
        public bool Deleted { get; set; }

        public static List<CertificationType> List(bool showDeleted)
        {
            return List().Where(t => showDeleted || !t.Deleted).ToList();
        }

        public override OperationResponseList Delete()
        {
            Deleted = true;
            return Save();
        }
    }
}
