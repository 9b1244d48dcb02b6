// Stand-in for the RFMS library (Rfms.JsonModel.Common): soft reserves, stock moves, adjustment types and
// notification setups as the client takes and sends them.
using Rfms.Model.Common;
using Rfms.Utility;
using System.Collections.Generic;
using System.Linq;

namespace Rfms.JsonModel.Common
{
    public partial class SoftResvJsonModel : SoftResv
    {
        public SoftResvJsonModel()
        {
        }

        public SoftResvJsonModel(SoftResv model)
        {
            Utilities.Populate(model, this);
        }

        public SoftResv GenerateModel()
        {
            SoftResv model = new SoftResv();
            Utilities.Populate(this, model);
            return model;
        }
    }

    public partial class LocationHistoryJsonModel : LocationHistory
    {
        public LocationHistoryJsonModel(LocationHistory model)
        {
            Utilities.Populate(model, this);
        }
    }

    public partial class AdjustmentTypeJsonModel : AdjustmentType
    {
        public AdjustmentTypeJsonModel(AdjustmentType model)
        {
            Utilities.Populate(model, this);
        }

        public static List<AdjustmentTypeJsonModel> ToJsonModel(List<AdjustmentType> list)
        {
            return list.Select(t => new AdjustmentTypeJsonModel(t)).ToList();
        }
    }

    public partial class NotificationSetUpJsonModel : NotificationSetUp
    {
        public NotificationSetUpJsonModel()
        {
        }

        public NotificationSetUpJsonModel(NotificationSetUp model)
        {
            Utilities.Populate(model, this);
        }

        public NotificationSetUp GenerateModel()
        {
            NotificationSetUp model = new NotificationSetUp();
            Utilities.Populate(this, model);
            return model;
        }
    }
}
