// Stand-in for the RFMS library (Rfms.JsonModel.Legacy): a recurring (standard) note as the legacy API gives it.
using Rfms.Model.Modules.Config;
using System;

namespace Rfms.JsonModel.Legacy
{
    public partial class LegacyRecurringNote
    {
        public LegacyRecurringNote(StandardNote note)
        {
            throw new NotImplementedException();
        }
    }
}
