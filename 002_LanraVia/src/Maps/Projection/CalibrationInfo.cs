/*
 * Holds a map's calibration: its mode, a projection parameter string, its datum and grid, and a
 * list of calibration points, each pairing a geographic point (X = longitude, Y = latitude) with a
 * pixel point. Static factories build fixed setups: four corner points for a bounding box, a
 * whole-world Web Mercator calibration, or instances flagged as needing no calibration or as
 * useless. IsCalibrated checks the points and the needs of the chosen mode, and stores the
 * collected reasons in ReasonIfCaliNotOk as a side effect. ComputeMapArea turns the points into a
 * map's north/south/west/east bounds. It reads them directly when they are latitude/longitude, and
 * otherwise converts them through a Proj4 instance built from this calibration.
 */
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Localization;
using LanraVia.Maps.Misc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Web;
using System.Xml.Serialization;

namespace LanraVia.Maps.Projection
{
    public class CalibrationInfo
    {
        /// <summary>
        /// Only written while IsCalibrated is read, so it is empty or out of date until then;
        /// XmlIgnore keeps it out of XML serialization.
        /// </summary>
        [XmlIgnore]
        public string ReasonIfCaliNotOk { get; private set; }

        public CalMode CalMode { get; set; }

        string _projParams;
        /// <summary>
        /// Every read normalizes the stored string and writes it back. Null becomes the Web
        /// Mercator default. In WebMercator mode a string without "+proj=merc" is replaced by that
        /// default. In Proj4 mode a string without "+proj=" gets the MapExplorer default, so the
        /// constructor's "" becomes that default on first read. The result then goes through
        /// Proj4.FixProjParams by reference.
        /// </summary>
        public string ProjParams { get { if ((_projParams == null) || ((CalMode == CalMode.WebMercator) && (!_projParams.Contains("+proj=merc")))) _projParams = DefaultParams.WebMercator; else if ((CalMode == CalMode.Proj4) && (!_projParams.Contains("+proj=")))  _projParams = DefaultParams.MapExplorer; Proj4.FixProjParams(ref _projParams); return _projParams; } set => _projParams = value; }  //neu: lazy load!
        public GeoGrid Grid7 { get; set; }
        /// <summary>
        /// Write-only alias that forwards to Datum.
        /// </summary>
        public GeoDatum Datum7 { set => Datum = value; }
        public GeoDatum Datum { get; set; }
        public List<CalibrationPoint> CalibrationPoints { get; set; }

        public List<Point> BoundingPolygon { get; set; }

        public bool CalPointsAreLatLon { get; set; }

        public class Point
        {
            /// <summary>
            /// Longitude for a GeoPoint and pixel x for a MapPoint, as CalibrationPoint.Create
            /// assigns them; Y is latitude or pixel y.
            /// </summary>
            public double? X { get; set; }
            public double? Y { get; set; }
            /// <summary>
            /// Two decimals per coordinate, with "NULL" for a missing value.
            /// </summary>
            [XmlIgnore]
            public string InfoPixel => (X.HasValue ? X.Value.ToString("F2") : "NULL") + ", " + (Y.HasValue ? Y.Value.ToString("F2") : "NULL");

            /// <summary>
            /// A missing value prints as an empty string, because that is what a nullable's
            /// ToString gives.
            /// </summary>
            public string Info => X.ToString() + ", " + Y.ToString();
            public override string ToString()
            {
                return Info;
            }

            public bool IsOk
            {
                get
                {
                    return X.HasValue && Y.HasValue;
                }
            }

            /// <summary>
            /// Both coordinates must equal the same marker pair; a point with only one matching
            /// coordinate, or with a null coordinate, is kept.
            /// </summary>
            public bool DontUse
            {
                get
                {
                    if (X == -1111111 && Y == -1111111) return true;
                    if (X == -1 && Y == -1) return true;
                    return false;
                }
            }
        }
        public int Number { get; set; }
        public string Name { get; set; }
        public string Qv7ProjMode { get; set; }

        public bool DontNeedThis { get; set; }

        public bool Useless { get; set; }

        public int PixelWidth { get; set; }
        public int PixelHeight { get; set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<CalibrationPoint> Create4(LocationArea geoboundingbox, int pixelwidth, int pixelheight)
        {
            return new List<CalibrationPoint>
            {
                CalibrationPoint.Create(geoboundingbox.North, geoboundingbox.West, 0,0), //NW
                CalibrationPoint.Create(geoboundingbox.North, geoboundingbox.East, pixelwidth, 0), //NE
                CalibrationPoint.Create(geoboundingbox.South, geoboundingbox.West, 0, pixelheight), //SW
                CalibrationPoint.Create(geoboundingbox.South, geoboundingbox.East, pixelwidth, pixelheight), //SE

            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static CalibrationInfo CreateMercator(int pixelwidth, int pixelheight)
        {
            // Uses Proj4 mode with Web Mercator parameters over the whole world, so IsCalibrated
            // returns true at once through DontNeedThis, and ComputeMapArea reads the corners
            // directly because CalPointsAreLatLon is set.
            var mapcali=new CalibrationInfo()
            {
                CalMode = CalMode.Proj4,
                ProjParams = DefaultParams.WebMercator,
                Datum7 = GeoDatum.WGS84,
                CalibrationPoints = CalibrationInfo.Create4(WebMercator.World,pixelwidth, pixelheight),
                CalPointsAreLatLon = true,
                DontNeedThis = true,
            };
            return mapcali;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static CalibrationInfo CreateDontNeedThis()
        {
            return new CalibrationInfo() { DontNeedThis = true, };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static CalibrationInfo CreateUseless()
        {
            return new CalibrationInfo() { Useless = true, };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CalibrationInfo()
        {
            // Starts with an empty string rather than null, so the ProjParams getter chooses a
            // default based on CalMode.
            _projParams = "";
            CalibrationPoints = new List<CalibrationPoint>();
        }

        /// <summary>
        /// Filters only on the pixel point, and the list is replaced only when something was
        /// removed, so an unchanged list keeps its original reference.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Clean()
        {
            //remove all calpoints with DontUse==true
            var list = CalibrationPoints.Where(p => p.MapPoint.DontUse == false).ToList();
            if (list.Count < CalibrationPoints.Count)
                CalibrationPoints = list;
        }

        public class CalibrationPoint
        {
            public Point GeoPoint { get; set; }
            public Point MapPoint { get; set; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public CalibrationPoint()
            {
                GeoPoint = new Point();
                MapPoint = new Point();
            }

            public bool IsOk
            {
                get
                {
                    // Both points must exist and each must have both coordinates.
                    if (GeoPoint == null || !GeoPoint.IsOk) return false;
                    if (MapPoint == null || !MapPoint.IsOk) return false;

                    return true;
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public static CalibrationPoint Create(double lat, double lon, double x, double y)
            {
                // Note the swap: lat goes into Y and lon into X.
                return new CalibrationPoint()
                {
                    GeoPoint = new Point() { X = lon, Y = lat, },
                    MapPoint = new Point() { X = x, Y = y, }
                };
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public override string ToString()
            {
                return GeoPoint.ToString() + ", " + MapPoint.ToString();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public Db.Waypoint CreateCalWaypoint(int index)
            {
                // The name is the resource text plus the 1-based index and Pos keeps the 0-based
                // index, so index 0 gives name suffix "1" and Pos 0; the point's coordinates are
                // not copied.
                var wp = new Db.Waypoint()
                {
                    Name = AppResources.NameTextEdit01 + (index + 1).ToString(),
                    Pos = index,
                    Flags = -2130706432
                };
                Db.Style.DefaultStyles.ApplyDefaultStyle(Db.Style.DefaultStyles.StyleTypes.CalpointStyle, wp);
                return wp;
            }
        }

        public bool IsCalibrated
        {
            get
            {
                // Reset first, so a flagged instance leaves no reason from an earlier read.
                ReasonIfCaliNotOk = string.Empty;
                // These flags skip every check below.
                if (DontNeedThis) return true;
                if (Useless) return true;

                string reasons = "";
                // Null when the list itself is null.
                int? count = CalibrationPoints?.Count;
                // An empty list reports only the missing-points reason; otherwise any point
                // failing IsOk adds the bad-points reason.
                if (count == 0)
                {
                    HelperX.AddToString(ref reasons, "; ", AppResources.NoCalPointFound);
                }
                else if (CalibrationPoints.Any(p => p.IsOk == false))
                {
                    HelperX.AddToString(ref reasons, "; ", AppResources.ThereAreBadCalPoints);
                }
                // WebMercator needs at least 4 points; Proj4 needs at least 3 plus parameters; any
                // other mode only gets the general checks above. Example: Proj4 with two valid
                // points collects just the at-least-3 message.
                if (CalMode == CalMode.WebMercator)
                {
                    if (count < 4)
                    {
                        HelperX.AddToString(ref reasons, "; ", AppResources.AtLeast4PointsNeeded);
                    }
                }
                else if (CalMode == CalMode.Proj4)
                {
                    if (count < 3)
                    {
                        HelperX.AddToString(ref reasons, "; ", AppResources.AtLeast3PointsNeeded);
                    }

                    if (string.IsNullOrEmpty(ProjParams))
                    {
                        HelperX.AddToString(ref reasons, "; ", AppResources.ProjectionParametersMissing);
                    }
                }

                bool isok = string.IsNullOrEmpty(reasons);

                //an old import has to be reimported
                if (!isok && this.Qv7NeedReimport)
                {
                    reasons = String.Format(AppResources.Qv7ImportNotSupported, this.Qv7ProjMode);
                }

                ReasonIfCaliNotOk = reasons;

                return isok;
            }
        }

        /// <summary>
        /// Any non-empty Qv7ProjMode counts as needing a reimport.
        /// </summary>
        public bool Qv7NeedReimport => !string.IsNullOrEmpty(Qv7ProjMode);

        #region Ignore - its for XML import

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Db.ProjParams ToProjParams()
        {
            var pp = new Db.ProjParams()
            {
                Info = this.Name,
                Number = this.Number,
                Source = this.ProjParams,
            };
            return pp;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetProjParams(Db.ProjParams parameter)
        {
            this.Name = parameter.Info;
            this.Number = parameter.Number;
            this.ProjParams = parameter.Source;
        }
        #endregion Ignore - its for XML import

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ComputeMapArea(Db.MapItem map)
        {
            // North/south come from the largest and smallest Y, and east/west from the largest and
            // smallest X. Example: longitudes 8–10 and latitudes 47–48 give North 48, South 47,
            // West 8, East 10.
            double lat1 = CalibrationPoints.Max(c => c.GeoPoint.Y).Value;
            double lat2 = CalibrationPoints.Min(c => c.GeoPoint.Y).Value;
            double lon1 = CalibrationPoints.Max(c => c.GeoPoint.X).Value;
            double lon2 = CalibrationPoints.Min(c => c.GeoPoint.X).Value;

            if (CalPointsAreLatLon)
            {
                map.AreaNorth = lat1;
                map.AreaSouth = lat2;
                map.AreaWest = lon2;
                map.AreaEast = lon1;
            }
            else
            {
                // The points hold projected coordinates here, so the corner with the smallest X
                // and largest Y, and the opposite corner, are converted to latitude/longitude.
                var proj = new Proj4(this, 0);
                var cali = proj.XY2LatLon(lon2, lat1);
                var area = proj.XY2LatLon(lon1, lat2);

                map.AreaNorth = cali.Latitude;
                map.AreaWest = cali.Longitude;
                map.AreaSouth = area.Latitude;
                map.AreaEast = area.Longitude;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // Checks run in this order: the two flags, then the reimport case, then the normal
            // description.
            if (DontNeedThis) return "This combination of map / guide / XML file / photo needs no calibration"; //neu: no need for cali: bei map/cam OHNE XML (!) ist gar kein kali moeglich, und ist auch nicht noetig (im gegensatz zu map/cam/xml: die ist nicht ok, da zwar keine manuelle cali noetig ist, aber das XML-Waypoint-Singal trotzdem da ist)
            if (Useless) return "Ignored, because this calibration is useless for Map Hub";
            if (!IsCalibrated && Qv7NeedReimport)
            {
                return AppResources.CaliPleaseReimport + ": " + Qv7ProjMode;
            }

            string txt = "";

            // A positive Number in Proj4 mode selects the favorite-style text with the prefixed
            // number and Name; any other case shows the mode, the point count and the parameters.
            if (CalMode == CalMode.Proj4 && Number > 0)
            {
                txt = string.Format(AppResources.FormatIdfileFromFavorite, (AppResources.PrefixIdfile + Number.ToString()), CalibrationPoints?.Count, Name);
            }
            else
            {
                txt = string.Format(AppResources.FormatIdfileFromA1, CalMode, CalibrationPoints?.Count, ProjParams);
            }

            // Reading IsCalibrated here runs the checks again and resets ReasonIfCaliNotOk.
            if (IsCalibrated)
                return txt;
            else
                return AppResources.TextIncomplete + ", " + txt;

        }
    }
}
