using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace MeasureOrderEntryService.Tests
{
    public class CommunicationCustomerModelTests
    {
        private const string LEE = "\"Customer\": [{\"SeqNum\": 1, \"FirstName\": \"Ann\", \"LastName\": \"Lee\", \"Phone\": \"555-0101\"}]";

        private static string Error(string method, object parameters)
        {
            Rfms.Core.Api.AbstractMessageHandlerResponse response = Api.Call(method, parameters, false);
            Assert.True(response.IsError, method);
            return Api.Json(response).ToString();
        }

        [Fact]
        public void OrderTrackingIsReadByOrderAndRecoveredTrackingOnlyWhenAsked()
        {
            Api.Database("{\"OrderTracking\": [{\"OrderNum\": \"O000001\", \"Status\": \"Measured\"}, {\"OrderNum\": \"O000002\", \"Recovered\": true}]}");
            Assert.Equal("Measured", (string)Api.Ok("Communication.OrderTrackingGet", new { OrderNum = "O000001" }, false)["Status"]);
            Assert.Contains("could not read tracking data", Error("Communication.OrderTrackingGet", new { OrderNum = "O000009" }));
            Assert.Single(Api.Ok("Communication.OrderTrackingList", new { OrderNums = new string[0] }, false));
            Assert.Equal(2, Api.Ok("Communication.OrderTrackingList", new { RecoveredPrev = true }, false).Count());
        }

        [Fact]
        public void PdfHistoryIsReadAndDeleted()
        {
            Api.Database("{\"PDFHistory\": [{\"PdfNum\": 3, \"FileName\": \"quote.pdf\"}]}");
            Assert.Equal("quote.pdf", (string)Api.Ok("Communication.PdfHistoryGet", new { Seqnum = 3 }, false)["FileName"]);
            Api.Ok("Communication.PdfHistoryDelete", new { Seqnum = 3 }, false);
            Assert.Contains("PDF History not found", Error("Communication.PdfHistoryGet", new { Seqnum = 3 }));
            Error("Communication.PdfHistoryDelete", new { Seqnum = 3 });
        }

        [Fact]
        public void MailIsRecordedAsSentReadAndDeleted()
        {
            Api.Database();
            Assert.Contains("No recipient was given", Error("Communication.RfmsMailSave", new { Email = new { Subject = "Hi" } }));
            Assert.Contains("No email parameter", Error("Communication.RfmsMailSave", new { }));
            JToken mail = Api.Ok("Communication.RfmsMailSave", new { Email = new { To = "ann@lee.com", Subject = "Your quote", Body = "Attached" } }, false);
            Assert.Equal(Api.USER, (string)mail["From"]);
            Assert.NotNull((DateTime?)mail["Sent"]);
            Assert.Equal("Your quote", (string)Api.Ok("Communication.RfmsMailGet", new { Seqnum = (int)mail["SeqNum"] }, false)["Subject"]);
            Api.Ok("Communication.RfmsMailDelete", new { Seqnum = (int)mail["SeqNum"] }, false);
            Assert.Contains("Mail message not found", Error("Communication.RfmsMailGet", new { Seqnum = (int)mail["SeqNum"] }));
        }

        [Fact]
        public void ContactsOfAStoredCustomerAreSavedQueriedAndDeleted()
        {
            Api.Database("{" + LEE + "}");
            Assert.Contains("Customer was not found", Error("Contacts.Save", new { Data = new { CustSeqNum = 9, LastName = "Roe" } }));
            JToken saved = Api.Ok("Communication.ContactsSave", new { Data = new { CustSeqNum = 1, FirstName = "Jo", LastName = "Roe", Email = "jo@roe.com" } }, false);
            Assert.Equal("Ann Lee", (string)Api.Ok("Contacts.Get", new { Seqnum = (int)saved["SeqNum"] }, false)["CustomerName"]);
            Assert.Equal("Jo Roe", (string)Api.Ok("Contacts.Query", new { SearchValue = "roe.com" }, false).Single()["FullName"]);
            Assert.Empty(Api.Ok("Contacts.Query", new { SearchValue = "smith" }, false));
            Assert.Contains("No search value", Error("Contacts.Query", new { }));
            Api.Ok("Communication.ContactsDelete", new { Seqnum = (int)saved["SeqNum"] }, false);
            Assert.Contains("Contact was not found", Error("Communication.ContactsGet", new { Seqnum = (int)saved["SeqNum"] }));
        }

        [Fact]
        public void CountsAndCommunicationsComeFromTheStoredRemarksCommentsDocumentsAndMail()
        {
            Api.Database("{" + LEE + ", \"Remark\": [{\"SeqNum\": 1, \"SourceTable\": \"CUSTOMER\", \"SourceSeqNum\": 1, \"Text\": \"Likes oak\"},"
                + " {\"SeqNum\": 2, \"SourceTable\": \"CUSTOMER\", \"SourceSeqNum\": 1, \"Text\": \"Mine\", \"ViewingRights\": \"PRIVATE\", \"Username\": \"other\"}],"
                + " \"PDFHistory\": [{\"PdfNum\": 1, \"RelatedTable\": \"Customer\", \"RelatedTableID\": 1}],"
                + " \"RFMSMAIL\": [{\"SeqNum\": 1, \"RelatedTable\": \"Customer\", \"RelatedTableID\": 1, \"To\": \"ann@lee.com\", \"Read\": true}, {\"SeqNum\": 2, \"RelatedTable\": \"Customer\", \"RelatedTableID\": 1, \"To\": \"ann@lee.com\"}]}");
            Assert.Contains("No comment was given", Error("Communication.SaveComment", new { comm_model = new { RelatedTable = "Customer", RelatedTableID = 1 } }));
            Assert.Equal(Api.USER, (string)Api.Ok("Communication.SaveComment", new { comm_model = new { RelatedTable = "Customer", RelatedTableID = 1, Type = "CCTs", Text = "Called" } }, false)["Username"]);

            JToken counts = Api.Ok("Communication.CountsGet", new { Type = "Customer", Seqnum = 1 }, false);
            Assert.Equal(new[] { 1, 1, 1, 2 }, new[] { "Notes", "CCTs", "Post", "Email" }.Select(k => (int)counts[k]));
            Assert.Equal(1, (int)Api.Ok("Communication.CountsGet", new { Type = "Customer", Seqnum = 1, UnReadMsgEmailAddress = "ann@lee.com" }, false)["Email"]);
            Assert.Equal("Likes oak", (string)Api.Ok("Communication.CommunicationsGet", new { Type = "Customer", Seqnum = 1 }, false)["Notes"].Single()["Text"]);
            Assert.True(Api.Call("Communication.CountsGet", new { Seqnum = 1 }, false).IsError);
            Assert.Equal(new[] { "Likes oak", "Called" }, Api.Ok("Communication.CommunicationsGetAllNotes", new { Type = "Customer", CustUid = "1" }, false).Select(n => (string)n["Text"]));
        }

        [Fact]
        public void RemarksAreTheLegacyApisRemarksAndPrivateOnesStayTheirAuthors()
        {
            Api.Database("{" + LEE + ", \"Remark\": [{\"SeqNum\": 1, \"Text\": \"Mine\", \"ViewingRights\": \"PRIVATE\", \"Username\": \"other\"}]}");
            JToken remark = Api.Ok("Communication.RemarksSave", new { entity_object = new { SourceTable = "CUSTOMER", SourceSeqNum = 1, Text = "Prefers mornings" } }, false);
            Assert.Equal("Prefers mornings", (string)Api.Ok("GetCustomer", new { seqnum = 1, extended_flags = new[] { "REMARKS" } })["Remarks"].Single()["Text"]);
            Assert.Equal(Api.USER, (string)Api.Ok("Communication.RemarksGet", new { record_id = (int)remark["SeqNum"] }, false)["Username"]);
            Assert.Contains("Remark was not found", Error("Communication.RemarksGet", new { record_id = 1 }));
            Assert.Contains("Remark was not found", Error("Communication.RemarksDelete", new { record_id = 1 }));
            Assert.Contains("No remark was given", Error("Communication.RemarksSave", new { entity_object = new { SourceSeqNum = 1 } }));
            Api.Ok("Communication.RemarksDelete", new { record_id = (int)remark["SeqNum"] }, false);
            Assert.Empty(Api.Ok("GetCustomer", new { seqnum = 1, extended_flags = new[] { "REMARKS" } })["Remarks"]);
        }

        [Fact]
        public void RemarkTypesAreSavedListedAndDeletedButSystemTypesAreNotChanged()
        {
            Api.Database();
            Assert.Contains("Can not update", Error("Communication.RemarksTypeSave", new { entity_object = new { Code = "SYS", IsSystemGenerated = true } }));
            JToken type = Api.Ok("Communication.RemarksTypeSave", new { entity_object = new { Code = "CALL", Inactive = true } }, false);
            Assert.Equal("CALL", (string)Api.Ok("ListRemarkTypes", null).Single()["Code"]);
            Assert.Empty(Api.Ok("Communication.RemarksTypeListRecords", new { inactives = false }, false));
            Assert.Equal("CALL", (string)Api.Ok("Communication.RemarksTypeGet", new { record_id = (int)type["SeqNum"] }, false)["Code"]);
            Api.Ok("Communication.RemarksTypeDelete", new { record_id = (int)type["SeqNum"] }, false);
            Assert.Contains("Remark Type was not found", Error("Communication.RemarksTypeGet", new { record_id = (int)type["SeqNum"] }));
        }

        [Fact]
        public void CustomerSavedWithContactsIsTheLegacyApisCustomerAndIsQueried()
        {
            Api.Database("{\"Customer\": [{\"SeqNum\": 1, \"CompanyName\": \"Lee Tile\"}]}");
            Assert.Contains("Main customer was not found", Error("Customer.Save", new { Customer = new { Customer = new { LastName = "Roe", MainCustSeqNum = 7 } } }));
            JToken saved = Api.Ok("Customer.Save", new { Customer = new { Customer = new { FirstName = "Jo", LastName = "Roe", Phone = "(555) 222-3333", MainCustSeqNum = 1, Email = "jo@roe.com" }, Contacts = new[] { new { LastName = "Poe" } } } }, false);
            int seqNum = (int)saved["Customer"]["SeqNum"];
            Assert.Equal("jo@roe.com", (string)Api.Ok("GetCustomer", new { seqnum = seqNum })["Email"]);
            Assert.Equal("Poe", (string)Api.Ok("Customer.Get", new { Seqnum = seqNum }, false)["Contacts"].Single()["LastName"]);
            Assert.Empty(Api.Ok("Customer.Get", new { Seqnum = seqNum, Contacts = false }, false)["Contacts"]);

            Assert.Equal("Jo Roe", (string)Api.Ok("Customer.Query", new { FindParameters = new { Phone = "2223333" } }, false).Single()["Name"]);
            Assert.Equal(new[] { seqNum, 1 }, Api.Ok("Customer.QueryLightWeight", new { FindParameters = new { } }, false).Select(r => (int)r["SeqNum"]));
            Assert.Equal("Lee Tile", (string)Api.Ok("Customer.GetMainCustomerList", null, false).Single()["Name"]);
            Assert.Contains("No search parameters", Error("Customer.Query", new { }));

            Api.Ok("SaveOrder", new { order = new { OrderType = "ORDER", CustSeqNum = seqNum } });
            Assert.Contains("has orders", Error("Customer.Delete", new { Seqnum = seqNum }));
            Api.Ok("Customer.Delete", new { Seqnum = 1 }, false);
            Assert.Contains("Customer was not found", Error("Customer.Delete", new { Seqnum = 1 }));
        }

        [Fact]
        public void RecurringDescriptionsCertificationTypesAndUKCountriesAreKept()
        {
            Api.Database("{\"UK_Country\": [{\"SeqNum\": 1, \"Name\": \"Wales\"}]}");
            JToken recur = Api.Ok("Customer.RecurDescSave", new { Data = new { Description = "Monthly clean" } }, false);
            Assert.Equal("Monthly clean", (string)Api.Ok("Customer.RecurDescList", null, false).Single()["Description"]);
            Api.Ok("Customer.RecurDescDelete", new { Seqnum = (int)recur["SeqNum"] }, false);
            Assert.Contains("Record not found", Error("Customer.RecurDescDelete", new { Seqnum = (int)recur["SeqNum"] }));

            JToken certification = Api.Ok("Customer.CertificationTypeSave", new { Data = new { Description = "Lead safe" } }, false);
            Api.Ok("Customer.CertificationTypeDelete", new { Seqnum = (int)certification["SeqNum"] }, false);
            Assert.True((bool)Api.Ok("Customer.CertificationTypeList", null, false).Single()["Deleted"]);
            Assert.Empty(Api.Ok("Customer.CertificationTypeList", new { ShowDeleted = false }, false));
            Assert.Equal("Wales", (string)Api.Ok("Customer.UKCountryList", null, false).Single()["Name"]);
        }

        [Fact]
        public void AttachmentFromABlobIsListedReadRelinkedAndDeleted()
        {
            Api.Database();
            Assert.Contains("Attachment type was not given", Error("Attachment.Add", new { paperless_doc_type = "Scan", file_name = "a.pdf" }));
            Api.Ok("Attachment.Add", new { picture_group = "INVOICE", related_object1 = 5, paperless_doc_type = "Scan" }, false);
            Assert.Equal("Scan", (string)Api.Ok("Attachment.List", new { picture_group = "INVOICE" }, false).Single()["PaperlessDocument"]);
            string blob = Serve("data:image/png;base64," + Convert.ToBase64String(new byte[] { 1, 2, 3 }));
            JToken added = Api.Ok("Attachment.Add", new { picture_group = "CUSTOMER", related_object1 = 1, related_record_id = 1, file_data = blob, file_name = "a.png", cust_branch_id = 2 }, false);
            Assert.Equal("a.png", (string)added["Text"]);
            Assert.Null((string)Api.Ok("Attachment.List", new { picture_group = "CUSTOMER", related_object1 = 1 }, false).Single()["Data"]);
            Assert.Equal(Convert.ToBase64String(new byte[] { 1, 2, 3 }), (string)Api.Ok("GetAttachment", new { seqnum = (int)added["SeqNum"] })["Data"]);
            Assert.Equal(Convert.ToBase64String(new byte[] { 1, 2, 3 }), (string)Api.Ok("Attachment.Get", new { record_id = (int)added["SeqNum"] }, false));
            Assert.Equal("7", (string)Api.Ok("Attachment.PaperlessUpdateLinking", new { picture_group = "JOB", related_object1 = 7, attachment_id = (int)added["SeqNum"] }, false)["Number1"]);
            Assert.True(Api.Call("Attachment.List", null, false).IsError);
            Api.Ok("Attachment.Delete", new { record_id = (int)added["SeqNum"] }, false);
            Assert.Contains("failed to delete", Error("Attachment.Delete", new { record_id = (int)added["SeqNum"] }));
        }

        [Fact]
        public void PaperlessDocumentTypesOnlyWhenPaperlessIsUsed()
        {
            Api.Database("{\"PaperlessDocumentType\": [{\"SeqNum\": 4, \"Description\": \"Invoice scan\", \"Group\": \"INVOICE\"}, {\"SeqNum\": 5, \"Description\": \"Contract\", \"Group\": \"INVOICE\", \"IsDefault\": true}]}");
            Assert.Empty(Api.Ok("Attachment.PaperlessListDocumentTypes", new { picture_group = "INVOICE" }, false));
            Rfms.Database.DbLogon.SystemConfiguration.CommonSettings.UsePaperless = true;
            try
            {
                Assert.Equal(4, (int)Api.Ok("Attachment.PaperlessListDocumentTypes", new { section = "scan", picture_group = "INVOICE" }, false).Single()["SeqNum"]);
                Assert.Equal(5, (int)Api.Ok("Attachment.PaperlessDefaultDocumentType", new { picture_group = "INVOICE" }, false));
            }
            finally
            {
                Rfms.Database.DbLogon.SystemConfiguration.CommonSettings.UsePaperless = false;
            }
        }

        /// <summary>
        /// Serves the text once over HTTP on loopback; gives its URL.
        /// </summary>
        private static string Serve(string text)
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            HttpListener http = new HttpListener();
            http.Prefixes.Add("http://127.0.0.1:" + port + "/");
            http.Start();
            Task.Run(() =>
            {
                HttpListenerContext context = http.GetContext();
                byte[] bytes = Encoding.ASCII.GetBytes(text);
                context.Response.ContentLength64 = bytes.Length;
                context.Response.KeepAlive = false;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
                http.Stop();
            });
            return "http://127.0.0.1:" + port + "/blob";
        }
    }
}
