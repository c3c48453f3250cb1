/*
 * Wraps the Windows map location finder as an online portal that turns a search job into search
 * results. A shared instance is created lazily, and each call to Instance sets the map service
 * token before returning it. Search chooses between two paths. Looking up a phrase gives a list of
 * waypoint marks. Looking up the address at a centre point gives a single address. When the
 * service reports a failure, the results object carries only the status name as its error message.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LanraVia.Geo;
using LanraVia.Portal;
using Windows.Devices.Geolocation;
using Windows.Services.Maps;

namespace mp
{
    public class MPWindowsLocation : IOnlinePortal
    {
        public List<Category> Categories
        {
            get
            {
                return null;
            }
        }

        private static MPWindowsLocation instance = null;
        public string Description { get { return "Orte und Adressen"; } }

        private void AdressServiceToken(object sender, object e)
        {
        }

        /// <summary>
        /// The service token is assigned on every call, not only on the call that first creates the
        /// instance.
        /// </summary>
        public static MPWindowsLocation Instance()
        {
            MapService.ServiceToken = "YOUR_MAPSERVICE_TOKEN";
            if (instance == null)
            {
                instance = new MPWindowsLocation();
            }
            return instance;
        }

        public MPWindowsLocation()
        {
        }

        /// <summary>
        /// Because this is an explicit interface implementation, it can be reached only through an
        /// IOnlinePortal reference. The position search runs only when the centre is present,
        /// passes IsOk and the phrase is null or empty. Every other combination falls through to
        /// the phrase search.
        /// </summary>
        async Task<SearchResults> IOnlinePortal.Search(SearchJob thissearch)
        {
            if (thissearch.Center == null)
            {
                return await this.SearchByPhrase(thissearch);
            }
            if (!thissearch.Center.IsOk)
            {
                return await this.SearchByPhrase(thissearch);
            }
            if (!string.IsNullOrEmpty(thissearch.Phrase))
            {
                return await this.SearchByPhrase(thissearch);
            }

            return (await this.SearchByPosition(thissearch));
        }

        private async Task<SearchResults> SearchByPhrase(SearchJob a)
        {
            SearchResults b = new SearchResults();
            MapLocationFinderResult locationFinderResult;

            if (a.Center == null)
            {
                locationFinderResult = await MapLocationFinder.FindLocationsAsync(a.Phrase, null, (uint)a.MaxResults);
            }
            else
            {
                // If the centre is present but fails IsOk, geopoint stays null, so the search
                // behaves as if no reference point were given.
                Geopoint geopoint = null;
                if (a.Center != null && a.Center.IsOk)
                {
                    // Only a centre that passes IsOk is passed to the service as the search
                    // reference point.
                    geopoint = (Geopoint)I8K.Lij(a.Center);
                }
                locationFinderResult = await MapLocationFinder.FindLocationsAsync(a.Phrase, geopoint, (uint)a.MaxResults);
            }

            switch (locationFinderResult.Status)
            {
                case (MapLocationFinderStatus.Success):
                    // Each found location becomes a waypoint with its formatted address as Info
                    // and its display name as Name. It is then wrapped in a WaypointEx whose
                    // second argument is null.
                    foreach (MapLocation current in locationFinderResult.Locations)
                    {
                        LanraVia.Db.Waypoint waypoint = new LanraVia.Db.Waypoint();
                        waypoint.Lat = current.Point.Position.Latitude;
                        waypoint.Lon = current.Point.Position.Longitude;
                        waypoint.Info = current.Address.FormattedAddress;
                        waypoint.Name = current.DisplayName;
                        // Without a usable centre the distance stays 0, so every location is kept.
                        // With a centre, a location whose computed distance is 250000 is kept,
                        // while one at 1000000 or more is dropped.
                        double distance = 0.0d;
                        if (a.Center != null && a.Center.IsOk)
                        {
                            distance = LanraVia.Geo.Calculations.CalcDistanceMeter(a.Center, waypoint.Coordinate);
                        }
                        if (distance < 1000000.0)
                        {
                            b.Marks.Add(new LanraVia.Db.WaypointEx(waypoint, null));
                        }
                    }
                    return b;
                // Any status other than Success returns a fresh results object holding no marks.
                // Its ErrorMessage is the enum name of the status.
                default:
                    b = new SearchResults();
                    MapLocationFinderStatus mapLocationFinderStatus = locationFinderResult.Status;
                    b.ErrorMessage = mapLocationFinderStatus.ToString();
                    return b;
            }
        }

        /// <summary>
        /// The centre is read without a null or IsOk check here. Search only takes this path after
        /// both checks have passed.
        /// </summary>
        private async Task<SearchResults> SearchByPosition(SearchJob a)
        {
            BasicGeoposition position;
            position = new BasicGeoposition();
            position.Latitude = a.Center.Latitude;
            position.Longitude = a.Center.Longitude;
            MapLocationFinderResult locationFinderResult;
            locationFinderResult = await MapLocationFinder.FindLocationsAtAsync(new Geopoint(position));
            SearchResults b = new SearchResults();

            switch (locationFinderResult.Status)
            {
                case (MapLocationFinderStatus.Success):
                    // Only the first location is converted. A successful lookup that finds no
                    // locations returns results with neither Address nor ErrorMessage set.
                    if (locationFinderResult.Locations.Count > 0)
                    {
                        MapLocation location = locationFinderResult.Locations[0];
                        b.Address = ToAddress(location);
                    }
                    return b;

                default:
                    b = new SearchResults();
                    MapLocationFinderStatus mapLocationFinderStatus = locationFinderResult.Status;
                    b.ErrorMessage = mapLocationFinderStatus.ToString();
                    return b;
            }
        }

        /// <summary>
        /// Copies the coordinates and address parts across field by field. District is stored in
        /// Residential and Town in City.
        /// </summary>
        private LanraVia.Geo.Address ToAddress(MapLocation address)
        {
            MapAddress mapAddress;
            mapAddress = address.Address;
            LanraVia.Geo.Address address2 = new LanraVia.Geo.Address
            {
                Lat = address.Point.Position.Latitude,
                Lon = address.Point.Position.Longitude,

                Building=(string)mapAddress.BuildingName,


                Road = mapAddress.Street
            };
            address2.StreetNumber= ((string)mapAddress.StreetNumber);


            address2.Residential = ((string)mapAddress.District);
            address2.City = mapAddress.Town;
            address2.Region = ((string)mapAddress.Region);
            address2.Postcode = mapAddress.PostCode; 
            address2.Country = ((string)mapAddress.Country);

            address2.CountryCode = (string)(mapAddress.CountryCode);

            return address2;
        }
    }
}
