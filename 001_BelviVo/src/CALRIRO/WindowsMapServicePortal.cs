/*
 * Searches for places through the Windows.Services.Maps location finder and converts the answers
 * into the program's search results. Search takes one of two paths: a center with no phrase asks
 * for the address at that point, and any other job runs a text search. A text search turns each
 * found location into a waypoint and drops any that lie 1,000,000 m or more from a valid center. A
 * failed lookup comes back as an empty result whose ErrorMessage holds the status name. eaF hands
 * out one shared instance and sets the service token each time it is called.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.Devices.Geolocation;
using Windows.Services.Maps;

using LanraVia.Portal;
using LanraVia.Geo;
using LanraVia.Model;
using LanraVia.Db;

namespace CALRIRO
{
  /// <summary>
  /// Windows maps search portal
  /// </summary>
  public class WindowsMapServicePortal
    : IOnlinePortal
    {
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
        return "Map.bing.com";
        }
      } // Description


    private static WindowsMapServicePortal instance = null;
    /// <summary>
    /// Assigns the token on every call, even when the instance already exists, and creates the
    /// instance only on the first call.
    /// </summary>
    public static WindowsMapServicePortal eaF()
      {
      MapService.ServiceToken = "your-service-token-goes-here";

      if(instance == null)
        instance = new WindowsMapServicePortal();

      return instance;
      } // eaF


    public WindowsMapServicePortal()
      {
      } // WindowsMapServicePortal


    /// <summary>
    /// With a valid Center and a null or empty Phrase the job goes to FindAddressesNear. With a
    /// Phrase such as "cafe", or with no valid Center, it goes to the text search.
    /// </summary>
    async Task<SearchResults> IOnlinePortal.Search(SearchJob thissearch)
      {
      if(thissearch.Center != null && thissearch.Center.IsOk && string.IsNullOrEmpty(thissearch.Phrase))
        return await FindAddressesNear(thissearch);

      return await MapLocationFinderSearch(thissearch);
      } // Search


    private async Task<SearchResults> MapLocationFinderSearch(SearchJob thissearch)
      {
      // The center is passed as the reference point only when it is valid; otherwise null is
      // passed.
      MapLocationFinderResult res =  await MapLocationFinder.FindLocationsAsync(
        thissearch.Phrase, 
        thissearch.Center == null || !thissearch.Center.IsOk ? null : QLj.caq(thissearch.Center), (uint)thissearch.MaxResults);

      if(res.Status != MapLocationFinderStatus.Success)
        return new SearchResults()
          {
          ErrorMessage = res.Status.ToString(),
          };

      var results = new SearchResults();

      using(var it = res.Locations.GetEnumerator())
        while(it.MoveNext())
          {
          var loc = it.Current;
          Waypoint wp = new()
            {
            Lat = loc.Point.Position.Latitude,
            Lon = loc.Point.Position.Longitude,
            Info = loc.Address.FormattedAddress,
            Name = loc.DisplayName,
            };

          // Without a valid center the distance is 0, so no result is filtered.
          var dist = thissearch.Center == null || !thissearch.Center.IsOk ? 0 : Calculations.CalcDistanceMeter(thissearch.Center, wp.Coordinate);

          // For example, a hit 1,200 km away gives 1,200,000 m and is skipped, while one at
          // 999,999 m is kept.
          if(dist >= 1000000)
            continue;  // 1000km

          results.Marks.Add(new WaypointEx(wp, null));
          }

      return results;
      } // MapLocationFinderSearch


    private async Task<SearchResults> FindAddressesNear(SearchJob thissearch)
      {
      BasicGeoposition pos = new();

      pos.Latitude = thissearch.Center.Latitude;
      pos.Longitude = thissearch.Center.Longitude;

      MapLocationFinderResult res = 
        await MapLocationFinder.FindLocationsAtAsync(
          new Geopoint(pos));

      if(res.Status != MapLocationFinderStatus.Success)
        {
        return new SearchResults()
          {
          ErrorMessage = res.Status.ToString(),
          };
        }

      SearchResults results = new();

      // Only the first location is used; with no locations, Address keeps the value it was given
      // at construction.
      if(res.Locations.Count > 0)
        results.Address = MakeAddress(res.Locations[0]);

      return results;
      } // FindAddressesNear


    /// <summary>
    /// District maps to Residential and Town maps to City; the other fields map by their matching
    /// meaning.
    /// </summary>
    Address MakeAddress(MapLocation loc)
      {
      MapAddress ma = loc.Address;

      Address addr = new()
        {
        Lat = loc.Point.Position.Latitude,
        Lon = loc.Point.Position.Longitude,
        Building = ma.BuildingName,
        Road = ma.Street,
        StreetNumber = ma.StreetNumber,
        Residential = ma.District,
        City = ma.Town,
        Region = ma.Region,
        Postcode = ma.PostCode,
        Country = ma.Country,
        CountryCode = ma.CountryCode,
        };

      return addr;
      } // MakeAddress
    } // WindowsMapServicePortal
  } // CALRIRO
