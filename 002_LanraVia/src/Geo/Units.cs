using System;
using System.Globalization;

namespace LanraVia.Geo
{
    /// <summary>
    /// Formats and parses distances, speeds, altitudes, areas, times and numbers in the units the
    /// user has chosen (Init). Distances come in meters, speeds in km/h, areas in square meters.
    /// </summary>
    public class Units
    {
        /// <summary>
        /// Units of a coordinate (the single values up to CoordinateProj4flippedWgs84), and the
        /// flags of the general and area units the user chooses (Metric, Imperial, Nautical and
        /// the four area units).
        /// </summary>
        [Flags]
        public enum eUnits
        {
            CoordinateWgs84 = 0,
            CoordinatePixel = 0x1,
            CoordinateMeter = 0x4,
            CoordinateMeterBottomToTop = 0x40,
            eUnitLocalTilePixel = CoordinatePixel, // the pixels of a tile source's bitmap are map pixels
            CoordinateProj4Wgs84 = 0x400,
            CoordinateProj4flippedWgs84 = 0x1000,
            DecimalDegrees = CoordinateWgs84,
            Degree = CoordinateWgs84,

            Kilometer = 0x2,
            NauticalMile = 0x8,
            Mile = 0x10,
            KilometerPerHour = 0x20,
            Knots = 0x80,
            MilesPerHour = 0x100,
            Meter = 0x800,
            Celsius = 0x2000,
            SquareMeter = 0x8000,
            Hectare = 0x10000,
            Acre = 0x20000,
            SquareKilometer = 0x40000,

            Metric = Kilometer | KilometerPerHour | Meter | Celsius | SquareKilometer,
            Imperial = Mile | MilesPerHour | Meter | Celsius | SquareKilometer,
            Nautical = NauticalMile | Knots | Meter | Celsius | SquareKilometer,

            // names the settings use
            defaults = Metric,
            meter = Meter,

            // names the map engine uses
            DEGREE = CoordinateWgs84,
            deg = CoordinateWgs84,
            ideg = CoordinateWgs84,
            KDeg = CoordinateWgs84,
            eUnitsGeographic = CoordinateWgs84,
            MAPPIXEL = CoordinatePixel,
            Pixel = CoordinatePixel,
            pixel = CoordinatePixel,
            kUnitGooglePixels = CoordinatePixel,
            PixelTile = eUnitLocalTilePixel,
            METERS = CoordinateMeter,
            RAD = 0x80000,
            mm = 0x100000,
        }

        /// <summary>Coordinate systems a coordinate can be shown in (see Coordinatesystems).</summary>
        public enum eCoordinatesystem
        {
            DDDDD = 0,
            WGS84_Dezimal = DDDDD,
            DDMMM = 1,
            DDMMSS = 2,
            UTM = 3,
            MGRS = 4,
            GaussKrueger3 = 5,
            AustriaM28 = 6,
            Metergrid = 7,
            CH1903 = 8,
            French = 9,
            NZ = 10,
            AustriaM31 = 11,
            AustriaM34 = 12,
        }

        public enum eLatLon { eLat, eLon }

        public enum eSizeUnit { Auto, Bytes, kByte, MByte, GByte }

        public enum eGridUnit { Degree, Meter }

        public const string DEFAULT_SHORT_TIME = "t";
        public const string DEFAULT_SHORT_NUMBER = "0.#";
        public const string fmt_0d0 = "0.0";
        public const string InfoSeperator = ", ";
        public const string Degree = "°";
        public const string LetterN = "N";
        public const string LetterS = "S";
        public const string LetterO = "E";
        public const string LetterW = "W";

        /// <summary>Numbers written for machines and files: invariant culture.</summary>
        public static readonly NumberFormatInfo Nhi = CultureInfo.InvariantCulture.NumberFormat;

        private const double MeterPerMile = 1609.344;
        private const double MeterPerNauticalMile = 1852.0;
        private const double MeterPerFoot = 0.3048;
        private const double SquareMeterPerAcre = 4046.8564224;

        private static eUnits _general = eUnits.Metric;
        private static eUnits _area = eUnits.SquareKilometer;

        private const eUnits GeneralMask = eUnits.Kilometer | eUnits.NauticalMile | eUnits.Mile | eUnits.KilometerPerHour | eUnits.Knots | eUnits.MilesPerHour;
        private const eUnits AreaMask = eUnits.SquareMeter | eUnits.Hectare | eUnits.Acre | eUnits.SquareKilometer;

        /// <summary>
        /// Takes a general choice (Metric, Imperial, Nautical) or an area unit; each call changes
        /// only the part its value carries, so the area unit is set after the general units.
        /// </summary>
        public static void Init(eUnits units)
        {
            if ((units & GeneralMask) != 0) _general = units;
            if ((units & AreaMask) != 0) _area = units & AreaMask;
        }

        private static bool IsImperial => _general.HasFlag(eUnits.Mile);
        private static bool IsNautical => _general.HasFlag(eUnits.NauticalMile);

        #region numbers
        public static string FormatDouble1US(double d) => d.ToString("0.0", CultureInfo.InvariantCulture);
        public static string FormatDouble2US(double d) => d.ToString("0.00", CultureInfo.InvariantCulture);
        public static string FormatDouble5US(double d) => d.ToString("0.00000", CultureInfo.InvariantCulture);
        public static string FormatDouble7US(double d) => d.ToString("0.0000000", CultureInfo.InvariantCulture);
        public static string FormatLatLon5US(Coordinate c) => FormatDouble5US(c.Latitude) + "," + FormatDouble5US(c.Longitude);
        public static string FormatInt1000(long i) => i.ToString("N0", CultureInfo.CurrentCulture);
        public static string ToStringCount(double d) => d.ToString("0.#####", CultureInfo.InvariantCulture);

        /// <summary>A format of as many zeros as count has digits, e.g. "000" for 120.</summary>
        public static string FormatLeadingZeros(int count) => new string('0', Math.Max(1, count.ToString(CultureInfo.InvariantCulture).Length));

        /// <summary>
        /// Reads a number written with a point or a comma as decimal separator; text that is no
        /// number gives 0.
        /// </summary>
        public static double StringToDouble(string s)
        {
            if (string.IsNullOrWhiteSpace(s)) return 0;
            s = s.Trim().Replace(',', '.');
            return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? d : 0;
        }

        public static double ToDouble(string s) => StringToDouble(s);

        public static string FormatSizeMem(long bytes, eSizeUnit unit = eSizeUnit.Auto, bool shortform = false)
        {
            if (unit == eSizeUnit.Auto)
            {
                if (bytes >= 1L << 30) unit = eSizeUnit.GByte;
                else if (bytes >= 1L << 20) unit = eSizeUnit.MByte;
                else if (bytes >= 1L << 10) unit = eSizeUnit.kByte;
                else unit = eSizeUnit.Bytes;
            }
            switch (unit)
            {
                case eSizeUnit.GByte: return (bytes / (double)(1L << 30)).ToString(shortform ? "0" : "0.0") + " GB";
                case eSizeUnit.MByte: return (bytes / (double)(1L << 20)).ToString(shortform ? "0" : "0.0") + " MB";
                case eSizeUnit.kByte: return (bytes / (double)(1L << 10)).ToString(shortform ? "0" : "0.0") + " kB";
                default: return bytes.ToString("N0") + " Bytes";
            }
        }
        #endregion

        #region distances
        /// <summary>
        /// A distance in meters in the chosen units: short distances in m (or ft), longer ones in
        /// km, mi or nm. nounit leaves the unit out, exact keeps two decimals, bigunit always uses
        /// km/mi/nm, nodecimals rounds to whole numbers.
        /// </summary>
        public static string ToStringDist(double meters, bool nounit = false, bool exact = false, bool bigunit = false, bool nodecimals = false)
        {
            double big = IsNautical ? meters / MeterPerNauticalMile : IsImperial ? meters / MeterPerMile : meters / 1000.0;
            string bigname = IsNautical ? "nm" : IsImperial ? "mi" : "km";
            double small = IsImperial || IsNautical ? meters / MeterPerFoot : meters;
            string smallname = IsImperial || IsNautical ? "ft" : "m";
            double limit = IsImperial || IsNautical ? 0.1 : 1.0;

            string s;
            if (!bigunit && Math.Abs(big) < limit)
            {
                s = Math.Round(small).ToString("0") + (nounit ? "" : " " + smallname);
            }
            else
            {
                string fmt = nodecimals ? "0" : exact ? "0.00" : Math.Abs(big) < 10 ? "0.##" : Math.Abs(big) < 100 ? "0.#" : "0";
                s = big.ToString(fmt) + (nounit ? "" : " " + bigname);
            }
            return s;
        }

        public static string ToStringDistFromMeter(double meters) => ToStringDist(meters);

        /// <summary>A distance as it is spoken: whole numbers, rounded to steps that are easy to hear.</summary>
        public static string ToStringDistSpeech(double meters, bool nounit)
        {
            if (meters < 1000 && !IsImperial && !IsNautical)
            {
                var step = meters < 100 ? 10 : meters < 300 ? 50 : 100;
                meters = Math.Round(meters / step) * step;
                return meters.ToString("0") + (nounit ? "" : " " + "m");
            }
            return ToStringDist(meters, nounit);
        }

        public static string ToStringDistCourse(double meters, double course, bool windrose = false)
        {
            return ToStringDist(meters) + " " + (windrose ? ToStringCourseWindrose(course) : ToStringCourse(course));
        }

        /// <summary>Rounds a distance down to 1, 2 or 5 times a power of ten, for a scale bar.</summary>
        public static double RoundScaleValue(double meters)
        {
            if (meters <= 0) return 0;
            double p = Math.Pow(10, Math.Floor(Math.Log10(meters)));
            double f = meters / p;
            return (f >= 5 ? 5 : f >= 2 ? 2 : 1) * p;
        }

        public static string ToStringMapscale(int scale) => "1:" + scale.ToString("N0");

        /// <summary>What one centimeter on a map of this scale is in nature.</summary>
        public static string MapScaleLegend(int scale) => "1 cm = " + ToStringDist(scale / 100.0);
        #endregion

        #region altitudes
        public static string UnitStringAlt() => IsImperial || IsNautical ? "ft" : "m";

        /// <summary>Meters to the altitude unit.</summary>
        public static double MtokAlt(double meters) => IsImperial || IsNautical ? meters / MeterPerFoot : meters;

        public static string ToStringAlt(double meters, bool nounit = false, bool sign = false)
        {
            var v = Math.Round(MtokAlt(meters));
            return (sign && v > 0 ? "+" : "") + v.ToString("0") + (nounit ? "" : " " + UnitStringAlt());
        }

        /// <summary>Reads an altitude in the altitude unit and gives meters.</summary>
        public static bool ParseAlt(string s, out double meters)
        {
            meters = 0;
            if (string.IsNullOrWhiteSpace(s)) return false;
            s = s.Replace(UnitStringAlt(), "").Trim().Replace(',', '.');
            if (!double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out double d)) return false;
            meters = IsImperial || IsNautical ? d * MeterPerFoot : d;
            return true;
        }
        #endregion

        #region values in a named unit
        /// <summary>A value kept in meters or tons, in the named unit and with it: 7.95 m, 26.08 ft.</summary>
        public static string ToStringUnit(double value, string unit) => (value / UnitFactor(unit)).ToString("0.##", CultureInfo.InvariantCulture) + " " + unit;

        /// <summary>Reads a value written in the named unit (with or without it) and gives meters or tons.</summary>
        public static bool ParseUnit(string s, string unit, out double value)
        {
            value = 0;
            if (string.IsNullOrWhiteSpace(s)) return false;
            s = s.Replace(unit, "").Trim().Replace(',', '.');
            if (!double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out double d)) return false;
            value = d * UnitFactor(unit);
            return true;
        }

        private static double UnitFactor(string unit) => unit == "ft" ? MeterPerFoot : 1;
        #endregion

        #region speeds
        private static string SpeedUnit => IsNautical ? "kn" : IsImperial ? "mph" : "km/h";

        public static string UnitStringSpeed() => SpeedUnit;
        private static double FromKmh(double kmh) => IsNautical ? kmh / 1.852 : IsImperial ? kmh / 1.609344 : kmh;

        public static string ToStringSpeed(double kmh, bool nounit = false, bool exact = false)
        {
            var v = FromKmh(kmh);
            return v.ToString(exact || Math.Abs(v) < 10 ? "0.0" : "0") + (nounit ? "" : " " + SpeedUnit);
        }

        /// <summary>Reads a speed in the speed unit and gives km/h.</summary>
        public static double ParseSpeed(string s)
        {
            var d = StringToDouble(s?.Replace(SpeedUnit, ""));
            return IsNautical ? d * 1.852 : IsImperial ? d * 1.609344 : d;
        }

        /// <summary>Minutes per km (or mile) at a speed in km/h.</summary>
        public static string ToStringPace(double kmh)
        {
            var v = FromKmh(kmh);
            if (v <= 0) return "";
            var span = TimeSpan.FromMinutes(60.0 / v);
            return string.Format("{0}:{1:00} /{2}", (int)span.TotalMinutes, span.Seconds, IsNautical ? "nm" : IsImperial ? "mi" : "km");
        }
        #endregion

        #region courses
        public static string ToStringCourse(double course) => Math.Round(course).ToString("0") + Degree;

        private static readonly string[] Windrose = { "N", "NE", "E", "SE", "S", "SW", "W", "NW" };

        public static string ToStringCourseWindrose(double course)
        {
            var c = ((course % 360) + 360) % 360;
            return Windrose[(int)Math.Round(c / 45.0) % 8];
        }
        #endregion

        #region areas
        public static string ToStringArea(double squaremeters, bool nounit = false)
        {
            double value;
            string unit;
            switch (_area)
            {
                case eUnits.SquareMeter: value = squaremeters; unit = "m²"; break;
                case eUnits.Hectare: value = squaremeters / 10000.0; unit = "ha"; break;
                case eUnits.Acre: value = squaremeters / SquareMeterPerAcre; unit = "ac"; break;
                default: value = squaremeters / 1000000.0; unit = "km²"; break;
            }
            return value.ToString(value < 10 ? "0.###" : "0.#") + (nounit ? "" : " " + unit);
        }
        #endregion

        #region coordinates
        public static string ToStringCoo(Coordinate c) => c == null ? "" : Coordinatesystems.ToStringCoo(c);

        /// <summary>A coordinate for a message: decimal degrees, with the texts put before and after.</summary>
        public static string ToStringCoordinateForSend(Coordinate c, string before, string after)
        {
            return before + FormatLatLon5US(c) + after;
        }

        public static string ToStringTimeOffset(Coordinate c) => ToStringTimeOffset(c.More.CurrentTimezomeOffset);

        public static string ToStringTimeOffset(double hours) => "UTC" + (hours >= 0 ? "+" : "") + hours.ToString("0.#", CultureInfo.InvariantCulture);
        #endregion

        #region times
        /// <summary>A duration as h:mm:ss; shortform leaves out the seconds once it is an hour or more.</summary>
        public static string ToStringDuration(double seconds, bool shortform = false)
        {
            var t = TimeSpan.FromSeconds(Math.Abs(seconds));
            var h = (int)t.TotalHours;
            if (shortform)
                return h > 0 ? string.Format("{0}:{1:00} h", h, t.Minutes) : string.Format("{0}:{1:00} min", t.Minutes, t.Seconds);
            return string.Format("{0}:{1:00}:{2:00}", h, t.Minutes, t.Seconds);
        }

        public static string ToStringDuration(TimeSpan t) => ToStringDuration(t.TotalSeconds);

        public static string ToStringDateShort(DateTime d) => d.ToString("d") + " " + d.ToString("t");

        /// <summary>How long ago a UTC time was: "5 min", "3 h", "2 d".</summary>
        public static string ToStringAge(DateTime utc)
        {
            var age = DateTime.UtcNow - utc;
            if (age.TotalMinutes < 1) return ((int)age.TotalSeconds).ToString() + " s";
            if (age.TotalHours < 1) return ((int)age.TotalMinutes).ToString() + " min";
            if (age.TotalDays < 1) return ((int)age.TotalHours).ToString() + " h";
            return ((int)age.TotalDays).ToString() + " d";
        }

        /// <summary>A local time that is near: the time alone for today, else with the day.</summary>
        public static string ToStringSoon(DateTime local, bool withdate, bool withtime)
        {
            var s = "";
            if (withdate || local.Date != DateTime.Now.Date) s = local.ToString("ddd d.M.");
            if (withtime) s = (s + " " + local.ToString("t")).Trim();
            return s;
        }
        #endregion
    }
}
