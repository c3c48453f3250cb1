// Stand-in for Mapbox.Vector.Tile's layer (the library is not served): a named layer of features
// in tile coordinates, and its conversion to GeoJSON features in degrees.
using System;
using System.Collections.Generic;
using System.Linq;
using GeoJSON.Net.Feature;
using GeoJSON.Net.Geometry;

namespace Mapbox.Vector.Tile
{
    internal class Tile
    {
        public enum GeomType
        {
            Unknown = 0,
            Point = 1,
            LineString = 2,
            Polygon = 3,
        }
    }

    internal struct Coordinate
    {
        public long X;
        public long Y;
    }

    internal class VectorTileFeature
    {
        public string Id { get; set; }

        public Tile.GeomType GeometryType { get; set; }

        public List<List<Coordinate>> Geometry { get; set; }

        public List<KeyValuePair<string, object>> Attributes { get; } = new List<KeyValuePair<string, object>>();
    }

    public class VectorTileLayer
    {
        public string Name { get; set; }

        internal uint Version { get; set; } = 1;

        internal uint Extent { get; set; } = 4096;

        internal List<VectorTileFeature> VectorTileFeatures { get; } = new List<VectorTileFeature>();

        /// <summary>
        /// The features of the layer in degrees, for the tile x, y at zoom level z: one GeoJSON
        /// feature for each point, line or polygon of a feature, with the feature's attributes.
        /// </summary>
        public FeatureCollection ToGeoJSON(int x, int y, int z)
        {
            var collection = new FeatureCollection();
            double size = Extent * Math.Pow(2, z);
            IPosition ToPosition(Coordinate c)
            {
                double px = c.X + (double)Extent * x;
                double py = c.Y + (double)Extent * y;
                double lon = px * 360 / size - 180;
                double lat = 360 / Math.PI * Math.Atan(Math.Exp((180 - py * 360 / size) * Math.PI / 180)) - 90;
                return new Position(lat, lon);
            }
            foreach (var f in VectorTileFeatures)
            {
                var properties = f.Attributes.GroupBy(a => a.Key).ToDictionary(g => g.Key, g => g.Last().Value);
                var parts = f.Geometry.Where(p => p.Count > 0).ToList();
                switch (f.GeometryType)
                {
                    case Tile.GeomType.Point:
                        foreach (var c in parts.SelectMany(p => p))
                            collection.Features.Add(new Feature(new Point(ToPosition(c)), properties, f.Id));
                        break;
                    case Tile.GeomType.LineString:
                        foreach (var p in parts)
                            collection.Features.Add(new Feature(new LineString(p.Select(ToPosition)), properties, f.Id));
                        break;
                    case Tile.GeomType.Polygon:
                        // A ring with positive area in tile coordinates (y down) is an outer ring;
                        // the rings after it up to the next outer ring are its holes.
                        List<LineString> rings = null;
                        foreach (var p in parts)
                        {
                            if (Area(p) > 0 || rings == null)
                            {
                                if (rings != null)
                                    collection.Features.Add(new Feature(new Polygon(rings), properties, f.Id));
                                rings = new List<LineString>();
                            }
                            rings.Add(new LineString(p.Select(ToPosition)));
                        }
                        if (rings != null)
                            collection.Features.Add(new Feature(new Polygon(rings), properties, f.Id));
                        break;
                }
            }
            return collection;
        }

        static double Area(List<Coordinate> ring)
        {
            double sum = 0;
            for (int i = 0, j = ring.Count - 1; i < ring.Count; j = i++)
                sum += (double)(ring[j].X - ring[i].X) * (ring[j].Y + ring[i].Y);
            return sum;
        }
    }
}
