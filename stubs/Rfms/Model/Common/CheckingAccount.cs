// Stand-in for the RFMS library (Rfms.Model.Common): a bank account that checks are written on: its number, its
// general ledger account code and the next check number. The stand-in database keeps them in its CheckingAccount table.
using Newtonsoft.Json;
using Rfms.Model.Find;
using Rfms.Model.Types;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace Rfms.Model.Common
{
    public partial class CheckingAccount : Record<CheckingAccount>
    {
        [Key]
        public int SeqNum { get; set; }
        public string AccountNumber { get; set; }
        public string Description { get; set; }
        public string AccountCode { get; set; }
        public int NextCheckNumber { get; set; }

        /// <summary>
        /// The register its checks are written in (locked during a run): its account number.
        /// </summary>
        [JsonIgnore]
        public string CheckRegister
        {
            get
            {
                return AccountNumber;
            }
        }

        [JsonIgnore]
        public string CheckTableName
        {
            get
            {
                return "Check" + AccountNumber;
            }
        }

        /// <summary>
        /// The check dates a run may use: from today, or from the account's last check when that is later, for the
        /// number of days.
        /// </summary>
        public ValueRange<Date> GetCheckDateRangeForCheckRun(int numberOfDays)
        {
            Date last = Check.List().Where(c => c.CheckingAccount == AccountNumber).Select(c => c.CheckDate).Max();
            Date from = (last != null && last > Date.Now) ? last : Date.Now;
            return new ValueRange<Date>(from, from.AddDays(numberOfDays));
        }
    }
}
