/*
 * Wraps the Windows map location finder as an online search portal. The interface Search method
 * picks reverse geocoding when it has a valid center and an empty phrase, and a text search
 * otherwise. On a failed finder call, both paths return a SearchResults that carries the status
 * name as its error message. Text search fills Marks with waypoints, while reverse geocoding fills
 * Address from the first location found.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.Services.Maps;
using Windows.Devices.Geolocation; 
using LanraVia.Portal;
using LanraVia.Db;
using LanraVia.Geo;
using System.Net.Http;

namespace id
{
    public class WindowsMapServicePortal : IOnlinePortal
    {
        static WindowsMapServicePortal _singleton;
        public static WindowsMapServicePortal Instance()
        {
            // The service token is set on every call, before the singleton check, so it is in
            // place before any finder request.
            MapService.ServiceToken = "YOUR_MAPS_SERVICE_TOKEN";
            // Creates the instance lazily with no locking, and returns the same object on every
            // later call.
            if (_singleton == null) { _singleton = new WindowsMapServicePortal(); }
            return _singleton;
        }

        #region IGeoPortal interface //-----------------------------------------------------------

        async Task<SearchResults> IOnlinePortal.Search(SearchJob thissearch)
        {
            SearchResults result;
            // Example: an empty phrase with a valid center goes to fsearch, while any non-empty
            // phrase goes to search, with or without a center.
            if (thissearch.Center != null && thissearch.Center.IsOk && string.IsNullOrEmpty(thissearch.Phrase))
            {
                result = await fsearch(thissearch);
                return result;
            }
            result = await search(thissearch);
            return result;
        }

        /// <summary>
        /// No categories are offered, so callers receive null.
        /// </summary>
        public List<Category> Categories => null;

        public string Description => "Bing Search [ID,EN]";

        async Task<SearchResults> search(SearchJob a)
        {
            SearchResults result = new SearchResults();
            MapLocationFinderResult l;
            string q = a.Phrase;
            {
                 // The center, when valid, is passed to the finder as the reference point;
                 // otherwise p stays null.
                 Geopoint p = null;
                 if (a.Center != null && a.Center.IsOk)
                     p = new Geopoint(new BasicGeoposition { Latitude = a.Center.Latitude, Longitude = a.Center.Longitude });
                 l = await MapLocationFinder.FindLocationsAsync(q, p, (uint)a.MaxResults);
            }

            // On failure a fresh result holds the status name, for example "NetworkFailure", and
            // has no marks.
            if (l.Status != MapLocationFinderStatus.Success)
            {
                result = new SearchResults();
                result.ErrorMessage = l.Status.ToString();
                return result;
            }

            foreach (MapLocation x in l.Locations)
            {
                Waypoint wp = new Waypoint { Lat = x.Point.Position.Latitude };
                wp.Lon = x.Point.Position.Longitude;
                wp.Info = x.Address.FormattedAddress;
                wp.Name = x.DisplayName;
                // With no valid center, distance stays 0, so every location is kept.
                double distance = 0;
                if (a.Center != null && a.Center.IsOk)
                    distance = Calculations.CalcDistanceMeter(a.Center, wp.Coordinate);
                // Drops matches 1,000,000 m (1,000 km) or more from the center, so a match 1,200
                // km away is skipped.
                if (distance < 1000000)
                    result.Marks.Add(new WaypointEx(wp));
            }

            return result;
        }

        async Task<SearchResults> fsearch(SearchJob a)
        {
            SearchResults result = new SearchResults();
            BasicGeoposition pos = new BasicGeoposition();
            pos.Latitude = a.Center.Latitude;
            pos.Longitude = a.Center.Longitude;
            MapLocationFinderResult l = await MapLocationFinder.FindLocationsAtAsync(new Geopoint(pos));
            if ( l.Status != MapLocationFinderStatus.Success )
            {
                result = new SearchResults();
                result.ErrorMessage = l.Status.ToString();
                return result;
            }
            // Only the first location is converted, and an empty list leaves Address unset with no
            // error message.
            if ( l.Locations.Count > 0 )
                result.Address = Cod(l.Locations[0]);
            return result;
        }



        /// <summary>
        /// Copies the location's coordinates and address parts into an Address, mapping District to
        /// Residential and Town to City.
        /// </summary>
        Address Cod(MapLocation AddressObj)
        {
            MapAddress TheAddress = AddressObj.Address as MapAddress;

            Address defaddr = new Address()
                    {
                             Lat = AddressObj.Point.Position.Latitude
                    ,        Lon = AddressObj.Point.Position.Longitude
                    ,        Building = TheAddress.BuildingName
                    ,        Road = TheAddress.Street
                    ,        StreetNumber = TheAddress.StreetNumber
                    ,        Residential = TheAddress.District
                    ,        City = TheAddress.Town
                    ,        Region = TheAddress.Region
                    ,        Postcode = TheAddress.PostCode
                    ,        Country = TheAddress.Country
                    ,        CountryCode = TheAddress.CountryCode
                    };

            return defaddr;
        }
        #endregion
    }
}
