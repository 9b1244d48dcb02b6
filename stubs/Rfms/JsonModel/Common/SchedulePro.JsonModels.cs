// Stand-in for the RFMS library (Rfms.JsonModel.Common): SchedulePro's setup records, the providers' records and
// SchedulePro's alerts as the client takes and sends them.
using Rfms.Model.Common;
using Rfms.Utility;

namespace Rfms.JsonModel.Common
{
    public partial class XMATPCJsonModel : XMATPC
    {
        public XMATPCJsonModel()
        {
        }

        public XMATPCJsonModel(XMATPC model)
        {
            Utilities.Populate(model, this);
        }

        public XMATPC GenerateModel()
        {
            XMATPC model = new XMATPC();
            Utilities.Populate(this, model);
            return model;
        }
    }

    public partial class XSTATUSJsonModel : XSTATUS
    {
        public XSTATUSJsonModel()
        {
        }

        public XSTATUSJsonModel(XSTATUS model)
        {
            Utilities.Populate(model, this);
        }

        public XSTATUS GenerateModel()
        {
            XSTATUS model = new XSTATUS();
            Utilities.Populate(this, model);
            return model;
        }
    }

    public partial class XSKILLSJsonModel : XSKILLS
    {
        public XSKILLSJsonModel()
        {
        }

        public XSKILLSJsonModel(XSKILLS model)
        {
            Utilities.Populate(model, this);
        }

        public XSKILLS GenerateModel()
        {
            XSKILLS model = new XSKILLS();
            Utilities.Populate(this, model);
            return model;
        }
    }

    public partial class XTIMEJsonModel : XTIME
    {
        public XTIMEJsonModel()
        {
        }

        public XTIMEJsonModel(XTIME model)
        {
            Utilities.Populate(model, this);
        }

        public XTIME GenerateModel()
        {
            XTIME model = new XTIME();
            Utilities.Populate(this, model);
            return model;
        }
    }

    public partial class XTRACK1JsonModel : XTRACK1
    {
        public XTRACK1JsonModel()
        {
        }

        public XTRACK1JsonModel(XTRACK1 model)
        {
            Utilities.Populate(model, this);
        }

        public XTRACK1 GenerateModel()
        {
            XTRACK1 model = new XTRACK1();
            Utilities.Populate(this, model);
            return model;
        }
    }

    public partial class XTRACK2JsonModel : XTRACK2
    {
        public XTRACK2JsonModel()
        {
        }

        public XTRACK2JsonModel(XTRACK2 model)
        {
            Utilities.Populate(model, this);
        }

        public XTRACK2 GenerateModel()
        {
            XTRACK2 model = new XTRACK2();
            Utilities.Populate(this, model);
            return model;
        }
    }

    public partial class ProvSkillsJsonModel : ProvSkills
    {
        public ProvSkillsJsonModel()
        {
        }

        public ProvSkillsJsonModel(ProvSkills model)
        {
            Utilities.Populate(model, this);
        }

        public ProvSkills GenerateModel()
        {
            ProvSkills model = new ProvSkills();
            Utilities.Populate(this, model);
            return model;
        }
    }

    public partial class ProvUnionCodesJsonModel : ProvUnionCodes
    {
        public ProvUnionCodesJsonModel()
        {
        }

        public ProvUnionCodesJsonModel(ProvUnionCodes model)
        {
            Utilities.Populate(model, this);
        }

        public ProvUnionCodes GenerateModel()
        {
            ProvUnionCodes model = new ProvUnionCodes();
            Utilities.Populate(this, model);
            return model;
        }
    }

    public partial class ProvWageDetersJsonModel : ProvWageDeters
    {
        public ProvWageDetersJsonModel()
        {
        }

        public ProvWageDetersJsonModel(ProvWageDeters model)
        {
            Utilities.Populate(model, this);
        }

        public ProvWageDeters GenerateModel()
        {
            ProvWageDeters model = new ProvWageDeters();
            Utilities.Populate(this, model);
            return model;
        }
    }

    public partial class ScheduleProAlertJsonModel : XBCOE
    {
        public ScheduleProAlertJsonModel()
        {
        }

        public ScheduleProAlertJsonModel(XBCOE model)
        {
            Utilities.Populate(model, this);
        }

        public XBCOE GenerateModel()
        {
            XBCOE model = new XBCOE();
            Utilities.Populate(this, model);
            return model;
        }
    }
}
