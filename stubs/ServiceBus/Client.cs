// Stands in for Azure Service Bus: the app's side (Measure Mobile), with the real Azure.Messaging.ServiceBus client.
// `call` sends one request to the store queue and waits for its reply; `receive` prints and drains a queue.
using Azure.Messaging.ServiceBus;
using Microsoft.WindowsAzure.Storage.Blob;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Threading.Tasks;
using System.Xml;

namespace ServiceBusStandIn
{
    public static class Client
    {
        public static int Call(string method, string json, string legacy, string bodyBlob, string replyBlob, string dataFile, int timeoutSeconds)
        {
            return CallAsync(method, json, legacy, bodyBlob, replyBlob, dataFile, timeoutSeconds).GetAwaiter().GetResult();
        }

        public static int Receive(string queue, string dataFile, int waitSeconds)
        {
            return ReceiveAsync(queue, dataFile, waitSeconds).GetAwaiter().GetResult();
        }

        static async Task<int> CallAsync(string method, string json, string legacy, string bodyBlob, string replyBlob, string dataFile, int timeoutSeconds)
        {
            JObject settings = MobileSettings(dataFile);
            ServiceBusClient storeClient = NewClient((string)settings["StoreQueueAccess"]);
            ServiceBusClient replyClient = NewClient((string)settings["StoreReplyAccess"]);
            ServiceBusReceiver receiver = replyClient.CreateReceiver((string)settings["StoreReplyQueue"]);
            try
            {
                ServiceBusMessage request = new ServiceBusMessage(BinaryXmlString(json));
                request.MessageId = Guid.NewGuid().ToString();
                if (!string.IsNullOrEmpty(method))
                {
                    request.ApplicationProperties["ApiMethod"] = method;
                }
                if (legacy != null)
                {
                    request.ApplicationProperties["Legacy"] = bool.Parse(legacy);
                }
                if (bodyBlob != null)
                {
                    request.ApplicationProperties["BodyBlob"] = bodyBlob;
                }
                if (replyBlob != null)
                {
                    request.ApplicationProperties["ReplyBlobPath"] = replyBlob;
                }
                ServiceBusSender sender = storeClient.CreateSender((string)settings["StoreQueue"]);
                await sender.SendMessageAsync(request);
                Console.Error.WriteLine("sent {0} to '{1}' as message {2}, waiting for the reply on '{3}'", method, settings["StoreQueue"], request.MessageId, settings["StoreReplyQueue"]);

                DateTime deadline = DateTime.UtcNow.AddSeconds(timeoutSeconds);
                while (DateTime.UtcNow < deadline)
                {
                    ServiceBusReceivedMessage reply = await receiver.ReceiveMessageAsync(deadline - DateTime.UtcNow);
                    if (reply == null)
                    {
                        break;
                    }
                    object replyTo;
                    if (!reply.ApplicationProperties.TryGetValue("ReplyToMessageId", out replyTo) || (replyTo as string) != request.MessageId)
                    {
                        // Another caller's reply (or a stale one): give it back; the broker hands it to the next receiver.
                        await receiver.AbandonMessageAsync(reply);
                        continue;
                    }
                    await receiver.CompleteMessageAsync(reply);
                    Print(reply);
                    if (reply.ApplicationProperties.ContainsKey("BodyBlob") && replyBlob != null)
                    {
                        Console.WriteLine("Blob: " + new CloudBlockBlob(new Uri(replyBlob)).DownloadText());
                    }
                    return 0;
                }
                Console.Error.WriteLine("no reply within {0} s", timeoutSeconds);
                return 1;
            }
            finally
            {
                await storeClient.DisposeAsync();
                await replyClient.DisposeAsync();
                await SettleSockets();
            }
        }

        static async Task<int> ReceiveAsync(string queue, string dataFile, int waitSeconds)
        {
            JObject settings = MobileSettings(dataFile);
            string access = (string)settings["StoreCacheAccess"] ?? (string)settings["StoreQueueAccess"];
            ServiceBusClient client = NewClient(access);
            try
            {
                ServiceBusReceiver receiver = client.CreateReceiver(queue);
                int count = 0;
                while (true)
                {
                    ServiceBusReceivedMessage message = await receiver.ReceiveMessageAsync(TimeSpan.FromSeconds(waitSeconds));
                    if (message == null)
                    {
                        break;
                    }
                    Print(message);
                    Console.WriteLine();
                    await receiver.CompleteMessageAsync(message);
                    count++;
                }
                Console.Error.WriteLine("{0} message(s) received from '{1}'", count, queue);
                return 0;
            }
            finally
            {
                await client.DisposeAsync();
                await SettleSockets();
            }
        }

        // Lets the closed connections' last socket callbacks run before exit: Mono 6.8 can abort when they come during shutdown.
        static Task SettleSockets()
        {
            return Task.Delay(500);
        }

        static ServiceBusClient NewClient(string connectionString)
        {
            ServiceBusClientOptions options = new ServiceBusClientOptions { TransportType = ServiceBusTransportType.AmqpWebSockets };
            return new ServiceBusClient(connectionString, options);
        }

        static JObject MobileSettings(string dataFile)
        {
            JObject data = JObject.Parse(File.ReadAllText(dataFile));
            JObject settings = data["SystemConfiguration"]?["MobileSettings"] as JObject;
            if (settings == null)
            {
                throw new InvalidDataException(dataFile + " has no SystemConfiguration.MobileSettings");
            }
            return settings;
        }

        // The request body as Measure Mobile writes it: a string through DataContractSerializer as .NET binary XML.
        static byte[] BinaryXmlString(string text)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                using (XmlDictionaryWriter writer = XmlDictionaryWriter.CreateBinaryWriter(stream))
                {
                    new DataContractSerializer(typeof(string)).WriteObject(writer, text);
                }
                return stream.ToArray();
            }
        }

        static void Print(ServiceBusReceivedMessage message)
        {
            Console.WriteLine("MessageId: " + message.MessageId);
            Console.WriteLine("Body: " + BodyText(message.Body.ToArray()));
            foreach (KeyValuePair<string, object> property in message.ApplicationProperties)
            {
                Console.WriteLine(property.Key + ": " + property.Value);
            }
        }

        // Replies are UTF-8 text; a request (binary XML) is shown as its string.
        static string BodyText(byte[] body)
        {
            if (body.Length > 0 && body[0] == 0x40)
            {
                try
                {
                    using (XmlDictionaryReader reader = XmlDictionaryReader.CreateBinaryReader(body, XmlDictionaryReaderQuotas.Max))
                    {
                        return (string)new DataContractSerializer(typeof(string)).ReadObject(reader);
                    }
                }
                catch (Exception)
                {
                }
            }
            return Encoding.UTF8.GetString(body);
        }
    }
}
