/*
 * Fetches point forecasts from the Norwegian Meteorological Institute's locationforecast JSON
 * service and turns them into either a list of forecast texts or a single map waypoint.
 * GetResponse downloads and deserializes one forecast per location and caches it per formatted
 * coordinate and UTC hour. GetWeather and Search both call it and then pick time series entries to
 * format. The string helpers read the shared _windspeedMs flag, which each public entry point sets
 * before any formatting. Exceptions are caught: GetWeather reports them in an error field, while
 * Search returns empty results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using LanraVia.Db;
using LanraVia.Geo;

namespace LanraVia.Portal.Weather
{
    public class YrWeather : IOnlinePortal, IWeather
    {
        private static IOnlinePortal _instance;
        /// <summary>
        /// Lazily creates one shared YrWeather, so every caller of Instance shares the forecast
        /// cache and the unit flag.
        /// </summary>
        public static global::LanraVia.Portal.IOnlinePortal Instance()
        { if (_instance == null) _instance = new YrWeather();
            return _instance; }
        public String Description => "yr.no, Norwegian Meteorological Institute located at https://api.met.no/weatherapi/locationforecast/2.0/stable";
        readonly List<Category> _categories = new List<Category>(); public List<Category> Categories { get => _categories; }
        public List<Category> Categories2 => null;
        public string Label2 { get; } = "default";
        /// <summary>
        /// Mirrors the forecast JSON, with property names matching the JSON keys so Json.NET binds
        /// them directly; absent objects stay null and absent numbers stay 0.
        /// </summary>
        class YrNo_Response {
            public class Rootobject { public string type { get; set; }
                public Geometry geometry { get; set; }
                public Properties properties { get; set; } }
            public class Geometry { public string type { get; set; }
                public float[] coordinates { get; set; } }
            public class Properties { public Meta meta { get; set; }
                public Timesery[] timeseries { get; set; } }
            public class Meta { public DateTime updated_at { get; set; }
                public Units units { get; set; } }
            public class Units { public string air_pressure_at_sea_level { get; set; }
                public string air_temperature { get; set; }
                public string cloud_area_fraction { get; set; }
                public string precipitation_amount { get; set; }
                public string relative_humidity { get; set; }
                public string wind_from_direction { get; set; }
                public string wind_speed { get; set; } }
            public class Timesery { public DateTime time { get; set; } public Data data { get; set; } }
            /// <summary>
            /// Only instant is read without a check; the formatters try next_1_hours, then
            /// next_6_hours, then next_12_hours.
            /// </summary>
            public class Data { public Instant instant { get; set; } public Next_12_Hours next_12_hours { get; set; } public Next_1_Hours next_1_hours { get; set; } public Next_6_Hours next_6_hours { get; set; } }
            public class Instant { public Details details { get; set; } }
            public class Details { public float air_pressure_at_sea_level { get; set; }
                public float air_temperature { get; set; }
                public float cloud_area_fraction { get; set; }
                public float relative_humidity { get; set; }
                public float wind_from_direction { get; set; }
                public float wind_speed { get; set; }
                public float wind_speed_of_gust { get; set; } }
            public class Next_12_Hours { public Summary summary { get; set; } }
            public class Summary { public string symbol_code { get; set; } }
            public class Next_1_Hours { public Summary1 summary { get; set; }
                public Details1 details { get; set; } }
            public class Summary1 { public string symbol_code { get; set; } }
            public class Details1 { public float precipitation_amount { get; set; } }
            public class Next_6_Hours { public Summary2 summary { get; set; }
                public Details2 details { get; set; } }
            public class Summary2 { public string symbol_code { get; set; } }
            public class Details2 { public float precipitation_amount { get; set; } }
        }
        ObjectCache<string, YrNo_Response.Rootobject> _cacheForecast = new ObjectCache<string, YrNo_Response.Rootobject>();
        /// <summary>
        /// True formats wind in m/s, false in km/h; GetWeather or Search assigns it before
        /// formatting.
        /// </summary>
        bool _windspeedMs;
        eWhatWeather _what;
        eWhatWeather _prevWhat;
        private async Task<YrNo_Response.Rootobject> GetResponse(Coordinate location)
        { try {
                // The same formatted strings go into the URL and the cache key, so coordinates
                // that format identically share one cache entry.
                var latStr = Units.FormatDouble2US(location.Latitude);
                var lonStr = Units.FormatDouble2US(location.Longitude);
                var now = DateTime.UtcNow;
                // Truncating to the hour makes requests at 14:05 and 14:55 share a key, while a
                // request at 15:00 downloads again.
                var dt = new DateTime(now.Year, now.Month, now.Day, now.Hour, 0, 0);
                var key = latStr + "-" + lonStr + "-" + dt.ToString();
                if (_cacheForecast.TryGetValue(key, out var result))
                    return result;
                var download = await HelperWeb.DownloadAsyncResult($"https://api.met.no/weatherapi/locationforecast/2.0/compact?lat={latStr}&lon={lonStr}", HelperWeb.eWhat.text);
                // Only successful downloads are deserialized and cached, so a failed download is
                // retried on the next call; null JSON values leave the defaults in place.
                if (download.IsOk) { var r = JsonConvert.DeserializeObject<YrNo_Response.Rootobject>(download.ResultAsString, new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.None, NullValueHandling = NullValueHandling.Ignore });
                    _cacheForecast.AddItem(key, r);
                    return r; } } catch (Exception ex) { }
            return null; }
        public async Task<RequestedWeather> GetWeather(Coordinate location, eMode mode, bool windspeedms)
        { try { _windspeedMs = windspeedms; var w = await GetResponse(location); if (w == null) throw new Exception();
                var result = new RequestedWeather { location = location }; var today = mode == eMode.Today_at_mapcursor || mode == eMode.Today_at_my_location;
                var fc = new List<YrNo_Response.Timesery>();
                var first = w.properties.timeseries.FirstOrDefault();
                fc.Add(first);
                // The first entry is always kept; today modes add entries less than 24 hours after
                // it, so a first entry at 10:00 keeps everything up to 09:59 the next day.
                for (int i = 1; i < w.properties.timeseries.Length; i++)
                { var f = w.properties.timeseries[i];
                    // Other modes keep only 00:00 and 12:00 entries, capped at ten including the
                    // first, which is about four and a half days of twice-daily snapshots.
                    if (today) { if ((f.time - first.time).TotalHours < 24) fc.Add(f); }
                    else { if (f.time.Hour != 0 && f.time.Hour != 12) continue; if (fc.Count < 10) fc.Add(f); } }
                result.forecasts = fc.Select(f => FromTimesery(f)).ToList();
                return result; }
            catch (Exception ex) { return new RequestedWeather { error = ex.Message }; } }
        private string RainToString(YrNo_Response.Timesery timesery)
        { var f = timesery.data.next_1_hours != null ? timesery.data.next_1_hours.details.precipitation_amount : timesery.data.next_6_hours != null ? timesery.data.next_6_hours.details.precipitation_amount : 0.0f;
            return f > 0 ? "☔ " + f.ToString("F0") + "mm\n" : ""; }
        private string TempToString(YrNo_Response.Timesery timesery)
        { return timesery.data.instant.details.air_temperature.ToString("F1") + "°C \n"; }
        private string IconToString(YrNo_Response.Timesery timesery)
        { var result = timesery.data.next_1_hours != null ? timesery.data.next_1_hours.summary.symbol_code : timesery.data.next_6_hours != null ? timesery.data.next_6_hours.summary.symbol_code : timesery.data.next_12_hours != null ? timesery.data.next_12_hours.summary.symbol_code : ""; return result != "" ? $"{result}.png" : ""; }
        private string WindToString(YrNo_Response.Timesery timesery)
        { var speedCoeff = _windspeedMs ? 1.0d : 3.6d;
            var s = (timesery.data.instant.details.wind_speed * speedCoeff).ToString("F1");
            // A gust of 0, which is also the value when the field is absent, leaves out the speed
            // range.
            if (timesery.data.instant.details.wind_speed_of_gust > 0)
                s += "-" + (timesery.data.instant.details.wind_speed_of_gust * speedCoeff).ToString("F1");
            var d = Units.ToStringCourseWindrose(timesery.data.instant.details.wind_from_direction);
            s += $"{(_windspeedMs ? "m/s" : "km/h")} {d}";
            return s; }
        private RequestedWeather.Forecast FromTimesery(YrNo_Response.Timesery f)
        { var symbolName = IconToString(f);
            // Builds a local time line first, then appends temperature, rain and wind; rain and
            // wind are joined with "⸺ ".
            var desc = Units.ToStringSoon(f.time.ToLocalTime(), true, true) + System.Environment.NewLine; HelperX.AddToString(ref desc, "", TempToString(f)); HelperX.AddToString(ref desc, "⸺ ", RainToString(f)); HelperX.AddToString(ref desc, "⸺ ", WindToString(f));
            return new RequestedWeather.Forecast { Full = desc, iconname = symbolName }; }
        public async Task<SearchResults> Search(SearchJob thissearch)
        { var result = new SearchResults();
            // Tag must be a Parameter; otherwise p is null, the exception is caught, and the
            // results stay empty.
            try { var p = thissearch.Tag as Parameter; _prevWhat = _what; _what = p.What; var w = await GetResponse(thissearch.Center);
                if (w != null)
                { _windspeedMs = p.What.HasFlag(eWhatWeather.UnitMS);
                    // Offsets the first entry's time by Hour and takes the first entry at or after
                    // that point, so a first entry at 10:00 with Hour 3 picks 13:00 or later. An
                    // offset past the end of the series adds no mark.
                    var t0 = w.properties.timeseries.First().time.AddHours(p.Hour); var first = w.properties.timeseries.FirstOrDefault(t => t.time >= t0);
                    if (first != null)
                    { var wp = await Parse(first, p.What, thissearch.Center);
                        // The forecast time is added to the label only for future offsets.
                        if (p.Hour > 0)
                            wp.Name += "\n" + Units.ToStringSoon(wp.DatetimeLocal, false, true);
                        // The mark id is derived from the coordinate hash, so repeated searches at
                        // one point give the same id.
                        result.Marks.Add(new WaypointEx(wp, null, wp.Coordinate.GetHashLong())); } } }
            catch (Exception ex) { } return result; }
        private async Task<Waypoint> Parse(YrNo_Response.Timesery timesery, eWhatWeather what, Coordinate point)
        { var w = new Waypoint {
                    Datetime = timesery.time,
                    Lat = point.Latitude, Lon = point.Longitude, Source = "" };
                // IconWind wins over IconRain when both flags are set; the wind icon is chosen
                // from gust and mean speed, and Course holds the direction the wind blows from.
                if (what.HasFlag(eWhatWeather.IconWind))
                { w.Course = timesery.data.instant.details.wind_from_direction;
                    w.Symbol = Icons.GetWindIcon(timesery.data.instant.details.wind_speed_of_gust, timesery.data.instant.details.wind_speed); }
                else if (what.HasFlag(eWhatWeather.IconRain))
                { var b = HelperX.ReadImageFromResource(this.IconToString(timesery));
                    if (b != null)
                    { w.Symbol = b.ArrayToBase64String(); } }
                // The text flags are independent of the icon flags, and TextRain adds the
                // temperature as well as the rain.
                var text = ""; if (what.HasFlag(eWhatWeather.TextWind)) HelperX.AddToString(ref text, "⸻", WindToString(timesery));
                if (what.HasFlag(eWhatWeather.TextRain)) { HelperX.AddToString(ref text, "⸻", TempToString(timesery)); HelperX.AddToString(ref text, "⸻", RainToString(timesery)); }
                w.Name = text;
                return w; }
    }
}
