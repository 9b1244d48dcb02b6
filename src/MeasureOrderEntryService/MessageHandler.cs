/*
 * Routes named API requests, each carrying JSON arguments, to handler methods found by reflection,
 * and returns an AbstractMessageHandlerResponse for every call. A static constructor indexes each
 * non-public instance method that carries MessageHandlerMethod, keyed by its lowercased name.
 * HandleMethodCall builds QueryParameters from the request, sets the shared static
 * DbLogon.Username, looks up the name and invokes the matching handler, optionally inside a
 * transaction that is rolled back afterward. Each handler reads its arguments from the JObject or
 * from queryParameters through the inherited GetParameter and CopyToQueryParameters helpers, then
 * passes them to an inherited double-underscore method that does the work. Many handlers are
 * aliases: they call another handler and then overwrite MethodName so the reply reports the name
 * the caller used.
 */
using Rfms.Batch;
using Rfms.BusinessLogic.Assign;
using Rfms.Core.Api;
using Rfms.Core.Api.CMM;
using Rfms.Core.Api.PO;
using Rfms.Core.Api.Products;
using Rfms.Core.Api.SchedulePro;
using Rfms.Core.Api.SchedulePro.InstallerPro.WorkTime;
using Rfms.Database;
using Rfms.JsonModel.Legacy;
using Rfms.Locking;
using Rfms.Model.BusinessLogic.Receiving;
using Rfms.Model.Common.Attachments;
using Rfms.Model.Composite;
using Rfms.Model.Flags;
using Rfms.Model.Listings;
using Rfms.Model.Query;
using Rfms.Model.Types;
using Rfms.Core.Messaging.MessageHandler;
using Rfms.SMS;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Reflection;

namespace MeasureOrderEntryService {
    /// <summary>
    /// Instances hold no per-call fields of their own, because all routing data lives in the static
    /// _apiMethods table, so one instance can serve any number of calls. Every registered handler
    /// must take exactly (QueryParameters, JObject) and return AbstractMessageHandlerResponse.
    /// HandleMethodCall invokes each one with a two-element argument array and casts the result; a
    /// handler with any other signature makes Invoke throw, and that exception comes back as an
    /// error response.
    /// </summary>
    public class MessageHandler : AbstractMessageHandler, IMessageHandler {
        private static readonly NLog.Logger LOG = NLog.LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Maps a lowercased method name to a pair: the reflected MethodInfo (Item1), which
        /// dispatch uses, and the attribute instance (Item2), which ListAvailableMethods reports.
        /// The static constructor fills it once and later code only reads it. Because it is a
        /// SortedDictionary, enumeration returns the keys in sorted order.
        /// </summary>
        private static readonly SortedDictionary<string, Tuple<MethodInfo, MessageHandlerMethod>> _apiMethods = new SortedDictionary<string, Tuple<MethodInfo, MessageHandlerMethod>>();
        /// <summary>
        /// Hands out the live table rather than a copy, so any caller that adds or removes entries
        /// changes dispatch for every instance in the process.
        /// </summary>
        public static SortedDictionary<string, Tuple<MethodInfo, MessageHandlerMethod>> ApiMethods => _apiMethods;

        /// <summary>
        /// Runs once, before the type is first used. NonPublic | Instance returns private and
        /// protected instance methods, which is why WriteFile and QuerySuppliers are registered
        /// even though they are protected; a public method with the attribute would not be found.
        /// Dictionary.Add throws on a repeated key. Two attributed methods whose names differ only
        /// in case, or two attributed overloads, would therefore make the type initializer fail and
        /// leave the whole class unusable.
        /// </summary>
        static MessageHandler() {
            foreach (MethodInfo methodInfo in typeof(MessageHandler).GetMethods(BindingFlags.NonPublic | BindingFlags.Instance)) {
                // Methods without the attribute return null here and stay out of the table, so no
                // request can reach them by name.
                MessageHandlerMethod orderEntryApiMethod = methodInfo.GetCustomAttribute<MessageHandlerMethod>();

                if (orderEntryApiMethod != null) {
                    // Lowercasing the key is one half of case-insensitive dispatch;
                    // HandleMethodCall lowercases the incoming name the same way. A request for
                    // "GETCUSTOMER" and one for "getCustomer" both reach GetCustomer.
                    _apiMethods.Add(methodInfo.Name.ToLower(), new Tuple<MethodInfo, MessageHandlerMethod>(methodInfo, orderEntryApiMethod));
                }
            }
        }

        public MessageHandler() { }

        /// <summary>
        /// The try block surrounds parsing, lookup and invocation, so an exception from any of them
        /// is caught and returned as an error response rather than propagated. An unknown or null
        /// method name also produces an error response. When the request asks for rollback, the
        /// handler runs inside a transaction that the finally block rolls back, whether the handler
        /// succeeded or threw.
        /// </summary>
        public AbstractMessageHandlerResponse HandleMethodCall(string defaultUsername, string messageId, string methodName, Newtonsoft.Json.Linq.JObject jObject) {
            AbstractMessageHandlerResponse response = null;

            try {
                // Built before the method name is checked, so the unknown-method responses below
                // can include the request's query parameters.
                QueryParameters queryParameters = GetQueryParameters(defaultUsername, jObject);
                // Assigned after GetQueryParameters returns, so it overrides any value that call
                // produced. Every call through this service uses products with colors.
                queryParameters.UseMoeProductWithColors = true;
                // DbLogon.Username is static shared state, set here for every call before
                // dispatch. Handlers such as GetReferralPrices read it back. A username option in
                // the request takes precedence, and defaultUsername is used when the request has
                // none.
                DbLogon.Username = GetParameter<string>(ParameterNames.RFMSAPI_OPTIONS_USERNAME, jObject, queryParameters, defaultUsername);

                if (methodName != null) {
                    if (_apiMethods.ContainsKey(methodName.ToLower())) {
                        // In rollback mode the caller still gets the handler's response, but the
                        // handler's database work is undone in the finally block below.
                        Boolean rollback = IsRollback(jObject);
                        SqlCommand command = null;

                        LOG.Info("{messageId} calling method '{methodName}' with rollback {rollback}", messageId, methodName, rollback);
                        try {
                            if (rollback) {
                                // The command is kept in a local so the finally block can roll
                                // back and dispose this same object. It stays null when rollback
                                // is off, and the finally check relies on that.
                                command = DbLogon.SqlCommand;
                                DbLogon.BeginTransation(command);
                            }
                            // Item1 is the MethodInfo. Invoke passes this instance and the two
                            // arguments in declaration order. An exception thrown inside the
                            // handler arrives wrapped in a TargetInvocationException and is
                            // handled by the outer catch. The "as" cast yields null, not an
                            // exception, if a handler returns some other type.
                            response = _apiMethods[methodName.ToLower()].Item1.Invoke(this, new object[] { queryParameters, jObject }) as AbstractMessageHandlerResponse;
                        } finally {
                            // Runs even when Invoke throws, so a failing handler's partial writes
                            // are rolled back as well. The exception then continues to the outer
                            // catch, which turns it into an error response.
                            if (rollback && command != null) {
                                DbLogon.RollBack(command);
                                command.Dispose();
                            }
                        }
                    } else {
                        LOG.Error("Unknown method '{methodName}'", methodName);

                        // An unknown name is answered with an error response whose error flag is
                        // true, instead of an exception, so the caller still gets a reply naming
                        // what it asked for.
                        response = new AbstractMessageHandlerResponse(methodName, true, "Unkown method '" + methodName + "' called", queryParameters);
                    }
                } else {
                    LOG.Error("Unknown method [null method name]");

                    // A null name cannot be lowercased, so this case is handled separately and a
                    // fixed label stands in as the method name in the reply.
                    response = new AbstractMessageHandlerResponse("null method name", true, "Unkown method [null method name]", queryParameters);
                }
            } catch (Exception e) {
                LOG.Error(e);
                // methodName can be null here when parsing failed before the null check; the error
                // response is built from whatever name arrived.
                response = new AbstractMessageHandlerResponse(methodName, e);
            }
            return response;
        }

        /// <summary>
        /// Protected rather than private, but still registered, because the reflection scan
        /// includes protected members. DownloadBase64Blob takes the file-name parameter and returns
        /// a local file path, which __WriteFile receives together with the destination path. Both
        /// parameters default to an empty string when the request omits them.
        /// </summary>
        [MessageHandlerMethod]
        protected AbstractMessageHandlerResponse WriteFile(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            string path = GetParameter<string>(ParameterNames.PARAMETERNAMES_PATH, jObject, queryParameters, "");
            string filePath = GetParameter<string>(ParameterNames.PARAMETERNAME_FILENAME, jObject, queryParameters, "");

            string tempFile = DownloadBase64Blob(filePath);
            return __WriteFile(path, tempFile);

        }

        /// <summary>
        /// Reads nothing from the request; the inherited __Ping builds its reply from
        /// queryParameters alone.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Ping(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            return __Ping(queryParameters);
        }
        /// <summary>
        /// Ignores both arguments and wraps DbLogon.GetServiceInformation in a response whose error
        /// flag is false, the same flag position that the unknown-method path sets to true.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse GetServiceInformation(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            return new AbstractMessageHandlerResponse("GetServiceInformation", false, Rfms.Database.DbLogon.GetServiceInformation());
        }
        /// <summary>
        /// Gives the shared __Version helper this service's name together with the RfmsDataEndpoint
        /// type. The helper decides what version data to report.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse Version(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            return __Version(queryParameters, "MeasureOrderEntryService", typeof(RfmsDataEndpoint));
        }
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse ListWindowsUsers(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            return __ListWindowsUsers(queryParameters);
        }
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse ServerTime(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            return __ServerTime(queryParameters);
        }
        /// <summary>
        /// Alias of QueryApiLogEntries. Unlike most aliases in this class, it does not overwrite
        /// MethodName, so the reply carries whatever name QueryApiLogEntries' result already has.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse GetApiLogEntries(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            return QueryApiLogEntries(queryParameters, jObject);
        }
        /// <summary>
        /// The end date defaults to the start date. A request that sends only a date therefore asks
        /// for a range that starts and ends on that value; a request with neither date passes null
        /// for both.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse QueryApiLogEntries(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            DateTime? startDate = GetParameter<DateTime?>(ParameterNames.PARAMETERNAMES_DATE, jObject, queryParameters, null);
            DateTime? endDate = GetParameter<DateTime?>(ParameterNames.PARAMETERNAMES_END_DATE, jObject, queryParameters, startDate);

            return __QueryApiLogEntries(queryParameters, startDate, endDate);
        }

        /// <summary>
        /// Copies only the attribute half of each table entry into a new sorted dictionary and
        /// leaves out the MethodInfo. Keys keep the lowercased form used for dispatch, so a client
        /// sees "getcustomer" rather than "GetCustomer", and the names come back in sorted order.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse ListAvailableMethods(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            SortedDictionary<string, MessageHandlerMethod> methodList = new SortedDictionary<string, MessageHandlerMethod>();

            try {
                foreach (var item in _apiMethods) {
                    methodList.Add(item.Key, item.Value.Item2);
                }
                return new AbstractMessageHandlerResponse("ListAvailableMethods", false, methodList, queryParameters);
            } catch (Exception ex) {
                LOG.Error(ex);
                return new AbstractMessageHandlerResponse("ListAvailableMethods", ex);
            }
        }

        /// <summary>
        /// The requested parameter names arrive as one string. When the request omits them, null is
        /// passed, and __GetParameters decides what that means.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse GetParameters(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            String parameterNames = GetParameter(ParameterNames.Parameters, jObject, queryParameters, (String)null);

            return __GetParameters(queryParameters, parameterNames);
        }

        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse GetAllParameters(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            return __GetAllParameters(queryParameters);
        }

        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse ClearParametersCache(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            return __ClearParametersCache(queryParameters);
        }

        /// <summary>
        /// Starts the mobile cache update on a thread-pool task and returns success at once,
        /// without waiting for it to finish. The try/catch covers only reading the flag and
        /// scheduling the task. An exception thrown inside CacheUpdater.Execute is not observed
        /// here and does not change the response. In rollback mode, HandleMethodCall rolls back as
        /// soon as this method returns, regardless of how far the background work has got.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse CacheUpdate(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            try {
                // Defaults to false, so a request that omits the flag asks for an update that is
                // not forced.
                bool forceFullSync = GetParameter(ParameterNames.PARAMETERNAMES_FORCE_FULL_SYNC, jObject, queryParameters, false);

                System.Threading.Tasks.Task.Run(async () => {
                    MobileCacheUpdater.CacheUpdater mobileCacheUpdater = new MobileCacheUpdater.CacheUpdater();
                    await mobileCacheUpdater.Execute(forceFullSync);
                    return;
                });

                return new AbstractMessageHandlerResponse("CacheUpdate", false, true, queryParameters);
            } catch (Exception ex) {
                LOG.Error(ex);
                return new AbstractMessageHandlerResponse("CacheUpdate", ex);
            }
        }
        /// <summary>
        /// Alias of ListAdSources. MethodName is overwritten after the call so the reply reports
        /// "GetAdSources", the name the caller used.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse GetAdSources(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            AbstractMessageHandlerResponse abstractMessageHandlerResponse = ListAdSources(queryParameters, jObject);

            abstractMessageHandlerResponse.MethodName = "GetAdSources";

            return abstractMessageHandlerResponse;
        }

        /// <summary>
        /// Reads nothing from the request; the list comes entirely from the inherited helper.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse ListAdSources(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            return __ListAdSources(queryParameters);
        }
        /// <summary>
        /// Alias of ListCustomerTypes; after the shared call, the returned object is renamed to
        /// "CustomerTypes".
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse CustomerTypes(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            AbstractMessageHandlerResponse abstractMessageHandlerResponse = ListCustomerTypes(queryParameters, jObject);

            abstractMessageHandlerResponse.MethodName = "CustomerTypes";

            return abstractMessageHandlerResponse;
        }
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse ListCustomerTypes(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            return __ListCustomerTypes(queryParameters);
        }

        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse ListCities(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            return __ListCities(queryParameters);
        }
        /// <summary>
        /// Alias of QueryCities, so it accepts the same two spellings of the search arguments; only
        /// the reported MethodName changes.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse FindCities(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            AbstractMessageHandlerResponse abstractMessageHandlerResponse = QueryCities(queryParameters, jObject);

            abstractMessageHandlerResponse.MethodName = "FindCities";

            return abstractMessageHandlerResponse;
        }
        /// <summary>
        /// The main customer's sequence number defaults to 0. The "extended" flag is read from the
        /// require-security key and defaults to true. The extended-data flag list defaults to null,
        /// which leaves __GetBranchesForMain to handle a request that sends no flags.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse GetBranchesForMain(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            int mainCustSeqNum = GetParameter<int>(ParameterNames.PARAMETERNAMES_CUST_SEQNUM, jObject, queryParameters, 0);
            bool extended = GetParameter<bool>(ParameterNames.PARAMETERNAME_REQUIRE_SECURITY, jObject, queryParameters, true);
            List<ExtendedDataFlags> extendedDataFlags = GetParameter<List<ExtendedDataFlags>>(XApiParameterNames.XAPIPARAMETERNAMES_EXTENDED_FLAGS, jObject, queryParameters, null);
            return __GetBranchesForMain(queryParameters, mainCustSeqNum, extended, extendedDataFlags);
        }
        /// <summary>
        /// Accepts two key spellings for each search argument. Example: when neither search-by key
        /// is sent, the first read gives NONE and the second read gives its default NAME. When the
        /// second key is sent explicitly as NONE, the second check turns it into NAME. The search
        /// text falls back from the first key to the second in the same way and ends as an empty
        /// string if both are absent.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse QueryCities(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            SearchBy searchBy = GetParameter<SearchBy>(ParameterNames.PARAMETER_SEARCHBY, jObject, queryParameters, SearchBy.NONE);
            if (searchBy == SearchBy.NONE) {
                searchBy = GetParameter<SearchBy>(ParameterNames.PARAMETERNAMES_SEARCH_BY, jObject, queryParameters, SearchBy.NAME);
            }
            // Covers a caller that sends NONE explicitly under the second key; without this check,
            // NONE would reach __QueryCities.
            if (searchBy == SearchBy.NONE) {
                searchBy = SearchBy.NAME;
            }
            string searchBySearch = GetParameter<string>(ParameterNames.PARAMETER_SEARCHBYSEARCH, jObject, queryParameters, null);
            // A null result, rather than an empty one, shows that the first key was absent. An
            // explicit empty string under the first key therefore stops the fallback.
            if (searchBySearch == null) {
                searchBySearch = GetParameter<string>(ParameterNames.PARAMETERNAMES_SEARCH_BY_SEARCH, jObject, queryParameters, "");
            }
            return __QueryCities(queryParameters, searchBy, searchBySearch);
        }

        /// <summary>
        /// Alias of GetCustomer that only relabels the reply.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse CustomerLookupBySeqNum(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            AbstractMessageHandlerResponse abstractMessageHandlerResponse = GetCustomer(queryParameters, jObject);

            abstractMessageHandlerResponse.MethodName = "CustomerLookupBySeqNum";

            return abstractMessageHandlerResponse;
        }
        /// <summary>
        /// When the sequence-number parameter is absent, 0 is passed through; __GetCustomer decides
        /// how to answer a lookup for 0. Extended flags default to null.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse GetCustomer(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            //Returns a full Extended Customer object
            int cust_seqnum = GetParameter<int>(ParameterNames.PARAMETERNAMES_SEQNUM, jObject, queryParameters, 0);
            List<ExtendedDataFlags> extendedDataFlags = GetParameter<List<ExtendedDataFlags>>(XApiParameterNames.XAPIPARAMETERNAMES_EXTENDED_FLAGS, jObject, queryParameters, null);

            return __GetCustomer(queryParameters, cust_seqnum, extendedDataFlags);
        }

        /// <summary>
        /// QueryCustomers takes no search-text argument, so the name is placed in
        /// queryParameters.QueryString before delegating. This assignment must come first for the
        /// search to see it. An absent name becomes an empty string.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse CustomerLookupByName(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            queryParameters.QueryString = GetParameter<string>(ParameterNames.PARAMETERNAMES_CUST_NAME, jObject, queryParameters, "");
            AbstractMessageHandlerResponse abstractMessageHandlerResponse = QueryCustomers(queryParameters, jObject);

            abstractMessageHandlerResponse.MethodName = "CustomerLookupByName";

            return abstractMessageHandlerResponse;
        }
        /// <summary>
        /// Same path as the name lookup, but the phone number is written into
        /// queryParameters.QueryString before QueryCustomers runs; an absent number becomes an
        /// empty string.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse CustomerLookupByPhone(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            queryParameters.QueryString = GetParameter<string>(ParameterNames.XAPIPARAMETERNAMES_PHONE_NUMBER, jObject, queryParameters, "");
            AbstractMessageHandlerResponse abstractMessageHandlerResponse = QueryCustomers(queryParameters, jObject);

            abstractMessageHandlerResponse.MethodName = "CustomerLookupByPhone";

            return abstractMessageHandlerResponse;
        }
        /// <summary>
        /// Unlike the name and phone lookups, this sets no QueryString. QueryCustomers works with
        /// whatever queryParameters already holds, plus the visibility flags it adds itself.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse AdvancedCustomerLookup(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            AbstractMessageHandlerResponse abstractMessageHandlerResponse = QueryCustomers(queryParameters, jObject);

            abstractMessageHandlerResponse.MethodName = "AdvancedCustomerLookup";

            return abstractMessageHandlerResponse;
        }
        /// <summary>
        /// Another relabelling alias of QueryCustomers; the search behaviour is identical to
        /// AdvancedCustomerLookup.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse FindCustomers(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            AbstractMessageHandlerResponse abstractMessageHandlerResponse = QueryCustomers(queryParameters, jObject);

            abstractMessageHandlerResponse.MethodName = "FindCustomers";

            return abstractMessageHandlerResponse;
        }
        /// <summary>
        /// Adds visibility flags to queryParameters before delegating. With the advanced-search
        /// flag set, customers and prospects are both forced on, and the no-phone-or-address flag
        /// is not added at all. Otherwise each of the three flags is read from a list of two
        /// accepted key names and defaults to false. Example: a plain request with no flags adds
        /// all three as false.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse QueryCustomers(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            if (GetParameter<bool>(ParameterNames.NEW_API_SEARCH_ADVANCED, jObject, queryParameters, false)) {
                queryParameters.AddParameter(ParameterNames.PARAMETERNAMES_SHOW_CUSTOMERS, true);
                queryParameters.AddParameter(ParameterNames.PARAMETERNAMES_SHOW_PROSPECTS, true);
            } else {
                queryParameters.AddParameter(ParameterNames.PARAMETERNAMES_SHOW_CUSTOMERS_WITH_NO_PHONE_OR_ADDRESS, GetParameter<bool>(new List<ParameterNames>() { ParameterNames.PARAMETERNAMES_SHOW_CUSTOMERS_WITH_NO_PHONE_OR_ADDRESS, ParameterNames.PARAMETERNAMES_CUST_NUMORPHONE_YNU }, jObject, queryParameters, false));
                queryParameters.AddParameter(ParameterNames.PARAMETERNAMES_SHOW_CUSTOMERS, GetParameter<bool>(new List<ParameterNames>() { ParameterNames.PARAMETERNAMES_SHOW_CUSTOMERS, ParameterNames.PARAMETERNAMES_CUSTOMER_NUM_YNU }, jObject, queryParameters, false));
                queryParameters.AddParameter(ParameterNames.PARAMETERNAMES_SHOW_PROSPECTS, GetParameter<bool>(new List<ParameterNames>() { ParameterNames.PARAMETERNAMES_SHOW_PROSPECTS, ParameterNames.PARAMETERNAMES_CUST_PHONE_YNU }, jObject, queryParameters, false));
            }
            // Added on both paths and defaults to false. It goes into queryParameters rather than
            // being passed as an argument, like the flags above.
            queryParameters.AddParameter(ParameterNames.PARAMETERNAMES_PERSONS_OR_COMPANY, GetParameter(ParameterNames.PARAMETERNAMES_PERSONS_OR_COMPANY, jObject, queryParameters, false));
            List<ExtendedDataFlags> extendedDataFlags = GetParameter<List<ExtendedDataFlags>>(XApiParameterNames.XAPIPARAMETERNAMES_EXTENDED_FLAGS, jObject, queryParameters, null);
            return __QueryCustomers(queryParameters, extendedDataFlags);
        }
        /// <summary>
        /// Alias of SaveCustomer; the returned object is relabelled "GenerateCustomer" for the
        /// caller.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse GenerateCustomer(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            AbstractMessageHandlerResponse abstractMessageHandlerResponse = SaveCustomer(queryParameters, jObject);

            abstractMessageHandlerResponse.MethodName = "GenerateCustomer";

            return abstractMessageHandlerResponse;
        }
        /// <summary>
        /// The whole customer arrives as one JSON value, deserialized into LegacyCustomer. If it is
        /// absent, null is passed to __SaveCustomer.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse SaveCustomer(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            LegacyCustomer legacyCustomer = GetParameter<LegacyCustomer>(ParameterNames.XAPIPARAMETERNAMES_SAVE_CUSTOMER, jObject, queryParameters, null);
            return __SaveCustomer(queryParameters, legacyCustomer);
        }

        /// <summary>
        /// Alias of ListLocations that renames the reply to "GetLocations".
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse GetLocations(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            AbstractMessageHandlerResponse abstractMessageHandlerResponse = ListLocations(queryParameters, jObject);

            abstractMessageHandlerResponse.MethodName = "GetLocations";

            return abstractMessageHandlerResponse;
        }
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse ListLocations(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            return __ListLocations(queryParameters);
        }
        /// <summary>
        /// Alias of ListPromotions that renames the reply to "GetPromotions".
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse GetPromotions(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            AbstractMessageHandlerResponse abstractMessageHandlerResponse = ListPromotions(queryParameters, jObject);

            abstractMessageHandlerResponse.MethodName = "GetPromotions";

            return abstractMessageHandlerResponse;
        }
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse ListPromotions(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            return __ListPromotions(queryParameters);
        }
        /// <summary>
        /// Alias of ListUpTypes, relabelled so the caller sees "GetUpTypes".
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse GetUpTypes(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            AbstractMessageHandlerResponse response = ListUpTypes(queryParameters, jObject);
            response.MethodName = "GetUpTypes";
            return response;
        }
        /// <summary>
        /// includeSalespersonCodes is read from the require-security key and defaults to true when
        /// the request omits it.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse ListUpTypes(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            Boolean includeSalespersonCodes = GetParameter<bool>(ParameterNames.PARAMETERNAME_REQUIRE_SECURITY, jObject, queryParameters, true);
            return __ListUpTypes(queryParameters, includeSalespersonCodes);
        }
        /// <summary>
        /// When the up sequence number is missing, 0 is passed; the extended flags default to null,
        /// as in the other single-record lookups.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse GetUp(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            //Returns a full Extended CMM Up object.
            int up_seqnum = GetParameter<int>(ParameterNames.CMM_UP_SEQNUM, jObject, queryParameters, 0);

            List<ExtendedDataFlags> extendedDataFlags = GetParameter<List<ExtendedDataFlags>>(XApiParameterNames.XAPIPARAMETERNAMES_EXTENDED_FLAGS, jObject, queryParameters, null);
            return __GetUp(queryParameters, up_seqnum, extendedDataFlags);
        }

        /// <summary>
        /// Alias of QueryUps; the filtering is unchanged and only the reply is relabelled.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse FindUps(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            AbstractMessageHandlerResponse response = QueryUps(queryParameters, jObject);
            response.MethodName = "FindUps";
            return response;
        }
        /// <summary>
        /// __QueryUps receives only queryParameters and the flag list, so each filter is first
        /// copied into queryParameters, with defaults when the request omits it. The defaults are:
        /// all branches shown, every status, both completed states, and null start and end dates.
        /// Unlike most handlers here, extended flags default to an empty list rather than null.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse QueryUps(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            CopyToQueryParameters<string>(ParameterNames.PARAMETERNAMES_BRANCH, jObject, queryParameters, null);
            CopyToQueryParameters<bool>(ParameterNames.PARAMETERNAMES_SHOW_ALL_BRANCHES, jObject, queryParameters, true);
            CopyToQueryParameters<Status>(ParameterNames.PARAMETERNAMES_STATUS, jObject, queryParameters, Status.ALL);
            CopyToQueryParameters<UpCompleted>(ParameterNames.PARAMETERNAMES_COMPLETED, jObject, queryParameters, UpCompleted.ALL);
            CopyToQueryParameters<Date>(ParameterNames.PARAMETERNAMES_START_DATE, jObject, queryParameters, null);
            CopyToQueryParameters<Date>(ParameterNames.PARAMETERNAMES_END_DATE, jObject, queryParameters, null);
            List<ExtendedDataFlags> extendedDataFlags = GetParameter<List<ExtendedDataFlags>>(XApiParameterNames.XAPIPARAMETERNAMES_EXTENDED_FLAGS, jObject, queryParameters, new List<ExtendedDataFlags>());

            return __QueryUps(queryParameters, extendedDataFlags);
        }

        /// <summary>
        /// One request carries the up, an optional order and an optional product list. Each part
        /// that is missing is passed to __SaveUp as null.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse SaveUp(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            Up up = GetParameter<Up>(XApiParameterNames.XAPIPARAMETERNAMES_UPS, jObject, queryParameters, null);
            LegacyOrder legacyOrder = GetParameter<LegacyOrder>(ParameterNames.PARAMETERNAME_ORDER, jObject, queryParameters, null);
            List<Product> products = GetParameter<List<Product>>(XApiParameterNames.XAPIPARAMETERNAMES_PRODUCTS, jObject, queryParameters, null);

            return __SaveUp(queryParameters, up, legacyOrder, products);
        }
        /// <summary>
        /// Security filtering defaults to on: requireSecurity is true unless the request sends
        /// false.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse ListRemarkTypes(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            Boolean requireSecurity = GetParameter<bool>(ParameterNames.PARAMETERNAME_REQUIRE_SECURITY, jObject, queryParameters, true);

            return __ListRemarkTypes(queryParameters, requireSecurity);
        }
        /// <summary>
        /// Reads the remark's fields one by one. Viewing rights default to PUBLIC, the source flag
        /// to enum value 0 and the customer to 0. The "permanent" value is read from the
        /// show-all-branches key and defaults to true; "one time" defaults to false.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse CreateRemark(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            ViewingRights viewingRights = GetParameter<ViewingRights>(ParameterNames.PARAMETERNAMES_VIEWING_RIGHTS, jObject, queryParameters, ViewingRights.PUBLIC);
            SourceDestinationTable sourceFlag = GetParameter<SourceDestinationTable>(ParameterNames.PARAMETERNAMES_SOURCE_FLAG, jObject, queryParameters, 0);
            int cust_seqnum = GetParameter<int>(ParameterNames.PARAMETERNAMES_SEQNUM, jObject, queryParameters, 0);
            bool onetime = GetParameter<bool>(ParameterNames.CMM_REMARK_ONE_TIME, jObject, queryParameters, false);
            string remark = GetParameter<string>(ParameterNames.CMM_REMARK_REMARK, jObject, queryParameters, "");
            bool permanent = GetParameter<bool>(ParameterNames.PARAMETERNAMES_SHOW_ALL_BRANCHES, jObject, queryParameters, true);
            string type_cust_remark = GetParameter<string>(ParameterNames.CMM_REMARK_TYPE_CUST_REMARK, jObject, queryParameters, "");

            return __CreateRemark(queryParameters, viewingRights, sourceFlag, cust_seqnum, onetime, remark, permanent, type_cust_remark);
        }
        /// <summary>
        /// The whole Remark object is deserialized from the remark-type key; if that key is absent,
        /// null is passed to __UpdateRemark.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse UpdateRemark(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            Remark remark = GetParameter<Remark>(ParameterNames.CMM_REMARK_TYPE_CUST_REMARK, jObject, queryParameters, null);
            return __UpdateRemark(queryParameters, remark);
        }
        /// <summary>
        /// The remark to delete is named by the generic sequence-number key; 0 is passed when it is
        /// absent.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse DeleteRemark(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            int remark_seqnum = GetParameter<int>(ParameterNames.PARAMETERNAMES_SEQNUM, jObject, queryParameters, 0);
            return __DeleteRemark(queryParameters, remark_seqnum);
        }

        /// <summary>
        /// requireSecurity defaults to true, as in the other list handlers.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse ListAppointmentTypes(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            Boolean requireSecurity = GetParameter<bool>(ParameterNames.PARAMETERNAME_REQUIRE_SECURITY, jObject, queryParameters, true);

            return __ListAppointmentTypes(queryParameters, requireSecurity);
        }
        /// <summary>
        /// The appointment sequence number defaults to 0 and the extended flags to null when the
        /// request omits them.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse GetAppointment(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            //Returns a full Extended CMM Appointment object
            int appt_seqnum = GetParameter<int>(ParameterNames.XAPIPARAMETERNAMES_APPOINTMENT_SEQNUM, jObject, queryParameters, 0);
            List<ExtendedDataFlags> extendedDataFlags = GetParameter<List<ExtendedDataFlags>>(XApiParameterNames.XAPIPARAMETERNAMES_EXTENDED_FLAGS, jObject, queryParameters, null);

            return __GetAppointment(queryParameters, appt_seqnum, extendedDataFlags);
        }
        /// <summary>
        /// The customer defaults to 0 and both date bounds to null. The values are passed
        /// positionally, start date before end date.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse GetAppointmentsForCustomer(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            //Returns a full Extended CMM Appointment object
            int custSeqNum = GetParameter<int>(ParameterNames.PARAMETERNAMES_CUST_SEQNUM, jObject, queryParameters, 0);
            Date startDate = GetParameter<Date>(ParameterNames.PARAMETERNAMES_START_DATE, jObject, queryParameters, null);
            Date endDate = GetParameter<Date>(ParameterNames.PARAMETERNAMES_END_DATE, jObject, queryParameters, null);
            List<ExtendedDataFlags> extendedDataFlags = GetParameter<List<ExtendedDataFlags>>(XApiParameterNames.XAPIPARAMETERNAMES_EXTENDED_FLAGS, jObject, queryParameters, null);

            return __GetAppointmentsForCustomer(queryParameters, custSeqNum, startDate, endDate, extendedDataFlags);
        }

        /// <summary>
        /// Follows the QueryUps pattern: filters are copied into queryParameters first.
        /// Differences: completion uses the Completed enum, there is no show-all-branches copy, and
        /// extended flags default to null.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse QueryAppointments(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            List<ExtendedDataFlags> extendedDataFlags = GetParameter<List<ExtendedDataFlags>>(XApiParameterNames.XAPIPARAMETERNAMES_EXTENDED_FLAGS, jObject, queryParameters, null);

            CopyToQueryParameters<string>(ParameterNames.PARAMETERNAMES_BRANCH, jObject, queryParameters, null);
            CopyToQueryParameters<Status>(ParameterNames.PARAMETERNAMES_STATUS, jObject, queryParameters, Status.ALL);
            CopyToQueryParameters<Completed>(ParameterNames.PARAMETERNAMES_COMPLETED, jObject, queryParameters, Completed.ALL);
            CopyToQueryParameters<Date>(ParameterNames.PARAMETERNAMES_START_DATE, jObject, queryParameters, null);
            CopyToQueryParameters<Date>(ParameterNames.PARAMETERNAMES_END_DATE, jObject, queryParameters, null);

            return __QueryAppointments(queryParameters, extendedDataFlags);
        }
        /// <summary>
        /// The Appointment object is deserialized from the appointment sequence-number key; null is
        /// passed when it is absent.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse SaveAppointment(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            Appointment appt = GetParameter<Appointment>(ParameterNames.CMM_APPT_SEQNUM, jObject, queryParameters, null);

            return __SaveAppointment(queryParameters, appt);
        }
        /// <summary>
        /// requireSecurity defaults to true when not supplied.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse ListTaskTypes(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            Boolean requireSecurity = GetParameter<bool>(ParameterNames.PARAMETERNAME_REQUIRE_SECURITY, jObject, queryParameters, true);

            return __ListTaskTypes(queryParameters, requireSecurity);
        }
        /// <summary>
        /// The task sequence number defaults to 0 and the extended flags to null.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse GetTask(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            //Returns a full Extended CMM Task object"
            int task_seqnum = GetParameter<int>(ParameterNames.XAPIPARAMETERNAMES_TASK_SEQNUM, jObject, queryParameters, 0);
            List<ExtendedDataFlags> extendedDataFlags = GetParameter<List<ExtendedDataFlags>>(XApiParameterNames.XAPIPARAMETERNAMES_EXTENDED_FLAGS, jObject, queryParameters, null);

            return __GetTask(queryParameters, task_seqnum, extendedDataFlags);
        }
        /// <summary>
        /// The customer defaults to 0 and both dates to null; start comes before end in the call.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse GetTasksForCustomer(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            //Returns a full Extended CMM Task object 
            int cust_seqnum = GetParameter<int>(ParameterNames.PARAMETERNAMES_CUST_SEQNUM, jObject, queryParameters, 0);
            Date startDate = GetParameter<Date>(ParameterNames.PARAMETERNAMES_START_DATE, jObject, queryParameters, null);
            Date endDate = GetParameter<Date>(ParameterNames.PARAMETERNAMES_END_DATE, jObject, queryParameters, null);
            List<ExtendedDataFlags> extendedDataFlags = GetParameter<List<ExtendedDataFlags>>(XApiParameterNames.XAPIPARAMETERNAMES_EXTENDED_FLAGS, jObject, queryParameters, null);

            return __GetTasksForCustomer(queryParameters, cust_seqnum, startDate, endDate, extendedDataFlags);
        }

        /// <summary>
        /// The same filter set and defaults as QueryAppointments, copied into queryParameters
        /// before __QueryTasks runs.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse QueryTasks(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            List<ExtendedDataFlags> extendedDataFlags = GetParameter<List<ExtendedDataFlags>>(XApiParameterNames.XAPIPARAMETERNAMES_EXTENDED_FLAGS, jObject, queryParameters, null);

            CopyToQueryParameters<string>(ParameterNames.PARAMETERNAMES_BRANCH, jObject, queryParameters, null);
            CopyToQueryParameters<Status>(ParameterNames.PARAMETERNAMES_STATUS, jObject, queryParameters, Status.ALL);
            CopyToQueryParameters<Completed>(ParameterNames.PARAMETERNAMES_COMPLETED, jObject, queryParameters, Completed.ALL);
            CopyToQueryParameters<Date>(ParameterNames.PARAMETERNAMES_START_DATE, jObject, queryParameters, null);
            CopyToQueryParameters<Date>(ParameterNames.PARAMETERNAMES_END_DATE, jObject, queryParameters, null);
            return __QueryTasks(queryParameters, extendedDataFlags);
        }

        /// <summary>
        /// The Task object is deserialized from the task sequence-number key; null is passed when
        /// it is absent.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse SaveTask(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            Rfms.Core.Api.CMM.Task task = GetParameter<Rfms.Core.Api.CMM.Task>(ParameterNames.CMM_TASK_SEQNUM, jObject, queryParameters, null);

            return __SaveTask(queryParameters, task);
        }
        /// <summary>
        /// Calls __ListProductCodes directly with a fixed PRODUCT type instead of going through
        /// ListProductCodes, so any product type in the request is ignored.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse GetProductCodes(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            AbstractMessageHandlerResponse abstractMessageHandlerResponse = __ListProductCodes(queryParameters, ProductType.PRODUCT);

            abstractMessageHandlerResponse.MethodName = "GetProductCodes";

            return abstractMessageHandlerResponse;
        }
        /// <summary>
        /// Same shortcut as GetProductCodes, fixed to the INVENTORY type; no request value can
        /// change it.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse GetInventoryCodes(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            AbstractMessageHandlerResponse abstractMessageHandlerResponse = __ListProductCodes(queryParameters, ProductType.INVENTORY);

            abstractMessageHandlerResponse.MethodName = "GetInventoryCodes";

            return abstractMessageHandlerResponse;
        }
        /// <summary>
        /// Same shortcut again, fixed to the SERVICE type.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse GetServiceCodes(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            AbstractMessageHandlerResponse abstractMessageHandlerResponse = __ListProductCodes(queryParameters, ProductType.SERVICE);

            abstractMessageHandlerResponse.MethodName = "GetServiceCodes";

            return abstractMessageHandlerResponse;
        }
        /// <summary>
        /// The only product-code handler that honours a type sent in the request; when absent, enum
        /// value 0 is used.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse ListProductCodes(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            ProductType productType = GetParameter<ProductType>(ParameterNames.PARAMETERNAME_PRODUCT_TYPE, jObject, queryParameters, 0);

            return __ListProductCodes(queryParameters, productType);
        }

        /// <summary>
        /// Reads nothing from the request and always passes true to the helper.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse QueryProductsAndColors(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            return __QueryProductsAndColors(queryParameters, true);
        }
        /// <summary>
        /// Also reached from FindInventory after that handler has loaded queryParameters with a
        /// category and search tokens. The services-only flag defaults to false.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse QueryProducts(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            bool isServicesOnly = GetParameter(ParameterNames.PARAMETERNAMES_SERVICES_ONLY, jObject, queryParameters, false);
            return __QueryProducts(queryParameters, isServicesOnly);
        }
        /// <summary>
        /// Turns separate item fields into search input and then runs QueryProducts. The category
        /// is forced to "inventory". The item number and description are added as tokens only when
        /// non-empty, so an empty field adds no blank token. Example: item number "A1" with no
        /// description adds exactly one token. The vendor code is added only when present, the
        /// keyword flag is always added (default true), and the reply keeps QueryProducts' method
        /// name.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse FindInventory(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            queryParameters.Category = "inventory";

            string itemNumber = GetParameter<string>(ParameterNames.PARAMETERNAMES_ITEM_NUMBER, jObject, queryParameters, null);
            // The description is read from the color-code key.
            string itemDescription = GetParameter<string>(ParameterNames.PARAMETERNAMES_COLOR_CODE, jObject, queryParameters, null);
            string vendorProductCode = GetParameter<string>(ParameterNames.PARAMETERNAMES_VENDOR_PROD_CODE, jObject, queryParameters, null);
            bool isKeyWordSearch = GetParameter<bool>(ParameterNames.XAPIPARAMETERNAMES_KEY_WORD_SEARCH, jObject, queryParameters, true);

            if (itemNumber != null && itemNumber.Length > 0) {
                queryParameters.QueryStringTokens.Add(itemNumber);
            }
            if (itemDescription != null && itemDescription.Length > 0) {
                queryParameters.QueryStringTokens.Add(itemDescription);
            }
            if (vendorProductCode != null && vendorProductCode.Length > 0) {
                queryParameters.AddParameter(ParameterNames.PARAMETERNAMES_VENDOR_PROD_CODE, vendorProductCode);
            }

            queryParameters.AddParameter(ParameterNames.XAPIPARAMETERNAMES_KEY_WORD_SEARCH, isKeyWordSearch);

            return QueryProducts(queryParameters, jObject);
        }
        /// <summary>
        /// The locked-by value defaults to 0 when the request omits it.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse QueryColors(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            int locked_by = GetParameter<int>(ParameterNames.PARAMETERNAME_LOCKED_BY, jObject, queryParameters, 0);

            return __QueryColors(queryParameters, locked_by);
        }
        /// <summary>
        /// GetProduct and GetService run identical code through GetProductService; only the
        /// MethodName placed on the reply differs.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse GetProduct(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            AbstractMessageHandlerResponse abstractMessageHandlerResponse = GetProductService(queryParameters, jObject);

            abstractMessageHandlerResponse.MethodName = "GetProduct";

            return abstractMessageHandlerResponse;
        }
        /// <summary>
        /// See GetProduct; the only difference is the "GetService" label.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse GetService(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            AbstractMessageHandlerResponse abstractMessageHandlerResponse = GetProductService(queryParameters, jObject);

            abstractMessageHandlerResponse.MethodName = "GetService";

            return abstractMessageHandlerResponse;
        }
        /// <summary>
        /// The "extended" flag is read from the services-only key and defaults to false. The
        /// product and color sequence numbers both default to 0.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse GetProductService(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            int seqNum = GetParameter<int>(ParameterNames.PARAMETERNAMES_SEQNUM, jObject, queryParameters, 0);
            int colorSeqNum = GetParameter<int>(ParameterNames.PARAMETERNAMES_COLOR_SEQNUM, jObject, queryParameters, 0);
            bool extended = GetParameter<bool>(ParameterNames.PARAMETERNAMES_SERVICES_ONLY, jObject, queryParameters, false);
            return __GetProductService(queryParameters, seqNum, colorSeqNum, extended);
        }
        /// <summary>
        /// An absent sequence-number list becomes an empty list, not null, so __GetProducts always
        /// receives a list object.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse GetProducts(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            List<int> sequenceNumbers = GetParameter<List<int>>(ParameterNames.PARAMETERNAME_PROD_SEQNUM, jObject, queryParameters, new List<int>());
            bool extended = GetParameter<bool>(ParameterNames.PARAMETERNAMES_SERVICES_ONLY, jObject, queryParameters, false);
            return __GetProducts(queryParameters, sequenceNumbers, extended);
        }
        /// <summary>
        /// Takes the same inputs as GetProducts, with the same defaults, but hands them to
        /// __GetProductsServices.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse GetProductsServices(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            List<int> sequenceNumbers = GetParameter<List<int>>(ParameterNames.PARAMETERNAME_PROD_SEQNUM, jObject, queryParameters, new List<int>());
            bool extended = GetParameter<bool>(ParameterNames.PARAMETERNAMES_SERVICES_ONLY, jObject, queryParameters, false);
            return __GetProductsServices(queryParameters, sequenceNumbers, extended);
        }
        /// <summary>
        /// seqNum comes from the generic sequence key and itemnumber from the seq-number key; both
        /// default to 0. The "extended" flag again comes from the services-only key.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse GetInventory(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            bool showAll = GetParameter<bool>(ParameterNames.PARAMETERNAME_SHOW_ALL, jObject, queryParameters, false);
            int seqNum = GetParameter<int>(ParameterNames.PARAMETERNAMES_SEQNUM, jObject, queryParameters, 0);
            int itemnumber = GetParameter<int>(ParameterNames.PARAMETERNAME_SEQ_NUMBER, jObject, queryParameters, 0);
            bool extended = GetParameter<bool>(ParameterNames.PARAMETERNAMES_SERVICES_ONLY, jObject, queryParameters, false);

            return __GetInventory(queryParameters, showAll, seqNum, itemnumber, extended);
        }
        /// <summary>
        /// The customer number is read as an int from the save-customer key. The username is not a
        /// request argument: it is the static DbLogon.Username that HandleMethodCall set for this
        /// call, which is why that assignment must happen before dispatch.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse GetReferralPrices(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            int cust_seqnum = GetParameter<int>(ParameterNames.XAPIPARAMETERNAMES_SAVE_CUSTOMER, jObject, queryParameters, 0);
            List<ReferralPrice> referralList = GetParameter<List<ReferralPrice>>(XApiParameterNames.XAPIPARAMETERNAMES_PRODUCT_REF_PRICES, jObject, queryParameters, new List<ReferralPrice>());

            return __GetReferralPrices(queryParameters, DbLogon.Username, cust_seqnum, referralList);
        }

        /// <summary>
        /// The pricing date defaults to the current date. The single price sequence number and the
        /// list are both passed; the list defaults to empty.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse GetProductPrices(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            int seq_num = GetParameter<int>(ParameterNames.PARAMETERNAME_PRICE_SEQNUM, jObject, queryParameters, 0);
            int cust_seqnum = GetParameter<int>(ParameterNames.PARAMETERNAMES_CUST_SEQNUM, jObject, queryParameters, 0);
            Date date = GetParameter<Date>(ParameterNames.PARAMETERNAMES_DATE, jObject, queryParameters, Date.Now);
            List<int> seqNumList = GetParameter<List<int>>(ParameterNames.PARAMETERNAMES_PRICE_SEQNUM_LIST, jObject, queryParameters, new List<int>());

            return __GetProductPrices(queryParameters, seq_num, cust_seqnum, date, seqNumList);
        }
        /// <summary>
        /// The serial number defaults to an empty string and the record number to 0.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse UpdateInventorySerialNumber(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            int seq_num = GetParameter<int>(ParameterNames.PARAMETERNAME_SEQ_NUMBER, jObject, queryParameters, 0);
            string stock_number = GetParameter<string>(ParameterNames.PARAMETERNAMES_SERIAL_NUM, jObject, queryParameters, "");

            return __UpdateInventorySerialNumber(queryParameters, seq_num, stock_number);
        }

        /// <summary>
        /// Alias of QueryAvailable, relabelled "GetAvailable".
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse GetAvailable(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            AbstractMessageHandlerResponse response = QueryAvailable(queryParameters, jObject);
            response.MethodName = "GetAvailable";
            return response;
        }
        /// <summary>
        /// itemCode accepts a list of three keys, one of which is the item-number key that is also
        /// read on its own into itemNumber. The ordered quantity defaults to 0.0, and every string
        /// defaults to empty rather than null.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse QueryAvailable(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            String itemCode = GetParameter<String>(
                    new List<ParameterNames>() { ParameterNames.PARAMETERNAMES_ITEM_CODE, ParameterNames.PARAMETERNAMES_ITEM_NUMBER, ParameterNames.PARAMETERNAMES_PRODUCT_CODE },
                    jObject, queryParameters, "");
            String itemNumber = GetParameter<String>(ParameterNames.PARAMETERNAMES_ITEM_NUMBER, jObject, queryParameters, "");
            String colorCode = GetParameter<String>(ParameterNames.PARAMETERNAMES_COLOR_CODE, jObject, queryParameters, "");
            Double ordered = GetParameter<Double>(ParameterNames.PARAMETERNAMES_ORDERED, jObject, queryParameters, 0.0d);

            return __QueryAvailable(queryParameters, itemCode, itemNumber, colorCode, ordered);
        }
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse GetB2BSettings(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            return __GetB2BSettings(queryParameters);
        }
        /// <summary>
        /// A map from int key to bool value; an absent map becomes an empty dictionary.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse SetClearMeasureProductFlag(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            Dictionary<int, bool> clearMeasureMap = GetParameter<Dictionary<int, bool>>(ParameterNames.XAPIPARAMETERNAMES_CLEAR_MEASURE_PRODUCT_FLAG, jObject, queryParameters, new Dictionary<int, bool>());
            return __SetClearMeasureProductFlag(queryParameters, clearMeasureMap);
        }


        /// <summary>
        /// The item number accepts either the item-number key or the generic sequence key; the
        /// color defaults to 0.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse GetProductBundles(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            int itemNumber = GetParameter<int>(new List<ParameterNames>() { ParameterNames.PARAMETERNAMES_ITEM_NUMBER, ParameterNames.PARAMETERNAMES_SEQNUM }, jObject, queryParameters, 0);
            int colorSeqNum = GetParameter<int>(ParameterNames.PARAMETERNAMES_COLOR_SEQNUM, jObject, queryParameters, 0);

            return __GetProductBundles(queryParameters, itemNumber, colorSeqNum);
        }
        /// <summary>
        /// Same inputs and defaults as GetProductBundles, sent to the template helper.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse GetProductTemplates(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            int itemNumber = GetParameter<int>(new List<ParameterNames>() { ParameterNames.PARAMETERNAMES_ITEM_NUMBER, ParameterNames.PARAMETERNAMES_SEQNUM }, jObject, queryParameters, 0);
            int colorSeqNum = GetParameter<int>(ParameterNames.PARAMETERNAMES_COLOR_SEQNUM, jObject, queryParameters, 0);

            return __GetProductTemplates(queryParameters, itemNumber, colorSeqNum);
        }
        /// <summary>
        /// Falls back to the item-code key only when the product code is exactly empty. A
        /// whitespace-only value is passed through unchanged.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse GetProductTemplatesFromProductCode(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            String productCode = GetParameter<String>(ParameterNames.PARAMETERNAMES_PRODUCT_CODE, jObject, queryParameters, "");
            if (productCode == "") {
                productCode = GetParameter<String>(ParameterNames.PARAMETERNAMES_ITEM_CODE, jObject, queryParameters, "");
            }

            return __GetProductTemplatesFromProductCode(queryParameters, productCode);
        }

        /// <summary>
        /// The item number defaults to empty but the color code to null, so the helper receives
        /// different values for a missing color and a missing item.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse QueryProductTemplatesByStyleColor(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            string itemNumber = GetParameter<string>(ParameterNames.PARAMETERNAMES_ITEM_NUMBER, jObject, queryParameters, "");
            string colorCode = GetParameter<string>(ParameterNames.PARAMETERNAMES_COLOR_CODE, jObject, queryParameters, null);

            return __QueryProductTemplatesByStyleColor(queryParameters, itemNumber, colorCode);
        }
        /// <summary>
        /// The template name is read from the customer-name key and defaults to empty.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse QueryProductTemplatesByName(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            string itemDescription = GetParameter<string>(ParameterNames.PARAMETERNAMES_CUST_NAME, jObject, queryParameters, "");

            return __QueryProductTemplatesByName(queryParameters, itemDescription);
        }
        /// <summary>
        /// The order type comes from the inherited GetOrderType. The number comes from either the
        /// order-number or quote-number key and is null when both are absent. The batch sequence
        /// defaults to 0.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse LockOrderQuoteEstimate(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            OrderTypeFlag orderType = GetOrderType(jObject, queryParameters);
            string orderNumber = GetParameter<string>(
                new List<ParameterNames>() { ParameterNames.PARAMETERNAME_ORDER_NUMBER, ParameterNames.PARAMETERNAME_QUOTE_NUMBER },
                jObject, queryParameters, null);

            byte batch_seqnum = GetParameter<byte>(ParameterNames.PARAMETERNAMES_BATCH_SEQNUM, jObject, queryParameters, 0);

            return __LockOrderQuoteEstimate(queryParameters, orderType, orderNumber, batch_seqnum);
        }
        /// <summary>
        /// Maps the is-order flag to ORDER or QUOTE; because the flag defaults to false, an omitted
        /// flag locks a quote. The batch is always 0, and a missing number becomes an empty string
        /// rather than null.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse LockOrder(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            bool invoice = GetParameter<bool>(ParameterNames.PARAMETERNAMES_IS_ORDER, jObject, queryParameters, false);
            string orderNumber = GetParameter<string>(
                new List<ParameterNames>() { ParameterNames.PARAMETERNAME_ORDER_NUMBER, ParameterNames.PARAMETERNAME_QUOTE_NUMBER },
                jObject, queryParameters, "");

            return __LockOrderQuoteEstimate(queryParameters, invoice ? OrderTypeFlag.ORDER : OrderTypeFlag.QUOTE, orderNumber, 0);
        }
        /// <summary>
        /// The lock to release is given as a LegacyLockInfo object; null is passed when the request
        /// has none.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse UnlockOrderQuoteEstimate(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            LegacyLockInfo legacyLockInfo = GetParameter<LegacyLockInfo>(XApiParameterNames.XAPIPARAMETERNAMES_LOCK_INFO, jObject, queryParameters, null);

            return __UnlockOrderQuoteEstimate(queryParameters, legacyLockInfo);
        }
        /// <summary>
        /// Alias that does not relabel the reply, so the caller sees UnlockOrderQuoteEstimate's
        /// name.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse UnlockOrder(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            return UnlockOrderQuoteEstimate(queryParameters, jObject);
        }

        /// <summary>
        /// Reads the same three values as LockOrderQuoteEstimate, with the same defaults, and asks
        /// whether that record is locked.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse IsLocked(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            OrderTypeFlag orderType = GetOrderType(jObject, queryParameters);
            string orderNumber = GetParameter<string>(
                new List<ParameterNames>() { ParameterNames.PARAMETERNAME_ORDER_NUMBER, ParameterNames.PARAMETERNAME_QUOTE_NUMBER },
                jObject, queryParameters, null);

            byte batch_seqnum = GetParameter<byte>(ParameterNames.PARAMETERNAMES_BATCH_SEQNUM, jObject, queryParameters, 0);

            return __IsLocked(queryParameters, orderType, orderNumber, batch_seqnum);
        }
        /// <summary>
        /// Builds a LockEntry from request values. Only the lock type (derived from the order
        /// type), the session id, the order number and the batch number come from the request. The
        /// remaining constructor arguments are fixed empty strings, null, zero or true.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse OwnLock(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            OrderTypeFlag orderType = GetOrderType(jObject, queryParameters);
            string orderNumber = GetParameter<string>(
                new List<ParameterNames>() { ParameterNames.PARAMETERNAME_ORDER_NUMBER, ParameterNames.PARAMETERNAME_QUOTE_NUMBER },
                jObject, queryParameters, null);

            byte batch_seqnum = GetParameter<byte>(ParameterNames.PARAMETERNAMES_BATCH_SEQNUM, jObject, queryParameters, 0);
            string sessionId = GetParameter<string>(ParameterNames.XAPIPARAMETERNAMES_SESSION_ID, jObject, queryParameters, "");

            LegacyLockInfo legacyLockInfo = new LegacyLockInfo(
                    new LockEntry(
                            OrderTypeFlagHelper.GetLockType(orderType), "", null, 0, sessionId, "", true, orderNumber, batch_seqnum, "")
                );

            return __OwnLock(queryParameters, legacyLockInfo);

        }
        /// <summary>
        /// requireSecurity defaults to true.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse ListSalespersons(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            Boolean requireSecurity = GetParameter<bool>(ParameterNames.PARAMETERNAME_REQUIRE_SECURITY, jObject, queryParameters, true);

            return __ListSalespersons(queryParameters, requireSecurity);
        }
        /// <summary>
        /// requireSecurity defaults to true, as in ListSalespersons; only the helper differs.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse ListSalespersonsOnly(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            Boolean requireSecurity = GetParameter<bool>(ParameterNames.PARAMETERNAME_REQUIRE_SECURITY, jObject, queryParameters, true);

            return __ListSalespersonsOnly(queryParameters, requireSecurity);
        }
        /// <summary>
        /// requireSecurity defaults to true.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse ListUserOrderTypes(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            Boolean requireSecurity = GetParameter<bool>(ParameterNames.PARAMETERNAME_REQUIRE_SECURITY, jObject, queryParameters, true);

            return __ListUserOrderTypes(queryParameters, requireSecurity);
        }
        /// <summary>
        /// requireSecurity defaults to true.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse ListContractTypes(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            Boolean requireSecurity = GetParameter<bool>(ParameterNames.PARAMETERNAME_REQUIRE_SECURITY, jObject, queryParameters, true);

            return __ListContractTypes(queryParameters, requireSecurity);
        }
        /// <summary>
        /// requireSecurity defaults to true.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse ListServiceTypes(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            Boolean requireSecurity = GetParameter<bool>(ParameterNames.PARAMETERNAME_REQUIRE_SECURITY, jObject, queryParameters, true);

            return __ListServiceTypes(queryParameters, requireSecurity);
        }

        /// <summary>
        /// Alias of ListLineGroups, relabelled "GetLineGroups".
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse GetLineGroups(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            AbstractMessageHandlerResponse abstractMessageHandlerResponse = ListLineGroups(queryParameters, jObject);

            abstractMessageHandlerResponse.MethodName = "GetLineGroups";

            return abstractMessageHandlerResponse;
        }
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse ListAreas(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            return __ListAreas(queryParameters);
        }
        /// <summary>
        /// requireSecurity defaults to true.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse ListLineGroups(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            Boolean requireSecurity = GetParameter<bool>(ParameterNames.PARAMETERNAME_REQUIRE_SECURITY, jObject, queryParameters, true);

            return __ListLineGroups(queryParameters, requireSecurity);
        }
        /// <summary>
        /// Only the order type is read, through GetOrderType.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse GetOrderTemplate(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            OrderTypeFlag orderType = GetOrderType(jObject, queryParameters);

            return __GetOrderTemplate(queryParameters, orderType);
        }
        /// <summary>
        /// The number is accepted under either the order-number or the quote-number key and
        /// defaults to empty. Including non-order lines defaults to false.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse GetOrder(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            string orderNumber = GetParameter<string>(new List<ParameterNames>() {
                    ParameterNames.PARAMETERNAMES_ORDER_NUMBER, ParameterNames.PARAMETERNAMES_QUOTE_NUMBER
                }, jObject, queryParameters, "");
            OrderTypeFlag orderType = GetOrderType(jObject, queryParameters);
            bool insertNonOrderLines = GetParameter<bool>(ParameterNames.PARAMETERNAME_GET_LINE, jObject, queryParameters, false);

            return __GetOrder(queryParameters, orderType, orderNumber, insertNonOrderLines);
        }
        /// <summary>
        /// The branch is read from the same username-options key that HandleMethodCall uses to set
        /// DbLogon.Username. The order and the product list each default to null.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse SaveOrder(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            string branch = GetParameter<string>(ParameterNames.RFMSAPI_OPTIONS_USERNAME, jObject, queryParameters, "");
            LegacyOrder legacyOrder = GetParameter<LegacyOrder>(ParameterNames.PARAMETERNAME_ORDER, jObject, queryParameters, null);
            List<Product> products = GetParameter<List<Product>>(XApiParameterNames.XAPIPARAMETERNAMES_PRODUCTS, jObject, queryParameters, null);
            return __SaveOrder(branch, queryParameters, legacyOrder, products);
        }
        /// <summary>
        /// Only the order object is read; null is passed when it is absent.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse SaveNotesOnOrder(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            LegacyOrder legacyOrder = GetParameter<LegacyOrder>(ParameterNames.PARAMETERNAME_ORDER, jObject, queryParameters, null);
            return __SaveNotesOnOrder(queryParameters, legacyOrder);
        }
        /// <summary>
        /// quote_number accepts a list headed by the quote key, while orderNumber is read
        /// separately from the order-number key; both default to null. Cloning defaults to true,
        /// line status to NONORDER, and the clear-measure map to empty.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse ExportQuote(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            LegacyLockInfo legacyLockInfo = GetParameter<LegacyLockInfo>(XApiParameterNames.XAPIPARAMETERNAMES_LOCK_INFO, jObject, queryParameters, null);
            string quote_number = GetParameter<string>(new List<ParameterNames>() { ParameterNames.PARAMETERNAME_QUOTE_NUMBER, ParameterNames.PARAMETERNAME_ORDER_NUMBER }, jObject, queryParameters, null);
            string orderNumber = GetParameter<string>(ParameterNames.PARAMETERNAMES_ORDER_NUMBER, jObject, queryParameters, null);

            Boolean clone_quote = GetParameter<bool>(ParameterNames.PARAMETERNAME_CLONE_QUOTE, jObject, queryParameters, true);
            OrderLineStatus orderLineStatus = GetParameter<OrderLineStatus>(ParameterNames.PARAMETERNAMES_ORDER_LINE_STATUS, jObject, queryParameters, OrderLineStatus.NONORDER);
            Dictionary<int, Boolean> clearMeasureMap = GetParameter<Dictionary<int, Boolean>>(ParameterNames.XAPIPARAMETERNAMES_CLEAR_MEASURE_PRODUCT_FLAG, jObject, queryParameters, new Dictionary<int, bool>());

            return __ExportQuote(queryParameters, legacyLockInfo, quote_number, clone_quote, orderLineStatus, clearMeasureMap, orderNumber);

        }

        /// <summary>
        /// The order is read as a raw JSON string rather than as a LegacyOrder, unlike in
        /// SaveOrder, so parsing is left to __AppendLinesToOrder. Line status defaults to NONORDER.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse AppendLinesToOrder(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            string orderNumber = GetParameter<string>(ParameterNames.PARAMETERNAMES_ORDER_NUMBER, jObject, queryParameters, null);
            string legacyOrderJson = GetParameter<string>(ParameterNames.PARAMETERNAME_ORDER, jObject, queryParameters, null);
            OrderLineStatus orderLineStatus = GetParameter<OrderLineStatus>(ParameterNames.PARAMETERNAMES_ORDER_LINE_STATUS, jObject, queryParameters, OrderLineStatus.NONORDER);

            return __AppendLinesToOrder(queryParameters, legacyOrderJson, orderNumber, orderLineStatus);
        }
        /// <summary>
        /// The child and parent quotes are each named by one of two alternative keys; the numbers
        /// default to empty and their locks to null.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse RelateQuotes(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            string childQuoteNumber = GetParameter<string>(new List<ParameterNames>() { ParameterNames.PARAMETERNAMES_COPY_QUOTE, ParameterNames.PARAMETERNAMES_CHILD_QUOTE }, jObject, queryParameters, "");
            string parentQuoteNumber = GetParameter<string>(new List<ParameterNames>() { ParameterNames.PARAMETERNAMES_QUOTE_NUMBER, ParameterNames.PARAMETERNAMES_WAS_QUOTE }, jObject, queryParameters, "");
            LegacyLockInfo childQuoteLock = GetParameter<LegacyLockInfo>(new List<ParameterNames>() { ParameterNames.PARAMETERNAMES_COPY_QUOTE_LOCK, ParameterNames.PARAMETERNAMES_CHILD_QUOTE_LOCK }, jObject, queryParameters, null);
            LegacyLockInfo parentQuoteLock = GetParameter<LegacyLockInfo>(new List<ParameterNames>() { ParameterNames.PARAMETERNAMES_QUOTE_LOCK, ParameterNames.PARAMETERNAMES_WAS_QUOTE_LOCK }, jObject, queryParameters, null);

            return __RelateQuotes(queryParameters, childQuoteNumber, parentQuoteNumber, childQuoteLock, parentQuoteLock);
        }
        /// <summary>
        /// Here the order number is an int taken from the generic sequence key, unlike the string
        /// numbers most order handlers read.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse GetOrderQuoteBidHistory(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            OrderTypeFlag orderType = GetOrderType(jObject, queryParameters);
            int orderNumber = GetParameter<int>(ParameterNames.PARAMETERNAMES_SEQNUM, jObject, queryParameters, 0);

            return __GetOrderQuoteBidHistory(queryParameters, orderType, orderNumber);
        }

        /// <summary>
        /// The int order number defaults to 0 when the sequence key is absent.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse GetExportedOrderHistory(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            int orderNumber = GetParameter<int>(ParameterNames.PARAMETERNAMES_SEQNUM, jObject, queryParameters, 0);

            return __GetExportedOrderHistory(queryParameters, orderNumber);
        }

        /// <summary>
        /// Reads the same inputs as GetOrderQuoteBidHistory.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse GetOrderQuoteBidNumber(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            OrderTypeFlag orderType = GetOrderType(jObject, queryParameters);
            int orderNumber = GetParameter<int>(ParameterNames.PARAMETERNAMES_SEQNUM, jObject, queryParameters, 0);

            return __GetOrderQuoteBidNumber(queryParameters, orderType, orderNumber);
        }

        /// <summary>
        /// Reads nothing itself; the query runs on whatever GetQueryParameters placed in
        /// queryParameters.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse QueryOrders(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            return __QueryOrders(queryParameters);
        }
        /// <summary>
        /// Each of the four filters, including the customer sequence number, is read as a string
        /// and added to queryParameters, with a null value when absent.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse QueryOpenQuotes(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            queryParameters.AddParameter(ParameterNames.PARAMETERNAMES_IS_EVENT_TIME, GetParameter<string>(ParameterNames.PARAMETERNAMES_IS_EVENT_TIME, jObject, queryParameters, null));
            queryParameters.AddParameter(ParameterNames.PARAMETERNAMES_START_DATE, GetParameter<string>(ParameterNames.PARAMETERNAMES_START_DATE, jObject, queryParameters, null));
            queryParameters.AddParameter(ParameterNames.PARAMETERNAMES_END_DATE, GetParameter<string>(ParameterNames.PARAMETERNAMES_END_DATE, jObject, queryParameters, null));
            queryParameters.AddParameter(ParameterNames.PARAMETERNAMES_CUST_SEQNUM, GetParameter<string>(ParameterNames.PARAMETERNAMES_CUST_SEQNUM, jObject, queryParameters, null));

            return __QueryOpenQuotes(queryParameters);
        }

        /// <summary>
        /// Every filter is added to queryParameters. Absent filters take these defaults: both
        /// exported states, both billed states, empty strings for dates and amounts, and null for
        /// customer type and customer.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse QueryLightweightOrders(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            //copy existing request params to our new query
            queryParameters.AddParameter(ParameterNames.PARAMETERNAMES_ORDER_TYPE, GetOrderType(jObject, queryParameters));
            queryParameters.AddParameter(ParameterNames.PARAMETERNAMES_EXPORTED, GetParameter<Exported>(ParameterNames.PARAMETERNAMES_EXPORTED, jObject, queryParameters, Exported.BOTH));
            queryParameters.AddParameter(ParameterNames.PARAMETERNAMES_START_DATE, GetParameter<string>(ParameterNames.PARAMETERNAMES_START_DATE, jObject, queryParameters, ""));
            queryParameters.AddParameter(ParameterNames.PARAMETERNAMES_END_DATE, GetParameter<string>(ParameterNames.PARAMETERNAMES_END_DATE, jObject, queryParameters, ""));
            queryParameters.AddParameter(ParameterNames.PARAMETERNAMES_BILLED, GetParameter<Billed>(ParameterNames.PARAMETERNAMES_BILLED, jObject, queryParameters, Billed.BOTH));
            queryParameters.AddParameter(ParameterNames.PARAMETERNAMES_CUST_TYPE, GetParameter<string>(ParameterNames.PARAMETERNAMES_CUST_TYPE, jObject, queryParameters, null));
            queryParameters.AddParameter(ParameterNames.PARAMETERNAMES_MIN_ORDER_AMT, GetParameter<string>(ParameterNames.PARAMETERNAMES_MIN_ORDER_AMT, jObject, queryParameters, ""));
            queryParameters.AddParameter(ParameterNames.PARAMETERNAMES_MAX_ORDER_AMT, GetParameter<string>(ParameterNames.PARAMETERNAMES_MAX_ORDER_AMT, jObject, queryParameters, ""));
            queryParameters.AddParameter(ParameterNames.PARAMETERNAMES_CUST_SEQNUM, GetParameter<string>(ParameterNames.PARAMETERNAMES_CUST_SEQNUM, jObject, queryParameters, null));

            return __QueryLightweightOrders(queryParameters);
        }

        /// <summary>
        /// The customer type is added with an empty-string default before the helper runs.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse GetOpenLightweightOrdersByCustomerType(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            queryParameters.AddParameter(ParameterNames.PARAMETERNAMES_CUST_TYPE, GetParameter<string>(ParameterNames.PARAMETERNAMES_CUST_TYPE, jObject, queryParameters, ""));
            return __GetOpenLightweightOrdersByCustomerType(queryParameters);
        }
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse GetOpenLightweightOrdersBySalesman(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            return __GetOpenLightweightOrdersBySalesman(queryParameters);
        }

        /// <summary>
        /// An absent quote-number list becomes an empty list.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse GetLightweightQuotes(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            List<String> quoteNumberList = GetParameter<List<String>>(XApiParameterNames.XAPIPARAMETERNAMES_QUOTE_NUMBER_LIST, jObject, queryParameters, new List<string>());

            return __GetLightweightQuotes(queryParameters, quoteNumberList);
        }
        /// <summary>
        /// An absent order-number list becomes an empty list.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse GetLightweightOrders(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            List<String> orderNumberList = GetParameter<List<String>>(ParameterNames.PARAMETERNAMES_ORDER_NUMBER_LIST, jObject, queryParameters, new List<string>());

            return __GetLightweightOrders(queryParameters, orderNumberList);
        }
        /// <summary>
        /// The invoice flag starts from the is-order key (default true), but lock info, when
        /// present, overrides it. Example: no is-order value plus lock info whose OrderType is
        /// QUOTE makes invoice false. The order number defaults to empty.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse TotalOrder(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            Boolean invoice = GetParameter<Boolean>(ParameterNames.PARAMETERNAMES_IS_ORDER, jObject, queryParameters, true);
            string orderNumber = GetParameter<string>(ParameterNames.PARAMETERNAME_ORDER_NUMBER, jObject, queryParameters, "");

            LegacyLockInfo legacyLockInfo = GetParameter<LegacyLockInfo>(
                new List<ParameterNames>() { ParameterNames.PARAMETERNAME_LOCK_INFO, XApiParameterNames.XAPIPARAMETERNAMES_LOCK_INFO },
                jObject, queryParameters, null);

            if (legacyLockInfo != null) {
                //Don't make the caller specify both the number and the type -- try and resolve one from the other
                invoice = (legacyLockInfo.OrderType == OrderTypeFlag.ORDER);
            }

            return __TotalOrder(queryParameters, invoice, orderNumber, legacyLockInfo);
        }
        /// <summary>
        /// The order number defaults to empty; the type comes from GetOrderType.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse GetJobCostValues(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            String orderNumber = GetParameter<String>(ParameterNames.PARAMETERNAME_ORDER_NUMBER, jObject, queryParameters, "");
            OrderTypeFlag orderType = GetOrderType(jObject, queryParameters);
            return __GetJobCostValues(queryParameters, orderNumber, orderType);
        }
        /// <summary>
        /// The customer number is read from the supplier key. Site, tax method and the second tax
        /// code all default to empty strings.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse GetTaxMethod(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            int cust_seq_num = GetParameter<int>(ParameterNames.PARAMETERNAMES_SUPPLIER, jObject, queryParameters, 0);
            string siteNumber = GetParameter<string>(ParameterNames.PARAMETERNAMES_SITE_NUMBER, jObject, queryParameters, "");
            string taxMethod = GetParameter<string>(ParameterNames.PARAMETERNAMES_TAX_METHOD, jObject, queryParameters, "");
            string taxCode2 = GetParameter<string>(ParameterNames.PARAMETERNAMES_TAX_CODE2, jObject, queryParameters, "");
            return __GetTaxMethod(queryParameters, cust_seq_num, siteNumber, taxMethod, taxCode2);
        }
        /// <summary>
        /// Only the order is read; null is passed when it is absent.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse CalculateTaxes(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            LegacyOrder legacyOrder = GetParameter<LegacyOrder>(ParameterNames.PARAMETERNAME_ORDER, jObject, queryParameters, null);
            return __CalculateTaxes(queryParameters, legacyOrder);
        }
        /// <summary>
        /// The customer defaults to 0 when not sent.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse CheckHoldStatus(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            int cust_seqnum = GetParameter<int>(ParameterNames.PARAMETERNAMES_CUST_SEQNUM, jObject, queryParameters, 0);
            return __CheckHoldStatus(queryParameters, cust_seqnum);
        }
        /// <summary>
        /// Lock info is accepted under either of two key names, the same pair read by the
        /// inventory, delivery and payment handlers below.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse SwitchNoneGenPo(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            NoneGenPo noneGenPo = GetParameter<NoneGenPo>(XApiParameterNames.XAPIPARAMETERNAMES_NONE_GEN_PO, jObject, queryParameters, null);
            LegacyLockInfo lockInfo = GetParameter<LegacyLockInfo>(
                new List<ParameterNames>() { ParameterNames.PARAMETERNAME_LOCK_INFO, XApiParameterNames.XAPIPARAMETERNAMES_LOCK_INFO },
                jObject, queryParameters, null);

            return __SwitchNoneGenPo(queryParameters, noneGenPo, lockInfo);
        }
        /// <summary>
        /// The reservation object and the lock info both default to null.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse ReserveInventory(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            ReserveInventory reserveInventory = GetParameter<ReserveInventory>(ParameterNames.XAPIPARAMETERNAMES_RESERVE_INVENTORY, jObject, queryParameters, null);
            LegacyLockInfo lockInfo = GetParameter<LegacyLockInfo>(
                new List<ParameterNames>() { ParameterNames.PARAMETERNAME_LOCK_INFO, XApiParameterNames.XAPIPARAMETERNAMES_LOCK_INFO },
                jObject, queryParameters, null);

            return __ReserveInventory(queryParameters, reserveInventory, lockInfo);
        }
        /// <summary>
        /// The cut object and the lock info both default to null.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse CutInventory(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            CutInventory cutInventory = GetParameter<CutInventory>(ParameterNames.XAPIPARAMETERNAMES_CUT_INVENTORY, jObject, queryParameters, null);
            LegacyLockInfo lockInfo = GetParameter<LegacyLockInfo>(
                new List<ParameterNames>() { ParameterNames.PARAMETERNAME_LOCK_INFO, XApiParameterNames.XAPIPARAMETERNAMES_LOCK_INFO },
                jObject, queryParameters, null);

            return __CutInventory(queryParameters, cutInventory, lockInfo);
        }
        /// <summary>
        /// The order number is taken from the lock info rather than from its own parameter, so
        /// requests to this handler must include lock info under one of the two accepted keys.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse DeliverLines(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            LegacyLockInfo lockInfo = GetParameter<LegacyLockInfo>(
               new List<ParameterNames>() { ParameterNames.PARAMETERNAME_LOCK_INFO, XApiParameterNames.XAPIPARAMETERNAMES_LOCK_INFO },
               jObject, queryParameters, null);

            return __DeliverLines(queryParameters, lockInfo.OrderNumber, lockInfo);
        }
        /// <summary>
        /// Lock info plus one sequence number from the seq-number key, defaulting to 0.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse UnReserveInventory(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            LegacyLockInfo lockInfo = GetParameter<LegacyLockInfo>(
               new List<ParameterNames>() { ParameterNames.PARAMETERNAME_LOCK_INFO, XApiParameterNames.XAPIPARAMETERNAMES_LOCK_INFO },
               jObject, queryParameters, null);
            int sequenceNumber = GetParameter<int>(ParameterNames.PARAMETERNAME_SEQ_NUMBER, jObject, queryParameters, 0);
            return __UnReserveInventory(queryParameters, sequenceNumber, lockInfo);
        }
        /// <summary>
        /// Same inputs as UnReserveInventory, with the number named datacolorSeqnum.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse UnCutInventory(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            LegacyLockInfo lockInfo = GetParameter<LegacyLockInfo>(
               new List<ParameterNames>() { ParameterNames.PARAMETERNAME_LOCK_INFO, XApiParameterNames.XAPIPARAMETERNAMES_LOCK_INFO },
               jObject, queryParameters, null);
            int datacolorSeqnum = GetParameter<int>(ParameterNames.PARAMETERNAME_SEQ_NUMBER, jObject, queryParameters, 0);
            return __UnCutInventory(queryParameters, datacolorSeqnum, lockInfo);
        }
        /// <summary>
        /// Same inputs as UnCutInventory.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse UnDeliverLine(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            LegacyLockInfo lockInfo = GetParameter<LegacyLockInfo>(
               new List<ParameterNames>() { ParameterNames.PARAMETERNAME_LOCK_INFO, XApiParameterNames.XAPIPARAMETERNAMES_LOCK_INFO },
               jObject, queryParameters, null);
            int datacolorSeqnum = GetParameter<int>(ParameterNames.PARAMETERNAME_SEQ_NUMBER, jObject, queryParameters, 0);
            return __UnDeliverLine(queryParameters, datacolorSeqnum, lockInfo);
        }
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse QuerySamples(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            return __QuerySamples(queryParameters);
        }
        /// <summary>
        /// The sample order number comes from either of two keys and defaults to empty. The return
        /// date is parsed from a string that is null when absent. The quantity defaults to -1 and
        /// the sequence-number list to empty.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse ReturnSample(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            LegacyLockInfo lockInfo = GetParameter<LegacyLockInfo>(
               new List<ParameterNames>() { ParameterNames.PARAMETERNAME_LOCK_INFO, XApiParameterNames.XAPIPARAMETERNAMES_LOCK_INFO },
               jObject, queryParameters, null);

            String sample_ordnum = GetParameter<String>(
                new List<ParameterNames>() { ParameterNames.PARAMETERNAME_SAMPLE_ORDER_NUMBER, ParameterNames.XAPIPARAMETERNAMES_SAMPLE_ORDER_NUMBER },
                jObject, queryParameters, "");
            int sample_quantity = GetParameter<int>(ParameterNames.XAPIPARAMETERNAMES_SAMPLE_QUANTITY, jObject, queryParameters, -1);
            List<int> sample_inventory_seqnums = GetParameter<List<int>>(ParameterNames.XAPIPARAMETERNAMES_SAMPLE_INVENTORY_SEQ_NUMS, jObject, queryParameters, new List<int>());
            Date return_date = Date.DateFromString(GetParameter<String>(ParameterNames.PARAMETERNAMES_RETURN_DATE, jObject, queryParameters, null));

            // Ensures a non-null list reaches the Add below and the helper.
            if (sample_inventory_seqnums == null) {
                sample_inventory_seqnums = new List<int>();
            }
            // -1 is this handler's absent-value default, so only a quantity the request actually
            // sent is appended to the list passed on.
            if (sample_quantity != -1) {
                sample_inventory_seqnums.Add(sample_quantity);
            }
            return __ReturnSample(queryParameters, lockInfo, sample_ordnum, sample_inventory_seqnums, return_date);
        }
        /// <summary>
        /// The invoice flag is read from the lock-info key and defaults to true; the batch defaults
        /// to 0.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse GetBidProEstimate(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            string bpNumber = GetParameter<string>(ParameterNames.PARAMETERNAMES_BP_NUMBER, jObject, queryParameters, "");
            Byte batchSeqNum = GetParameter<Byte>(ParameterNames.PARAMETERNAMES_BATCH_SEQNUM, jObject, queryParameters, 0);
            Boolean invoice = GetParameter<Boolean>(ParameterNames.PARAMETERNAME_LOCK_INFO, jObject, queryParameters, true);
            return __GetBidProEstimate(queryParameters, bpNumber, batchSeqNum, invoice);
        }
        /// <summary>
        /// Alias of QueryBidProEstimates, relabelled "FindBidProEstimates".
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse FindBidProEstimates(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            AbstractMessageHandlerResponse response = QueryBidProEstimates(queryParameters, jObject);
            response.MethodName = "FindBidProEstimates";
            return response;
        }
        /// <summary>
        /// Adds four filters to queryParameters. Unlike QueryLightweightOrders, the exported filter
        /// defaults to UNEXPORTED; the name and dates default to empty strings.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse QueryBidProEstimates(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            queryParameters.AddParameter(ParameterNames.PARAMETERNAMES_EXPORTED, GetParameter<Exported>(ParameterNames.PARAMETERNAMES_EXPORTED, jObject, queryParameters, Exported.UNEXPORTED));
            queryParameters.AddParameter(ParameterNames.PARAMETERNAMES_CUST_NAME, GetParameter<String>(ParameterNames.PARAMETERNAMES_CUST_NAME, jObject, queryParameters, ""));
            queryParameters.AddParameter(ParameterNames.PARAMETERNAMES_START_DATE, GetParameter<String>(ParameterNames.PARAMETERNAMES_START_DATE, jObject, queryParameters, ""));
            queryParameters.AddParameter(ParameterNames.PARAMETERNAMES_END_DATE, GetParameter<String>(ParameterNames.PARAMETERNAMES_END_DATE, jObject, queryParameters, ""));
            return __QueryBidProEstimates(queryParameters);
        }
        /// <summary>
        /// Alias that does not relabel the reply.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse QueryLightweightEstimates(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            return QueryLightweightBidProEstimates(queryParameters, jObject);
        }
        /// <summary>
        /// Same filters and defaults as QueryBidProEstimates, sent to the lightweight helper.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse QueryLightweightBidProEstimates(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            queryParameters.AddParameter(ParameterNames.PARAMETERNAMES_EXPORTED, GetParameter<Exported>(ParameterNames.PARAMETERNAMES_EXPORTED, jObject, queryParameters, Exported.UNEXPORTED));
            queryParameters.AddParameter(ParameterNames.PARAMETERNAMES_CUST_NAME, GetParameter<String>(ParameterNames.PARAMETERNAMES_CUST_NAME, jObject, queryParameters, ""));
            queryParameters.AddParameter(ParameterNames.PARAMETERNAMES_START_DATE, GetParameter<String>(ParameterNames.PARAMETERNAMES_START_DATE, jObject, queryParameters, ""));
            queryParameters.AddParameter(ParameterNames.PARAMETERNAMES_END_DATE, GetParameter<String>(ParameterNames.PARAMETERNAMES_END_DATE, jObject, queryParameters, ""));
            return __QueryLightweightBidProEsitmates(queryParameters);
        }
        /// <summary>
        /// The estimate object defaults to null.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse SaveBidProEstimate(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            LegacyEstimate legacyEstimate = GetParameter<LegacyEstimate>(ParameterNames.PARAMETERNAME_ESTIMATE, jObject, queryParameters, null);
            return __SaveBidProEstimate(queryParameters, legacyEstimate);
        }
        /// <summary>
        /// is_quote is read from the clone-quote key (default true) and mark_as_exported from the
        /// export-order key (default false). They are passed in the order is_quote then
        /// mark_as_exported, which is the reverse of the order they are read in.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse CreateOrderFromBidProEstimate(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            string bp_number = GetParameter<string>(ParameterNames.PARAMETERNAMES_BP_NUMBER, jObject, queryParameters, "");
            Byte batchSeqNum = GetParameter<Byte>(ParameterNames.PARAMETERNAMES_BATCH_SEQNUM, jObject, queryParameters, 0);

            bool mark_as_exported = GetParameter<bool>(ParameterNames.PARAMETERNAME_EXPORT_ORDER, jObject, queryParameters, false);
            bool is_quote = GetParameter<bool>(ParameterNames.PARAMETERNAME_CLONE_QUOTE, jObject, queryParameters, true);

            return __CreateOrderFromBidProEstimate(queryParameters, is_quote, mark_as_exported, bp_number, batchSeqNum);
        }

        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse ListEstimatePrintGroups(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            return __ListEstimatePrintGroups(queryParameters);
        }

        /// <summary>
        /// Alias of ListCrews, relabelled "GetCrews".
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse GetCrews(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            AbstractMessageHandlerResponse abstractMessageHandlerResponse = ListCrews(queryParameters, jObject);

            abstractMessageHandlerResponse.MethodName = "GetCrews";

            return abstractMessageHandlerResponse;
        }
        /// <summary>
        /// requireSecurity defaults to true.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse ListCrews(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            Boolean requireSecurity = GetParameter<bool>(ParameterNames.PARAMETERNAME_REQUIRE_SECURITY, jObject, queryParameters, true);

            return __ListCrews(queryParameters, requireSecurity);
        }
        /// <summary>
        /// requireSecurity defaults to true.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse ListPersonnel(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            Boolean requireSecurity = GetParameter<bool>(ParameterNames.PARAMETERNAME_REQUIRE_SECURITY, jObject, queryParameters, true);

            return __ListPersonnel(queryParameters, requireSecurity);
        }
        /// <summary>
        /// requireSecurity defaults to true.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse ListTimeSlots(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            Boolean requireSecurity = GetParameter<bool>(ParameterNames.PARAMETERNAME_REQUIRE_SECURITY, jObject, queryParameters, true);

            return __ListTimeSlots(queryParameters, requireSecurity);
        }

        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse ListTracking1Values(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            return __ListTracking1Values(queryParameters);
        }
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse ListTracking2Values(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            return __ListTracking2Values(queryParameters);
        }
        /// <summary>
        /// Alias of ListJobStatuses, relabelled for the caller.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse GetScheduleProJobStatuses(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            AbstractMessageHandlerResponse abstractMessageHandlerResponse = ListJobStatuses(queryParameters, jObject);

            abstractMessageHandlerResponse.MethodName = "GetScheduleProJobStatuses";

            return abstractMessageHandlerResponse;
        }
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse ListJobStatuses(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            return __ListJobStatuses(queryParameters);
        }
        /// <summary>
        /// Alias of SetJobStatus, relabelled for the caller.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse SetScheduleProJobStatus(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            AbstractMessageHandlerResponse abstractMessageHandlerResponse = SetJobStatus(queryParameters, jObject);

            abstractMessageHandlerResponse.MethodName = "SetScheduleProJobStatus";

            return abstractMessageHandlerResponse;
        }
        /// <summary>
        /// The job defaults to 0 and the status to an empty string.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse SetJobStatus(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            int job_seqnum = GetParameter<int>(ParameterNames.PARAMETERNAMES_JOB_SEQNUM, jObject, queryParameters, 0);
            string job_status = GetParameter<string>(ParameterNames.PARAMETERNAMES_JOB_STATUS, jObject, queryParameters, "");

            return __SetJobStatus(queryParameters, job_seqnum, job_status);
        }
        /// <summary>
        /// The job sequence number defaults to 0.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse GetScheduleProJob(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            int job_seqnum = GetParameter<int>(ParameterNames.PARAMETERNAMES_JOB_SEQNUM, jObject, queryParameters, 0);

            return __GetScheduleProJob(queryParameters, job_seqnum);
        }
        /// <summary>
        /// The job object defaults to null.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse SaveScheduleProJob(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            XJob xJob = GetParameter<XJob>(ParameterNames.XAPIPARAMETERNAMES_SCHEDULEPROJOB, jObject, queryParameters, null);

            return __SaveScheduleProJob(queryParameters, xJob);
        }
        /// <summary>
        /// When the request omits them, the delivery date defaults to four days after the current
        /// date and the timeslot to 1. All the strings default to empty.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse ScheduleJob(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            string orderNumber = GetParameter<string>(ParameterNames.PARAMETERNAME_ORDER_NUMBER, jObject, queryParameters, "");
            string productNumber = GetParameter<string>(ParameterNames.PARAMETERNAMES_ITEM_NUMBER, jObject, queryParameters, "");
            string crewName = GetParameter<string>(ParameterNames.PARAMETERNAMES_CREW_NAME, jObject, queryParameters, "");
            Date deliveryDate = GetParameter<Date>(ParameterNames.XAPIPARAMETERNAMES_DELIVERY_DATE, jObject, queryParameters, Date.Now.AddDays(4d));
            int delivery_timeslot = GetParameter<int>(ParameterNames.PARAMETERNAMES_TIMESLOT_NUMBER, jObject, queryParameters, 1);

            string firstName = GetParameter<string>(ParameterNames.XAPIPARAMETERNAMES_FIRST_NAME, jObject, queryParameters, "");
            string lastName = GetParameter<string>(ParameterNames.XAPIPARAMETERNAMES_LAST_NAME, jObject, queryParameters, "");
            return __ScheduleJob(queryParameters, orderNumber, productNumber, crewName, deliveryDate, delivery_timeslot, firstName, lastName);
        }
        /// <summary>
        /// The day value is read from the line-number key and defaults to 0; the raw username
        /// defaults to empty.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse GetScheduleProAlerts(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            string rawUserName = GetParameter<string>(ParameterNames.PARAMETERNAMES_RAW_USERNAME, jObject, queryParameters, "");
            int day = GetParameter<int>(ParameterNames.PARAMETERNAMES_LINE_NUM, jObject, queryParameters, 0);

            return __GetScheduleProAlerts(queryParameters, rawUserName, day);
        }
        /// <summary>
        /// The alert object defaults to null.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse SaveScheduleProAlert(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            XBCOE xBCOE = GetParameter<XBCOE>(ParameterNames.XAPIPARAMETERNAMES_SCHEDULEPROBCOE, jObject, queryParameters, null);

            return __SaveScheduleProAlert(queryParameters, xBCOE);
        }

        /// <summary>
        /// Works out what the attachment belongs to before storing it. If an order number is sent,
        /// Order.IsInvoice chooses INVOICE or QUOTE, and the matching Order method converts the
        /// number. Otherwise the object type and up to three object numbers are read from the
        /// request. The file is uploaded as base64 only when no full file name is given.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse AddAttachment(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            PictureGroups attachmentType = PictureGroups.UNINITIALIZED;
            object objNum1 = null, objNum2 = null, objNum3 = null;
            string quoteNumber = GetParameter<string>(ParameterNames.PARAMETERNAME_ORDER_NUMBER, jObject, queryParameters, null);

            //Support both invoices and quotes, but without specifically cramming everyone into the v1 API of being 
            //order number centric, check that order number via the nasty Order methods
            if (quoteNumber != null) {
                // Invoice and quote numbers go through different conversions, so checking the
                // number's kind first picks the right one.
                if (Order.IsInvoice(quoteNumber)) {
                    attachmentType = PictureGroups.INVOICE;
                    objNum1 = Order.GetInvoiceNumber(quoteNumber);
                } else {
                    attachmentType = PictureGroups.QUOTE;
                    objNum1 = Order.GetQuoteNumber(quoteNumber);
                }
            } else {
                //else go to process abstractions
                attachmentType = GetParameter<PictureGroups>(
                    new List<ParameterNames>() { ParameterNames.PARAMETERNAMES_OBJECT_TYPE, ParameterNames.PARAMETERNAMES_PICTURE_GROUP },
                    jObject, queryParameters, PictureGroups.UNINITIALIZED);

                // QUOTE, INVOICE and COMPLETED_INVOICE numbers are converted through Order. Every
                // other object type keeps its raw number.
                if (attachmentType == PictureGroups.QUOTE) {
                    objNum1 = Order.GetQuoteNumber(GetParameter<string>(ParameterNames.PARAMETERNAMES_OBJECT_NUMBER, jObject, queryParameters, ""));
                } else if (attachmentType == PictureGroups.INVOICE || attachmentType == PictureGroups.COMPLETED_INVOICE) {
                    objNum1 = Order.GetInvoiceNumber(GetParameter<string>(ParameterNames.PARAMETERNAMES_OBJECT_NUMBER, jObject, queryParameters, ""));
                } else {
                    // objNum2 and objNum3 are read only on this branch; on the order-number branch
                    // they stay null.
                    objNum1 = GetParameter<object>(ParameterNames.PARAMETERNAMES_OBJECT_NUMBER, jObject, queryParameters, null);
                }
                objNum2 = GetParameter<object>(ParameterNames.PARAMETERNAMES_NUMBER_TYPE2, jObject, queryParameters, null);
                objNum3 = GetParameter<object>(ParameterNames.PARAMETERNAMES_NUMBER_TYPE3, jObject, queryParameters, null);
            }

            String fileName = GetParameter<String>(ParameterNames.PARAMETER_FULLFILENAME, jObject, queryParameters, "");
            string filePath = GetParameter<string>(ParameterNames.PARAMETERNAMES_FILE_NAME, jObject, queryParameters, "");
            string shortFileName = GetParameter<string>(ParameterNames.PARAMETERNAMES_SHORT_FILE_NAME, jObject, queryParameters, "");
            string documentType = GetParameter<string>(ParameterNames.PARAMETERNAMES_DOCUMENT_TYPE, jObject, queryParameters, "");
            int seq_num = GetParameter<int>(ParameterNames.PARAMETERNAMES_SEQNUM, jObject, queryParameters, 0);

            // Stays empty when a full file name is supplied, so __AddAttachment receives either a
            // file name or a temporary file, not both.
            string tempFile = "";

            if (string.IsNullOrWhiteSpace(fileName)) {
                tempFile = DownloadBase64Blob(filePath);
            }

            AttachmentParameters attachmentParameters = new AttachmentParameters(attachmentType, objNum1, objNum2, objNum3);
            return __AddAttachment(queryParameters, attachmentParameters, seq_num, shortFileName, documentType, fileName, tempFile);
        }

        /// <summary>
        /// Alias that does not relabel the reply.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse AddAttachment2(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            return AddAttachment(queryParameters, jObject);
        }

        /// <summary>
        /// Unlike AddAttachment, the object numbers are passed exactly as read, with no quote or
        /// invoice conversion. The attachment is named by the attachment sequence-number key.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse UpdatePaperlessAttachmentLinking(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            PictureGroups attachmentType = GetParameter<PictureGroups>(
                    new List<ParameterNames>() { ParameterNames.PARAMETERNAMES_OBJECT_TYPE, ParameterNames.PARAMETERNAMES_PICTURE_GROUP },
                    jObject, queryParameters, PictureGroups.UNINITIALIZED);
            object objNum1 = GetParameter<object>(ParameterNames.PARAMETERNAMES_OBJECT_NUMBER, jObject, queryParameters, null);
            object objNum2 = GetParameter<object>(ParameterNames.PARAMETERNAMES_NUMBER_TYPE2, jObject, queryParameters, null);
            object objNum3 = GetParameter<object>(ParameterNames.PARAMETERNAMES_NUMBER_TYPE3, jObject, queryParameters, null);
            int seq_num = GetParameter<int>(ParameterNames.PARAMETERNAMES_ATTACHMENT_SEQNUM, jObject, queryParameters, 0);

            AttachmentParameters attachmentParameters = new AttachmentParameters(attachmentType, objNum1, objNum2, objNum3);

            return __UpdatePaperlessAttachmentLinking(queryParameters, attachmentParameters, seq_num);
        }

        /// <summary>
        /// The descriptor object defaults to null.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse DeleteAttachment(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            LegacyAttachmentDescriptor legacyAttachmentDescriptor = GetParameter<LegacyAttachmentDescriptor>(XApiParameterNames.XAPIPARAMETERNAMES_LEGACYATTACHMENTDESCRIPTOR, jObject, queryParameters, null);

            return __DeleteAttachment(queryParameters, legacyAttachmentDescriptor);
        }
        /// <summary>
        /// The same raw type and three object numbers as UpdatePaperlessAttachmentLinking, with no
        /// conversion.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse ListAttachments(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            PictureGroups attachmentType = GetParameter<PictureGroups>(
                    new List<ParameterNames>() { ParameterNames.PARAMETERNAMES_OBJECT_TYPE, ParameterNames.PARAMETERNAMES_PICTURE_GROUP },
                    jObject, queryParameters, PictureGroups.UNINITIALIZED);
            object objNum1 = GetParameter<object>(ParameterNames.PARAMETERNAMES_OBJECT_NUMBER, jObject, queryParameters, null);
            object objNum2 = GetParameter<object>(ParameterNames.PARAMETERNAMES_NUMBER_TYPE2, jObject, queryParameters, null);
            object objNum3 = GetParameter<object>(ParameterNames.PARAMETERNAMES_NUMBER_TYPE3, jObject, queryParameters, null);

            return __ListAttachments(queryParameters, attachmentType, objNum1, objNum2, objNum3);
        }
        /// <summary>
        /// The attachment is named by the generic sequence key and defaults to 0.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse GetAttachment(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            int attachment_seqnum = GetParameter<int>(ParameterNames.PARAMETERNAMES_SEQNUM, jObject, queryParameters, 0);

            return __GetAttachment(queryParameters, attachment_seqnum);
        }

        /// <summary>
        /// The description defaults to empty; the group type accepts either key and defaults to
        /// UNINITIALIZED.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse ListPaperlessDocumentTypes(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            String description = GetParameter<string>(ParameterNames.PARAMETERNAME_DESCRIPTION, jObject, queryParameters, "");
            PictureGroups groupType = GetParameter<PictureGroups>(new List<ParameterNames>() { ParameterNames.PARAMETERNAMES_OBJECT_TYPE, ParameterNames.PARAMETERNAMES_PICTURE_GROUP },
                jObject, queryParameters, PictureGroups.UNINITIALIZED);

            return __ListPaperlessDocumentTypes(queryParameters, description, groupType);
        }

        /// <summary>
        /// The group type defaults to UNINITIALIZED when neither key is sent.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse DefaultPaperlessDocumentType(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            PictureGroups groupType = GetParameter<PictureGroups>(new List<ParameterNames>() { ParameterNames.PARAMETERNAMES_OBJECT_TYPE, ParameterNames.PARAMETERNAMES_PICTURE_GROUP },
                jObject, queryParameters, PictureGroups.UNINITIALIZED);

            return __DefaultPaperlessDocumentType(queryParameters, groupType);
        }

        /// <summary>
        /// The "extended" flag comes from the services-only key; show-all defaults to false.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse GetProductFromBarcode(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            bool showAll = GetParameter<bool>(ParameterNames.PARAMETERNAME_SHOW_ALL, jObject, queryParameters, false);
            string barcode = GetParameter<string>(ParameterNames.PARAMETERNAMES_BARCODE, jObject, queryParameters, "");
            bool extended = GetParameter<bool>(ParameterNames.PARAMETERNAMES_SERVICES_ONLY, jObject, queryParameters, false);

            return __GetProductFromBarcode(queryParameters, showAll, barcode, extended);
        }
        /// <summary>
        /// showZeroQuantity is read from the keyword-search key and defaults to false, whereas
        /// FindInventory reads that key with a default of true.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse GetInventoryFromBarcode(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            string barcode = GetParameter<string>(ParameterNames.PARAMETERNAMES_BARCODE, jObject, queryParameters, "");
            bool showZeroQuantity = GetParameter<bool>(ParameterNames.XAPIPARAMETERNAMES_KEY_WORD_SEARCH, jObject, queryParameters, false);

            return __GetInventoryFromBarcode(queryParameters, barcode, showZeroQuantity);
        }

        /// <summary>
        /// The note is named by the generic sequence key and defaults to 0.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse GetRecurringNote(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            int note_seqnum = GetParameter<int>(ParameterNames.PARAMETERNAMES_SEQNUM, jObject, queryParameters, 0);

            return __GetRecurringNote(queryParameters, note_seqnum);
        }
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse ListRecurringNotes(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            return __ListRecurringNotes(queryParameters);
        }

        /// <summary>
        /// Alias of QueryRecurringNotes, relabelled for the caller.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse FindRecurringNotes(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            AbstractMessageHandlerResponse response = QueryRecurringNotes(queryParameters, jObject);
            response.MethodName = "FindRecurringNotes";
            return response;
        }
        /// <summary>
        /// The title filter comes from the description key and defaults to empty.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse QueryRecurringNotes(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            string noteTitle = GetParameter<string>(ParameterNames.PARAMETERNAMES_DESCRIPTION, jObject, queryParameters, "");

            return __QueryRecurringNotes(queryParameters, noteTitle);
        }

        /// <summary>
        /// The active filter defaults to true, so omitting it asks for active notes.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse GetProductServiceNote(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            int productItemNumber = GetParameter<int>(ParameterNames.PARAMETERNAMES_SEQNUM, jObject, queryParameters, 0);
            Boolean active = GetParameter<bool>(ParameterNames.PARAMETERNAMES_ACTIVE, jObject, queryParameters, true);

            return __GetProductServiceNote(queryParameters, productItemNumber, active);
        }
        /// <summary>
        /// Same pattern as GetProductServiceNote, with the active filter defaulting to true.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse GetRollInventoryNote(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            int inventoryItemNumber = GetParameter<int>(ParameterNames.PARAMETERNAMES_SEQNUM, jObject, queryParameters, 0);
            Boolean active = GetParameter<bool>(ParameterNames.PARAMETERNAMES_ACTIVE, jObject, queryParameters, true);

            return __GetRollInventoryNote(queryParameters, inventoryItemNumber, active);
        }
        /// <summary>
        /// The record is named by the seq-number key rather than the generic sequence key; active
        /// defaults to true.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse GetItemInventoryNote(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            int datacolorSeqnum = GetParameter<int>(ParameterNames.PARAMETERNAME_SEQ_NUMBER, jObject, queryParameters, 0);
            Boolean active = GetParameter<bool>(ParameterNames.PARAMETERNAMES_ACTIVE, jObject, queryParameters, true);

            return __GetItemInventroyNote(queryParameters, datacolorSeqnum, active);
        }
        /// <summary>
        /// Alias that does not relabel the reply.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse GetReceiptAccounts(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            return ListReceiptAccounts(queryParameters, jObject);
        }
        /// <summary>
        /// Calls __ListReceiptConfigs; requireSecurity defaults to true.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse ListReceiptAccounts(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            bool requireSecurity = GetParameter<bool>(ParameterNames.PARAMETERNAME_REQUIRE_SECURITY, jObject, queryParameters, true);
            return __ListReceiptConfigs(queryParameters, requireSecurity);
        }

        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse ListCreditCardConfigs(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            return __ListCreditCardConfigs(queryParameters);
        }

        /// <summary>
        /// The payment and the lock info both default to null.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse PostPayment(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            Payment payment = GetParameter<Payment>(XApiParameterNames.XAPIPARAMETERNAMES_PAYMENT, jObject, queryParameters, null);
            LegacyLockInfo lockInfo = GetParameter<LegacyLockInfo>(
                new List<ParameterNames>() { ParameterNames.PARAMETERNAME_LOCK_INFO, XApiParameterNames.XAPIPARAMETERNAMES_LOCK_INFO },
                jObject, queryParameters, null);

            return __PostPayment(queryParameters, payment, lockInfo);
        }
        /// <summary>
        /// The inventory lines default to an empty list.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse CreateSalesLines(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            LegacyLockInfo lockInfo = GetParameter<LegacyLockInfo>(
                new List<ParameterNames>() { ParameterNames.PARAMETERNAME_LOCK_INFO, XApiParameterNames.XAPIPARAMETERNAMES_LOCK_INFO },
                jObject, queryParameters, null);
            List<LegacyFoundInventory> inventory = GetParameter<List<LegacyFoundInventory>>(XApiParameterNames.XAPIPARAMETERNAMES_INVENTORYLINE, jObject, queryParameters, new List<LegacyFoundInventory>());

            return __CreateSalesLines(queryParameters, lockInfo, inventory);
        }

        /// <summary>
        /// requireSecurity defaults to true.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse ListAccounts(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            Boolean requireSecurity = GetParameter<bool>(ParameterNames.PARAMETERNAME_REQUIRE_SECURITY, jObject, queryParameters, true);

            return __ListAccounts(queryParameters, requireSecurity);
        }
        /// <summary>
        /// requireSecurity defaults to true.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse ListSuppliers(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            bool requireSecurity = GetParameter<bool>(ParameterNames.PARAMETERNAME_REQUIRE_SECURITY, jObject, queryParameters, true);
            return __ListSuppliers(queryParameters, requireSecurity);
        }
        /// <summary>
        /// Protected, but still registered by the reflection scan. The supplier name is read from
        /// the customer-name key.
        /// </summary>
        [MessageHandlerMethod]
        protected AbstractMessageHandlerResponse QuerySuppliers(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            string supplierName = GetParameter<string>(ParameterNames.PARAMETERNAMES_CUST_NAME, jObject, queryParameters, "");
            bool requireSecurity = GetParameter<bool>(ParameterNames.PARAMETERNAME_REQUIRE_SECURITY, jObject, queryParameters, true);
            return __QuerySuppliers(queryParameters, supplierName, requireSecurity);
        }

        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse ListGstCodes(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            return __ListGstCodes(queryParameters);
        }

        /// <summary>
        /// The payable list object defaults to null.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse PostPayable(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            LegacyPayableList legacyPayableList = GetParameter<LegacyPayableList>(ParameterNames.PARAMETERNAME_PAYABLE_LIST, jObject, queryParameters, null);

            return __PostPayable(queryParameters, legacyPayableList);
        }

        /// <summary>
        /// The order number defaults to empty.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse ListReceipts(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            string orderNumber = GetParameter<string>(ParameterNames.PARAMETERNAME_ORDER_NUMBER, jObject, queryParameters, "");

            return __ListReceipts(queryParameters, orderNumber);
        }

        /// <summary>
        /// Alias of GetInstallerJobsForDay, relabelled "GetInstallerJob".
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse GetInstallerJob(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            AbstractMessageHandlerResponse abstractMessageHandlerResponse = GetInstallerJobsForDay(queryParameters, jObject);

            abstractMessageHandlerResponse.MethodName = "GetInstallerJob";

            return abstractMessageHandlerResponse;
        }
        /// <summary>
        /// Reads the date as an int and builds it with the Date(int, bool) constructor, while the
        /// other installer handlers read the date as a string. The notes flag defaults to
        /// BOM_SERVICES, and including all events defaults to true.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse GetInstallerJobsForDay(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            Date date = new Date(GetParameter<int>(ParameterNames.PARAMETERNAMES_DATE, jObject, queryParameters, 19010101), false);
            // The crew name comes from the inherited GetCrewName helper, the same one the other
            // installer handlers use.
            string crewName = GetCrewName(jObject, queryParameters);
            InstallerNotes installerNotesFlag = GetParameter<InstallerNotes>(ParameterNames.XAPIPARAMETERNAMES_INSTALLERNOTESFLAG, jObject, queryParameters, InstallerNotes.BOM_SERVICES);
            bool includeAllEvents = GetParameter<Boolean>(ParameterNames.XAPIPARAMETERNAMES_INCLUDE_ALL_EVENT_TIMES, jObject, queryParameters, true);

            return __GetInstallerJobsForDay(queryParameters, crewName, date, installerNotesFlag, includeAllEvents);
        }

        /// <summary>
        /// The date string defaults to empty and goes to the Date(string) constructor. The order
        /// number defaults to null, and the equal flag to false.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse GetJobAcrossDaysForDate(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            string crewName = GetCrewName(jObject, queryParameters);
            string orderNumber = GetParameter<String>(ParameterNames.PARAMETERNAME_ORDER_NUMBER, jObject, queryParameters, null);
            Date date = new Date(GetParameter<String>(ParameterNames.PARAMETERNAMES_DATE, jObject, queryParameters, ""));

            bool equalFlag = GetParameter<bool>(ParameterNames.PARAMETERNAMES_EQUAL_FLAG, jObject, queryParameters, false);
            InstallerNotes installerNotesFlag = GetParameter<InstallerNotes>(ParameterNames.XAPIPARAMETERNAMES_INSTALLERNOTESFLAG, jObject, queryParameters, InstallerNotes.BOM_SERVICES);
            bool includeAllEvents = GetParameter<Boolean>(ParameterNames.XAPIPARAMETERNAMES_INCLUDE_ALL_EVENT_TIMES, jObject, queryParameters, true);

            return __GetJobAcrossDaysForDate(queryParameters, crewName, orderNumber, date, equalFlag, installerNotesFlag, includeAllEvents);
        }
        /// <summary>
        /// Like GetJobAcrossDaysForDate but with no date; the order number defaults to empty here.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse GetJobAcrossDaysForInvoice(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            string crewName = GetCrewName(jObject, queryParameters);
            string orderNumber = GetParameter<string>(ParameterNames.PARAMETERNAME_ORDER_NUMBER, jObject, queryParameters, "");

            bool equalFlag = GetParameter<Boolean>(ParameterNames.PARAMETERNAMES_EQUAL_FLAG, jObject, queryParameters, false);
            InstallerNotes installerNotesFlag = GetParameter<InstallerNotes>(ParameterNames.XAPIPARAMETERNAMES_INSTALLERNOTESFLAG, jObject, queryParameters, InstallerNotes.BOM_SERVICES);
            bool includeAllEvents = GetParameter<Boolean>(ParameterNames.XAPIPARAMETERNAMES_INCLUDE_ALL_EVENT_TIMES, jObject, queryParameters, true);

            return __GetJobAcrossDaysForInvoice(queryParameters, crewName, orderNumber, equalFlag, installerNotesFlag, includeAllEvents);
        }

        /// <summary>
        /// The end date is read from the delivery-date key and the start date from the
        /// original-date key. All inputs default to null, and the end date is passed before the
        /// start date.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse GetLightweightJobs(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            List<String> orderNumberList = GetParameter<List<String>>(ParameterNames.PARAMETERNAMES_ORDER_NUMBER_LIST, jObject, queryParameters, null);
            List<String> jobStatusList = GetParameter<List<String>>(ParameterNames.PARAMETERNAME_JOB_STATUS_LIST, jObject, queryParameters, null);

            string crewName = GetParameter<string>(ParameterNames.PARAMETERNAMES_CREW_NAME, jObject, queryParameters, null);
            Date endDate = GetParameter<Date>(ParameterNames.XAPIPARAMETERNAMES_DELIVERY_DATE, jObject, queryParameters, null);
            Date startDate = GetParameter<Date>(ParameterNames.PARAMETERNAMES_ORIGINAL_DATE, jObject, queryParameters, null);

            return __GetLightweightJobs(queryParameters, orderNumberList, jobStatusList, crewName, endDate, startDate);
        }
        /// <summary>
        /// Both flags default to false, and the dates default to null with end before start.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse GetUnassignedLightweightJobs(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            bool includeInstalledJobs = GetParameter<bool>(ParameterNames.PARAMETERNAMES_INCLUDE_INSTALLED_JOBS, jObject, queryParameters, false);
            bool queryUnscheduledJobsOnly = GetParameter<bool>(ParameterNames.PARAMETERNAMES_QUERY_UNSCEDULED, jObject, queryParameters, false);

            Date endDate = GetParameter<Date>(ParameterNames.XAPIPARAMETERNAMES_DELIVERY_DATE, jObject, queryParameters, null);
            Date startDate = GetParameter<Date>(ParameterNames.PARAMETERNAMES_ORIGINAL_DATE, jObject, queryParameters, null);

            return __GetUnassignedLightweightJobs(queryParameters, includeInstalledJobs, queryUnscheduledJobsOnly, endDate, startDate);
        }

        /// <summary>
        /// The time type is read from the job-status key and defaults to INSTALL. The work date is
        /// parsed from a string that defaults to empty.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse PostInstallerWorkTime(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            int job_seqnum = GetParameter<int>(ParameterNames.PARAMETERNAMES_JOB_SEQNUM, jObject, queryParameters, 0);
            JobTimeType jobTimeType = GetParameter<JobTimeType>(ParameterNames.PARAMETERNAMES_JOB_STATUS, jObject, queryParameters, JobTimeType.INSTALL);
            Date workDate = new Date(GetParameter<string>(ParameterNames.PARAMETERNAMES_DATE, jObject, queryParameters, ""));
            Time workTime = GetParameter<Time>(ParameterNames.XAPIPARAMETERNAMES_WORK_TIME, jObject, queryParameters, null);

            string crewName = GetCrewName(jObject, queryParameters);
            InstallerNotes installerNotesFlag = GetParameter<InstallerNotes>(ParameterNames.XAPIPARAMETERNAMES_INSTALLERNOTESFLAG, jObject, queryParameters, InstallerNotes.BOM_SERVICES);
            bool includeAllEvents = GetParameter<Boolean>(ParameterNames.XAPIPARAMETERNAMES_INCLUDE_ALL_EVENT_TIMES, jObject, queryParameters, true);

            return __PostInstallerWorkTime(queryParameters, job_seqnum, jobTimeType, workDate, workTime, crewName, installerNotesFlag, includeAllEvents);
        }

        /// <summary>
        /// Two times are read: one from the completed-time key and one from the work-time key. Both
        /// default to null.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse PostInstallerReconciledWorkTime(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            int job_seqnum = GetParameter<int>(ParameterNames.PARAMETERNAMES_JOB_SEQNUM, jObject, queryParameters, 0);
            JobTimeType jobTimeType = GetParameter<JobTimeType>(ParameterNames.PARAMETERNAMES_JOB_STATUS, jObject, queryParameters, JobTimeType.INSTALL);
            Time workTime = GetParameter<Time>(ParameterNames.PARAMETERNAMES_COMPLETED_TIME, jObject, queryParameters, null);
            Time workTime2 = GetParameter<Time>(ParameterNames.XAPIPARAMETERNAMES_WORK_TIME, jObject, queryParameters, null);

            string crewName = GetCrewName(jObject, queryParameters);
            InstallerNotes installerNotesFlag = GetParameter<InstallerNotes>(ParameterNames.XAPIPARAMETERNAMES_INSTALLERNOTESFLAG, jObject, queryParameters, InstallerNotes.BOM_SERVICES);
            bool includeAllEvents = GetParameter<Boolean>(ParameterNames.XAPIPARAMETERNAMES_INCLUDE_ALL_EVENT_TIMES, jObject, queryParameters, true);

            return __PostInstallerReconciledWorkTime(queryParameters, job_seqnum, jobTimeType, workTime, workTime2, crewName, installerNotesFlag, includeAllEvents);
        }

        /// <summary>
        /// The hours object defaults to null and the job to 0.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse PostInstallerTime(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            int job_seqnum = GetParameter<int>(ParameterNames.PARAMETERNAMES_JOB_SEQNUM, jObject, queryParameters, 0);
            Hours hours = GetParameter<Hours>(ParameterNames.PARAMETERNAME_HOURS, jObject, queryParameters, null);

            string crewName = GetCrewName(jObject, queryParameters);

            return __PostInstallerTime(queryParameters, job_seqnum, crewName, hours);
        }
        /// <summary>
        /// Only the hours object is read.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse UpdateInstallerTime(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            Hours hours = GetParameter<Hours>(ParameterNames.PARAMETERNAME_HOURS, jObject, queryParameters, null);
            return __UpdateInstallerTime(queryParameters, hours);
        }

        /// <summary>
        /// The hours record is named by the generic sequence key and defaults to 0.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse DeleteInstallerTime(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            int hourSeqNum = GetParameter<int>(ParameterNames.PARAMETERNAMES_SEQNUM, jObject, queryParameters, 0);

            string crewName = GetCrewName(jObject, queryParameters);

            return __DeleteInstallerTime(queryParameters, hourSeqNum, crewName);
        }
        /// <summary>
        /// The log type and message default to null; the notes flag defaults to BOM_SERVICES.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse PostJobNote(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            int job_seqnum = GetParameter<int>(ParameterNames.PARAMETERNAMES_JOB_SEQNUM, jObject, queryParameters, 0);
            string logType = GetParameter<string>(ParameterNames.PARAMETERNAMES_LOG_TYPE, jObject, queryParameters, null);
            string message = GetParameter<string>(ParameterNames.PARAMETERNAMES_NOTE_MESSAGE, jObject, queryParameters, null);

            InstallerNotes installerNotesFlag = GetParameter<InstallerNotes>(ParameterNames.XAPIPARAMETERNAMES_INSTALLERNOTESFLAG, jObject, queryParameters, InstallerNotes.BOM_SERVICES);

            return __PostJobNote(queryParameters, job_seqnum, logType, message, installerNotesFlag);
        }
        /// <summary>
        /// The line is identified by two numbers, both defaulting to 0.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse PostJobLineNote(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            int datacolorNum = GetParameter<int>(XApiParameterNames.XAPIPARAMETERNAMES_DATACOLOR_SEQNUM, jObject, queryParameters, 0);
            int job_linenum = GetParameter<int>(ParameterNames.PARAMETERNAMES_JOB_LINENUM, jObject, queryParameters, 0);
            string logType = GetParameter<string>(ParameterNames.PARAMETERNAMES_LOG_TYPE, jObject, queryParameters, null);
            string message = GetParameter<string>(ParameterNames.PARAMETERNAMES_NOTE_MESSAGE, jObject, queryParameters, null);
            InstallerNotes installerNotesFlag = GetParameter<InstallerNotes>(ParameterNames.XAPIPARAMETERNAMES_INSTALLERNOTESFLAG, jObject, queryParameters, InstallerNotes.BOM_SERVICES);

            return __PostJobLineNote(queryParameters, datacolorNum, job_linenum, logType, message, installerNotesFlag);
        }
        /// <summary>
        /// A map from int key to double value, read from the hours key; it defaults to null.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse PostJobLineHourList(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            int job_seqnum = GetParameter<int>(ParameterNames.PARAMETERNAMES_JOB_SEQNUM, jObject, queryParameters, 0);
            Dictionary<int, double> job_line_hourslist = GetParameter<Dictionary<int, double>>(ParameterNames.PARAMETERNAME_HOURS, jObject, queryParameters, null);
            return __PostJobLineHourList(queryParameters, job_seqnum, job_line_hourslist);
        }

        /// <summary>
        /// The job defaults to 0; the crew comes from GetCrewName.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse DeclineJob(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            int job_seqnum = GetParameter<int>(ParameterNames.PARAMETERNAMES_JOB_SEQNUM, jObject, queryParameters, 0);
            string crewName = GetCrewName(jObject, queryParameters);

            return __DeclineJob(queryParameters, job_seqnum, crewName);
        }

        /// <summary>
        /// The batch parameters object defaults to null.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse BatchQuery(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            BatchParameters batchParameters = GetParameter<BatchParameters>(ParameterNames.PARAMETERNAMES_BATCH_PARAMETERS, jObject, queryParameters, null);

            return __BatchQuery(queryParameters, batchParameters);
        }

        /// <summary>
        /// The SMS sequence number defaults to -100 when absent and is passed through unchanged.
        /// The message and the reply default to null.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse ProccessSMSResponse(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            int seqNum = GetParameter<int>(ParameterNames.PARAMETERNAMES_CMM_SMS_SEQNUM, jObject, queryParameters, -100);
            SmsMessage messageData = GetParameter<SmsMessage>(ParameterNames.XAPIPARAMETERNAMES_CMM_SMS_SMSMESSAGE, jObject, queryParameters, null);
            string replyMessage = GetParameter<string>(ParameterNames.XAPIPARAMETERNAMES_CMM_SMS_REPLY_MSG, jObject, queryParameters, null);

            return __ProccessSMSResponse(queryParameters, messageData, seqNum, replyMessage);
        }

        /// <summary>
        /// The purchase order number defaults to empty.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse GetPurchaseOrderFromNumber(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            string purchaseOrderNumber = GetParameter<string>(ParameterNames.PARAMETERNAMES_PURCHASE_ORDER_NUM, jObject, queryParameters, "");

            return __GetPurchaseOrderFromNumber(queryParameters, purchaseOrderNumber);
        }

        /// <summary>
        /// The line defaults to 0.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse GetPurchaseOrderFromNumberAndLine(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            string purchaseOrderNumber = GetParameter<string>(ParameterNames.PARAMETERNAMES_PURCHASE_ORDER_NUM, jObject, queryParameters, "");
            int line_num = GetParameter<int>(ParameterNames.PARAMETERNAMES_LINE_NUM, jObject, queryParameters, 0);

            return __GetPurchaseOrderFromNumberAndLine(queryParameters, purchaseOrderNumber, line_num);
        }

        /// <summary>
        /// The invoice number defaults to empty and the line to 0.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse GetPurchaseOrderFromInvoiceNumberAndLine(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            string invoiceNumber = GetParameter<string>(ParameterNames.PARAMETERNAME_ORDER_NUMBER, jObject, queryParameters, "");
            int lineNumber = GetParameter<int>(ParameterNames.PARAMETERNAMES_LINE_NUM, jObject, queryParameters, 0);

            return __GetPurchaseOrderFromInvoiceNumberAndLine(queryParameters, invoiceNumber, lineNumber);
        }

        /// <summary>
        /// Here the start date is read from the delivery-date key and the end date from the
        /// original-date key, the reverse of GetLightweightJobs. The supplier defaults to -99 and
        /// is passed through as is.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse GetOpenPurchaseOrdersBySupplier(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            Date startDate = GetParameter<Date>(ParameterNames.XAPIPARAMETERNAMES_DELIVERY_DATE, jObject, queryParameters, null);
            Date endDate = GetParameter<Date>(ParameterNames.PARAMETERNAMES_ORIGINAL_DATE, jObject, queryParameters, null);

            int supplierNumber = GetParameter<int>(ParameterNames.PARAMETERNAMES_SUPPLIER, jObject, queryParameters, -99);

            return __GetOpenPurchaseOrdersBySupplier(queryParameters, startDate, endDate, supplierNumber);
        }
        /// <summary>
        /// The supplier key may hold one number or a list. When no number is sent, the int read
        /// returns the -99 default and the same key is read again as a list.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse GetOpenPurchaseOrders(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            string branch = GetParameter<string>(ParameterNames.PARAMETERNAMES_BRANCH, jObject, queryParameters, "");
            Date startDate = GetParameter<Date>(ParameterNames.XAPIPARAMETERNAMES_DELIVERY_DATE, jObject, queryParameters, null);
            Date endDate = GetParameter<Date>(ParameterNames.PARAMETERNAMES_ORIGINAL_DATE, jObject, queryParameters, null);

            List<int> supplierNumbers = new List<int>();
            int supplierNumber = GetParameter<int>(ParameterNames.PARAMETERNAMES_SUPPLIER, jObject, queryParameters, -99);

            // Example: supplier 12 yields [12]. When the int read gives -99, the list read is used
            // instead, and it may return null.
            if (supplierNumber == -99) {
                supplierNumbers = GetParameter<List<int>>(ParameterNames.PARAMETERNAMES_SUPPLIER, jObject, queryParameters, null);
            } else {
                supplierNumbers.Add(supplierNumber);
            }

            return __GetOpenPurchaseOrders(queryParameters, branch, startDate, endDate, supplierNumbers);
        }

        /// <summary>
        /// The search type defaults to BYITEMNUMBER and the value to empty. The warehouse is read
        /// from the second object-number key and defaults to null.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse HasASNInfo(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            LegacyASNSearchType searchType = GetParameter<LegacyASNSearchType>(ParameterNames.PARAMETER_SEARCHBY, jObject, queryParameters, LegacyASNSearchType.BYITEMNUMBER);
            string searchValue = GetParameter<string>(ParameterNames.PARAMETERNAMES_OBJECT_NUMBER, jObject, queryParameters, "");
            string searchWarehouse = GetParameter<string>(ParameterNames.PARAMETERNAMES_NUMBER_TYPE2, jObject, queryParameters, null);

            return __HasASNInfo(queryParameters, searchType, searchValue, searchWarehouse);
        }

        /// <summary>
        /// Same inputs and defaults as HasASNInfo, sent to __GetASNInfo.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse GetASNInfo(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            LegacyASNSearchType searchType = GetParameter<LegacyASNSearchType>(ParameterNames.PARAMETER_SEARCHBY, jObject, queryParameters, LegacyASNSearchType.BYITEMNUMBER);
            string searchValue = GetParameter<string>(ParameterNames.PARAMETERNAMES_OBJECT_NUMBER, jObject, queryParameters, "");
            string searchWarehouse = GetParameter<string>(ParameterNames.PARAMETERNAMES_NUMBER_TYPE2, jObject, queryParameters, null);

            return __GetASNInfo(queryParameters, searchType, searchValue, searchWarehouse);
        }
        /// <summary>
        /// The store defaults to -1, the location to the warehouse default location and the date to
        /// null.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse GetInventoryInfo(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            int searchStore = GetParameter<int>(ParameterNames.XAPIPARAMETERNAMES_SEARCH_STORE, jObject, queryParameters, -1);
            string location = GetParameter<string>(ParameterNames.XAPIPARAMETERNAMES_LOCATION, jObject, queryParameters, Receiving.WAREHOUSE_DEFAULT_LOCATION);
            Date date = GetParameter<Date>(ParameterNames.PARAMETERNAMES_DATE, jObject, queryParameters, null);

            return __GetInventoryInfo(queryParameters, location, searchStore, date);
        }
        /// <summary>
        /// The item number is read from the product-code key and the color from the generic
        /// sequence key.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse SetLocation(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            string itemNumber = GetParameter<string>(ParameterNames.PARAMETERNAMES_PRODUCT_CODE, jObject, queryParameters, "");
            int colorSeqNum = GetParameter<int>(ParameterNames.PARAMETERNAMES_SEQNUM, jObject, queryParameters, 0);
            string location = GetParameter<string>(ParameterNames.XAPIPARAMETERNAMES_LOCATION, jObject, queryParameters, "");

            return __SetLocation(queryParameters, itemNumber, colorSeqNum, location);
        }

        /// <summary>
        /// Builds one WarehouseReceiveParameters from separate request values. The date defaults to
        /// the current date, the location to the warehouse default location, and the flags and
        /// numbers to false and 0.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse WarehouseReceive(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            WarehouseReceiveParameters receiveParameters = new WarehouseReceiveParameters("Single");
            receiveParameters.PONumber = GetParameter<string>(ParameterNames.PARAMETERNAMES_PURCHASE_ORDER_NUM, jObject, queryParameters, "");
            receiveParameters.BillOfLading = GetParameter<string>(ParameterNames.CMM_ASN_BILL_OF_LADING, jObject, queryParameters, "");
            receiveParameters.DateReceived = GetParameter<Date>(ParameterNames.PARAMETERNAMES_DATE, jObject, queryParameters, Date.Now);
            receiveParameters.RollItemNumber = GetParameter<string>(ParameterNames.PARAMETERNAMES_ROLLITEMNUM, jObject, queryParameters, "");
            receiveParameters.Quantity = GetParameter<double>(ParameterNames.XAPIPARAMETERNAMES_QUANTITY, jObject, queryParameters, 0);
            receiveParameters.Location = GetParameter<string>(ParameterNames.XAPIPARAMETERNAMES_LOCATION, jObject, queryParameters, Receiving.WAREHOUSE_DEFAULT_LOCATION);
            receiveParameters.RunLot = GetParameter<string>(ParameterNames.PARAMETERNAMES_RUN_BATCH, jObject, queryParameters, "");
            receiveParameters.DyeLot = GetParameter<string>(ParameterNames.CMM_PRODUCT_DYELOT, jObject, queryParameters, "");
            receiveParameters.PrintTags = GetParameter<bool>(XApiParameterNames.XAPIPARAMETERNAMES_PRINT_TAG, jObject, queryParameters, false);
            receiveParameters.ASNItemSeqNum = GetParameter<int>(ParameterNames.PARAMETERNAMES_ASNITEM, jObject, queryParameters, 0);
            receiveParameters.SatisfyPo = GetParameter<bool>(ParameterNames.PARAMETERNAMES_SATISFY, jObject, queryParameters, false);
            receiveParameters.Store = GetParameter<int>(ParameterNames.XAPIPARAMETERNAMES_SEARCH_STORE, jObject, queryParameters, 0);
            receiveParameters.UnitPrice = GetParameter<double>(ParameterNames.PARAMETERNAMES_UNIT_PRICE, jObject, queryParameters, 0);
            return __WarehouseReceive(queryParameters, receiveParameters);
        }

        /// <summary>
        /// The receive list defaults to empty when the request does not send one.
        /// </summary>
        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse BulkWarehouseReceive(QueryParameters queryParameters, Newtonsoft.Json.Linq.JObject jObject) {
            List<WarehouseReceiveParameters> receiveParameters = GetParameter<List<WarehouseReceiveParameters>>(ParameterNames.PARAMETERNAMES_WAREHOUSE_RECEIVE_LIST, jObject, queryParameters, new List<WarehouseReceiveParameters>());

            return __BulkWarehouseReceive(queryParameters, receiveParameters);
        }
    }
}
