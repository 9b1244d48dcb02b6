// Stand-in for the RFMS library (Rfms.Model.Find): the criteria of SchedulePro's job and alert queries. A criterion
// not given (null, blank) does not limit the query; a missing date leaves that end of the range open.
using Rfms.Model.Types;

namespace Rfms.Model.Find
{
    /// <summary>
    /// Jobs of a crew, an order and a status, meeting the days from StartDate to EndDate.
    /// </summary>
    public partial class ScheduleProFind
    {
        public string CrewName { get; set; }
        public string OrderNumber { get; set; }
        public string Status { get; set; }
        public Date StartDate { get; set; }
        public Date EndDate { get; set; }
    }

    /// <summary>
    /// Alerts of a user, a type and an order, dated from StartDate to EndDate.
    /// </summary>
    public partial class SPAlertFind
    {
        public string Username { get; set; }
        public string AlertType { get; set; }
        public string OrderNumber { get; set; }
        public Date StartDate { get; set; }
        public Date EndDate { get; set; }
    }
}
