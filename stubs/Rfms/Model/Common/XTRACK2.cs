// Stand-in for the RFMS library (Rfms.Model.Common): a SchedulePro tracking 2 value (xTRACK2 setup record).
using Rfms.Database;
using Rfms.Model;
using System.ComponentModel.DataAnnotations;

namespace Rfms.Model.Common
{
    public partial class XTRACK2 : Record<XTRACK2>
    {
        [Key]
        public byte ID { get; set; }
        public string Description { get; set; }

        /// <summary>
        /// Deletes the value; while a job still uses it, only when ignoreUsage is set.
        /// </summary>
        public override OperationResponseList Delete(bool ignoreUsage)
        {
            OperationResponseList result = new OperationResponseList();
            if (!ignoreUsage && DbLogon.IsUsed("XJob", "Tracking2", ID))
            {
                result.Add(true, "xTRACK2 record is used by a job");
            }
            else
            {
                result = Delete();
            }
            return result;
        }
    }
}
