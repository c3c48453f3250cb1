using System.Collections.Generic;
using LanraVia.Db;
using LanraVia.Portal;
using LanraVia.Qmv;

namespace LanraVia.Pois
{
	/// <summary>
	/// A source of points of interest behind a map: its categories, the keys of each POI group,
	/// the POI database and the query that reads it.
	/// </summary>
	public interface IPoiSource
	{
		RenderThemeEx RenderthemeEx { get; set; }

		Dictionary<PoiGroup, string> PoiGroupKeys { get; }

		List<Category> PoiCategories { get; }

		ViewModel Viewmodel { get; }

		object GetListIcon(string iconname);

		IMark ToWp(IMark poimark);

		void GetQueryParams(string filter, out string tablename, out string where, out string sql);
	}
}
