/*
 * Adapts the Windows map location finder to the portal search interface, turning a search job into
 * either a reverse lookup of one address or a list of waypoint hits. Callers get the shared object
 * through GetInstance, which sets the map service token on every call and creates the object once;
 * construction runs the bootstrapper. Search picks the path: a usable centre with no phrase goes
 * to LookupAddress, and anything else goes to SearchLocations. Both paths report a non-success
 * finder status as the error message text, and otherwise fill a fresh SearchResults.
 */
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Portal;
using System;
using System.Collections.Generic;
using System.Device.Location;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Windows.Devices.Geolocation;
using Windows.Services.Maps;

namespace Imaging
{
    public class MapSearchPortal : IOnlinePortal
    {
        /// <summary>
        /// Holds the one object GetInstance hands out; it stays null until the first call.
        /// </summary>
        private static MapSearchPortal instance = null;

        /// <summary>
        /// Both category lists return null, so callers reading them must allow for a missing list
        /// rather than an empty one.
        /// </summary>
        public List<Category> Categories { [MethodImpl(MethodImplOptions.NoInlining)]
get
        {
            return null;
        } }

        public List<Category> Categories2 { [MethodImpl(MethodImplOptions.NoInlining)]
get
        {
            return null;
        } }

        public string Label2 { [MethodImpl(MethodImplOptions.NoInlining)]
get
        {
            return string.Empty;
        } }
        /// <summary>
        /// The text is looked up in the string table by numeric id on each read, not kept in a
        /// field.
        /// </summary>
        public string Description { [MethodImpl(MethodImplOptions.NoInlining)]
get
        {
            return (string)ResolveString(211584);
        } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static MapSearchPortal GetInstance()
        {
            // The token is assigned before the null check, so it is set again on every call,
            // including calls that return the existing object.
            MapService.ServiceToken = (string)ResolveString(166570);
            if (instance == null)
            {
                instance = new MapSearchPortal();
            }
            return instance;
        }

        [MethodImpl(MethodImplOptions.NoInlining)] public MapSearchPortal()
        {
            // Runs the bootstrapper each time an object is built, including when the public
            // constructor is called directly instead of through GetInstance.
            InitializeServices();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        async Task<SearchResults> IOnlinePortal.Search(SearchJob thissearch)
        {
            SearchResults result;
            // A reverse lookup needs all three conditions. A job with an unusable centre and no
            // phrase still goes to SearchLocations, carrying a null or empty phrase.
            if (thissearch.Center != null && thissearch.Center.IsOk && string.IsNullOrEmpty(thissearch.Phrase))
            {
                result = await LookupAddress(thissearch);
            }
            else
            {
                result = await SearchLocations(thissearch);
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        async Task<SearchResults> SearchLocations(SearchJob thissearch)
        {
            Geopoint geopoint;
            // A null centre, or one that fails IsOk, passes no reference point, so the search is
            // not biased towards any position.
            if (thissearch.Center == null || !thissearch.Center.IsOk)
            {
                geopoint = null;
            }
            else
            {
                geopoint = (Geopoint)GeoConverter.ToGeopoint(thissearch.Center);
            }
            // The centre, when present, is only a reference point for the finder, and MaxResults
            // is passed as the cap on how many locations come back.
            MapLocationFinderResult findingtask = await MapLocationFinder.FindLocationsAsync(thissearch.Phrase, geopoint, (uint)thissearch.MaxResults);
            SearchResults searchResults = new SearchResults();
            if (findingtask.Status != MapLocationFinderStatus.Success)
            {
                searchResults.ErrorMessage = findingtask.Status.ToString();
            }
            else
            {
                // Walking the enumerator by hand, with Dispose in the finally block, releases it
                // even when building a waypoint throws.
                IEnumerator<MapLocation> enumerator = findingtask.Locations.GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        MapLocation result = enumerator.Current;
                        Waypoint waypoint = new Waypoint();
                        waypoint.Lat = result.Point.Position.Latitude;
                        waypoint.Lon = result.Point.Position.Longitude;
                        // The address is cast to MapAddress to reach its formatted text, which
                        // becomes the waypoint's info; the display name becomes its name.
                        waypoint.Info = ((MapAddress)result.Address).FormattedAddress;
                        waypoint.Name = result.DisplayName;
                        double distance = 0.0;
                        if (thissearch.Center != null && thissearch.Center.IsOk)
                        {
                            // If this returns 350000 for a hit, the hit passes the test below and
                            // is kept; a return of 1200000 fails the test and the hit is dropped.
                            distance = Calculations.CalcDistanceMeter(thissearch.Center, waypoint.Coordinate);
                        }
                        // This keeps hits under 1,000,000 m (1,000 km) from the centre. Without a
                        // centre, distance stays 0, so every hit is kept. The negated test also keeps a
                        // NaN distance, since NaN >= 1000000.0 is false.
                        if (!(distance >= 1000000.0))
                        {
                            searchResults.Marks.Add(new WaypointEx(waypoint, null));
                        }
                    }
                }
                finally
                {
                    if (enumerator != null)
                    {
                        enumerator.Dispose();
                    }
                }
            }
            return searchResults;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        async Task<SearchResults> LookupAddress(SearchJob thissearch)
        {
            SearchResults searchResults = new SearchResults();
            MapLocationFinderResult findingtask = await MapLocationFinder.FindLocationsAtAsync(new Geopoint(new BasicGeoposition
            {
                Latitude = thissearch.Center.Latitude,
                Longitude = thissearch.Center.Longitude
            }));
            if (findingtask.Status != MapLocationFinderStatus.Success)
            {
                // The partly built result is replaced by a new one that carries only the status
                // name, so a failure returns no address.
                SearchResults searchResults2 = new SearchResults();
                MapLocationFinderStatus status = findingtask.Status;
                searchResults2.ErrorMessage = status.ToString();
                searchResults = searchResults2;
            }
            else
            {
                // Only the first location is converted. On success with no locations, the result
                // comes back with Address left as SearchResults sets it.
                if (findingtask.Locations.Count > 0)
                {
                    searchResults.Address = Loc2ad(findingtask.Locations[0]);
                }
            }
            return searchResults;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        Address Loc2ad(MapLocation mgr)
        {
            MapAddress thismap = (MapAddress)mgr.Address;
            Address address = new Address();
            // The coordinates come from the location's point, not from its address.
            address.Lat = ((Geopoint)mgr.Point).Position.Latitude;
            address.Lon = ((Geopoint)mgr.Point).Position.Longitude;
            address.Building = (string)thismap.BuildingName;
            address.Road = (string)thismap.Street;
            address.StreetNumber = (string)thismap.StreetNumber;
            // The district maps to Residential and the town maps to City; every other field copies
            // across to a property of matching name.
            address.Residential = (string)thismap.District;
            address.City = (string)thismap.Town;
            address.Region = (string)thismap.Region;
            address.Postcode = (string)thismap.PostCode;
            address.Country = (string)thismap.Country;
            address.CountryCode = (string)thismap.CountryCode;
            return address;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ResolveString(int id)
        {
            // Returns the entry as object, so callers cast it to string themselves.
            return StringTable.Lookup(id);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InitializeServices()
        {
            Bootstrapper.Initialize();
        }
    }
}
