/*
 * Adapts the Windows map location finder to the portal search interface. A search with a usable
 * center and an empty phrase becomes a reverse geocode of that center into one Address; any other
 * search geocodes the phrase into waypoint marks. GetInstance sets the map service token on each
 * call and lazily creates one shared instance. When the finder fails, the result carries the
 * status name in ErrorMessage.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;

//Portal
using LanraVia.Portal;
using LanraVia.Geo;
using LanraVia.Db;

//W10
using Windows.Services.Maps;
using Windows.Devices.Geolocation;
using System.Runtime.CompilerServices;

namespace Wj
{
	public class WindowsMapsPortal : IOnlinePortal{
		#region Public Properties
		//Desription
		public string Description {
			// The text comes from hHR.fIHj with a fixed number.
			get { return (string)hHR.fIHj(225172); }
		}//Desription

		//Categoies
		public List<Category> Categories {
			// Callers get null here, not an empty list.
			get { return null; }
		}//Categoies
		#endregion

		#region Public Methods
		public static WindowsMapsPortal GetInstance() {
			// The token is assigned on every call, even when the instance already exists.
			MapService.ServiceToken = (string)hHR.fIHj(180586);
			if(instance == null) {
				instance = new WindowsMapsPortal();
			}
			return instance;
		}
		//init
		public WindowsMapsPortal() {
		}
		#endregion

		#region Public iface Methods
		async Task<SearchResults> IOnlinePortal.Search(SearchJob thissearch)
		{
			// A reverse geocode needs all three conditions. A valid center with the phrase "cafe"
			// goes to FindLocations, where the center only biases the search.
			if((thissearch.Center != null) && thissearch.Center.IsOk && string.IsNullOrEmpty(thissearch.Phrase)) {
				return await ReverseGeocode(thissearch);
			}//----------
			return await FindLocations(thissearch);
		}
		#endregion

		#region Private Methods
		async Task<SearchResults> FindLocations(SearchJob thissearch) {
			SearchResults results;
			string query = thissearch.Phrase;
			Geopoint center = null;
			if(thissearch.Center != null && thissearch.Center.IsOk) {
				// The center is converted by dgy.bMQ and cast. With no usable center it stays
				// null, so the finder runs without a reference point.
				center = (Geopoint)dgy.bMQ(thissearch.Center);
			}
			var locationTask = MapLocationFinder.FindLocationsAsync(query, center, (uint)thissearch.MaxResults);
			var result = await locationTask;
			if(result.Status != MapLocationFinderStatus.Success)
			{
				// On failure the status enum name becomes the message and no marks are added.
				results = new SearchResults() { ErrorMessage = result.Status.ToString() };//----conversion
				return results;
			}
			results = new SearchResults();
			foreach(MapLocation loc in result.Locations) {
				Waypoint wp = new Waypoint();
				wp.Lat = loc.Point.Position.Latitude;//---lat
				wp.Lon = loc.Point.Position.Longitude;//---Lon
				wp.Info = loc.Address.FormattedAddress;//--address to info
				wp.Name = loc.DisplayName;
				// Distance stays 0 without a usable center, so every location is kept.
				double distance = 0.0;
				if(thissearch.Center != null && thissearch.Center.IsOk) {
					distance = LanraVia.Geo.Calculations.CalcDistanceMeter(thissearch.Center, wp.Coordinate);
				}//----------
				// With a center, results 1,000 km or farther are dropped: 999 km is kept, 1,200 km
				// is not.
				if(distance < 1000000.0) {
					results.Marks.Add(new WaypointEx(wp, null));
				}//-----1000000
			}//locations
			return results;
		}

		async Task<SearchResults> ReverseGeocode(SearchJob thissearch)
		{
			BasicGeoposition basicGeo = new BasicGeoposition();
			basicGeo.Latitude = thissearch.Center.Latitude;
			basicGeo.Longitude = thissearch.Center.Longitude;
			var locationFindTask = MapLocationFinder.FindLocationsAtAsync(new Geopoint(basicGeo));
			MapLocationFinderResult result = await locationFindTask;
			SearchResults results = new SearchResults();
			if(result.Status != MapLocationFinderStatus.Success)
			{
				results = new SearchResults() { ErrorMessage = result.Status.ToString() };
			}//---------
			else if(result.Locations.Count > 0)
			{
				results.Address = ToAddress(result.Locations[0]);
			}//------------
			return results;
		}//ReverseGeocode

		//adress info lcoation
		Address ToAddress(MapLocation pl) {
			// District maps to Residential and Town maps to City.
			Address adress = new Address();
			adress.Lat = pl.Point.Position.Latitude;
			adress.Lon = pl.Point.Position.Longitude;//--------------
			adress.Building = pl.Address.BuildingName;
			adress.Road = pl.Address.Street;
			adress.StreetNumber = pl.Address.StreetNumber;
			adress.Residential = pl.Address.District;
			adress.City = pl.Address.Town;
			adress.Region = pl.Address.Region;
			adress.Postcode = pl.Address.PostCode;
			adress.Country = pl.Address.Country;
			adress.CountryCode = pl.Address.CountryCode;
			return adress;//------------------
		}//adress info lcoation
		#endregion

		#region Private Stuff
		/// <summary>
		/// Shared by every GetInstance call.
		/// </summary>
		private static WindowsMapsPortal instance;
		#endregion

		
	}//-----WindowsMapsPortal
}//----------~Wj---
