/*
 * Answers location searches for the portal interface using the platform map service. Search runs a
 * reverse lookup when the job has a usable center and no phrase, and a phrase lookup otherwise.
 * Both lookups report a failed service status as its enum name in ErrorMessage. The reverse lookup
 * turns the first returned location into an Address through ToAddress. The phrase lookup turns
 * each location into a waypoint mark and drops any that lie 1,000 km or more from the center.
 */
using LanraVia.Geo;
using LanraVia.Portal;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.Devices.Geolocation;
using Windows.Services.Maps;

namespace SOLNOZO
{
    public class MapSearchPortal : IOnlinePortal
    {
        /// <summary>
        /// Shared instance, created on the first call to guO and returned by every later call.
        /// </summary>
        private static MapSearchPortal instance;

        public List<Category> Categories
        {
            get
            {
                return null;
            }
        }

        public string Description
        {
            get
            {
                return "Find addresses and cities in Europe. Search for names of buildings and businesses. By Microsoft.";
            }
        }

        public static MapSearchPortal guO()
        {
            // The token is assigned on every call, not only when the instance is first created.
            MapService.ServiceToken = "Q9Z1yyFwN6xupvMDdaNF~xOR7ygnDE3ZYLOIZeY5QBw~ApDMGs0mLzVegT9iPA6TpWnhDS04VNE_MyfHZAS1rB7vSyFgIEwA_trgrAZYHfRT";
            if (instance == null)
            {
                instance = new MapSearchPortal();
            }

            return instance;
        }

        public MapSearchPortal()
        {
            g3U.X6TCvz();
        }

        /// <summary>
        /// The reverse lookup runs only when a usable center exists and the phrase is null or
        /// empty. A phrase with a center goes to FindByPhrase, which uses the center both as a
        /// search hint and as the origin for distances.
        /// </summary>
        async Task<SearchResults> IOnlinePortal.Search(SearchJob job)
        {
            SearchResults result = default;
            if (job.Center != null && job.Center.IsOk && string.IsNullOrEmpty(job.Phrase))
            {
                result = await FindAddressAt(job);
            }
            else
            {
                result = await FindByPhrase(job);
            }

            return result;
        }

        private async Task<SearchResults> FindAddressAt(SearchJob job)
        {
            SearchResults result = default;
            MapLocationFinderResult val = await MapLocationFinder.FindLocationsAtAsync(new Geopoint(new BasicGeoposition
            {
                Latitude = job.Center.Latitude,
                Longitude = job.Center.Longitude
            }));
            if (val.Status != MapLocationFinderStatus.Success)
            {
                SearchResults searchResults = new SearchResults();
                MapLocationFinderStatus status = val.Status;
                searchResults.ErrorMessage = status.ToString();
                result = searchResults;
            }
            else
            {
                SearchResults searchResults2 = new SearchResults();
                // A successful status with no locations leaves Address unset. Otherwise only the
                // first location is used.
                if (val.Locations.Count > 0)
                {
                    MapLocation mapLocation = val.Locations[0];
                    searchResults2.Address = ToAddress(mapLocation);
                }

                result = searchResults2;
            }

            return result;
        }

        private async Task<SearchResults> FindByPhrase(SearchJob job)
        {
            SearchResults result = default;
            string phrase = job.Phrase;
            Geopoint nearLocation = null;
            // Without a usable center, the lookup runs with a null hint location.
            if (job.Center != null && job.Center.IsOk)
            {
                nearLocation = fxt.uuL(job.Center);
            }

            MapLocationFinderResult val = await MapLocationFinder.FindLocationsAsync(phrase, nearLocation, (uint)job.MaxResults);
            if (val.Status != MapLocationFinderStatus.Success)
            {
                SearchResults searchResults = new SearchResults();
                MapLocationFinderStatus status = val.Status;
                searchResults.ErrorMessage = status.ToString();
                result = searchResults;
            }
            else
            {
                SearchResults searchResults2 = new SearchResults();
                foreach (MapLocation current in val.Locations)
                {
                    LanraVia.Db.Waypoint waypoint = new LanraVia.Db.Waypoint
                    {
                        Lat = current.Point.Position.Latitude,
                        Lon = current.Point.Position.Longitude,
                        Info = current.Address.FormattedAddress,
                        Name = current.DisplayName
                    };
                    // The distance stays 0 when there is no usable center, so every location
                    // passes the filter below.
                    double distance = 0.0;
                    if (job.Center != null && job.Center.IsOk)
                    {
                        distance = Calculations.CalcDistanceMeter(job.Center, waypoint.Coordinate);
                    }

                    // Keeps only marks closer than 1,000,000 m. For example, one 1,200 km away
                    // gives 1200000, fails the test and is skipped. Because the test is written as
                    // a negation, a NaN distance is also skipped.
                    if (!(distance < 1000000.0))
                    {
                        continue;
                    }

                    // Kept marks are added in the order the service returned them.
                    searchResults2.Marks.Add(new LanraVia.Db.WaypointEx(waypoint, null));
                }

                result = searchResults2;
            }

            return result;
        }

        /// <summary>
        /// Copies the coordinate and the address parts field by field. District becomes Residential
        /// and Town becomes City, and any part the service leaves empty is copied as it is.
        /// </summary>
        private Address ToAddress(MapLocation a)
        {
            MapAddress address = a.Address;
            return new Address
            {
                Lat = a.Point.Position.Latitude,
                Lon = a.Point.Position.Longitude,
                Building = address.BuildingName,
                Road = address.Street,
                StreetNumber = address.StreetNumber,
                Residential = address.District,
                City = address.Town,
                Region = address.Region,
                Postcode = address.PostCode,
                Country = address.Country,
                CountryCode = address.CountryCode
            };
        }
    }
}
