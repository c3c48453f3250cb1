/*
 * Parses a Mapbox vector tile read from a fixed local path and converts its first layer to GeoJSON
 * using fixed tile arguments.
 */
using System.IO;
using Mapbox.Vector.Tile;
using Newtonsoft.Json;
using GeoJSON.Net.Feature;

namespace SylaNor.Maps.Source.Mapbox
{
    public class Test
    {
        public static void ConvertTileToGeoJson()
        {
            using (FileStream stream = File.OpenRead(@"C:\Qvoto\localhost.xyz.mvt"))
            {
                VectorTileParser.Parse(stream)[0].ToGeoJSON(4823, 6160, 14);
            }
        }
    }
}
