// Stand-in for the RFMS library (Rfms.JsonModel.Find): the criteria of SchedulePro's job and alert queries as the
// client sends them.
using Rfms.Model.Find;
using Rfms.Utility;

namespace Rfms.JsonModel.Find
{
    public partial class ScheduleProFindJsonModel : ScheduleProFind
    {
        public ScheduleProFind SPGetModel()
        {
            return Utilities.ConvertType<ScheduleProFind>(this, null);
        }
    }

    public partial class SPAlertFindJsonModel : SPAlertFind
    {
        public SPAlertFind GenerateModel()
        {
            return Utilities.ConvertType<SPAlertFind>(this, null);
        }
    }
}
