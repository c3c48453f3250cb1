/*
 * Turns map items into POI sources and keeps one shared POI database view per file. Create picks
 * an online source or, for offline maps, a T4a or Qmv source over a resolved file path. On first
 * use it seeds the map's visible POI categories from the source's defaults. Qmv sources get their
 * database through GetOrCreatePoiDb, so sources over the same path share one connection and
 * ViewModel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using LanraVia.Db;
using LanraVia.Files;
using LanraVia.Qmv;

namespace LanraVia.Pois
{
	public class PoiManager
	{
		/// <summary>
		/// Cache keyed by the exact path string, so two spellings of one file get separate
		/// connections and views.
		/// </summary>
		private static Dictionary<string, ViewModel> _allPoiDbs = new Dictionary<string, ViewModel>();

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ViewModel
			GetOrCreatePoiDb(string file)
		{
			if (!_allPoiDbs.ContainsKey(file))
			{
				// The view is named after the file name without its extension and is typed as Poi
				// data.
				var db = new SQLite.SQLiteConnectionEx(file, true, false) { AutoClose = true };
				var vm = new ViewModel(db, db.DatabasePath, Path.GetFileNameWithoutExtension(file), EnumsConsts.eDatatypes.Poi);
				_allPoiDbs.Add(file, vm);
			}

			return _allPoiDbs[file];
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void MakeSurePoiSource(List<MapEx> maps)
		{
			foreach (var map in maps)
			{
				if (map.PoiSource == null)
				{
					map.PoiSource = Create((MapItem)map.Mark, null);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static IPoiSource Create(MapItem map, RenderThemeEx rendertheme = null, string realpath=null)
		{
			if (rendertheme == null || !rendertheme.IsValid)
			{
				return null;
			}


			IPoiSource poisource = null;

			if (map.IsOnlinePoiLayer)
			{
				poisource = new OnlinePoisPoiSource(map) { RenderthemeEx = rendertheme };
			}
			else if (map.IsOfflineMap)
			{
				// A non-empty realpath takes precedence over the path derived from the map's Url.
				string file = string.IsNullOrEmpty(realpath) ? Rootfolder.ToRealPath(map.Url) : realpath;
				if (string.IsNullOrEmpty(file))
				{
					return null;
				}


				if (map.IsT4a)
				{
					poisource = new T4aPoiSource(map, file) { RenderthemeEx = rendertheme };
				}
				else if (map.IsQmv)
				{
					poisource = new QmvPoiSource(map, file) { RenderthemeEx = rendertheme };
				}
			}

			if (poisource != null)
			{
				// Seeding runs only when the visible list exists but is empty and PoiGroupsVisible
				// is 1; a null list gives a null Count, which does not equal 0. If no category is
				// default-visible, the first category's key is used alone, or a single null key
				// when there are no categories.
				if (map.Vecmapsettings.VisiblePoiCategories?.Count == 0 && map.Vecmapsettings.PoiGroupsVisible == 1)
				{
					var catkeys = poisource.PoiCategories.Where(c => c.DefaultVisible).Select(c => c.Key).ToList();
					if (catkeys.Count() == 0)
					{
						catkeys = new List<string> {poisource.PoiCategories.FirstOrDefault()?.Key};
					}

					var setting = map.Vecmapsettings;
					setting.VisiblePoiCategories = catkeys;
					setting.PoiGroupsVisible = 0;
					// The changed settings are written back through the Vecmapsettings property.
					map.Vecmapsettings = setting;
				}
			}

			return poisource;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsPoi(IMark mark)
		{
			return mark is MapItem && (mark as MapItem).IsOfflinePoiLayer;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsPoi(string filename)
		{
			return Filetypes.MatchContent(filename, Subtype.Poi);
		}
	}
}
