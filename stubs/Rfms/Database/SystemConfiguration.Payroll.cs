// Stand-in for the RFMS library (Rfms.Database): the payroll settings and the country of the system configuration.
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Rfms.Model.Types;

namespace Rfms.Database
{
    public partial class SystemConfiguration
    {
        public PayrollSettings PayrollSettings { get; set; } = new PayrollSettings();
    }

    /// <summary>
    /// IsPreparePayLocked is set while a payroll is being prepared.
    /// </summary>
    public partial class PayrollSettings
    {
        public bool IsPreparePayLocked { get; set; }
    }

    public partial class CommonSettings
    {
        /// <summary>
        /// The country the business is in: it chooses the tax rates that apply.
        /// </summary>
        public Country CountryCode { get; set; }
    }
}

namespace Rfms.Model.Types
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum Country
    {
        US,
        CA,
        UK,
        AU,
        NZ
    }
}
