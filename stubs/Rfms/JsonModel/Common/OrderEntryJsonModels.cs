// Stand-in for the RFMS library (Rfms.JsonModel.Common): the order-entry records as the client takes and sends them.
using Rfms.Model.Common;
using Rfms.Payments;
using Rfms.Utility;

namespace Rfms.JsonModel.Common
{
    public partial class CountyJsonModel : County
    {
        public CountyJsonModel()
        {
        }

        public CountyJsonModel(County model)
        {
            Utilities.Populate(model, this);
        }

        public County GenerateModel()
        {
            County model = new County();
            Utilities.Populate(this, model);
            return model;
        }
    }

    public partial class JobTypeJsonModel : JobType
    {
        public JobTypeJsonModel()
        {
        }

        public JobTypeJsonModel(JobType model)
        {
            Utilities.Populate(model, this);
        }

        public JobType GenerateModel()
        {
            JobType model = new JobType();
            Utilities.Populate(this, model);
            return model;
        }
    }

    public partial class ExtraCommJsonModel : ExtraComm
    {
        public ExtraCommJsonModel()
        {
        }

        public ExtraCommJsonModel(ExtraComm model)
        {
            Utilities.Populate(model, this);
        }

        public ExtraComm GenerateModel()
        {
            ExtraComm model = new ExtraComm();
            Utilities.Populate(this, model);
            return model;
        }
    }

    public partial class JCXTCommJsonModel : JCXTComm
    {
        public JCXTCommJsonModel()
        {
        }

        public JCXTCommJsonModel(JCXTComm model)
        {
            Utilities.Populate(model, this);
        }

        public JCXTComm GenerateModel()
        {
            JCXTComm model = new JCXTComm();
            Utilities.Populate(this, model);
            return model;
        }
    }

    public partial class TokenInfoJsonModel : TokenInfo
    {
        public TokenInfoJsonModel()
        {
        }

        public TokenInfoJsonModel(TokenInfo model)
        {
            Utilities.Populate(model, this);
        }

        public TokenInfo GenerateModel()
        {
            TokenInfo model = new TokenInfo();
            Utilities.Populate(this, model);
            return model;
        }
    }

    public partial class OverageJsonModel : Overage
    {
        public OverageJsonModel()
        {
        }

        public OverageJsonModel(Overage model)
        {
            Utilities.Populate(model, this);
        }

        public Overage GetModel()
        {
            Overage model = new Overage();
            Utilities.Populate(this, model);
            return model;
        }
    }

    public partial class OverageLineJsonModel : OverageLine
    {
        /// <summary>
        /// The line as a line of the overage given.
        /// </summary>
        public OverageLine GetModel(Overage overage)
        {
            OverageLine model = new OverageLine();
            Utilities.Populate(this, model);
            model.Inv_Num = (overage.OverageHeader == null) ? null : overage.OverageHeader.OrderNumber;
            return model;
        }
    }

    public partial class PaymentOptionJsonModel : PaymentOption
    {
        public PaymentOptionJsonModel(PaymentOption model)
        {
            Utilities.Populate(model, this);
        }
    }
}
