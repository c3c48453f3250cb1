/*
 * Wraps a map item as a mark extension, exposing its area, center start point, display name and
 * legend lookup. Save writes the mark back through the view model only when one is set, the
 * category id is nonzero and the map is not internal. POI category visibility is read from the
 * map's vector map settings, and each change to it triggers a save.
 */
using LanraVia.Files;
using LanraVia.Geo;
using LanraVia.Maps;
using LanraVia.Portal;
using LanraVia.Pois;
using LanraVia.Qmv;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace LanraVia.Db
{
	public class MapEx : IMarkEx, IComparable
	{
		public IMark Mark { get; set; }

		public ViewModel Viewmodel { get; set; }

		public bool IsReadOnly => Viewmodel?.IsReadOnly ?? false;

		public EnumsConsts.eDatatypes Datatype => EnumsConsts.eDatatypes.Map;

		public Segments Track { get => new Segments(); set { } }

		public LocationArea BoundingBox
		{
			get
			{
				// The map's area at index 0; Startpoint takes its center.
				return (Mark as MapItem).Area(0);
			}
		}

		public Coordinate Startpoint
		{
			get { return BoundingBox.Center; }
		}

		public VectorMap VectorMap { get; set; }

		public bool Hidden { get; set; }

		public string Name2 { get; set; }

		public bool NeedRecalc { get; set; }

		public long ID { get; set; }

		public MapEx(MapItem map, ViewModel viewmodel = null)
		{
			Viewmodel = viewmodel;
			Mark = map;
		}

		public async Task Save(bool full_save)
		{
			// With no view model to save through, or a category id of zero, nothing is written.
			if (Viewmodel != null && Mark.IdCat != 0)
            {
				if (!(Mark as MapItem).IsInternalMap)
				{
					(Mark as MapItem).RefrehCaliXml();
                    Viewmodel.SaveMark(Mark);
				}
            }
		}

		public LocationVector Vector { get; set; }

		public void SetVectorStart(Coordinate coo)
		{
			Vector = new LocationVector(null, null);
		}

		public bool AddRatingToString { get; set; } = false;

		public override string ToString()
		{
			return ((this.AddRatingToString && Mark.Rating > 0) ? Ratings.RatingToString(Mark.Rating) + "\u2003" : "") + Mark.Name;
		}

		public int CompareTo(object obj)
		{
			// Orders by mark name, so obj must be a MapEx.
			return this.Mark.Name.CompareTo((obj as MapEx).Mark.Name);
		}

		public IMarkEx Clone => new MapEx(Mark.Clone as MapItem, Viewmodel);

		public MouseHit MouseHit
		{
			get; set;
		}

		public bool ShowCalpoints { get; set; } = false;

		/// <summary>
		/// True when GetLegend yields a non-empty local path or URL.
		/// </summary>
		public bool HasLegend { get => !string.IsNullOrEmpty(GetLegend(out string proposedname, out bool iswiki)); }

		public string GetLegend(out string proposedname, out bool iswiki)
		{
			proposedname = "";
			iswiki = false;
			var mymap = Mark as MapItem;
			if (mymap.IsOfflineMap)
			{
				try
				{
					if (string.IsNullOrEmpty(mymap.UrlLocal))
					{
						return null;
					}

					var zipdir = System.IO.Path.GetDirectoryName(mymap.UrlLocal);
					zipdir = Rootfolder.ToRealPath(zipdir);
					var proposedfile = System.IO.Path.GetFileName(mymap.Url) + ".legend.html";
					proposedname = System.IO.Path.Combine(zipdir, proposedfile);
					if (System.IO.File.Exists(proposedname))
					{
						return proposedname;
					}

					var proposedfile2 = System.IO.Path.Combine(zipdir, "legend.html");
					if (System.IO.File.Exists(proposedfile2))
					{
						return proposedfile2;
					}
				}
				catch (Exception) { }
			}
			else
			{
				var proposed_url = string.Empty;
				// Other maps match the name to a fixed web legend page, and iswiki is set only on
				// a match. An unknown name returns an empty string, not null.
				switch (Mark.Name)
				{
					case "Tracestrack":
						proposed_url = "https://wiki.tracestrack.com/index.php/Map_Legend/en";
						break;
					case "LAND":
						proposed_url = "https://ehk-sport.de/kartensignaturen_de.php";
						break;
					case "Mtbmap.cz":
					case "Journeys Unlimited Maps":
						proposed_url = "https://www.journeysunlimited.ca/more-legend.html";
						break;
				}
				iswiki = !string.IsNullOrEmpty(proposed_url);
				return proposed_url;
			}
			return null;
		}

		public IAllDatatabases AllMyDbs { get; set; }

		public IPoiSource PoiSource { get; set; }

		public List<Category> VisiblePoiCategories
		{
			get
			{
				var list = PoiSource?.PoiCategories?.Where(c => GetCatVisible(c))?.ToList() ?? new List<Category>();
				// When the "All" category is visible, it is returned alone.
				var allcats = list.Find(c => c.Key == PoiGroup.All.ToString());
				if (allcats != null)
				{
					return new List<Category> { allcats };
				}
				return list;
			}
		}

		public bool GetCatVisible(Category cat)
		{
			// IsQVWP categories count as visible whatever the settings hold.
			return cat.IsQVWP || (Mark as MapItem).Vecmapsettings.VisiblePoiCategories.Contains(cat.Key);
		}

		public async void SetCatVisible(Category cat, bool visible)
		{
			var vsettings = (Mark as MapItem).Vecmapsettings;
            if (visible && !vsettings.VisiblePoiCategories.Contains(cat.Key))
            {
                vsettings.VisiblePoiCategories.Add(cat.Key);
            }
            else if (!visible && vsettings.VisiblePoiCategories.Contains(cat.Key))
			{
				vsettings.VisiblePoiCategories.Remove(cat.Key);
			}
			(Mark as MapItem).Vecmapsettings = vsettings;
			// Saves without full_save. Being async void, callers cannot await the save or catch
			// its exceptions.
			await Save(false);
		}
	}
}
