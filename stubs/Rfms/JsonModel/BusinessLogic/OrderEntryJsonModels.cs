// Stand-in for the RFMS library (Rfms.JsonModel.BusinessLogic): the parameters and results of the order-entry rules
// as the client sends and takes them.
using Rfms.BusinessLogic.Accounting;
using Rfms.Utility;

namespace Rfms.JsonModel.BusinessLogic
{
    public partial class JobCostParametersJsonModel : JobCostParameters
    {
        public JobCostParameters GetModel()
        {
            JobCostParameters model = new JobCostParameters();
            Utilities.Populate(this, model);
            return model;
        }
    }
}

namespace Rfms.JsonModel.BusinessLogic.OrderEntry
{
    using Rfms.BusinessLogic.OrderEntry;
    using Rfms.BusinessLogic.OrderEntry.Reports;
    using Rfms.JsonModel.Legacy;
    using Rfms.Model.Composite;
    using Rfms.Model.GridDataSources;
    using System.Collections.Generic;
    using System.Linq;

    public partial class ExportQuoteParametersJsonModel : ExportQuoteParameters
    {
        public ExportQuoteParameters GetModel()
        {
            ExportQuoteParameters model = new ExportQuoteParameters();
            Utilities.Populate(this, model);
            return model;
        }
    }

    public partial class BaselineFinancialProgressJsonModel : BaselineFinancialProgress
    {
        public BaselineFinancialProgressJsonModel(BaselineFinancialProgress model)
        {
            Utilities.Populate(model, this);
        }
    }

    /// <summary>
    /// An order's picking ticket: its lines waiting to be picked.
    /// </summary>
    public partial class PickingTicketJsonModel
    {
        public PickingTicketJsonModel(Order order)
        {
            Lines = PickingTicket.GetLinesReadyToPickForOrder(order);
            OrderNumber = order.Header.OrderNumber;
            CustomerName = LegacyOrder.CustomerName(order.ToLegacyOrder().CustSeqNum);
            PickingTicketNumber = Lines.Select(l => l.PickingTicketNumber).FirstOrDefault();
        }

        public string OrderNumber { get; set; }
        public string CustomerName { get; set; }
        public string PickingTicketNumber { get; set; }
        public List<LinesReadyToPickDataRow> Lines { get; set; }
    }
}
