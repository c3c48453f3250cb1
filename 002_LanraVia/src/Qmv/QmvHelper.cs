/*
 * Converts POIs and lines from a vector map into Waypoint and RouteWaypoint objects and derives
 * display names from item labels. A label is a set of newline-separated entries, either
 * "key=value" or plain text. BuildNameFromLabel joins their values. GetLabelK picks the
 * "key:value" entries that match a key. When the label gives no name, the POI conversion falls
 * back to a name built from its Info tags, and with a render theme it uses the theme's POI icon as
 * the symbol.
 */
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Localization;

namespace LanraVia.Qmv
{
	public static class QmvHelper
	{
		#region Poi
		/// <summary>
		/// The id comes from the caller. Double coordinates and altitude are narrowed to float.
		/// </summary>
		public static Qmv.Poi ToPoi(this Waypoint wp, long id)
		{
			return new Qmv.Poi()
			{
				Id = id,		// array index for in app use
				Label = wp.Name,
				Info = wp.Info,
				Lat = (float)wp.Lat,
				Lon = (float)wp.Lon,
				Alt = (float)wp.Alt,
				Symbol = wp.Symbol
			};
		}

		public static Waypoint ToWP(this Poi poi, string url_moreinfo, RenderThemeEx rendertheme = null) 
		{
			var wp = new Waypoint() 
			{
				Name = BuildNameFromLabel(poi, ""), 
				Info = new TagsList(poi.Info).ToInfo(url_moreinfo),
				Lat = poi.Lat, 
				Lon = poi.Lon, 
				Alt = poi.Alt,
				Symbol = poi.Symbol
			};
			// Passing "" as the default above lets this test detect a missing label and fall back
			// to the Info tags.
			if (wp.Name == "")
			{
				wp.Name = BuildNameFromTags(poi, poi.Info);
			}
			if (rendertheme != null)
			{
				// With a theme, the POI's own symbol is always overwritten, even by an empty icon
				// string; Flagstyle and Size1 are set only when the icon string is not empty.
				wp.Symbol = Extensions.ArrayToBase64String(rendertheme.GetStyleIconPoi(poi));
				if (!string.IsNullOrEmpty(wp.Symbol))
				{
					wp.Flagstyle = 1;
					wp.Size1 = 100;
				}
			}
			return wp;
		}

		public static RouteWaypoint ToRWP(this Poi poi, string url_moreinfo, RenderThemeEx rendertheme = null) 
		{
			var wp = ToWP(poi, url_moreinfo, rendertheme);
			return wp.ToRwp;
		}

		#endregion
		#region Line

		public static Waypoint ToWP(this Line line, string taglist, string url_moreinfo)
		{
			// taglist is a by-value parameter, so appending the link changes only the local copy.
			// ToInfo then gets an empty url because the link is already in the list.
			if (!string.IsNullOrEmpty(url_moreinfo))
				HelperX.AddToString(ref taglist, MagicStrings.seperator, AppResources.MoreInfosOnline + ":" + url_moreinfo);
			// Lat and Lon come from the first decoded point, which decodes Coords on first access
			// to LatLons.
			return new Waypoint()
			{
				Name = BuildNameFromLabel(line, "Route"),
				Info = new TagsList(taglist).ToInfo(""),
				Lat = line.LatLons.FirstPoint.Lat, 
				Lon = line.LatLons.FirstPoint.Lon, 
			};
		}

		#endregion
		#region Helper for Text
		public static string BuildNameFromLabel(this IVectorMapItem item, string default_when_empty="No Name")
		{
			string name = "";

			if (!string.IsNullOrEmpty(item.Label))
			{
				var tags = item.Label.Split('\n');
				foreach (var tag in tags)
				{
					// For example, "name=Park\nshop" yields "Park" and "shop", joined with
					// tags_seperator; an entry containing more than one '=' is skipped.
					var keyvalue = tag.Split('=');
					if (keyvalue.Length==2)
					{
							HelperX.AddToString(ref name, MagicStrings.tags_seperator, keyvalue[1]);
					}
					else if (keyvalue.Length == 1)
					{
						HelperX.AddToString(ref name, MagicStrings.tags_seperator, keyvalue[0]);
					}
				}
			}

			if (string.IsNullOrEmpty(name))
			{
				name = default_when_empty;
			}
			return name;
		}

		/// <summary>
		/// Builds the name from the tags.
		/// </summary>
		/// <returns>The name from tags.</returns>
		/// <param name="item">Item.</param>
		/// <param name="tags">its from item.Info.</param>
		/// <param name="default_when_empty">Default when empty.</param>
		public static string BuildNameFromTags(this IVectorMapItem item, string tags, string default_when_empty="No Name")
		{
			string name = "";

			if (!string.IsNullOrEmpty(tags))
			{
				// The name is the tag string shortened by Ellipse; if that gives an empty string,
				// the default is used.
				name = tags.Ellipse(20, true, true);

			}
			if (string.IsNullOrEmpty(name))
			{
				name = default_when_empty;
			}
			return name;
		}


		/// <summary>
		/// Inadequate: try not to use.
		/// Removes Label and \n from from Info
		/// </summary>
		/// <param name="poi">Poi.</param>
		public static void ClearPoiInfo(this LanraVia.Qmv.Poi poi)
		{
			// The steps must run in this order: the label prefix is matched with seperator before
			// seperator is turned into tags_seperator.
			poi.Info = poi.Info.Replace(poi.Label + MagicStrings.seperator, "");
			poi.Info = poi.Info.Replace(MagicStrings.seperator, MagicStrings.tags_seperator);
			poi.Info = poi.Info.Replace(MagicStrings.ExtTag_ToReplace, "\n"); 
		}

		public static string GetLabelK(this IVectorMapItem item, string key, bool nounicode = false)
		{
			// With nounicode, the label is filtered by FilterOnlyASCII before the lookup.
			return GetLabelK(nounicode ? HelperX.FilterOnlyASCII(item.Label) : item.Label, key);
		}

		public static string GetLabelK(this string itemlabel, string key)
		{
			if (string.IsNullOrEmpty(itemlabel))
			{
				return null;
			}
			// A label without ':' is returned whole whatever the key, and so is any label when the
			// key is empty.
			if (!itemlabel.Contains(":"))
			{
				return itemlabel;
			}
			if (string.IsNullOrEmpty(key))
			{
				return itemlabel;
			}

			// Splitting on both '\n' and '\r' and dropping empty entries handles CRLF endings.
			var lines = itemlabel.Split(new char[] { '\n', '\r' }, System.StringSplitOptions.RemoveEmptyEntries);
			string result = "";
			foreach (var line in lines)
			{
				// This is a prefix match, so key "name" also matches "name_en:...". The value is
				// everything after the first ':'. A value already contained in the result is
				// skipped, so "name:Park\nname:Park" gives "Park". The result is "" when no line
				// matches.
				if (line.StartsWith(key))
				{
					int start = line.IndexOf(":") + 1;
					string value = line.Substring(start);
					// This is a substring test, so "Park" is skipped when the result already holds
					// "Central Park", and an empty value is always skipped.
					if (!result.Contains(value))
					{
						if (!string.IsNullOrEmpty(result))
						{
							result += ", ";
						}
						result += value;
					}
				}
			}
			return result;
		}
		#endregion
	}
}
