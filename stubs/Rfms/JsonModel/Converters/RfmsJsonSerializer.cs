// Stand-in for the RFMS library (Rfms.JsonModel.Converters): writes an API reply as JSON, zipped when asked
// (gzip, then base64).
using Newtonsoft.Json;
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace Rfms.JsonModel.Converters
{
    public static class RfmsJsonSerializer
    {
        public static string SerializeToString(object value, bool zip)
        {
            string json = JsonConvert.SerializeObject(value);
            if (zip)
            {
                using (MemoryStream buffer = new MemoryStream())
                {
                    using (GZipStream gzip = new GZipStream(buffer, CompressionMode.Compress))
                    {
                        byte[] bytes = Encoding.UTF8.GetBytes(json);
                        gzip.Write(bytes, 0, bytes.Length);
                    }
                    json = Convert.ToBase64String(buffer.ToArray());
                }
            }
            return json;
        }
    }
}
