using LanraVia.Db;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace LanraVia.NetDrop
{
    /// <summary>
    /// What one NetDrop send carries: the marks of the selection (each with its type and the
    /// points of a route or track), as gzip-compressed JSON of their settable properties (computed
    /// views such as Waypoint.ToPoiMark are left out). Only mark types of this library are read back.
    /// </summary>
    public class DropPackage
    {
        static readonly JsonSerializerSettings _json = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Auto,
            SerializationBinder = new MarkBinder(),
            ContractResolver = new DataOnly()
        };

        [JsonProperty]
        private List<MarkWithPoints> _marks = new List<MarkWithPoints>();
        private Selection _selection;

        public DropPackage()
        {
        }

        internal DropPackage(IEnumerable<IMarkEx> marks)
        {
            _marks = marks.Select(m => new MarkWithPoints(m)).ToList();
        }

        /// <summary>
        /// The received marks, each in its wrapper with its points and in no database yet.
        /// </summary>
        [JsonIgnore]
        public Selection Selection => _selection ?? (_selection = new Selection(_marks.Select(m => m.ToMarkEx())));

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

        private class DataOnly : DefaultContractResolver
        {
            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
            {
                return base.CreateProperties(type, memberSerialization).Where(p => p.Writable).ToList();
            }
        }

        private class MarkBinder : DefaultSerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                var type = base.BindToType(assemblyName, typeName);
                if (type.Assembly != typeof(IMark).Assembly || !typeof(IMark).IsAssignableFrom(type))
                    throw new JsonSerializationException("Not a mark: " + typeName);
                return type;
            }
        }
    }
}
