// Stand-in for the RFMS library (Rfms.Model.BusinessLogic.Receiving): receiving goods into the warehouse.
using Rfms.Model.Types;

namespace Rfms.Model.BusinessLogic.Receiving
{
    public static partial class Receiving
    {
        public const string WAREHOUSE_DEFAULT_LOCATION = "WAREHOUSE";
    }

    public partial class WarehouseReceiveParameters
    {
        public WarehouseReceiveParameters()
        {
        }

        public WarehouseReceiveParameters(string mode)
        {
            Mode = mode;
        }

        public string Mode { get; set; }
        public string PONumber { get; set; }
        public string BillOfLading { get; set; }
        public Date DateReceived { get; set; }
        public string RollItemNumber { get; set; }
        public double Quantity { get; set; }
        public string Location { get; set; }
        public string RunLot { get; set; }
        public string DyeLot { get; set; }
        public bool PrintTags { get; set; }
        public int ASNItemSeqNum { get; set; }
        public bool SatisfyPo { get; set; }
        public int Store { get; set; }
        public double UnitPrice { get; set; }
    }
}
