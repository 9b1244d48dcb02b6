/*
 * Tests the service's information calls, the API log, user parameters, B2B settings and the lookup
 * lists through Api. Each test first calls Api.Database, either with no argument or with a JSON
 * string of named table arrays that later calls read back. The Tables helper builds that string
 * from an anonymous object. Codes and SeqNums pull one field from each record of a returned list,
 * so whole lists can be compared in order. Calls made without a username act as Api.USER. Passing
 * require_security = false switches off the filtering by security code.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace MeasureOrderEntryService.Tests
{
    public class ServiceAndListsTests
    {
        [Fact]
        public void ServiceInformationAnswers()
        {
            Api.Database();
            // Ping answers Pong, Version reports the service name with the assembly's own version,
            // and ServerTime must be within a minute of this machine's clock.
            Assert.Equal("Pong", (string)Api.Ok("Ping"));
            JToken version = Api.Ok("Version");
            Assert.Equal("MeasureOrderEntryService", (string)version["Name"]);
            Assert.Equal(typeof(RfmsDataEndpoint).Assembly.GetName().Version.ToString(), (string)version["Version"]);
            Assert.True(Math.Abs(((DateTime)Api.Ok("ServerTime") - DateTime.Now).TotalMinutes) < 1);
            Assert.Contains("root", Api.Ok("ListWindowsUsers").Values<string>());
            // With no username given, the call runs as Api.USER.
            Assert.Equal(Api.USER, (string)Api.Ok("GetServiceInformation")["Username"]);
        }

        [Fact]
        public void ApiLogHoldsTheCallsOfTheDaysAskedFor()
        {
            Api.Database();
            Api.Ok("Ping");
            Api.Call("NoSuchMethod", new { username = "ann" });
            // The exact two-entry match needs the log to start empty after Api.Database. The
            // failed call to an unknown method is still logged, flagged IsError, under the
            // username it was sent with.
            JToken today = Api.Ok("QueryApiLogEntries", new { date = DateTime.Today.ToString("yyyy-MM-dd") });
            Assert.Equal(new[] { "Ping", "NoSuchMethod" }, today.Select(e => (string)e["Method"]));
            Assert.Equal(new[] { false, true }, today.Select(e => (bool)e["IsError"]));
            Assert.Equal(new[] { Api.USER, "ann" }, today.Select(e => (string)e["Username"]));
            // A date alone covers only that day, so the earlier day has no entries; adding
            // end_date widens the range up to today.
            Assert.Empty(Api.Ok("QueryApiLogEntries", new { date = "2001-01-01" }));
            Assert.NotEmpty(Api.Ok("QueryApiLogEntries", new { date = "2001-01-01", end_date = DateTime.Today.ToString("yyyy-MM-dd") }));
        }

        [Fact]
        public void UserParametersAreTheDefaultsOverriddenByTheUsersOwn()
        {
            Api.Database(Tables(new
            {
                User = new[] { new { Username = Api.USER }, new { Username = "ann" } },
                UserParameters = new object[] { new { Username = "", Parameters = new { Units = "ft", Tax = 5 } }, new { Username = "ann", Parameters = new { Units = "m" } } }
            }));
            // The defaults give Units ft and Tax 5, and ann's own record overrides only Units, so
            // she gets m together with the default Tax 5.
            JToken ann = Api.Ok("GetParameters", new { username = "ann" })["Parameters"];
            Assert.Equal("m", (string)ann["Units"]);
            Assert.Equal(5, (int)ann["Tax"]);
            Assert.Equal("ft", (string)Api.Ok("GetParameters")["Parameters"]["Units"]);
            // Naming a single key in Parameters narrows the result to that one property.
            Assert.Equal(new[] { "Units" }, ((JObject)Api.Ok("GetParameters", new { username = "ann", Parameters = "Units" })["Parameters"]).Properties().Select(p => p.Name));
            // GetAllParameters keeps the stored order: the defaults (ft) first, then ann (m).
            Assert.Equal(new[] { "ft", "m" }, Api.Ok("GetAllParameters").Select(p => (string)p["Parameters"]["Units"]));
            Assert.True((bool)Api.Ok("ClearParametersCache"));
        }

        [Fact]
        public void B2BSettingsAreTheStoredOnesElseAnError()
        {
            Api.Database();
            // With no stored settings the call is an error rather than an empty record.
            Assert.True(Api.Call("GetB2BSettings").IsError);
            Api.Database(Tables(new { B2BSettings = new[] { new { SeqNum = 1, Url = "https://b2b.example" } } }));
            Assert.Equal("https://b2b.example", (string)Api.Ok("GetB2BSettings")["Url"]);
        }

        [Fact]
        public void EachListGivesItsStoredRecordsAndAnEmptyTableAnEmptyList()
        {
            // Each list method maps to the table it reads, and the table names are used exactly as
            // written.
            Dictionary<string, string> tables = new Dictionary<string, string>()
            {
                { "ListAccounts", "Account" }, { "ListAdSources", "AdSource" }, { "ListAppointmentTypes", "AppointmentType" },
                { "ListAreas", "Area" }, { "ListCities", "City" }, { "ListContractTypes", "ContractType" },
                { "ListCreditCardConfigs", "CreditCardConf" }, { "ListCustomerTypes", "JobType" },
                { "ListEstimatePrintGroups", "EstimatePrintGroup" }, { "ListGstCodes", "GstCode" }, { "ListJobStatuses", "XJobStatus" },
                { "ListLineGroups", "LineGroup" }, { "ListLocations", "Location" }, { "ListPaperlessDocumentTypes", "PaperlessDocumentType" },
                { "ListPersonnel", "Personnel" }, { "ListProductCodes", "ProductCode" }, { "ListPromotions", "Promotion" },
                { "ListReceiptAccounts", "ReceiptConfig" }, { "ListRemarkTypes", "RemarkType" }, { "ListSalespersons", "User" },
                { "ListServiceTypes", "ServiceType" }, { "ListSuppliers", "Supplier" }, { "ListTaskTypes", "TaskType" },
                { "ListTimeSlots", "TimeSlot" }, { "ListTracking1Values", "XTRACK1" }, { "ListTracking2Values", "XTRACK2" },
                { "ListUpTypes", "CMUPTYPE" }, { "ListUserOrderTypes", "UserOrderType" }, { "ListCrews", "XCrew" }
            };
            JObject data = new JObject();
            foreach (string table in tables.Values)
            {
                // One record carries every field any of these lists keys on, so the same row fits
                // every table.
                data[table] = JArray.FromObject(new[] { new { Code = "A", SeqNum = 1, ID = 1, Username = "A", CrewName = "A", Description = "Kept" } });
            }
            Api.Database(data.ToString());
            foreach (string method in tables.Keys)
            {
                JToken record = Assert.Single(Api.Ok(method));
                // ListCrews returns bare values instead of objects, so the record itself is
                // compared with A; every other list is checked through the Description field.
                Assert.Equal(method == "ListCrews" ? "A" : "Kept", (string)(method == "ListCrews" ? record : record["Description"]));
            }
            Api.Database();
            // After an empty Api.Database, every list answers with an empty array, not an error.
            Assert.All(tables.Keys, method => Assert.Empty(Api.Ok(method)));
        }

        [Fact]
        public void RequireSecurityHidesRecordsWhoseCodeTheUserLacks()
        {
            Api.Database(Tables(new
            {
                User = new object[] { new { Username = Api.USER, SecurityCodes = new[] { "AR" } }, new { Username = "boss", Security = "ADMIN", IsSalesperson = true } },
                Account = new object[] { new { Code = "1000" }, new { Code = "1100", Security = "ar" }, new { Code = "9000", Security = "GL" } }
            }));
            // Api.USER holds code AR, and matching is case-insensitive: 1000 has no code, 1100
            // needs ar, and 9000 needs GL, so only 9000 is hidden.
            Assert.Equal(new[] { "1000", "1100" }, Codes(Api.Ok("ListAccounts")));
            // An unknown user holds no codes and sees only the record without a code.
            Assert.Equal(new[] { "1000" }, Codes(Api.Ok("ListAccounts", new { username = "stranger" })));
            Assert.Equal(new[] { "1000", "1100", "9000" }, Codes(Api.Ok("ListAccounts", new { require_security = false })));
            // Users are filtered by their own Security as well, so boss (ADMIN) is hidden from
            // Api.USER. This leaves ListSalespersonsOnly empty until security is turned off.
            Assert.Equal(new[] { Api.USER }, Api.Ok("ListSalespersons").Select(u => (string)u["Username"]));
            Assert.Empty(Api.Ok("ListSalespersonsOnly"));
            Assert.Equal("boss", (string)Assert.Single(Api.Ok("ListSalespersonsOnly", new { require_security = false }))["Username"]);
        }

        [Fact]
        public void QueriesFilterByTheTextGiven()
        {
            Api.Database(Tables(new
            {
                City = new[] { new { SeqNum = 1, Name = "Reno", ZipCode = "89501" }, new { SeqNum = 2, Name = "Sparks", ZipCode = "89431" }, new { SeqNum = 3, Name = "Lorenzo", ZipCode = "79343" } },
                Supplier = new object[] { new { SeqNum = 1, Name = "Shaw Industries" }, new { SeqNum = 2, Name = "Mohawk" }, new { SeqNum = 3, Name = "Shaw Private", Security = "X" } }
            }));
            // Matching is by leading text and ignores case: re picks Reno but not Lorenzo, which
            // holds re only in the middle.
            Assert.Equal(new[] { 1 }, SeqNums(Api.Ok("QueryCities", new { search_by_search = "re" })));
            // With searchby ZIP, 894 matches only 89431, since 89501 does not begin with it.
            Assert.Equal(new[] { 2 }, SeqNums(Api.Ok("FindCities", new { searchby = "ZIP", searchbysearch = "894" })));
            Assert.Equal(new[] { 1 }, SeqNums(Api.Ok("QuerySuppliers", new { cust_name = "SHAW" })));
            // Shaw Private needs code X, so it appears only when security is off.
            Assert.Equal(new[] { 1, 3 }, SeqNums(Api.Ok("QuerySuppliers", new { cust_name = "shaw", require_security = false })));
        }

        [Fact]
        public void ProductCodesAreListedByType()
        {
            // CP has no ProductType, so it falls under GetProductCodes. The record with
            // ProductType 2 is the one returned when SERVICE is asked for.
            Api.Database(Tables(new { ProductCode = new object[] { new { Code = "CP" }, new { Code = "INV", ProductType = "INVENTORY" }, new { Code = "LAB", ProductType = 2 } } }));
            Assert.Equal(new[] { "CP" }, Codes(Api.Ok("GetProductCodes")));
            Assert.Equal(new[] { "INV" }, Codes(Api.Ok("GetInventoryCodes")));
            Assert.Equal(new[] { "LAB" }, Codes(Api.Ok("ListProductCodes", new { product_type = "SERVICE" })));
        }

        [Fact]
        public void PaperlessDocumentTypesByGroupAndDescriptionAndTheGroupsDefault()
        {
            Api.Database(Tables(new
            {
                PaperlessDocumentType = new object[]
                {
                    new { SeqNum = 1, Description = "Floor plan", Group = "JOB" }, new { SeqNum = 2, Description = "Signed contract", Group = "JOB", IsDefault = true },
                    new { SeqNum = 3, Description = "Floor photo", Group = "CUSTOMER" }
                }
            }));
            // FLOOR matches both floor descriptions regardless of case; adding picture_group keeps
            // only the JOB one.
            Assert.Equal(new[] { 1, 3 }, SeqNums(Api.Ok("ListPaperlessDocumentTypes", new { description = "FLOOR" })));
            Assert.Equal(new[] { 1 }, SeqNums(Api.Ok("ListPaperlessDocumentTypes", new { description = "floor", picture_group = "JOB" })));
            // object_type and picture_group both name the group. JOB returns its record flagged
            // IsDefault (2). CUSTOMER has no flagged record, yet its only record (3) is returned.
            // INVOICE has no records at all, so it is an error.
            Assert.Equal(2, (int)Api.Ok("DefaultPaperlessDocumentType", new { object_type = "JOB" })["SeqNum"]);
            Assert.Equal(3, (int)Api.Ok("DefaultPaperlessDocumentType", new { picture_group = "CUSTOMER" })["SeqNum"]);
            Assert.True(Api.Call("DefaultPaperlessDocumentType", new { picture_group = "INVOICE" }).IsError);
        }

        [Fact]
        public void PromotionsOutOfDateAndSalespersonUpTypesAreLeftOut()
        {
            string yesterday = DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd");
            string tomorrow = DateTime.Today.AddDays(1).ToString("yyyy-MM-dd");
            Api.Database(Tables(new
            {
                Promotion = new object[]
                {
                    new { Code = "OPEN" }, new { Code = "NOW", StartDate = yesterday, EndDate = tomorrow },
                    new { Code = "OVER", EndDate = yesterday }, new { Code = "SOON", StartDate = tomorrow }
                },
                CMUPTYPE = new object[] { new { Code = "WALKIN" }, new { Code = "BOB", Salesperson = "bob" } }
            }));
            // OPEN has no dates and NOW spans today, so both stay; OVER ended yesterday and SOON
            // starts tomorrow, so both are left out.
            Assert.Equal(new[] { "OPEN", "NOW" }, Codes(Api.Ok("ListPromotions")));
            Assert.Equal(new[] { "WALKIN", "BOB" }, Codes(Api.Ok("ListUpTypes")));
            // Turning security off drops BOB, the up type tied to a salesperson, and keeps WALKIN.
            Assert.Equal(new[] { "WALKIN" }, Codes(Api.Ok("ListUpTypes", new { require_security = false })));
        }

        /// <summary>
        /// Serializes the anonymous object's properties as table names, each holding an array of
        /// records, in the form Api.Database reads.
        /// </summary>
        private static string Tables(object tables)
        {
            return JObject.FromObject(tables).ToString();
        }

        private static IEnumerable<string> Codes(JToken list)
        {
            return list.Select(r => (string)r["Code"]);
        }

        private static IEnumerable<int> SeqNums(JToken list)
        {
            return list.Select(r => (int)r["SeqNum"]);
        }
    }
}
