// Stand-in for the RFMS library (Rfms.Model.Common): more of a payable for the model API, and the payables' other
// records: the rows of the Payable table as ActsPay (the same records as Payable), recurring payables (RecurAP table;
// a payable with IsRecurring is kept there instead), voided payables (VoidedPayable table) and the GST codes (the
// GstCode table of the lookups).
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Rfms.Model.Inventory;
using Rfms.Model.Types;
using Rfms.Utility;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Globalization;
using System.Linq;

namespace Rfms.Model.Common
{
    public partial class Payable
    {
        public Payable()
        {
        }

        /// <summary>
        /// The payable of the row, always with its lines: the stand-in locks only through RecordLocking.
        /// </summary>
        public Payable(ActsPay actsPay, bool getChildren, bool lockRecord, bool forEdit)
        {
            Utilities.Populate(actsPay, this);
        }

        /// <summary>
        /// The payable that a recurring payable makes (none: a new one); it has no postings to show.
        /// </summary>
        public Payable(RecurAP recurAP, bool showDetails = true, bool showPosting = false)
        {
            if (recurAP != null)
            {
                Utilities.Populate(recurAP, this);
            }
            IsRecurring = true;
        }

        public int Store { get; set; }
        public string GSTCode { get; set; }
        public double DiscountPercent { get; set; }
        public Date DiscountDate { get; set; }

        /// <summary>
        /// The discount taken when it was paid (AmountPaid counts it too).
        /// </summary>
        public double DiscountTaken { get; set; }

        /// <summary>
        /// The number of the order (O000005 is 5) whose job cost the payable is; 0: none.
        /// </summary>
        public int OrderAppliedTo { get; set; }
        public bool IsRecurring { get; set; }

        /// <summary>
        /// A recurring payable's count of payables it still makes (blank: no end).
        /// </summary>
        public string MaximumRecurrence { get; set; }
        public string NumberRemaining { get; set; }
        public List<PayableDetail> PayableDetails { get; set; } = new List<PayableDetail>();

        /// <summary>
        /// What is left to pay; what a client sends for this and the amounts below is ignored.
        /// </summary>
        public double Balance
        {
            get
            {
                return Math.Round(Amount - AmountPaid, 2);
            }
            set
            {
            }
        }

        /// <summary>
        /// Its lines' total, else its Amount.
        /// </summary>
        public double InvoiceTotal
        {
            get
            {
                return (PayableDetails.Count == 0) ? Amount : Math.Round(PayableDetails.Sum(d => d.Amount), 2);
            }
            set
            {
            }
        }

        /// <summary>
        /// The GST within InvoiceTotal at the rate of its GST code.
        /// </summary>
        public double GSTIncludedAmount
        {
            get
            {
                GSTCodes code = GSTCodes.Get(GSTCode);
                return (code == null) ? 0 : Math.Round(InvoiceTotal * code.Rate / (100 + code.Rate), 2);
            }
            set
            {
            }
        }

        /// <summary>
        /// The discount on the balance while the discount date has not passed.
        /// </summary>
        public double ProjectedDiscountAmount
        {
            get
            {
                return (DiscountDate == null || DiscountDate.IsBlank || Date.Now <= DiscountDate) ? Math.Round(Balance * DiscountPercent / 100, 2) : 0;
            }
            set
            {
            }
        }

        public double ProjectedCheckAmount
        {
            get
            {
                return Math.Round(Balance - ProjectedDiscountAmount, 2);
            }
            set
            {
            }
        }

        public int DaysUntilDue
        {
            get
            {
                return (DueDate == null || DueDate.IsBlank) ? 0 : (int)(DueDate.Value - DateTime.Today).TotalDays;
            }
            set
            {
            }
        }

        [JsonIgnore]
        public new bool ExistsInDatabase
        {
            get
            {
                return IsRecurring ? RecurAP.Get(SeqNum) != null : Get(SeqNum) != null;
            }
        }

        /// <summary>
        /// Stores the payable; a supplier's invoice number is used once.
        /// </summary>
        public override OperationResponseList Save()
        {
            OperationResponseList result = new OperationResponseList(ModelOperation.Save, false, this);
            if (IsRecurring)
            {
                RecurAP recurAP = JObject.FromObject(this).ToObject<RecurAP>();
                result.AddResults(recurAP.Save());
                SeqNum = recurAP.SeqNum;
            }
            else if (List().Any(p => p.SeqNum != SeqNum && p.SupplierNumber == SupplierNumber && string.Equals(p.InvoiceNumber, InvoiceNumber, StringComparison.OrdinalIgnoreCase)))
            {
                result.AddResult("InvoiceNumber", "Invoice number " + InvoiceNumber + " already exists for supplier " + SupplierNumber);
            }
            else
            {
                result.AddResults(base.Save());
            }
            return result;
        }

        public override OperationResponseList Delete()
        {
            return IsRecurring ? new RecurAP { SeqNum = SeqNum }.Delete() : base.Delete();
        }

        /// <summary>
        /// True when the supplier text is the payable's supplier number or name.
        /// </summary>
        public bool IsSupplier(string supplier)
        {
            string text = (supplier ?? "").Trim();
            return text == SupplierNumber.ToString(CultureInfo.InvariantCulture) || string.Equals(text, SupplierName, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The payable of that number, always with its lines (see the ActsPay constructor).
        /// </summary>
        public static Payable Get(int seqNum, bool getChildren, bool lockRecord, bool forEdit)
        {
            return Get(seqNum);
        }

        public static List<Payable> List(List<int> seqNums)
        {
            return List().Where(p => seqNums.Contains(p.SeqNum)).ToList();
        }

        public static OperationResponseList FlagPayables(List<int> seqNums, bool flag)
        {
            OperationResponseList result = new OperationResponseList(ModelOperation.SetRecord, false, "Payable");
            foreach (int seqNum in seqNums)
            {
                Payable payable = Get(seqNum);
                if (payable == null)
                {
                    result.AddResult("SeqNum", "Payable " + seqNum + " was not found");
                }
                else
                {
                    payable.Flagged = flag;
                    result.AddResults(payable.Save());
                }
            }
            return result;
        }

        /// <summary>
        /// The flagged payables with a balance to pay.
        /// </summary>
        public static List<int> GetFlaggedPayableSeqNums()
        {
            return List().Where(p => p.Flagged && p.Balance > 0).Select(p => p.SeqNum).ToList();
        }

        /// <summary>
        /// The lines of the supplier's latest invoice; null when it has none.
        /// </summary>
        public static List<PayableDetail> GetLastAPDetailsForSupplier(string supplier)
        {
            Payable last = List().Where(p => p.IsSupplier(supplier)).OrderBy(p => p.InvoiceDate).ThenBy(p => p.SeqNum).LastOrDefault();
            return (last == null) ? null : last.PayableDetails;
        }

        /// <summary>
        /// The stock received on the purchase order of the supplier's invoice.
        /// </summary>
        public static PayableInventory InventoryOnPayable(string supplier, string invoiceNumber)
        {
            ActsPay payable = ActsPay.Get(supplier, invoiceNumber);
            string poNumber = (payable == null) ? null : Get(payable.SeqNum).PONumber;
            List<InventoryItem> items = string.IsNullOrWhiteSpace(poNumber) ? new List<InventoryItem>() : InventoryItem.List().Where(i => string.Equals(i.PONumber, poNumber, StringComparison.OrdinalIgnoreCase)).ToList();
            return new PayableInventory { Supplier = supplier, InvoiceNumber = invoiceNumber, PONumber = poNumber, Items = items, TotalCost = Math.Round(items.Sum(i => i.Quantity * i.UnitCost), 2) };
        }
    }

    /// <summary>
    /// A line of a payable: the amount charged to an account code (and sub-account) of a store.
    /// </summary>
    public partial class PayableDetail
    {
        public string Act { get; set; }
        public string Sub { get; set; }
        public double Amount { get; set; }

        [JsonExtensionData]
        private IDictionary<string, JToken> _detailFields = new Dictionary<string, JToken>();
    }

    public partial class PayableInventory
    {
        public string Supplier { get; set; }
        public string InvoiceNumber { get; set; }
        public string PONumber { get; set; }
        public List<InventoryItem> Items { get; set; }
        public double TotalCost { get; set; }
    }

    [Table("Payable")]
    public partial class ActsPay : Record<ActsPay>
    {
        [Key]
        public int SeqNum { get; set; }

        /// <summary>
        /// The supplier's (number or name) invoice of that number.
        /// </summary>
        public static ActsPay Get(string supplier, string invoiceNumber)
        {
            Payable payable = Payable.List().FirstOrDefault(p => p.IsSupplier(supplier) && string.Equals(p.InvoiceNumber, invoiceNumber, StringComparison.OrdinalIgnoreCase));
            return (payable == null) ? null : Get(payable.SeqNum);
        }
    }

    /// <summary>
    /// A payable that is made again and again (see Payable, whose fields it keeps).
    /// </summary>
    public partial class RecurAP : Record<RecurAP>
    {
        [Key]
        public int SeqNum { get; set; }
        public int SupplierNumber { get; set; }
        public string SupplierName { get; set; }
        public string InvoiceNumber { get; set; }
        public string MaximumRecurrence { get; set; }
    }

    /// <summary>
    /// A payable taken back before anything was paid on it, under its own number.
    /// </summary>
    public partial class VoidedPayable : Record<VoidedPayable>
    {
        [Key]
        public int SeqNum { get; set; }
        public Date VoidDate { get; set; }
        public string VoidedBy { get; set; }
    }

    [Table("GstCode")]
    public partial class GSTCodes : Record<GSTCodes>
    {
        [Key]
        public string Code { get; set; }

        /// <summary>
        /// Percent.
        /// </summary>
        public double Rate { get; set; }
        public bool Inactive { get; set; }

        /// <summary>
        /// The active codes, by code.
        /// </summary>
        public static List<GSTCodes> ListFiltered()
        {
            return List().Where(c => !c.Inactive).OrderBy(c => c.Code).ToList();
        }
    }
}
