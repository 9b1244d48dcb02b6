// Stand-in for the RFMS library (Rfms.JsonModel.Composite): SchedulePro's crews, depots, jobs, material types and
// capacities as the client takes and sends them; a job read with its locks carries them beside it.
using Rfms.JsonModel.Common;
using Rfms.Model.BusinessLogic.SchedulePro;
using Rfms.Model.Composite;
using Rfms.Utility;

namespace Rfms.JsonModel.Composite
{
    public partial class ScheduleProCrewJsonModel : ScheduleProCrew
    {
        public ScheduleProCrewJsonModel()
        {
        }

        public ScheduleProCrewJsonModel(ScheduleProCrew model)
        {
            Utilities.Populate(model, this);
        }

        public ScheduleProCrew GenerateModel()
        {
            ScheduleProCrew model = new ScheduleProCrew();
            Utilities.Populate(this, model);
            return model;
        }
    }

    public partial class ScheduleProDepotJsonModel : ScheduleProDepot
    {
        public ScheduleProDepotJsonModel()
        {
        }

        public ScheduleProDepotJsonModel(ScheduleProDepot model)
        {
            Utilities.Populate(model, this);
        }

        public ScheduleProDepot GenerateModel()
        {
            ScheduleProDepot model = new ScheduleProDepot();
            Utilities.Populate(this, model);
            return model;
        }
    }

    public partial class ScheduleProJobJsonModel : ScheduleProJob
    {
        public ScheduleProJobJsonModel()
        {
        }

        public ScheduleProJobJsonModel(ScheduleProJob model)
        {
            Utilities.Populate(model, this);
        }

        public ScheduleProJob GenerateModel()
        {
            ScheduleProJob model = new ScheduleProJob();
            Utilities.Populate(this, model);
            return model;
        }
    }

    public partial class ScheduleProMaterialTypeJsonModel : ScheduleProMaterialType
    {
        public ScheduleProMaterialTypeJsonModel()
        {
        }

        public ScheduleProMaterialTypeJsonModel(ScheduleProMaterialType model)
        {
            Utilities.Populate(model, this);
        }

        public ScheduleProMaterialType GenerateModel()
        {
            ScheduleProMaterialType model = new ScheduleProMaterialType();
            Utilities.Populate(this, model);
            return model;
        }
    }

    public partial class JobCheckJsonModel : JobCheck
    {
        public JobCheckJsonModel(JobCheck row)
        {
            Utilities.Populate(row, this);
        }
    }

    public partial class ScheduleProCapacityJsonModel : ScheduleProCapacity
    {
        public ScheduleProCapacityJsonModel(ScheduleProCapacity row)
        {
            Utilities.Populate(row, this);
        }
    }

    /// <summary>
    /// A job with the locks of the job and of its order that the client sends back to save it.
    /// </summary>
    public partial class ScheduleProJobWithLocksJsonModel
    {
        public ScheduleProJobJsonModel Job { get; set; }
        public LockEntryJsonModel JobLock { get; set; }
        public LockEntryJsonModel OrderLock { get; set; }
    }
}
