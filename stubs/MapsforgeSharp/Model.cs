// Stand-in for MapsforgeSharp.Core.Model (MapsforgeSharp is not served): positions, areas and
// OSM tags.
namespace MapsforgeSharp.Core.Model
{
    public class LatLong
    {
        public LatLong(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }

        public double Longitude { get; }
    }

    public class BoundingBox
    {
        public BoundingBox(double minLatitude, double minLongitude, double maxLatitude, double maxLongitude)
        {
            MinLatitude = minLatitude;
            MinLongitude = minLongitude;
            MaxLatitude = maxLatitude;
            MaxLongitude = maxLongitude;
        }

        public double MinLatitude { get; }

        public double MinLongitude { get; }

        public double MaxLatitude { get; }

        public double MaxLongitude { get; }
    }

    /// <summary>An OSM tag, made from its text "key=value".</summary>
    public class Tag
    {
        public Tag(string keyValue)
        {
            int eq = keyValue.IndexOf('=');
            Key = eq < 0 ? keyValue : keyValue.Substring(0, eq);
            Value = eq < 0 ? "" : keyValue.Substring(eq + 1);
        }

        public string Key { get; }

        public string Value { get; }

        public string KeyValue => Key + "=" + Value;
    }
}
