/*
 * Queries the GeoNames web service for places and turns the XML reply into waypoint search
 * results; it also fetches time zone data for a coordinate. GeoNamesOrg builds one search URL from
 * a SearchJob. The category key picks how the phrase is matched, an optional country code narrows
 * the search, and a centre with a radius adds a bounding box. The download then goes through
 * ParseResult, which builds WaypointEx marks. GeoNamesTimezones reads the JSON time zone reply
 * into the coordinate's More data, and can also estimate an offset from longitude alone. The
 * geonames class is the root object the search XML deserializes into.
 */
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Localization;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Serialization;
using System.Net.Http;

namespace LanraVia.Portal.Geonames
{
    //http://www.geonames.org/export/geonames-search.html
    public class GeoNamesOrg : IOnlinePortal
    {
        public string Description => AppResources.Web_geonames_org;

        public GeoNamesOrg()
        {
        }

        /// <summary>
        /// A new list is built on each access. Search checks for the keys "0" and "128" to choose
        /// which name parameter to send.
        /// </summary>
        public List<Category> Categories => new List<Category>(new[] {
            new Category { Key = "0", Label = AppResources.enum_PoiGroup_All },
            new Category { Key = "128", Label = AppResources.enum_PoiGroup_Other }
        });

        public List<Category> Categories2
        {
            get
            {
                var isgermang = HelperX.IsGerman;
                // Each country is labelled in German or English, as HelperX.IsGerman decides, and
                // sorted by label. Its ISO code becomes Key2, which Search appends as the country
                // filter.
                var ret = Countries.AllCountries.Select(c => new Category(c.Iso, isgermang ? c.GermanName : c.EnglishName, "")).OrderBy(n => n.Label).ToList();
                // The entry with an empty key stays first after sorting and means "no country
                // filter", because Search skips an empty Key2.
                ret.Insert(0, new Category("", AppResources.enum_PoiGroup_All, "", false));
                return ret;
            }
        }

        public string Label2 => AppResources.TextCountry;

        // http://www.geonames.org/export/geonames-search.html
        public async Task<SearchResults> Search(SearchJob thissearch)
        {
            // The user id is written back onto the caller's job, so the job keeps this value after
            // the call.
            if (string.IsNullOrEmpty(thissearch.UserId)) thissearch.UserId = "YOUR_GEONAMES_USERNAME";

            // startRow is fixed at 0, so only the first MaxResults matches are ever requested.
            var downloadstring = $"http://api.geonames.org/search?maxRows={thissearch.MaxResults.ToString()}&username={thissearch.UserId}&startRow=0&lang={AppResources.ResourceLanguage}";
            var downloadstring1 = "&north={0}&south={1}&west={2}&east={3}";

            string downloadstring2;
            // Key "0" sends name, "128" sends name_equals, and any other key, null included, sends
            // the full-text q parameter.
            if (thissearch.Key == "0") downloadstring2 = "&name={0}";
            else if (thissearch.Key == "128") downloadstring2 = "&name_equals={0}";
            else downloadstring2 = "&q={0}";//universelle suche
            if (!string.IsNullOrEmpty(thissearch.Key2))//hole nur Elemente dieses Landes
                downloadstring2 += "&country=" + thissearch.Key2;

            // The bounding box is added only when there is a centre and a nonzero radius;
            // otherwise the search is not limited by area.
            if (thissearch.Center != null && thissearch.Radius_meter != 0)
            {
                var p = new LocationArea(thissearch.Center, thissearch.Radius_meter);
                downloadstring += string.Format(downloadstring1, p.North.FormatDouble5US(), p.South.FormatDouble5US(), p.West.FormatDouble5US(), p.East.FormatDouble5US());
            }

            // The phrase is URL-escaped, and a null phrase becomes an empty value.
            downloadstring += string.Format(downloadstring2, Uri.EscapeDataString(thissearch.Phrase ?? ""));

            var resultado = await HelperWeb.DownloadAsyncResult(downloadstring, HelperWeb.eWhat.text);
            SearchResults results;
            if (resultado.IsOk)
                results = ParseResult(resultado.ResultAsString, thissearch);
            else
                results = new SearchResults { ErrorMessage = resultado.ErrorMessage };
            // Tag is copied on both success and failure, so the caller can match any reply to its
            // job.
            results.Tag = thissearch.Tag;
            return results;
        }

        /// <summary>
        /// Builds one waypoint per geoname element. Any deserialization or mapping exception
        /// becomes ErrorMessage, and Marks keeps the waypoints added before the failure.
        /// </summary>
        private SearchResults ParseResult(string xml, SearchJob thissearch)
        {
            var results = new SearchResults();
            results.Marks = new List<IMarkEx>();
            try
            {
                geonames data = HelperX.DeserialiseXmlString<geonames>(xml, out Exception ex);
                // The error is rethrown so that the catch below turns it into ErrorMessage.
                if (ex != null) throw ex;
                // totalResultsCount is the server's count of matches, while the loop walks the
                // returned geoname array. If the count is positive but the array is null, the
                // foreach throws and the catch reports it.
                if (data.totalResultsCount > 0)
                {
                    foreach (var e in data.geoname)
                    {
                        string info = "";
                        // Lines are joined with CRLF in a fixed order. For example, code DE with
                        // name Germany gives "DE = Germany", then the feature code line, then the
                        // feature class line.
                        if (!string.IsNullOrEmpty(e.countryCode)) HelperX.AddToString(ref info, "\r\n", e.countryCode + " = " + e.countryName);
                        if (!string.IsNullOrEmpty(e.fcode)) HelperX.AddToString(ref info, "\r\n", e.fcode + " = " + e.fcodeName);
                        if (!string.IsNullOrEmpty(e.fcl)) HelperX.AddToString(ref info, "\r\n", e.fcl + " = " + e.fclName);
                        // toponymName is added only when it differs from the display name.
                        // Population "0" is skipped below.
                        if (!string.IsNullOrEmpty(e.toponymName) && e.toponymName != e.name) HelperX.AddToString(ref info, "\r\n", e.toponymName);
                        if (!string.IsNullOrEmpty(e.population) && e.population != "0") HelperX.AddToString(ref info, "\r\n", "Pop. " + e.population);
                        if (!string.IsNullOrEmpty(e.alternateNames)) HelperX.AddToString(ref info, "\r\n", e.alternateNames);
                        Db.Waypoint waypoint = new Db.Waypoint
                        {
                            Name = e.name,
                            Info = info.ToString(),
                            Lat = (double)e.lat,
                            Lon = (double)e.lng,
                            Source = "geonames.org",
                        };
                        // Only the first alternate name tagged with lang "link" becomes the
                        // waypoint's link.
                        var alternateName = e.alternateName?.FirstOrDefault(a => a.lang == "link")?.Value;
                        if (!string.IsNullOrEmpty(alternateName)) waypoint.Links = LanraVia.Db.Links.Create(waypoint.Name, alternateName);
                        results.Marks.Add(new WaypointEx(waypoint, null));
                    }
                }
            }
            catch (Exception ex)
            {
                results.ErrorMessage = HelperX.CreateExeptionMessage(ex);
            }
            return results;
        }

    }



    public class GeoNamesTimezones
    {
        public class Rootobject
        {
            public string sunrise { get; set; }
            public float lng { get; set; }
            public string countryCode { get; set; }
            public float gmtOffset { get; set; }
            public float rawOffset { get; set; }
            public string sunset { get; set; }
            public string timezoneId { get; set; }
            public float dstOffset { get; set; }
            public string countryName { get; set; }
            public string time { get; set; }
            public float lat { get; set; }
        }


        /// <summary>
        /// Returns true whenever the download succeeds, even if neither offset gets written. It
        /// returns false on a failed download or any exception, including a null deserialization
        /// result.
        /// </summary>
        public static async Task<bool> GetTimezone(Coordinate coo)
        {
            try
            {
                var ret = await HelperWeb.DownloadAsyncResult($"https://api.geonames.org/timezoneJSON?lat={coo.Latitude.FormatDouble5US()}&lng={coo.Longitude.FormatDouble5US()}&username=YOUR_GEONAMES_USERNAME", HelperWeb.eWhat.text);
                if (ret.IsOk)
                {
                    var t = HelperX.DeserialiseJsonString<Rootobject>(ret.ResultAsString);
                    if (DateTime.TryParse(t.time, out var dt))
                    {
                        // The remote local time minus the device's local time, rounded to 0.1
                        // hours. For example, a remote 14:00 against a local 12:58 gives 1.03,
                        // which rounds to 1.0.
                        coo.More.CurrentTimezomeOffset = (float)Math.Round((dt - DateTime.Now).TotalHours, 1);
                    }
                    else if (HelperX.IsBetween(t.rawOffset, -24, 24))
                    {
                        // This fallback applies only when the time text does not parse.
                        coo.More.GmtTimezomeOffset = t.rawOffset;
                    }
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }


        /// <summary>
        /// Estimates nominal zones 15 degrees wide, centred on multiples of 15. Longitude 20 gives
        /// 12.5/15 = 0.83, plus 1 for the remainder, floored to 1. Longitude -100 gives 92.5/15 =
        /// 6.17, plus 1, floored to 7, returned as -7.
        /// </summary>
        public static int CalculateTimezoneOffsetHoursFromLongitude(double longitude)
        {
            var negativeSign = longitude < 0 ? -1 : 1;
            // Squaring and then taking the root gives the absolute value.
            var mod = Math.Sqrt(Math.Pow(longitude, 2));
            if (mod <= 7.5) return 0;
            mod = mod - 7.5;
            var offset = mod / 15;
            // A partial band counts as one more hour. An exact boundary such as 22.5 stays at 1.
            if ((mod % 15) > 0) offset++;
            return negativeSign * (int)Math.Floor(offset);
        }
    }



    /// <summary>
    /// The root has no namespace. Each geoname element sits directly under it, with no wrapper.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class geonames
    {

        private int totalResultsCountField;

        private geoname[] geonameField;

        private string styleField;

        public int totalResultsCount
        {
            get
            {
                return this.totalResultsCountField;
            }
            set
            {
                this.totalResultsCountField = value;
            }
        }

        /// <summary>
        /// XmlElement maps the repeated geoname elements straight into this array. When there are
        /// none, the array stays null.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("geoname")]
        public geoname[] geoname
        {
            get
            {
                return this.geonameField;
            }
            set
            {
                this.geonameField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string style
        {
            get
            {
                return this.styleField;
            }
            set
            {
                this.styleField = value;
            }
        }
    }



}
