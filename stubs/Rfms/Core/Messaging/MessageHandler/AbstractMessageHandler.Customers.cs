// Stand-in for the RFMS library (Rfms.Core.Messaging.MessageHandler): the legacy API's customers, ups, appointments, tasks, remarks, notes and attachments.
using Newtonsoft.Json.Linq;
using Rfms.Core.Api;
using Rfms.Core.Api.CMM;
using Rfms.Model.Composite;
using Rfms.Database;
using Rfms.JsonModel;
using Rfms.JsonModel.Legacy;
using Rfms.Model;
using Rfms.Model.Common.Attachments;
using Rfms.Model.Composite;
using Rfms.Model.Flags;
using Rfms.Model.Listings;
using Rfms.Model.Modules.Config;
using Rfms.Model.Query;
using Rfms.Model.Types;
using Rfms.SMS;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Rfms.Core.Messaging.MessageHandler
{
    public abstract partial class AbstractMessageHandler
    {
        /// <summary>
        /// Stores a file for the record the parameters name: read from fileName (a path here) when given, else the
        /// downloaded base64 tempFile. A seqNum names a stored attachment whose file is replaced.
        /// </summary>
        protected AbstractMessageHandlerResponse __AddAttachment(QueryParameters queryParameters, AttachmentParameters attachmentParameters, int seqNum, string shortFileName, string documentType, string fileName, string tempFile)
        {
            AbstractMessageHandlerResponse resp = null;
            Attachment attachment = (seqNum > 0) ? Attachment.Get(seqNum) : new Attachment();
            if (attachment == null)
            {
                resp = Error("AddAttachment", "Attachment was not found");
            }
            else if (attachmentParameters.Group == PictureGroups.UNINITIALIZED)
            {
                resp = Error("AddAttachment", "Attachment type was not given");
            }
            else if (!string.IsNullOrWhiteSpace(fileName) && !File.Exists(fileName))
            {
                resp = Error("AddAttachment", "File " + fileName + " was not found");
            }
            else if (string.IsNullOrWhiteSpace(fileName) && !IsBase64(tempFile))
            {
                resp = Error("AddAttachment", "The file could not be downloaded");
            }
            else
            {
                attachment.Data = string.IsNullOrWhiteSpace(fileName) ? tempFile : Convert.ToBase64String(File.ReadAllBytes(fileName));
                attachment.ShortFileName = string.IsNullOrWhiteSpace(shortFileName) ? Path.GetFileName(fileName) : shortFileName;
                attachment.DocumentType = documentType;
                attachment.Link(attachmentParameters);
                resp = Reply("AddAttachment", attachment.Save(), new LegacyAttachmentDescriptor(attachment), null);
            }
            return resp;
        }

        /// <summary>
        /// A customer is on hold when it is, or when its main account is.
        /// </summary>
        protected AbstractMessageHandlerResponse __CheckHoldStatus(QueryParameters queryParameters, int custSeqnum)
        {
            AbstractMessageHandlerResponse resp = null;
            LegacyCustomer customer = LegacyCustomer.Get(custSeqnum);
            if (customer == null)
            {
                resp = Error("CheckHoldStatus", "Customer was not found");
            }
            else
            {
                LegacyCustomer main = (customer.MainCustSeqNum != 0) ? LegacyCustomer.Get(customer.MainCustSeqNum) : null;
                resp = new AbstractMessageHandlerResponse("CheckHoldStatus", false, customer.OnHold || (main != null && main.OnHold));
            }
            return resp;
        }

        /// <summary>
        /// Makes a remark by the calling user on the record that sourceFlag and custSeqnum name (a customer by default).
        /// </summary>
        protected AbstractMessageHandlerResponse __CreateRemark(QueryParameters queryParameters, ViewingRights viewingRights, SourceDestinationTable sourceFlag, int custSeqnum, bool onetime, string remark, bool permanent, string typeCustRemark)
        {
            AbstractMessageHandlerResponse resp = null;
            object source = null;
            switch (sourceFlag)
            {
                case SourceDestinationTable.UP:
                    source = Up.Get(custSeqnum);
                    break;
                case SourceDestinationTable.APPOINTMENT:
                    source = Appointment.Get(custSeqnum);
                    break;
                case SourceDestinationTable.TASK:
                    source = Task.Get(custSeqnum);
                    break;
                default:
                    source = LegacyCustomer.Get(custSeqnum);
                    break;
            }
            if (source == null)
            {
                resp = Error("CreateRemark", CultureInfo.InvariantCulture.TextInfo.ToTitleCase(sourceFlag.ToString().ToLowerInvariant()) + " was not found");
            }
            else if (string.IsNullOrWhiteSpace(remark))
            {
                resp = Error("CreateRemark", "No remark was given");
            }
            else
            {
                Remark record = new Remark { SourceTable = sourceFlag, SourceSeqNum = custSeqnum, Text = remark, RemarkType = typeCustRemark, OneTime = onetime, Permanent = permanent, ViewingRights = viewingRights, Username = DbLogon.Username };
                resp = Reply("CreateRemark", record.Save(), record, null);
            }
            return resp;
        }

        protected AbstractMessageHandlerResponse __DeleteAttachment(QueryParameters queryParameters, LegacyAttachmentDescriptor legacyAttachmentDescriptor)
        {
            AbstractMessageHandlerResponse resp = null;
            Attachment attachment = (legacyAttachmentDescriptor != null) ? Attachment.Get(legacyAttachmentDescriptor.SeqNum) : null;
            if (attachment == null)
            {
                resp = Error("DeleteAttachment", "Attachment was not found");
            }
            else
            {
                resp = new AbstractMessageHandlerResponse("DeleteAttachment", new OperationResponseListJsonModel(attachment.Delete()));
            }
            return resp;
        }

        protected AbstractMessageHandlerResponse __DeleteRemark(QueryParameters queryParameters, int remarkSeqnum)
        {
            AbstractMessageHandlerResponse resp = null;
            Remark remark = Remark.Get(remarkSeqnum);
            if (remark == null || !Visible(remark))
            {
                resp = Error("DeleteRemark", "Remark was not found");
            }
            else
            {
                resp = new AbstractMessageHandlerResponse("DeleteRemark", new OperationResponseListJsonModel(remark.Delete()));
            }
            return resp;
        }

        protected AbstractMessageHandlerResponse __GetAppointment(QueryParameters queryParameters, int apptSeqnum, List<ExtendedDataFlags> extendedDataFlags)
        {
            return GetCmm("GetAppointment", Appointment.Get(apptSeqnum), SourceDestinationTable.APPOINTMENT, extendedDataFlags);
        }

        protected AbstractMessageHandlerResponse __GetAppointmentsForCustomer(QueryParameters queryParameters, int custSeqNum, Date startDate, Date endDate, List<ExtendedDataFlags> extendedDataFlags)
        {
            return ForCustomer("GetAppointmentsForCustomer", queryParameters, Appointment.List(), SourceDestinationTable.APPOINTMENT, custSeqNum, startDate, endDate, extendedDataFlags);
        }

        protected AbstractMessageHandlerResponse __GetAttachment(QueryParameters queryParameters, int attachmentSeqnum)
        {
            AbstractMessageHandlerResponse resp = null;
            Attachment attachment = Attachment.Get(attachmentSeqnum);
            if (attachment == null)
            {
                resp = Error("GetAttachment", "Attachment was not found");
            }
            else
            {
                resp = new AbstractMessageHandlerResponse("GetAttachment", false, attachment);
            }
            return resp;
        }

        /// <summary>
        /// The branch accounts of a main account; extended gives them with the related records the flags name.
        /// </summary>
        protected AbstractMessageHandlerResponse __GetBranchesForMain(QueryParameters queryParameters, int mainCustSeqNum, bool extended, List<ExtendedDataFlags> extendedDataFlags)
        {
            AbstractMessageHandlerResponse resp = null;
            if (LegacyCustomer.Get(mainCustSeqNum) == null)
            {
                resp = Error("GetBranchesForMain", "Customer was not found");
            }
            else
            {
                List<object> branches = LegacyCustomer.List().Where(c => c.MainCustSeqNum == mainCustSeqNum).Select(c => Extended(c, SourceDestinationTable.CUSTOMER, c.SeqNum, c.SeqNum, extended ? extendedDataFlags : null)).ToList();
                resp = new AbstractMessageHandlerResponse("GetBranchesForMain", false, branches, queryParameters);
            }
            return resp;
        }

        protected AbstractMessageHandlerResponse __GetCustomer(QueryParameters queryParameters, int custSeqnum, List<ExtendedDataFlags> extendedDataFlags)
        {
            AbstractMessageHandlerResponse resp = null;
            LegacyCustomer customer = LegacyCustomer.Get(custSeqnum);
            if (customer == null)
            {
                resp = Error("GetCustomer", "Customer was not found");
            }
            else
            {
                resp = new AbstractMessageHandlerResponse("GetCustomer", false, Extended(customer, SourceDestinationTable.CUSTOMER, custSeqnum, custSeqnum, extendedDataFlags));
            }
            return resp;
        }

        protected AbstractMessageHandlerResponse __GetRecurringNote(QueryParameters queryParameters, int noteSeqnum)
        {
            AbstractMessageHandlerResponse resp = null;
            StandardNote note = StandardNote.Get(noteSeqnum);
            if (note == null)
            {
                resp = Error("GetRecurringNote", "Recurring note was not found");
            }
            else
            {
                resp = new AbstractMessageHandlerResponse("GetRecurringNote", false, new LegacyRecurringNote(note));
            }
            return resp;
        }

        protected AbstractMessageHandlerResponse __GetTask(QueryParameters queryParameters, int taskSeqnum, List<ExtendedDataFlags> extendedDataFlags)
        {
            return GetCmm("GetTask", Task.Get(taskSeqnum), SourceDestinationTable.TASK, extendedDataFlags);
        }

        protected AbstractMessageHandlerResponse __GetTasksForCustomer(QueryParameters queryParameters, int custSeqnum, Date startDate, Date endDate, List<ExtendedDataFlags> extendedDataFlags)
        {
            return ForCustomer("GetTasksForCustomer", queryParameters, Task.List(), SourceDestinationTable.TASK, custSeqnum, startDate, endDate, extendedDataFlags);
        }

        protected AbstractMessageHandlerResponse __GetUp(QueryParameters queryParameters, int upSeqnum, List<ExtendedDataFlags> extendedDataFlags)
        {
            return GetCmm("GetUp", Up.Get(upSeqnum), SourceDestinationTable.UP, extendedDataFlags);
        }

        /// <summary>
        /// The descriptors of the attachments of the record named; a number not given matches any.
        /// </summary>
        protected AbstractMessageHandlerResponse __ListAttachments(QueryParameters queryParameters, PictureGroups attachmentType, object objNum1, object objNum2, object objNum3)
        {
            AbstractMessageHandlerResponse resp = null;
            if (attachmentType == PictureGroups.UNINITIALIZED)
            {
                resp = Error("ListAttachments", "Attachment type was not given");
            }
            else
            {
                List<LegacyAttachmentDescriptor> list = Attachment.List(new AttachmentParameters(attachmentType, objNum1, objNum2, objNum3)).Select(a => new LegacyAttachmentDescriptor(a)).ToList();
                resp = new AbstractMessageHandlerResponse("ListAttachments", false, list, queryParameters);
            }
            return resp;
        }

        protected AbstractMessageHandlerResponse __ListRecurringNotes(QueryParameters queryParameters)
        {
            AbstractMessageHandlerResponse resp = __QueryRecurringNotes(queryParameters, "");
            resp.MethodName = "ListRecurringNotes";
            return resp;
        }

        /// <summary>
        /// Records a customer's SMS reply to the stored message seqNum: the reply is messageData, its text replyMessage when given.
        /// </summary>
        protected AbstractMessageHandlerResponse __ProccessSMSResponse(QueryParameters queryParameters, SmsMessage messageData, int seqNum, string replyMessage)
        {
            AbstractMessageHandlerResponse resp = null;
            SmsMessage original = SmsMessage.Get(seqNum);
            SmsMessage reply = messageData ?? new SmsMessage();
            if (!string.IsNullOrWhiteSpace(replyMessage))
            {
                reply.Message = replyMessage;
            }
            if (original == null)
            {
                resp = Error("ProccessSMSResponse", "SMS message was not found");
            }
            else if (string.IsNullOrWhiteSpace(reply.Message))
            {
                resp = Error("ProccessSMSResponse", "No reply was given");
            }
            else
            {
                reply.SeqNum = 0;
                reply.ReplyToSeqNum = original.SeqNum;
                reply.CustSeqNum = original.CustSeqNum;
                resp = Reply("ProccessSMSResponse", reply.Save(), reply, null);
            }
            return resp;
        }

        protected AbstractMessageHandlerResponse __QueryAppointments(QueryParameters queryParameters, List<ExtendedDataFlags> extendedDataFlags)
        {
            Completed completed = queryParameters.GetParameter<Completed>(ParameterNames.PARAMETERNAMES_COMPLETED, Completed.ALL);
            return QueryCmm("QueryAppointments", queryParameters, Appointment.List(), SourceDestinationTable.APPOINTMENT, (completed == Completed.ALL) ? (bool?)null : completed == Completed.COMPLETED, extendedDataFlags);
        }

        /// <summary>
        /// Customers and prospects by the search text (QueryString): digits find the customer number or a phone
        /// holding them, other text finds names holding every word (the company name when PERSONS_OR_COMPANY,
        /// else first and last name). SHOW_CUSTOMERS / SHOW_PROSPECTS keep only those kinds (neither: both);
        /// without SHOW_CUSTOMERS_WITH_NO_PHONE_OR_ADDRESS those with neither phone nor address are left out.
        /// </summary>
        protected AbstractMessageHandlerResponse __QueryCustomers(QueryParameters queryParameters, List<ExtendedDataFlags> extendedDataFlags)
        {
            AbstractMessageHandlerResponse resp = null;
            bool customers = queryParameters.GetParameter<bool>(ParameterNames.PARAMETERNAMES_SHOW_CUSTOMERS, false);
            bool prospects = queryParameters.GetParameter<bool>(ParameterNames.PARAMETERNAMES_SHOW_PROSPECTS, false);
            bool noPhoneOrAddress = queryParameters.GetParameter<bool>(ParameterNames.PARAMETERNAMES_SHOW_CUSTOMERS_WITH_NO_PHONE_OR_ADDRESS, false);
            bool company = queryParameters.GetParameter<bool>(ParameterNames.PARAMETERNAMES_PERSONS_OR_COMPANY, false);
            string text = (queryParameters.QueryString ?? "").Trim();
            string digits = new string(text.Where(char.IsDigit).ToArray());
            bool number = digits.Length > 0 && text.All(c => char.IsDigit(c) || " -().+".IndexOf(c) >= 0);
            string[] words = text.Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
            List<object> list = LegacyCustomer.List()
                .Where(c => (customers == prospects) || (c.Prospect ? prospects : customers))
                .Where(c => noPhoneOrAddress || !string.IsNullOrWhiteSpace(c.Phone) || !string.IsNullOrWhiteSpace(c.Address))
                .Where(c => number ? (c.SeqNum.ToString() == digits || new string((c.Phone ?? "").Where(char.IsDigit).ToArray()).Contains(digits))
                    : words.All(w => (company ? (c.CompanyName ?? "") : (c.FirstName + " " + c.LastName)).IndexOf(w, StringComparison.OrdinalIgnoreCase) >= 0))
                .Select(c => Extended(c, SourceDestinationTable.CUSTOMER, c.SeqNum, c.SeqNum, extendedDataFlags)).ToList();
            resp = new AbstractMessageHandlerResponse("QueryCustomers", false, list, queryParameters);
            return resp;
        }

        /// <summary>
        /// The recurring notes whose title holds noteTitle (all when it is blank), by title.
        /// </summary>
        protected AbstractMessageHandlerResponse __QueryRecurringNotes(QueryParameters queryParameters, string noteTitle)
        {
            List<LegacyRecurringNote> list = StandardNote.List().Where(n => (n.Title ?? "").IndexOf(noteTitle ?? "", StringComparison.OrdinalIgnoreCase) >= 0).OrderBy(n => n.Title).Select(n => new LegacyRecurringNote(n)).ToList();
            return new AbstractMessageHandlerResponse("QueryRecurringNotes", false, list, queryParameters);
        }

        protected AbstractMessageHandlerResponse __QueryTasks(QueryParameters queryParameters, List<ExtendedDataFlags> extendedDataFlags)
        {
            Completed completed = queryParameters.GetParameter<Completed>(ParameterNames.PARAMETERNAMES_COMPLETED, Completed.ALL);
            return QueryCmm("QueryTasks", queryParameters, Task.List(), SourceDestinationTable.TASK, (completed == Completed.ALL) ? (bool?)null : completed == Completed.COMPLETED, extendedDataFlags);
        }

        protected AbstractMessageHandlerResponse __QueryUps(QueryParameters queryParameters, List<ExtendedDataFlags> extendedDataFlags)
        {
            UpCompleted completed = queryParameters.GetParameter<UpCompleted>(ParameterNames.PARAMETERNAMES_COMPLETED, UpCompleted.ALL);
            return QueryCmm("QueryUps", queryParameters, Up.List(), SourceDestinationTable.UP, (completed == UpCompleted.ALL) ? (bool?)null : completed == UpCompleted.COMPLETED, extendedDataFlags);
        }

        protected AbstractMessageHandlerResponse __SaveAppointment(QueryParameters queryParameters, Appointment appt)
        {
            string refusal = Refusal("Appointment", appt, (appt != null) ? appt.SeqNum : 0, (appt != null) ? appt.CustSeqNum : 0);
            return (refusal != null) ? Error("SaveAppointment", refusal) : Reply("SaveAppointment", appt.Save(), appt, null);
        }

        /// <summary>
        /// Stores a customer; a new one gets its sequence number. A branch's main account must be stored.
        /// </summary>
        protected AbstractMessageHandlerResponse __SaveCustomer(QueryParameters queryParameters, LegacyCustomer legacyCustomer)
        {
            string refusal = Refusal("Customer", legacyCustomer, (legacyCustomer != null) ? legacyCustomer.SeqNum : 0, (legacyCustomer != null) ? legacyCustomer.MainCustSeqNum : 0);
            return (refusal != null) ? Error("SaveCustomer", refusal) : Reply("SaveCustomer", legacyCustomer.Save(), legacyCustomer, null);
        }

        protected AbstractMessageHandlerResponse __SaveTask(QueryParameters queryParameters, Rfms.Core.Api.CMM.Task task)
        {
            string refusal = Refusal("Task", task, (task != null) ? task.SeqNum : 0, (task != null) ? task.CustSeqNum : 0);
            return (refusal != null) ? Error("SaveTask", refusal) : Reply("SaveTask", task.Save(), task, null);
        }

        /// <summary>
        /// Stores the up with the products and the order given: the order (numbered when new, for the up's customer
        /// when it names none) is linked to the up by its number.
        /// </summary>
        protected AbstractMessageHandlerResponse __SaveUp(QueryParameters queryParameters, Up up, LegacyOrder legacyOrder, List<Product> products)
        {
            AbstractMessageHandlerResponse resp = null;
            string refusal = Refusal("Up", up, (up != null) ? up.SeqNum : 0, (up != null) ? up.CustSeqNum : 0);
            if (refusal != null)
            {
                resp = Error("SaveUp", refusal);
            }
            else
            {
                OperationResponseList result = new OperationResponseList();
                foreach (Product product in products ?? new List<Product>())
                {
                    result.Responses.AddRange(product.Save().Responses);
                }
                if (legacyOrder != null && !result.IsError)
                {
                    if (legacyOrder.CustSeqNum == 0)
                    {
                        legacyOrder.CustSeqNum = up.CustSeqNum;
                    }
                    result.Responses.AddRange(legacyOrder.Save().Responses);
                    up.OrderNumber = legacyOrder.OrderNumber;
                }
                resp = result.IsError ? new AbstractMessageHandlerResponse("SaveUp", new OperationResponseListJsonModel(result)) : Reply("SaveUp", up.Save(), up, null);
            }
            return resp;
        }

        protected AbstractMessageHandlerResponse __UpdatePaperlessAttachmentLinking(QueryParameters queryParameters, AttachmentParameters attachmentParameters, int seqNum)
        {
            AbstractMessageHandlerResponse resp = null;
            Attachment attachment = Attachment.Get(seqNum);
            if (attachment == null)
            {
                resp = Error("UpdatePaperlessAttachmentLinking", "Attachment was not found");
            }
            else if (attachmentParameters.Group == PictureGroups.UNINITIALIZED)
            {
                resp = Error("UpdatePaperlessAttachmentLinking", "Attachment type was not given");
            }
            else
            {
                attachment.Link(attachmentParameters);
                resp = Reply("UpdatePaperlessAttachmentLinking", attachment.Save(), new LegacyAttachmentDescriptor(attachment), null);
            }
            return resp;
        }

        /// <summary>
        /// Changes a remark's text and type (those given); the rest of it stays.
        /// </summary>
        protected AbstractMessageHandlerResponse __UpdateRemark(QueryParameters queryParameters, Remark remark)
        {
            AbstractMessageHandlerResponse resp = null;
            Remark stored = (remark != null) ? Remark.Get(remark.SeqNum) : null;
            if (stored == null || !Visible(stored))
            {
                resp = Error("UpdateRemark", "Remark was not found");
            }
            else
            {
                stored.Text = remark.Text ?? stored.Text;
                stored.RemarkType = remark.RemarkType ?? stored.RemarkType;
                resp = Reply("UpdateRemark", stored.Save(), stored, null);
            }
            return resp;
        }

        /// <summary>
        /// Writes the downloaded base64 file (tempFile) to path.
        /// </summary>
        protected AbstractMessageHandlerResponse __WriteFile(string path, string tempFile)
        {
            AbstractMessageHandlerResponse resp = null;
            if (string.IsNullOrWhiteSpace(path))
            {
                resp = Error("WriteFile", "No path was given");
            }
            else if (!IsBase64(tempFile))
            {
                resp = Error("WriteFile", "The file could not be downloaded");
            }
            else
            {
                try
                {
                    File.WriteAllBytes(path, Convert.FromBase64String(tempFile));
                    resp = new AbstractMessageHandlerResponse("WriteFile", false, true);
                }
                catch (Exception e)
                {
                    resp = new AbstractMessageHandlerResponse("WriteFile", e);
                }
            }
            return resp;
        }

        private static AbstractMessageHandlerResponse Error(string method, string message)
        {
            return new AbstractMessageHandlerResponse(method, new OperationResponseListJsonModel(true, message));
        }

        /// <summary>
        /// Why a record cannot be saved (none given, a key naming no stored record, a customer not stored); null when it can.
        /// </summary>
        private static string Refusal<T>(string name, T record, int key, int custSeqNum) where T : Record<T>
        {
            string refusal = null;
            if (record == null)
            {
                refusal = "No " + name.ToLower() + " was given";
            }
            else if (key != 0 && Record<T>.Get(key) == null)
            {
                refusal = name + " was not found";
            }
            else if (custSeqNum != 0 && LegacyCustomer.Get(custSeqNum) == null)
            {
                refusal = "Customer was not found";
            }
            return refusal;
        }

        private static bool IsBase64(string text)
        {
            try
            {
                return !string.IsNullOrWhiteSpace(text) && Convert.FromBase64String(text) != null;
            }
            catch (FormatException)
            {
                return false;
            }
        }

        /// <summary>
        /// A private remark is seen only by its author.
        /// </summary>
        private static bool Visible(Remark remark)
        {
            return remark.ViewingRights == ViewingRights.PUBLIC || string.Equals(remark.Username, DbLogon.Username, StringComparison.OrdinalIgnoreCase);
        }

        private static AbstractMessageHandlerResponse GetCmm<T>(string method, T record, SourceDestinationTable table, List<ExtendedDataFlags> extendedDataFlags) where T : CmmRecord<T>
        {
            AbstractMessageHandlerResponse resp = null;
            if (record == null)
            {
                resp = Error(method, typeof(T).Name + " was not found");
            }
            else
            {
                resp = new AbstractMessageHandlerResponse(method, false, Extended(record, table, record.SeqNum, record.CustSeqNum, extendedDataFlags));
            }
            return resp;
        }

        private static AbstractMessageHandlerResponse ForCustomer<T>(string method, QueryParameters queryParameters, List<T> records, SourceDestinationTable table, int custSeqNum, Date startDate, Date endDate, List<ExtendedDataFlags> extendedDataFlags) where T : CmmRecord<T>
        {
            AbstractMessageHandlerResponse resp = null;
            if (LegacyCustomer.Get(custSeqNum) == null)
            {
                resp = Error(method, "Customer was not found");
            }
            else
            {
                List<object> list = records.Where(r => r.CustSeqNum == custSeqNum && Date.InRange(r.Date, startDate, endDate)).OrderBy(r => (r.Date != null) ? r.Date.Value : DateTime.MinValue).Select(r => Extended(r, table, r.SeqNum, r.CustSeqNum, extendedDataFlags)).ToList();
                resp = new AbstractMessageHandlerResponse(method, false, list, queryParameters);
            }
            return resp;
        }

        /// <summary>
        /// The records by date that pass the query's branch, status, completed and date range filters.
        /// </summary>
        private static AbstractMessageHandlerResponse QueryCmm<T>(string method, QueryParameters queryParameters, List<T> records, SourceDestinationTable table, bool? completed, List<ExtendedDataFlags> extendedDataFlags) where T : CmmRecord<T>
        {
            string branch = queryParameters.GetParameter<string>(ParameterNames.PARAMETERNAMES_BRANCH, null);
            Status status = queryParameters.GetParameter<Status>(ParameterNames.PARAMETERNAMES_STATUS, Status.ALL);
            Date startDate = queryParameters.GetParameter<Date>(ParameterNames.PARAMETERNAMES_START_DATE, null);
            Date endDate = queryParameters.GetParameter<Date>(ParameterNames.PARAMETERNAMES_END_DATE, null);
            List<object> list = records
                .Where(r => string.IsNullOrWhiteSpace(branch) || string.Equals(r.Branch, branch, StringComparison.OrdinalIgnoreCase))
                .Where(r => status == Status.ALL || r.Cancelled == (status == Status.CANCELLED))
                .Where(r => completed == null || r.Completed == completed.Value)
                .Where(r => Date.InRange(r.Date, startDate, endDate))
                .OrderBy(r => (r.Date != null) ? r.Date.Value : DateTime.MinValue)
                .Select(r => Extended(r, table, r.SeqNum, r.CustSeqNum, extendedDataFlags)).ToList();
            return new AbstractMessageHandlerResponse(method, false, list, queryParameters);
        }

        /// <summary>
        /// The record with the related records that the flags name: its remarks (those the user may see), and its
        /// customer's record, appointments, tasks, ups, orders and branch accounts.
        /// </summary>
        private static object Extended(object record, SourceDestinationTable table, int seqNum, int custSeqNum, List<ExtendedDataFlags> extendedDataFlags)
        {
            JObject json = JObject.FromObject(record);
            bool hasCustomer = custSeqNum != 0;
            foreach (ExtendedDataFlags flag in (extendedDataFlags ?? new List<ExtendedDataFlags>()).Distinct())
            {
                switch (flag)
                {
                    case ExtendedDataFlags.CUSTOMER:
                        LegacyCustomer customer = LegacyCustomer.Get(custSeqNum);
                        json["Customer"] = (customer != null) ? JObject.FromObject(customer) : JValue.CreateNull();
                        break;
                    case ExtendedDataFlags.REMARKS:
                        json["Remarks"] = JArray.FromObject(Remark.List().Where(r => r.SourceTable == table && r.SourceSeqNum == seqNum && Visible(r)));
                        break;
                    case ExtendedDataFlags.APPOINTMENTS:
                        json["Appointments"] = JArray.FromObject(Appointment.List().Where(a => hasCustomer && a.CustSeqNum == custSeqNum));
                        break;
                    case ExtendedDataFlags.TASKS:
                        json["Tasks"] = JArray.FromObject(Task.List().Where(t => hasCustomer && t.CustSeqNum == custSeqNum));
                        break;
                    case ExtendedDataFlags.UPS:
                        json["Ups"] = JArray.FromObject(Up.List().Where(u => hasCustomer && u.CustSeqNum == custSeqNum));
                        break;
                    case ExtendedDataFlags.ORDERS:
                        json["Orders"] = JArray.FromObject(LegacyOrder.List().Where(o => hasCustomer && o.CustSeqNum == custSeqNum));
                        break;
                    case ExtendedDataFlags.BRANCHES:
                        json["Branches"] = JArray.FromObject(LegacyCustomer.List().Where(c => hasCustomer && c.MainCustSeqNum == custSeqNum));
                        break;
                }
            }
            return (extendedDataFlags == null || extendedDataFlags.Count == 0) ? record : json;
        }
    }
}
