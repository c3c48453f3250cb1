// Stand-in for GeoJSON.Net.Feature (GeoJSON.Net is not served): a feature (geometry with
// properties) and a collection of features, serialised by Newtonsoft.Json in the GeoJSON form.
using System.Collections.Generic;
using GeoJSON.Net.Geometry;
using Newtonsoft.Json;

namespace GeoJSON.Net.Feature
{
    public class Feature
    {
        public Feature(IGeometryObject geometry, Dictionary<string, object> properties, string id)
        {
            Geometry = geometry;
            Properties = properties ?? new Dictionary<string, object>();
            Id = id;
        }

        [JsonProperty("type")]
        public string Type => "Feature";

        [JsonProperty("id", NullValueHandling = NullValueHandling.Ignore)]
        public string Id { get; }

        [JsonProperty("geometry")]
        public IGeometryObject Geometry { get; }

        [JsonProperty("properties")]
        public Dictionary<string, object> Properties { get; }
    }

    public class FeatureCollection
    {
        [JsonProperty("type")]
        public string Type => "FeatureCollection";

        [JsonProperty("features")]
        public List<Feature> Features { get; } = new List<Feature>();
    }
}
