// Stand-in for SharpKml (not served): reading and writing the Dom classes as KML 2.2 XML.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using SharpKml.Base;
using SharpKml.Dom;

namespace SharpKml
{
    internal static class KmlXml
    {
        internal static readonly XNamespace Ns = "http://www.opengis.net/kml/2.2";

        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        // ---- writing ----

        internal static XDocument Write(Element root)
        {
            return new XDocument(new XDeclaration("1.0", "utf-8", null), WriteElement(root));
        }

        static XElement WriteElement(Element e)
        {
            switch (e)
            {
                case Kml k:
                    return new XElement(Ns + "kml", k.Feature == null ? null : WriteElement(k.Feature));
                case Feature f:
                    return WriteFeature(f);
                case Geometry g:
                    return WriteGeometry(g);
                case StyleSelector s:
                    return WriteStyle(s);
                default:
                    throw new NotSupportedException("KML element " + e.GetType().Name);
            }
        }

        static XElement WriteFeature(Feature f)
        {
            string tag = f is Placemark ? "Placemark" : f is Document ? "Document" : "Folder";
            var x = new XElement(Ns + tag, IdAttr(f));
            if (f.Name != null) x.Add(new XElement(Ns + "name", f.Name));
            if (f.Description?.Text != null) x.Add(new XElement(Ns + "description", f.Description.Text));
            if (f.StyleUrl != null) x.Add(new XElement(Ns + "styleUrl", f.StyleUrl.OriginalString));
            foreach (var s in f.Styles) x.Add(WriteStyle(s));
            if (f is Placemark p && p.Geometry != null) x.Add(WriteGeometry(p.Geometry));
            if (f is Container c)
                foreach (var child in c.Features) x.Add(WriteFeature(child));
            return x;
        }

        static XElement WriteGeometry(Geometry g)
        {
            switch (g)
            {
                case Point p:
                    return new XElement(Ns + "Point", IdAttr(g), new XElement(Ns + "coordinates", p.Coordinate == null ? "" : WriteVector(p.Coordinate)));
                case LineString l:
                    return new XElement(Ns + "LineString", IdAttr(g),
                        l.Tessellate.HasValue ? new XElement(Ns + "tessellate", l.Tessellate.Value ? "1" : "0") : null,
                        new XElement(Ns + "coordinates", string.Join("\n", (l.Coordinates ?? new CoordinateCollection()).Select(WriteVector))));
                case MultipleGeometry m:
                    return new XElement(Ns + "MultiGeometry", IdAttr(g), m.Geometry.Select(WriteGeometry));
                default:
                    throw new NotSupportedException("KML geometry " + g.GetType().Name);
            }
        }

        static XElement WriteStyle(StyleSelector s)
        {
            if (s is StyleMapCollection map)
                return new XElement(Ns + "StyleMap", IdAttr(s), map.Select(pair =>
                    new XElement(Ns + "Pair", new XElement(Ns + "key", pair.Key), new XElement(Ns + "styleUrl", pair.Value?.OriginalString))));
            var style = (Style)s;
            var x = new XElement(Ns + "Style", IdAttr(s));
            if (style.Icon != null)
                x.Add(new XElement(Ns + "IconStyle", IdAttr(style.Icon),
                    style.Icon.Color.HasValue ? new XElement(Ns + "color", style.Icon.Color.Value.ToKml()) : null,
                    style.Icon.Icon?.Href == null ? null : new XElement(Ns + "Icon", new XElement(Ns + "href", style.Icon.Icon.Href.OriginalString))));
            if (style.Line != null)
                x.Add(new XElement(Ns + "LineStyle", IdAttr(style.Line),
                    style.Line.Color.HasValue ? new XElement(Ns + "color", style.Line.Color.Value.ToKml()) : null,
                    style.Line.Width.HasValue ? new XElement(Ns + "width", style.Line.Width.Value.ToString("R", Inv)) : null));
            return x;
        }

        static XAttribute IdAttr(KmlObject o) => o.Id == null ? null : new XAttribute("id", o.Id);

        static string WriteVector(Vector v)
        {
            string s = v.Longitude.ToString("R", Inv) + "," + v.Latitude.ToString("R", Inv);
            return v.Altitude.HasValue ? s + "," + v.Altitude.Value.ToString("R", Inv) : s;
        }

        // ---- reading: elements are matched by their local name ----

        internal static Element Read(XElement x)
        {
            switch (x.Name.LocalName)
            {
                case "kml":
                    return new Kml { Feature = x.Elements().Select(ReadFeature).FirstOrDefault(f => f != null) };
                default:
                    return (Element)ReadFeature(x) ?? ReadGeometry(x) ?? (Element)ReadStyle(x)
                        ?? throw new InvalidOperationException("Unknown KML element " + x.Name.LocalName);
            }
        }

        static Feature ReadFeature(XElement x)
        {
            Feature f;
            switch (x.Name.LocalName)
            {
                case "Placemark": f = new Placemark(); break;
                case "Folder": f = new Folder(); break;
                case "Document": f = new Document(); break;
                default: return null;
            }
            f.Id = (string)x.Attribute("id");
            foreach (var c in x.Elements())
            {
                switch (c.Name.LocalName)
                {
                    case "name": f.Name = c.Value; break;
                    case "description": f.Description = new Description { Text = c.Value }; break;
                    case "styleUrl": f.StyleUrl = ReadUri(c.Value); break;
                    case "Style":
                    case "StyleMap": f.AddStyle(ReadStyle(c)); break;
                    default:
                        if (f is Placemark p && p.Geometry == null)
                            p.Geometry = ReadGeometry(c);
                        else if (f is Container container && ReadFeature(c) is Feature child)
                            container.AddFeature(child);
                        break;
                }
            }
            return f;
        }

        static Geometry ReadGeometry(XElement x)
        {
            Geometry g;
            switch (x.Name.LocalName)
            {
                case "Point":
                    g = new Point { Coordinate = ReadCoordinates(Child(x, "coordinates")?.Value).FirstOrDefault() };
                    break;
                case "LineString":
                    var t = Child(x, "tessellate")?.Value?.Trim();
                    g = new LineString { Tessellate = t == null ? (bool?)null : t == "1" || t == "true", Coordinates = ReadCoordinates(Child(x, "coordinates")?.Value) };
                    break;
                case "MultiGeometry":
                    var m = new MultipleGeometry();
                    foreach (var c in x.Elements())
                        if (ReadGeometry(c) is Geometry child)
                            m.AddGeometry(child);
                    g = m;
                    break;
                default:
                    return null;
            }
            g.Id = (string)x.Attribute("id");
            return g;
        }

        static StyleSelector ReadStyle(XElement x)
        {
            if (x.Name.LocalName == "StyleMap")
            {
                var map = new StyleMapCollection { Id = (string)x.Attribute("id") };
                foreach (var pair in x.Elements().Where(e => e.Name.LocalName == "Pair"))
                    map.Add(Child(pair, "key")?.Value?.Trim(), ReadUri(Child(pair, "styleUrl")?.Value));
                return map;
            }
            if (x.Name.LocalName != "Style")
                return null;
            var style = new Style { Id = (string)x.Attribute("id") };
            var icon = Child(x, "IconStyle");
            if (icon != null)
            {
                var href = Child(Child(icon, "Icon"), "href")?.Value;
                style.Icon = new IconStyle
                {
                    Id = (string)icon.Attribute("id"),
                    Color = Color32.FromKml(Child(icon, "color")?.Value),
                    Icon = href == null ? null : new IconStyle.IconLink(ReadUri(href)),
                };
            }
            var line = Child(x, "LineStyle");
            if (line != null)
            {
                var width = Child(line, "width")?.Value;
                style.Line = new LineStyle
                {
                    Id = (string)line.Attribute("id"),
                    Color = Color32.FromKml(Child(line, "color")?.Value),
                    Width = double.TryParse(width, NumberStyles.Float, Inv, out double w) ? w : (double?)null,
                };
            }
            return style;
        }

        static XElement Child(XElement x, string name) => x?.Elements().FirstOrDefault(e => e.Name.LocalName == name);

        static Uri ReadUri(string text) => text == null ? null : new Uri(text.Trim(), UriKind.RelativeOrAbsolute);

        static CoordinateCollection ReadCoordinates(string text)
        {
            var list = new CoordinateCollection();
            if (text == null) return list;
            foreach (var tuple in text.Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var p = tuple.Split(',');
                if (p.Length < 2) continue;
                double? alt = p.Length > 2 ? double.Parse(p[2], Inv) : (double?)null;
                list.Add(new Vector(double.Parse(p[1], Inv), double.Parse(p[0], Inv), alt));
            }
            return list;
        }
    }
}
