/*
 * Fetches tide data for a coordinate from a web tide service and turns it into forecast entries
 * with labels and icons for the weather portal. GetWeather calls GetResponse, which returns a
 * cached reply for the same coordinates and UTC day or else downloads and deserializes JSON into
 * the nested response classes. Each height or extreme is then formatted through ToMeter, ToTime,
 * StateToString and StateToIcon. Any failure ends up either as a null response or as the error
 * text of the returned RequestedWeather.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LanraVia.Geo;
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;

namespace LanraVia.Portal.Weather
{
    public class TidesMareaApi : IWeather
    {
        /// <summary>
        /// Shapes that the JSON reply is deserialized into. Property names match the JSON keys, so
        /// renaming one stops that field from being filled.
        /// </summary>
        class Marea_Response
        {
            public class Rootobject
            {
                public string disclaimer { get; set; }
                public int status { get; set; }
                public float latitude { get; set; }
                public float longitude { get; set; }
                public Origin origin { get; set; }
                public Datums datums { get; set; }
                public int timestamp { get; set; }
                public DateTime datetime { get; set; }
                public string unit { get; set; }
                public string timezone { get; set; }
                public string datum { get; set; }
                public Extreme[] extremes { get; set; }
                public Height[] heights { get; set; }
                public string source { get; set; }
                public string copyright { get; set; }
            }

            public class Origin
            {
                public float latitude { get; set; }
                public float longitude { get; set; }
                public float distance { get; set; }
                public string unit { get; set; }
                public Station station { get; set; }
            }

            public class Station
            {
                public string id { get; set; }
                public string name { get; set; }
                public string provider { get; set; }
            }

            public class Datums
            {
                public float LAT { get; set; }

                public float HAT { get; set; }

                public float MLLW { get; set; }

                public float MHHW { get; set; }

                public float MHW { get; set; }

                public float MLW { get; set; }

                public float MTL { get; set; }

                public float DTL { get; set; }

                public float GT { get; set; }

                public float MN { get; set; }

                public float DHQ { get; set; }

                public float DLQ { get; set; }

                public int MSL { get; set; }
            }

            public class Height
            {
                public int timestamp { get; set; }
                public float height { get; set; }
                public string state { get; set; }
                public DateTime datetime { get; set; }
            }

            /// <summary>
            /// Extreme adds no members of its own. It derives from Height so that extremes and
            /// regular heights can be merged into a single List of Height in GetWeather.
            /// </summary>
            public class Extreme : Height
            {
            }
        }

        static IWeather _instance;

        /// <summary>
        /// The first call creates the instance and every later call returns that same object, so
        /// all callers share one response cache.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IWeather Instance()
        {
            if (_instance == null)
                _instance = new TidesMareaApi();
            return _instance;
        }


        public string Description
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return "Gezeiten / Tides (Marea.ooo)"; }
        }

        readonly List<Category> cwv = new List<Category>();
        public List<Category> Categories
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return cwv; }
        }

        public List<Category> Categories2
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
        }

        public string Label2
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// Cache keyed by formatted latitude, longitude and UTC day. It is filled only by
        /// GetResponse, and only after a successful download.
        /// </summary>
        ObjectCache<string, Marea_Response.Rootobject> _cacheForecast = new ObjectCache<string, Marea_Response.Rootobject>();

        /// <summary>
        /// Returns null both when the download is not OK and when any exception is thrown, for
        /// example during JSON parsing. Callers cannot tell these two cases apart.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private async Task<Marea_Response.Rootobject> GetResponse(Coordinate location)
        {
            try
            {
                string lat = Units.FormatDouble2US(location.Latitude);
                string lon = Units.FormatDouble2US(location.Longitude);
                // The current UTC date with its time cut to midnight. The key and the request
                // timestamp therefore stay the same for the whole day, so repeated calls on one
                // day for the same coordinates hit the cache.
                var date = new DateTime(DateTime.UtcNow.Year, DateTime.UtcNow.Month, DateTime.UtcNow.Day);

                // Joins the two formatted coordinates and the day with '#'. A location that
                // differs only in digits dropped by the formatting shares the same entry.
                var key = lat + "#" + lon + "#" + date.ToString();
                if (_cacheForecast.TryGetValue(key, out Marea_Response.Rootobject found))
                    return found;

                var result = await HelperWeb.DownloadAsyncResult(
                    string.Format("https://api.marea.ooo/v2/current?latitude={0}&longitude={1}&timestamp={2}&radius=100000&distance=1000000", lat, lon, Calculations.ConvertUnixtime(date)), HelperWeb.eWhat.text);
                if (result.IsOk)
                {
                    // Type name handling is turned off, so the JSON cannot choose which types get
                    // created. Null JSON values leave the property at its default.
                    var response = JsonConvert.DeserializeObject<Marea_Response.Rootobject>(result.ResultAsString, new JsonSerializerSettings
                    {
                        TypeNameHandling = TypeNameHandling.None,
                        NullValueHandling = NullValueHandling.Ignore
                    });
                    _cacheForecast.AddItem(key, response);
                    return response;
                }
                return null;
            }
            catch (Exception)
            {
            }
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<RequestedWeather> GetWeather(Coordinate location, eMode mode, bool detailedlist)
        {
            try
            {
                // A null here, from a failed download or an exception, becomes the "No response"
                // exception below and ends up in the error field.
                var response = await GetResponse(location);
                if (response != null)
                {
                    var requested = new RequestedWeather();
                    requested.location = location;
                    requested.place = response.origin?.station?.name;
                    List<Marea_Response.Height> list;
                    // In detailed mode the regular heights and the extremes are merged and sorted
                    // by timestamp. OrderBy is a stable sort, so when timestamps are equal the
                    // height stays before the extreme. If either array is missing from the JSON,
                    // the List constructor or AddRange throws, and the message is returned as the
                    // error.
                    if (detailedlist)
                    {
                        list = new List<Marea_Response.Height>(response.heights);
                        list.AddRange(response.extremes);
                        list = list.OrderBy(l => l.timestamp).ToList();
                    }
                    else
                    {
                        list = new List<Marea_Response.Height>(response.extremes);
                    }
                    foreach (var item in list)
                    {
                        var f = new RequestedWeather.Forecast();
                        // The text is the state label, a colon, the height, a newline, then the
                        // local time. A high tide of 1.27 at 14:05 local becomes "<high-tide
                        // label>:1.3 m" followed by "14:05".
                        f.Full = StateToString(item.state) + ":" + ToMeter(item.height) + Environment.NewLine + ToTime(item.datetime);
                        f.iconname = StateToIcon(item.state);

                        requested.forecasts.Add(f);
                    }
                    return requested;
                }
                // Thrown only so that the catch below turns it into a RequestedWeather that
                // carries the message.
                throw new Exception("No response");
            }
            catch (Exception ex)
            {
                return new RequestedWeather() { error = ex.Message };
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string ToMeter(float meter)
        {
            // Keeps at most one decimal and uses the current culture's separator. For example,
            // 1.27 gives "1.3 m" and 2.0 gives "2 m".
            return meter.ToString("0.#") + " m";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string ToTime(DateTime datetime)
        {
            string fmt = "HH:mm";
            // Local values are formatted as they are. Utc and Unspecified values are both treated
            // as UTC and converted to the device's local time.
            if (datetime.Kind == DateTimeKind.Local)
                return datetime.ToString(fmt);
            var localtime = new DateTime(datetime.Ticks, DateTimeKind.Utc);
            return localtime.ToLocalTime().ToString(fmt);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string StateToIcon(string state)
        {
            // Drops the "TIDE_" prefix and lowercases the rest. For example, "TIDE_RISING" becomes
            // "ocean_rising.png".
            return string.Format("ocean_{0}.png", state.Replace("TIDE_", "").ToLower());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string StateToString(string state)
        {
            switch (state)
            {
                case "TIDE_HIGH":
                    return Localization.AppResources.tides_hightide;
                case "TIDE_LOW":
                    return Localization.AppResources.tides_lowtide;
                case "TIDE_RISING":
                    return Localization.AppResources.tides_rising;
                case "TIDE_FALLING":
                    return Localization.AppResources.tides_falling;
                // Unknown states are shown as the raw string from the reply.
                default:
                    return state;
            }
        }
    }
}
