// Stand-in for the RFMS library (Rfms.Core.Messaging.MessageHandler): the legacy API's scheduling, installer jobs and SchedulePro.
using Rfms.Core.Api;
using Rfms.Core.Api.SchedulePro;
using Rfms.Core.Api.SchedulePro.InstallerPro.WorkTime;
using Rfms.Database;
using Rfms.JsonModel;
using Rfms.JsonModel.Legacy;
using Rfms.Model;
using Rfms.Model.Query;
using Rfms.Model.Types;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Rfms.Core.Messaging.MessageHandler
{
    public abstract partial class AbstractMessageHandler
    {
        /// <summary>
        /// The crew declines the job: the job loses its crew.
        /// </summary>
        protected AbstractMessageHandlerResponse __DeclineJob(QueryParameters queryParameters, int jobSeqnum, string crewName)
        {
            AbstractMessageHandlerResponse resp = null;
            XJob job = XJob.Get(jobSeqnum);
            string error = CrewError(job, crewName);
            if (error != null)
            {
                resp = Error("DeclineJob", error);
            }
            else
            {
                job.CrewName = "";
                resp = SaveJob("DeclineJob", job, InstallerNotes.ALL, true);
            }
            return resp;
        }

        protected AbstractMessageHandlerResponse __DeleteInstallerTime(QueryParameters queryParameters, int hourSeqNum, string crewName)
        {
            AbstractMessageHandlerResponse resp = null;
            XJob job = XJob.List().FirstOrDefault(j => j.InstallerTimes.Any(h => h.SeqNum == hourSeqNum));
            string error = (job == null) ? "Installer time was not found" : CrewError(job, crewName);
            if (error != null)
            {
                resp = Error("DeleteInstallerTime", error);
            }
            else
            {
                job.InstallerTimes.RemoveAll(h => h.SeqNum == hourSeqNum);
                resp = SaveJob("DeleteInstallerTime", job, InstallerNotes.ALL, true);
            }
            return resp;
        }

        /// <summary>
        /// The crew's jobs on the date (blank: today).
        /// </summary>
        protected AbstractMessageHandlerResponse __GetInstallerJobsForDay(QueryParameters queryParameters, string crewName, Date date, InstallerNotes installerNotesFlag, bool includeAllEvents)
        {
            Date day = JobDay(date);
            return InstallerJobs("GetInstallerJobsForDay", queryParameters, j => j.HasCrew(crewName) && j.Within(day, day), installerNotesFlag, includeAllEvents);
        }

        /// <summary>
        /// The crew's jobs of the order (see XJob.IsForOrder) on the date (blank: today).
        /// </summary>
        protected AbstractMessageHandlerResponse __GetJobAcrossDaysForDate(QueryParameters queryParameters, string crewName, string orderNumber, Date date, bool equalFlag, InstallerNotes installerNotesFlag, bool includeAllEvents)
        {
            Date day = JobDay(date);
            return InstallerJobs("GetJobAcrossDaysForDate", queryParameters, j => j.HasCrew(crewName) && j.IsForOrder(orderNumber, equalFlag) && j.Within(day, day), installerNotesFlag, includeAllEvents);
        }

        protected AbstractMessageHandlerResponse __GetJobAcrossDaysForInvoice(QueryParameters queryParameters, string crewName, string orderNumber, bool equalFlag, InstallerNotes installerNotesFlag, bool includeAllEvents)
        {
            return InstallerJobs("GetJobAcrossDaysForInvoice", queryParameters, j => j.HasCrew(crewName) && j.IsForOrder(orderNumber, equalFlag), installerNotesFlag, includeAllEvents);
        }

        /// <summary>
        /// The jobs of the orders, with the statuses, of the crew and meeting the dates, each that is given.
        /// </summary>
        protected AbstractMessageHandlerResponse __GetLightweightJobs(QueryParameters queryParameters, List<string> orderNumberList, List<string> jobStatusList, string crewName, Date endDate, Date startDate)
        {
            List<XJob> jobs = XJob.List().Where(j => (orderNumberList == null || orderNumberList.Count == 0 || orderNumberList.Any(n => j.IsForOrder(n, true)))
                && (jobStatusList == null || jobStatusList.Count == 0 || jobStatusList.Any(s => string.Equals((s ?? "").Trim(), j.Status, StringComparison.OrdinalIgnoreCase)))
                && (string.IsNullOrWhiteSpace(crewName) || j.HasCrew(crewName))
                && j.Within(startDate, endDate)).ToList();
            return LightweightJobs("GetLightweightJobs", queryParameters, jobs);
        }

        /// <summary>
        /// The user's alerts from today through day days on (a negative day: back); no user: the caller's.
        /// </summary>
        protected AbstractMessageHandlerResponse __GetScheduleProAlerts(QueryParameters queryParameters, string rawUserName, int day)
        {
            AbstractMessageHandlerResponse resp = null;
            string username = string.IsNullOrWhiteSpace(rawUserName) ? queryParameters.Username : rawUserName.Trim();
            Date from = (day < 0) ? Date.Now.AddDays(day) : Date.Now;
            Date to = (day < 0) ? Date.Now : Date.Now.AddDays(day);
            List<XBCOE> alerts = XBCOE.List().Where(a => string.Equals((a.Username ?? "").Trim(), username, StringComparison.OrdinalIgnoreCase)
                && a.AlertDate != null && a.AlertDate.CompareTo(from) >= 0 && a.AlertDate.CompareTo(to) <= 0).OrderBy(a => a.AlertDate).ToList();
            resp = new AbstractMessageHandlerResponse("GetScheduleProAlerts", false, alerts, queryParameters);
            return resp;
        }

        protected AbstractMessageHandlerResponse __GetScheduleProJob(QueryParameters queryParameters, int jobSeqnum)
        {
            AbstractMessageHandlerResponse resp = null;
            XJob job = XJob.Get(jobSeqnum);
            if (job == null)
            {
                resp = Error("GetScheduleProJob", "Job was not found");
            }
            else
            {
                resp = new AbstractMessageHandlerResponse("GetScheduleProJob", false, job);
            }
            return resp;
        }

        /// <summary>
        /// The jobs with no crew: installed ones only when asked; unscheduled ones always (only those when asked),
        /// scheduled ones meeting the dates.
        /// </summary>
        protected AbstractMessageHandlerResponse __GetUnassignedLightweightJobs(QueryParameters queryParameters, bool includeInstalledJobs, bool queryUnscheduledJobsOnly, Date endDate, Date startDate)
        {
            List<XJobStatus> statuses = XJobStatus.List();
            List<XJob> jobs = XJob.List().Where(j => string.IsNullOrWhiteSpace(j.CrewName)
                && (includeInstalledJobs || !j.IsInstalled(statuses))
                && (j.ScheduledDate.IsBlank || (!queryUnscheduledJobsOnly && j.Within(startDate, endDate)))).ToList();
            return LightweightJobs("GetUnassignedLightweightJobs", queryParameters, jobs);
        }

        /// <summary>
        /// The crew's time from workTime2 to workTime, replacing the one it reconciled before for the type.
        /// </summary>
        protected AbstractMessageHandlerResponse __PostInstallerReconciledWorkTime(QueryParameters queryParameters, int jobSeqnum, JobTimeType jobTimeType, Time workTime, Time workTime2, string crewName, InstallerNotes installerNotesFlag, bool includeAllEvents)
        {
            AbstractMessageHandlerResponse resp = null;
            XJob job = XJob.Get(jobSeqnum);
            string error = CrewError(job, crewName);
            if (error == null && (workTime == null || workTime2 == null || workTime.Value < workTime2.Value))
            {
                error = "A work time and a later completed time are needed";
            }
            if (error != null)
            {
                resp = Error("PostInstallerReconciledWorkTime", error);
            }
            else
            {
                job.ReconciledTimes.RemoveAll(t => t.Type == jobTimeType && string.Equals(t.CrewName, job.CrewName, StringComparison.OrdinalIgnoreCase));
                job.ReconciledTimes.Add(new JobTime { Type = jobTimeType, CrewName = job.CrewName, WorkTime = workTime2, CompletedTime = workTime });
                resp = SaveJob("PostInstallerReconciledWorkTime", job, installerNotesFlag, includeAllEvents);
            }
            return resp;
        }

        /// <summary>
        /// Adds the crew's hours to the job (no date: today).
        /// </summary>
        protected AbstractMessageHandlerResponse __PostInstallerTime(QueryParameters queryParameters, int jobSeqnum, string crewName, Hours hours)
        {
            AbstractMessageHandlerResponse resp = null;
            XJob job = XJob.Get(jobSeqnum);
            string error = (hours == null) ? "No hours were given" : CrewError(job, crewName);
            if (error != null)
            {
                resp = Error("PostInstallerTime", error);
            }
            else
            {
                hours.SeqNum = 0;
                hours.CrewName = job.CrewName;
                hours.WorkDate = JobDay(hours.WorkDate);
                job.InstallerTimes.Add(hours);
                resp = SaveJob("PostInstallerTime", job, InstallerNotes.ALL, true);
            }
            return resp;
        }

        /// <summary>
        /// Adds the crew's work time (no date: today; no time: now).
        /// </summary>
        protected AbstractMessageHandlerResponse __PostInstallerWorkTime(QueryParameters queryParameters, int jobSeqnum, JobTimeType jobTimeType, Date workDate, Time workTime, string crewName, InstallerNotes installerNotesFlag, bool includeAllEvents)
        {
            AbstractMessageHandlerResponse resp = null;
            XJob job = XJob.Get(jobSeqnum);
            string error = CrewError(job, crewName);
            if (error != null)
            {
                resp = Error("PostInstallerWorkTime", error);
            }
            else
            {
                job.WorkTimes.Add(new JobTime { Type = jobTimeType, CrewName = job.CrewName, WorkDate = JobDay(workDate), WorkTime = workTime ?? new Time(DateTime.Now.ToString("HH:mm", CultureInfo.InvariantCulture)) });
                resp = SaveJob("PostInstallerWorkTime", job, installerNotesFlag, includeAllEvents);
            }
            return resp;
        }

        /// <summary>
        /// Sets the hours of the job's lines, by their JobLineNum.
        /// </summary>
        protected AbstractMessageHandlerResponse __PostJobLineHourList(QueryParameters queryParameters, int jobSeqnum, Dictionary<int, double> jobLineHourslist)
        {
            AbstractMessageHandlerResponse resp = null;
            XJob job = XJob.Get(jobSeqnum);
            List<int> unknown = (job == null || jobLineHourslist == null) ? new List<int>() : jobLineHourslist.Keys.Where(k => !job.Lines.Any(l => l.JobLineNum == k)).ToList();
            if (job == null)
            {
                resp = Error("PostJobLineHourList", "Job was not found");
            }
            else if (jobLineHourslist == null)
            {
                resp = Error("PostJobLineHourList", "No line hours were given");
            }
            else if (unknown.Count > 0)
            {
                resp = Error("PostJobLineHourList", "Job line " + unknown[0] + " was not found");
            }
            else
            {
                foreach (XJobLine line in job.Lines.Where(l => jobLineHourslist.ContainsKey(l.JobLineNum)))
                {
                    line.Hours = jobLineHourslist[line.JobLineNum];
                }
                resp = SaveJob("PostJobLineHourList", job, InstallerNotes.ALL, true);
            }
            return resp;
        }

        /// <summary>
        /// Adds a note to the job line jobLinenum (of the order line datacolorNum, when given).
        /// </summary>
        protected AbstractMessageHandlerResponse __PostJobLineNote(QueryParameters queryParameters, int datacolorNum, int jobLinenum, string logType, string message, InstallerNotes installerNotesFlag)
        {
            AbstractMessageHandlerResponse resp = null;
            XJob job = XJob.List().FirstOrDefault(j => j.Lines.Any(l => l.JobLineNum == jobLinenum && (datacolorNum == 0 || l.LineNumber == datacolorNum)));
            if (job == null)
            {
                resp = Error("PostJobLineNote", "Job line was not found");
            }
            else if (string.IsNullOrWhiteSpace(message))
            {
                resp = Error("PostJobLineNote", "The note is blank");
            }
            else
            {
                job.Lines.First(l => l.JobLineNum == jobLinenum).Notes.Add(JobNote(logType, message, installerNotesFlag));
                resp = SaveJob("PostJobLineNote", job, installerNotesFlag, true);
            }
            return resp;
        }

        protected AbstractMessageHandlerResponse __PostJobNote(QueryParameters queryParameters, int jobSeqnum, string logType, string message, InstallerNotes installerNotesFlag)
        {
            AbstractMessageHandlerResponse resp = null;
            XJob job = XJob.Get(jobSeqnum);
            if (job == null)
            {
                resp = Error("PostJobNote", "Job was not found");
            }
            else if (string.IsNullOrWhiteSpace(message))
            {
                resp = Error("PostJobNote", "The note is blank");
            }
            else
            {
                job.Notes.Add(JobNote(logType, message, installerNotesFlag));
                resp = SaveJob("PostJobNote", job, installerNotesFlag, true);
            }
            return resp;
        }

        /// <summary>
        /// Stores the alert (no user: the caller's; no date: today).
        /// </summary>
        protected AbstractMessageHandlerResponse __SaveScheduleProAlert(QueryParameters queryParameters, XBCOE xBCOE)
        {
            AbstractMessageHandlerResponse resp = null;
            if (xBCOE == null)
            {
                resp = Error("SaveScheduleProAlert", "No alert was given");
            }
            else
            {
                xBCOE.Username = string.IsNullOrWhiteSpace(xBCOE.Username) ? queryParameters.Username : xBCOE.Username;
                xBCOE.AlertDate = xBCOE.AlertDate ?? Date.Now;
                OperationResponseList result = xBCOE.Save();
                resp = result.IsError ? new AbstractMessageHandlerResponse("SaveScheduleProAlert", new OperationResponseListJsonModel(result)) : new AbstractMessageHandlerResponse("SaveScheduleProAlert", false, xBCOE);
            }
            return resp;
        }

        protected AbstractMessageHandlerResponse __SaveScheduleProJob(QueryParameters queryParameters, XJob xJob)
        {
            AbstractMessageHandlerResponse resp = null;
            if (xJob == null)
            {
                resp = Error("SaveScheduleProJob", "No job was given");
            }
            else
            {
                resp = SaveJob("SaveScheduleProJob", xJob, InstallerNotes.ALL, true);
            }
            return resp;
        }

        /// <summary>
        /// A new job for the order's lines of the item (none given: all its lines), for the crew (none: unassigned);
        /// with no name given, the job takes the customer's.
        /// </summary>
        protected AbstractMessageHandlerResponse __ScheduleJob(QueryParameters queryParameters, string orderNumber, string productNumber, string crewName, Date deliveryDate, int deliveryTimeslot, string firstName, string lastName)
        {
            AbstractMessageHandlerResponse resp = null;
            LegacyOrder order = LegacyOrder.Get(XJob.Number(orderNumber));
            List<LegacyOrderLine> lines = (order == null) ? new List<LegacyOrderLine>() : order.Lines.Where(l => string.IsNullOrWhiteSpace(productNumber) || string.Equals(l.ItemNumber, productNumber.Trim(), StringComparison.OrdinalIgnoreCase)).ToList();
            if (order == null)
            {
                resp = Error("ScheduleJob", "Order was not found");
            }
            else if (lines.Count == 0)
            {
                resp = Error("ScheduleJob", "Order line was not found");
            }
            else
            {
                bool named = !string.IsNullOrWhiteSpace(firstName) || !string.IsNullOrWhiteSpace(lastName);
                LegacyCustomer customer = named ? null : LegacyCustomer.Get(order.CustSeqNum);
                XJob job = new XJob();
                job.OrderNumber = order.OrderNumber;
                job.CrewName = (crewName ?? "").Trim();
                job.ScheduledDate = deliveryDate ?? new Date(Date.BLANK);
                job.Timeslot = deliveryTimeslot;
                job.FirstName = (customer != null) ? customer.FirstName : firstName;
                job.LastName = (customer != null) ? customer.LastName : lastName;
                job.Lines = lines.Select(l => new XJobLine { LineNumber = l.LineNumber, ItemNumber = l.ItemNumber, Description = l.Description, Quantity = l.Quantity }).ToList();
                resp = SaveJob("ScheduleJob", job, InstallerNotes.ALL, true);
            }
            return resp;
        }

        /// <summary>
        /// Gives the job a status of the XJobStatus table.
        /// </summary>
        protected AbstractMessageHandlerResponse __SetJobStatus(QueryParameters queryParameters, int jobSeqnum, string jobStatus)
        {
            AbstractMessageHandlerResponse resp = null;
            XJob job = XJob.Get(jobSeqnum);
            XJobStatus status = XJobStatus.Get((jobStatus ?? "").Trim());
            if (job == null)
            {
                resp = Error("SetJobStatus", "Job was not found");
            }
            else if (status == null)
            {
                resp = Error("SetJobStatus", "Job status was not found");
            }
            else
            {
                job.Status = status.Code;
                resp = SaveJob("SetJobStatus", job, InstallerNotes.ALL, true);
            }
            return resp;
        }

        /// <summary>
        /// Changes stored hours (by SeqNum); their crew stays, and with no date given, their date.
        /// </summary>
        protected AbstractMessageHandlerResponse __UpdateInstallerTime(QueryParameters queryParameters, Hours hours)
        {
            AbstractMessageHandlerResponse resp = null;
            XJob job = (hours == null) ? null : XJob.List().FirstOrDefault(j => j.InstallerTimes.Any(h => h.SeqNum == hours.SeqNum));
            if (job == null)
            {
                resp = Error("UpdateInstallerTime", (hours == null) ? "No hours were given" : "Installer time was not found");
            }
            else
            {
                int index = job.InstallerTimes.FindIndex(h => h.SeqNum == hours.SeqNum);
                hours.CrewName = job.InstallerTimes[index].CrewName;
                hours.WorkDate = hours.WorkDate ?? job.InstallerTimes[index].WorkDate;
                job.InstallerTimes[index] = hours;
                resp = SaveJob("UpdateInstallerTime", job, InstallerNotes.ALL, true);
            }
            return resp;
        }

        /// <summary>
        /// Why the crew may not work on the job: it is not there, or the crew is not on it; null when it may.
        /// </summary>
        private static string CrewError(XJob job, string crewName)
        {
            return (job == null) ? "Job was not found" : job.HasCrew(crewName) ? null : "Crew " + crewName + " is not on the job";
        }

        private static Date JobDay(Date date)
        {
            return (date == null || date.IsBlank) ? Date.Now : date;
        }

        private static XJobNote JobNote(string logType, string message, InstallerNotes installerNotesFlag)
        {
            return new XJobNote { LogType = logType, Message = message, NoteType = installerNotesFlag, Username = DbLogon.Username, Entered = Date.Now };
        }

        /// <summary>
        /// Saves the job and answers with it as the installer asked for it (see XJob.ForInstaller).
        /// </summary>
        private static AbstractMessageHandlerResponse SaveJob(string methodName, XJob job, InstallerNotes installerNotesFlag, bool includeAllEvents)
        {
            OperationResponseList result = job.Save();
            return result.IsError ? new AbstractMessageHandlerResponse(methodName, new OperationResponseListJsonModel(result)) : new AbstractMessageHandlerResponse(methodName, false, job.ForInstaller(installerNotesFlag, includeAllEvents));
        }

        private static AbstractMessageHandlerResponse InstallerJobs(string methodName, QueryParameters queryParameters, Func<XJob, bool> filter, InstallerNotes installerNotesFlag, bool includeAllEvents)
        {
            List<XJob> jobs = XJob.List().Where(filter).OrderBy(j => j.ScheduledDate).ThenBy(j => j.Timeslot).ThenBy(j => j.JobSeqNum).Select(j => j.ForInstaller(installerNotesFlag, includeAllEvents)).ToList();
            return new AbstractMessageHandlerResponse(methodName, false, jobs, queryParameters);
        }

        private static AbstractMessageHandlerResponse LightweightJobs(string methodName, QueryParameters queryParameters, List<XJob> jobs)
        {
            List<LightweightJob> list = jobs.OrderBy(j => j.ScheduledDate).ThenBy(j => j.Timeslot).ThenBy(j => j.JobSeqNum).Select(j => new LightweightJob(j)).ToList();
            return new AbstractMessageHandlerResponse(methodName, false, list, queryParameters);
        }
    }
}
