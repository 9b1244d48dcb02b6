using Newtonsoft.Json.Linq;
using Rfms.Core.Api;
using System.Linq;
using Xunit;

namespace MeasureOrderEntryService.Tests
{
    /// <summary>
    /// Tests for the SchedulePro and Providers model calls, each run against a fresh database built
    /// from DATA or from an empty one.
    /// </summary>
    public class ScheduleProModelTests
    {
        /// <summary>
        /// Bob's 40-unit carpet capacity equals O000001's total quantity (30 + 10), so scheduling
        /// that whole order fills his day. O000002 has no CustSeqNum, so filtering on customer 5
        /// leaves it out.
        /// </summary>
        private const string DATA = @"{
            ""Order"": [
                { ""OrderNumber"": ""O000001"", ""OrderType"": ""ORDER"", ""CustSeqNum"": 5, ""Lines"": [
                    { ""LineNumber"": 1, ""ItemNumber"": ""CPT-1"", ""Quantity"": 30 }, { ""LineNumber"": 2, ""ItemNumber"": ""PAD-1"", ""Quantity"": 10 } ] },
                { ""OrderNumber"": ""O000002"", ""OrderType"": ""ORDER"", ""Lines"": [ { ""LineNumber"": 1, ""ItemNumber"": ""VIN-1"", ""Quantity"": 8 } ] } ],
            ""Customer"": [ { ""SeqNum"": 5, ""FirstName"": ""Ann"", ""LastName"": ""Lee"" } ],
            ""XCrew"": [ { ""SeqNum"": 1, ""CrewName"": ""Bob"", ""Depot"": ""North"", ""Capacity"": 40, ""CapacityType"": ""CARPET"" } ],
            ""XJobStatus"": [ { ""Code"": ""INSTALLED"", ""Installed"": true } ] }";

        private static JToken Model(string method, object parameters = null)
        {
            return Api.Ok(method, parameters, false);
        }

        /// <summary>
        /// Asserts that the call was refused. The message carries the method and the reply JSON, so
        /// a call that succeeds by mistake shows what it returned.
        /// </summary>
        private static AbstractMessageHandlerResponse Fail(string method, object parameters)
        {
            AbstractMessageHandlerResponse response = Api.Call(method, parameters, false);
            Assert.True(response.IsError, method + ": " + Api.Json(response));
            return response;
        }

        [Fact]
        public void CrewsAreTheLegacyCrewsWithUniqueNamesAndKeptWhileTheyHaveJobs()
        {
            Api.Database(DATA);
            int seq = (int)Model("SchedulePro.CrewSaveRecord", new { Record = new { CrewName = "Sue", Depot = "North", Capacity = 20 } })["SeqNum"];
            // A crew saved through SchedulePro also appears in the legacy ListCrews result, so
            // both read the same crews.
            Assert.Contains("Sue", Api.Ok("ListCrews").Select(c => (string)c));
            // Crew names are unique regardless of case, so "bob" clashes with the existing "Bob".
            Fail("SchedulePro.CrewSaveRecord", new { Record = new { CrewName = "bob" } });
            Assert.Equal(new[] { "Bob", "Sue" }, Model("SchedulePro.CrewListRecords").Select(c => (string)c["CrewName"]));

            // Order number "1" resolves to O000001, as the job's OrderNumber asserted below shows.
            Api.Ok("ScheduleJob", new { order_number = "1", crew_name = "Sue", delivery_date = "2030-05-01" });
            JToken crew = Model("SchedulePro.CrewGetRecord", new { SeqNum = seq, LoadCollections = true, Lock = true });
            Assert.Equal("O000001", (string)crew["Jobs"].Single()["OrderNumber"]);
            // Getting with Lock set records a lock entry under the calling user.
            Assert.Equal("tester", (string)crew["LockEntry"]["Username"]);
            // A crew cannot be deleted while jobs still refer to it.
            Assert.Contains("has jobs", Api.Json(Fail("SchedulePro.CrewDeleteRecord", new { SeqNum = seq })).ToString());
            Assert.Contains("was not found", Api.Json(Fail("SchedulePro.CrewGetRecord", new { SeqNum = 9 })).ToString());
        }

        [Fact]
        public void DepotsGiveTheirCrewsAndActiveJobs()
        {
            Api.Database(DATA);
            int seq = (int)Model("SchedulePro.DepotSaveRecord", new { Record = new { Name = "North" } })["SeqNum"];
            int job = (int)Api.Ok("ScheduleJob", new { order_number = "1", crew_name = "Bob", delivery_date = "2030-05-01" })["JobSeqNum"];
            // The depot's crews and active jobs come through the crews' Depot value ("North"), not
            // through anything saved on the depot.
            JToken depot = Model("SchedulePro.DepotGetRecord", new { SeqNum = seq, LoadCollections = true, IncludeActiveJobs = true });
            Assert.Equal("Bob", (string)depot["Crews"].Single()["CrewName"]);
            Assert.Equal(job, (int)depot["ActiveJobs"].Single()["JobSeqNum"]);
            Assert.Single(Model("SchedulePro.DepotListRecords"));
            Model("SchedulePro.DepotDeleteRecord", new { SeqNum = seq });
            // Deleting the same depot a second time is refused.
            Fail("SchedulePro.DepotDeleteRecord", new { SeqNum = seq });
        }

        [Fact]
        public void CapacityIsTheCrewsDayLessItsScheduledQuantity()
        {
            Api.Database(DATA);
            Api.Ok("ScheduleJob", new { order_number = "1", crew_name = "Bob", delivery_date = "2030-05-01" });
            JToken byDepot = Model("SchedulePro.CapacityGetByDepot", new { Depots = "North", ProductionDate = new { From = "2030-05-01", To = "2030-05-02" } });
            // One row per day of the range. On the first day Bob's 40 is used up by the 30 + 10
            // scheduled, leaving 0. The second day has nothing scheduled, leaving the full 40.
            Assert.Equal(new[] { 0.0, 40.0 }, byDepot.Select(r => (double)r["Available"]));
            JToken byCrew = Model("SchedulePro.CapacityGetByCrew", new { CrewName = "Bob", Status = "CARPET", DateValueRange = new { From = "2030-05-01", To = "2030-05-01" } });
            Assert.Equal(40, (double)byCrew.Single()["Scheduled"]);
            // The date range is required for the by-crew query.
            Fail("SchedulePro.CapacityGetByCrew", new { CrewName = "Bob" });
            // Depots is required for the by-depot query.
            Fail("SchedulePro.CapacityGetByDepot", new { ProductionDate = new { From = "2030-05-01", To = "2030-05-01" } });
        }

        [Fact]
        public void JobsFromOrderLinesWarnOfLinesAlreadyScheduledAndSaveUnderTheirLocks()
        {
            Api.Database(DATA);
            // The new job takes the customer's name through the order's CustSeqNum.
            JToken job = Model("SchedulePro.JobAddRecordFromOrder", new { HeaderSeqNum = 1, LineSeqNums = new[] { 1 } });
            int seq = (int)job["JobSeqNum"];
            Assert.Equal("Ann", (string)job["FirstName"]);
            JToken warnings = Api.Json(Fail("SchedulePro.JobAddRecordFromOrder", new { HeaderSeqNum = 1, LineSeqNums = new[] { 1, 2 } }));
            Assert.Equal("Line 1 of O000001 is already scheduled", (string)warnings.Single()["Message"]);
            // A line number that is not on the order is refused.
            Fail("SchedulePro.JobAddRecordFromOrder", new { HeaderSeqNum = 1, LineSeqNums = new[] { 7 } });

            JToken locked = Model("SchedulePro.JobGetRecord", new { JobSeqNum = seq, LoadCollections = true, Lock = true });
            JObject record = (JObject)locked["Job"];
            record["CrewName"] = "Bob";
            // A save without the locks taken at get time is refused. Both the job lock and the
            // order lock are passed on the next save.
            Fail("SchedulePro.JobSaveRecord", new { Record = record });
            JToken saved = Model("SchedulePro.JobSaveRecord", new { Record = record, LockEntry = locked["JobLock"], LockEntry_Order = locked["OrderLock"] });
            Assert.Equal("Bob", (string)saved["CrewName"]);
            Assert.Equal("CPT-1", (string)saved["Lines"].Single()["ItemNumber"]);

            Model("SchedulePro.JobDeleteRecord", new { JobSeqNum = seq });
            Assert.Contains("not found", Api.Json(Fail("SchedulePro.JobGetRecord", new { JobSeqNum = seq })).ToString());
        }

        [Fact]
        public void BatchScheduleTakesTheOrdersReadyToSchedule()
        {
            Api.Database(DATA);
            Model("SchedulePro.JobAddRecordFromOrder", new { HeaderSeqNum = 1, LineSeqNums = new[] { 1 } });
            JToken ready = Model("SchedulePro.OrdersReadyToSchedule", new { OrderFindModel = new { } });
            Assert.Equal(new[] { 1, 1 }, ready.Select(r => (int)r["LinesToSchedule"]));
            // An unknown order number refuses the whole batch. The next call still adds both
            // orders, so nothing was added here.
            Fail("SchedulePro.BatchSchedule", new { OrderSeqNums = new[] { 1, 9 } });
            Assert.Equal("2 Orders were added to the Schedule", (string)Model("SchedulePro.BatchSchedule", new { OrderSeqNums = new[] { 1, 2 }, LastJobDte = "2030-06-01" }));
            // Once every line is on a job, no order is ready to schedule.
            Assert.Empty(Model("SchedulePro.OrdersReadyToSchedule", new { OrderFindModel = new { } }));
        }

        [Fact]
        public void OrdersReadyToScheduleFollowTheFind()
        {
            Api.Database(DATA);
            Assert.Equal("O000001", (string)Model("SchedulePro.OrdersReadyToSchedule", new { OrderFindModel = new { CustSeqNum = 5 } }).Single()["OrderNumber"]);
        }

        [Fact]
        public void JobQueryAndDetailedSummaryFollowTheFind()
        {
            Api.Database(DATA);
            Api.Ok("ScheduleJob", new { order_number = "1", crew_name = "Bob", delivery_date = "2030-05-01" });
            Api.Ok("ScheduleJob", new { order_number = "2", delivery_date = "2030-07-01" });
            // The range takes the May job and skips the July one. Quantity sums the job's lines
            // (30 + 10 = 40). CustomerName joins first and last name.
            JToken rows = Model("SchedulePro.JobQuery", new { FindRecord = new { StartDate = "2030-04-01", EndDate = "2030-05-31" } });
            Assert.Equal(40, (double)rows.Single()["Quantity"]);
            Assert.Equal("Ann Lee", (string)rows.Single()["CustomerName"]);
            JToken lines = Model("SchedulePro.JobSummaryDetailed3", new { FindRecord = new { CrewName = "Bob" } });
            Assert.Equal(new[] { "CPT-1", "PAD-1" }, lines.Select(l => (string)l["ItemNumber"]));
            // A call without a FindRecord is refused.
            Fail("SchedulePro.JobSummaryDetailed3", null);
        }

        [Fact]
        public void SetupRecordsSaveGetListAndDelete()
        {
            Api.Database();
            foreach (string record in new[] { "XSKILLS", "XTRACK1", "XTRACK2" })
            {
                int id = (int)Model("SchedulePro." + record + "SaveRecord", new { ParameterModel = new { Description = "Stairs" } })["ID"];
                Assert.Equal("Stairs", (string)Model("SchedulePro." + record + "GetRecord", new { TableID = id })["Description"]);
                Assert.Single(Model("SchedulePro." + record + "ListRecords"));
                // The same object carries both TableID and xTRACK2_ID so one delete call serves
                // every table in the loop.
                Model("SchedulePro." + record + "DeleteRecord", new { TableID = id, xTRACK2_ID = id });
                Fail("SchedulePro." + record + "GetRecord", new { TableID = id });
            }
            // XTIME rows need an explicit TimeID. Without one the save is refused, and the given
            // TimeID becomes the TableID used to get the row back.
            Fail("SchedulePro.XTIMESaveRecord", new { ParameterModel = new { Description = "AM" } });
            Model("SchedulePro.XTIMESaveRecord", new { ParameterModel = new { TimeID = 2, Description = "PM" } });
            Assert.Equal("PM", (string)Model("SchedulePro.XTIMEGetRecord", new { TableID = 2 })["Description"]);
            Assert.Single(Model("SchedulePro.XTIMEListRecords"));
        }

        [Fact]
        public void StatusesAreTheLegacyJobStatusesWithUniqueCodes()
        {
            Api.Database(DATA);
            int id = (int)Model("SchedulePro.XStatusSaveRecord", new { ParameterModel = new { Code = "SCHEDULED" } })["ID"];
            int job = (int)Api.Ok("ScheduleJob", new { order_number = "1", delivery_date = "2030-05-01" })["JobSeqNum"];
            // Status codes match regardless of case and come back as saved ("scheduled" finds
            // "SCHEDULED").
            Assert.Equal("SCHEDULED", (string)Api.Ok("SetScheduleProJobStatus", new { job_seqnum = job, job_status = "scheduled" })["Status"]);
            // "installed" clashes with the INSTALLED status from DATA.
            Fail("SchedulePro.XStatusSaveRecord", new { ParameterModel = new { Code = "installed" } });
            // The INSTALLED status from DATA plus the one saved here.
            Assert.Equal(2, Model("SchedulePro.XStatusListRecords").Count());
            Model("SchedulePro.XStatusDeleteRecord", new { TableID = id });
            Fail("SchedulePro.XStatusGetRecord", new { TableID = id });
        }

        [Fact]
        public void MaterialTypesAndTheirProductCodes()
        {
            Api.Database();
            int id = (int)Model("SchedulePro.MaterialTypeSaveRecord", new { ParameterModel = new { Description = "Carpet" } })["ID"];
            Assert.Equal("Carpet", (string)Model("SchedulePro.MaterialTypeGetRecord", new { TableID = id })["Description"]);
            Model("SchedulePro.MaterialProductCodeSaveRecord", new { ParameterModel = new { ProductCode = "CP", MaterialTypeID = id } });
            // A product code must name an existing material type.
            Fail("SchedulePro.MaterialProductCodeSaveRecord", new { ParameterModel = new { ProductCode = "VN", MaterialTypeID = 9 } });
            Assert.Equal("CP", (string)Model("SchedulePro.MaterialProductCodeListRecords").Single()["ProductCode"]);
            Assert.Single(Model("SchedulePro.MaterialTypeListRecords"));
            Model("SchedulePro.MaterialTypeDeleteRecord", new { TableID = id });
            Fail("SchedulePro.MaterialTypeDeleteRecord", new { TableID = id });
        }

        [Fact]
        public void ProviderRecordsSaveGetListAndDelete()
        {
            Api.Database();
            foreach (string record in new[] { "ProviderSkills", "ProviderUnionCodes", "ProviderWageDeterminations" })
            {
                int seq = (int)Model("Providers." + record + "SaveRecord", new { JsonModel = new { Description = "Tile" } })["SeqNum"];
                Assert.Equal("Tile", (string)Model("Providers." + record + "GetRecord", new { AbstractIdentifier = seq })["Description"]);
                // An empty identifier list lists every record.
                Assert.Single(Model("Providers." + record + "ListRecords", new { AbstractIdentifiers = new int[0] }));
                Model("Providers." + record + "DeleteRecord", new { AbstractIdentifier = seq });
                Fail("Providers." + record + "GetRecord", new { AbstractIdentifier = seq });
            }
        }

        [Fact]
        public void ProvidersPostedFromOrderEntryHaveUniqueEmailsUnlessForced()
        {
            Api.Database(@"{ ""ProvSkills"": [ { ""SeqNum"": 3 } ] }");
            // The skill id must exist, as the refusal for id 4 shows.
            Assert.Contains("was created", Model("Providers.PostFromOrderEntry", new { ProvEmail = "al@x.com", AbstractIdentifier = 3, Quantity = 1000 }).ToString());
            Fail("Providers.PostFromOrderEntry", new { ProvEmail = "AL@x.com" });
            Fail("Providers.PostFromOrderEntry", new { ProvEmail = "jo@x.com", AbstractIdentifier = 4 });
            Fail("Providers.PostFromOrderEntry", new { });
            // IsForced lets a duplicate email through.
            Model("Providers.PostFromOrderEntry", new { ProvEmail = "al@x.com", IsForced = true });
        }

        [Fact]
        public void AlertsSaveQueryAndDelete()
        {
            Api.Database();
            int seq = (int)Model("SchedulePro.AlertSaveRecord", new { JsonModel = new { AlertType = "voided", OrderNumber = "1" } })["SeqNum"];
            // The alert type and order number are stored normalized: "voided" matches "VOIDED",
            // and "1" becomes O000001. The saving user is recorded as the Username.
            Assert.Equal("O000001", (string)Model("SchedulePro.AlertGetRecord", new { AbstractIdentifier = seq })["OrderNumber"]);
            Assert.Single(Api.Ok("GetScheduleProAlerts"));
            Assert.Single(Model("SchedulePro.AlertQueryRecords", new { FindLogic = new { AlertType = "VOIDED", Username = "tester" } }));
            Assert.Empty(Model("SchedulePro.AlertQueryRecords", new { FindLogic = new { OrderNumber = "2" } }));
            Model("SchedulePro.AlertDeleteRecord", new { AbstractIdentifier = seq });
            Fail("SchedulePro.AlertDeleteRecord", new { AbstractIdentifier = seq });
        }

        [Fact]
        public void AlertsActOnTheJobsOfTheirOrders()
        {
            Api.Database(DATA);
            Api.Ok("ScheduleJob", new { order_number = "1", crew_name = "Bob", delivery_date = "2030-05-01" });
            Api.Ok("ScheduleJob", new { order_number = "2", delivery_date = "2030-05-01" });
            foreach (object alert in new object[] { new { AlertType = "LINEDELETED", OrderNumber = "1", LineNumber = 2 }, new { AlertType = "QUANTITYEDITED", OrderNumber = "1", LineNumber = 1 },
                new { AlertType = "JOBCOSTED", OrderNumber = "1" }, new { AlertType = "VOIDED", OrderNumber = "2" } })
            {
                Model("SchedulePro.AlertSaveRecord", new { JsonModel = alert });
            }
            Api.Ok("SaveOrder", new { order = new { OrderNumber = "O000001", CustSeqNum = 5, Lines = new[] { new { LineNumber = 1, ItemNumber = "CPT-1", Quantity = 35 } } } });

            Assert.Equal("1 alerts deleted and 1 job lines deleted", (string)Model("SchedulePro.AlertDeleteForDeletedOrderLines"));
            Assert.Equal("1 alerts deleted and 1 job lines updated", (string)Model("SchedulePro.AlertUpdateJobQuantityForEditedQuantity"));
            Assert.Equal(35, (double)Model("SchedulePro.JobQuery", new { FindRecord = new { OrderNumber = "1" } }).Single()["Quantity"]);
            // A voided order loses its jobs as well as the alert.
            Assert.Equal("1 alerts deleted and 1 jobs deleted", (string)Model("SchedulePro.AlertDeleteForVoidedOrders"));
            // A job-costed alert is only removed; its job stays.
            Assert.Equal("1 alerts deleted", (string)Model("SchedulePro.AlertDeleteForJobCostedOrders"));
            Assert.Empty(Model("SchedulePro.AlertQueryRecords", new { FindLogic = new { } }));
        }
    }
}
