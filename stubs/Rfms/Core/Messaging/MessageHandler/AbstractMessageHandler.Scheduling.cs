// Stand-in for the RFMS library (Rfms.Core.Messaging.MessageHandler): the legacy API's scheduling, installer jobs and SchedulePro.
using Rfms.Core.Api;
using Rfms.Core.Api.SchedulePro;
using Rfms.Core.Api.SchedulePro.InstallerPro.WorkTime;
using Rfms.Model.Query;
using Rfms.Model.Types;
using System;
using System.Collections.Generic;

namespace Rfms.Core.Messaging.MessageHandler
{
    public abstract partial class AbstractMessageHandler
    {
        protected AbstractMessageHandlerResponse __DeclineJob(QueryParameters queryParameters, int jobSeqnum, string crewName)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __DeleteInstallerTime(QueryParameters queryParameters, int hourSeqNum, string crewName)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __GetInstallerJobsForDay(QueryParameters queryParameters, string crewName, Date date, InstallerNotes installerNotesFlag, bool includeAllEvents)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __GetJobAcrossDaysForDate(QueryParameters queryParameters, string crewName, string orderNumber, Date date, bool equalFlag, InstallerNotes installerNotesFlag, bool includeAllEvents)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __GetJobAcrossDaysForInvoice(QueryParameters queryParameters, string crewName, string orderNumber, bool equalFlag, InstallerNotes installerNotesFlag, bool includeAllEvents)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __GetLightweightJobs(QueryParameters queryParameters, List<string> orderNumberList, List<string> jobStatusList, string crewName, Date endDate, Date startDate)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __GetScheduleProAlerts(QueryParameters queryParameters, string rawUserName, int day)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __GetScheduleProJob(QueryParameters queryParameters, int jobSeqnum)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __GetUnassignedLightweightJobs(QueryParameters queryParameters, bool includeInstalledJobs, bool queryUnscheduledJobsOnly, Date endDate, Date startDate)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __PostInstallerReconciledWorkTime(QueryParameters queryParameters, int jobSeqnum, JobTimeType jobTimeType, Time workTime, Time workTime2, string crewName, InstallerNotes installerNotesFlag, bool includeAllEvents)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __PostInstallerTime(QueryParameters queryParameters, int jobSeqnum, string crewName, Hours hours)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __PostInstallerWorkTime(QueryParameters queryParameters, int jobSeqnum, JobTimeType jobTimeType, Date workDate, Time workTime, string crewName, InstallerNotes installerNotesFlag, bool includeAllEvents)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __PostJobLineHourList(QueryParameters queryParameters, int jobSeqnum, Dictionary<int, double> jobLineHourslist)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __PostJobLineNote(QueryParameters queryParameters, int datacolorNum, int jobLinenum, string logType, string message, InstallerNotes installerNotesFlag)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __PostJobNote(QueryParameters queryParameters, int jobSeqnum, string logType, string message, InstallerNotes installerNotesFlag)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __SaveScheduleProAlert(QueryParameters queryParameters, XBCOE xBCOE)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __SaveScheduleProJob(QueryParameters queryParameters, XJob xJob)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __ScheduleJob(QueryParameters queryParameters, string orderNumber, string productNumber, string crewName, Date deliveryDate, int deliveryTimeslot, string firstName, string lastName)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __SetJobStatus(QueryParameters queryParameters, int jobSeqnum, string jobStatus)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __UpdateInstallerTime(QueryParameters queryParameters, Hours hours)
        {
            throw new NotImplementedException();
        }
    }
}
