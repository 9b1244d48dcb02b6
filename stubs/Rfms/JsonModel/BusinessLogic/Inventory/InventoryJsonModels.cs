// Stand-in for the RFMS library (Rfms.JsonModel.BusinessLogic.Inventory): costings as the client sends and takes them,
// and the stock that can be consolidated into a roll or item.
using Rfms.BusinessLogic.ECommerce.Costing;
using Rfms.BusinessLogic.Inventory;
using Rfms.Model.GridDataSources;
using Rfms.Model.Inventory;
using Rfms.Utility;
using System.Collections.Generic;
using System.Linq;

namespace Rfms.JsonModel.BusinessLogic.Inventory
{
    public partial class InventoryCostingParametersJsonModel : InventoryCostingParameters
    {
        public InventoryCostingParametersJsonModel()
        {
        }

        public InventoryCostingParametersJsonModel(InventoryCostingParameters parameters)
        {
            Utilities.Populate(parameters, this);
        }

        public InventoryCostingParameters GenerateModel()
        {
            InventoryCostingParameters model = new InventoryCostingParameters();
            Utilities.Populate(this, model);
            return model;
        }
    }

    /// <summary>
    /// What a costing did, a line each.
    /// </summary>
    public partial class CostingProcessResponseJsonModel
    {
        public CostingProcessResponseJsonModel()
        {
        }

        public CostingProcessResponseJsonModel(List<string> messages)
        {
            Messages = messages;
        }

        public List<string> Messages { get; set; } = new List<string>();
    }

    public partial class CostingCalculateTotalsJsonModel : CostingCalculateTotals
    {
        public CostingCalculateTotalsJsonModel(CostingCalculateTotals totals)
        {
            Utilities.Populate(totals, this);
        }
    }

    public partial class CostingAutoMatchEligibleJsonModel : CostingAutoMatchEligible
    {
        public CostingAutoMatchEligibleJsonModel(CostingAutoMatchEligible model)
        {
            Utilities.Populate(model, this);
        }

        public static List<CostingAutoMatchEligibleJsonModel> ListToJson(List<CostingAutoMatchEligible> list)
        {
            return list.Select(m => new CostingAutoMatchEligibleJsonModel(m)).ToList();
        }
    }
}

namespace Rfms.JsonModel.BusinessLogic.Inventory.Consolidate
{
    /// <summary>
    /// The roll or item (its roll number or SeqNum) that other stock is to be consolidated into.
    /// </summary>
    public partial class ConsolidateGetInventory
    {
        public string TargetInventory { get; set; } = "";

        /// <summary>
        /// The other stock on hand, not reserved, of the target's item, color, dye lot and store (none when there is no
        /// such target).
        /// </summary>
        public static List<InventoryDataRow> GetConsolidatableList(ConsolidateGetInventory consolidate)
        {
            List<InventoryItem> items = InventoryItem.List();
            InventoryItem target = items.FirstOrDefault(i => InventoryItem.Same(i.RollNumber, consolidate.TargetInventory) || i.SeqNum.ToString() == (consolidate.TargetInventory ?? "").Trim());
            return items.Where(i => target != null && i.SeqNum != target.SeqNum && i.Quantity > 0 && i.Reserved == 0 && i.ProductSeqNum == target.ProductSeqNum && i.ColorSeqNum == target.ColorSeqNum
                && InventoryItem.Same(i.ItemNumber, target.ItemNumber) && InventoryItem.Same(i.DyeLot, target.DyeLot) && i.Store == target.Store).Select(i => InventoryDataRow.From(i)).ToList();
        }
    }

    public partial class ConsolidateGetInventoryJsonModel : ConsolidateGetInventory
    {
        public ConsolidateGetInventory GenerateModel()
        {
            return Utilities.ConvertType<ConsolidateGetInventory>(this, null);
        }
    }
}
