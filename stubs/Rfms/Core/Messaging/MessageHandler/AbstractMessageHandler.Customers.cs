// Stand-in for the RFMS library (Rfms.Core.Messaging.MessageHandler): the legacy API's customers, ups, appointments, tasks, remarks, notes and attachments.
using Rfms.Core.Api;
using Rfms.Core.Api.CMM;
using Rfms.Core.Api.Products;
using Rfms.JsonModel.Legacy;
using Rfms.Model.Common.Attachments;
using Rfms.Model.Flags;
using Rfms.Model.Query;
using Rfms.Model.Types;
using Rfms.SMS;
using System;
using System.Collections.Generic;

namespace Rfms.Core.Messaging.MessageHandler
{
    public abstract partial class AbstractMessageHandler
    {
        protected AbstractMessageHandlerResponse __AddAttachment(QueryParameters queryParameters, AttachmentParameters attachmentParameters, int seqNum, string shortFileName, string documentType, string fileName, string tempFile)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __CheckHoldStatus(QueryParameters queryParameters, int custSeqnum)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __CreateRemark(QueryParameters queryParameters, ViewingRights viewingRights, SourceDestinationTable sourceFlag, int custSeqnum, bool onetime, string remark, bool permanent, string typeCustRemark)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __DeleteAttachment(QueryParameters queryParameters, LegacyAttachmentDescriptor legacyAttachmentDescriptor)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __DeleteRemark(QueryParameters queryParameters, int remarkSeqnum)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __GetAppointment(QueryParameters queryParameters, int apptSeqnum, List<ExtendedDataFlags> extendedDataFlags)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __GetAppointmentsForCustomer(QueryParameters queryParameters, int custSeqNum, Date startDate, Date endDate, List<ExtendedDataFlags> extendedDataFlags)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __GetAttachment(QueryParameters queryParameters, int attachmentSeqnum)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __GetBranchesForMain(QueryParameters queryParameters, int mainCustSeqNum, bool extended, List<ExtendedDataFlags> extendedDataFlags)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __GetCustomer(QueryParameters queryParameters, int custSeqnum, List<ExtendedDataFlags> extendedDataFlags)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __GetRecurringNote(QueryParameters queryParameters, int noteSeqnum)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __GetTask(QueryParameters queryParameters, int taskSeqnum, List<ExtendedDataFlags> extendedDataFlags)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __GetTasksForCustomer(QueryParameters queryParameters, int custSeqnum, Date startDate, Date endDate, List<ExtendedDataFlags> extendedDataFlags)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __GetUp(QueryParameters queryParameters, int upSeqnum, List<ExtendedDataFlags> extendedDataFlags)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __ListAttachments(QueryParameters queryParameters, PictureGroups attachmentType, object objNum1, object objNum2, object objNum3)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __ListRecurringNotes(QueryParameters queryParameters)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __ProccessSMSResponse(QueryParameters queryParameters, SmsMessage messageData, int seqNum, string replyMessage)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __QueryAppointments(QueryParameters queryParameters, List<ExtendedDataFlags> extendedDataFlags)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __QueryCustomers(QueryParameters queryParameters, List<ExtendedDataFlags> extendedDataFlags)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __QueryRecurringNotes(QueryParameters queryParameters, string noteTitle)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __QueryTasks(QueryParameters queryParameters, List<ExtendedDataFlags> extendedDataFlags)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __QueryUps(QueryParameters queryParameters, List<ExtendedDataFlags> extendedDataFlags)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __SaveAppointment(QueryParameters queryParameters, Appointment appt)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __SaveCustomer(QueryParameters queryParameters, LegacyCustomer legacyCustomer)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __SaveTask(QueryParameters queryParameters, Rfms.Core.Api.CMM.Task task)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __SaveUp(QueryParameters queryParameters, Up up, LegacyOrder legacyOrder, List<Product> products)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __UpdatePaperlessAttachmentLinking(QueryParameters queryParameters, AttachmentParameters attachmentParameters, int seqNum)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __UpdateRemark(QueryParameters queryParameters, Remark remark)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __WriteFile(string path, string tempFile)
        {
            throw new NotImplementedException();
        }
    }
}
