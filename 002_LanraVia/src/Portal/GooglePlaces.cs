/*
 * Searches Google nearby places around a center and radius. Search rejects jobs without an area,
 * builds the request URL from the category key, phrase, center, radius and language, then
 * downloads and parses the answer. It keeps at most MaxResults marks and turns each web icon into
 * embedded Base64 PNG data. BuildKeyType turns the chosen key and phrase into the type or keyword
 * part of the query.
 */
using LanraVia.Db;
using LanraVia.Db.Style;
using LanraVia.Geo;
using LanraVia.Localization;
using LanraVia.Portal.Google;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace LanraVia.Portal
{
    /// <summary>
    /// Google Nearby Places
    /// </summary>
    class GooglePlaces : IOnlinePortal
    {
        public string Description
        {
            get { return AppResources.strSearchWithGooglePlaces; }
        }

        /// <summary>
        /// A new list is built on each read; its keys "type" and "keyword" are the only ones
        /// BuildKeyType maps to a prefix.
        /// </summary>
        public List<Category> Categories
        {
            get
            {
                return new List<Category>
                {
                    new Category {Key = "type", Label = AppResources.strCategory},
                    new Category {Key = "keyword", Label = AppResources.strKeywords}
                };
            }
        }

        public List<Category> Categories2
        {
            get { return null; }
        }

        public string Label2
        {
            get { return string.Empty; }
        }

        public async Task<SearchResults> Search(SearchJob thissearch)
        {
            SearchResults result;

            // check, of there is an area
            if (thissearch.Radius_meter == 0d || !Coordinate.IsCoordinateOk(thissearch.Center))
            {
                // A zero radius or an invalid center ends the search before any download, and this
                // result gets no Tag, unlike the later paths.
                result = new SearchResults { ErrorMessage = AppResources.SarchErrorNoArea };
                return result;
            }

            // download
            var dwr = await HelperWeb.DownloadAsyncResult(System.Uri.EscapeUriString(string.Format(Address.GooglePlacesUrl,
                    BuildKeyType(thissearch.Key, thissearch.Phrase),
                    Units.FormatDouble5US(thissearch.Center.Latitude),
                    Units.FormatDouble5US(thissearch.Center.Longitude),
                    thissearch.Radius_meter.ToString(),
                    AppResources.ResourceLanguage,
                    string.Empty)),
                HelperWeb.eWhat.text);

            // The whole formatted URL, phrase included, is escaped as URI text, not as query data.
            if (dwr.IsOk)
                result = Google.Helper.ParseResult(dwr.ResultAsString, thissearch);
            else
                result = new SearchResults { ErrorMessage = dwr.ErrorMessage };

            // mark style was not working properly, so let's load icons now...
            if (result.HasResult)
            {
                // take only wanted amount of results
                var onlymax = result.Marks.OrderByDescending(m => m.Mark.Source).Take(thissearch.MaxResults).ToList();
                // Marks are ordered by Source, highest first, before the cut to MaxResults, and
                // the kept list stays in that order.
                result.Marks = onlymax;

                // load icons
                foreach (var mix in onlymax)
                {
                    var m = mix.Mark as IMarkStyle;

                    // Icons are fetched one after another, and only marks whose Symbol is a web
                    // URL are loaded and switched to the Base64 PNG style.
                    if (m.Symbol.IsWebUrl())
                    {
                        await MarkStyleFactory<string>.LoadWebIconAsBase64(m);
                        m.Flagstyle = (int) Db.Style.KnownImageType.Base64stringPng;
                    }
                }
            }

            // finish
            result.Tag = thissearch.Tag;

            return result;
        }

        private string BuildKeyType(string key, string phrase)
        {
            // https://developers.google.com/places/supported_types

            // should be type=hospital or keyword=hospital
            string part = "";
            // Key "type" with phrase " hospital " gives "type=hospital", key "keyword" gives
            // "keyword=hospital", and any other key gives "&keyword=hospital". An empty phrase
            // leaves only the prefix, or an empty string.
            switch (key)
            {
                case "type": part = "type=";
                    break;
                case "keyword": part = "keyword=";
                    break;
            }

            if (!string.IsNullOrEmpty(phrase))
                part += (part.Length == 0 ? "&keyword=" : "") + phrase.Trim();

            return part;
        }
    }
}
