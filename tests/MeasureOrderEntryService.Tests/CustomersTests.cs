using Newtonsoft.Json.Linq;
using Rfms.Core.Api;
using Rfms.Core.Api.Products;
using Rfms.Model.Composite;
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace MeasureOrderEntryService.Tests
{
    public class CustomersTests
    {
        private const string LEES = "{\"Customer\": [{\"SeqNum\": 1, \"FirstName\": \"Ann\", \"LastName\": \"Lee\", \"Phone\": \"(555) 010-1010\"},"
            + " {\"SeqNum\": 2, \"FirstName\": \"Al\", \"LastName\": \"Lee\", \"Phone\": \"555 0303\", \"Prospect\": true},"
            + " {\"SeqNum\": 3, \"FirstName\": \"Bo\", \"LastName\": \"Lee\"},"
            + " {\"SeqNum\": 4, \"FirstName\": \"Zed\", \"LastName\": \"Moe\", \"CompanyName\": \"Lee Tile\", \"Address\": \"9 Elm\"}]}";

        [Fact]
        public void CustomersAreSavedFoundAndLookedUp()
        {
            Api.Database("{\"Customer\": [{\"SeqNum\": 4, \"FirstName\": \"Ann\", \"LastName\": \"Lee\", \"Phone\": \"(555) 123-4567\", \"OnHold\": true}]}");
            JToken saved = Api.Ok("SaveCustomer", new { save_customer = new { FirstName = "Bob", LastName = "Stone", Address = "1 Main St", MainCustSeqNum = 4, Email = "bob@b.com" } });

            Assert.Equal(5, (int)saved["SeqNum"]);
            Assert.Equal("bob@b.com", (string)Api.Ok("GetCustomer", new { seqnum = 5 })["Email"]);
            Assert.Equal(new[] { 5 }, SeqNums(Api.Ok("GetCustomer", new { seqnum = 4, extended_flags = new[] { "BRANCHES" } })["Branches"]));
            Assert.Equal(new[] { 5 }, SeqNums(Api.Ok("GetBranchesForMain", new { cust_seqnum = 4 })));
            Assert.True((bool)Api.Ok("CheckHoldStatus", new { cust_seqnum = 5 }));
            Assert.Equal(new[] { 4 }, SeqNums(Api.Ok("CustomerLookupByPhone", new { phone_number = "555-1234" })));
            Assert.Equal(new[] { 5 }, SeqNums(Api.Ok("CustomerLookupByName", new { cust_name = "stone bob" })));
        }

        [Fact]
        public void CustomerQueryKeepsOnlyTheKindsAndNamesAsked()
        {
            Api.Database(LEES);

            Assert.Equal(new[] { 1, 2 }, SeqNums(Api.Ok("QueryCustomers", new { query = "lee" })));
            Assert.Equal(new[] { 1 }, SeqNums(Api.Ok("QueryCustomers", new { query = "lee", show_customers = true })));
            Assert.Equal(new[] { 2 }, SeqNums(Api.Ok("QueryCustomers", new { query = "lee", show_prospects = true })));
            Assert.Equal(new[] { 1, 2, 3 }, SeqNums(Api.Ok("QueryCustomers", new { query = "lee", show_customers_with_no_phone_or_address = true })));
            Assert.Equal(new[] { 4 }, SeqNums(Api.Ok("QueryCustomers", new { query = "lee", persons_or_company = true })));
            Assert.Equal(new[] { 2 }, SeqNums(Api.Ok("QueryCustomers", new { query = "2" })));
            Assert.Equal(new[] { 1 }, SeqNums(Api.Ok("QueryCustomers", new { query = "010-10" })));
        }

        [Fact]
        public void UpIsSavedWithItsOrderAndProducts()
        {
            Api.Database("{\"Customer\": [{\"SeqNum\": 1, \"LastName\": \"Lee\"}]}");
            JToken up = Api.Ok("SaveUp", new { ups = new { CustSeqNum = 1, Branch = "N", Date = "2024-03-01" }, order = new { OrderType = "QUOTE", Lines = new[] { new { ItemNumber = "CPT1", Quantity = 10 } } }, products = new[] { new { ProductCode = "CPT", ItemNumber = "CPT1" } } });

            Assert.Equal("Q000001", (string)up["OrderNumber"]);
            Assert.Equal(1, Product.List().Single().SeqNum);
            JToken got = Api.Ok("GetUp", new { cmm_up_seqnum = (int)up["SeqNum"], extended_flags = new[] { "ORDERS", "CUSTOMER" } });
            Assert.Equal("Q000001", (string)got["Orders"].Single()["OrderNumber"]);
            Assert.Equal("Lee", (string)got["Customer"]["LastName"]);
        }

        [Fact]
        public void UpQueryFiltersByBranchStatusCompletedAndDates()
        {
            Api.Database("{\"Up\": [{\"SeqNum\": 1, \"Branch\": \"N\", \"Date\": \"2024-03-01\"}, {\"SeqNum\": 2, \"Branch\": \"S\", \"Date\": \"2024-03-02\"},"
                + " {\"SeqNum\": 3, \"Branch\": \"N\", \"Date\": \"2024-03-05\", \"Completed\": true}, {\"SeqNum\": 4, \"Branch\": \"N\", \"Date\": \"2024-03-03\", \"Cancelled\": true}]}");

            Assert.Equal(new[] { 1, 4, 3 }, SeqNums(Api.Ok("QueryUps", new { branch = "n" })));
            Assert.Equal(new[] { 4 }, SeqNums(Api.Ok("QueryUps", new { status = "CANCELLED" })));
            Assert.Equal(new[] { 3 }, SeqNums(Api.Ok("QueryUps", new { completed = "COMPLETED" })));
            Assert.Equal(new[] { 2, 4 }, SeqNums(Api.Ok("QueryUps", new { start_date = "2024-03-02", end_date = "2024-03-03" })));
        }

        [Fact]
        public void AppointmentsAndTasksAreSavedAndFoundForTheirCustomer()
        {
            Api.Database("{\"Customer\": [{\"SeqNum\": 1, \"LastName\": \"Lee\"}, {\"SeqNum\": 2, \"LastName\": \"Moe\"}]}");
            Api.Ok("SaveAppointment", new { cmm_appt_seqnum = new { CustSeqNum = 1, Date = "2024-05-02" } });
            Api.Ok("SaveAppointment", new { cmm_appt_seqnum = new { CustSeqNum = 1, Date = "2024-06-01" } });
            Api.Ok("SaveAppointment", new { cmm_appt_seqnum = new { CustSeqNum = 2, Date = "2024-05-03" } });
            Api.Ok("SaveTask", new { cmm_task_seqnum = new { CustSeqNum = 1, Date = "2024-05-04", Completed = true } });
            Api.Ok("SaveTask", new { cmm_task_seqnum = new { CustSeqNum = 1, Date = "2024-05-05" } });

            Assert.Equal("2024-05-02", (string)Api.Ok("GetAppointment", new { appointment_seqnum = 1 })["Date"]);
            Assert.Equal(new[] { 1 }, SeqNums(Api.Ok("GetAppointmentsForCustomer", new { cust_seqnum = 1, start_date = "2024-05-01", end_date = "2024-05-31" })));
            Assert.Equal(new[] { 1, 2 }, SeqNums(Api.Ok("GetTasksForCustomer", new { cust_seqnum = 1 })));
            Assert.Equal(new[] { 2 }, SeqNums(Api.Ok("QueryTasks", new { completed = "NOT_COMPLETED" })));
            Assert.Equal(new[] { 1, 2 }, SeqNums(Api.Ok("GetTask", new { task_seqnum = 2, extended_flags = new[] { "TASKS" } })["Tasks"]));
            Assert.Equal(new[] { 3 }, SeqNums(Api.Ok("QueryAppointments", new { start_date = "2024-05-03", end_date = "2024-05-03" })));
        }

        [Fact]
        public void RemarksAndRecurringNotes()
        {
            Api.Database(LEES.TrimEnd('}') + ", \"StandardNote\": [{\"SeqNum\": 1, \"Title\": \"Stairs\"}, {\"SeqNum\": 2, \"Title\": \"Moving furniture\"}]}");
            JToken remark = Api.Ok("CreateRemark", new { seqnum = 1, cmm_remark_remark = "Call first", cmm_remark_type_cust_remark = "GEN" });
            Api.Ok("UpdateRemark", new { cmm_remark_type_cust_remark = new { SeqNum = (int)remark["SeqNum"], Text = "Call after 5" } });

            JToken remarks = Api.Ok("GetCustomer", new { seqnum = 1, extended_flags = new[] { "REMARKS" } })["Remarks"];
            Assert.Equal("Call after 5", (string)remarks.Single()["Text"]);
            Api.Ok("DeleteRemark", new { seqnum = (int)remark["SeqNum"] });
            Assert.Empty(Api.Ok("GetCustomer", new { seqnum = 1, extended_flags = new[] { "REMARKS" } })["Remarks"]);

            Assert.Equal(new[] { 2, 1 }, SeqNums(Api.Ok("ListRecurringNotes")));
            Assert.Equal(new[] { 1 }, SeqNums(Api.Ok("QueryRecurringNotes", new { description = "stair" })));
            Assert.Equal("Moving furniture", (string)Api.Ok("GetRecurringNote", new { seqnum = 2 })["Title"]);
        }

        [Fact]
        public void PrivateRemarkIsHiddenFromOtherUsers()
        {
            Api.Database(LEES);
            Api.Ok("CreateRemark", new { seqnum = 1, cmm_remark_remark = "Owes money", viewing_rights = "PRIVATE", username = "alice" });
            Api.Ok("CreateRemark", new { seqnum = 1, cmm_remark_remark = "Has a dog", username = "alice" });

            Assert.Equal(new[] { 2 }, SeqNums(Api.Ok("GetCustomer", new { seqnum = 1, extended_flags = new[] { "REMARKS" } })["Remarks"]));
            Assert.Equal("Remark was not found", Error("DeleteRemark", new { seqnum = 1 }));
            Api.Ok("DeleteRemark", new { seqnum = 1, username = "alice" });
        }

        [Fact]
        public void AttachmentsAreAddedListedRelinkedAndDeleted()
        {
            Api.Database(LEES);
            string photo = Path.GetTempFileName();
            File.WriteAllBytes(photo, new byte[] { 1, 2, 3 });
            string blob = Path.GetTempFileName();
            File.WriteAllText(blob, Convert.ToBase64String(new byte[] { 7, 8 }));

            Api.Ok("AddAttachment", new { object_type = "CUSTOMER", object_number = 1, fullfilename = photo, document_type = "Photo" });
            Api.Ok("AddAttachment", new { order_number = "12", file_name = new Uri(blob).AbsoluteUri, short_file_name = "plan.pdf" });

            Assert.Equal("plan.pdf", (string)Api.Ok("ListAttachments", new { object_type = "INVOICE", object_number = "O000012" }).Single()["ShortFileName"]);
            Assert.Equal(Convert.ToBase64String(new byte[] { 1, 2, 3 }), (string)Api.Ok("GetAttachment", new { seqnum = 1 })["Data"]);
            Api.Ok("UpdatePaperlessAttachmentLinking", new { attachment_seqnum = 1, object_type = "JOB", object_number = 7 });
            Assert.Empty(Api.Ok("ListAttachments", new { object_type = "CUSTOMER", object_number = 1 }));
            Assert.Equal(new[] { 1 }, SeqNums(Api.Ok("ListAttachments", new { object_type = "JOB" })));
            Api.Ok("DeleteAttachment", new { legacyattachmentdescriptor = new { SeqNum = 1 } });
            Assert.Equal("Attachment was not found", Error("GetAttachment", new { seqnum = 1 }));

            string written = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Api.Ok("WriteFile", new { path = written, filename = new Uri(blob).AbsoluteUri });
            Assert.Equal(new byte[] { 7, 8 }, File.ReadAllBytes(written));
        }

        [Fact]
        public void SmsReplyIsRecordedWithTheMessageItAnswers()
        {
            Api.Database("{\"SmsMessage\": [{\"SeqNum\": 3, \"CustSeqNum\": 1, \"Message\": \"Measure tomorrow?\"}]}");
            JToken reply = Api.Ok("ProccessSMSResponse", new { cmm_sms_seqnum = 3, cmm_sms_reply_msg = "Yes" });

            Assert.Equal(4, (int)reply["SeqNum"]);
            Assert.Equal(3, (int)reply["ReplyToSeqNum"]);
            Assert.Equal(1, (int)reply["CustSeqNum"]);
            Assert.Equal("SMS message was not found", Error("ProccessSMSResponse", new { cmm_sms_reply_msg = "Yes" }));
        }

        [Fact]
        public void MissingRecordsAndBadInputGiveErrors()
        {
            Api.Database(LEES);

            Assert.Equal("Customer was not found", Error("GetCustomer", new { seqnum = 9 }));
            Assert.Equal("Up was not found", Error("GetUp", new { cmm_up_seqnum = 9 }));
            Assert.Equal("Recurring note was not found", Error("GetRecurringNote", new { seqnum = 9 }));
            Assert.Equal("Customer was not found", Error("GetTasksForCustomer", new { cust_seqnum = 9 }));
            Assert.Equal("No customer was given", Error("SaveCustomer", new { }));
            Assert.Equal("Task was not found", Error("SaveTask", new { cmm_task_seqnum = new { SeqNum = 9 } }));
            Assert.Equal("Customer was not found", Error("SaveUp", new { ups = new { CustSeqNum = 9 } }));
            Assert.Equal("Up was not found", Error("CreateRemark", new { seqnum = 1, source_flag = "UP", cmm_remark_remark = "x" }));
            Assert.Equal("Attachment type was not given", Error("ListAttachments", new { object_number = 1 }));
            Assert.Empty(Api.Ok("QueryUps"));
        }

        private static string Error(string method, object parameters)
        {
            AbstractMessageHandlerResponse response = Api.Call(method, parameters);
            Assert.True(response.IsError, method);
            return (string)Api.Json(response)["Messages"][0];
        }

        private static int[] SeqNums(JToken list)
        {
            return list.Select(t => (int)t["SeqNum"]).ToArray();
        }
    }
}
