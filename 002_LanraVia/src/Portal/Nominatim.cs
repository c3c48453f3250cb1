/*
 * Queries the OpenStreetMap Nominatim service over HTTP and turns its XML replies into search
 * results. The constructor flag fixes the mode for the instance's lifetime. IOnlinePortal.Search
 * sends forward searches (a text phrase, optionally bounded to a box around a centre) through
 * Forward and ParseAddress, which collect waypoint marks page by page. It sends reverse searches
 * (a coordinate) through Reverse and ParseReverse, which fill a single Address. Both paths copy
 * the job's Tag onto the result and report download failures through ErrorMessage rather than
 * throwing, and FindPlaceFromNameAsync wraps a forward search to return the first matching
 * waypoint.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using LanraVia.Db;
using LanraVia.Db.Style;
using LanraVia.Geo;
using LanraVia.Localization;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace LanraVia.Portal
{
    public class Nominatim : IOnlinePortal
    {
        public string Description
        {
            get
            {
                return "OSM Nominatim";
            }
        }

        public List<Category> Categories
        {
            get
            {
                return null;
            }
        }
        public List<Category> Categories2
        {
            get
            {
                return null;
            }
        }

        public string Label2
        {
            get { return string.Empty; }
        }
        private void FillCategoryList(object cmbactivity, object value)
        {
        }

        /// <summary>
        /// Set once in the constructor and read on every Search call, so one instance only ever
        /// does forward lookups or only reverse lookups.
        /// </summary>
        private bool _reverseGeocoding;

        public Nominatim(bool reversegeocoding = false)
        {
            _reverseGeocoding = reversegeocoding;
        }
        async Task<SearchResults> IOnlinePortal.Search(SearchJob thissearch)
		{
			if (_reverseGeocoding)
                return await Reverse(thissearch);
            else
				return await Forward(thissearch);
		}

		/// <summary>
		/// Runs a forward search for the name and returns the first mark as a Waypoint, or null
		/// when nothing was found or the download failed; ConfigureAwait(false) lets the
		/// continuation run off the caller's context.
		/// </summary>
		public static async Task<LanraVia.Db.Waypoint> FindPlaceFromNameAsync(string placename) // e.g. placename= "Tambukana"
		{
			Nominatim nomi = new Nominatim(reversegeocoding: false);
			SearchJob sr = new SearchJob(eSearchWhere.Nominatim) { Phrase = placename };
			var result = (await ((IOnlinePortal)nomi).Search(sr).ConfigureAwait(false));
			if (result.HasResult)
				return result.Marks.FirstOrDefault().Mark as Waypoint;
			else
				return null;
		}

		private async Task<SearchResults> Forward(SearchJob thissearch)
        {
            // The phrase is escaped here as query data; later page URLs are escaped before download.
            string url = "https://nominatim.openstreetmap.org/search.php?q=" + Uri.EscapeDataString(thissearch.Phrase) + "&format=xml&limit=" + thissearch.MaxResults.ToString();

            // A viewbox is added only for a positive radius around a valid centre; LocationArea
            // turns these into a bounding box sent as west, north, east, south with five decimals
            // in US number format, and bounded=1 keeps results inside that box.
            if ( thissearch.Radius_meter>0 && Coordinate.IsCoordinateOk(thissearch.Center))
			{
                LocationArea la = new LocationArea(thissearch.Center, thissearch.Radius_meter);
                url += string.Format("&viewbox={0},{1},{2},{3}&bounded=1", 
                
                Units.FormatDouble5US(la.West),
                Units.FormatDouble5US(la.North),
                Units.FormatDouble5US(la.East),
                Units.FormatDouble5US(la.South));
            }

            // check_more drives the paging loop: it starts false so the first download uses the
            // already escaped url, and it only becomes true when a page yielded at least one
            // place.
            bool check_more = false;
            SearchResults results = new SearchResults();

            do
            {
                // On later passes url holds the service's more_url, so it is escaped before the
                // request; the first request is already escaped.
                var rr=await HelperWeb.DownloadAsyncResult(check_more ? Uri.EscapeUriString(url) : url, HelperWeb.eWhat.xml);

                if (rr.IsOk)
                {
                    // ParseAddress appends this page's places to results, replaces url with the
                    // page's more_url attribute and sets check_more only when a place was added,
                    // so a page without usable places ends the loop.
                    ParseAddress(rr.ResultAsXml, thissearch, results, out url, out check_more);
                    if (results.Marks.Count > thissearch.MaxResults || !url.Contains("<result place_id="))
                        check_more = false;
                }
                else
				{
                    // A failed page becomes an error result only when nothing has been collected
                    // yet; marks from earlier pages are kept and the failure message is dropped.
                    if (!results.HasResult)
                        results = new SearchResults { ErrorMessage = rr.ErrorMessage };
					check_more = false;                        
				}

            } while (check_more);

            // Marks keep the service's order and are trimmed to MaxResults, because several
            // pages can overshoot the limit.
            if (results.HasResult)
            {
                // reduce results
                var x = results.Marks.Take(thissearch.MaxResults).ToList();

                results.Marks = x;

                // Marks whose style symbol is a web URL get their icon downloaded and stored as
                // Base64 through MarkStyleFactory, with Flagstyle set to 1; local symbol paths,
                // such as the defaults set in ParseAddress, are left unchanged.
                foreach (IMarkEx m in results.Marks)
                {
                    IMarkStyle ws = (m.Mark as IMarkStyle);
                    if (ws.Symbol.IsWebUrl())
                    {
                        await MarkStyleFactory<string>.LoadWebIconAsBase64(ws);
                        ws.Flagstyle = 1;

                    }
                }
            }

            // The job's Tag is copied on the success and error paths alike, so the result can be
            // matched to the job that produced it.
            results.Tag = thissearch.Tag;
            return results;
        }

        /// <summary>
        /// Reads one XML page of forward results; more_url and check_more are assigned before any
        /// place is read, so Forward's loop gets fresh values even from a page with no place
        /// elements.
        /// </summary>
        private void ParseAddress(XElement allData, SearchJob thissearch, SearchResults results, out string more_url, out bool check_more)
        {
            more_url = HelperXml.XeAttribute(allData, "more_url");
            check_more = false;

            IEnumerable<XElement> elements = allData.Elements("place");
            if (elements == null)
                return;

            foreach (var elem in elements)
            {
                // Each place is parsed in its own try block, so a place that throws (for instance
                // an icon value that new Uri rejects because it is not an absolute URI) is skipped
                // without a mark while the other places are still added.
                try
                {
                    string display = HelperXml.XeAttribute(elem, "display_name");
                    string class_ = HelperXml.XeAttribute(elem, "class");
                    string type = HelperXml.XeAttribute(elem, "type");
                    string osm_id = HelperXml.XeAttribute(elem, "osm_id");
                    string svg = HelperXml.XeAttribute(elem, "svg");

                    string name = HelperXml.XeAttribute(elem, "place_id");

                    double lat = HelperXml.XeAttributeDouble(elem, "lat");
                    double lon = HelperXml.XeAttributeDouble(elem, "lon");

                    // Source records the coordinates with lat.ToString() and lon.ToString(), which
                    // follow the current culture, so the decimal separator can differ from the
                    // five-decimal US format used in request URLs.
                    var m = new Waypoint
                    {
                        Lat = HelperXml.XeAttributeDouble(elem, "lat"),
                        Lon = HelperXml.XeAttributeDouble(elem, "lon"),
                        Source = "Nominatim " + lat.ToString() + "," + lon.ToString(),
                        Symbol = HelperXml.XeAttribute(elem, "icon"),
                    };
                    long id = 0;
                    // With both osm_id and type present, Info lists the display name, svg and
                    // class, plus the last path segment (the file name) of the icon URI when there
                    // is one; id then holds the parsed osm_id and stays 0 if it is not a valid
                    // long.
                    if (!string.IsNullOrEmpty(osm_id) && !string.IsNullOrEmpty(type))
                    {
                        string infoform = "See: {0}\r\nOSM-id: {1}\r\nOSM-point: {2}, {3}";
                        string see = display + "\r\n" + svg + "\r\n" + class_;
                        if (!string.IsNullOrEmpty(m.Symbol))
                            see = see + "\r\n" + new Uri(m.Symbol).Segments.LastOrDefault();
                        m.Info = string.Format(infoform, see, type, osm_id, "OSM " + type + " " + osm_id);
                        long.TryParse(osm_id, out id);
                    }
                    else if (!string.IsNullOrEmpty(name))
                    {
                        string infotext = "{0}\r\n{1}\r\n{2}";
                        m.Info = string.Format(infotext, display, "osm_id: " + name.ToString(), "place_id: " + name.ToString());
                    }
                    else
                    {
                        m.Info = display;
                    }

                    // Only when the service sent no icon do residential and service places fall
                    // back to a local circle symbol; other types keep an empty Symbol.
                    if (string.IsNullOrEmpty(m.Symbol))
                    {
                        if (type == "residential")
                            m.Symbol = "symbols/waypoint_circle.png";
                        else if (type == "service")
                            m.Symbol = "symbols/waypoint_circle.png";
                    }
                    // The name is built from the leading comma-separated parts of the display
                    // name: fields are appended with a ", " separator while the name is still
                    // under 20 characters, and the check runs before each append, so the name can
                    // run past 20. For example, fields of 12 and 15 characters both go in, and the
                    // loop stops before the third.
                    string[] fields = display.Split(',');
                    if (fields != null && fields.Length > 0)
                    {
                        string newname = "";
                        for (int i = 0; (i < fields.Length) && newname.Length < 20; i++)
                        {
                            HelperX.AddToString(ref newname, ", ", fields[i]);
                        }
                        m.Name = newname;
                    }

                    // The mark carries the parsed OSM id (0 if none), and setting check_more tells
                    // Forward that this page was productive and the next one may be requested.
                    results.Marks.Add(new WaypointEx(m, null, id));
                    check_more = true;
                }
                catch (Exception)
                {

                }
            }
        }


        /// <summary>
        /// Builds a single reverse lookup for the job's centre; zoom falls back to 12 when
        /// ZoomLevel is 0, and accept-language takes the app's resource language so the service can
        /// answer in that language.
        /// </summary>
        private async Task<SearchResults> Reverse(SearchJob thissearch)
        {
            string urlforms = "reverse?format=xml&lat={0}&lon={1}&zoom={2}&namedetails=1&extratags=1&accept-language={3}";
            string url = "https://nominatim.openstreetmap.org/" + string.Format(urlforms, Units.FormatDouble5US(thissearch.Center.Latitude), Units.FormatDouble5US(thissearch.Center.Longitude), thissearch.ZoomLevel != 0 ? thissearch.ZoomLevel : 12,AppResources.ResourceLanguage);
            // The escaped URL is stored on the job because ParseReverse appends it to a
            // service-reported error message.
            thissearch.Url = Uri.EscapeUriString(url);
            var rr = await HelperWeb.DownloadAsyncResult(thissearch.Url, HelperWeb.eWhat.xml);

            SearchResults results;
            if (rr.IsOk)
            {
                results = ParseReverse(rr.ResultAsXml, thissearch);
            }
            else
            {
                results = new SearchResults { ErrorMessage = rr.ErrorMessage };
            }
            results.Tag = thissearch.Tag;
			return results;
        }


        /// <summary>
        /// Turns a reverse reply into one Address; results.Address is created up front, so the
        /// returned result carries a non-null Address even when the reply holds an error or no
        /// result element.
        /// </summary>
        private SearchResults ParseReverse(XElement allData, SearchJob thissearch)
        {
            SearchResults results = new SearchResults();
            results.Address = new Address();

            var X_error = allData.Element("error");
            var result = allData.Element("result");
            var addressparts = allData.Element("addressparts");
            var extratags = allData.Element("extratags");
            // A service error element takes precedence: its text and the request URL go into
            // ErrorMessage, and the result, address parts and extra tags are not read.
            if (X_error != null)
                results.ErrorMessage = X_error.Value.ToString() + "\r\n" + thissearch.Url;
            else
            {
                if (result != null)
                {
                    try
                    {
                        // Address.Default takes the result element's text, falling back to its
                        // display_name attribute when the text is empty.
                        if (!string.IsNullOrEmpty(result.Value))
                            results.Address.Default = result.Value;
                        else if (result.Attribute("display_name") != null)
                            results.Address.Default = result.Attribute("display_name").Value;

                        // Coordinates are parsed with the invariant culture; a value that does not
                        // parse sets the field to 0. A missing lat, lon or osm_id attribute throws
                        // on .Value and the catch skips the rest of this block, so a missing lat
                        // leaves Lon and Id unset while Default is kept.
                        double.TryParse(result.Attribute("lat").Value, NumberStyles.Float, CultureInfo.InvariantCulture, out results.Address.Lat);
                        double.TryParse(result.Attribute("lon").Value, NumberStyles.Float, CultureInfo.InvariantCulture, out results.Address.Lon);
                        long id;
                        if (long.TryParse(result.Attribute("osm_id").Value, out id))
                        {
                            results.Address.Id = id;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }


                // Known address parts map onto Address fields (state goes to Region, house_number
                // to Building); any other part is kept through AddToExtra as name:value, and a
                // part that throws is skipped on its own.
                if (addressparts != null)
                {
                    foreach (var elem in addressparts.Elements())
                    {
                        try
                        {
                            if (elem.Name == "house_number")
                                results.Address.Building = elem.Value;
                            else if (elem.Name == "road")
                                results.Address.Road = elem.Value;
                            else if (elem.Name == "residential")
                                results.Address.Residential = elem.Value;
                            else if (elem.Name == "suburb")
                                results.Address.Suburb = elem.Value;
                            else if (elem.Name == "county")
                                results.Address.County = elem.Value;
                            else if (elem.Name == "locality")
                                results.Address.Locality = elem.Value;
                            else if (elem.Name == "city")
                                results.Address.City = elem.Value;
                            else if (elem.Name == "town")
                                results.Address.Town = elem.Value;
                            else if (elem.Name == "state")
                                results.Address.Region = elem.Value;
                            else if (elem.Name == "postcode")
                                results.Address.Postcode = elem.Value;
                            else if (elem.Name == "country")
                                results.Address.Country = elem.Value;
                            else if (elem.Name == "country_code")
                                results.Address.CountryCode = elem.Value;
                            else
                                results.Address.AddToExtra(elem.Name.ToString() + ":" + elem.Value.ToString());
                        }
                        catch (Exception)
                        {
                        }
                    }
                }

                // Only tag children are read: the surface key fills Address.Surface and every
                // other key goes to AddToExtra as key:value, while a tag lacking key or value
                // throws and is skipped on its own.
                if (extratags != null)
                {
                    foreach (var elem in extratags.Elements())
                    {
                        try
                        {
                            if (elem.Name == "tag")
                            {
                                var attref = elem.Attribute("key").Value;
                                var atthighway = elem.Attribute("value").Value;

                                if (attref== "surface")
                                    results.Address.Surface = atthighway;
                                else
                                    results.Address.AddToExtra(attref + ":" + atthighway);

                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            return results;
        }
    }
}
