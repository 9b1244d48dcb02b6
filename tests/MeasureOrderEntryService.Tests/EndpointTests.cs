/*
 * End-to-end tests that start the real service under mono-service against a local message broker.
 * They then exchange messages with it over the store, reply and cache queues. RunningService picks
 * a free port, runs the broker on a background thread, and copies the test binaries into a fresh
 * temp folder with a seeded data file. It starts the service and blocks until the service reports
 * it is listening or terminating. A background thread then keeps reading its output until Dispose
 * kills the process. The EndpointTests fixture shares one service across its tests, while the
 * queue failure test starts its own services with bad connection strings.
 */
using Newtonsoft.Json.Linq;
using Rfms.Database;
using ServiceBusStandIn;
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace MeasureOrderEntryService.Tests
{
    /// <summary>
    /// The broker from stubs/ServiceBus and the service under mono-service, over a copy of the service's folder
    /// whose database holds a customer and a product waiting to be added to Measure Mobile's cache.
    /// </summary>
    public sealed class RunningService : IDisposable
    {
        /// <summary>
        /// Path of the seeded data file. Client commands also read it for the queue connection
        /// strings.
        /// </summary>
        public readonly string DataFile;
        private readonly Process _service;
        private readonly Thread _drain;
        /// <summary>
        /// Filled by the drain thread with everything written after startup, once the process
        /// closes its output.
        /// </summary>
        private string _output;

        public RunningService() : this(null, null)
        {
        }

        /// <summary>
        /// The service with other connection strings for its store and reply queues (null: the broker's).
        /// </summary>
        internal RunningService(string storeQueueAccess, string storeReplyAccess)
        {
            // Binding to port 0 lets the OS pick a free port. The listener is released so the
            // broker can take that port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            new Thread(() => new Broker().Run(port)) { IsBackground = true }.Start();

            // A fresh folder for each instance keeps the data file and service.lock of parallel
            // services apart.
            string folder = Path.Combine(Path.GetTempPath(), "moes-service", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory))
            {
                File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
            }
            // All queues go to the local broker by default.
            string access = "Endpoint=sb://127.0.0.1:" + port + ";SharedAccessKeyName=test;SharedAccessKey=test;UseDevelopmentEmulator=true";
            DataFile = Path.Combine(folder, DbLogon.DATA_FILE);
            File.WriteAllText(DataFile, JObject.FromObject(new
            {
                SystemConfiguration = new { MobileSettings = new { User = "mobile", StoreQueue = "store", StoreQueueAccess = storeQueueAccess ?? access, StoreReplyQueue = "store-reply", StoreReplyAccess = storeReplyAccess ?? access, StoreCacheQueue = "store-cache", StoreCacheAccess = access, CacheUpdateTime = "02:00:00" } },
                Tables = JObject.Parse(@"{ ""Customer"": [ { ""SeqNum"": 1, ""LastName"": ""Lee"", ""Phone"": ""555"" }, { ""SeqNum"": 2, ""LastName"": ""Big"", ""Notes"": """ + new string('x', 300 * 1024) + @""" } ],
                    ""Product"": [ { ""SeqNum"": 5, ""ItemNumber"": ""BERBER"", ""MeasureProduct"": 2 } ], ""XCrew"": [ { ""CrewName"": ""Bob"" } ] }")
            }).ToString());

            // The lock file sits inside the instance folder, so each service run has its own lock.
            _service = Process.Start(new ProcessStartInfo("mono-service", "--debug -l:" + Path.Combine(folder, "service.lock") + " MeasureOrderEntryService.exe")
            {
                WorkingDirectory = folder,
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            // Blocks until the service reports it is listening or giving up. If the output ends
            // first, line is null and the assertion fails.
            string line;
            while ((line = _service.StandardOutput.ReadLine()) != null && !line.Contains("Service started, listening to queue") && !line.Contains("the service will terminate"))
            {
            }
            Assert.NotNull(line);
            // Keeps reading the rest of the output so the redirected pipe cannot fill up while the
            // service runs. Output waits on this thread.
            _drain = new Thread(() => _output = _service.StandardOutput.ReadToEnd()) { IsBackground = true };
            _drain.Start();
        }

        /// <summary>
        /// What the service logged after it started (or gave up), once it has stopped.
        /// </summary>
        public string Output
        {
            get
            {
                // Waits at most 10 seconds, so the value may be null if the process has not ended
                // by then.
                _drain.Join(10000);
                return _output;
            }
        }

        /// <summary>
        /// Runs a client command of stubs/ServiceBus (call or receive) and gives what it printed.
        /// </summary>
        public string Run(Func<string, int> command)
        {
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            // The client commands print to the console, so output is captured for the duration of
            // the command. The finally block restores the real writer even when the assertion
            // fails.
            Console.SetOut(output);
            try
            {
                Assert.Equal(0, command(DataFile));
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString();
        }

        /// <summary>
        /// Stops the service as the service manager would (SIGTERM): OnStop runs and the process ends.
        /// </summary>
        public void Dispose()
        {
            // kill with no signal option sends SIGTERM. The folder is deleted only after the
            // process has exited, within 30 seconds.
            Process.Start("kill", _service.Id.ToString()).WaitForExit();
            Assert.True(_service.WaitForExit(30000));
            Directory.Delete(Path.GetDirectoryName(DataFile), true);
        }
    }

    /// <summary>
    /// xUnit creates the RunningService fixture once and shares it across all tests of this class.
    /// </summary>
    public class EndpointTests : IClassFixture<RunningService>
    {
        private readonly RunningService _service;

        public EndpointTests(RunningService service)
        {
            _service = service;
        }

        private string Call(string method, string json, string legacy = null)
        {
            // The client waits up to 60 seconds for the reply.
            return _service.Run(data => Client.Call(method, json, legacy, null, null, data, 60));
        }

        [Fact]
        public void RequestsOnTheStoreQueueAreAnsweredOnTheReplyQueue()
        {
            string reply = Call("Ping", "{}");
            Assert.Contains("Body: \"Pong\"", reply);
            Assert.Contains("IsError: False", reply);
            Assert.Contains("Subject: ping", reply);

            // A page size of 1 makes the reply paged.
            string customers = Call("QueryCustomers", "{\"query\":\"lee\",\"items_per_page\":1}");
            Assert.Contains("Body: [{\"SeqNum\":1,", customers);
            Assert.Contains("Paged: True", customers);
            // Customer 2's large note makes the reply exceed the maximum message size.
            Assert.Contains("Body: \"Maximum message response size exceeded\"", Call("GetCustomer", "{\"seqnum\":2}"));

            // With legacy "false", the Parameters call returns a description naming the method it
            // belongs to.
            Assert.Contains("\"Method\":\"Accounting.PayablesBySupplier\"", Call("Accounting.PayablesBySupplierParameters", "{}", "false"));
            // The unknown method is reported by its lower-cased name.
            Assert.Contains("Unknown method 'accounting.nothing' called", Call("Accounting.Nothing", "{\"legacy\":false}"));
            Assert.Contains("No / Invalid Method Name Supplied", Call("", "{}"));
        }

        [Fact]
        public void AQueueThatCannotBeReachedIsLoggedAndNotUsed()
        {
            // A store queue string that cannot be parsed means the service never connects to the
            // store queue. It still starts, because startup also accepts the termination message.
            RunningService service = new RunningService("not a connection string", null);
            Thread.Sleep(2000);
            service.Dispose();
            Assert.DoesNotContain("Connected to store queue", service.Output);

            // Port 1 has no broker, so the reply queue cannot be reached.
            service = new RunningService(null, "Endpoint=sb://127.0.0.1:1;SharedAccessKeyName=test;SharedAccessKey=test;UseDevelopmentEmulator=true");
            JObject data = JObject.Parse(File.ReadAllText(service.DataFile));
            // The client gets its own copy of the settings with the reply queue pointed at the
            // working broker. It waits there for an answer that the service cannot post, so it
            // returns 1 after 3 seconds.
            data["SystemConfiguration"]["MobileSettings"]["StoreReplyAccess"] = data["SystemConfiguration"]["MobileSettings"]["StoreQueueAccess"];
            string clientData = service.DataFile + ".client";
            File.WriteAllText(clientData, data.ToString());
            Assert.Equal(1, Client.Call("Ping", "{}", null, null, null, clientData, 3));
            service.Dispose();
            Assert.Contains("Error posting message to queue", service.Output);
        }

        [Fact]
        public void ConfigDataUpdateAndCacheUpdateSendTheirPacketsToTheCacheQueue()
        {
            Assert.Contains("Body: true", Call("configdataupdate", "{}"));
            // The two-second pause gives the service time to post its packets before the cache
            // queue is read.
            Thread.Sleep(2000);
            string config = _service.Run(data => Client.Receive("store-cache", data, 5));
            Assert.Contains("Subject: CONFIG-Crewnames", config);
            Assert.Contains("Body: [\"Bob\"]", config);

            Assert.Contains("Body: true", Call("CacheUpdate", "{}"));
            Thread.Sleep(2000);
            string cache = _service.Run(data => Client.Receive("store-cache", data, 5));
            Assert.Contains("Subject: CACHE-CacheAdd", cache);
            // Product BERBER is added to the cache because of the MeasureProduct flag in the
            // seeded data.
            Assert.Contains("\"ItemNumber\":\"BERBER\"", cache);
        }
    }
}
