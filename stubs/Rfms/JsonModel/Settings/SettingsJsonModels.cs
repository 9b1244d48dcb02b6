// Stand-in for the RFMS library (Rfms.JsonModel.Settings): the user's settings and the system information as the client
// takes them. A user's settings are the legacy API's user parameters (the defaults, overridden by the user's own),
// named "Section.Name".
using Newtonsoft.Json.Linq;
using Rfms.Database;
using Rfms.JsonModel.Legacy;
using Rfms.Model.Settings;
using Rfms.Utility;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rfms.JsonModel.Settings
{
    public partial class SettingsJsonModel
    {
        public string Section { get; set; }
        public string Name { get; set; }
        public JToken Value { get; set; }

        /// <summary>
        /// The calling user's settings of the section (all when none is given), by their full name.
        /// </summary>
        public static Dictionary<string, SettingsJsonModel> ListSettings(string section)
        {
            return LegacyUserParameters.Get(DbLogon.Username).Parameters
                .Where(p => string.IsNullOrWhiteSpace(section) || p.Key.StartsWith(section.Trim() + ".", StringComparison.OrdinalIgnoreCase))
                .ToDictionary(p => p.Key, p => new SettingsJsonModel { Section = p.Key.Contains(".") ? p.Key.Substring(0, p.Key.IndexOf('.')) : "", Name = p.Key.Substring(p.Key.IndexOf('.') + 1), Value = p.Value });
        }
    }

    public partial class SystemInformationJsonModel : SystemInformation
    {
        public SystemInformationJsonModel(SystemInformation model)
        {
            Utilities.Populate(model, this);
        }
    }
}
