/*
 * Queries the Wikidata SPARQL service for items with coordinates inside a box around a search
 * center and turns the JSON answer into waypoint marks. Search checks the center and radius, fills
 * the box corners and the UI language into a query template, downloads the result and passes the
 * body to ParseData. It copies the job's Tag onto whatever comes back. ParseData deserializes the
 * body into the nested model classes, merges rows by place URI and builds one PoiMark per place,
 * with HTML links in its Info. ParseLocation turns the point strings into coordinates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Localization;

namespace LanraVia.Portal
{
    public class Wikidata : IOnlinePortal
    {
        /// <summary>
        /// A public static mutable list, so any code can change the default category set that other
        /// code reads from here.
        /// </summary>
        public static List<string> DefaultCategories = new List<string> { "Camera" };


        public string Description => @"https://www.wikidata.org/";

        /// <summary>
        /// A new list is built on each get, holding one category with an empty Key and Icon.
        /// </summary>
        public List<Category> Categories => new List<Category> { new Category { Key = "", Label = "Camera", Icon="" } };

        public List<Category> Categories2 => null;
        public string Label2 => string.Empty;

        async Task<SearchResults> IOnlinePortal.Search(SearchJob thissearch)
        {
            // The template leaves the WHERE block open. Its closing brace is only added together
            // with the LIMIT further down, so the query is incomplete until then.
            string query = @"SELECT ?article ?place ?placeLabel ?placeDescription ?location WHERE {"
                             + @" SERVICE wikibase:box {"
                             + @"  ?place wdt:P625 ?location. "
                             + @"  bd:serviceParam wikibase:cornerWest ""Point( _lon0  _lat0 )"". "
                             + @"  bd:serviceParam wikibase:cornerSouth ""Point( _lon0  _lat0 )"". "
                             + @"  bd:serviceParam wikibase:cornerEast ""Point( _lon1 _lat1 )"". "
                             + @"  bd:serviceParam wikibase:cornerNorth ""Point( _lon1 _lat1 )"". "
                             + @" }"
                             + @" SERVICE wikibase:label {"
                             + @"  bd:serviceParam wikibase:language ""_language"", ""en"". "
                             + @"  ?place schema:description ?placeDescription. "
                             + @"  ?place rdfs:label ?placeLabel. "
                             + @" }";

            string url = @"https://query.wikidata.org/bigdata/namespace/wdq/sparql?format=json&query=";
            // A zero radius or an invalid center returns empty results with no error message, and
            // no request is sent.
            if (thissearch.Radius_meter == 0
                || Coordinate.IsCoordinateOk(thissearch.Center) == false)
                return new SearchResults();

            // The radius is in meters, so anything over 100 km is rejected with an error message
            // instead of a query.
            if (thissearch.Radius_meter > 100000)
                return new SearchResults { ErrorMessage = AppResources.ErrorRadiusTooBig };

            // The south-west corner (West, South) fills both cornerWest and cornerSouth, and the
            // north-east corner fills cornerEast and cornerNorth. Longitude comes first inside
            // Point(...).
            var area = new LocationArea(thissearch.Center, thissearch.Radius_meter);

            string queryString = query
                .Replace("_lon0", Units.FormatDouble5US(area.West))
                .Replace("_lat0", Units.FormatDouble5US(area.South))
                .Replace("_lon1", Units.FormatDouble5US(area.East))
                .Replace("_lat1", Units.FormatDouble5US(area.North))
            .Replace("_language", AppResources.ResourceLanguage);

            if (!string.IsNullOrEmpty(thissearch.Phrase))
                queryString = queryString.Replace("_requestphrase", $@">=""{thissearch.Phrase.ToLower()}"""" . ");
            else
                queryString = queryString.Replace("_requestphrase", "");

            // Whatever limit the caller set is overwritten with 1000 on the job itself. Appending
            // it here also closes the WHERE block.
            thissearch.MaxResults = 1000;
            queryString += @" } LIMIT " + thissearch.MaxResults;

            var q = url + queryString;

            // The full URL, query included, is escaped and stored on the job, so the caller can
            // see exactly what was requested.
            thissearch.Url = Uri.EscapeUriString(q);

            var dr = await HelperWeb.DownloadAsyncResult(thissearch.Url);

            SearchResults sr;
            // A failed download whose body contains the HTTP 429 text gets the portal-limit
            // message. Any other failure passes on the downloader's own error message.
            if (dr.IsOk == false)
            {
                sr = new SearchResults
                {
                    ErrorMessage = dr.ResultAsString.Contains("HTTP 429 too many requests") ? AppResources.ErrorOnlinePortalLimit : dr.ErrorMessage
                };
            }
            else
                sr = ParseData(dr.ResultAsString, thissearch.Phrase);

            // The job's Tag is copied in both the error and success cases, so the caller can match
            // results to the job that started them.
            sr.Tag = thissearch.Tag;
            return sr;
        }

        #region Model

        /// <summary>
        /// Root of the SPARQL JSON result: head.vars lists the selected variables, and
        /// results.bindings holds one row per match.
        /// </summary>
        public class Rootobject
        {
            public Head head { get; set; }
            public Results results { get; set; }
        }

        public class Head
        {
            public string[] vars { get; set; }
        }

        public class Results
        {
            public Binding[] bindings { get; set; }
        }

        /// <summary>
        /// One result row. Each property mirrors a selected variable and stays null when the row
        /// has no value for it.
        /// </summary>
        public class Binding
        {
            public Place place { get; set; }
            public Location location { get; set; }
            public Article article { get; set; }
            public Placelabel placeLabel { get; set; }
            public Placedescription placeDescription { get; set; }
        }

        public class Place
        {
            public string type { get; set; }
            public string value { get; set; }
        }

        public class Article
        {
            public string type { get; set; }
            public string value { get; set; }
        }

        public class Location
        {
            public string datatype { get; set; }
            public string type { get; set; }
            public string value { get; set; }
        }

        public class Placelabel
        {
            public string xmllang { get; set; }
            public string type { get; set; }
            public string value { get; set; }
        }

        public class Placedescription
        {
            public string xmllang { get; set; }
            public string type { get; set; }
            public string value { get; set; }
        }
        #endregion

        #region Helper

        /// <summary>
        /// Rows with the same place URI are merged into one mark. The filter argument is not read
        /// here.
        /// </summary>
        private SearchResults ParseData(string json, string filter)
        {
            var result = new SearchResults();
            result.Marks = new List<IMarkEx>();
            try
            {
                var b = JsonConvert.DeserializeObject<Rootobject>(json, new JsonSerializerSettings
                {
                    TypeNameHandling = TypeNameHandling.None,
                    NullValueHandling = NullValueHandling.Ignore
                }
                ).results.bindings;

                // Rows are grouped by place URI. For example, three rows for one item that differ
                // only in article become a single mark.
                foreach(var qurl in b.Select(b=>b.place.value).Distinct().ToList())
                {
                    Binding? r=null;
                    string? bestlang = null;
                    // Cultures are tried in AllSupportedCultures order, and the first culture with
                    // a matching article wins. For example, "de" matches an article URL containing
                    // ".de.wik".
                    foreach (var l in Localization.LocalizedStrings.AllSupportedCultures)
                    {
                        r = b.FirstOrDefault(b => b.place.value==qurl && b.article?.value != null && b.article.value.Contains("." + l + ".wik"));
                        if (r!=null)
                        {
                            bestlang = l;
                            break;
                        }
                    }
                    // With no language match, the first row for the place is used and bestlang
                    // stays null. Source then becomes "wikidata " with a trailing space.
                    if (r == null)
                        r = b.FirstOrDefault(b => b.place.value == qurl);


                    // location and placeLabel are dereferenced without checks. If either is
                    // missing, the exception ends the loop, and the marks already added are kept
                    // along with the error message.
                    var m = new PoiMark()
                    {
                        Coordinate = ParseLocation(r.location.value),
                        Name = r.placeLabel.value,
                        Symbol = "",
                        Source = "wikidata "+bestlang,
                        Info = string.IsNullOrEmpty(r.placeDescription?.value) ? "" : r.placeDescription.value,
                    };

                    var urls = r.article?.value;
                    var lines = new List<string>();
                    if (!string.IsNullOrEmpty(urls))
                        lines.Add(HelperX.HtmlLink(urls, AppResources.LabelWikipedia));
                    lines.Add(HelperX.HtmlLink(qurl, AppResources.LabelWikidata));

                    // This is always true, because the Wikidata link is added unconditionally.
                    // Info becomes the description, then a break, then the links separated by
                    // breaks.
                    if (lines.Count > 0)
                    {
                        var tags = string.Join("<br/>", lines.ToArray());
                        var t = @"{0} <br/> {1}";
                        m.Info = string.Format(t, m.Info, tags);
                    }
                    var wp = new WaypointEx(m);
                    result.Marks.Add(wp);
                }
            }
            catch (Exception ex)
            {
                // Any parse or deserialization failure is reported through ErrorMessage rather
                // than thrown.
                result.ErrorMessage = HelperX.CreateExeptionMessage(ex);
            }
            return result;
        }

        /// <summary>
        /// Builds one mark per row, linking the place URI to itself. Only the first row per place
        /// that passes the filter is kept.
        /// </summary>
        private SearchResults ParseData0000(string json, string filter)
        {
            var result = new SearchResults();
            result.Marks = new List<IMarkEx>();
            try
            {
                var usePlaceAsKeyInsteadArticle = new Dictionary<string, bool>();

                var b = JsonConvert.DeserializeObject<Rootobject>(json, new JsonSerializerSettings
                {
                    TypeNameHandling = TypeNameHandling.None,
                    NullValueHandling = NullValueHandling.Ignore
                }
                ).results.bindings;

                foreach (var r in b)
                {
                    var place = r.place.value;

                    var m = new PoiMark()
                    {
                        Coordinate = ParseLocation(r.location.value),
                        Name = r.placeLabel.value,
                        Symbol = "",
                        Source = "wikidata",
                        Info = string.IsNullOrEmpty(r.placeDescription?.value) ? "" : r.placeDescription.value,
                    };


                    var lines = new List<string>();
                    lines.Add(HelperX.HtmlLink(place, place));

                    if (lines.Count > 0)
                    {
                        var tags = string.Join("<br/>", lines.ToArray());
                        var t = @"{0} <br/> {1}";
                        m.Info = string.Format(t, m.Info, tags);
                    }

                    // A case-invariant match in either Name or Info is enough to keep the row. The
                    // filter runs before the duplicate check, so a later row for the same place
                    // can be kept if an earlier one failed the filter.
                    if (string.IsNullOrEmpty(filter) == false)
                    {
                        if (m.Name.ContainsCaseInvariant(filter) == false &&
                            m.Info.ContainsCaseInvariant(filter) == false)
                            continue;
                    }



                    // The dictionary serves only as a set of place URIs already emitted.
                    if (usePlaceAsKeyInsteadArticle.ContainsKey(place))
                        continue;

                    var wp = new WaypointEx(m);
                    result.Marks.Add(wp);

                    usePlaceAsKeyInsteadArticle.Add(place, true);

                }
            }
            catch (Exception ex)
            {
                result.ErrorMessage = HelperX.CreateExeptionMessage(ex);
            }
            return result;
        }

        /// <summary>
        /// Parses a point string such as "Point(13.4 52.5)": stripping "Point(" and ")" leaves
        /// "13.4 52.5", which gives longitude 13.4 and latitude 52.5.
        /// </summary>
        private Coordinate ParseLocation(string location)
        {
            var r = new Coordinate();
            var s = location.Replace("Point(", "").Replace(")", "").Split(new char[] { ' ' });
            // Any other shape, such as extra spaces, returns an unset Coordinate instead of
            // throwing.
            if (s.Length == 2)
            {
                r.Longitude = Units.StringToDouble(s[0]);
                r.Latitude = Units.StringToDouble(s[1]);
            }
            return r;
        }

        #endregion
    }
}
