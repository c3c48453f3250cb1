using System;
using System.Collections.Generic;
using System.Linq;
using LanraVia.Portal;

namespace LanraVia.Search
{
	/// <summary>
	/// What to search for, where, and with which filters; with the presets the search screens
	/// offer.
	/// </summary>
	public class SearchParameter
	{
		[Flags]
		public enum eWhat
		{
			None = 0,
			Waypoints = 1,
			Routes = 2,
			Tracks = 4,
			Maps = 8,
			Tables = 16,
			Dbs = 32,
			Drawings = 64,
			Photos = 128,
			Projects = 256,
			Coordinates = 512,
			PlaceOrAddress = 1024,
			Tours = 2048,
			Pois = 4096,
			QmvCommercials = 8192,
			QmvTours = 16384,
			WikiPois = 32768,
			/// <summary>The marks kept in the databases.</summary>
			Content = Waypoints | Routes | Tracks | Maps | Drawings | Photos | Projects,
			/// <summary>The marks of the databases, or a coordinate.</summary>
			SmartSearch = Content | Coordinates,
			/// <summary>Places, addresses and POIs of the portals, or a coordinate.</summary>
			PlacesSmartSearch = Coordinates | PlaceOrAddress | Pois
		}

		[Flags]
		public enum eWhere
		{
			None = 0,
			DbCurrent = 1,
			TableCurrent = 2,
			QmvCurrent = 4,
			OpenedFile = 8,
			ActiveFile = 16,
			ActiveFolder = 32,
			AllFolders = 64,
			ActiveConnection = 128,
			Network = 256,
			NetPlan = 512,
			Itinero = 1024,
			Mapsforge = 2048,
			OnlineAddress = 4096,
			OnlinePoi = 8192,
			Coordinates = 16384,
			Mapdetail = 32768,
			Projects = 65536,
			Databases = OpenedFile | ActiveFile | ActiveFolder | AllFolders | ActiveConnection,
			Everywhere = Databases | QmvCurrent | OnlineAddress | OnlinePoi | Coordinates
		}

		[Flags]
		public enum eFilter
		{
			None = 0,
			Name = 1,
			Info = 2,
			Ways = 4,
			NoOnlineMaps = 8,
			MapDetail = 16,
			MyLocation = 32,
			Cursor = 64,
			DeletedObjects = 128,
			MultiAddressCommaSep = 256,
			Poi = 512,
			Address = 1024,
			Routes = 2048,
			FastLoad = 4096,
			DeletedItems = DeletedObjects
		}

		public enum eResultColumns
		{
			Name,
			Info,
			Location,
			Distance,
			Scale,
			Source,
			DateDeleted
		}

		public enum eSearchResult
		{
			Ok,
			NoResults,
			InsufficentParameter,
			Cancelled
		}

		public eWhat What { get; set; }
		public eWhere Where { get; set; }
		public eFilter Filter { get; set; }
		public Category Category { get; set; }
		public Category Category2 { get; set; }
		public int RadiusMeter { get; set; }
		public string TextToSearch { get; set; } = "";
		public string PortalUser { get; set; } = "";
		public SearchParameter SecondTry { get; set; }
		[Newtonsoft.Json.JsonProperty(ObjectCreationHandling = Newtonsoft.Json.ObjectCreationHandling.Replace)]
		public List<eResultColumns> ResultColumns { get; set; } = new List<eResultColumns> { eResultColumns.Name, eResultColumns.Info, eResultColumns.Distance, eResultColumns.Source };

		/// <summary>Text that tells the user what the search is for (the title of its dialog).</summary>
		public string Hint { get; set; }

		/// <summary>True when the search starts as soon as its screen opens.</summary>
		public bool AutoRun { get; set; }

		/// <summary>The mark to select among the results.</summary>
		public Db.IMarkEx SelectInResults { get; set; }

		/// <summary>The result column that takes the free width; -1 for none.</summary>
		public int FillColumn { get; set; } = -1;

		/// <summary>What the user may pick from, and whether the pickers and the text box are shown.</summary>
		[Newtonsoft.Json.JsonProperty(ObjectCreationHandling = Newtonsoft.Json.ObjectCreationHandling.Replace)]
		public List<eWhat> WhatPickerOptions { get; set; } = new List<eWhat>((eWhat[])Enum.GetValues(typeof(eWhat)));
		public bool WhatPickerOptionsVisible { get; set; } = true;
		[Newtonsoft.Json.JsonProperty(ObjectCreationHandling = Newtonsoft.Json.ObjectCreationHandling.Replace)]
		public List<eWhere> WherePickerOptions { get; set; } = new List<eWhere>((eWhere[])Enum.GetValues(typeof(eWhere)));
		public bool WherePickerOptionsVisible { get; set; } = true;
		[Newtonsoft.Json.JsonProperty(ObjectCreationHandling = Newtonsoft.Json.ObjectCreationHandling.Replace)]
		public List<eFilter> FilterPickerOptions { get; set; } = new List<eFilter>((eFilter[])Enum.GetValues(typeof(eFilter)));
		public bool FilterPickerOptionsVisible { get; set; } = true;
		public bool TextToSearchVisible { get; set; } = true;

		/// <summary>
		/// True when the marks of the databases are searched.
		/// </summary>
		public bool IsLocalMarks => (What & eWhat.Content) != 0 || What.HasFlag(eWhat.Tables) || What.HasFlag(eWhat.Dbs);

		/// <summary>
		/// The online portals that the given places ask.
		/// </summary>
		public static List<eSearchWhere> GetSearchWhichPortal(eWhere where)
		{
			var portals = new List<eSearchWhere>();
			if (where.HasFlag(eWhere.OnlineAddress))
				portals.Add(eSearchWhere.Nominatim);
			if (where.HasFlag(eWhere.OnlinePoi))
				portals.Add(eSearchWhere.OsmOverpass);
			return portals;
		}

		/// <summary>
		/// The places a search for the given kind can look in: the databases and projects for the
		/// marks of the databases, the portals and maps for places, the portals for tours.
		/// </summary>
		public static List<eWhere> GetWhere(eWhat what)
		{
			var places = new List<eWhere>();
			if ((what & (eWhat.Content | eWhat.Tables | eWhat.Dbs)) != 0)
				places.AddRange(new[] { eWhere.Databases, eWhere.DbCurrent, eWhere.TableCurrent, eWhere.Projects });
			if ((what & (eWhat.PlaceOrAddress | eWhat.Pois | eWhat.WikiPois)) != 0)
				places.AddRange(new[] { eWhere.OnlineAddress, eWhere.OnlinePoi, eWhere.Mapdetail, eWhere.QmvCurrent, eWhere.Mapsforge });
			if ((what & (eWhat.Tours | eWhat.QmvTours)) != 0 && !places.Contains(eWhere.OnlineAddress))
				places.Add(eWhere.OnlineAddress);
			if (what.HasFlag(eWhat.Coordinates))
				places.Add(eWhere.Coordinates);
			return places;
		}

		/// <summary>
		/// The filters a search for the given kind offers: name, info and deleted marks for the
		/// marks of the databases; name, POIs, addresses and the search area for places.
		/// </summary>
		public static List<eFilter> GetFilter(eWhat what)
		{
			var filters = new List<eFilter>();
			if ((what & (eWhat.Content | eWhat.Tables | eWhat.Dbs)) != 0)
				filters.AddRange(new[] { eFilter.Name, eFilter.Info, eFilter.DeletedItems });
			if ((what & (eWhat.PlaceOrAddress | eWhat.Pois | eWhat.WikiPois | eWhat.Tours | eWhat.QmvTours)) != 0)
				filters.AddRange(new[] { eFilter.Name, eFilter.Poi, eFilter.Address, eFilter.MapDetail, eFilter.MyLocation, eFilter.Cursor, eFilter.Routes, eFilter.FastLoad }.Where(f => !filters.Contains(f)));
			return filters;
		}

		/// <summary>
		/// The portal that the given places ask and that offers categories to search in; null where
		/// there is none.
		/// </summary>
		public static IOnlinePortal GetIOnlinePortal(eWhere where)
		{
			foreach (var portal in GetSearchWhichPortal(where))
			{
				var server = MultiSearch.CreateServer(new SearchJob(portal));
				if (server?.Categories != null)
					return server;
			}
			return null;
		}

		public static SearchParameter PlacesSmartSearch => new SearchParameter { What = eWhat.PlacesSmartSearch, Where = eWhere.OnlineAddress | eWhere.OnlinePoi | eWhere.Coordinates, Filter = eFilter.Name };

		public static SearchParameter MyDataSmartSearch => new SearchParameter { What = eWhat.SmartSearch, Where = eWhere.Databases, Filter = eFilter.Name | eFilter.Info };

		public static SearchParameter DeletedItems => new SearchParameter { What = eWhat.Content, Where = eWhere.Databases, Filter = eFilter.DeletedObjects, ResultColumns = new List<eResultColumns> { eResultColumns.Name, eResultColumns.Info, eResultColumns.DateDeleted, eResultColumns.Source } };

		public static SearchParameter Tours => new SearchParameter { What = eWhat.Tours, Where = eWhere.OnlineAddress, Filter = eFilter.Name };

		public static SearchParameter ZenteVia => new SearchParameter { What = eWhat.PlacesSmartSearch, Where = eWhere.Mapdetail, Filter = eFilter.Name | eFilter.Poi | eFilter.Address };
	}
}
