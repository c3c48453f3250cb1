using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Serialization;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Xml.Kml.v2_1;

namespace LanraVia.Xml
{
    /// <summary>
    /// Writes marks as KML 2.1, or as KMZ (the KML zipped as doc.kml) when the file ends with .kmz.
    /// Waypoints become points, tracks lines; a route becomes a folder with its line and its
    /// stations.
    /// </summary>
    public class KmlManager
    {
        public void Export(string filename, List<IMarkEx> marks, string creator)
        {
            var features = new List<FeatureType>();
            foreach (var markex in marks)
            {
                if (markex is WaypointEx)
                {
                    features.Add(ToPlacemark(markex.Mark as Waypoint));
                }
                else if (markex is TrackEx)
                {
                    features.Add(ToPlacemark(markex.Mark, markex.Track));
                }
                else if (markex is RouteEx)
                {
                    var stations = (markex as RouteEx).JustStations().Select(rwp => ToPlacemark(rwp));
                    var line = new FeatureType[] { ToPlacemark(markex.Mark, markex.Track) };
                    features.Add(new FolderType { name = markex.Mark.Name, Feature = line.Concat(stations).ToArray() });
                }
            }
            var kml = new KmlType
            {
                Document = new DocumentType { name = Path.GetFileNameWithoutExtension(filename), description = creator, Feature = features.ToArray() }
            };

            var serializer = new XmlSerializer(typeof(KmlType));
            using (var fs = File.Create(filename))
            {
                if (Path.GetExtension(filename).ToLowerInvariant() == ".kmz")
                {
                    using (var zip = new ZipArchive(fs, ZipArchiveMode.Create))
                    using (var entry = zip.CreateEntry("doc.kml").Open())
                    {
                        serializer.Serialize(entry, kml);
                    }
                }
                else
                {
                    serializer.Serialize(fs, kml);
                }
            }
        }

        private PlacemarkType ToPlacemark(IMarkPoint point)
        {
            var mark = point as IMark;
            return new PlacemarkType
            {
                name = mark.Name,
                description = mark.Info,
                Geometry = new PointType { coordinates = ToKml(point) }
            };
        }

        private PlacemarkType ToPlacemark(IMark mark, Segments segments)
        {
            var lines = segments.Select(segment => new LineStringType
            {
                tessellate = true,
                coordinates = string.Join(" ", segment.Select(p => ToKml(p)))
            });
            return new PlacemarkType
            {
                name = mark.Name,
                description = mark.Info,
                Geometry = new MultiGeometryType { LineString = lines.ToArray() }
            };
        }

        /// <summary>
        /// KML writes a position as lon,lat,alt.
        /// </summary>
        private string ToKml(IMarkPoint p)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", p.Lon, p.Lat, p.Alt);
        }
    }
}
