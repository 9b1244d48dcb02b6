/*
 * Exercises the service's communication, contact, remark, customer, attachment and paperless
 * handlers by calling them by name and checking the JSON they return. Each test first resets the
 * data with Api.Database, seeding rows from single-quoted JSON where needed. It then chains calls
 * so that later reads prove what earlier saves and deletes did. Ok and Error wrap the shared Api
 * helper with the same extra argument. Serve gives Attachment.Add a one-shot loopback HTTP URL to
 * download file data from.
 */
using Newtonsoft.Json.Linq;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Xunit;

namespace MeasureOrderEntryService.Tests
{
    public class CommunicationCustomerModelTests
    {
        /// <summary>
        /// JSON fragment with no outer braces for one customer row with SeqNum 1; tests wrap it in
        /// braces or splice it next to other tables.
        /// </summary>
        private const string LEE = "'Customer': [{'SeqNum': 1, 'FirstName': 'Ann', 'LastName': 'Lee', 'Phone': '555-0101'}]";

        /// <summary>
        /// Fragment that links a row to customer 1, spliced into the PDFHistory and RFMSMAIL rows
        /// so they count toward that customer.
        /// </summary>
        private const string R = "'RelatedTable': 'Customer', 'RelatedTableID': 1";

        /// <summary>
        /// Parameters naming customer 1 for the counts and communications calls; the key is spelled
        /// Seqnum as those handlers take it here.
        /// </summary>
        private static readonly object ANN = new { Type = "Customer", Seqnum = 1 };

        /// <summary>
        /// Every call in this class passes false as the third argument of Api.Ok, so all handlers
        /// are reached the same way.
        /// </summary>
        internal static JToken Ok(string method, object parameters = null)
        {
            return Api.Ok(method, parameters, false);
        }

        /// <summary>
        /// With the default empty message, Contains holds for any text, so only the failure itself
        /// is checked, as in the CountsGet call without Type.
        /// </summary>
        internal static void Error(string method, object parameters, string message = "")
        {
            Rfms.Core.Api.AbstractMessageHandlerResponse response = Api.Call(method, parameters, false);
            Assert.True(response.IsError, method);
            Assert.Contains(message, Api.Json(response).ToString());
        }

        [Fact]
        public void OrderTrackingIsReadByOrderAndRecoveredTrackingOnlyWhenAsked()
        {
            // Two tracking rows are seeded, and the second is flagged Recovered.
            Api.Database("{'OrderTracking': [{'OrderNum': 'O000001', 'Status': 'Measured'}, {'OrderNum': 'O000002', 'Recovered': true}]}");
            Assert.Equal("Measured", (string)Ok("Communication.OrderTrackingGet", new { OrderNum = "O000001" })["Status"]);
            Error("Communication.OrderTrackingGet", new { OrderNum = "O000009" }, "could not read tracking data");
            // An empty OrderNums list still returns exactly one of the two seeded rows; the
            // request does not ask for recovered tracking.
            Assert.Single(Ok("Communication.OrderTrackingList", new { OrderNums = new string[0] }));
        }

        [Fact]
        public void PdfHistoryIsReadAndDeleted()
        {
            Api.Database("{'PDFHistory': [{'PdfNum': 3, 'FileName': 'quote.pdf'}]}");
            Assert.Equal("quote.pdf", (string)Ok("Communication.PdfHistoryGet", new { Seqnum = 3 })["FileName"]);
            // The Get after the delete must fail, which proves the row was removed rather than
            // only hidden.
            Ok("Communication.PdfHistoryDelete", new { Seqnum = 3 });
            Error("Communication.PdfHistoryGet", new { Seqnum = 3 }, "PDF History not found");
        }

        [Fact]
        public void MailIsRecordedAsSentReadAndDeleted()
        {
            Api.Database();
            // A mail with a subject but no To is rejected before anything is stored.
            Error("Communication.RfmsMailSave", new { Email = new { Subject = "Hi" } }, "No recipient was given");
            Ok("Communication.RfmsMailSave", new { Email = new { To = "ann@lee.com", Subject = "Your quote" } });
            // In an empty database, the first saved mail gets Seqnum 1.
            Assert.Equal("Your quote", (string)Ok("Communication.RfmsMailGet", new { Seqnum = 1 })["Subject"]);
            Ok("Communication.RfmsMailDelete", new { Seqnum = 1 });
            Error("Communication.RfmsMailGet", new { Seqnum = 1 }, "Mail message not found");
        }

        [Fact]
        public void ContactsOfAStoredCustomerAreSavedQueriedAndDeleted()
        {
            Api.Database("{" + LEE + "}");
            // The legacy-named Contacts.* methods and the Communication.Contacts* methods are
            // mixed, so both names must reach the same contact data; CustSeqNum 9 does not exist.
            Error("Contacts.Save", new { Data = new { CustSeqNum = 9, LastName = "Roe" } }, "Customer was not found");
            Ok("Communication.ContactsSave", new { Data = new { CustSeqNum = 1, FirstName = "Jo", LastName = "Roe" } });
            // CustomerName is built from the linked customer's first and last name joined by a
            // space.
            Assert.Equal("Ann Lee", (string)Ok("Contacts.Get", new { Seqnum = 1 })["CustomerName"]);
            // The lower-case search finds the capitalised last name, so matching ignores case.
            Assert.Equal("Jo Roe", (string)Ok("Contacts.Query", new { SearchValue = "roe" }).Single()["FullName"]);
            Error("Contacts.Query", new { }, "No search value");
            Ok("Communication.ContactsDelete", new { Seqnum = 1 });
            Error("Communication.ContactsGet", new { Seqnum = 1 }, "Contact was not found");
        }

        [Fact]
        public void CountsAndCommunicationsComeFromTheStoredRemarksCommentsDocumentsAndMail()
        {
            // Seeds two CUSTOMER remarks for customer 1, one of them private to another user, plus
            // one PDF history row and two mail rows, all linked through R.
            Api.Database("{" + LEE + ", 'Remark': [{'SourceTable': 'CUSTOMER', 'SourceSeqNum': 1, 'Text': 'Likes oak'},"
                + " {'SourceTable': 'CUSTOMER', 'SourceSeqNum': 1, 'Text': 'Mine', 'ViewingRights': 'PRIVATE', 'Username': 'other'}],"
                + " 'PDFHistory': [{'PdfNum': 1, " + R + "}],"
                + " 'RFMSMAIL': [{" + R + ", 'To': 'ann@lee.com'}, {" + R + ", 'To': 'ann@lee.com'}]}");
            // A comment without Text is rejected.
            Error("Communication.SaveComment", new { comm_model = new { RelatedTable = "Customer", RelatedTableID = 1 } }, "No comment was given");
            // The saved comment is stamped with the calling user, Api.USER, not with a value from
            // the request.
            Assert.Equal(Api.USER, (string)Ok("Communication.SaveComment", new { comm_model = new { RelatedTable = "Customer", RelatedTableID = 1, Text = "Called" } })["Username"]);

            JToken counts = Ok("Communication.CountsGet", ANN);
            // Worked counts: Notes is 1 because the private remark of the other user is left out
            // of two remarks, CCTs is 1 for the comment just saved, Post is 1 for the PDF row, and
            // Email is 2 for the two mail rows.
            Assert.Equal(new[] { 1, 1, 1, 2 }, new[] { "Notes", "CCTs", "Post", "Email" }.Select(k => (int)counts[k]));
            Assert.Equal("Likes oak", (string)Ok("Communication.CommunicationsGet", ANN)["Notes"].Single()["Text"]);
            Error("Communication.CountsGet", new { Seqnum = 1 });
            // CustUid is passed as a string; all notes come back as the visible remark followed by
            // the saved comment, and the private remark is again excluded.
            Assert.Equal(new[] { "Likes oak", "Called" }, Ok("Communication.CommunicationsGetAllNotes", new { Type = "Customer", CustUid = "1" }).Select(n => (string)n["Text"]));
        }

        [Fact]
        public void RemarksAreTheLegacyApisRemarksAndPrivateOnesStayTheirAuthors()
        {
            // Remark 1 is private and owned by a different user than Api.USER.
            Api.Database("{" + LEE + ", 'Remark': [{'SeqNum': 1, 'Text': 'Mine', 'ViewingRights': 'PRIVATE', 'Username': 'other'}]}");
            // The new remark becomes SeqNum 2; the legacy GetCustomer then shows only it, so the
            // private one stays hidden there as well.
            Ok("Communication.RemarksSave", new { entity_object = new { SourceTable = "CUSTOMER", SourceSeqNum = 1, Text = "Prefers mornings" } });
            Assert.Equal("Prefers mornings", (string)Api.Ok("GetCustomer", new { seqnum = 1, extended_flags = new[] { "REMARKS" } })["Remarks"].Single()["Text"]);
            Assert.Equal(Api.USER, (string)Ok("Communication.RemarksGet", new { record_id = 2 })["Username"]);
            // Another user's private remark reads as not found rather than as an access error.
            Error("Communication.RemarksGet", new { record_id = 1 }, "Remark was not found");
            Error("Communication.RemarksSave", new { entity_object = new { SourceSeqNum = 1 } }, "No remark was given");
            Ok("Communication.RemarksDelete", new { record_id = 2 });
        }

        [Fact]
        public void RemarkTypesAreSavedListedAndDeletedButSystemTypesAreNotChanged()
        {
            Api.Database();
            // A type flagged IsSystemGenerated is refused.
            Error("Communication.RemarksTypeSave", new { entity_object = new { Code = "SYS", IsSystemGenerated = true } }, "Can not update");
            Ok("Communication.RemarksTypeSave", new { entity_object = new { Code = "CALL", Inactive = true } });
            // The type saved through Communication is listed by the legacy ListRemarkTypes even
            // though it is inactive.
            Assert.Equal("CALL", (string)Api.Ok("ListRemarkTypes").Single()["Code"]);
            // With inactives false, the only type, which is inactive, is filtered out.
            Assert.Empty(Ok("Communication.RemarksTypeListRecords", new { inactives = false }));
            Assert.Equal("CALL", (string)Ok("Communication.RemarksTypeGet", new { record_id = 1 })["Code"]);
            Ok("Communication.RemarksTypeDelete", new { record_id = 1 });
            Error("Communication.RemarksTypeGet", new { record_id = 1 }, "Remark Type was not found");
        }

        [Fact]
        public void CustomerSavedWithContactsIsTheLegacyApisCustomerAndIsQueried()
        {
            Api.Database("{'Customer': [{'SeqNum': 1, 'CompanyName': 'Lee Tile'}]}");
            // The customer is nested as Customer.Customer; MainCustSeqNum 7 is not a stored
            // customer.
            Error("Customer.Save", new { Customer = new { Customer = new { LastName = "Roe", MainCustSeqNum = 7 } } }, "Main customer was not found");
            // The Contacts array is saved together with the customer in one call.
            JToken saved = Ok("Customer.Save", new { Customer = new { Customer = new { FirstName = "Jo", LastName = "Roe", Phone = "(555) 222-3333", MainCustSeqNum = 1 }, Contacts = new[] { new { LastName = "Poe" } } } });
            int seqNum = (int)saved["Customer"]["SeqNum"];
            Assert.Equal("Roe", (string)Api.Ok("GetCustomer", new { seqnum = seqNum })["LastName"]);
            Assert.Equal("Poe", (string)Ok("Customer.Get", new { Seqnum = seqNum })["Contacts"].Single()["LastName"]);

            // The digits-only phone search matches the punctuated stored phone, so formatting is
            // ignored.
            Assert.Equal("Jo Roe", (string)Ok("Customer.Query", new { FindParameters = new { Phone = "2223333" } }).Single()["Name"]);
            // With empty FindParameters both customers return, the new one first.
            Assert.Equal(new[] { seqNum, 1 }, Ok("Customer.QueryLightWeight", new { FindParameters = new { } }).Select(r => (int)r["SeqNum"]));
            // Only customer 1 is listed, and its Name comes from CompanyName.
            Assert.Equal("Lee Tile", (string)Ok("Customer.GetMainCustomerList").Single()["Name"]);

            // The legacy SaveOrder gives the new customer an order, which blocks its deletion.
            Api.Ok("SaveOrder", new { order = new { OrderType = "ORDER", CustSeqNum = seqNum } });
            Error("Customer.Delete", new { Seqnum = seqNum }, "has orders");
            // Customer 1 has no orders, so it can be deleted even though the new customer names it
            // as main.
            Ok("Customer.Delete", new { Seqnum = 1 });
        }

        [Fact]
        public void RecurringDescriptionsCertificationTypesAndUKCountriesAreKept()
        {
            // UK countries are only seeded; the test calls no save handler for them.
            Api.Database("{'UK_Country': [{'SeqNum': 1, 'Name': 'Wales'}]}");
            Ok("Customer.RecurDescSave", new { Data = new { Description = "Monthly clean" } });
            Assert.Equal("Monthly clean", (string)Ok("Customer.RecurDescList").Single()["Description"]);
            Ok("Customer.RecurDescDelete", new { Seqnum = 1 });

            Ok("Customer.CertificationTypeSave", new { Data = new { Description = "Lead safe" } });
            Ok("Customer.CertificationTypeDelete", new { Seqnum = 1 });
            // After the delete, the certification type is still listed but marked Deleted, so
            // deletion is a flag here.
            Assert.True((bool)Ok("Customer.CertificationTypeList").Single()["Deleted"]);
            Assert.Equal("Wales", (string)Ok("Customer.UKCountryList").Single()["Name"]);
        }

        [Fact]
        public void AttachmentFromABlobIsListedReadRelinkedAndDeleted()
        {
            Api.Database();
            // Without picture_group the add is refused.
            Error("Attachment.Add", new { paperless_doc_type = "Scan" }, "Attachment type was not given");
            Ok("Attachment.Add", new { picture_group = "INVOICE", paperless_doc_type = "Scan" });
            Assert.Equal("Scan", (string)Ok("Attachment.List", new { picture_group = "INVOICE" }).Single()["PaperlessDocument"]);
            // The data URL text is served over HTTP, and Attachment.Add downloads file_data from
            // the returned URL.
            string blob = Serve("data:image/png;base64,AQID");
            // The attachment's Text is taken from file_name.
            Assert.Equal("a.png", (string)Ok("Attachment.Add", new { picture_group = "CUSTOMER", related_object1 = 1, file_data = blob, file_name = "a.png" })["Text"]);
            // Record 2 is the downloaded attachment; Get returns the base64 payload of the served
            // data URL as a bare string.
            Assert.Equal("AQID", (string)Ok("Attachment.Get", new { record_id = 2 }));
            // Relinking to JOB 7 stores the object number in Number1 as the string "7".
            Assert.Equal("7", (string)Ok("Attachment.PaperlessUpdateLinking", new { picture_group = "JOB", related_object1 = 7, attachment_id = 2 })["Number1"]);
            Ok("Attachment.Delete", new { record_id = 2 });
            // A second delete of the same record fails.
            Error("Attachment.Delete", new { record_id = 2 }, "failed to delete");
        }

        [Fact]
        public void PaperlessDocumentTypesOnlyWhenPaperlessIsUsed()
        {
            Api.Database("{'PaperlessDocumentType': [{'SeqNum': 4, 'Description': 'Invoice scan', 'Group': 'INVOICE'}, {'SeqNum': 5, 'Description': 'Contract', 'Group': 'INVOICE', 'IsDefault': true}]}");
            // The document types exist, but the list is empty while UsePaperless is off.
            Assert.Empty(Ok("Attachment.PaperlessListDocumentTypes", new { picture_group = "INVOICE" }));
            Rfms.Database.DbLogon.SystemConfiguration.CommonSettings.UsePaperless = true;
            // The section "scan" narrows the two INVOICE types to the one whose description
            // contains it, ignoring case.
            Assert.Equal(4, (int)Ok("Attachment.PaperlessListDocumentTypes", new { section = "scan", picture_group = "INVOICE" }).Single()["SeqNum"]);
            // The default type is the row flagged IsDefault, SeqNum 5.
            Assert.Equal(5, (int)Ok("Attachment.PaperlessDefaultDocumentType", new { picture_group = "INVOICE" }));
        }

        /// <summary>
        /// Serves the text once on loopback; gives its URL.
        /// </summary>
        private static string Serve(string text)
        {
            // Port 0 makes the system choose a free port, which the return line reads back.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // Only one connection is accepted; the continuation runs once a client connects.
            listener.AcceptSocketAsync().ContinueWith(t =>
            {
                // The request is read once, up to 4096 bytes, and discarded; the reply does not
                // depend on it.
                t.Result.Receive(new byte[4096]);
                // HTTP/1.0 status line and blank line with no headers and no Content-Length, so
                // closing the socket ends the body.
                t.Result.Send(Encoding.ASCII.GetBytes("HTTP/1.0 200 OK\r\n\r\n" + text));
                t.Result.Close();
                // The listener is stopped after the single reply, so the URL works for one fetch
                // only.
                listener.Stop();
            });
            return "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/";
        }
    }
}
