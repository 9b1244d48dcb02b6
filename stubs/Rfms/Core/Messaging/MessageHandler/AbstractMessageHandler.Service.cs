// Stand-in for the RFMS library (Rfms.Core.Messaging.MessageHandler): the legacy API's service information and the lookup lists.
using Rfms.Core.Api;
using Rfms.Model.Flags;
using Rfms.Model.Listings;
using Rfms.Model.Query;
using System;
using System.Collections.Generic;

namespace Rfms.Core.Messaging.MessageHandler
{
    public abstract partial class AbstractMessageHandler
    {
        protected AbstractMessageHandlerResponse __ClearParametersCache(QueryParameters queryParameters)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __DefaultPaperlessDocumentType(QueryParameters queryParameters, PictureGroups groupType)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __GetAllParameters(QueryParameters queryParameters)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __GetB2BSettings(QueryParameters queryParameters)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __GetParameters(QueryParameters queryParameters, string parameterNames)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __ListAccounts(QueryParameters queryParameters, bool requireSecurity)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __ListAdSources(QueryParameters queryParameters)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __ListAppointmentTypes(QueryParameters queryParameters, bool requireSecurity)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __ListAreas(QueryParameters queryParameters)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __ListCities(QueryParameters queryParameters)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __ListContractTypes(QueryParameters queryParameters, bool requireSecurity)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __ListCreditCardConfigs(QueryParameters queryParameters)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __ListCrews(QueryParameters queryParameters, bool requireSecurity)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __ListCustomerTypes(QueryParameters queryParameters)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __ListEstimatePrintGroups(QueryParameters queryParameters)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __ListGstCodes(QueryParameters queryParameters)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __ListJobStatuses(QueryParameters queryParameters)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __ListLineGroups(QueryParameters queryParameters, bool requireSecurity)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __ListLocations(QueryParameters queryParameters)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __ListPaperlessDocumentTypes(QueryParameters queryParameters, string description, PictureGroups groupType)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __ListPersonnel(QueryParameters queryParameters, bool requireSecurity)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __ListProductCodes(QueryParameters queryParameters, ProductType productType)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __ListPromotions(QueryParameters queryParameters)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __ListReceiptConfigs(QueryParameters queryParameters, bool requireSecurity)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __ListRemarkTypes(QueryParameters queryParameters, bool requireSecurity)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __ListSalespersons(QueryParameters queryParameters, bool requireSecurity)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __ListSalespersonsOnly(QueryParameters queryParameters, bool requireSecurity)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __ListServiceTypes(QueryParameters queryParameters, bool requireSecurity)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __ListSuppliers(QueryParameters queryParameters, bool requireSecurity)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __ListTaskTypes(QueryParameters queryParameters, bool requireSecurity)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __ListTimeSlots(QueryParameters queryParameters, bool requireSecurity)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __ListTracking1Values(QueryParameters queryParameters)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __ListTracking2Values(QueryParameters queryParameters)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __ListUpTypes(QueryParameters queryParameters, bool includeSalespersonCodes)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __ListUserOrderTypes(QueryParameters queryParameters, bool requireSecurity)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __ListWindowsUsers(QueryParameters queryParameters)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __Ping(QueryParameters queryParameters)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __QueryApiLogEntries(QueryParameters queryParameters, DateTime? startDate, DateTime? endDate)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __QueryCities(QueryParameters queryParameters, SearchBy searchBy, string searchBySearch)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __QuerySuppliers(QueryParameters queryParameters, string supplierName, bool requireSecurity)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __ServerTime(QueryParameters queryParameters)
        {
            throw new NotImplementedException();
        }

        protected AbstractMessageHandlerResponse __Version(QueryParameters queryParameters, string name, Type type)
        {
            throw new NotImplementedException();
        }
    }
}
