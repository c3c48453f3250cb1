/*
 * Fetches weather for a coordinate from the OpenWeatherMap XML service and turns the reply into a
 * RequestedWeather holding a list of forecasts. GetWeather picks the five-day or current-weather
 * endpoint from the mode, adds the German language parameter when the app runs in German,
 * downloads the XML and hands it to Parse. Parse walks every forecast element, reading attributes
 * through GetAttributeValue, which cuts values at a degree sign, and passes wind names through
 * ToGerman when German is active.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Xml.Linq;
using LanraVia.Geo;
using LanraVia.Localization;

namespace LanraVia.Portal.Weather
{
    // ================= OpenWeather ==========================

    public class OpenWeatherQVM : IWeather
    {
        #region Public Members

        public string Description
        {
            //Specifies that the method is not to be inlined.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return AppResources.OpenWeather;
            }
        }
		#endregion

		private bool _windspeedMs;
       
		public async Task<RequestedWeather> GetWeather(Coordinate location, eMode mode, bool windspeedms)
        {
            string url = "";
			_windspeedMs = windspeedms;
            // Both five-day modes use the forecast endpoint, while today-at-cursor and None use
            // the current-weather endpoint. Any other mode returns an error result before any
            // download is made.
            if (mode == eMode.Five_days_at_mapcorsor || mode == eMode.Five_days_at_my_location)
                url = string.Format("https://api.openweathermap.org/data/2.5/forecast?lat={0}&lon={1}&mode=xml&appid=YOUR_OPENWEATHERMAP_APP_ID&units=metric", Units.FormatDouble5US(location.Latitude), Units.FormatDouble5US(location.Longitude));
            else if (mode == eMode.Today_at_mapcursor || mode==eMode.None)
                url = string.Format("https://api.openweathermap.org/data/2.5/weather?lat={0}&lon={1}&mode=xml&appid=YOUR_OPENWEATHERMAP_APP_ID&units=metric", Units.FormatDouble5US(location.Latitude), Units.FormatDouble5US(location.Longitude));
            else
                return new RequestedWeather { error = "Mode not yet implemented: " + mode.ToString() };

			// The lang parameter is added only for German. Other languages get the service's
			// default wording.
			if (AppResources.ResourceLanguage==AppResources.LANG_DE)
            { 
                url = url + "&lang=de";
            }
            var response = await HelperWeb.DownloadAsyncResult(url, HelperWeb.eWhat.xml);
            // On a failed download or a missing XML body, the result carries only the download's
            // error message, and ok keeps its default.
            if (response.IsOk && response.ResultAsXml != null)
            {
                var requestedWeather=Parse(response.ResultAsXml);
                // Parse has no access to the coordinate, so the location is set afterwards.
                requestedWeather.location = location;
                return requestedWeather;
            }
            else
                return new RequestedWeather { error = response.ErrorMessage };
        }

        //Specifies that the method is not to be inlined.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static RequestedWeather Parse(XElement allData)
        {
            var xn = allData.GetDefaultNamespace();
            var requestedWeather = new RequestedWeather();
            var city = allData.Element("location");
            if(city!=null)
            {
                // Joins name and country, so "Berlin" and "DE" give "Berlin, DE". With both
                // missing, Trim leaves ",".
                requestedWeather.place= (city.Element("name")?.Value + ", " + city.Element("country")?.Value).Trim();
            }

            // The first node of DescendantsAndSelf is allData itself, so this collects every
            // descendant forecast element in the root's default namespace. If there are none, the
            // loop never runs and an ok result with no forecasts is returned.
            foreach(var forecast in allData
                .DescendantsAndSelf()
                .Select(e=>new { Forecasts=e.Descendants(xn + "forecast")})
                .FirstOrDefault()
                .Forecasts
                )
            {
                var forcast = new RequestedWeather.Forecast();
                // Falls back to the day attribute when from is missing or empty. hourly becomes
                // true only when that fallback finds a value.
                forcast.datetime = GetAttributeValue(forecast, "from");
                if (string.IsNullOrEmpty(forcast.datetime))
                {
                    forcast.datetime = GetAttributeValue(forecast, "day");
                    if(!string.IsNullOrEmpty(forcast.datetime))
                    {
                        forcast.hourly = true;
                    }
                }
                string windspeed = null;
                string winddirection = null;
                foreach (var elem in forecast.Elements())
                {
                    switch(elem.Name.LocalName)
                    {
                        case "symbol":
                            var iconname = GetAttributeValue(elem, "var");
                            if (!string.IsNullOrEmpty(iconname))
                                forcast.iconname = "//openweathermap.org/img/w/" + iconname.Trim() + ".png";
                            forcast.condition = GetAttributeValue(elem, "name");
                            break;
                        case "precipitation":
                            string r = GetAttributeValue(elem, "value");
                            // An empty or missing value leaves rain unset, so no " mm" text
                            // appears without a number.
                            if (string.IsNullOrEmpty(r))
                                break;
                            forcast.rain = r + " mm";
                            break;
                        case "windDirection":
                            winddirection = GetAttributeValue(elem, "deg");
                            if (HelperX.IsGerman)
                                winddirection = winddirection.Replace("\u00B0","°");
                            break;
                        case "windSpeed":
                            // The wind name is read rather than a number, and ToGerman translates
                            // it only when it matches one of its exact English names.
                            windspeed = GetAttributeValue(elem, "name");
                            if (HelperX.IsGerman)
                                windspeed = ToGerman(windspeed);
                            break;
                        case "temperature":
                            forcast.temp_low = GetAttributeValue(elem, "min");
                            forcast.temp_high = GetAttributeValue(elem, "max");
                            break;
                        case "pressure":
                            // Value and unit are joined without a space, so "1013" and "hPa" give
                            // "1013hPa".
                            forcast.press = GetAttributeValue(elem,"value") +GetAttributeValue(elem, "unit");
                            break;
                        case "humidity":
                            forcast.humidity= GetAttributeValue(elem, "value") + GetAttributeValue(elem, "unit");
                            break;
                    }

                }
				// Wind is set only when both speed and direction are non-empty. For example,
				// "Gentle Breeze" and "230" give "Gentle Breeze, 230".
				if (!(string.IsNullOrEmpty(windspeed) | string.IsNullOrEmpty(winddirection)))
                    forcast.wind = windspeed + ", " + winddirection;

				requestedWeather.forecasts.Add(forcast);
            }
            // ok is set even when no forecast was found, because a parsed reply counts as success.
            requestedWeather.ok = true;
            return requestedWeather;
        }



        //Specifies that the method is not to be inlined.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string GetAttributeValue(XElement xe, string attribute)
        {
            string result=null;
            try
            {
                // The result is set to an empty string before the lookup, so callers get "" rather
                // than null for a missing attribute or a thrown exception.
                result = "";
                var attr = xe.Attribute(attribute);
                if(attr!=null)
                {
                    var v = attr.Value;
                    int i = v.IndexOf("\u00B0");
                    // Cuts the value at the first degree sign, so "23°" gives "23". A degree sign
                    // at index 0 is not cut, and the whole value is returned.
                    if (i > 0)
                        return v.Substring(0, i);
                    else
                        return v;
                }
            }
            catch (Exception)
            {
              
            }

            return result;
        }

        //Specifies that the method is not to be inlined.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string ToGerman(string w)
        {
            // The match is exact and case-sensitive. Null or any unlisted name is returned
            // unchanged.
            if(w!=null)
            {
                switch(w)
                { 
                    case "Calm":
                        return "Windstille";
                    case "Gale":
                        return "Sturm";
                    case "Light Breeze":
                        return "Leichte Briese";
                    case "Fresh Breeze":
                        return "frische Briese";
                    case "Gentle Breeze":
                        return "sanfte Briese";
                    case "Strong Breeze":
                        return "starke Briese";
                    case "Violent Storm":
                        return "Orkan";
                    case "Hurrican":
                        return "Orkan";
                    case "Moderate Breeze":
                        return "Breeze";
                    case "High wind, near gale":
                        return "Stürmisch";
                    case "Storm-Force":
                        return "Starker Wind";
                    case "Storm":
                        return "Sturm";
                    case "Breeze":
                        return "mäßige Briese";
                }
            }
            return w;
        }
    }
}
