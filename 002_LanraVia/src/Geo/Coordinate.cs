/*
 * Holds a geographic position (latitude, longitude, altitude, depth) with speed, course, a
 * timestamp and a lazily created set of optional extras, and serializes them under short JSON
 * keys. Validity is decided by IsOk. The static closeness checks call IsOk through IsCoordinateOk
 * before comparing, so null or unset points are never reported as close. The arithmetic operators
 * and Interpolate build new instances rather than changing their inputs. Several string forms and
 * a waypoint conversion turn a position into text or a map mark.
 */
using System;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using System.Xml.Serialization;
using LanraVia.Qmv;
using LanraVia.Db;
using LanraVia.Gps;

namespace LanraVia.Geo
{
    public class Coordinate
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Coordinate()
        {

            // A default coordinate is 0,0 in WGS84, which IsOk treats as unset.
            Unit = Units.eUnits.CoordinateWgs84;

            Latitude = 0;
            Longitude = 0;
            Altitude = 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Coordinate(double lat, double lon)
        {
            Unit = Units.eUnits.CoordinateWgs84;

            Latitude = lat;
            Longitude = lon;
            Altitude = 0;
            Unit = Units.eUnits.CoordinateWgs84;

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Coordinate(double lat, double lon, Units.eUnits unit)
        {
            Unit = Units.eUnits.CoordinateWgs84;

            Latitude = lat;
            Longitude = lon;
            Altitude = 0;
            // The passed unit wins. For any unit other than WGS84, IsOk only checks that the point
            // is not 0,0.
            Unit = unit;

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Coordinate(LatLon latlon)
        {
            Unit = Units.eUnits.CoordinateWgs84;

            // Only the position is copied; speed, course, time and extras keep their defaults.
            Latitude = latlon.Lat;
            Longitude = latlon.Lon;
            Altitude = latlon.Alt;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Coordinate(double lat, double lon, double alt, double course = 0, double speed = 0, DateTime datetime = default(DateTime), double horizontalaccuracy = 0, double verticalaccuracy = 0, double depth = 0)
        {
            Unit = Units.eUnits.CoordinateWgs84;

            Latitude = lat;
            Longitude = lon;
            Altitude = alt;
            Depth = depth;

            Course = course;
            Speed = speed;
            Datetime = datetime;

            // Reading More creates the MoreValues object, so every coordinate built here carries
            // one even when both accuracies are zero.
            More.HorizontalAccuracy = horizontalaccuracy;
            More.VerticalAccuracy = verticalaccuracy;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Normalize()
        {
            // Runs only when IsOk fails. Longitude is then shifted by whole turns of 360 until it
            // lies in -180..180, e.g. -200 becomes 160.
            if (!IsOk)
            {
                while (Latitude < -90)
                    Latitude += 90;
                while (Latitude > 90)
                    Latitude -= 90;

                while (Longitude < -180)
                    Longitude += 360;
                while (Longitude > 180)
                    Longitude -= 360;
            }
        }

        public bool IsOk
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // In WGS84, 0,0 counts as unset and is rejected. Otherwise latitude must pass
                // HelperX.IsBetween for -90..90 and longitude for -360..380.
                if (Unit == Units.eUnits.CoordinateWgs84)
                {
                    if (Latitude != 0 || Longitude != 0)
                        if (HelperX.IsBetween(Latitude, -90, 90))
                            return HelperX.IsBetween(Longitude, -360, 380);
                    return false;
                }
                // Other units get no range check, only the not-0,0 test.
                return (Latitude != 0 || Longitude != 0);
            }
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Coordinate operator -(Coordinate c1, Coordinate c2)
        {
            // Clone is shallow, so the result shares c1's More object and keeps c1's altitude,
            // time and unit. Only latitude and longitude are combined.
            var ret = c1.Clone();
            ret.Latitude = ret.Latitude - c2.Latitude;
            ret.Longitude = ret.Longitude - c2.Longitude;
            return ret;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Coordinate operator +(Coordinate c1, Coordinate c2)
        {
            // Works like subtraction, per axis on latitude and longitude only, e.g. 10,20 plus 1,2
            // gives 11,22.
            var ret = c1.Clone();
            ret.Latitude = ret.Latitude + c2.Latitude;
            ret.Longitude = ret.Longitude + c2.Longitude;
            return ret;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Coordinate Interpolate(Coordinate c1, Coordinate c2, double ratio)
        {
            // A fresh coordinate, so the unit is WGS84 and neither depth nor More is carried over
            // from either input.
            var c = new Coordinate();

            // Each field is linear in ratio: 0 gives c1 and 1 gives c2. Ratio 0.5 between
            // latitudes 10 and 20 gives 15; values outside 0..1 extrapolate.
            c.Latitude = c1.Latitude + (c2.Latitude - c1.Latitude) * ratio;
            c.Longitude = c1.Longitude + (c2.Longitude - c1.Longitude) * ratio;
            c.Altitude = c1.Altitude + (c2.Altitude - c1.Altitude) * ratio;
            c.Speed = c1.Speed + (c2.Speed - c1.Speed) * ratio;
            c.Course = c1.Course + (c2.Course - c1.Course) * ratio;

            // Time is interpolated through the span in hours, e.g. 10:00 and 12:00 with ratio 0.25
            // gives 10:30.
            c.Datetime = c1.Datetime.AddHours((c2.Datetime - c1.Datetime).TotalHours * ratio);

            return c;
        }






        /// <summary>
        /// Not serialized, so a deserialized coordinate keeps the WGS84 unit set by the
        /// parameterless constructor.
        /// </summary>
        [JsonIgnore, XmlIgnore]
        public Units.eUnits Unit { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [JsonProperty("lat")]
        public double Latitude { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// Y maps to latitude and X below maps to longitude for x/y style callers. Neither is
        /// serialized.
        /// </summary>
        [JsonIgnore, XmlIgnore]
        public double Y { [MethodImpl(MethodImplOptions.NoInlining)] get { return Latitude; } }

        [JsonProperty("lon")]
        public double Longitude { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [JsonIgnore, XmlIgnore]
        public double X { [MethodImpl(MethodImplOptions.NoInlining)] get { return Longitude; } }

        [JsonProperty("alt")] public double Altitude { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        [JsonProperty("dpt")] public double Depth { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        [JsonProperty("spd")] public double Speed { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        [JsonProperty("crs")] public double Course { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        [JsonProperty("dtm")] public DateTime Datetime { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        //more is member for every property which is never null
        [JsonProperty("more")] public MoreValues More { [MethodImpl(MethodImplOptions.NoInlining)] get { if (_more == null) _more = new MoreValues(); return _more; } [MethodImpl(MethodImplOptions.NoInlining)] set { _more = value; } }
        /// <summary>
        /// Backs More and stays null until More is first read. If the setter stores null, the next
        /// read replaces it with a new object.
        /// </summary>
        MoreValues _more;

        /// <summary>
        /// Optional extras. Every property uses DefaultValueHandling.Ignore, so zero, null and
        /// other default values are left out of the JSON.
        /// </summary>
        public class MoreValues
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            public MoreValues()
            {
            }

            [JsonProperty("hacc", DefaultValueHandling = DefaultValueHandling.Ignore)] public double HorizontalAccuracy { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
            [JsonProperty("vacc", DefaultValueHandling = DefaultValueHandling.Ignore)] public double VerticalAccuracy { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
            [JsonProperty("tzc", DefaultValueHandling = DefaultValueHandling.Ignore)] public float CurrentTimezomeOffset { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
            [JsonProperty("tzg", DefaultValueHandling = DefaultValueHandling.Ignore)] public float GmtTimezomeOffset { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
            [JsonProperty("addr", DefaultValueHandling = DefaultValueHandling.Ignore)] public Address Address { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
            [JsonProperty("incl", DefaultValueHandling = DefaultValueHandling.Ignore)] public int Inclination { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
            [JsonProperty("pixel", DefaultValueHandling = DefaultValueHandling.Ignore)] public Tuple<double, double> Pixel { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
            [JsonProperty("fix", DefaultValueHandling = DefaultValueHandling.Ignore)] public Fix Fix { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
            [JsonProperty("name", DefaultValueHandling = DefaultValueHandling.Ignore)] public string GpsName { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
            [JsonProperty("pos", DefaultValueHandling = DefaultValueHandling.Ignore)] public int Pos { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        }






        [MethodImpl(MethodImplOptions.NoInlining)]
        public long GetHashLong()
        {
            // Latitude is scaled by 1e10 and longitude added before truncating to long, e.g. 1,2
            // gives 10000000002.
            return (long)(Latitude * 1e10 + Longitude);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int GetHashCode()
        {
            // Uses only latitude and longitude, the same fields Equals compares.
            return Latitude.GetHashCode() ^ Longitude.GetHashCode();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Coordinate Clone()
        {
            // Shallow copy: reference members such as the MoreValues object are shared with the
            // original.
            return this.MemberwiseClone() as Coordinate;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Equals(Coordinate ll)
        {
            // An exact match returns early. Otherwise both axes must differ by less than 0.000001
            // degrees, e.g. 10.0000005 counts as equal to 10.0.
            if (ll.Latitude == Latitude && ll.Longitude == Longitude)
                return true;
            var step = 0.000001;
            return Math.Abs(ll.Latitude - Latitude) < step && Math.Abs(ll.Longitude - Longitude) < step;
        }

        /// <summary>The coordinate as text in the chosen coordinate system.</summary>
        public string ToStringCoo() => Coordinatesystems.ToStringCoo(this);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string ToStringAddressOrCoordinate()
        {
            // The short address text wins when an address is attached. More is never null, so the
            // ?. only matters for Address.
            if (More?.Address != null)
                return More.Address.Short;

            return Coordinatesystems.ToStringCoo(this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // Numbers are formatted with the current culture.
            return string.Format("{0},{1},{2}", Latitude.ToString(), Longitude.ToString(), Altitude.ToString());
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string ToString5()
        {
            // Datetime is converted to local time before formatting; latitude and longitude get
            // five decimals.
            return Latitude.ToString("0.00000") + "," + Longitude.ToString("0.00000") + "," + Datetime.ToLocalTime().ToString("HH:mm:ss");
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string ToString5s()
        {
            return Latitude.ToString("0.00000") + "," + Longitude.ToString("0.00000") + "," + Units.ToStringDateShort(Datetime.ToLocalTime());
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string ToString4ll()
        {
            return Latitude.ToString("0.0000") + "," + Longitude.ToString("0.0000");
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string ToString5ll()
        {
            return Latitude.ToString("0.00000") + "," + Longitude.ToString("0.00000");
        }

        public double[] ToArray
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // A new array is built on each read, in latitude, longitude, altitude order, so
                // callers may change it freely.
                return new double[] { Latitude, Longitude, Altitude };
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static float[] ToDms(double degree)
        {
            // Works in absolute seconds, e.g. 12.5 gives 45000: 12 degrees, remainder 1800 gives
            // 30 minutes, 0 seconds, so the result is {12,30,0,1}.
            var tmp = Math.Abs(degree) * 3600;
            var inta = (int)tmp / 3600;
            tmp = tmp % 3600;
            var intm = (int)(tmp / 60);
            tmp = tmp % 60;
            // The parts above come from the absolute value, so the sign is returned separately as
            // 1, -1 or 0.
            var f_sgn = Math.Sign(degree);
            return new float[] { (float)inta, (float)intm, (float)tmp, (float)f_sgn };
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public Waypoint ToWp(string nameprefix)
        {
            // The name joins the prefix with the position at four decimals, e.g. prefix P at
            // 48.1,11.5 gives P,48.1000,11.5000.
            var wp = new Waypoint() { Name = nameprefix + "," + ToString4ll(), Coordinate = this };
            // Any address details go onto the waypoint before the default waypoint style is
            // applied.
            More?.Address?.ApplyToMark(wp);
            Db.Style.DefaultStyles.ApplyDefaultStyle(Db.Style.DefaultStyles.StyleTypes.WaypointStyle, (IMark)wp);
            return wp;
        }

        public static Coordinate Empty
        {
            // Returns a new 0,0 instance on each read, so changing it never affects other callers.
            // In WGS84, IsOk rejects it.
            [MethodImpl(MethodImplOptions.NoInlining)] get { return new Coordinate(); }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsCoordinatesClose(Coordinate coo1, Coordinate coo2, double min_dist_degree = 0.000001, double min_delta_seconds = 1)
        {
            // Null or invalid inputs are never close.
            if (!IsCoordinateOk(coo1) || !IsCoordinateOk(coo2))
                return false;

            var diff_sec = Math.Abs(coo1.Latitude - coo2.Latitude);

            var diff_dist = Math.Abs(coo1.Longitude - coo2.Longitude);

            // Both axis differences must be strictly below min_dist_degree.
            return diff_sec < min_dist_degree && diff_dist < min_dist_degree;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsCoordinatesCloseMeter(Coordinate coo1, Coordinate coo2, double min_radius_meter)
        {
            if (!IsCoordinateOk(coo1) || !IsCoordinateOk(coo2))
                return false;

            // The distance comes from Calculations.CalcDistanceMeter, and the radius test is
            // strict.
            var dist_m = Calculations.CalcDistanceMeter(coo1, coo2);

            return (dist_m < min_radius_meter);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsLatLonAltClose(Coordinate coo1, Coordinate coo2, double min_dist_degree = 0.0001, float min_delta_alt = 1)
        {
            if (!IsCoordinateOk(coo1) || !IsCoordinateOk(coo2))
                return false;

            var diff_lat = Math.Abs(coo1.Latitude - coo2.Latitude);

            var diff_lon = Math.Abs(coo1.Longitude - coo2.Longitude);

            var diff_alt = Math.Abs(coo1.Altitude - coo2.Altitude);

            // All three tests are strict: latitude and longitude within min_dist_degree, and
            // altitude within min_delta_alt.
            return diff_lat < min_dist_degree && diff_lon < min_dist_degree && diff_alt < min_delta_alt;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsCoordinateOk(Coordinate coo)
        {
            // A null-safe wrapper around IsOk, called by every closeness check.
            return (coo != null && coo.IsOk);
        }
    }
}
