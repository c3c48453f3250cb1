/*
 * Fetches weather from the OpenWeatherMap web API for a search's centre coordinate and turns it
 * into map waypoints with an icon and a text label. Search picks a path: an hour offset above zero
 * goes to GetForecast, which downloads the multi-slot forecast and returns the slot closest to the
 * requested time; otherwise GetCurrent downloads the current conditions. Both paths deserialize
 * JSON into the nested data classes and build each waypoint through Parse, guided by eWhatWeather
 * flags. Results are cached per coordinate and clock hour, and the wind-unit choice is kept in an
 * instance field that Search sets before Parse reads it.
 */
using Newtonsoft.Json;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Portal;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace LanraVia.Portal.Weather
{
  /// <summary>
  /// Portal implementation reached through the IOnlinePortal interface; the nested classes at the
  /// end mirror the JSON the two endpoints return.
  /// </summary>
  public class OpenWeather : IOnlinePortal
  {
    /// <summary>
    /// Sent as the appid query parameter in both request URLs; being public and static, it can be
    /// set from outside before a search runs.
    /// </summary>
    public static string APIKEYQVX = "YOUR_OPENWEATHERMAP_API_KEY";
    /// <summary>
    /// Backing field for Instance; it stays null until the first call.
    /// </summary>
    private static IOnlinePortal _instance;
    private readonly List<Category> _categories;
    /// <summary>
    /// Written by Search on every call and read by Parse; true shows wind in m/s, false converts it
    /// to km/h.
    /// </summary>
    private bool _windspeedMs;
    /// <summary>
    /// Holds whole forecast results keyed by coordinate, truncated UTC hour and the search tag's
    /// text.
    /// </summary>
    private ObjectCache<string, SearchResults> _cacheForecast;
    /// <summary>
    /// Holds one current-weather waypoint per coordinate, truncated local hour and flag set.
    /// </summary>
    private ObjectCache<string, Waypoint> _cacheCurrent;

    public OpenWeather()
    {
      _categories = new List<Category>();
      _cacheForecast = new ObjectCache<string, SearchResults>();
      _cacheCurrent = new ObjectCache<string, Waypoint>();
    }

    /// <summary>
    /// Creates the shared instance on first call and returns that same object afterwards.
    /// </summary>
    public static IOnlinePortal Instance()
    {
      if (_instance == null)
        _instance = new OpenWeather();
      return _instance;
    }

    public string Description
    {
      get
      {
        return "https://openweathermap.org";
      }
    }

    public List<Category> Categories
    {
      get
      {
        return _categories;
      }
    }

    /// <summary>
    /// This portal offers no second category list.
    /// </summary>
    public List<Category> Categories2
    {
      get
      {
        return null;
      }
    }

    /// <summary>
    /// Pipe-separated text: a caption followed by four time-of-day choices.
    /// </summary>
    public string Label2
    {
      get
      {
        return "For time of day:|Morning|Afternoon|Evening|Night";
      }
    }

    /// <summary>
    /// Returns a result whose Tag is the search's Tag.
    /// </summary>
    public async Task<SearchResults> Search(SearchJob thissearch)
    {
      // A search without a Parameter tag gets rain icon plus rain text and an Hour of zero, so it
      // follows the current-weather path.
      if (!(thissearch.Tag is Parameter parameter))
          parameter = new Parameter()
          {
              What = eWhatWeather.IconRain | eWhatWeather.TextRain
          };
      // Must be set here, before either fetch, because Parse reads the field instead of taking the
      // unit as an argument.
      _windspeedMs = parameter.What.HasFlag(eWhatWeather.UnitMS);
      // An Hour of 3, for example, asks for the forecast slot nearest three hours after the
      // current UTC hour.
      return parameter.Hour > 0 ? await GetForecast(thissearch, parameter.What, parameter.Hour) : await GetCurrent(thissearch, parameter.What);
    }

    /// <summary>
    /// Builds one waypoint from one observation. Time comes from the Unix dt value, position from
    /// coord, and the symbol and name from the flags. Throws if the weather array has no element.
    /// </summary>
    private async Task<Waypoint> Parse(RootobjectCurrent data, eWhatWeather what)
    {
      Weather weather = data.weather.FirstOrDefault<Weather>();
      if (weather == null)
        throw new Exception("Missing weather value");
      Waypoint waypoint = new Waypoint()
      {
        Datetime = Calculations.ConvertUnixtime(data.dt),
        Lat = data.coord.lat,
        Lon = data.coord.lon,
        Source = "OpenWeatherMap"
      };
      // Wind icon wins when both icon flags are set, because this is an if/else chain.
      if (what.HasFlag(eWhatWeather.IconWind))
      {
        // Course takes the wind direction in degrees.
        waypoint.Course = (double) data.wind.deg;
        waypoint.Symbol = Icons.GetWindIcon((float) data.wind.gust, (float) data.wind.speed);
        waypoint.Size1 = 100;
      }
      else if (what.HasFlag(eWhatWeather.IconRain))
      {
        // Looks up an embedded PNG named after the trimmed icon code. When no image comes back,
        // the waypoint keeps no symbol and no Size1.
        byte[] bytes = HelperX.ReadImageFromResource(string.Format("Plugins.QvX.QvX.Portal.Weather.Icons.{0}.png", weather.icon.Trim()), null);
        if (bytes != null)
        {
          // The image is stored as base64 text in Symbol.
          waypoint.Symbol = bytes.ArrayToBase64String();
          waypoint.Size1 = 100;
        }
      }
      string text = "";
      if (what.HasFlag(eWhatWeather.TextWind))
      {
        // The API is queried with units=metric, so speed arrives in m/s. For example, 5 m/s times
        // 3.6 gives "18.0" km/h.
        double factor = this._windspeedMs ? 1.0 : 3.6;
        string wind = ((double) data.wind.speed * factor).ToString("f1");
        // A gust of zero or less is left out. With gust 8 m/s the text becomes "18.0-28.8 km/h"
        // followed by the wind-rose direction.
        if ((double) data.wind.gust > 0.0)
          wind = wind + "-" + ((double) data.wind.gust * factor).ToString("f1");
        string courseWindrose = Units.ToStringCourseWindrose(data.wind.deg);
        wind = wind + (this._windspeedMs ? " m/s" : " km/h") + courseWindrose;
        // Lines are joined with StringNewLine, so wind text comes before rain text when both flags
        // are set.
        HelperX.AddToString(ref text, HelperX.StringNewLine, wind);
      }
      if (what.HasFlag(eWhatWeather.TextRain))
      {
        // Rounds the temperature to whole degrees, for example 21.6 gives "22°".
        string format = data.main.temp.ToString("0°");
        if (data.precipitation != null)
          format = format + HelperX.StringNewLine + data.precipitation.value.ToString("f1") + " " + data.precipitation.mode;
        // A missing rain block makes the lifted comparison false. A value of 1.4 passes and
        // Math.Round makes it "1mm/h".
        if (data.rain?.h3 > 0.5)
          format = format + HelperX.StringNewLine + Math.Round((double) data.rain.h3, 0).ToString() + "mm/h";
        HelperX.AddToString(ref text, HelperX.StringNewLine, format);
      }
      waypoint.Name = text;
      return waypoint;
    }

    /// <summary>
    /// Linear scan for the Waypoint mark whose time is nearest the target in either direction.
    /// Non-Waypoint marks are skipped. The strict less-than keeps the first of equally close marks.
    /// An empty list returns null.
    /// </summary>
    private Waypoint GetClosestTime(SearchResults cacheresult, DateTime time)
    {
      double bestDifference = double.MaxValue;
      Waypoint closest = null;
      foreach (IMarkEx mark in cacheresult.Marks)
      {
        if (mark.Mark is Waypoint)
        {
          Waypoint waypoint = mark.Mark as Waypoint;
          double totalSeconds = Math.Abs((waypoint.Datetime - time).TotalSeconds);
          if (totalSeconds < bestDifference)
          {
            bestDifference = totalSeconds;
            closest = waypoint;
          }
        }
      }
      return closest;
    }

    private async Task<SearchResults> GetForecast(
      SearchJob thissearch,
      eWhatWeather what,
      int hour)
    {
      Coordinate center = thissearch.Center;
      DateTime time = DateTime.UtcNow;
      // Truncating to the hour, for example 14:37 to 14:00, makes every request in that hour share
      // one cache key.
      time = new DateTime(time.Year, time.Month, time.Day, time.Hour, 0, 0);
      // The tag's text is part of the key, so different parameters at the same place and hour get
      // separate cache entries.
      string key = string.Concat(center.Latitude.ToString("f5"), "_", center.Longitude.ToString("f5"), "_", time.ToString(), "_", thissearch.Tag?.ToString());
      SearchResults result;
      if (!this._cacheForecast.TryGetValue(key, out result))
      {
        // Coordinates are sent with five decimals, the same precision used in the key.
        string url = string.Format("https://api.openweathermap.org/data/2.5/forecast?lat={0}&lon={1}&units=metric&appid={2}", center.Latitude.ToString("f5"), center.Longitude.ToString("f5"), OpenWeather.APIKEYQVX);
        HelperWeb.DownloadResult download = await HelperWeb.DownloadAsyncResult(Uri.EscapeUriString(url), HelperWeb.eWhat.text);
        // A failed download returns the error and stores nothing, so the next call tries again.
        if (!download.IsOk)
        {
          return new SearchResults()
          {
            ErrorMessage = download.ErrorMessage,
            Tag = thissearch.Tag
          };
        }
        // A result whose parsing failed is still cached. It then has no marks, so later calls in
        // the same hour return its ErrorMessage.
        result = await this.ParseResultForecast(download.ResultAsString, what);
        this._cacheForecast.AddItem(key, result);
      }
      // A forecast holds every time slot, and only the one closest to now plus the requested
      // hours is returned, as a single mark.
      Waypoint mark = this.GetClosestTime(result, time.AddHours(hour));
      // Null here means the forecast held no waypoint marks, usually because parsing failed.
      if (mark == null)
        return new SearchResults()
        {
          ErrorMessage = result.ErrorMessage,
          Tag = thissearch.Tag
        };
      // The returned slot is the cached object itself, so this overwrites its position with the
      // requested centre.
      mark.Lat = center.Latitude;
      mark.Lon = center.Longitude;
      return new SearchResults()
      {
        Marks = { new WaypointEx(mark, null, mark.Coordinate.GetHashLong()) },
        Tag = thissearch.Tag
      };
    }

    /// <summary>
    /// Turns every forecast list entry into a waypoint. If an exception is thrown, the waypoints
    /// added before it stay and ErrorMessage describes the exception.
    /// </summary>
    private async Task<SearchResults> ParseResultForecast(string json, eWhatWeather what)
    {
      SearchResults forecasts = new SearchResults();
      try
      {
        RootobjectForecast rootobjectForecast = JsonConvert.DeserializeObject<RootobjectForecast>(json, new JsonSerializerSettings()
        {
          TypeNameHandling = TypeNameHandling.None,
          NullValueHandling = NullValueHandling.Ignore
        });
        foreach (RootobjectCurrent current in rootobjectForecast.list)
        {
          // Forecast list entries carry no coordinates of their own, and Parse reads coord, so the
          // city's position is copied in first.
          current.coord = rootobjectForecast.city.coord;
          Waypoint waypoint = await this.Parse(current, what);
          // Adds a line with the slot's local time after the weather text.
          waypoint.Name = waypoint.Name + HelperX.StringNewLine + Units.ToStringSoon(waypoint.DatetimeLocal, false, true);
          forecasts.Marks.Add(new WaypointEx(waypoint, null, waypoint.Coordinate.GetHashLong()));
        }
      }
      catch (Exception ex)
      {
        forecasts.ErrorMessage = HelperX.CreateExeptionMessage(ex, true, null);
      }
      return forecasts;
    }

    /// <summary>
    /// Returns at most one waypoint for the current conditions, cached per place, hour and flag
    /// set.
    /// </summary>
    private async Task<SearchResults> GetCurrent(SearchJob thissearch, eWhatWeather what)
    {
      Coordinate center = thissearch.Center;
      // Uses local time, unlike GetForecast, which uses UTC.
      DateTime time = DateTime.Now;
      time = new DateTime(time.Year, time.Month, time.Day, time.Hour, 0, 0);
      // Here the flag set, not the whole tag, forms the last part of the key.
      string key = string.Concat(center.Latitude.ToString("f5"), "_", center.Longitude.ToString("f5"), "_", time.ToString(), "_", what.ToString());
      if (this._cacheCurrent.ContainsKey(key))
      {
        SearchResults cached = new SearchResults() { Tag = thissearch.Tag };
        // Clones the cached waypoint so that setting the position below leaves the stored copy
        // unchanged.
        Waypoint mark = this._cacheCurrent[key].Clone as Waypoint;
        mark.Lat = center.Latitude;
        mark.Lon = center.Longitude;
        cached.Marks.Add(new WaypointEx(mark, null, mark.Coordinate.GetHashLong()));
        return cached;
      }
      string url = string.Format("https://api.openweathermap.org/data/2.5/weather?lat={0}&lon={1}&units=metric&appid={2}", center.Latitude.ToString("f5"), center.Longitude.ToString("f5"), OpenWeather.APIKEYQVX);
      HelperWeb.DownloadResult download = await HelperWeb.DownloadAsyncResult(Uri.EscapeUriString(url), HelperWeb.eWhat.text);
      SearchResults result;
      // Download failures are returned without caching.
      if (!download.IsOk)
      {
        result = new SearchResults()
        {
          ErrorMessage = download.ErrorMessage
        };
      }
      else
      {
        result = await this.ParseResultCurrent(download.ResultAsString, what);
        // Only a parse that produced a mark is cached, so a parse error is retried on the next
        // call.
        if (result.Marks.Count > 0)
          this._cacheCurrent.AddItem(key, result.Marks[0].Mark as Waypoint);
      }
      // Set on both branches, so the caller always gets its own tag back.
      result.Tag = thissearch.Tag;
      return result;
    }

    /// <summary>
    /// Deserializes one current-weather response into at most one waypoint. Any exception ends up
    /// in ErrorMessage, and the marks stay empty.
    /// </summary>
    private async Task<SearchResults> ParseResultCurrent(string json, eWhatWeather what)
    {
      SearchResults resultJson = new SearchResults();
      try
      {
        RootobjectCurrent data = JsonConvert.DeserializeObject<RootobjectCurrent>(json, new JsonSerializerSettings()
        {
          TypeNameHandling = TypeNameHandling.None,
          NullValueHandling = NullValueHandling.Ignore
        });
        // Checked before Parse so the error text includes the raw JSON. A null weather array also
        // throws here and is caught below.
        if (data.weather.FirstOrDefault<Weather>() == null)
          throw new Exception("Missing weather value:" + json);
        Waypoint waypoint = await this.Parse(data, what);
        resultJson.Marks.Add(new WaypointEx(waypoint, null, waypoint.Coordinate.GetHashLong()));
      }
      catch (Exception ex)
      {
        resultJson.ErrorMessage = HelperX.CreateExeptionMessage(ex, true, null);
      }
      return resultJson;
    }

    /// <summary>
    /// Current-weather JSON shape; also the element type of the forecast list, where coord is
    /// filled in afterwards.
    /// </summary>
    public class RootobjectCurrent
    {
      /// <summary>
      /// Read by Parse for the waypoint position.
      /// </summary>
      private OpenWeather.Coord _coord;
      private OpenWeather.Weather[] _weather;
      private string _baseValue;
      private OpenWeather.Main _main;
      private OpenWeather.Wind _wind;
      private OpenWeather.Clouds _clouds;
      private OpenWeather.Precipitation _precipitation;
      private OpenWeather.Rain _rain;
      /// <summary>
      /// Unix timestamp that Parse converts into the waypoint's Datetime.
      /// </summary>
      private int _dt;
      private OpenWeather.Sys _sys;
      private int _id;
      private string _name;
      private int _cod;

      public OpenWeather.Coord coord
      {
        get
        {
          return this._coord;
        }
        set
        {
          this._coord = value;
        }
      }

      public OpenWeather.Weather[] weather
      {
        get
        {
          return this._weather;
        }
        set
        {
          this._weather = value;
        }
      }

      public string _base
      {
        get
        {
          return this._baseValue;
        }
        set
        {
          this._baseValue = value;
        }
      }

      public OpenWeather.Main main
      {
        get
        {
          return this._main;
        }
        set
        {
          this._main = value;
        }
      }

      public OpenWeather.Wind wind
      {
        get
        {
          return this._wind;
        }
        set
        {
          this._wind = value;
        }
      }

      public OpenWeather.Clouds clouds
      {
        get
        {
          return this._clouds;
        }
        set
        {
          this._clouds = value;
        }
      }

      public OpenWeather.Precipitation precipitation
      {
        get
        {
          return this._precipitation;
        }
        set
        {
          this._precipitation = value;
        }
      }

      public OpenWeather.Rain rain
      {
        get
        {
          return this._rain;
        }
        set
        {
          this._rain = value;
        }
      }

      public int dt
      {
        get
        {
          return this._dt;
        }
        set
        {
          this._dt = value;
        }
      }

      public OpenWeather.Sys sys
      {
        get
        {
          return this._sys;
        }
        set
        {
          this._sys = value;
        }
      }

      public int id
      {
        get
        {
          return this._id;
        }
        set
        {
          this._id = value;
        }
      }

      public string name
      {
        get
        {
          return this._name;
        }
        set
        {
          this._name = value;
        }
      }

      public int cod
      {
        get
        {
          return this._cod;
        }
        set
        {
          this._cod = value;
        }
      }
    }

    /// <summary>
    /// Forecast JSON shape: the list of time slots plus the city whose coord is copied into each
    /// slot.
    /// </summary>
    public class RootobjectForecast
    {
      private string _cod;
      private int _message;
      private int _cnt;
      private OpenWeather.RootobjectCurrent[] _list;
      private OpenWeather.City _city;

      public string cod
      {
        get
        {
          return this._cod;
        }
        set
        {
          this._cod = value;
        }
      }

      public int message
      {
        get
        {
          return this._message;
        }
        set
        {
          this._message = value;
        }
      }

      public int cnt
      {
        get
        {
          return this._cnt;
        }
        set
        {
          this._cnt = value;
        }
      }

      public OpenWeather.RootobjectCurrent[] list
      {
        get
        {
          return this._list;
        }
        set
        {
          this._list = value;
        }
      }

      public OpenWeather.City city
      {
        get
        {
          return this._city;
        }
        set
        {
          this._city = value;
        }
      }
    }

    /// <summary>
    /// Position pair read into the waypoint's Lat and Lon.
    /// </summary>
    public class Coord
    {
      private float _lon;
      private float _lat;

      public float lon
      {
        get
        {
          return this._lon;
        }
        set
        {
          this._lon = value;
        }
      }

      public float lat
      {
        get
        {
          return this._lat;
        }
        set
        {
          this._lat = value;
        }
      }
    }

    /// <summary>
    /// Speed and gust in m/s under metric units, and direction in degrees. A missing gust
    /// deserializes as zero.
    /// </summary>
    public class Wind
    {
      private float _speed;
      private float _gust;
      private float _deg;

      public float speed
      {
        get
        {
          return this._speed;
        }
        set
        {
          this._speed = value;
        }
      }

      public float gust
      {
        get
        {
          return this._gust;
        }
        set
        {
          this._gust = value;
        }
      }

      public float deg
      {
        get
        {
          return this._deg;
        }
        set
        {
          this._deg = value;
        }
      }
    }

    public class Clouds
    {
      private int _all;

      public int all
      {
        get
        {
          return this._all;
        }
        set
        {
          this._all = value;
        }
      }
    }

    public class Sys
    {
      private float _message;
      private string _country;
      private int _sunrise;
      private int _sunset;

      public float message
      {
        get
        {
          return this._message;
        }
        set
        {
          this._message = value;
        }
      }

      public string country
      {
        get
        {
          return this._country;
        }
        set
        {
          this._country = value;
        }
      }

      public int sunrise
      {
        get
        {
          return this._sunrise;
        }
        set
        {
          this._sunrise = value;
        }
      }

      public int sunset
      {
        get
        {
          return this._sunset;
        }
        set
        {
          this._sunset = value;
        }
      }
    }

    /// <summary>
    /// Only the first element's icon code is used, to choose the embedded image.
    /// </summary>
    public class Weather
    {
      private int _id;
      private string _main;
      private string _description;
      private string _icon;

      public int id
      {
        get
        {
          return this._id;
        }
        set
        {
          this._id = value;
        }
      }

      public string main
      {
        get
        {
          return this._main;
        }
        set
        {
          this._main = value;
        }
      }

      public string description
      {
        get
        {
          return this._description;
        }
        set
        {
          this._description = value;
        }
      }

      public string icon
      {
        get
        {
          return this._icon;
        }
        set
        {
          this._icon = value;
        }
      }
    }

    public class City
    {
      private int _id;
      private string _name;
      private OpenWeather.Coord _coord;
      private string _country;
      private int _population;
      private int _timezone;
      private int _sunrise;
      private int _sunset;

      public int id
      {
        get
        {
          return this._id;
        }
        set
        {
          this._id = value;
        }
      }

      public string name
      {
        get
        {
          return this._name;
        }
        set
        {
          this._name = value;
        }
      }

      public OpenWeather.Coord coord
      {
        get
        {
          return this._coord;
        }
        set
        {
          this._coord = value;
        }
      }

      public string country
      {
        get
        {
          return this._country;
        }
        set
        {
          this._country = value;
        }
      }

      public int population
      {
        get
        {
          return this._population;
        }
        set
        {
          this._population = value;
        }
      }

      public int timezone
      {
        get
        {
          return this._timezone;
        }
        set
        {
          this._timezone = value;
        }
      }

      public int sunrise
      {
        get
        {
          return this._sunrise;
        }
        set
        {
          this._sunrise = value;
        }
      }

      public int sunset
      {
        get
        {
          return this._sunset;
        }
        set
        {
          this._sunset = value;
        }
      }
    }

    /// <summary>
    /// Parse reads only temp, in Celsius under metric units.
    /// </summary>
    public class Main
    {
      private float _temp;
      private float _feelsLike;
      private float _tempMin;
      private float _tempMax;
      private int _pressure;
      private int _seaLevel;
      private int _groundLevel;
      private int _humidity;
      private float _tempKf;

      public float temp
      {
        get
        {
          return this._temp;
        }
        set
        {
          this._temp = value;
        }
      }

      public float feels_like
      {
        get
        {
          return this._feelsLike;
        }
        set
        {
          this._feelsLike = value;
        }
      }

      public float temp_min
      {
        get
        {
          return this._tempMin;
        }
        set
        {
          this._tempMin = value;
        }
      }

      public float temp_max
      {
        get
        {
          return this._tempMax;
        }
        set
        {
          this._tempMax = value;
        }
      }

      public int pressure
      {
        get
        {
          return this._pressure;
        }
        set
        {
          this._pressure = value;
        }
      }

      public int sea_level
      {
        get
        {
          return this._seaLevel;
        }
        set
        {
          this._seaLevel = value;
        }
      }

      public int grnd_level
      {
        get
        {
          return this._groundLevel;
        }
        set
        {
          this._groundLevel = value;
        }
      }

      public int humidity
      {
        get
        {
          return this._humidity;
        }
        set
        {
          this._humidity = value;
        }
      }

      public float temp_kf
      {
        get
        {
          return this._tempKf;
        }
        set
        {
          this._tempKf = value;
        }
      }
    }

    /// <summary>
    /// Rain amount read for the rain text when above 0.5.
    /// </summary>
    public class Rain
    {
      private float _h3;

      /// <summary>
      /// Maps the JSON key "3h", which cannot be a C# identifier because it starts with a digit.
      /// </summary>
      [JsonProperty(PropertyName = "3h")]
      public float h3
      {
        get
        {
          return this._h3;
        }
        set
        {
          this._h3 = value;
        }
      }
    }

    /// <summary>
    /// When present, its value with one decimal and its mode are added as one text line.
    /// </summary>
    public class Precipitation
    {
      private float _value;
      private string _mode;

      public float value
      {
        get
        {
          return this._value;
        }
        set
        {
          this._value = value;
        }
      }

      public string mode
      {
        get
        {
          return this._mode;
        }
        set
        {
          this._mode = value;
        }
      }
    }
  }
}
