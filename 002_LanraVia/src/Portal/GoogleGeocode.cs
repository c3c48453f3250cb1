#region using directives
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Localization;
using LanraVia.Portal.Google;
using LanraVia.Qmv;
using System.Collections.Generic;
using System.Threading.Tasks;
#endregion

namespace LanraVia.Portal
{
    /// <summary>
    /// Google Geocoding API : 
    /// https://developers.google.com/maps/documentation/geocoding/start.
    /// </summary>
    class GoogleGeocode : IOnlinePortal
    {
        /// <summary>
        /// Never filled in this class, so the geocode portal offers no categories; callers get an
        /// empty list, not null.
        /// </summary>
        readonly List<Category> cds;

        //*********************************************************************

        public GoogleGeocode()
        {
            cds = new List<Category>();
        }

        //*********************************************************************

        public string Description
        {
            get { return AppResources.strSearchWithGoogleGeocode;}
        }

        public List<Category> Categories
        {
            get { return cds; }
        }

        /// <summary>
        /// Null rather than empty, as in the other portals; callers must check for null before
        /// using a second category set.
        /// </summary>
        public List<Category> Categories2
        {
            get { return null; }
        }

        public string Label2
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// The phrase is escaped as query data before it goes into the URL; the bounds part is escaped as URI text.
        /// The result is tagged with the job's tag on both the success and the error path.
        /// </summary>
        public async Task<SearchResults> Search(SearchJob search)
        {
            var thisSearchResult = new SearchResults();

            // possible locations: https://developers.google.com/maps/documentation/geocoding/intro#RegionCodes
            string url = string.Format(Address.GoogleGeocodeUrl, System.Uri.EscapeDataString(search.Phrase ?? string.Empty), AppResources.ResourceLanguage, string.Empty);

			//set Viewport
			if (search.Radius_meter > 0d && Coordinate.IsCoordinateOk(search.Center))
			{
				// Bounds are added only when a positive radius and a valid centre are given;
				// otherwise the search runs unrestricted.
				var area = new LocationArea(search.Center, search.Radius_meter);

                // Coordinates are formatted with five decimals in US culture so the decimal
                // separator is always a dot, whatever the device locale.
                url += System.Uri.EscapeUriString(string.Format(Address.GoogleGeocodeBounds, 
                    Units.FormatDouble5US(area.South),
                    Units.FormatDouble5US(area.West),
                    Units.FormatDouble5US(area.North),
                    Units.FormatDouble5US(area.East)));
            }

            // download and parse
            var dr = await HelperWeb.DownloadAsyncResult(url, HelperWeb.eWhat.text);
            if (dr.IsOk)
                thisSearchResult = Google.Helper.ParseResult(dr.ResultAsString, search);
            else
                thisSearchResult = new SearchResults { ErrorMessage = dr.ErrorMessage };

            // finish
            thisSearchResult.Tag = search.Tag;
            return thisSearchResult;
        }
    }
}
