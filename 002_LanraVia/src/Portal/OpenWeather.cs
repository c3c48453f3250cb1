/*
 * Fetches current weather for a search center from the OpenWeatherMap web API and turns it into
 * one styled waypoint whose name sums up temperature, pressure and humidity. Search builds a cache
 * key from the formatted coordinates. It answers with a clone of the cached waypoint if that entry
 * is under 30 minutes old; otherwise it downloads, parses and caches the first mark. ParseResult
 * deserializes the reply into the nested Rootobject classes, applies style and icon, and turns any
 * exception into an error message on the result. Instance creates one shared portal object on
 * first use.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Collections.Generic;

using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Db.Style;

namespace LanraVia.Portal
{
    // http://openweathermap.org/
    public class OpenWeather : IOnlinePortal
    {
        static IOnlinePortal _instance;
        /// <summary>
        /// Creates the object on the first call and returns the same one on every later call.
        /// </summary>
        public static IOnlinePortal Instance()
            { return _instance ?? (_instance = new OpenWeather()); }

        public string Description => "OpenWeator.com | aktuelle Wetterdaten";

        /// <summary>
        /// Returns a new empty list on each read.
        /// </summary>
        public List<Category> Categories => new List<Category>();

        ObjectCache<String, Waypoint> _cache;
        public OpenWeather() : base()
        {
            _cache = new ObjectCache<string, Waypoint>();
        }

        // SEARCH

        public async Task<SearchResults> Search(SearchJob thissearch)
        {
            var Token = "YOUR_OPENWEATHERMAP_APPID";

            // compose query
            const String _queryTemplate = @"http://api.openweathermap.org/data/2.5/weather?lat={0}&lon={1}&APPID={2}";
            // The coordinates are formatted with Numbers.Coords, the same format used for the
            // cache key below, so a request and its cache entry match.
            var query = Uri.EscapeUriString(String.Format(_queryTemplate, thissearch.Center.Latitude.ToString(Numbers.Coords), thissearch.Center.Longitude.ToString(Numbers.Coords), Token));

            // get result
            string key = thissearch.Center.Latitude.ToString(Numbers.Coords) + "_" + thissearch.Center.Longitude.ToString(Numbers.Coords);
            // A hit needs both an entry for this key and a timestamp no older than 30 minutes; a
            // stale entry falls through to a fresh download.
            if (_cache.ContainsKey(key)
                    && _cache[key].DatetimeLocal.NotOlderThen(TimeSpan.FromMinutes(30)))
            {
                var r = new SearchResults { Tag = thissearch.Tag };
                // Works on a clone so the cached waypoint is untouched. The requested center
                // replaces the position that was parsed from the reply, which may differ.
                var wp = _cache[key].Clone as Waypoint;
                wp.Lat = thissearch.Center.Latitude;
                wp.Lon = thissearch.Center.Longitude;
                // The mark id is derived from the coordinate hash, so the same position yields the
                // same id.
                r.Marks.Add(new WaypointEx(wp, null, wp.Coordinate.GetHashLong()));
                return r; // from _cache
            }
            else
            {
                var downloadResult = await HelperWeb.DownloadAsyncResult(
                        query,
                        HelperWeb.eWhat.text
                    );

                // On a failed download, the result carries only the error message and no marks.
                var result = downloadResult.IsOk
                    ? await ParseResult(downloadResult.ResultAsString, thissearch)
                    : new SearchResults { ErrorMessage = downloadResult.ErrorMessage };

                // Only a successful parse that produced a mark is cached, so errors are retried on
                // the next call. The cached object is the same instance as the one returned.
                if (downloadResult.IsOk && result.Marks.Count > 0)
                    _cache.AddItem(key, result.Marks[0].Mark as Waypoint);
                // The caller's tag is copied on both paths so results can be matched to their job.
                result.Tag = thissearch.Tag;
                return result;
            }
        }

        async Task<SearchResults> ParseResult(String json, SearchJob thissearch)
        {
            var result = new SearchResults();
            try
            {
                var rootObject = JsonConvert.DeserializeObject<Rootobject>(
                    json,
                    new JsonSerializerSettings()
                    {
                        TypeNameHandling = TypeNameHandling.None,
                        NullValueHandling = NullValueHandling.Ignore
                    });

                // Only the first weather entry is used, for its icon.
                var wObj = rootObject.weather.FirstOrDefault();

                // This exception is caught below and becomes the result's error message, including
                // the raw JSON.
                if (wObj == null)
                    throw new Exception("Wetterdaten im JSON nicht gefunden\r\nJSON:\r\n" + json);

                // Example: temp 281.5, pressure 1013 and humidity 80 give the name "281.5°1013hPa
                // 80%".
                var weather = new Waypoint()
                {
                    Name = rootObject.main.temp.ToString() + "°"
                            + rootObject.main.pressure.ToString() + "hPa "
                            + rootObject.main.humidity.ToString(Numbers.Coords) + "%",

                    Info = json,
                    Datetime = DateTime.UtcNow,
                    Lat = rootObject.coord.lat,
                    Lon = rootObject.coord.lon,
                    Source = "openweathermap.org"
                };

                DefaultStyles.ApplyDefaultStyle(DefaultStyles.StyleTypes.WeatherIcon, weather);
                // The icon code from the reply, trimmed, selects the PNG; it is set after the
                // default style is applied.
                weather.Symbol = @"http://openweathermap.org/img/w/" + wObj.icon.Trim() + @".png";
                await MarkStyleFactory<String>.LoadWebIconAsBase64(weather);

                result.Marks.Add(new WaypointEx(weather, null, weather.Coordinate.GetHashLong()));
            }
            catch (Exception exp)
            {
                // Every parse failure, including missing fields, ends here and yields a result
                // without marks.
                result.ErrorMessage = HelperX.CreateExeptionMessage(exp, true, null);
            }
            return result;
        }

        /// <summary>
        /// Mirrors the JSON reply. JSON fields without a matching property are skipped, and nulls
        /// are ignored by the serializer settings above.
        /// </summary>
        public class Rootobject
        {
            public Coord coord { get; set; }
            public Weather[] weather { get; set; }
            public string _base { get; set; }
            public Main main { get; set; }
            public Wind wind { get; set; }
            public Clouds clouds { get; set; }
            public int dt { get; set; }
            public Sys sys { get; set; }
            public int id { get; set; }
            public string name { get; set; }
            public int cod { get; set; }
        }

        public class Coord
        {
            public float lon { get; set; }
            public float lat { get; set; }
        }

        public class Main
        {
            public float temp { get; set; }
            public float pressure { get; set; }
            public int humidity { get; set; }
            public float temp_min { get; set; }
            public float temp_max { get; set; }
            public float sea_level { get; set; }
            public float grnd_level { get; set; }
        }

        public class Wind
        {
            public float speed { get; set; }
            public float deg { get; set; }
        }

        public class Clouds
        {
            public int all { get; set; }
        }

        public class Sys
        {
            public float message { get; set; }
            public string country { get; set; }
            public int sunrise { get; set; }
            public int sunset { get; set; }
        }

        public class Weather
        {
            public int id { get; set; }
            public string main { get; set; }
            public string description { get; set; }
            public string icon { get; set; }
        }
    }
}
