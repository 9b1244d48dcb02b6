// Stand-in for the RFMS library (Rfms.Database): the logon to the RFMS SQL Server database.
// The database is one JSON data file (RfmsData.json) in the folder given to Initialize: tables of records
// plus the SystemConfiguration. Every change is written back to the file at once.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Rfms.Model.Flags;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;

namespace Rfms.Database
{
    public static partial class DbLogon
    {
        public const string DATA_FILE = "RfmsData.json";

        private static readonly object _lock = new object();
        private static readonly Dictionary<SqlCommand, JObject> _transactions = new Dictionary<SqlCommand, JObject>();
        private static string _path;
        private static JObject _data = new JObject();

        public static string Username { get; set; }

        public static SystemConfiguration SystemConfiguration { get; private set; } = new SystemConfiguration();

        /// <summary>
        /// A command with no server: the stand-in database answers without SQL Server.
        /// </summary>
        public static SqlCommand SqlCommand
        {
            get
            {
                return new SqlCommand();
            }
        }

        public static void Initialize(string folder, string username, UnitTestDatabase database)
        {
            lock (_lock)
            {
                _path = Path.Combine(folder ?? "", DATA_FILE);
                _data = File.Exists(_path) ? JObject.Parse(File.ReadAllText(_path)) : new JObject();
                JToken settings = _data["SystemConfiguration"];
                SystemConfiguration = (settings != null) ? settings.ToObject<SystemConfiguration>() : new SystemConfiguration();
                Username = username;
            }
        }

        /// <summary>
        /// Snapshots the database; RollBack with the same command restores it.
        /// </summary>
        public static void BeginTransation(SqlCommand command)
        {
            lock (_lock)
            {
                _transactions[command] = (JObject)_data.DeepClone();
            }
        }

        public static void RollBack(SqlCommand command)
        {
            lock (_lock)
            {
                if (_transactions.TryGetValue(command, out JObject snapshot))
                {
                    _transactions.Remove(command);
                    _data = snapshot;
                    SystemConfiguration = (_data["SystemConfiguration"] ?? new JObject()).ToObject<SystemConfiguration>();
                    Write();
                }
            }
        }

        /// <summary>
        /// Ends the transaction the command began, keeping its changes.
        /// </summary>
        public static void Commit(SqlCommand command)
        {
            lock (_lock)
            {
                _transactions.Remove(command);
            }
        }

        /// <summary>
        /// Writes the system configuration, as changed in memory, back to the database.
        /// </summary>
        public static void SaveSystemConfiguration()
        {
            lock (_lock)
            {
                _data["SystemConfiguration"] = JObject.FromObject(SystemConfiguration, Serializer);
                Write();
            }
        }

        /// <summary>
        /// The record locking of the logon: Rfms.Locking.RecordLocking under the name its callers give.
        /// </summary>
        public class RecordLocking : Rfms.Locking.RecordLocking
        {
        }

        public static Dictionary<string, object> GetServiceInformation()
        {
            Dictionary<string, object> info = new Dictionary<string, object>();
            lock (_lock)
            {
                info["MachineName"] = Environment.MachineName;
                info["Username"] = Username;
                info["Database"] = _path;
                info["RfmsVersion"] = typeof(DbLogon).Assembly.GetName().Version.ToString();
                JObject tables = _data["Tables"] as JObject;
                info["Tables"] = (tables == null) ? new Dictionary<string, int>() : tables.Properties().ToDictionary(p => p.Name, p => ((JArray)p.Value).Count);
            }
            return info;
        }

        internal static List<T> Select<T>(string table)
        {
            lock (_lock)
            {
                return Table(table).Select(r => r.ToObject<T>(Serializer)).ToList();
            }
        }

        internal static T Find<T>(string table, string keyName, object key)
        {
            lock (_lock)
            {
                JToken record = Table(table).FirstOrDefault(r => SameKey(r[keyName], key));
                return (record == null) ? default(T) : record.ToObject<T>(Serializer);
            }
        }

        /// <summary>
        /// Stores the record under its key, replacing the one stored before; a zero key is given the next number.
        /// </summary>
        internal static object Store(string table, string keyName, object record)
        {
            lock (_lock)
            {
                JArray rows = Table(table);
                JObject row = JObject.FromObject(record, Serializer);
                JToken key = row[keyName];
                if (key == null || key.Type == JTokenType.Null || (key.Type == JTokenType.Integer && (long)key == 0))
                {
                    key = rows.Select(r => (long?)r[keyName] ?? 0).DefaultIfEmpty(0).Max() + 1;
                    row[keyName] = key;
                }
                JToken old = rows.FirstOrDefault(r => SameKey(r[keyName], key));
                if (old != null)
                {
                    old.Replace(row);
                }
                else
                {
                    rows.Add(row);
                }
                Write();
                return key.ToObject<object>();
            }
        }

        internal static bool Remove(string table, string keyName, object key)
        {
            lock (_lock)
            {
                JToken old = Table(table).FirstOrDefault(r => SameKey(r[keyName], key));
                if (old != null)
                {
                    old.Remove();
                    Write();
                }
                return old != null;
            }
        }

        /// <summary>
        /// True when a record of the table holds the value in the field.
        /// </summary>
        internal static bool IsUsed(string table, string field, object value)
        {
            lock (_lock)
            {
                return Table(table).Any(r => SameKey(r[field], value));
            }
        }

        internal static readonly JsonSerializer Serializer = JsonSerializer.Create(new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });

        private static bool SameKey(JToken stored, object key)
        {
            return stored != null && key != null && string.Equals(stored.ToString(), Convert.ToString(JToken.FromObject(key)), StringComparison.OrdinalIgnoreCase);
        }

        private static JArray Table(string name)
        {
            JObject tables = _data["Tables"] as JObject;
            if (tables == null)
            {
                tables = new JObject();
                _data["Tables"] = tables;
            }
            JArray rows = tables[name] as JArray;
            if (rows == null)
            {
                rows = new JArray();
                tables[name] = rows;
            }
            return rows;
        }

        private static void Write()
        {
            if (_path != null)
            {
                File.WriteAllText(_path, _data.ToString(Formatting.Indented));
            }
        }
    }
}
