/*
 * Drives the scheduling API through a seeded database: DATA gives two orders for customer Ann Lee,
 * a quote with no customer, crews Bob and Sue, and two job statuses. Each test reseeds it, creates
 * jobs through Schedule or SaveScheduleProJob, then checks the job lists, installer times, notes
 * and alerts the API returns. Jobs reduces a list to its JobSeqNums in order, so result ordering
 * is asserted as well. Error confirms refusals and returns their JSON.
 */
using Newtonsoft.Json.Linq;
using Rfms.Core.Api;
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace MeasureOrderEntryService.Tests
{
    public class SchedulingTests
    {
        /// <summary>
        /// O000001 has two lines, which lets tests schedule one line or the whole order; INSTALLED
        /// carries the Installed flag and is the status the installed-job filters react to in the
        /// list tests.
        /// </summary>
        private const string DATA = @"{
            ""Order"": [
                { ""OrderNumber"": ""O000001"", ""CustSeqNum"": 5, ""Lines"": [
                    { ""LineNumber"": 1, ""ItemNumber"": ""CPT-1"", ""Description"": ""Carpet"", ""Quantity"": 30 },
                    { ""LineNumber"": 2, ""ItemNumber"": ""PAD-1"", ""Description"": ""Pad"", ""Quantity"": 30 } ] },
                { ""OrderNumber"": ""O000002"", ""CustSeqNum"": 5, ""Lines"": [ { ""LineNumber"": 1, ""ItemNumber"": ""VIN-1"" } ] },
                { ""OrderNumber"": ""Q000001"", ""Lines"": [ { ""LineNumber"": 1, ""ItemNumber"": ""VIN-1"" } ] } ],
            ""Customer"": [ { ""SeqNum"": 5, ""FirstName"": ""Ann"", ""LastName"": ""Lee"" } ],
            ""XCrew"": [ { ""CrewName"": ""Bob"" }, { ""CrewName"": ""Sue"" } ],
            ""XJobStatus"": [ { ""Code"": ""SCHEDULED"" }, { ""Code"": ""INSTALLED"", ""Installed"": true } ]
        }";

        /// <summary>
        /// Schedules an order for a crew in timeslot 2 and returns the new job's number; with the
        /// default empty item both lines of O000001 end up on the job, as the installer test relies
        /// on.
        /// </summary>
        private static int Schedule(string order, string crew, string date, string item = "")
        {
            return (int)Api.Ok("ScheduleJob", new { order_number = order, item_number = item, crew_name = crew, delivery_date = date, timeslot_number = 2 })["JobSeqNum"];
        }

        private static List<int> Jobs(JToken list)
        {
            return list.Select(j => (int)j["JobSeqNum"]).ToList();
        }

        [Fact]
        public void SchedulesSetsStatusDeclinesAndListsJobs()
        {
            Api.Database(DATA);
            // The short number 1 and lower-case item cpt-1 resolve to O000001 and CPT-1, and the
            // job takes only that line plus the customer's name.
            JToken job = Api.Ok("ScheduleJob", new { order_number = "1", item_number = "cpt-1", crew_name = "Bob", delivery_date = "2030-05-01", timeslot_number = 2 });
            Assert.Equal("O000001", (string)job["OrderNumber"]);
            Assert.Equal("Ann", (string)job["FirstName"]);
            Assert.Equal("CPT-1", (string)job["Lines"].Single()["ItemNumber"]);
            int seq = (int)job["JobSeqNum"];

            // The status is matched without regard to case and stored as the XJobStatus code.
            Assert.Equal("SCHEDULED", (string)Api.Ok("SetScheduleProJobStatus", new { job_seqnum = seq, job_status = "scheduled" })["Status"]);
            Assert.Equal(new List<int> { seq }, Jobs(Api.Ok("GetLightweightJobs", new { crew_name = "Bob" })));
            // Scheduled with a crew, the job is not unassigned.
            Assert.Empty(Api.Ok("GetUnassignedLightweightJobs"));

            // Declining as bob, in lower case, clears the crew name, which moves the job to the
            // unassigned list.
            Assert.Equal("", (string)Api.Ok("DeclineJob", new { job_seqnum = seq, crew_name = "bob" })["CrewName"]);
            Assert.Equal(new List<int> { seq }, Jobs(Api.Ok("GetUnassignedLightweightJobs")));
        }

        [Fact]
        public void InstallerPostsTimesHoursAndNotesThatComeBackWithTheJob()
        {
            Api.Database(DATA);
            int seq = Schedule("O000001", "Bob", "2030-05-01");
            // The day is given as the integer yyyyMMdd rather than a date string.
            Assert.Equal(new List<int> { seq }, Jobs(Api.Ok("GetInstallerJobsForDay", new { crew_name = "Bob", date = 20300501 })));

            JToken job = Api.Ok("PostInstallerTime", new { job_seqnum = seq, crew_name = "Bob", hours = new { HoursWorked = 3 } });
            int hourSeq = (int)job["InstallerTimes"][0]["SeqNum"];
            // The update names only the time's SeqNum, and the crew already on it is kept.
            job = Api.Ok("UpdateInstallerTime", new { hours = new { SeqNum = hourSeq, HoursWorked = 4 } });
            Assert.Equal(4, (double)job["InstallerTimes"][0]["HoursWorked"]);
            Assert.Equal("Bob", (string)job["InstallerTimes"][0]["CrewName"]);
            // Each time-changing call returns the whole job, so its InstallerTimes can be checked
            // straight away.
            Assert.Empty(Api.Ok("DeleteInstallerTime", new { seqnum = hourSeq, crew_name = "Bob" })["InstallerTimes"]);

            Api.Ok("PostInstallerWorkTime", new { job_seqnum = seq, crew_name = "Bob", date = "2030-05-01", work_time = "08:00" });
            Api.Ok("PostInstallerReconciledWorkTime", new { job_seqnum = seq, crew_name = "Bob", work_time = "08:00", completed_time = "12:30" });
            // Index 1 is the pad line, present because Schedule passed no item.
            int line = (int)Api.Ok("GetScheduleProJob", new { job_seqnum = seq })["Lines"][1]["JobLineNum"];
            Api.Ok("PostJobLineHourList", new { job_seqnum = seq, hours = new Dictionary<string, double> { { line.ToString(), 2.5 } } });
            Api.Ok("PostJobNote", new { job_seqnum = seq, log_type = "INSTALL", note_message = "Gate code 42" });
            Api.Ok("PostJobLineNote", new { datacolor_seqnum = 2, job_linenum = line, note_message = "Seam by door" });

            // The 4.5 reconciled hours come from 08:00 to 12:30; the line hours and line note
            // posted above come back under their line.
            job = Api.Ok("GetJobAcrossDaysForInvoice", new { crew_name = "Bob", order_number = "1", equal_flag = true }).Single();
            Assert.Equal("08:00", (string)job["WorkTimes"].Single()["WorkTime"]);
            Assert.Equal(4.5, (double)job["ReconciledTimes"].Single()["Hours"]);
            Assert.Equal(2.5, (double)job["Lines"][1]["Hours"]);
            Assert.Equal("Gate code 42", (string)job["Notes"].Single()["Message"]);
            Assert.Equal("Seam by door", (string)job["Lines"][1]["Notes"].Single()["Message"]);
        }

        [Fact]
        public void ScheduleProSavesJobsAndAlerts()
        {
            Api.Database(DATA);
            JToken job = Api.Ok("SaveScheduleProJob", new { scheduleprojob = new { OrderNumber = "2", CrewName = "Sue", ScheduledDate = "2030-05-01", Truck = "T1" } });
            JToken stored = Api.Ok("GetScheduleProJob", new { job_seqnum = (int)job["JobSeqNum"] });
            Assert.Equal("O000002", (string)stored["OrderNumber"]);
            Assert.Equal("T1", (string)stored["Truck"]);

            string tomorrow = DateTime.Today.AddDays(1).ToString("yyyy-MM-dd");
            // Leaving out Username saves the alert for the calling user, Api.USER.
            Assert.Equal(Api.USER, (string)Api.Ok("SaveScheduleProAlert", new { scheduleprobcoe = new { AlertDate = tomorrow, Message = "Call Ann" } })["Username"]);
            Api.Ok("SaveScheduleProAlert", new { scheduleprobcoe = new { Username = "Sue", AlertDate = tomorrow } });
            // Of the two alerts dated tomorrow, only the current user's comes back, not Sue's;
            // with line_num 0 none does.
            Assert.Equal("Call Ann", (string)Api.Ok("GetScheduleProAlerts", new { line_num = 2 }).Single()["Message"]);
            Assert.Empty(Api.Ok("GetScheduleProAlerts", new { line_num = 0 }));
        }

        [Fact]
        public void JobListsFilterByOrderStatusCrewDatesAndInstalled()
        {
            Api.Database(DATA);
            // Job layout: bob is O000001 for Bob on 05-01, sue is O000002 for Sue on 05-10,
            // installed and later are crewless O000001 jobs on 05-03 and 06-01, unscheduled has no
            // date, and multiDay is O000002 for Bob from 04-28 to 05-02.
            int bob = Schedule("1", "Bob", "2030-05-01");
            int sue = Schedule("2", "Sue", "2030-05-10");
            int installed = Schedule("1", "", "2030-05-03");
            int later = Schedule("1", "", "2030-06-01");
            int unscheduled = (int)Api.Ok("SaveScheduleProJob", new { scheduleprojob = new { OrderNumber = "O000001" } })["JobSeqNum"];
            int multiDay = (int)Api.Ok("SaveScheduleProJob", new { scheduleprojob = new { OrderNumber = "2", CrewName = "Bob", ScheduledDate = "2030-04-28", EndDate = "2030-05-02" } })["JobSeqNum"];
            Api.Ok("SetJobStatus", new { job_seqnum = bob, job_status = "SCHEDULED" });
            Api.Ok("SetJobStatus", new { job_seqnum = installed, job_status = "INSTALLED" });

            Assert.Equal(new List<int> { bob }, Jobs(Api.Ok("GetLightweightJobs", new { job_status_list = new[] { "SCHEDULED" } })));
            // Results are ordered by scheduled date, so multiDay from 04-28 comes before sue on
            // 05-10.
            Assert.Equal(new List<int> { multiDay, sue }, Jobs(Api.Ok("GetLightweightJobs", new { order_number_list = new[] { "2" } })));
            Assert.Equal(new List<int> { multiDay, bob }, Jobs(Api.Ok("GetLightweightJobs", new { crew_name = "Bob" })));
            // original_date and delivery_date bound the range: multiDay ends 05-02 and later falls
            // on 06-01, so only installed and sue fall inside.
            Assert.Equal(new List<int> { installed, sue }, Jobs(Api.Ok("GetLightweightJobs", new { original_date = "2030-05-03", delivery_date = "2030-05-31" })));

            // multiDay spans 05-01, so it is Bob's along with the one-day job.
            Assert.Equal(new List<int> { multiDay, bob }, Jobs(Api.Ok("GetInstallerJobsForDay", new { crew_name = "Bob", date = 20300501 })));
            // 04-30 lies inside multiDay's span, so it is found though it starts on 04-28.
            Assert.Equal(new List<int> { multiDay }, Jobs(Api.Ok("GetJobAcrossDaysForDate", new { crew_name = "Bob", order_number = "O000002", equal_flag = true, date = "2030-04-30" })));

            // Crewless jobs are unassigned, but installed is left out by default because of its
            // INSTALLED status; unscheduled, having no date, sorts first.
            Assert.Equal(new List<int> { unscheduled, later }, Jobs(Api.Ok("GetUnassignedLightweightJobs")));
            // Including installed jobs and capping the date at 05-31 swaps later (06-01) for
            // installed.
            Assert.Equal(new List<int> { unscheduled, installed }, Jobs(Api.Ok("GetUnassignedLightweightJobs", new { include_installed_jobs = true, delivery_date = "2030-05-31" })));
            // The flag spelled query_unsceduled keeps only the job with no date.
            Assert.Equal(new List<int> { unscheduled }, Jobs(Api.Ok("GetUnassignedLightweightJobs", new { query_unsceduled = true })));
        }

        [Fact]
        public void MissingJobsStrangeCrewsAndBadInputAreRefused()
        {
            Api.Database(DATA);
            int seq = Schedule("1", "Bob", "2030-05-01");
            // One installer time exists before the refusals, so the checks after them can show it
            // was not removed.
            int hourSeq = (int)Api.Ok("PostInstallerTime", new { job_seqnum = seq, crew_name = "Bob", hours = new { HoursWorked = 3 } })["InstallerTimes"][0]["SeqNum"];

            Assert.Contains("Job was not found", Error("GetScheduleProJob", new { job_seqnum = 99 }));
            // The crew check covers declining, posting a work time with no crew given, and
            // deleting a time.
            Assert.Contains("not on the job", Error("DeclineJob", new { job_seqnum = seq, crew_name = "Sue" }));
            Assert.Contains("not on the job", Error("PostInstallerWorkTime", new { job_seqnum = seq }));
            Assert.Contains("not on the job", Error("DeleteInstallerTime", new { seqnum = hourSeq, crew_name = "Sue" }));
            // After the refusals Bob is still on the job and its one time remains.
            Assert.Equal("Bob", (string)Api.Ok("GetScheduleProJob", new { job_seqnum = seq })["CrewName"]);
            Assert.Single(Api.Ok("GetScheduleProJob", new { job_seqnum = seq })["InstallerTimes"]);

            Assert.Contains("Job status was not found", Error("SetJobStatus", new { job_seqnum = seq, job_status = "LOST" }));
            Assert.Contains("Order was not found", Error("ScheduleJob", new { order_number = "9" }));
            // The quote Q000001 exists in DATA yet is refused with the same message as a missing
            // order.
            Assert.Contains("Order was not found", Error("ScheduleJob", new { order_number = "Q000001" }));
            Assert.Contains("Order line was not found", Error("ScheduleJob", new { order_number = "1", item_number = "TILE" }));
            Assert.Contains("Crew was not found", Error("ScheduleJob", new { order_number = "1", crew_name = "Max" }));
            Assert.Contains("Job line 77 was not found", Error("PostJobLineHourList", new { job_seqnum = seq, hours = new Dictionary<string, double> { { "77", 1 } } }));
            // The completed time has to be later than the work time, so 12:00 to 08:00 is refused.
            Assert.Contains("A work time and a later completed time", Error("PostInstallerReconciledWorkTime", new { job_seqnum = seq, crew_name = "Bob", work_time = "12:00", completed_time = "08:00" }));
            Assert.Contains("No job was given", Error("SaveScheduleProJob", null));
            Assert.Contains("No hours were given", Error("PostInstallerTime", new { job_seqnum = seq, crew_name = "Bob" }));
            Assert.Contains("No alert was given", Error("SaveScheduleProAlert", null));
            // The refused ScheduleJob calls added no job, so only the one from Schedule is listed.
            Assert.Single(Api.Ok("GetLightweightJobs"));
        }

        [Fact]
        public void RepliesShowTheNotesAskedForAndTheLastEventUnlessAllAreAsked()
        {
            Api.Database(DATA);
            int seq = Schedule("1", "Bob", "2030-05-01");
            Api.Ok("PostJobNote", new { job_seqnum = seq, note_message = "Bill of materials" });
            Api.Ok("PostJobNote", new { job_seqnum = seq, note_message = "Dog in yard", installernotesflag = "INSTALLER" });
            Api.Ok("PostInstallerWorkTime", new { job_seqnum = seq, crew_name = "Bob", date = "2030-05-01", work_time = "13:00" });
            Api.Ok("PostInstallerWorkTime", new { job_seqnum = seq, crew_name = "Bob", date = "2030-05-01", work_time = "08:00" });

            // With include_all_event_times false, the note flagged INSTALLER is hidden and one
            // work time is returned, 13:00, though 08:00 was posted after it, so the kept time is
            // the latest in the day rather than the last posted.
            JToken job = Api.Ok("GetInstallerJobsForDay", new { crew_name = "Bob", date = 20300501, include_all_event_times = false }).Single();
            Assert.Equal("Bill of materials", (string)job["Notes"].Single()["Message"]);
            Assert.Equal("13:00", (string)job["WorkTimes"].Single()["WorkTime"]);
            // ALL shows both notes, and leaving include_all_event_times out returns both work
            // times.
            job = Api.Ok("GetInstallerJobsForDay", new { crew_name = "Bob", date = 20300501, installernotesflag = "ALL" }).Single();
            Assert.Equal(2, job["Notes"].Count());
            Assert.Equal(2, job["WorkTimes"].Count());
        }

        /// <summary>
        /// Expects a response object, asserts it is an error and returns its JSON text for message
        /// checks; a null response throws here instead of being treated as a failure.
        /// </summary>
        private static string Error(string method, object parameters)
        {
            AbstractMessageHandlerResponse response = Api.Call(method, parameters);
            Assert.True(response.IsError, method);
            return Api.Json(response).ToString();
        }
    }
}
