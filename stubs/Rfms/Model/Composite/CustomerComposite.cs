// Stand-in for the RFMS library (Rfms.Model.Composite): a customer with its contacts. The customer is the legacy API's
// (Customer table), so a customer saved by one API is found by the other.
using Rfms.JsonModel.Legacy;
using Rfms.Model.Common;
using System.Collections.Generic;
using System.Linq;

namespace Rfms.Model.Composite
{
    public partial class CustomerComposite
    {
        public LegacyCustomer Customer { get; set; }
        public List<CMCNTCTS> Contacts { get; set; } = new List<CMCNTCTS>();

        public static CustomerComposite Get(int seqNum, bool includeContacts)
        {
            LegacyCustomer customer = LegacyCustomer.Get(seqNum);
            List<CMCNTCTS> contacts = includeContacts ? CMCNTCTS.List().Where(c => c.CustSeqNum == seqNum).ToList() : new List<CMCNTCTS>();
            return (customer == null) ? null : new CustomerComposite { Customer = customer, Contacts = contacts };
        }

        /// <summary>
        /// Stores the customer (a new one gets its number; a branch's main account must be stored), then its contacts.
        /// </summary>
        public OperationResponseList Save()
        {
            OperationResponseList result = new OperationResponseList();
            if (Customer == null || (Customer.MainCustSeqNum != 0 && LegacyCustomer.Get(Customer.MainCustSeqNum) == null))
            {
                result.Add(true, (Customer == null) ? "No customer was given" : "Main customer was not found");
                return result;
            }
            result.AddResults(Customer.Save());
            foreach (CMCNTCTS contact in Contacts ?? new List<CMCNTCTS>())
            {
                contact.CustSeqNum = Customer.SeqNum;
                result.AddResults(contact.Save());
            }
            return result;
        }

        /// <summary>
        /// Deletes the customer and its contacts; a customer with orders or quotes is kept.
        /// </summary>
        public OperationResponseList Delete()
        {
            OperationResponseList result = new OperationResponseList();
            if (LegacyOrder.List().Any(o => o.CustSeqNum == Customer.SeqNum))
            {
                result.Add(true, "Customer has orders and cannot be deleted");
                return result;
            }
            foreach (CMCNTCTS contact in CMCNTCTS.List().Where(c => c.CustSeqNum == Customer.SeqNum))
            {
                result.AddResults(contact.Delete());
            }
            result.AddResults(Customer.Delete());
            return result;
        }
    }
}
