/*
 * Runs as a Windows service that pulls requests off an Azure Service Bus store queue, hands each
 * one to a message handler and posts the result to a reply queue. The constructor reads queue
 * names, access strings and limits from the database system configuration and App.config, and may
 * set up a daily Quartz job. OnStart then builds the queue clients that OnMessage and
 * SendServiceResponse share. For each message, OnMessage reads the JSON body from the message
 * itself or from a blob, and picks a legacy or model handler. ProcessMessage dispatches on the
 * lowercased ApiMethod, and GenerateResponse packs the result with its paging and error
 * properties. A "configdataupdate" request also starts a background push of configuration lists to
 * a separate cache queue, and OnStop or OnShutdown tears the clients and scheduler down.
 */
using Azure.Messaging.ServiceBus;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using NLog;
using Quartz;
using Quartz.Impl;
using Rfms.Core.Api;
using Rfms.Core.Api.SchedulePro;
using Rfms.Database;
using Rfms.JsonModel.Common;
using Rfms.JsonModel.Converters;
using Rfms.JsonModel.Legacy;
using Rfms.Model.Common;
using Rfms.Model.Modules.OrderEntry;
using Rfms.Model.Modules.Config;
using Rfms.Model.Query;
using Rfms.Utility;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.ServiceProcess;
using System.Threading.Tasks;
using System.Xml;
using Microsoft.WindowsAzure.Storage.Blob;
using System.Text;
using MobileCacheUpdater;
using MeasureOrderEntryService.Model;

namespace MeasureOrderEntryService
{
    public class RfmsDataEndpoint : ServiceBase
    {
        static private readonly Logger LOG = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Bounds for the App.config overrides: concurrent calls are clamped to 5..64 (default 20),
        /// and lock renewal to 5..10 minutes (default 5).
        /// </summary>
        private static int DEFAULT_CONCURRENT_CALLS = 20;
        private static int MIN_CONCURRENT_CALLS = 5;
        private static int MAX_CONCURRENT_CALLS = 64;
        private static int DEFAULT_MAX_AUTOLOCK_RENEWAL_DURATION = 5;
        private static int MIN_DEFAULT_MAX_AUTOLOCK_RENEWAL_DURATION = 5;
        private static int MAX_DEFAULT_MAX_AUTOLOCK_RENEWAL_DURATION = 10;

        /// <summary>
        /// Filled once from DbLogon.SystemConfiguration.MobileSettings in the constructor, then
        /// only read by OnStart, ConfigDataUpdate and the reply builders.
        /// </summary>
        string _defaultUsername, _storeQueueAccess, _storeQueue, _storeReplyAccess, _storeReplyQueue, _cacheUpdateAccess, _cacheUpdateQueue;
        int _maxConcurrentCalls = DEFAULT_CONCURRENT_CALLS, _maxAutoLockRenewalDuration = DEFAULT_MAX_AUTOLOCK_RENEWAL_DURATION;
        /// <summary>
        /// When true, the constructor schedules no in-process Quartz job, and StopService skips
        /// scheduler shutdown.
        /// </summary>
        private bool _cacheUpdateScheduledTask;
        /// <summary>
        /// Created in OnStart and disposed in StopService, so messages can only be handled or
        /// replied to between those two calls.
        /// </summary>
        ServiceBusClient _incomingServiceBusClient, _replyServiceBusClient;
        ServiceBusProcessor _incomingClient;
        ServiceBusSender _replyClient;
        TimeSpan _cacheUpdateTime;
        private IScheduler _scheduler;



        public RfmsDataEndpoint()
        {
            // Runs before ServiceName is assigned below, so the name set here is replaced by
            // "Measure Order Entry Service".
            InitializeComponent();

            string appConfigPath = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
            // DbLogon must be initialized from the executable's directory before
            // SystemConfiguration is read below.
            DbLogon.Initialize(appConfigPath, System.Environment.UserName, Rfms.Model.Flags.UnitTestDatabase.RfmsData);

            ServiceName = "Measure Order Entry Service";

            // Get default logon username from rfms data registry.
            _defaultUsername = DbLogon.SystemConfiguration.MobileSettings.User;
            // With no mobile user configured, the service runs database calls as the Windows
            // account it runs under.
            if (string.IsNullOrWhiteSpace(_defaultUsername))
            {
                _defaultUsername = Environment.UserName;
            }
            DbLogon.Username = _defaultUsername;
            LOG.Info("Username is '{username}'", DbLogon.Username);

            _storeQueue = DbLogon.SystemConfiguration.MobileSettings.StoreQueue;
            _storeQueueAccess = DbLogon.SystemConfiguration.MobileSettings.StoreQueueAccess;
            _storeReplyAccess = DbLogon.SystemConfiguration.MobileSettings.StoreReplyAccess;
            _storeReplyQueue = DbLogon.SystemConfiguration.MobileSettings.StoreReplyQueue;
            _cacheUpdateAccess = DbLogon.SystemConfiguration.MobileSettings.StoreCacheAccess;
            _cacheUpdateQueue = DbLogon.SystemConfiguration.MobileSettings.StoreCacheQueue;
            _cacheUpdateTime = DbLogon.SystemConfiguration.MobileSettings.CacheUpdateTime;

            // GetConcurrentCalls from App.config.
            string StringValue = null;
            _maxConcurrentCalls = DEFAULT_CONCURRENT_CALLS;
            // Worked example: a setting of "100" is clamped to 64 and "2" is raised to 5. A
            // missing or blank setting keeps 20, and an exception while reading falls back to 20.
            try
            {
                StringValue = ConfigurationManager.AppSettings["MaxConcurrentCalls"];
                if (!string.IsNullOrWhiteSpace(StringValue))
                {
                    int invalue = Utilities.ConvertType<int>(StringValue, DEFAULT_CONCURRENT_CALLS);
                    if (invalue < MIN_CONCURRENT_CALLS)
                    {
                        invalue = MIN_CONCURRENT_CALLS;
                    }
                    else if (invalue > MAX_CONCURRENT_CALLS)
                    {
                        invalue = MAX_CONCURRENT_CALLS;
                    }
                    _maxConcurrentCalls = invalue;
                }
            }
            catch (Exception)
            {
                _maxConcurrentCalls = DEFAULT_CONCURRENT_CALLS;
            }
            LOG.Info("Max concurrent calls {MaxConcurrentCalls}", _maxConcurrentCalls);

            // Get MaxAutoLockRenewalDurations from App.config.
            _maxAutoLockRenewalDuration = DEFAULT_MAX_AUTOLOCK_RENEWAL_DURATION;
            // Same clamping for lock renewal, in minutes: "30" becomes 10 and "1" becomes 5.
            try
            {
                StringValue = ConfigurationManager.AppSettings["MaxAutoLockRenewalDuration"];
                if (!string.IsNullOrWhiteSpace(StringValue))
                {
                    int invalue = Utilities.ConvertType<int>(StringValue, DEFAULT_MAX_AUTOLOCK_RENEWAL_DURATION);
                    if (invalue < MIN_DEFAULT_MAX_AUTOLOCK_RENEWAL_DURATION)
                    {
                        invalue = MIN_DEFAULT_MAX_AUTOLOCK_RENEWAL_DURATION;
                    }
                    else if (invalue > MAX_DEFAULT_MAX_AUTOLOCK_RENEWAL_DURATION)
                    {
                        invalue = MAX_DEFAULT_MAX_AUTOLOCK_RENEWAL_DURATION;
                    }
                    _maxAutoLockRenewalDuration = invalue;
                }
            }
            catch (Exception)
            {
                _maxAutoLockRenewalDuration = DEFAULT_MAX_AUTOLOCK_RENEWAL_DURATION;
            }
            LOG.Info("Max auto lock renewal durations {MaxAutoLockRenewalDuration} minutes", _maxAutoLockRenewalDuration);

            StringValue = ConfigurationManager.AppSettings["CacheUpdateScheduledTask"];
            // A missing or unparsable setting passes false as the fallback to ConvertType, which
            // turns on the in-process schedule below.
            _cacheUpdateScheduledTask = Utilities.ConvertType<bool>(StringValue, false);
            LOG.Info("Cache update through scheduled task {CacheUpdateScheduledTask}", _cacheUpdateScheduledTask);

            if (!_cacheUpdateScheduledTask)
            {
                try
                {
                    // The scheduler is created only once per instance and is cleared first, so a
                    // job with the same "CacheUpdate" identity left from an earlier registration
                    // does not collide with the new one.
                    if (_scheduler == null)
                    {
                        ISchedulerFactory sf = new StdSchedulerFactory();
                        _scheduler = sf.GetScheduler().Result;
                    }
                    _scheduler.Clear().Wait();

                    IJobDetail cacheUpdateJob = JobBuilder.Create<CacheUpdater>()
                        .WithIdentity("CacheUpdate", "RfmsDataEndpoint")
                        .Build();

                    // Fires daily at the hour and minute of CacheUpdateTime; for example, 02:30
                    // gives a cron trigger at 2:30 every day. StartNow sets only the trigger's
                    // start time, not an immediate run.
                    ITrigger cacheUpdateTrigger = TriggerBuilder.Create()
                        .WithIdentity("CacheUpdateTrigger", "RfmsDataEndpoint")
                        .WithSchedule(
                            CronScheduleBuilder.DailyAtHourAndMinute(_cacheUpdateTime.Hours, _cacheUpdateTime.Minutes)
                        )
                        .ForJob(cacheUpdateJob)
                        .StartNow()
                        .Build();

                    _scheduler.ScheduleJob(cacheUpdateJob, cacheUpdateTrigger).Wait();
                    _scheduler.Start().Wait();
                }
                catch (Exception e)
                {
                    // A scheduling failure is only logged, and the constructor still completes, so
                    // the service runs without the daily job.
                    LOG.Error(e, "Could not schedule the cache update");
                }
            }
        }

        // Models Store Queue acccess key we use to connect to the queue.
        public string StoreQueueAccess
        {
            get
            {
                return _storeQueueAccess;
            }
        }

        // Models the Name of the Store Queue to listen to
        public string StoreQueue
        {
            get
            {
                return _storeQueue;
            }
        }

        // Store Access key required to write to reply queue.
        public string StoreReplyAccess
        {
            get
            {
                return _storeReplyAccess;
            }
        }

        // Models the Name of the Store Reply Queue to write to
        public string StoreReplyQueue
        {
            get
            {
                return _storeReplyQueue;
            }
        }

        // Cache Update access key required to write to config data update queue
        public string CacheUpdateAccess
        {
            get
            {
                return _cacheUpdateAccess;
            }
        }



        /// <summary>
        /// Declared async void so the service control manager call returns at the first await.
        /// Exceptions after that point are not reported to the caller.
        /// </summary>
        protected override async void OnStart(string[] args)
        {
            // Asks for 300000 ms (five minutes) of start-up time before the service is considered
            // hung.
            try { RequestAdditionalTime(300000); } catch (NotImplementedException) { } // mono-service has no service manager to ask
            LOG.Info("Using StoreId: {_storeQueue}", _storeQueue);
            LOG.Info("Using StoreQueue: {_storeQueue}", _storeQueue);
            LOG.Info("Using StoreReplyQueue: {_storeReplyQueue}", _storeReplyQueue);

            // These three values are required. With any one missing, the service stops itself
            // before creating clients.
            if ((_storeQueue == null) || (_storeQueueAccess == null) || (_storeReplyAccess == null))
            {
                LOG.Error("Please modify your app.config to include all required settings.");
                Stop();
                return;
            }

            //***Store Queue Connect 
            LOG.Info("Connecting to store queue...");
            try
            {
                // AmqpWebSockets carries AMQP over WebSockets on port 443 instead of the plain
                // AMQP port.
                ServiceBusClientOptions clientOption = new ServiceBusClientOptions { TransportType = ServiceBusTransportType.AmqpWebSockets };

                //***Create ServiceBusClient instance via azure connection string.
                _incomingServiceBusClient = new ServiceBusClient(_storeQueueAccess, clientOption);

                LOG.Info("Using MaxConcurrentCalls: {_maxConcurrentCalls} calls", _maxConcurrentCalls);
                LOG.Info("Using MaxAutoLockRenewalDuration: {_maxAutoLockRenewalDuration} minutes", _maxAutoLockRenewalDuration);
                // AutoCompleteMessages is off because OnMessage completes each message itself. A
                // lock renewal of 5 becomes a TimeSpan of 00:05:00.
                ServiceBusProcessorOptions _incomingOptions = new ServiceBusProcessorOptions
                {
                    AutoCompleteMessages = false,
                    MaxConcurrentCalls = _maxConcurrentCalls,
                    MaxAutoLockRenewalDuration = new TimeSpan(0, _maxAutoLockRenewalDuration, 0),
                };

                // Both handlers must be attached before StartProcessingAsync, which the Service
                // Bus processor requires.
                _incomingClient = _incomingServiceBusClient.CreateProcessor(_storeQueue, _incomingOptions);
                _incomingClient.ProcessMessageAsync += OnMessage;
                _incomingClient.ProcessErrorAsync += OnError;
            }
            catch (Exception E)
            {
                LOG.Error(E, "Could not connect to store queue, the service will terminate.");
                Stop();
                return;
            }

            //***Reply Queue Connect 
            try
            {
                ServiceBusClientOptions clientOption = new ServiceBusClientOptions { TransportType = ServiceBusTransportType.AmqpWebSockets };

                //***Create ServiceBusClient instance via azure connection string.
                _replyServiceBusClient = new ServiceBusClient(_storeReplyAccess, clientOption);
                // The reply sender is created before processing starts, so OnMessage can always
                // reply once messages arrive.
                _replyClient = _replyServiceBusClient.CreateSender(_storeReplyQueue);
            }
            catch (Exception E)
            {
                LOG.Error(E, "Could not connect to reply queue, the service will terminate.");
                Stop();
                return;
            }

            LOG.Info("Connected to store queue");
            // Processing starts only after both connections succeed. Either failure stops the
            // service before any message is read.
            await _incomingClient.StartProcessingAsync();
            LOG.Info("Service started, listening to queue....");

        }

        protected override void OnStop()
        {
            // Stop and shutdown share one teardown path.
            StopService();
        }

        protected override void OnShutdown()
        {
            StopService();
        }

        /// <summary>
        /// Each dispose sits in its own try block, so a failure, or a null client from an aborted
        /// OnStart, does not skip the remaining steps. The order is: stop receiving, close the
        /// incoming client, close the reply sender, close the reply client, then the scheduler.
        /// </summary>
        private async void StopService()
        {
            try
            {
                await _incomingClient.StopProcessingAsync();
            }
            catch (Exception) { }
            try
            {
                await _incomingServiceBusClient.DisposeAsync();
            }
            catch (Exception) { }
            try
            {
                await _replyClient.DisposeAsync();
            }
            catch (Exception) { }
            try
            {
                await _replyServiceBusClient.DisposeAsync();
            }
            catch (Exception) { }
            // The scheduler only exists when the constructor created it, so it is only torn down
            // under the same flag. Setting it to null lets a later schedule create a new one.
            if (!_cacheUpdateScheduledTask)
            {
                try
                {
                    if (_scheduler != null)
                    {
                        _scheduler.Standby();
                        _scheduler.Clear();
                        await _scheduler.Shutdown();
                        _scheduler = null;
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Sends a final config data update up to the Azure cache update queue
        /// </summary>
        private async void ConfigDataUpdate()
        {
            // Uses its own short-lived client and sender for the cache queue, disposed in finally,
            // separate from the clients built in OnStart.
            int i;
            ServiceBusClient cacheUpdateClient = null;
            ServiceBusSender cacheUpdateSend = null;
            List<ServiceBusMessage> messages = new List<ServiceBusMessage>();
            try
            {
                // Database queries below run as the default user, whatever user the current
                // request used.
                DbLogon.Username = _defaultUsername;

                //Initialize Azure queue client
                ServiceBusClientOptions clientOption = new ServiceBusClientOptions { TransportType = ServiceBusTransportType.AmqpWebSockets };
                cacheUpdateClient = new ServiceBusClient(_cacheUpdateAccess, clientOption);
                cacheUpdateSend = cacheUpdateClient.CreateSender(_cacheUpdateQueue);

                //Generate Config Data Requests                
                LOG.Info("Building list of config data messages");
                // All messages are built before any is sent, so an exception while querying means
                // nothing at all reaches the cache queue.
                messages.Add(CreateConfigDataMessage("CONFIG-ListSalespersons", User.List(true)));
                messages.Add(CreateConfigDataMessage("CONFIG-ProductCodes", LegacyProductCode.ListProductCodes()));
                messages.Add(CreateConfigDataMessage("CONFIG-InventoryCodes", LegacyProductCode.ListInventoryCodes()));
                messages.Add(CreateConfigDataMessage("CONFIG-ServiceCodes", LegacyProductCode.ListServiceCodes()));
                messages.Add(CreateConfigDataMessage("CONFIG-Parameters", LegacyUserParameters.Get(_defaultUsername)));
                List<LegacyUserParameters> allUserParameters = LegacyUserParameters.GetParametersForAllUsers();
                //Send Config Parameters(UserDefaults) in group of 3(This is one of the biggest config sync function so sending it in chunks).
                for (i = 0; i < allUserParameters.Count; i += 3)
                {
                    List<LegacyUserParameters> userParameter = Utilities.GetSubset(allUserParameters, i, 3);
                    messages.Add(CreateConfigDataMessage("CONFIG-ParametersList", userParameter));
                }
                messages.Add(CreateConfigDataMessage("CONFIG-CustomerTypes", LegacyCustomerType.ToJsonModel(JobType.List(true))));
                messages.Add(CreateConfigDataMessage("CONFIG-UpTypes", LegacyUpType.ToJsonModel(CMUPTYPE.List(true))));
                messages.Add(CreateConfigDataMessage("CONFIG-Receipts", LegacyReceiptConfig.ToJsonModel(ReceiptConfig.List(true))));
                messages.Add(CreateConfigDataMessage("CONFIG-CreditCardConfigs", CreditCardConfJsonModel.ToJsonModel(CreditCardConf.List())));
                messages.Add(CreateConfigDataMessage("CONFIG-AdSources", LegacyAdSource.ToJsonModel(AdSource.List(true))));
                messages.Add(CreateConfigDataMessage("CONFIG-LineGroups", LineGroupJsonModel.ToJsonModel(LineGroup.List(true))));
                messages.Add(CreateConfigDataMessage("CONFIG-Crewnames", XCrew.ListCrewnames(true)));
                // Carries an empty body, and is queued before the note chunks so that the
                // sequential sends below deliver the clear ahead of the new notes.
                messages.Add(CreateConfigDataMessage("CONFIG-RecurringNotes-CLEAR", null));
                //Send recurring notes in groups of 20.
                List<LegacyRecurringNote> LegacyStandardNote = new List<LegacyRecurringNote>();
                foreach (StandardNote note in StandardNote.List())
                {
                    LegacyStandardNote.Add(new LegacyRecurringNote(note));
                }
                // Chunks of 20: 45 notes give i = 0, 20 and 40, so three CONFIG-RecurringNotes
                // messages.
                for (i = 0; i < LegacyStandardNote.Count; i += 20)
                {
                    List<LegacyRecurringNote> recurringNotes = Utilities.GetSubset(LegacyStandardNote, i, 20);
                    messages.Add(CreateConfigDataMessage("CONFIG-RecurringNotes", recurringNotes));
                }
                LOG.Info("Done building list of config data messages");

                //Send Azure queue messages (no reply expected)
                foreach (ServiceBusMessage message in messages)
                {
                    // CreateConfigDataMessage returns null for bodies over the size limit, and
                    // those are skipped rather than sent.
                    if (message != null)
                    {
                        // Sends are awaited one by one, which keeps queue order the same as list
                        // order.
                        await cacheUpdateSend.SendMessageAsync(message);
                    }
                }
                LOG.Info("List of config data sent");
            }
            catch (Exception e)
            {
                // Errors are only logged, because the originating request was already answered
                // when this ran in the background.
                LOG.Error(e, "Error sending config data");
            }
            finally
            {
                try
                {
                    if (cacheUpdateSend != null)
                    {
                        await cacheUpdateSend.DisposeAsync();
                    }
                }
                catch (Exception) { }
                try
                {
                    if (cacheUpdateClient != null)
                    {
                        await cacheUpdateClient.DisposeAsync();
                    }
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Builds a message for a specific cache update API request
        /// </summary>
        /// <param name="method">method that should be utilized on the SE side.</param>
        /// <param name="data">data to send in the message body</param>
        /// <returns>message</returns>
        private ServiceBusMessage CreateConfigDataMessage(string method, object data)
        {
            ServiceBusMessage message = null;
            // Null data gives an empty body, as used by the CLEAR message.
            string body = (data != null) ? JsonConvert.SerializeObject(data) : "";
            int bodySize = Encoding.UTF8.GetByteCount(body);
            // 256 * 1024 = 262144 UTF-8 bytes; a body of that size or more is logged and yields
            // null.
            if (bodySize < (256 * 1024)) //256k request body size limit. Not sure if this includes encoding on the client side though. Since every request should be very small, we'll be conservative and just use 256k.
            {
                message = new ServiceBusMessage(body);
                // The method name goes in both ReplyToMessageId and Subject, so receivers can
                // route by either. IsError is always false here.
                message.ApplicationProperties["ReplyToMessageId"] = method;
                message.ApplicationProperties["StoreId"] = _storeQueue;
                message.ApplicationProperties["Subject"] = method;
                message.ApplicationProperties["ApiTime"] = "";
                message.ApplicationProperties["IsError"] = false;

            }
            else
            {
                LOG.Error("{Method} exceeded body size {Size}", method, bodySize);
            }
            return message;
        }



        /// <summary>
        /// message pump received a message off the azure service bus
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        private Task OnMessage(ProcessMessageEventArgs args)
        {
            // Returns an already completed Task: all the work, including the reply send, runs
            // synchronously on the processor's thread.
            if (args != null)
            {
                AbstractMessageHandlerResponse replyResponse = null;
                DateTime start = DateTime.Now;
                string messageId = null;
                string method = null;
                JObject jObject = null;
                string replyBlobPath = null;
                bool useLegacy = true;
                try
                {
                    if (args.Message != null)
                    {
                        messageId = args.Message.MessageId;

                        if (args.Message.ApplicationProperties.ContainsKey("ApiMethod"))
                        {
                            // Lowercased so that dispatch in ProcessMessage is case-insensitive;
                            // "ConfigDataUpdate" matches "configdataupdate".
                            method = ((string)args.Message.ApplicationProperties["ApiMethod"]).ToLower();
                        }
                        // When present, the reply body is uploaded to this blob URI instead of
                        // being placed in the reply message.
                        if (args.Message.ApplicationProperties.ContainsKey("ReplyBlobPath"))
                        {
                            replyBlobPath = (string)args.Message.ApplicationProperties["ReplyBlobPath"];
                        }

                        string JsonBody = "";

                        try
                        {
                            // BodyBlob holds the URI of a blob with the real JSON. If that blob
                            // does not exist, or anything here throws, the message's own body is
                            // read instead.
                            if (args.Message.ApplicationProperties.ContainsKey("BodyBlob"))
                            {
                                //message body is over the azure message size limit. Actual data is in blob.
                                CloudBlockBlob cloudBlockBlob = new CloudBlockBlob(new Uri(args.Message.ApplicationProperties["BodyBlob"].ToString()));
                                if (cloudBlockBlob.Exists())
                                {
                                    JsonBody = cloudBlockBlob.DownloadText();
                                }
                                else
                                {
                                    JsonBody = ReadBodyJson(args.Message);
                                }
                            }
                            else
                            {
                                JsonBody = ReadBodyJson(args.Message);
                            }
                        }
                        catch (Exception)
                        {
                            //Ignore exception and fall back to legacy method of reading body
                            JsonBody = ReadBodyJson(args.Message);
                        }

                        try
                        {
                            // Parse errors give null, and so does valid JSON that is not an object
                            // (an array, say), because of the "as JObject" cast; handlers then
                            // receive a null jObject.
                            jObject = JsonConvert.DeserializeObject(JsonBody, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }) as JObject;
                        }
                        catch (Exception)
                        {
                            jObject = null;
                        }

                        // Starts from true, so a message with no legacy indication goes to the
                        // legacy MessageHandler.
                        useLegacy = GetLegacy(args.Message, jObject, useLegacy);
                        LOG.Info("\"{messageId}\" Use legacy message handler: {legacy}", messageId, useLegacy);

                        ProcessMessage(messageId, useLegacy, method, replyBlobPath, start, jObject);
                    }
                    else
                    {
                        LOG.Error("\"{messageId}\" null message", messageId);
                    }
                }
                catch (Exception E)
                {
                    LOG.Error(E, "\"{messageId}\" Unexpected error in message processor", messageId);
                    if (args.Message != null)
                    {
                        // Only reached for failures outside ProcessMessage's own handling; the
                        // client still gets an error reply, with no blob path.
                        replyResponse = new AbstractMessageHandlerResponse("", true, string.Format("Error receiving message from queue: {0}", E.Message), new QueryParameters());
                        SendServiceResponse(replyResponse, method, null, args.Message.MessageId, start);
                    }
                }
                finally
                {
                    // Runs even after errors, so a failed message is completed and removed rather
                    // than redelivered. Wait blocks until the broker confirms.
                    args.CompleteMessageAsync(args.Message).Wait();
                }
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Turn azure data into a string
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        private string ReadBodyJson(ServiceBusReceivedMessage message)
        {
            // Reads the body as a string written by DataContractSerializer in .NET binary XML
            // format. Any failure is logged and yields "".
            string body = "";
            try
            {
                if (message != null)
                {
                    if (message.Body != null)
                    {
                        DataContractSerializer serializer = new DataContractSerializer(typeof(string));
                        using (Stream bodyStream = message.Body.ToStream())
                        {
                            using (XmlDictionaryReader reader = XmlDictionaryReader.CreateBinaryReader(
                                bodyStream, XmlDictionaryReaderQuotas.Max))
                            {
                                object bodyPart = serializer.ReadObject(reader);

                                if (bodyPart != null)
                                {
                                    body = bodyPart as string;
                                }
                                // A null object, or one that is not a string, becomes "", so
                                // callers never get null.
                                if (body == null)
                                {
                                    body = "";
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LOG.Error(e, "Error deserializing body string to JSON string (not .NET binary XML)");
            }
            return body;
        }

        /// <summary>
        /// message oump error
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        private Task OnError(ProcessErrorEventArgs args)
        {
            // Only logs. The processor keeps running, and no reply is sent for these errors.
            if (args != null)
            {
                if (args.Exception != null)
                {
                    LOG.Error(args.Exception, "Exception in message proccessors");
                }
                else
                {
                    LOG.Error("Exception in message pump no exception provided");

                }
            }
            else
            {
                LOG.Error("Exception in message pump no exception provided");

            }
            return Task.CompletedTask;
        }



        //Grab legacy flag from message attribute if it exists.
        private bool GetLegacy(ServiceBusReceivedMessage message, JObject jObject, bool defaultValue)
        {
            // A "Legacy" application property takes precedence over a "legacy" key in the JSON,
            // which is matched ignoring case. If conversion fails, the caller's default is
            // returned.
            bool legacy = defaultValue;
            try
            {
                //if message flag is present, use it
                if (message.ApplicationProperties.ContainsKey("Legacy"))
                {
                    legacy = Utilities.ConvertType<bool>(message.ApplicationProperties["Legacy"], defaultValue);
                }
                //otherwise attempt to get flag from json. in all the places this would possibly be needed, it will already have to do JSON 
                //deserialization as part of the request so there is practically no additional overhead.
                else
                {
                    if ((jObject != null) && jObject.TryGetValue("legacy", StringComparison.InvariantCultureIgnoreCase, out JToken val))
                    {
                        legacy = jObject.GetValue("legacy", StringComparison.InvariantCultureIgnoreCase).ToObject<bool>();
                    }
                }
            }
            catch (Exception)
            {
                legacy = defaultValue;
            }
            return legacy;
        }

        /// <summary>
        /// method will parse incoming message and prep the proper handler to handle the message
        /// </summary>
        private void ProcessMessage(string messageId, bool useLegacy, string method,
                                    string replyBlobPath, DateTime start, JObject jObject)
        {
            AbstractMessageHandlerResponse replyResponse = null;
            IMessageHandler messageHandler;
            // A new handler is created for each message, so no handler state carries over between
            // requests.
            if (useLegacy)
            {
                messageHandler = new MessageHandler();
            }
            else
            {
                messageHandler = new ModelMessageHandler();
            }
            try
            {
                if (method != null)
                {
                    // Compared in lowercase because OnMessage lowercased it.
                    if (method == "configdataupdate")
                    {
                        try
                        {
                            // The task only starts the async void method and finishes at its first
                            // await. The reply below is sent without waiting for the config data
                            // to go out, and later exceptions are caught inside ConfigDataUpdate
                            // rather than here.
                            Task t = new Task(() => ConfigDataUpdate());
                            t.Start();
                            replyResponse = new AbstractMessageHandlerResponse("ConfigDataUpdate", false, true, new QueryParameters());
                        }
                        catch (Exception receiveException)
                        {
                            LOG.Error(receiveException);
                            replyResponse = new AbstractMessageHandlerResponse("ConfigDataUpdate", receiveException);
                        }
                    }
                    else
                    {
                        replyResponse = messageHandler.HandleMethodCall(_defaultUsername, messageId, method, jObject);
                    }
                }
                else
                {
                    // A message without an ApiMethod property still gets an error reply rather
                    // than none.
                    replyResponse = new AbstractMessageHandlerResponse("",
                                                                       true,
                                                                       "No / Invalid Method Name Supplied",
                                                                       new QueryParameters()
                                                                       );
                    LOG.Error("\"{messageId}\" No / Invalid Method Name Supplied", messageId);
                }
            }
            catch (Exception E)
            {
                replyResponse = new AbstractMessageHandlerResponse("",
                                                                   true,
                                                                   string.Format("Error processing message from queue: {0}", E.Message),
                                                                   new QueryParameters()
                                                                   );
                LOG.Error(E, "\"{messageId}\" Error processing message from queue", messageId);
            }

            // Every path above sets replyResponse, so each message that reaches this point is
            // answered once.
            SendServiceResponse(replyResponse, method, replyBlobPath, messageId, start);
        }

        /// <summary>
        /// posts a model message back to store queue reply queue 
        /// </summary>
        /// <param name="response"></param>
        private void SendServiceResponse(AbstractMessageHandlerResponse response, string method, string replyBlobPath, string messageId, DateTime start)
        {
            // A null response sends nothing. Send failures are only logged, and the incoming
            // message is still completed by OnMessage.
            if (response != null)
            {
                try
                {
                    ServiceBusMessage replyMessage = GenerateResponse(method, response, start, replyBlobPath, messageId);
                    // Blocks until the send finishes, keeping replies in step with message
                    // completion in OnMessage.
                    _replyClient.SendMessageAsync(replyMessage).Wait();
                }
                catch (Exception E)
                {
                    LOG.Error(E, "\"{messageId}\" Error posting message to queue", messageId);
                }
            }
        }

        /// <summary>
        /// generate out bound message
        /// </summary>
        /// <param name="method"></param>
        /// <param name="response"></param>
        /// <returns></returns>
        private ServiceBusMessage GenerateResponse(string method, AbstractMessageHandlerResponse response, DateTime startTime, string replyBlobPath, string messageId)
        {
            ServiceBusMessage replyMessage = null;

            string jsonValue = "";
            // Handlers that already produced text skip serialization, and Zip decides whether
            // RfmsJsonSerializer compresses the value. A null result becomes the literal text
            // "null response".
            if (response.SkipJsonSerialize)
            {
                jsonValue = (response.Results != null) ? response.Results.ToString() : "null response";
            }
            else
            {
                jsonValue = RfmsJsonSerializer.SerializeToString((response.Results != null) ? response.Results : "null response", response.Zip);
            }

            int bodySize = Encoding.UTF8.GetByteCount(jsonValue);


            // A reply blob path is checked first, so a large result still gets through when the
            // caller supplied one. The message then has an empty body and BodyBlob holds only the
            // blob name.
            if ((replyBlobPath != null) && (replyBlobPath.Length > 0))
            {
                //upload reply data to azure custom path.
                replyMessage = new ServiceBusMessage();
                replyMessage.ApplicationProperties["IsError"] = response.IsError;
                CloudBlockBlob cloudBlockBlob = new CloudBlockBlob(new Uri(replyBlobPath));
                cloudBlockBlob.UploadText(jsonValue);
                replyMessage.ApplicationProperties["BodyBlob"] = cloudBlockBlob.Name;
            }
            else if (bodySize > (256 * 1024)) //256k request body size limit. Not sure if this includes encoding on the client side though. Since every request should be very small, we'll be conservative and just use 256k.
            {
                replyMessage = new ServiceBusMessage(RfmsJsonSerializer.SerializeToString("Maximum message response size exceeded", response.Zip));
                replyMessage.ApplicationProperties["IsError"] = true;
            }
            else
            {
                replyMessage = new ServiceBusMessage(jsonValue);
                replyMessage.ApplicationProperties["IsError"] = response.IsError;
            }

            replyMessage.ApplicationProperties["ReplyToMessageId"] = messageId;
            replyMessage.ApplicationProperties["StoreId"] = _storeQueue;
            // Properties set on every reply, whichever body branch was taken; paging values come
            // straight from the handler response.
            replyMessage.ApplicationProperties["Subject"] = (method == null) ? "" : method;
            replyMessage.ApplicationProperties["Zip"] = response.Zip;
            replyMessage.ApplicationProperties["Paged"] = response.Paged;
            replyMessage.ApplicationProperties["CurrentPage"] = response.CurrentPage;
            replyMessage.ApplicationProperties["ItemsPerPage"] = response.ItemsPerPage;
            replyMessage.ApplicationProperties["ItemCount"] = response.TotalItemCount;
            replyMessage.ApplicationProperties["TotalPages"] = response.TotalPages;
            // The property is only added when true, so receivers must treat a missing key as
            // false.
            if (response.LightWeight)
            {
                replyMessage.ApplicationProperties["Lightweight"] = true;
            }
            replyMessage.ApplicationProperties["FilterDenied"] = response.FilterDenied;
            // Milliseconds since the message was received, with no decimals: 1234.56 ms becomes
            // "1235".
            replyMessage.ApplicationProperties["ApiTime"] = (DateTime.Now - startTime).TotalMilliseconds.ToString("F0");

            return replyMessage;
        }

        /// <summary>
        /// Disposes the designer container, if any, before the base ServiceBase cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// CanShutdown lets the service receive OnShutdown when the system shuts down.
        /// </summary>
        private void InitializeComponent()
        {
            this.CanShutdown = true;
            this.ServiceName = "StoreLinkAgentService";
        }
    }

}
