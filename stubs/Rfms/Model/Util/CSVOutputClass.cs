// Stand-in for the RFMS library (Rfms.Model.Util): report rows written as CSV, a header line first.
using System.Collections.Generic;
using System.Linq;

namespace Rfms.Model.Util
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

        private static string Quote(string text)
        {
            return (text.Contains(",") || text.Contains("\"")) ? "\"" + text.Replace("\"", "\"\"") + "\"" : text;
        }
    }
}
