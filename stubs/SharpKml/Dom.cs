// Stand-in for SharpKml.Dom (SharpKml is not served): the KML elements that the KML import and
// export build and read: Kml, Folder/Document, Placemark, Point, LineString, MultiGeometry, Style,
// StyleMap, IconStyle and LineStyle.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using SharpKml.Base;

namespace SharpKml.Dom
{
    /// <summary>Any KML element.</summary>
    public abstract class Element
    {
    }

    /// <summary>An element that may carry an id (the target of a styleUrl).</summary>
    public abstract class KmlObject : Element
    {
        public string Id { get; set; }
    }

    /// <summary>The root kml element.</summary>
    public class Kml : Element
    {
        public Feature Feature { get; set; }
    }

    public class Description : Element
    {
        public string Text { get; set; }
    }

    /// <summary>A named item of the document: a placemark or a container.</summary>
    public abstract class Feature : KmlObject
    {
        private readonly List<StyleSelector> _styles = new List<StyleSelector>();

        public string Name { get; set; }

        public Description Description { get; set; }

        public Uri StyleUrl { get; set; }

        /// <summary>The styles written inside this feature.</summary>
        public IEnumerable<StyleSelector> Styles => _styles;

        public void AddStyle(StyleSelector style)
        {
            _styles.Add(style ?? throw new ArgumentNullException(nameof(style)));
        }
    }

    /// <summary>A feature that holds other features.</summary>
    public abstract class Container : Feature
    {
        private readonly List<Feature> _features = new List<Feature>();

        public IEnumerable<Feature> Features => _features;

        public void AddFeature(Feature feature)
        {
            _features.Add(feature ?? throw new ArgumentNullException(nameof(feature)));
        }
    }

    public class Folder : Container
    {
    }

    public class Document : Container
    {
    }

    public class Placemark : Feature
    {
        public Geometry Geometry { get; set; }
    }

    public abstract class Geometry : KmlObject
    {
    }

    public class Point : Geometry
    {
        public Vector Coordinate { get; set; }
    }

    public class CoordinateCollection : Collection<Vector>
    {
    }

    public class LineString : Geometry
    {
        public bool? Tessellate { get; set; }

        public CoordinateCollection Coordinates { get; set; }
    }

    public class MultipleGeometry : Geometry
    {
        private readonly List<Geometry> _geometry = new List<Geometry>();

        public IEnumerable<Geometry> Geometry => _geometry;

        public void AddGeometry(Geometry geometry)
        {
            _geometry.Add(geometry ?? throw new ArgumentNullException(nameof(geometry)));
        }
    }

    public abstract class StyleSelector : KmlObject
    {
    }

    public class Style : StyleSelector
    {
        public IconStyle Icon { get; set; }

        public LineStyle Line { get; set; }
    }

    /// <summary>A StyleMap: style urls by state ("normal", "highlight").</summary>
    public class StyleMapCollection : StyleSelector, IEnumerable<KeyValuePair<string, Uri>>
    {
        private readonly List<KeyValuePair<string, Uri>> _pairs = new List<KeyValuePair<string, Uri>>();

        internal void Add(string state, Uri styleUrl) => _pairs.Add(new KeyValuePair<string, Uri>(state, styleUrl));

        public IEnumerator<KeyValuePair<string, Uri>> GetEnumerator() => _pairs.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class IconStyle : KmlObject
    {
        public Color32? Color { get; set; }

        public IconLink Icon { get; set; }

        public class IconLink : Element
        {
            public IconLink(Uri href)
            {
                Href = href;
            }

            public Uri Href { get; }
        }
    }

    public class LineStyle : KmlObject
    {
        public Color32? Color { get; set; }

        public double? Width { get; set; }
    }
}
