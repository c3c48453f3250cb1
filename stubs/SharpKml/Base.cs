// Stand-in for SharpKml.Base (SharpKml is not served): the coordinate vector, the KML colour and the
// parser that reads KML text into the Dom classes.
using System;
using System.Globalization;
using System.Xml.Linq;
using SharpKml.Dom;

namespace SharpKml.Base
{
    /// <summary>A position: latitude and longitude in degrees, altitude in metres if known.</summary>
    public class Vector
    {
        public Vector(double latitude, double longitude, double altitude)
        {
            Latitude = latitude;
            Longitude = longitude;
            Altitude = altitude;
        }

        internal Vector(double latitude, double longitude, double? altitude)
        {
            Latitude = latitude;
            Longitude = longitude;
            Altitude = altitude;
        }

        public double Latitude { get; }

        public double Longitude { get; }

        public double? Altitude { get; }
    }

    /// <summary>A KML colour; written as the hex text aabbggrr.</summary>
    public struct Color32
    {
        public Color32(byte alpha, byte red, byte green, byte blue)
        {
            Alpha = alpha;
            Red = red;
            Green = green;
            Blue = blue;
        }

        public byte Alpha { get; }

        public byte Red { get; }

        public byte Green { get; }

        public byte Blue { get; }

        internal string ToKml() => $"{Alpha:x2}{Blue:x2}{Green:x2}{Red:x2}";

        internal static Color32? FromKml(string text)
        {
            text = text?.Trim().TrimStart('#');
            if (string.IsNullOrEmpty(text) || !uint.TryParse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint v))
                return null;
            if (text.Length <= 6)
                v |= 0xff000000;
            return new Color32((byte)(v >> 24), (byte)v, (byte)(v >> 8), (byte)(v >> 16));
        }
    }

    /// <summary>Reads KML text into the Dom classes; Root is the outermost element.</summary>
    public class Parser
    {
        public Element Root { get; private set; }

        /// <param name="namespaces">When true, a root element in a namespace other than KML is refused; elements are matched by local name.</param>
        public void ParseString(string xml, bool namespaces)
        {
            var doc = XDocument.Parse(xml);
            string ns = doc.Root.Name.NamespaceName;
            if (namespaces && ns.Length > 0 && ns.IndexOf("kml", StringComparison.OrdinalIgnoreCase) < 0)
                throw new InvalidOperationException("Not a KML document: " + ns);
            Root = KmlXml.Read(doc.Root);
        }
    }
}
