using System;

namespace LanraVia
{
    /// <summary>Extension methods that write numbers in the user's units, and the JSON of a selection.</summary>
    public static partial class Extensions
    {
        public static string FormatDouble5US(this double d) => Geo.Units.FormatDouble5US(d);
        public static string ToStringDist(this double meters, bool nounit = false, bool exact = false, bool bigunit = false, bool nodecimals = false) => Geo.Units.ToStringDist(meters, nounit, exact, bigunit, nodecimals);
        public static string ToStringDist(this int meters) => Geo.Units.ToStringDist(meters);
        public static string ToStringDuration(this TimeSpan t) => Geo.Units.ToStringDuration(t);
        public static string ToStringDuration(this double seconds, bool shortform = false) => Geo.Units.ToStringDuration(seconds, shortform);
        public static string ToStringCourse(this double course) => Geo.Units.ToStringCourse(course);
        public static bool IsDirectory(this string path) => Files.HelperFiles.IsDirectory(path);
        public static string ToStringAlt(this double meters, bool nounit = false, bool sign = false) => Geo.Units.ToStringAlt(meters, nounit, sign);
        public static string ToStringSpeed(this double kmh, bool nounit = false, bool exact = false) => Geo.Units.ToStringSpeed(kmh, nounit, exact);

        /// <summary>
        /// The records of the selected marks as JSON, each with the points of a route or track
        /// (Db.MarkWithPoints): their settable properties, so that computed views of a record
        /// (Waypoint.ToPoiMark, whose POI leads back to a waypoint) are left out.
        /// </summary>
        public static string ToJson(this Db.Selection selection) => Newtonsoft.Json.JsonConvert.SerializeObject(System.Linq.Enumerable.Select(selection, m => new Db.MarkWithPoints(m)),
            new Newtonsoft.Json.JsonSerializerSettings { TypeNameHandling = Newtonsoft.Json.TypeNameHandling.Auto, ContractResolver = new SettableOnly() });

        sealed class SettableOnly : Newtonsoft.Json.Serialization.DefaultContractResolver
        {
            protected override System.Collections.Generic.IList<Newtonsoft.Json.Serialization.JsonProperty> CreateProperties(Type type, Newtonsoft.Json.MemberSerialization memberSerialization)
                => System.Linq.Enumerable.ToList(System.Linq.Enumerable.Where(base.CreateProperties(type, memberSerialization), p => p.Writable));
        }

        /// <summary>How many of unit make one of from (degrees counted on the equator), e.g. 1000 meters from a kilometer.</summary>
        public static double ScaleFrom(this Geo.Units.eUnits unit, Geo.Units.eUnits from) => unit == from ? 1 : MeterOf(from) / MeterOf(unit);

        static double MeterOf(Geo.Units.eUnits unit)
        {
            switch (unit)
            {
                case Geo.Units.eUnits.CoordinateWgs84: return Geo.Calculations.MeterPerDegree;
                case Geo.Units.eUnits.Kilometer: return 1000;
                case Geo.Units.eUnits.Mile: return 1609.344;
                case Geo.Units.eUnits.NauticalMile: return 1852;
                default: return 1;
            }
        }
    }
}
