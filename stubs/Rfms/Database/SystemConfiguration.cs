// Stand-in for the RFMS library (Rfms.Database): the system configuration stored in the RFMS database.
using System;

namespace Rfms.Database
{
    public class SystemConfiguration
    {
        public MobileSettings MobileSettings { get; set; } = new MobileSettings();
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
