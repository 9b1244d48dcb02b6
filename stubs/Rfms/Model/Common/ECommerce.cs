// Stand-in for the RFMS library (Rfms.Model.Common): the E-Commerce setup and documents: the cross reference of the
// suppliers' EDI sender IDs, the stores' accounts with the vendors, the allowed invoice variances, the suppliers'
// invoices (EDI 810) and a force match of an EDI 832 product or color to a product or color of the price list.
using Rfms.Model.Find;
using Rfms.Model.Types;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace Rfms.Model.Common
{
    public enum ForceMatchType
    {
        None,
        Product,
        Color
    }

    /// <summary>
    /// Matches the EDI 832 product or color RcdId to the product or color SeqNum of the price list.
    /// </summary>
    public partial class ForceMatch
    {
        public ForceMatchType ForceMatchType { get; set; }
        public int RcdId { get; set; }
        public int SeqNum { get; set; }
    }

    /// <summary>
    /// The supplier whose EDI documents come from SenderId.
    /// </summary>
    public partial class EC_832SupplierXRef : Record<EC_832SupplierXRef>
    {
        [Key]
        public int SeqNum { get; set; }
        public string SenderId { get; set; }
        public int SupplierNumber { get; set; }
    }

    /// <summary>
    /// A store's account (AccountNumber) with an E-Commerce vendor.
    /// </summary>
    public partial class PO_EDI_Setup : Record<PO_EDI_Setup>
    {
        [Key]
        public int SeqNum { get; set; }
        public int StoreNumber { get; set; }
        public int SupplierNumber { get; set; }
        public string AccountNumber { get; set; }
        public bool Active { get; set; } = true;

        /// <summary>
        /// Adds a setup record for each store that has none.
        /// </summary>
        public static void VerifyEcommRecords()
        {
            HashSet<int> stores = new HashSet<int>(List().Select(s => s.StoreNumber));
            foreach (Store store in Store.AllStores.Where(s => !stores.Contains(s.StoreNumber)))
            {
                new PO_EDI_Setup { StoreNumber = store.StoreNumber }.Save();
            }
        }
    }

    /// <summary>
    /// How far a supplier's (SenderId's) invoice may differ from its purchase order: an amount and a percent.
    /// </summary>
    public partial class EC_810Variance : Record<EC_810Variance>
    {
        [Key]
        public int SeqNum { get; set; }
        public string SenderId { get; set; }
        public int SupplierNumber { get; set; }
        public double VarianceAmount { get; set; }
        public double VariancePercent { get; set; }

        /// <summary>
        /// Adds a record (no variance allowed) for each sender ID of the suppliers (sender ID to supplier) that the list
        /// lacks; true when it added one.
        /// </summary>
        public static bool AddedNewSenderIDs(List<EC_810Variance> list, Dictionary<string, int> senders)
        {
            List<KeyValuePair<string, int>> added = senders.Where(s => !list.Any(v => string.Equals(v.SenderId, s.Key, StringComparison.OrdinalIgnoreCase))).ToList();
            foreach (KeyValuePair<string, int> sender in added)
            {
                new EC_810Variance { SenderId = sender.Key, SupplierNumber = sender.Value }.Save();
            }
            return added.Count > 0;
        }
    }

    public enum ECInvoiceStatus
    {
        Open,
        Posted,
        Cancelled
    }

    /// <summary>
    /// A supplier's invoice received by EDI (810) for a purchase order.
    /// </summary>
    public partial class ECInvoice : Record<ECInvoice>
    {
        [Key]
        public int SeqNum { get; set; }
        public string SenderId { get; set; }
        public int SupplierNumber { get; set; }
        public string InvoiceNumber { get; set; }
        public string PONumber { get; set; }
        public Date InvoiceDate { get; set; }
        public double Amount { get; set; }
        public ECInvoiceStatus Status { get; set; }

        /// <summary>
        /// The invoices of the supplier (0: all) and invoice number (empty: all) dated in the range, the cancelled ones
        /// only when asked.
        /// </summary>
        public static List<ECInvoice> Query(ECInvoiceFind find)
        {
            return List().Where(i => (find.SupplierNumber == 0 || i.SupplierNumber == find.SupplierNumber)
                && (string.IsNullOrWhiteSpace(find.InvoiceNumber) || string.Equals(i.InvoiceNumber, find.InvoiceNumber.Trim(), StringComparison.OrdinalIgnoreCase))
                && Date.InRange(i.InvoiceDate, find.StartDate, find.EndDate) && (find.IncludeCancelled || i.Status != ECInvoiceStatus.Cancelled))
                .OrderBy(i => i.SeqNum).ToList();
        }

        /// <summary>
        /// Cancels the open invoices of the list; one not found or already posted or cancelled is an error.
        /// </summary>
        public static OperationResponseList Cancel(List<int> seqNums)
        {
            OperationResponseList result = new OperationResponseList(ModelOperation.Update, true, "ECInvoice");
            foreach (int seqNum in seqNums)
            {
                ECInvoice invoice = Get(seqNum);
                if (invoice == null || invoice.Status != ECInvoiceStatus.Open)
                {
                    result.Add(true, "E-Commerce invoice " + seqNum + ((invoice == null) ? " was not found" : " is " + invoice.Status.ToString().ToLowerInvariant()));
                }
                else
                {
                    invoice.Status = ECInvoiceStatus.Cancelled;
                    invoice.Save();
                    result.Add(false, "Cancelled E-Commerce invoice " + seqNum);
                }
            }
            return result;
        }
    }

    public static class EComm
    {
        /// <summary>
        /// The stores' account numbers with the vendors, each once (activeOnly: of the active setups only).
        /// </summary>
        public static List<string> GetAccountNumbers(bool activeOnly)
        {
            return PO_EDI_Setup.List().Where(s => (s.Active || !activeOnly) && !string.IsNullOrWhiteSpace(s.AccountNumber))
                .Select(s => s.AccountNumber.Trim()).Distinct().OrderBy(a => a).ToList();
        }
    }
}
