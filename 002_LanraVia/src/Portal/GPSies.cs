/*
 * Queries the GPSies web service for tracks near a search centre and turns the XML reply into
 * track marks with an HTML info text. Search builds the request URL from the SearchJob, downloads
 * it, and hands the text to ParseResult, which returns a SearchResults tagged like the job. Each
 * parsed track keeps its download link in Source and a nonzero Flags value. FullDataDownloaded
 * later fills in the raw point data for such a mark and clears both fields, so the two steps
 * depend on that shared state.
 */
using System;
using System.Collections.Generic;
using System.Net;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Qmv;

namespace LanraVia.Portal
{
    public class GPSies : IOnlinePortal
    {
        public string Description => "GPSies / GPS Tracks by Alex Example.";

        /// <summary>
        /// A new list is built on every access. The entry with a null Key and the label "Standard"
        /// adds no keyword to the query. The other entries have no label, so they display as their
        /// key, which is sent lowercased, as in "MTB" becoming "mtb".
        /// </summary>
        public List<Category> Categories => new List<Category>
        {
            new Category {Key = null, Label = "Standard"},
            new Category {Key = "rivers"},
            new Category {Key = "relief"},
            new Category {Key = "hut"},
            new Category {Key = "peak"},
            new Category {Key = "viewpoint"},
            new Category {Key = "parking"},
            new Category {Key = "poi"},
            new Category {Key = "object"},
            new Category {Key = "biking"},
            new Category {Key = "climb"},
            new Category {Key = "coastal"},
            new Category {Key = "camping"},
            new Category {Key = "ferry"},
            new Category {Key = "logbook"},
            new Category {Key = "metro"},
            new Category {Key = "hamlet"},
            new Category {Key = "cycling"},
            new Category {Key = "walk"},
            new Category {Key = "motorcycle/enduro"},
            new Category {Key = "MTB"},
            new Category {Key = "swim/dive"}
        };

        public List<Category> Categories2 => null;

        public string Label2 => string.Empty;

        async System.Threading.Tasks.Task<SearchResults> IOnlinePortal.Search(SearchJob thissearch)
        {
            try
            {
                var url = @"https://www.gpsies.com/api.do?key=YOUR_API_KEY&cmd=getNearbyTracks&lat={0}&lng={1}&radius={2}&limit={3}&loadRatings=false";
                // The service radius is in kilometres, so, for example, 2500 m becomes 2.5 before
                // formatting.
                var dist_km = thissearch.Radius_meter / 1000.0;
                string httpparams = string.Format(url,
                    Units.FormatDouble5US(thissearch.Center.Latitude),
                    Units.FormatDouble5US(thissearch.Center.Longitude),
                    Units.FormatDouble5US(dist_km),
                    thissearch.MaxResults);

                if (!string.IsNullOrEmpty(thissearch.Key))
                    httpparams += @"&keywords=" + thissearch.Key.ToLower();

                // Phrase is not sent as a free text search; it goes to the service as a username
                // filter.
                if (!string.IsNullOrEmpty(thissearch.Phrase))
                    httpparams += @"&username=" + thissearch.Phrase;

                // The whole URL is escaped after all parameters are appended, and it is kept on
                // the job for later use.
                thissearch.Url = Uri.EscapeUriString(httpparams);


                var response = await HelperWeb.DownloadAsyncResult(thissearch.Url, HelperWeb.eWhat.text);
                SearchResults result;
                // On a failed download, the result holds only the error message, and its Marks
                // list stays unset.
                if (response.IsOk)
                    result = ParseResult(response.ResultAsString, thissearch);
                else
                    result = new SearchResults {ErrorMessage = response.ErrorMessage};
                // Tag is copied in both the success and error branches, so the caller can match
                // the answer to its job.
                result.Tag = thissearch.Tag;
                return result;
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        private SearchResults ParseResult(string xml, SearchJob thissearch)
        {
            var searchresults = new SearchResults
            {
                Marks = new List<IMarkEx>()
            };

            // A parse error is turned into ErrorMessage on the returned object, so marks added
            // before the failure are still returned.
            try
            {
                Exception exception;
                var result = HelperX
                    .DeserialiseXmlString<LanraVia.Portal.Xml.gpsies>(xml, out exception);
                // The deserialiser reports failure through the out parameter, so it is thrown here
                // to reach the catch below.
                if (exception != null)
                    throw exception;

                foreach (Xml.track track in result.tracks)
                {
                    var dist = Units.ToStringDist(track.trackLengthM, false, false, false, false); // [m] -> [km]
                    var mark = new Track()
                    {
                        Name = track.title
                    };
                    // Flags and the download link in Source are kept together until
                    // FullDataDownloaded clears both once the points arrive.
                    mark.Flags = 65536;

                    mark.Source = track.downloadLink;
                    // Free text fields are HTML-encoded. The end country is appended only when it
                    // differs from the start country. The numbers line shows min:max:difference
                    // height and then ascent:descent.
                    var html = $"Length: {dist}"
                               + "<br>" + $"#Points: {track.countTrackpoints}"
                               + "<br>" + $"{WebUtility.HtmlEncode(track.description)}"
                               + "<br>" + $"At {WebUtility.HtmlEncode(track.startPointCountry)}" + (track.startPointCountry != track.endPointCountry ? $" ... {WebUtility.HtmlEncode(track.endPointCountry)}" : "")
                               + "<br>" + $"{track.altitudeMinHeightM}:{track.altitudeMaxHeightM}:{track.altitudeDifferenceM} ASC: {track.totalAscentM}:{track.totalDescentM}"
                               +"<br>" + HelperX.HtmlLink($"https://www.gpsies.com/map.do?fileId={track.fileId}", null, false)
                    ;
                    if (!string.IsNullOrEmpty(track.externalLink))
                        html += "<br>" + HelperX.HtmlLink(track.externalLink, null, false);

                    mark.Info = html.ToHtml(false);
                    mark.Summary = dist;
                    searchresults.Marks.Add(new TrackEx(mark, null));
                }
            }
            catch (Exception ex)
            {
                searchresults.ErrorMessage = LanraVia.HelperX.CreateExeptionMessage(ex, true, null);
            }

            return searchresults;
        }

        /// <summary>
        /// Replaces the mark's track with one segment built from the lines of the downloaded text.
        /// It returns null on success or an error message on failure.
        /// </summary>
        internal static string FullDataDownloaded(LanraVia.Db.IMarkEx markex, string data)
        {
            try
            {
                // Hier liegen nur die reinen Daten
                // lat,lon,ele
                var segment = new Segment();
                var list = data.Split(new[] {'\n'});
                foreach (var line in list)
                {
                    var coord = line.Split(new[] {','});
                    // Only lines with exactly three comma-separated fields become points, so blank
                    // or malformed lines, such as a trailing empty line after the final newline,
                    // are skipped.
                    if (coord != null && coord.Length == 3)
                    {
                        var tp = new Trackpoint
                        {
                            Lat = Units.StringToDouble(coord[0]),
                            Lon = Units.StringToDouble(coord[1]),
                            Alt = Units.StringToDouble(coord[2])
                        };
                        segment.Add(tp);
                    }

                }

                markex.Track = new Segments{ segment } ;


                // Source und Flags quasi als "Note" für erledigt, nicht mehr bearbeiten
                markex.Mark.Source = null;
                markex.Mark.Flags = 0;

                // The track was replaced above, so the mark is flagged for recalculation.
                markex.NeedRecalc = true;
                return null;
            }
            catch (Exception ex)
            {
                return HelperX.CreateExeptionMessage(ex, false, null);
            }
        }
    }
}
