/*
 * Builds a MapItem with its calibration for a map file by reading a sidecar file next to it.
 * OpenMap tries a binary sidecar first, then a key=type=value text sidecar, and otherwise creates
 * an uncalibrated map. Each loader catches its own errors and returns null, so any failure simply
 * passes control to the next one. Both loaders find their sidecar through ResolveMapFile and turn
 * a projection mode string into CalMode, ProjParams and CalPointsAreLatLon. For some text modes,
 * ReduceToCorners or AlignGeoGrid then rewrite the 3x3 grid of points.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Imaging;
using LanraVia.Db;
using LanraVia.Maps.Projection;

namespace SylaNor.Maps.Source.Cal
{
    public class CalConverter
    {
        public static MapItem OpenMap(object filepath)
        {
            // Order sets precedence: a readable .bin sidecar wins over a .bil one, even when both
            // exist.
            var mapitem = FromBinFile(filepath);
            if (mapitem == null) mapitem = ParseMap(filepath);
            if (mapitem == null) mapitem = MapItem.NewMapNotCalibrated((string) filepath);
            // Url is set on whichever of the three results was produced, so even an uncalibrated
            // map remembers its source path.
            mapitem.Url = (string) filepath;

            return mapitem;
        }

        static string ResolveMapFile(object filename, object ext)
        {
            var folder = Path.GetDirectoryName((string)filename);
            var name = Path.GetFileNameWithoutExtension((string)filename);
            var extension = Path.GetExtension((string)filename).Replace(".", "");
            // The sidecar name keeps the full original name and appends the extension, e.g.
            // "maps\a.xml" with "bin" gives "maps\a.xml.bin".
            var calFile = Path.Combine(folder, name) + "." + extension + "." + (string)ext;

            // Only for .xml maps, a missing sidecar is replaced by the first file with that
            // extension in the same folder; with none, the result is null, which File.Exists
            // treats as missing.
            if (extension.ToLower() == "xml" && !File.Exists(calFile))
                calFile = Directory.GetFiles(folder, "*." + (string)ext, SearchOption.TopDirectoryOnly).FirstOrDefault();

            return calFile;
        }

        static MapItem FromBinFile(object filepath)
        {
            try
            {
                var binFile = ResolveMapFile(filepath, "bin");
                if (File.Exists(binFile))
                {
                    using (var stream = File.OpenRead(binFile))
                    {
                        // The binder is attached before Deserialize so it is in place when the
                        // stream's type names are resolved into the Qv7 calibration type.
                        var bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                        bf.Binder = new TypeNameBinder();
                        var calinfo = (Qv7.Declares.CalibrationInfo)bf.Deserialize(stream);

                        var calibration = new CalibrationInfo();
                        foreach (var point in calinfo.c)
                        {
                            // Empty points are dropped, so the point list can be shorter than the
                            // stored array.
                            if (point.IsEmpty) continue;
                            calibration.CalibrationPoints.Add(new CalibrationInfo.CalibrationPoint()
                            {
                                GeoPoint = new CalibrationInfo.Point() { X = point.lon, Y = point.lat },
                                MapPoint = new CalibrationInfo.Point() { X = point.x, Y = point.y }
                            });
                        }

                        calibration.Datum7 = calinfo.mapdatum.ToQvxGeoDatum();

                        // Modes not matched here leave CalMode, ProjParams and CalPointsAreLatLon
                        // at the values a new CalibrationInfo starts with.
                        if (calinfo.proj_mode == "proj")
                        {
                            calibration.CalMode = CalMode.Gray;
                            calibration.ProjParams = calinfo.projparams;
                            calibration.CalPointsAreLatLon = true;
                        }
                        else if (calinfo.proj_mode == "geo")
                        {
                            calibration.CalMode = CalMode.Geo;
                            calibration.CalPointsAreLatLon = true;
                        }
                        else if (calinfo.proj_mode == "grid")
                        {
                            // A positive EPSG number is looked up in the projections database; if
                            // that gives an empty Source, ProjParams stays unset.
                            if (calinfo.mapgrid.epsg_no > 0)
                            {
                                var projParams = new ProjParamsEx((ProjParams)null, BelviVo.QvxApp.DatabaseFactory.ProjectionsDb)
                                    .FindEpsg(calinfo.mapgrid.epsg_no);
                                if (!string.IsNullOrEmpty(projParams.Source)) calibration.ProjParams = projParams.Source;
                            }
                            else
                            {
                                calibration.ProjParams = calinfo.mapgrid.ToQvxGeoGrid().ProjParams;
                            }

                            calibration.CalMode = CalMode.Gray;
                            // In grid mode the calibration points hold projected grid coordinates,
                            // not latitude and longitude.
                            calibration.CalPointsAreLatLon = false;
                        }
                        else if (calinfo.proj_mode == "epsg")
                        {
                            calibration.CalMode = CalMode.Gray;
                            calibration.ProjParams = calinfo.projparams;
                            calibration.CalPointsAreLatLon = false;
                        }

                        return new MapItem()
                        {
                            Name = calinfo.Name,
                            Info = calinfo.header.info,
                            Calibration = calibration,
                            Scale = (int)calinfo.scale_map,
                            AreaNorth = calinfo.area.North,
                            AreaWest = calinfo.area.West,
                            AreaSouth = calinfo.area.South,
                            AreaEast = calinfo.area.East,
                        };
                    }
                }
            }
            catch (Exception)
            {
            }

            // Reached when no .bin sidecar exists or when anything above throws, so OpenMap moves
            // on to the text sidecar.
            return null;
        }

        static MapItem ParseMap(object aFilename)
        {
            try
            {
                // The text format uses a ".bil" sidecar found by the same naming rules as the
                // binary one.
                var calFile = ResolveMapFile(aFilename, "bil");
                if (!File.Exists(calFile)) return null;

                Dictionary<string, object> mapdata = new Dictionary<string, object>();
                var enc = System.Text.Encoding.UTF7;
                var lines = File.ReadAllLines(calFile, enc);

                // each line: key=type=value
                foreach (string line in lines)
                {
                    // Splitting into at most three parts keeps any '=' inside the value; lines
                    // with fewer parts, such as blank lines, are skipped.
                    var split = line.Split(new char[] { '=' }, 3);
                    if (split.Length != 3) continue;

                    for (int i = 0; i < split.Length; ++i)
                    {
                        split[i] = split[i].Trim();
                    }

                    // An empty value is stored as null. A later (double) or (string) read of that
                    // key throws, and ParseMap then returns null.
                    if (string.IsNullOrEmpty(split[2]))
                    {
                        mapdata.Add(split[0], null);
                        continue;
                    }

                    object value = null;
                    // The middle field is a numeric type code. A non-numeric code throws, and an
                    // unknown code leaves value null.
                    switch ((ProjectionCode)int.Parse(split[1]))
                    {
                        case ProjectionCode.Boolean:
                            value = split[2] != "0";
                            break;
                        case ProjectionCode.Byte:
                            value = Convert.ToByte(split[2]);
                            break;
                        case ProjectionCode.Int64:
                            value = Convert.ToInt64(split[2]);
                            break;
                        case ProjectionCode.Double:
                        case ProjectionCode.Single:
                            value = LanraVia.Geo.Units.StringToDouble(split[2]);
                            break;
                        case ProjectionCode.String:
                            value = split[2];
                            break;
                        case ProjectionCode.Text:
                            value = split[2].Replace(@"\n", Environment.NewLine);
                            break;
                    }

                    // Add throws on a repeated key, which makes the whole text load fail and
                    // return null.
                    mapdata.Add(split[0], value);
                }

                CalibrationInfo calibration = new CalibrationInfo();
                var points = new List<CalibrationInfo.CalibrationPoint>();

                // Keys run from Point1 to Point9. The x coordinate is stored under the "bin"
                // suffix, and all four values must be present or the point is skipped.
                for (int index = 1; index <= 9; ++index)
                {
                    var key = "Point" + index.ToString() + ".";
                    if (!mapdata.ContainsKey(key + "bin") || !mapdata.ContainsKey(key + "y")
                        || !mapdata.ContainsKey(key + "lat") || !mapdata.ContainsKey(key + "lon"))
                        continue;

                    // These casts need the values to have been stored with the Double or Single
                    // code; any other type code throws here.
                    var x = (double)mapdata[key + "bin"];
                    var y = (double)mapdata[key + "y"];
                    var lat = (double)mapdata[key + "lat"];
                    var lon = (double)mapdata[key + "lon"];
                    // A point whose four values sum to exactly zero, as when all are zero, counts
                    // as unused and is skipped.
                    if (x + y + lat + lon == 0d) continue;

                    calibration.CalibrationPoints.Add(new CalibrationInfo.CalibrationPoint()
                    {
                        GeoPoint = new CalibrationInfo.Point() { X = lon, Y = lat },
                        MapPoint = new CalibrationInfo.Point() { X = x, Y = y }
                    });
                    // A second, separate copy of each point is kept so the grid fix-ups can read
                    // the original values while they overwrite the calibration's own list.
                    points.Add(new CalibrationInfo.CalibrationPoint()
                    {
                        GeoPoint = new CalibrationInfo.Point() { X = lon, Y = lat },
                        MapPoint = new CalibrationInfo.Point() { X = x, Y = y }
                    });
                }

                // "Datum" and "Mode" are required; a missing key throws KeyNotFoundException and
                // ParseMap returns null.
                calibration.Datum7 = new GeoDatum((string)mapdata["Datum"]);

                var mode = (string)mapdata["Mode"];
                if (mode == "proj")
                {
                    calibration.CalMode = CalMode.Gray;
                    calibration.ProjParams = (string)mapdata["ProjParams"];
                    calibration.CalPointsAreLatLon = true;
                }
                else if (mode == "grid")
                {
                    GeoGrid grid = new GeoGrid((string)mapdata["Grid"], (string)mapdata["Datum"]);
                    calibration.ProjParams = grid.ProjParams;
                    calibration.CalMode = CalMode.Gray;
                    calibration.CalPointsAreLatLon = false;
                    // ReduceToCorners needs all nine points; if any was skipped, its indexing
                    // fails and the whole load returns null.
                    ReduceToCorners(calibration, points);
                }
                else if (mode == "latlon" || mode == "geo")
                {
                    calibration.CalMode = CalMode.Geo;
                    calibration.CalPointsAreLatLon = true;
                }
                else if (mode == "geogrid")
                {
                    calibration.CalMode = CalMode.Geo;
                    calibration.CalPointsAreLatLon = true;
                    AlignGeoGrid(calibration, points);
                }
                else if (mode == "epsg")
                {
                    calibration.CalMode = CalMode.Gray;
                    // Unlike the other modes, epsg leaves CalPointsAreLatLon at its default.
                    calibration.ProjParams = "+init=epsg:" + mapdata["Epsg"].ToString();
                    ReduceToCorners(calibration, points);
                }

                MapItem cal = new MapItem();
                cal.Calibration = calibration;

                // If any of the four area bounds is missing, the calibration computes the map area
                // instead of relying on a partial set.
                bool computeArea = false;
                if (mapdata.ContainsKey("DesName"))
                    cal.Name = (string)mapdata["DesName"];
                if (mapdata.ContainsKey("Info"))
                    cal.Info = (string)mapdata["Info"];
                if (mapdata.ContainsKey("DesScale"))
                    cal.Scale = Convert.ToInt32(mapdata["DesScale"]);

                if (mapdata.ContainsKey("AreaNorth"))
                    cal.AreaNorth = (double)mapdata["AreaNorth"];
                else
                    computeArea = true;
                if (mapdata.ContainsKey("AreaWest"))
                    cal.AreaWest = (double)mapdata["AreaWest"];
                else
                    computeArea = true;
                if (mapdata.ContainsKey("AreaSouth"))
                    cal.AreaSouth = (double)mapdata["AreaSouth"];
                else
                    computeArea = true;
                if (mapdata.ContainsKey("AreaEast"))
                    cal.AreaEast = (double)mapdata["AreaEast"];
                else
                    computeArea = true;

                if (computeArea)
                    cal.Calibration.ComputeMapArea(cal);

                return cal;
            }
            catch (Exception)
            {
            }

            // Reached for a missing sidecar or any parse failure, which makes OpenMap create an
            // uncalibrated map.
            return null;
        }

        // keeps the four corners of a 3x3 grid, geo values taken from the diagonal points
        static void ReduceToCorners(CalibrationInfo calibration, List<CalibrationInfo.CalibrationPoint> points)
        {
            // Indexes assume row-major order, index = row * 3 + column, so points 0, 2, 6 and 8
            // are the corners. Entry 0 keeps its own values.
            var target = calibration.CalibrationPoints;

            // Longitude comes from the left or right corner and latitude from the top or bottom
            // one. For example, entry 2 takes the longitude of point 0 and the latitude of point
            // 8.
            target[1].GeoPoint.X = points[2].GeoPoint.X;
            target[2].GeoPoint.X = points[0].GeoPoint.X;
            target[3].GeoPoint.X = points[2].GeoPoint.X;
            target[1].GeoPoint.Y = points[0].GeoPoint.Y;
            target[2].GeoPoint.Y = points[8].GeoPoint.Y;
            target[3].GeoPoint.Y = points[8].GeoPoint.Y;

            // Entries 1 to 3 take the image positions of grid points 2, 6 and 8, so the list now
            // holds the four corner points in row-major order.
            target[1].MapPoint.X = points[2].MapPoint.X;
            target[1].MapPoint.Y = points[2].MapPoint.Y;
            target[2].MapPoint.X = points[6].MapPoint.X;
            target[2].MapPoint.Y = points[6].MapPoint.Y;
            target[3].MapPoint.X = points[8].MapPoint.X;
            target[3].MapPoint.Y = points[8].MapPoint.Y;

            // After the rewrite only the first four entries are needed, and the list is replaced
            // by a new one holding just them.
            calibration.CalibrationPoints = calibration.CalibrationPoints.Take(4).ToList();
        }

        // aligns a 3x3 grid: longitude per column, latitude per row
        static void AlignGeoGrid(CalibrationInfo calibration, List<CalibrationInfo.CalibrationPoint> points)
        {
            var target = calibration.CalibrationPoints;

            // Entries in rows 1 and 2 copy the longitude of the row-0 point in the same column,
            // e.g. entry 7 takes it from point 1.
            for (int n = 3; n < 9; ++n)
                target[n].GeoPoint.X = points[n % 3].GeoPoint.X;

            // Each entry takes the latitude of the first point in its row (n / 3 * 3), e.g. entry
            // 7 from point 6 and entry 2 from point 0. Entry 0 is left as read.
            for (int n = 8; n >= 1; --n)
                target[n].GeoPoint.Y = points[n / 3 * 3].GeoPoint.Y;
        }

        /// <summary>
        /// The class holds no state, since every conversion method is static.
        /// </summary>
        public CalConverter()
        {
        }
    }
}
