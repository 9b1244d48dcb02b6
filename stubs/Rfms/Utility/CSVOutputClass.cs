// Stand-in for the RFMS library (Rfms.Utility): report rows written as CSV, a header line first.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Rfms.Utility
{
    public partial class CSVOutputClass
    {
        public List<string> Lines { get; set; } = new List<string>();

        public void Write(string[] header, params object[] values)
        {
            if (Lines.Count == 0)
            {
                Lines.Add(string.Join(",", header));
            }
            Lines.Add(string.Join(",", values.Select(v => Quote(System.Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture)))));
        }

        /// <summary>
        /// Writes the row's fields (as its JSON gives them) under their names.
        /// </summary>
        public void WriteRow(object row)
        {
            List<JProperty> fields = JObject.FromObject(row).Properties().ToList();
            Write(fields.Select(f => f.Name).ToArray(), fields.Select(f => (f.Value is JValue) ? ((JValue)f.Value).Value : f.Value.ToString(Formatting.None)).ToArray());
        }

        /// <summary>
        /// Writes the lines to the file (beside the program when the name has no folder), or adds them to its end.
        /// </summary>
        public void SaveCSV(string fileName, bool append)
        {
            if (append)
            {
                File.AppendAllLines(fileName, Lines);
            }
            else
            {
                File.WriteAllLines(fileName, Lines);
            }
        }

        private static string Quote(string text)
        {
            return (text.Contains(",") || text.Contains("\"")) ? "\"" + text.Replace("\"", "\"\"") + "\"" : text;
        }
    }

    public static class CSVOutputExtensions
    {
        /// <summary>
        /// Writes a report row to the CSV output as WriteRow does: rows with no WriteRecord of their own use this one.
        /// </summary>
        public static void WriteRecord(this object self, CSVOutputClass csv, object row)
        {
            csv.WriteRow(row);
        }
    }
}
