// Stand-in for the RFMS library (Rfms.JsonModel.Legacy): BidPro estimates and payables as the legacy API takes them.
// The stand-in database keeps estimates in its Estimate table, under their BidPro number and batch.
using Rfms.Model;
using Rfms.Model.Common;
using Rfms.Model.Composite;
using Rfms.Model.Types;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;

namespace Rfms.JsonModel.Legacy
{
    [Table("Estimate")]
    public partial class LegacyEstimate : Record<LegacyEstimate>
    {
        [Key]
        public string EstimateKey
        {
            get
            {
                return Key(BpNumber, BatchSeqNum);
            }
            set
            {
            }
        }

        public string BpNumber { get; set; }
        public byte BatchSeqNum { get; set; }
        public int CustSeqNum { get; set; }

        /// <summary>
        /// The name BidPro gives the customer; blank when the estimate names a stored customer (CustSeqNum).
        /// </summary>
        public string CustomerName { get; set; }
        public string Salesperson { get; set; }
        public Date EstimateDate { get; set; }
        public bool Exported { get; set; }

        /// <summary>
        /// The order or quote made from the estimate.
        /// </summary>
        public string OrderNumber { get; set; }
        public List<LegacyOrderLine> Lines { get; set; } = new List<LegacyOrderLine>();

        public static string Key(string bpNumber, byte batchSeqNum)
        {
            return (bpNumber ?? "").Trim().ToUpperInvariant() + "|" + batchSeqNum;
        }

        /// <summary>
        /// Stores the estimate; a new one (no BpNumber) gets the number after the highest stored.
        /// </summary>
        public override OperationResponseList Save()
        {
            Lines = Lines ?? new List<LegacyOrderLine>();
            if (string.IsNullOrWhiteSpace(BpNumber))
            {
                BpNumber = (List().Select(e => Order.Sequence(e.BpNumber)).DefaultIfEmpty(0).Max() + 1).ToString();
            }
            if (EstimateDate == null || EstimateDate.IsBlank)
            {
                EstimateDate = Date.Now;
            }
            return base.Save();
        }

        public string Name()
        {
            return string.IsNullOrWhiteSpace(CustomerName) ? LegacyOrder.CustomerName(CustSeqNum) : CustomerName;
        }
    }

    public partial class LegacyPayableList
    {
        public List<Payable> Payables { get; set; }
    }
}
