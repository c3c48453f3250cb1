/*
 * Fetches points of interest from an online search for each tile and category, then styles them
 * before handing them to the POI renderer. GetLevelScale picks a query size from the map item's
 * URL once and caches it. SearchPoisAsync runs a search job whose tag carries the tile key and
 * category icon back with the results. StorePoiMarks restyles each result with a nonzero
 * coordinate and passes the whole list on.
 */
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Portal;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace SylaNor.Maps.Source
{
	public class OnlinePoisLayer : PoisLayer
	{
		private double _querySizeDegree;

		public OnlinePoisLayer()
		{
		}

		protected override double GetLevelScale(int nPois)
		{
			// Zero means not yet computed, so the URL test runs only on the first call; nPois is
			// never used.
			if (_querySizeDegree != 0)
				return _querySizeDegree;

			if (_mapItem.Url.ContainsCaseInvariant(LanraVia.Portal.GC.gs_urlbase))
				_querySizeDegree = 1;
			else if (_mapItem.Url.ContainsCaseInvariant("recreation.gov"))
				_querySizeDegree = 45;
			else
				_querySizeDegree = 10;
			return _querySizeDegree;
		}

		protected override async Task<SearchResults> SearchPoisAsync(LocationArea tile1, string tilekey, int zoomlevel, Category cat)
		{
			// If Source does not parse, w keeps the enum's default value and the search still runs
			// with it.
			Enum.TryParse(_mapItem.Source, out eSearchWhere w);
			SearchJob job = null;
			job = new SearchJob(w)
			{
				PointsInArea = tile1,
				MaxResults = 0,
				Key = cat.Key,
				Tag = new Tuple<string,string>(tilekey, cat.Icon)
			};
			var res = await MultiSearch.AsyncSearchJob(job);
			// The results carry the job's tag so the caller can match them to their tile and icon.
			res.Tag = job.Tag;
			return res;
		}

		protected override void StorePoiMarks(IEnumerable<PoiMark> pois, Category cat, int catIdx)
		{
			var list = pois.ToList();

			list.ForEach(poi =>
			{
				// Marks at exactly 0,0 are left unstyled but are still passed to the renderer.
				if (poi.Lat != 0 || poi.Lon != 0)
				{
					IMarkStyle poi_ = poi;
					string sym = poi_.Symbol ?? "";

					if (sym.Contains("data:image/"))
						poi_.Symbol = _renderThemeEx.MapsforgeLoadImageBase64(sym);

					// With no usable symbol, the category icon is used, converted the same way if
					// it is a data URI.
					if (string.IsNullOrEmpty(poi_.Symbol))
					{
						poi_.Symbol = cat.Icon;

						if (poi_.Symbol != null && poi_.Symbol.Contains("data:image/"))
							poi_.Symbol = _renderThemeEx.MapsforgeLoadImageBase64(poi_.Symbol);
					}

					// With IconFactor 1.5, Size1 becomes 195.
					poi_.Size1 = (int)(130f * _vmapSettings.IconFactor);
					poi_.Size2 = (int)(100f * _vmapSettings.FontFactor);

					poi_.Flagstyle = 3;
					if (poi.Id != 0)
						poi.Id = 0;
				}
			});

			_poisRenderer.AddPois(list, cat.Key);
		}
	}
}
