// Stand-in for the RFMS library (Rfms.Model.Common): the service's own records (the API log, the B2B settings).
using Rfms.Model;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Rfms.Model.Common
{
    /// <summary>
    /// One API reply the service built (see AbstractMessageHandlerResponse).
    /// </summary>
    [Table("ApiLog")]
    public class ApiLogEntry : Record<ApiLogEntry>
    {
        [Key]
        public int SeqNum { get; set; }
        public string Method { get; set; }
        public string Username { get; set; }
        public DateTime Time { get; set; }
        public bool IsError { get; set; }
    }

    public class B2BSettings : Record<B2BSettings>
    {
        [Key]
        public int SeqNum { get; set; }
    }
}
