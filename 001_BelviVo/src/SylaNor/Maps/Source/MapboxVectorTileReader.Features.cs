using System.Collections.Generic;
using GeoJSON.Net.Feature;
using GeoJSON.Net.Geometry;
using Mapbox.Vector.Tile;
using LanraVia.Geo;
using LanraVia.Qmv;

namespace SylaNor.Maps.Source
{
    public partial class MapboxVectorTileReader
    {
        /// <summary>
        /// Puts the features of one layer of the tile x, y at the level into the scene: water and
        /// land areas filled, lines drawn, points as their name.
        /// </summary>
        private void AddLayerFeatures(VectorTileLayer layer, int x, int y, int level)
        {
            foreach (Feature feature in layer.ToGeoJSON(x, y, level).Features)
            {
                feature.Properties.TryGetValue("name", out object name);
                switch (feature.Geometry)
                {
                    case LineString line:
                        ProjectLineString(line, out float[] xl, out float[] yl);
                        _scene.AddEntity(2, xl, yl, SampleStyles._styleRedLine, name as string, null, false);
                        break;
                    case Polygon polygon:
                        var style = layer.Name == "water" ? SampleStyles._styleWaterArea : SampleStyles._styleLandArea;
                        foreach (LineString ring in polygon.Coordinates)
                        {
                            ProjectLineString(ring, out float[] xp, out float[] yp);
                            _scene.AddEntity(1, xp, yp, style, null, null, false);
                        }
                        break;
                    case Point point:
                        ToPixel(new Coordinate(point.Coordinates.Latitude, point.Coordinates.Longitude), out float px, out float py);
                        _scene.AddEntity(3, px, py, SampleStyles._stylePoiLabel, name as string);
                        break;
                }
            }
        }
    }
}
