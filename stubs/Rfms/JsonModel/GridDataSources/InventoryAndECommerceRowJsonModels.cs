// Stand-in for the RFMS library (Rfms.JsonModel.GridDataSources): the EDI 832 product, inventory, purchase order and
// card receipt rows as the client takes (and, for inventory, sends) them.
using Rfms.Model.GridDataSources;
using Rfms.Utility;
using System.Collections.Generic;
using System.Linq;

namespace Rfms.JsonModel.GridDataSources
{
    public partial class EC832ProductDataRowJsonModel : EC832ProductDataRow
    {
        public EC832ProductDataRowJsonModel(EC832ProductDataRow row)
        {
            Utilities.Populate(row, this);
        }
    }

    public partial class InventoryDataRowJsonModel : InventoryDataRow
    {
        public InventoryDataRowJsonModel()
        {
        }

        public InventoryDataRowJsonModel(InventoryDataRow row)
        {
            Utilities.Populate(row, this);
        }

        public InventoryDataRow GetModel()
        {
            InventoryDataRow model = new InventoryDataRow();
            Utilities.Populate(this, model);
            return model;
        }
    }

    public partial class PurchaseOrderDataRowJsonModel : PurchaseOrderDataRow
    {
        public PurchaseOrderDataRowJsonModel(PurchaseOrderDataRow row)
        {
            Utilities.Populate(row, this);
        }

        public static List<PurchaseOrderDataRowJsonModel> FromList(List<PurchaseOrderDataRow> rows)
        {
            return rows.Select(r => new PurchaseOrderDataRowJsonModel(r)).ToList();
        }
    }

    public partial class ReceiptForRefundJsonModel : ReceiptForRefundDataRow
    {
        public ReceiptForRefundJsonModel(ReceiptForRefundDataRow row)
        {
            Utilities.Populate(row, this);
        }
    }
}
