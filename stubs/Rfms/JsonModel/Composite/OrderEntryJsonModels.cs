// Stand-in for the RFMS library (Rfms.JsonModel.Composite): orders, their lines, change orders, billing groups,
// baselines and providers' rates as the client takes and sends them.
using Rfms.Model.Composite;
using Rfms.Utility;
using System.Collections.Generic;

namespace Rfms.JsonModel.Composite
{
    public partial class OrderJsonModel
    {
        public OrderJsonModel()
            : base(null, false, false)
        {
        }

        public Order GenerateModel()
        {
            return new Order(Header, false, false);
        }
    }

    public partial class OrderLineJsonModel : OrderLine
    {
        public OrderLineJsonModel()
        {
        }

        public OrderLineJsonModel(OrderLine model)
        {
            Utilities.Populate(model, this);
        }

        /// <summary>
        /// The line as a line of the order given.
        /// </summary>
        public OrderLine GetModel(Order order)
        {
            return new OrderLine(order, this);
        }
    }

    public partial class AddonCreditMemoJsonModel : AddonCreditMemo
    {
        public AddonCreditMemoJsonModel()
        {
        }

        public AddonCreditMemoJsonModel(AddonCreditMemo model)
        {
            Utilities.Populate(model, this);
        }

        public AddonCreditMemo GetModel()
        {
            AddonCreditMemo model = new AddonCreditMemo();
            Utilities.Populate(this, model);
            return model;
        }
    }

    public partial class BillingGroupJsonModel : BillingGroup
    {
        public BillingGroupJsonModel()
        {
        }

        /// <summary>
        /// The stand-in's values have no separate defaults, so returnDefaultsForValues changes nothing.
        /// </summary>
        public BillingGroupJsonModel(BillingGroup model, bool returnDefaultsForValues)
        {
            Utilities.Populate(model, this);
        }

        public BillingGroup GenerateModel()
        {
            BillingGroup model = new BillingGroup();
            Utilities.Populate(this, model);
            return model;
        }
    }

    /// <summary>
    /// A new billing group: its name and the orders (by their numbers' digits) it joins; saving it refuses an order
    /// that is not stored or is in another group.
    /// </summary>
    public partial class BillingGroupCreateJsonModel
    {
        public string Name { get; set; }
        public List<int> OrderSeqNums { get; set; } = new List<int>();

        public BillingGroup GenerateModel()
        {
            BillingGroup model = new BillingGroup { Name = Name };
            OrderSeqNums.ForEach(s => model.Orders.Add(new BillingGroupOrder { OrderNumber = Order.Format(Order.ORDER_PREFIX, s) }));
            return model;
        }
    }

    public partial class BaseLineCompositeJsonModel : BaseLineComposite
    {
        public BaseLineCompositeJsonModel(BaseLineComposite model)
        {
            Utilities.Populate(model, this);
        }
    }

    public partial class ProviderRatesJsonModel : ProviderRates
    {
        public ProviderRatesJsonModel()
        {
        }

        public ProviderRatesJsonModel(ProviderRates model)
        {
            Utilities.Populate(model, this);
        }

        public ProviderRates GenerateModel()
        {
            ProviderRates model = new ProviderRates();
            Utilities.Populate(this, model);
            return model;
        }
    }
}
