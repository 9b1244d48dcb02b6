// Stands in for Azure Service Bus: entry point of the broker and of the client commands.
using System;
using System.Collections.Generic;

namespace ServiceBusStandIn
{
    public static class Program
    {
        const string Usage = @"usage:
  ServiceBus.exe broker [--port 5300]
  ServiceBus.exe call METHOD [JSON] [--legacy false] [--body-blob URL] [--reply-blob URL] [--data RfmsData.json] [--timeout 60]
  ServiceBus.exe receive QUEUE [--data RfmsData.json] [--wait 5]
  ServiceBus.exe blob-url CONTAINER/BLOB [--account-url http://127.0.0.1:10000/devstoreaccount1]
  ServiceBus.exe blob-put CONTAINER/BLOB FILE [--account-url http://127.0.0.1:10000/devstoreaccount1]";

        public static int Main(string[] args)
        {
            List<string> words = new List<string>();
            Dictionary<string, string> options = new Dictionary<string, string>();
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i].StartsWith("--") && i + 1 < args.Length)
                {
                    options[args[i].Substring(2)] = args[++i];
                }
                else
                {
                    words.Add(args[i]);
                }
            }
            string command = words.Count > 0 ? words[0] : "";
            string data = Option(options, "data", "RfmsData.json");
            string accountUrl = Option(options, "account-url", Blobs.DefaultAccountUrl);
            try
            {
                if (command == "broker" && words.Count == 1)
                {
                    new Broker().Run(int.Parse(Option(options, "port", "5300")));
                    return 0;
                }
                if (command == "call" && (words.Count == 2 || words.Count == 3))
                {
                    string json = words.Count == 3 ? words[2] : "{}";
                    return Client.Call(words[1], json, Option(options, "legacy", null), Option(options, "body-blob", null),
                        Option(options, "reply-blob", null), data, int.Parse(Option(options, "timeout", "60")));
                }
                if (command == "receive" && words.Count == 2)
                {
                    return Client.Receive(words[1], data, int.Parse(Option(options, "wait", "5")));
                }
                if (command == "blob-url" && words.Count == 2)
                {
                    Console.WriteLine(Blobs.Url(accountUrl, words[1]));
                    return 0;
                }
                if (command == "blob-put" && words.Count == 3)
                {
                    Console.WriteLine(Blobs.Put(accountUrl, words[1], words[2]));
                    return 0;
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("error: " + e.Message);
                return 2;
            }
            Console.Error.WriteLine(Usage);
            return 2;
        }

        static string Option(Dictionary<string, string> options, string name, string defaultValue)
        {
            string value;
            return options.TryGetValue(name, out value) ? value : defaultValue;
        }
    }
}
