/*
 * Fetches weather from OpenWeatherMap as XML for a coordinate and turns it into display text.
 * GetWeather picks the current-weather or forecast endpoint from the mode and downloads through
 * HelperWeb. It hands the XML to Parse, which builds one Forecast per time element with
 * GetAttributeValue, plus ToGerman when HelperX.IsGerman. Weather holds those forecasts with
 * place, location and an ok/error state, and its ToString writes one line per forecast.
 */
using LanraVia.Geo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace LanraVia
{
	public class WeatherOnline
	{
		/// <summary>
		/// Only Parse sets ok to true, so every error result from GetWeather keeps ok false and
		/// fills error.
		/// </summary>
		public class Weather
		{
			public class Forecast
			{
				public string condition;
				public string humidity;
				public byte[] icon;
				public string iconname;
				public string wind;
				public string datetime;
				/// <summary>
				/// Set when the time came from the "to" attribute because "from" was empty;
				/// ToString then appends the hour.
				/// </summary>
				public bool hourly;

				public string temp_low;
				public string temp_high;
				public string press;
				public string rain;

				public string Full => ToString();
				public string ImageUrl => iconname;

				public override string ToString()
				{
					string sdate = string.Empty;
					if (!string.IsNullOrEmpty(datetime))
					{
						DateTime dt = new DateTime();
						if (DateTime.TryParse(datetime, out dt))
						{
							// Whole days between the parsed time and midnight today, truncated.
							// Later today gives 0 (today label) and tomorrow afternoon gives 1,
							// while past or more distant days use the full date format.
							int days = (int)(dt - DateTime.Today).TotalDays;
							switch (days)
							{
								case 0: sdate = Localization.AppResources.TextToday + " " + dt.ToString("ddd dd.MM."); break;
								case 1: sdate = Localization.AppResources.TextTomorrow + " " + dt.ToString("ddd dd.MM."); break;
								default: sdate = dt.ToString("ddd dd.MM.yyyy"); break;
							}
							if(hourly)
							{
								sdate += " " + dt.Hour.ToString("00") + " Uhr";
							}
						}
						else
						{
							// Text that does not parse as a date is shown as it came.
							sdate = datetime;
						}
						sdate += ":";
					}

					// Missing parts are null or empty and only leave gaps; rain already ends with
					// a comma, and Trim removes the extra space when rain or condition is missing.
					return sdate + temp_low + "° bis " + temp_high + "°C, " + press + " " + humidity + ". " + (rain + " " + condition).Trim() + (string.IsNullOrEmpty(wind) ? "" : " " + wind);
				}
			}

			public bool ok;
			public string place;
			public string datum;
			public string error;
			public Coordinate location;
			public List<Forecast> forecasts;

			public override string ToString()
			{
				StringBuilder sb = new StringBuilder();
				foreach (Forecast forecast in forecasts)
				{
					sb.AppendLine(forecast.ToString());
				}
				return sb.ToString();
			}

			/// <summary>
			/// Creating the list here lets Parse and ToString use it without null checks.
			/// </summary>
			public Weather()
			{
				forecasts = new List<Forecast>();
			}
		}

		public enum eMode
		{
			Today_at_my_location = 0,
			Five_days_at_my_location,
			Today_at_mapcursor,
			Five_days_at_mapcorsor
		}

		public class OpenWeathermapOrg
		{
			public static async Task<Weather> GetWeather(Coordinate location, eMode mode)
			{
				string url = "";
				// Both five-day modes use the forecast endpoint and both today modes use the
				// current-weather endpoint, with coordinates formatted by Units.FormatDouble5US.
				if (mode == eMode.Five_days_at_mapcorsor || mode == eMode.Five_days_at_my_location)
				{
					url = string.Format("http://api.openweathermap.org/data/2.5/forecast?lat={0}&lon={1}&mode=xml&units=metric", Units.FormatDouble5US(location.Latitude), Units.FormatDouble5US(location.Longitude), "YOUR_OPENWEATHERMAP_APPID");
				}
				else if (mode == eMode.Today_at_mapcursor || mode == eMode.Today_at_my_location)
				{
					url = string.Format("http://api.openweathermap.org/data/2.5/weather?lat={0}&lon={1}&mode=xml&units=metric", Units.FormatDouble5US(location.Latitude), Units.FormatDouble5US(location.Longitude), "YOUR_OPENWEATHERMAP_APPID");
				}
				else
				{
					// Reached only for values outside the four named members, such as a cast
					// integer.
					return new Weather() { error = "Unknown mode of weah: " + mode.ToString() };
				}

				if (Localization.AppResources.ResourceLanguage == "de")
				{
					url += "&lang=de";
				}

				HelperWeb.DownloadResult res = await HelperWeb.DownloadAsyncResult(url, HelperWeb.eWhat.xml);

				// When the download fails or yields no XML, the result carries only the download's
				// error message and an empty forecast list.
				if (res.IsOk && res.ResultAsXml != null)
				{
					var w = Parse(res.ResultAsXml);
					// location is the requested coordinate, not one read from the response.
					w.location = location;
					return w;
				}
				else
				{
					return new Weather() { error = res.ErrorMessage };
				}
			}

			private static Weather Parse(XElement allData)
			{
				Weather w = new Weather();
				XNamespace df = allData.GetDefaultNamespace();
				var ew = allData.Element("weatherdata");

				if (ew != null)
				{
					// Joins name and count; Trim drops the space when one of them is missing.
					w.place = (ew.Element("name")?.Value + " " + ew.Element("count")?.Value).Trim();
				}

				// The first item of DescendantsAndSelf is allData itself, so this collects every
				// time descendant in the root's default namespace and is never null. With no time
				// elements the list stays empty, yet ok is still set.
				var dtData = allData.DescendantsAndSelf().Select((e) => new { Forecasts = e.Descendants(df + "time") }).FirstOrDefault();

				foreach (var xe in dtData.Forecasts)
				{
					var f = new Weather.Forecast();

					f.datetime = GetAttributeValue(xe, "from");
					if (string.IsNullOrEmpty(f.datetime))
					{
						f.datetime = GetAttributeValue(xe, "to");
						if (!string.IsNullOrEmpty(f.datetime))
						{
							f.hourly = true;
						}
					}

					string wdir = null; string wspeed = null;
					foreach (var e in xe.Elements())
					{
						switch (e.Name.LocalName)
						{
							case "symbol":
								string imgnr = GetAttributeValue(e, "var");
								if (!string.IsNullOrEmpty(imgnr)) { f.iconname = "http://openweathermap.org/img/w/" + imgnr.Trim() + ".png"; }
								f.condition = GetAttributeValue(e, "name");
								break;
							case "precipitation":
								string prec = GetAttributeValue(e, ("value"));
								// Here continue moves on to the next child element, just like
								// break, so rain stays unset when value is empty.
								if (string.IsNullOrEmpty(prec)) { continue; }
								f.rain = prec + "mm Regen,";
								break;
							case "temperature":
								f.temp_low = GetAttributeValue(e, "min");
								f.temp_high = GetAttributeValue(e, "max");
								break;
							case "pressure":
								f.press = GetAttributeValue(e, "value") + GetAttributeValue(e, "unit");
								break;
							case "humidity":
								f.humidity = GetAttributeValue(e, "value") + GetAttributeValue(e, "unit");
								break;
							case "winddirection":
								wdir = GetAttributeValue(e, "code");
								if (HelperX.IsGerman) { wdir = wdir.Replace("NNO", "NNE"); }
								break;
							case "windspeed":
								wspeed = GetAttributeValue(e, "name");
								if (HelperX.IsGerman) { wspeed = ToGerman(wspeed); }
								break;
						}
					}
					// Wind text is set only when both speed and direction are present.
					if (!(string.IsNullOrEmpty(wspeed) | string.IsNullOrEmpty(wdir)))
					{
						f.wind = wspeed + ", " + wdir;
					}

					w.forecasts.Add(f);
				}
				w.ok = true;
				return w;
			}

			/// <summary>
			/// Returns "" when the attribute is missing, otherwise cuts at the first dot after
			/// position 0: "21.7" becomes "21" and "1013.25" becomes "1013", while ".5" stays
			/// whole. Every value read in Parse passes through here, so temperatures, pressure and
			/// precipitation lose their fractions.
			/// </summary>
			static private string GetAttributeValue(XElement xe, string attribute)
			{
				string erg = null;
				try
				{
					erg = "";
					string sValue = null;
					XAttribute xa = xe.Attribute(attribute);
					if (xa != null)
					{
						sValue = xa.Value;
						int pos = sValue.IndexOf('.');
						if (pos > 0)
						{
							return sValue.Substring(0, pos); // ohne millis
						}
						else
						{
							return sValue;
						}
					}
				}
				catch (Exception)
				{
				}
				return erg;
			}

			/// <summary>
			/// Translates wind-scale names; any other text, including empty, comes back unchanged.
			/// </summary>
			static string ToGerman(string w)
			{
				switch (w)
				{
					case "calm": return "Windstille";
					case "light air": return "leichter Wind";
					case "light breeze": return "leichte Brise";
					case "gentle breeze": return "gemäßigte Brise";
					case "moderate breeze": return "frische Brise";
					case "fresh breeze": return "starker Wind";
					case "strong breeze": return "steifer Wind";
					case "moderate gale": return "stürmischer Wind";
					case "fresh gale": return "sturmartiger Wind";
					case "strong gale": return "Sturm";
					case "storm": return "Starker Sturm";
					case "violent storm": return "Orkanartiger Sturm";
					case "hurricane": return "Orkan";
				}

				return w;
			}
		}
	}
}
