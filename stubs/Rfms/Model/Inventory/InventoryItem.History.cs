// Stand-in for the RFMS library (Rfms.Model.Inventory): what a save of stock writes to its history (a receipt, a
// change of quantity or cost, a move), and whether its cost is the supplier's invoiced cost (costed).
using Newtonsoft.Json;
using Rfms.Database;
using Rfms.Model.Common;
using Rfms.Model.Types;
using System;

namespace Rfms.Model.Inventory
{
    public partial class InventoryItem
    {
        /// <summary>
        /// True once UnitCost is the cost the supplier invoiced (see Costing).
        /// </summary>
        public bool Costed { get; set; }

        /// <summary>
        /// What the next save writes its change of quantity or cost as (Adjust, Costing, ...); none: Change.
        /// </summary>
        [JsonIgnore]
        public string HistoryType { get; set; }

        public override OperationResponseList Save()
        {
            InventoryItem old = (SeqNum == 0) ? null : Get(SeqNum);
            OperationResponseList result = base.Save();
            if (old == null || old.Quantity != Quantity || old.UnitCost != UnitCost)
            {
                Write((old == null) ? "Receive" : HistoryType ?? "Change", Quantity - ((old == null) ? 0 : old.Quantity), null);
            }
            if (old != null && !Same(old.Location, Location))
            {
                Write(ItemHst.MOVE, 0, old.Location);
            }
            return result;
        }

        /// <summary>
        /// True when this is the stock of that stock (import) number, roll number and SeqNum; one not given (empty, 0)
        /// does not count.
        /// </summary>
        public bool Is(string importNum, string rollId, int seqNum)
        {
            return (string.IsNullOrWhiteSpace(importNum) || Same(SerialNumber, importNum)) && (string.IsNullOrWhiteSpace(rollId) || Same(RollNumber, rollId)) && (seqNum <= 0 || SeqNum == seqNum);
        }

        public static bool Same(string a, string b)
        {
            return string.Equals((a ?? "").Trim(), (b ?? "").Trim(), StringComparison.OrdinalIgnoreCase);
        }

        private void Write(string type, double quantity, string fromLocation)
        {
            new ItemHst { InventorySeqNum = SeqNum, ItemNumber = ItemNumber, RollNumber = RollNumber, Store = Store, Date = Date.Now, Type = type, Quantity = quantity, UnitCost = UnitCost, Location = Location, FromLocation = fromLocation, Username = DbLogon.Username }.Save();
        }
    }
}
