// Stand-in for the RFMS library (Rfms.JsonModel.Composite): stock, its history and purchase orders as the client
// takes and sends them.
using Rfms.Model.Composite;
using Rfms.Utility;

namespace Rfms.JsonModel.Composite
{
    public partial class InventoryJsonModel : Inventory
    {
        public InventoryJsonModel(Inventory model)
        {
            Utilities.Populate(model, this);
        }
    }

    public partial class InventoryHistoryJsonModel : InventoryHistory
    {
        public InventoryHistoryJsonModel(InventoryHistory model)
        {
            Utilities.Populate(model, this);
        }
    }

    public partial class PurchaseOrderCompositeJsonModel : PurchaseOrderComposite
    {
        public PurchaseOrderCompositeJsonModel()
        {
        }

        public PurchaseOrderCompositeJsonModel(PurchaseOrderComposite model)
        {
            Utilities.Populate(model, this);
        }

        public PurchaseOrderComposite GenerateModel()
        {
            PurchaseOrderComposite model = new PurchaseOrderComposite();
            Utilities.Populate(this, model);
            return model;
        }
    }
}
