// Stand-in for the RFMS library (Rfms.Core.Messaging.MessageHandler): the legacy API's service information and the lookup lists.
using Rfms.Core.Api;
using Rfms.Core.Api.SchedulePro;
using Rfms.JsonModel;
using Rfms.JsonModel.Common;
using Rfms.JsonModel.Legacy;
using Rfms.Model.Common;
using Rfms.Model.Common.Attachments;
using Rfms.Model.Flags;
using Rfms.Model.Listings;
using Rfms.Model.Lookups;
using Rfms.Model.Modules.Config;
using Rfms.Model.Modules.OrderEntry;
using Rfms.Model.Query;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Rfms.Core.Messaging.MessageHandler
{
    public abstract partial class AbstractMessageHandler
    {
        /// <summary>
        /// The stand-in keeps no parameters cache (each read comes from the store), so there is nothing to clear.
        /// </summary>
        protected AbstractMessageHandlerResponse __ClearParametersCache(QueryParameters queryParameters)
        {
            return new AbstractMessageHandlerResponse("ClearParametersCache", false, true, queryParameters);
        }

        /// <summary>
        /// The group's type marked IsDefault, else its first (UNINITIALIZED: of all groups).
        /// </summary>
        protected AbstractMessageHandlerResponse __DefaultPaperlessDocumentType(QueryParameters queryParameters, PictureGroups groupType)
        {
            AbstractMessageHandlerResponse resp = null;
            PaperlessDocumentType type = PaperlessDocumentType.List().Where(t => groupType == PictureGroups.UNINITIALIZED || t.Group == groupType)
                .OrderBy(t => !t.IsDefault).FirstOrDefault();
            if (type == null)
            {
                resp = new AbstractMessageHandlerResponse("DefaultPaperlessDocumentType", new OperationResponseListJsonModel(true, "Paperless document type was not found"));
            }
            else
            {
                resp = new AbstractMessageHandlerResponse("DefaultPaperlessDocumentType", false, type, queryParameters);
            }
            return resp;
        }

        protected AbstractMessageHandlerResponse __GetAllParameters(QueryParameters queryParameters)
        {
            return new AbstractMessageHandlerResponse("GetAllParameters", false, LegacyUserParameters.GetParametersForAllUsers(), queryParameters);
        }

        protected AbstractMessageHandlerResponse __GetB2BSettings(QueryParameters queryParameters)
        {
            AbstractMessageHandlerResponse resp = null;
            B2BSettings settings = B2BSettings.List().FirstOrDefault();
            if (settings == null)
            {
                resp = new AbstractMessageHandlerResponse("GetB2BSettings", new OperationResponseListJsonModel(true, "B2B settings were not found"));
            }
            else
            {
                resp = new AbstractMessageHandlerResponse("GetB2BSettings", false, settings, queryParameters);
            }
            return resp;
        }

        /// <summary>
        /// The calling user's parameters; with names given (comma-separated), only those.
        /// </summary>
        protected AbstractMessageHandlerResponse __GetParameters(QueryParameters queryParameters, string parameterNames)
        {
            LegacyUserParameters parameters = LegacyUserParameters.Get(queryParameters.Username);
            if (!string.IsNullOrEmpty(parameterNames))
            {
                List<string> names = parameterNames.Split(',').Select(n => n.Trim()).ToList();
                parameters.Parameters = parameters.Parameters.Where(p => names.Contains(p.Key, StringComparer.OrdinalIgnoreCase)).ToDictionary(p => p.Key, p => p.Value);
            }
            return new AbstractMessageHandlerResponse("GetParameters", false, parameters, queryParameters);
        }

        protected AbstractMessageHandlerResponse __ListAccounts(QueryParameters queryParameters, bool requireSecurity)
        {
            return new AbstractMessageHandlerResponse("ListAccounts", false, User.Secure(Account.List(), requireSecurity), queryParameters);
        }

        protected AbstractMessageHandlerResponse __ListAdSources(QueryParameters queryParameters)
        {
            return new AbstractMessageHandlerResponse("ListAdSources", false, LegacyAdSource.ToJsonModel(AdSource.List(true)), queryParameters);
        }

        protected AbstractMessageHandlerResponse __ListAppointmentTypes(QueryParameters queryParameters, bool requireSecurity)
        {
            return new AbstractMessageHandlerResponse("ListAppointmentTypes", false, User.Secure(AppointmentType.List(), requireSecurity), queryParameters);
        }

        protected AbstractMessageHandlerResponse __ListAreas(QueryParameters queryParameters)
        {
            return new AbstractMessageHandlerResponse("ListAreas", false, Area.List(), queryParameters);
        }

        protected AbstractMessageHandlerResponse __ListCities(QueryParameters queryParameters)
        {
            return new AbstractMessageHandlerResponse("ListCities", false, City.List(), queryParameters);
        }

        protected AbstractMessageHandlerResponse __ListContractTypes(QueryParameters queryParameters, bool requireSecurity)
        {
            return new AbstractMessageHandlerResponse("ListContractTypes", false, User.Secure(ContractType.List(), requireSecurity), queryParameters);
        }

        protected AbstractMessageHandlerResponse __ListCreditCardConfigs(QueryParameters queryParameters)
        {
            return new AbstractMessageHandlerResponse("ListCreditCardConfigs", false, CreditCardConfJsonModel.ToJsonModel(CreditCardConf.List()), queryParameters);
        }

        protected AbstractMessageHandlerResponse __ListCrews(QueryParameters queryParameters, bool requireSecurity)
        {
            return new AbstractMessageHandlerResponse("ListCrews", false, XCrew.ListCrewnames(requireSecurity), queryParameters);
        }

        protected AbstractMessageHandlerResponse __ListCustomerTypes(QueryParameters queryParameters)
        {
            return new AbstractMessageHandlerResponse("ListCustomerTypes", false, LegacyCustomerType.ToJsonModel(JobType.List(true)), queryParameters);
        }

        protected AbstractMessageHandlerResponse __ListEstimatePrintGroups(QueryParameters queryParameters)
        {
            return new AbstractMessageHandlerResponse("ListEstimatePrintGroups", false, EstimatePrintGroup.List(), queryParameters);
        }

        protected AbstractMessageHandlerResponse __ListGstCodes(QueryParameters queryParameters)
        {
            return new AbstractMessageHandlerResponse("ListGstCodes", false, GstCode.List(), queryParameters);
        }

        protected AbstractMessageHandlerResponse __ListJobStatuses(QueryParameters queryParameters)
        {
            return new AbstractMessageHandlerResponse("ListJobStatuses", false, XJobStatus.List(), queryParameters);
        }

        protected AbstractMessageHandlerResponse __ListLineGroups(QueryParameters queryParameters, bool requireSecurity)
        {
            return new AbstractMessageHandlerResponse("ListLineGroups", false, LineGroupJsonModel.ToJsonModel(LineGroup.List(requireSecurity)), queryParameters);
        }

        protected AbstractMessageHandlerResponse __ListLocations(QueryParameters queryParameters)
        {
            return new AbstractMessageHandlerResponse("ListLocations", false, Location.List(), queryParameters);
        }

        /// <summary>
        /// The types of the group (UNINITIALIZED: all groups) whose description holds the text given (any case).
        /// </summary>
        protected AbstractMessageHandlerResponse __ListPaperlessDocumentTypes(QueryParameters queryParameters, string description, PictureGroups groupType)
        {
            List<PaperlessDocumentType> types = PaperlessDocumentType.List().Where(t => (groupType == PictureGroups.UNINITIALIZED || t.Group == groupType)
                && (t.Description ?? "").IndexOf(description ?? "", StringComparison.OrdinalIgnoreCase) >= 0).ToList();
            return new AbstractMessageHandlerResponse("ListPaperlessDocumentTypes", false, types, queryParameters);
        }

        protected AbstractMessageHandlerResponse __ListPersonnel(QueryParameters queryParameters, bool requireSecurity)
        {
            return new AbstractMessageHandlerResponse("ListPersonnel", false, User.Secure(Personnel.List(), requireSecurity), queryParameters);
        }

        protected AbstractMessageHandlerResponse __ListProductCodes(QueryParameters queryParameters, ProductType productType)
        {
            return new AbstractMessageHandlerResponse("ListProductCodes", false, LegacyProductCode.List(productType), queryParameters);
        }

        /// <summary>
        /// The promotions running today.
        /// </summary>
        protected AbstractMessageHandlerResponse __ListPromotions(QueryParameters queryParameters)
        {
            return new AbstractMessageHandlerResponse("ListPromotions", false, Promotion.List().Where(p => p.IsActive(DateTime.Today)).ToList(), queryParameters);
        }

        protected AbstractMessageHandlerResponse __ListReceiptConfigs(QueryParameters queryParameters, bool requireSecurity)
        {
            return new AbstractMessageHandlerResponse("ListReceiptConfigs", false, LegacyReceiptConfig.ToJsonModel(ReceiptConfig.List(requireSecurity)), queryParameters);
        }

        protected AbstractMessageHandlerResponse __ListRemarkTypes(QueryParameters queryParameters, bool requireSecurity)
        {
            return new AbstractMessageHandlerResponse("ListRemarkTypes", false, User.Secure(RemarkType.List(), requireSecurity), queryParameters);
        }

        /// <summary>
        /// All users (RFMS keeps its users as salespersons).
        /// </summary>
        protected AbstractMessageHandlerResponse __ListSalespersons(QueryParameters queryParameters, bool requireSecurity)
        {
            return new AbstractMessageHandlerResponse("ListSalespersons", false, User.List(requireSecurity), queryParameters);
        }

        /// <summary>
        /// The users marked IsSalesperson.
        /// </summary>
        protected AbstractMessageHandlerResponse __ListSalespersonsOnly(QueryParameters queryParameters, bool requireSecurity)
        {
            return new AbstractMessageHandlerResponse("ListSalespersonsOnly", false, User.List(requireSecurity).Where(u => u.IsSalesperson).ToList(), queryParameters);
        }

        protected AbstractMessageHandlerResponse __ListServiceTypes(QueryParameters queryParameters, bool requireSecurity)
        {
            return new AbstractMessageHandlerResponse("ListServiceTypes", false, User.Secure(ServiceType.List(), requireSecurity), queryParameters);
        }

        protected AbstractMessageHandlerResponse __ListSuppliers(QueryParameters queryParameters, bool requireSecurity)
        {
            return new AbstractMessageHandlerResponse("ListSuppliers", false, User.Secure(Supplier.List(), requireSecurity), queryParameters);
        }

        protected AbstractMessageHandlerResponse __ListTaskTypes(QueryParameters queryParameters, bool requireSecurity)
        {
            return new AbstractMessageHandlerResponse("ListTaskTypes", false, User.Secure(TaskType.List(), requireSecurity), queryParameters);
        }

        protected AbstractMessageHandlerResponse __ListTimeSlots(QueryParameters queryParameters, bool requireSecurity)
        {
            return new AbstractMessageHandlerResponse("ListTimeSlots", false, User.Secure(TimeSlot.List(), requireSecurity), queryParameters);
        }

        protected AbstractMessageHandlerResponse __ListTracking1Values(QueryParameters queryParameters)
        {
            return new AbstractMessageHandlerResponse("ListTracking1Values", false, XTRACK1.List(), queryParameters);
        }

        protected AbstractMessageHandlerResponse __ListTracking2Values(QueryParameters queryParameters)
        {
            return new AbstractMessageHandlerResponse("ListTracking2Values", false, XTRACK2.List(), queryParameters);
        }

        /// <summary>
        /// The up types; without includeSalespersonCodes, those of one salesperson are left out.
        /// </summary>
        protected AbstractMessageHandlerResponse __ListUpTypes(QueryParameters queryParameters, bool includeSalespersonCodes)
        {
            List<CMUPTYPE> types = CMUPTYPE.List(true).Where(t => includeSalespersonCodes || string.IsNullOrEmpty(t.Salesperson)).ToList();
            return new AbstractMessageHandlerResponse("ListUpTypes", false, LegacyUpType.ToJsonModel(types), queryParameters);
        }

        protected AbstractMessageHandlerResponse __ListUserOrderTypes(QueryParameters queryParameters, bool requireSecurity)
        {
            return new AbstractMessageHandlerResponse("ListUserOrderTypes", false, User.Secure(UserOrderType.List(), requireSecurity), queryParameters);
        }

        /// <summary>
        /// The names of this machine's accounts (from /etc/passwd).
        /// </summary>
        protected AbstractMessageHandlerResponse __ListWindowsUsers(QueryParameters queryParameters)
        {
            AbstractMessageHandlerResponse resp = null;
            try
            {
                List<string> users = File.ReadAllLines("/etc/passwd").Where(l => l.Contains(":")).Select(l => l.Split(':')[0]).ToList();
                resp = new AbstractMessageHandlerResponse("ListWindowsUsers", false, users, queryParameters);
            }
            catch (Exception e)
            {
                resp = new AbstractMessageHandlerResponse("ListWindowsUsers", e);
            }
            return resp;
        }

        protected AbstractMessageHandlerResponse __Ping(QueryParameters queryParameters)
        {
            return new AbstractMessageHandlerResponse("Ping", false, "Pong", queryParameters);
        }

        /// <summary>
        /// The API log's entries whose day lies between the dates given (either may be missing).
        /// </summary>
        protected AbstractMessageHandlerResponse __QueryApiLogEntries(QueryParameters queryParameters, DateTime? startDate, DateTime? endDate)
        {
            List<ApiLogEntry> entries = ApiLogEntry.List().Where(e => (startDate == null || e.Time.Date >= startDate.Value.Date)
                && (endDate == null || e.Time.Date <= endDate.Value.Date)).ToList();
            return new AbstractMessageHandlerResponse("QueryApiLogEntries", false, entries, queryParameters);
        }

        /// <summary>
        /// The cities whose name (or zip code) starts with the text given (any case).
        /// </summary>
        protected AbstractMessageHandlerResponse __QueryCities(QueryParameters queryParameters, SearchBy searchBy, string searchBySearch)
        {
            List<City> cities = City.List().Where(c => ((searchBy == SearchBy.ZIP ? c.ZipCode : c.Name) ?? "")
                .StartsWith(searchBySearch ?? "", StringComparison.OrdinalIgnoreCase)).ToList();
            return new AbstractMessageHandlerResponse("QueryCities", false, cities, queryParameters);
        }

        /// <summary>
        /// The suppliers whose name holds the text given (any case).
        /// </summary>
        protected AbstractMessageHandlerResponse __QuerySuppliers(QueryParameters queryParameters, string supplierName, bool requireSecurity)
        {
            List<Supplier> suppliers = User.Secure(Supplier.List(), requireSecurity).Where(s => (s.Name ?? "").IndexOf(supplierName ?? "", StringComparison.OrdinalIgnoreCase) >= 0).ToList();
            return new AbstractMessageHandlerResponse("QuerySuppliers", false, suppliers, queryParameters);
        }

        protected AbstractMessageHandlerResponse __ServerTime(QueryParameters queryParameters)
        {
            return new AbstractMessageHandlerResponse("ServerTime", false, DateTime.Now, queryParameters);
        }

        /// <summary>
        /// The name given, with the name and version of the type's assembly.
        /// </summary>
        protected AbstractMessageHandlerResponse __Version(QueryParameters queryParameters, string name, Type type)
        {
            AssemblyName assembly = type.Assembly.GetName();
            Dictionary<string, string> version = new Dictionary<string, string>() { { "Name", name }, { "Assembly", assembly.Name }, { "Version", assembly.Version.ToString() } };
            return new AbstractMessageHandlerResponse("Version", false, version, queryParameters);
        }
    }
}
