// Stand-in for the RFMS library (Rfms.Database): the system configuration stored in the RFMS database.
using Rfms.Model.Types;
using System;
using System.Collections.Generic;

namespace Rfms.Database
{
    public partial class SystemConfiguration
    {
        public MobileSettings MobileSettings { get; set; } = new MobileSettings();
        public AccountingSettings AccountingSettings { get; set; } = new AccountingSettings();
        public CommonSettings CommonSettings { get; set; } = new CommonSettings();
    }

    /// <summary>
    /// The accounting periods: the general ledger is closed through GeneralLedgerDate, the journal through JournalDate.
    /// </summary>
    public partial class AccountingSettings
    {
        public Date GeneralLedgerDate { get; set; }
        public Date JournalDate { get; set; }
        public List<string> CheckingAccountsVisable { get; set; } = new List<string>();

        /// <summary>
        /// True when the date falls in a closed journal period.
        /// </summary>
        public bool PeriodClosed(Date date)
        {
            return date != null && JournalDate != null && date <= JournalDate;
        }
    }

    public partial class CommonSettings
    {
        public bool UseEnglishDates { get; set; }
        public bool UsePaperless { get; set; }
    }

    /// <summary>
    /// Measure Mobile's settings: the user the service logs on as, its Service Bus queues and their connection strings.
    /// </summary>
    public class MobileSettings
    {
        public string User { get; set; }
        public string StoreQueue { get; set; }
        public string StoreQueueAccess { get; set; }
        public string StoreReplyQueue { get; set; }
        public string StoreReplyAccess { get; set; }
        public string StoreCacheQueue { get; set; }
        public string StoreCacheAccess { get; set; }
        public TimeSpan CacheUpdateTime { get; set; }
    }
}
