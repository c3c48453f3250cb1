/*
 * Lists the PoiGroup values offered for selection, turns them into localized display strings in
 * the same order, and parses a group name back into its value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanraVia.Localization;
using LanraVia.Qmv;

namespace LanraVia.Qmv
{
	public class Pois
	{

		#region POI choosen

		public class CurrentlyVisiblePois
		{
			/// <summary>
			/// A null set and an empty set both mean no filter.
			/// </summary>
			public bool HasPoiFilter { get { return (StyleIdsFilter != null ? StyleIdsFilter.Count > 0 : false); } }
			public HashSet<int> StyleIdsFilter { get; set; }
			public float QueryZoom { get; set; }
			public float DisplayZoom { get; set; }
		}
		#endregion

		#region Learn all Tags In Mvm File

		/// <summary>
		/// Used to categorize POIs (delayed)
		/// </summary>
		public static List<PoiGroup> GetForSelection(bool including_all)
		{
			// Starts from every PoiGroup value in declaration order; None is always removed, and
			// All is removed unless including_all is true.
			var res = new List<PoiGroup>(((PoiGroup[])Enum.GetValues(typeof(PoiGroup))));
			res.Remove(PoiGroup.None);
			if (!including_all)
			{
				res.Remove(PoiGroup.All);
			}

			return res;
		}

		public static List<string> GetForSelectionString(List<PoiGroup> poigroups)
		{
			var res = new List<string>();
			foreach (var pg in poigroups)
			{
				res.Add(LocalizedStrings.LocalizeEnum(pg));
			}
			return res;
		}

		public static PoiGroup Parse(string poigroup)
		{
			PoiGroup result;
			if (Enum.TryParse<PoiGroup>(poigroup, out result))
			{
				return result;
			}
			// A null or unrecognised name falls back to None. A numeric string is accepted by
			// Enum.TryParse even when no named value matches it.
			return PoiGroup.None;
		}
		#endregion
	}
}
