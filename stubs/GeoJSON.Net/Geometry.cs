// Stand-in for GeoJSON.Net.Geometry (GeoJSON.Net is not served): positions and the point, line and
// polygon geometries, serialised by Newtonsoft.Json in the GeoJSON form.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Newtonsoft.Json;

namespace GeoJSON.Net.Geometry
{
    public interface IPosition
    {
        double Latitude { get; }

        double Longitude { get; }
    }

    /// <summary>A position in degrees; written as [longitude, latitude].</summary>
    [JsonConverter(typeof(PositionConverter))]
    public class Position : IPosition
    {
        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }

        public double Longitude { get; }
    }

    public interface IGeometryObject
    {
        string Type { get; }
    }

    public class Point : IGeometryObject
    {
        public Point(IPosition coordinates)
        {
            Coordinates = coordinates ?? throw new ArgumentNullException(nameof(coordinates));
        }

        [JsonProperty("type")]
        public string Type => "Point";

        [JsonProperty("coordinates")]
        public IPosition Coordinates { get; }
    }

    public class LineString : IGeometryObject
    {
        public LineString(IEnumerable<IPosition> coordinates)
        {
            Coordinates = new ReadOnlyCollection<IPosition>(coordinates.ToList());
        }

        [JsonProperty("type")]
        public string Type => "LineString";

        [JsonProperty("coordinates")]
        public ReadOnlyCollection<IPosition> Coordinates { get; }
    }

    /// <summary>A polygon: the outer ring first, then the holes; each ring is closed.</summary>
    public class Polygon : IGeometryObject
    {
        public Polygon(IEnumerable<LineString> rings)
        {
            Coordinates = new ReadOnlyCollection<LineString>(rings.ToList());
        }

        [JsonProperty("type")]
        public string Type => "Polygon";

        [JsonProperty("coordinates")]
        [JsonConverter(typeof(RingsConverter))]
        public ReadOnlyCollection<LineString> Coordinates { get; }
    }

    internal class PositionConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType) => typeof(IPosition).IsAssignableFrom(objectType);

        public override bool CanRead => false;

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer) => throw new NotSupportedException();

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var p = (IPosition)value;
            writer.WriteStartArray();
            writer.WriteValue(p.Longitude);
            writer.WriteValue(p.Latitude);
            writer.WriteEndArray();
        }
    }

    internal class RingsConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType) => true;

        public override bool CanRead => false;

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer) => throw new NotSupportedException();

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteStartArray();
            foreach (var ring in (IEnumerable<LineString>)value)
                serializer.Serialize(writer, ring.Coordinates);
            writer.WriteEndArray();
        }
    }
}
