/*
 * Holds the result of a weather request as a list of per-period forecasts, turns each forecast
 * into display text with localized day labels, and picks a wind icon, returned as base64 text,
 * from embedded images by banding wind speed and gust.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using Newtonsoft.Json;
using LanraVia.Geo;
using LanraVia.Localization;

namespace LanraVia.Portal.Weather
{
    public class RequestedWeather
    {
        public bool ok;
        public string place;
        public string datum;
        public string error;
        public Coordinate location;
        /// <summary>
        /// The constructor sets this to an empty list, so ToString works before any forecast is
        /// added.
        /// </summary>
        public List<Forecast> forecasts;

        public override string ToString()
        {
            var sb = new StringBuilder();
            // Each forecast goes on its own line, so an empty list gives an empty string.
            foreach (var f in this.forecasts)
            {
                sb.AppendLine(f.ToString());
            }
            return sb.ToString();
        }

        public RequestedWeather()
        {
            this.forecasts = new List<Forecast>();
        }

        public class Forecast
        {
            // https://opendata.smhi.se/apidocs/metfcst/parameters.html
            public string condition;
            public string humidity;
            public byte[] icon;
            public string iconname;
            public string wind;
            public string datetime;
            public bool hourly;
            public string rain;
            public string temp_low;
            public string temp_high;
            public string press;
            private string _full;

            public string Full
            {
                // Falls back to the formatted text from ToString when no full text has been set or
                // it is empty.
                get => string.IsNullOrEmpty(this._full) ? ToString() : this._full;
                set => this._full = value;
            }

            public override string ToString()
            {
                var result1 = string.Empty;
                if (!string.IsNullOrEmpty(datetime))
                {
                    if (DateTime.TryParse(this.datetime, out var tm))
                    {
                        // The day difference is truncated toward zero, so 06:00 tomorrow (1.25
                        // days ahead) gives 1 and shows the tomorrow label, while any time later
                        // today gives 0.
                        switch ((int) (tm - DateTime.Today).TotalDays)
                        {
                            case 0:
                                result1 = AppResources.TextToday + " " + tm.ToString("HH:mm");
                                break;
                            case 1:
                                result1 = AppResources.TextTomorrow + " " + tm.ToString("HH:mm");
                                break;
                            default:
                                result1 = tm.ToString("dddd d MMM");
                                break;
                        }

                        // Appends the hour as a whole-hour label, so 14:35 adds "14:00".
                        if (hourly)
                        {
                            result1 += " " + tm.Hour + ":00";
                        }
                    }
                    else
                    {
                        // Text that does not parse as a date is shown unchanged.
                        result1 = this.datetime;
                    }

                    result1 += "\n";
                }

                // Different low and high values are joined with the letter 'o', as in "3o7°C";
                // equal values show once.
                result1 += (this.temp_low != this.temp_high ? this.temp_low + 'o' + this.temp_high : this.temp_low) + "°C\n";
                result1 += this.press + " " + this.humidity + "\n";
                // Trim drops the surrounding whitespace left when rain or condition is empty, such
                // as the newline after "mm".
                var result2 = (this.rain + "mm\n" + this.condition).Trim();

                // Wind is added after a space only when it has text.
                result2 += (string.IsNullOrEmpty(this.wind) ? "" : " " + this.wind);
                return result1 + result2;
            }

            public string ImageUrl => this.iconname;
        }
    }

    public class Parameter
    {
        public eWhatWeather What { get; set; }
        public int Hour { get; set; }
    }

    public class Icons
    {
        /// <summary>
        /// All icons are read once, when the class is first used. A two-digit suffix names the gust
        /// band then the speed band, for gusts that reach a higher band than the mean speed.
        /// </summary>
        private static readonly byte[] _windIcon1 = HelperX.ReadImageFromResource($"code.Weather.Client.icon_wind_ms1.png");
        private static readonly byte[] _windIcon2 = HelperX.ReadImageFromResource($"code.Weather.Client.icon_wind_ms2.png");
        private static readonly byte[] _windIcon3 = HelperX.ReadImageFromResource($"code.Weather.Client.icon_wind_ms3.png");
        private static readonly byte[] _windIcon4 = HelperX.ReadImageFromResource($"code.Weather.Client.icon_wind_ms4.png");
        private static readonly byte[] _windIcon5 = HelperX.ReadImageFromResource($"code.Weather.Client.icon_wind_ms5.png");
        private static readonly byte[] _windIcon21 = HelperX.ReadImageFromResource($"code.Weather.Client.icon_wind_ms21.png");
        private static readonly byte[] _windIcon32 = HelperX.ReadImageFromResource($"code.Weather.Client.icon_wind_ms32.png");
        private static readonly byte[] _windIcon43 = HelperX.ReadImageFromResource($"code.Weather.Client.icon_wind_ms43.png");
        private static readonly byte[] _windIcon54 = HelperX.ReadImageFromResource($"code.Weather.Client.icon_wind_ms54.png");

        public static string GetWindIcon(float gust_ms, float speed_ms)
        {
            // Multiplying by 3.6 converts m/s to km/h, so the limits below equal 4, 8, 12 and 17
            // m/s.
            var gust = gust_ms * 3.6d;
            var speed = speed_ms * 3.6d;
            // A zero gust counts as missing, and the mean speed is used in its place.
            if (gust == 0)
                gust = speed;

            var limit1 = 14.4d;
            var limit2 = 28.8d;
            var limit3 = 43.2d;
            var limit4 = 61.2d;


            // The gust picks the band, and a speed at least one band lower picks the split icon.
            // For example, gust 10 m/s gives 36 km/h, which is band 3, and speed 6 m/s gives 21.6
            // km/h, which is at most 28.8, so _windIcon32 is returned.
            if (gust <= limit1) return _windIcon1.ArrayToBase64String();
            if (gust <= limit2)
            {
                if (speed <= limit1) return _windIcon21.ArrayToBase64String();
                return _windIcon2.ArrayToBase64String();
            }
            if (gust <= limit3)
            {
                if (speed <= limit2) return _windIcon32.ArrayToBase64String();
                return _windIcon3.ArrayToBase64String();
            }
            if (gust <= limit4)
            {
                if (speed <= limit3) return _windIcon43.ArrayToBase64String();
                return _windIcon4.ArrayToBase64String();
            }

            // A gust above 61.2 km/h gives _windIcon54 when the speed is at most 61.2, and
            // _windIcon5 otherwise.
            if (speed <= limit4) return _windIcon54.ArrayToBase64String();
            return _windIcon5.ArrayToBase64String();
        }
    }

}
