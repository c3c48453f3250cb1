using LanraVia.Db;
using System.IO;
using System.IO.Compression;
using System.Text;
using Newtonsoft.Json;

namespace LanraVia.NetDrop
{
    /// <summary>
    /// What one NetDrop send carries: the selection, as gzip-compressed JSON.
    /// </summary>
    public class DropPackage
    {
        static readonly JsonSerializerSettings _json = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto };

        public Selection Selection { get; set; }

        internal byte[] ToBytes()
        {
            var json = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(this, _json));
            using (var ms = new MemoryStream())
            {
                using (var gz = new GZipStream(ms, CompressionLevel.Optimal))
                    gz.Write(json, 0, json.Length);
                return ms.ToArray();
            }
        }

        internal static DropPackage FromBytes(byte[] data)
        {
            using (var gz = new GZipStream(new MemoryStream(data), CompressionMode.Decompress))
            using (var reader = new StreamReader(gz, Encoding.UTF8))
                return JsonConvert.DeserializeObject<DropPackage>(reader.ReadToEnd(), _json);
        }
    }
}
