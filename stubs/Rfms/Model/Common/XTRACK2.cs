// Stand-in for the RFMS library (Rfms.Model.Common): a SchedulePro tracking (xTRACK2) setup record.
using Rfms.Model;
using System;
using System.ComponentModel.DataAnnotations;

namespace Rfms.Model.Common
{
    public partial class XTRACK2 : Record<XTRACK2>
    {
        [Key]
        public byte ID { get; set; }

        public OperationResponseList Delete(bool ignoreUsage)
        {
            throw new NotImplementedException();
        }
    }
}
