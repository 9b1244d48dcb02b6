// Stand-in for the RFMS library (Rfms.Database): the card payment settings of the system configuration. A change
// to the settings in use is written to the data file at once.
using Newtonsoft.Json.Linq;

namespace Rfms.Database
{
    public partial class SystemConfiguration
    {
        public PaymentSettings PaymentSettings { get; set; } = new PaymentSettings();
    }

    public partial class PaymentSettings
    {
        private string _primaryMerchantId;

        /// <summary>
        /// The merchant account that card payments go to when their store has none of its own (Store.MerID).
        /// </summary>
        public string PrimaryMerchantId
        {
            get
            {
                return _primaryMerchantId;
            }
            set
            {
                _primaryMerchantId = value;
                if (DbLogon.SystemConfiguration.PaymentSettings == this)
                {
                    DbLogon.WriteSettings("PaymentSettings", this);
                }
            }
        }
    }

    public static partial class DbLogon
    {
        /// <summary>
        /// Writes one group of settings into the SystemConfiguration of the data file.
        /// </summary>
        internal static void WriteSettings(string name, object settings)
        {
            lock (_lock)
            {
                JObject configuration = _data["SystemConfiguration"] as JObject;
                if (configuration == null)
                {
                    configuration = new JObject();
                    _data["SystemConfiguration"] = configuration;
                }
                configuration[name] = JToken.FromObject(settings);
                Write();
            }
        }
    }
}
