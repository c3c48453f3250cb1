/*
 * Answers location searches through the Windows MapServices online finder and turns its answers
 * into the program's own search results. Search picks reverse geocoding when a valid center point
 * is given without a phrase, and geocoding otherwise. Geocoding fills a list of waypoint marks,
 * while reverse geocoding fills one address from the first match. On any finder status other than
 * success, the status name becomes the error message and no data is added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LanraVia.Portal;
using LanraVia.Geo;
using Windows.Devices.Geolocation;
using Windows.Services.Maps;
using LanraVia.Db;

namespace LanraVia
{
    // search online with windows service maps

    public class WindowsMapServicePortal : IOnlinePortal
    {
        // This implementation relies on connection to Microsoft Bing maps online service, so acknowledge the Microsoft terms of use
        public string Description
        {
            get
            {
                return "Provides online driving directions, geocoding and reverse geocoding using web service \"Windows MapServices\" from Micorosft. Your internet connection is required to be connected to Windows MapServices. Microsoft Bing is a registered trademark of Microsoft Corporation in the United States and other countries. You must adhere to their terms of use. Please specify your (free, requested from Microsoft) Token in the Portal settings dialog.";
            }
        }


        // singleton
        static WindowsMapServicePortal _m_singleton = null;
        /// <summary>
        /// Sets the service token on every call, then creates the shared instance on first use and
        /// returns it after that.
        /// </summary>
        public static WindowsMapServicePortal GetPortal()
        {
            MapService.ServiceToken = "YOUR_MAPSERVICE_TOKEN";
            if (_m_singleton == null)
                _m_singleton = new WindowsMapServicePortal();
            return _m_singleton;
        }


        public WindowsMapServicePortal()
        {
        }

        async Task<SearchResults> IOnlinePortal.Search(SearchJob thissearch)
        {
            bool breverse = false;
            // Reverse geocoding needs all three checks to pass: a center that exists, that reports
            // IsOk, and an empty or null phrase. Any other mix, even a blank phrase with no
            // center, falls through to text geocoding.
            if (thissearch.Center != null) if (thissearch.Center.IsOk) if (string.IsNullOrEmpty(thissearch.Phrase)) breverse = true;

            if (breverse)
                return await ReverseGeocode(thissearch); // reverse geocoding

            // geocoding
            return await Geocode(thissearch);
        }

        // geocoding
        async Task<SearchResults> Geocode(SearchJob thissearch)
        {
            string strquery = thissearch.Phrase;
            Geopoint pnt = null;
            // A valid center is passed as a hint to the finder. Without one, pnt stays null and
            // the query is not tied to a place.
            if (thissearch.Center != null && thissearch.Center.IsOk) pnt = thissearch.Center.ToGeopoint();
            MapLocationFinderResult r = await MapLocationFinder.FindLocationsAsync(strquery, pnt, (uint)thissearch.MaxResults);

            SearchResults res = new SearchResults();
            if (r.Status != MapLocationFinderStatus.Success)
            {
                res.ErrorMessage = r.Status.ToString();
                return res;
            }

            foreach (var address in r.Locations)
            {
                Waypoint wpt = new Waypoint();
                wpt.Lat = address.Point.Position.Latitude;
                wpt.Lon = address.Point.Position.Longitude;
                wpt.Info = address.Address.FormattedAddress;
                wpt.Name = address.DisplayName;
                double distance = 0;
                // Distance stays 0 when there is no valid center, so every result is kept in that
                // case.
                if (thissearch.Center != null && thissearch.Center.IsOk) distance = Calculations.CalcDistanceMeter(thissearch.Center, wpt.Coordinate);
                // Drops matches 1000 km or more from the center. For example, a match 1200 km away
                // gives 1,200,000 m and is skipped.
                if (distance >= 1000000) continue;

                res.Marks.Add(new LanraVia.Db.WaypointEx(wpt, null));
            }
            return res;
        }

        // reverse geocoding
        async Task<SearchResults> ReverseGeocode(SearchJob thissearch)
        {
            BasicGeoposition spot = new BasicGeoposition() { Latitude = 0.0, Longitude = 0.0 };

            // Search only calls this after checking that Center is non-null and valid, so both
            // coordinates can be read directly and replace the zero starting values.
            spot.Latitude = thissearch.Center.Latitude;
            spot.Longitude = thissearch.Center.Longitude;


            MapLocationFinderResult r = await MapLocationFinder.FindLocationsAtAsync(new Geopoint(spot));
            SearchResults res = new SearchResults();
            if (r.Status != MapLocationFinderStatus.Success)
            {
                res.ErrorMessage = r.Status.ToString();
                return res;
            }

            // Only the first location is converted. With no locations, Address is left unset on a
            // successful result.
            if (r.Locations.Count > 0)
            {
                res.Address = ConvertAddress(r.Locations[0]);

            }

            return res;
        }

        /// <summary>
        /// Copies each field of the finder's address one by one into the program's address type,
        /// with District filling Residential and Town filling City.
        /// </summary>
        LanraVia.Geo.Address ConvertAddress(MapLocation ml)
        {
            LanraVia.Geo.Address addr = new LanraVia.Geo.Address();
            addr.Lat = ml.Point.Position.Latitude;
            addr.Lon = ml.Point.Position.Longitude;

            MapAddress mapaddress = ml.Address;
            addr.Building = mapaddress.BuildingName;
            addr.Road = mapaddress.Street;
            addr.StreetNumber = mapaddress.StreetNumber;
            addr.Residential = mapaddress.District;
            addr.City = mapaddress.Town;
            addr.Region = mapaddress.Region;
            addr.Postcode = mapaddress.PostCode;
            addr.Country = mapaddress.Country;
            addr.CountryCode = mapaddress.CountryCode;

            return addr;
        }



        // no childs
        public List<Category> Categories
        {
            get
            {
                // Returns null, not an empty list, so callers must check for null.
                return null;
            }
        }


    }
}
