/*
 * Fetches traffic warnings for the highways a route uses and turns them into map marks near that
 * route. Search loads the road list once and caches it, then matches those names against the
 * route's waypoint info texts. It downloads the warning feed for each matched road and parses it
 * into waypoints, skipping warnings that started 8 or more hours ago. Finally it keeps only the
 * marks whose closest track point is under 1000 away.
 */
using Newtonsoft.Json;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

/*
	Feed:	https://verkehr.autobahn.de/o/autobahn/A30/services/warning
 */
namespace LanraVia.Portal.Traffic;

public class AutobahnDe : IOnlinePortal
{
	#region Types

	public class RootobjectRoads
	{
		public string[] roads { get; set; }
	}

	public class RootobjectStau
	{
		public Warning[] warning { get; set; }
	}

	public class Warning
	{
		public string extent { get; set; }
		public string identifier { get; set; }
		public object[] routeRecommendation { get; set; }
		public coordinate coordinate { get; set; }
		public object[] footer { get; set; } 
		public string icon { get; set; }
		public string isBlocked { get; set; }
		public string[] description { get; set; }
		public string title { get; set; }
		public string point { get; set; }
		public string display_type { get; set; }
		public object[] lorryParkingFeatureIcons { get; set; }
		public bool future { get; set; }
		public string subtitle { get; set; }
		public DateTime startTimestamp { get; set; }

		/// <summary>
		/// Joins the non-empty description lines, dropping those that start with "Von heute" or
		/// "Von morgen". Lines starting with "Zur" are held back, and only the last of them is
		/// appended at the end. Example: ["Zur A", "Stau", "Zur B"] gives "Stau" followed by "Zur
		/// B".
		/// </summary>
		internal string Description
		{
			get
			{
				var x = "";
				var last = "";
				foreach (var e in description)
				{
					if (string.IsNullOrEmpty(e)) continue;
					if (e.StartsWithCaseInvariant("Von heute") || e.StartsWithCaseInvariant("Von morgen")) continue;
					if (e.StartsWithCaseInvariant("Zur"))
					{ last = e;	continue; }
					HelperX.AddLine(ref x, e);
				}
				HelperX.AddLine(ref x, last);
				return x;
			}
		}
	}


	public class coordinate
	{
		public double lat { get; set; }

		/// <summary>
		/// The feed names this field "long", which is a C# keyword, so it is mapped explicitly.
		/// </summary>
		[JsonProperty("long")]
		public double lon { get; set; }
	}
	#endregion
	#region Members

	string _url;
	string _urlList;
	/// <summary>
	/// Stays null until GetList succeeds, so a failed download makes the next Search try again.
	/// </summary>
	List<string> _allRoads;

	#endregion
	#region Properties

	public string Description => throw new NotImplementedException();
	public List<Category> Categories => throw new NotImplementedException();
	public List<Category> Categories2 => throw new NotImplementedException();
	public string Label2 => throw new NotImplementedException();
	#endregion
	#region Methods

	public AutobahnDe()
	{
		// {0} is filled with a road name from the road list.
		_url = "https://verkehr.autobahn.de/o/autobahn/{0}/services/warning";
		_urlList = "https://verkehr.autobahn.de/o/autobahn/";
	}

	async Task GetList()
	{
		// A failed download leaves _allRoads unchanged.
		var ret = await HelperWeb.DownloadAsyncResult(Uri.EscapeUriString(_urlList), HelperWeb.eWhat.text);
		if (ret.IsOk)
		{
			var result = JsonConvert.DeserializeObject<RootobjectRoads>(ret.ResultAsString, new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.None, NullValueHandling = NullValueHandling.Ignore });
			_allRoads = result.roads.ToList();
		}
	}

	public async Task<SearchResults> Search(SearchJob search)
	{
		if (_allRoads == null)
			await GetList();

		var route = search.Tag as RouteEx;
		var route2 = search.Center;

		var highways = GetHighways(route);
		var sr = new SearchResults();
		// With no matched roads there is nothing to download, so an error result is returned.
		if (highways?.Count == 0) return new SearchResults { ErrorMessage = AppResources.NoHighways };

		foreach (var highway in highways)
		{
			// One request is made per road. The first failed download ends the search and drops
			// marks already collected.
			var ret = await HelperWeb.DownloadAsyncResult(Uri.EscapeUriString(string.Format(_url, highway)), HelperWeb.eWhat.text);
			if (!ret.IsOk)
            {
                return new SearchResults { ErrorMessage = ret.ErrorMessage };
            }

			var module = await ParseResult(ret.ResultAsString);
			sr.Join(module);
		}
		var readyList = new List<IMarkEx>();
		foreach (var m in sr.Marks)
		{
			var distance = 0d;
			// If the route has no track, distance stays 0 and every mark is kept.
			route.Track?.ClosestPoint((m.Mark as IMarkPoint).Coordinate, out distance, out var p);
			if (distance < 1000) 
				readyList.Add(m);
		}
		sr.Marks = readyList;

		return sr;
	}

	List<string> GetHighways(RouteEx route)
	{
		// Builds a comma-wrapped list so whole names match. Example: infos "a 7" and "B1" give
		// ",A7,B1,". Road "A7" matches, but "A70" would not.
		var x = "," + string.Join(",", route.RWPs.Select(r => r.Info)).ToUpper().Replace("A ", "A") + ",";
		var list = new List<string>();
		foreach (var r in _allRoads ?? new List<string>())
		{
			if (x.Contains("," + r + ",")) list.Add(r);
		}
		return list;
	}

	async Task<SearchResults> ParseResult(string json)
	{
		var ret = new SearchResults();
		try
		{
			var result = JsonConvert.DeserializeObject<RootobjectStau>(json, new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.None, NullValueHandling = NullValueHandling.Ignore });
			foreach (var item in result.warning)
			{
				// Example: a warning that started 9 hours ago is skipped, while one from 7 hours
				// ago is kept.
				if ((DateTime.Now - item.startTimestamp).TotalHours >= 8) continue;
				var wp = new Waypoint
				{
					Lat = item.coordinate.lat,
					Lon = item.coordinate.lon,
					Name = item.title,
					Info = item.Description,
					Datetime = item.startTimestamp.ToUniversalTime(),
					Size1 = 150,
					Flagstyle = 1,
					Symbol = item.Description.ContainsCaseInvariant("gesperr") ? "Ambulance" : "Construction Zone"
				};
				ret.Marks.Add(new WaypointEx(wp, null));
			}

		}
		catch (Exception ex)
		{
			// Marks added before the exception stay in the result next to the error message.
			ret.ErrorMessage = HelperX.CreateExeptionMessage(ex);
		}
		return ret;
	}
	#endregion
}
