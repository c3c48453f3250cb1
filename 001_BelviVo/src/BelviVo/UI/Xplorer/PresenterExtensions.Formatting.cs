using System;
using System.Threading.Tasks;
using Eto.Drawing;
using Eto.Forms;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Maps.Projection;

namespace BelviVo.UI.Xplorer
{
	public static partial class PresenterExtensions
	{
		private sealed partial class DelegateCache
		{
			internal string FormatDistance2(double d)
			{
				return FormatDistanceDetailed(d, false, false, false, false);
			}

			internal string FormatDuration(double d)
			{
				return DurationText(d, true);
			}

			internal string FormatMemorySize(long c)
			{
				return FormatSizeWithUnit(c, default(Units.eSizeUnit), true);
			}

			internal string FormatSize(long c)
			{
				return Units.FormatSizeMem(c, default(Units.eSizeUnit), true);
			}

			internal string FormatRating(int c)
			{
				return RatingText(c);
			}

			internal string FormatCoordinate(Coordinate c)
			{
				return CoordinateText(c);
			}

			internal string FormatMarkDate(IMark c)
			{
				return ShortDateText(GetMarkDateTime(c));
			}

			internal string FormatMarkTime(IMark c)
			{
				return GetMarkDateTime(c).ToLongTimeString();
			}

			internal string FormatCalibration(CalibrationInfo c)
			{
				// No calibration gives a null cell, not empty text.
				if (c == null)
				{
					return null;
				}
				// Long calibration text is cut to 30 characters.
				return EllipsizeText(c.ToString(), 30, false, true);
			}

			internal string FormatProjectItem(ProjectItem c)
			{
				// MapwindowIndex is shifted by one, so index 0 shows as 1.
				return FormatString(Imaging.StringResources.aJl2(29928), GetMapwindowIndex(c) + 1, GetPosition(c));
			}

			internal string FormatShortDate(DateTime c)
			{
				// Dates before 1990 show as an empty cell rather than a date.
				if (c.Year < 1990)
				{
					return string.Empty;
				}
				return c.ToShortDateString();
			}

			internal static string FormatAlt(double a, bool b, bool c)
			{
				return Units.ToStringAlt(a, b, c);
			}

			internal static string FormatDistanceDetailed(double a, bool b, bool c, bool d, bool e)
			{
				return Units.ToStringDist(a, b, c, d, e);
			}

			internal static string DurationText(double a, bool b)
			{
				return Units.ToStringDuration(a, b);
			}

			internal static string FormatSpeed(double a, bool b, bool c)
			{
				return Units.ToStringSpeed(a, b, c);
			}

			internal static double ParseSpeed(string a)
			{
				return Units.ParseSpeed(a);
			}

			internal static string FormatPace(double a)
			{
				return Units.ToStringPace(a);
			}

			internal static string FormatArea(double a, bool b)
			{
				return Units.ToStringArea(a, b);
			}

			internal static string FormatCourse(double a)
			{
				return Units.ToStringCourse(a);
			}

			internal static string FormatSizeWithUnit(long a, Units.eSizeUnit b, bool c)
			{
				return Units.FormatSizeMem(a, b, c);
			}

			internal static string RatingText(int a)
			{
				return Ratings.RatingToString(a);
			}

			internal static string CoordinateText(Coordinate a)
			{
				return Units.ToStringCoo(a);
			}

			internal static DateTime GetMarkDateTime(IMark a)
			{
				return a.DatetimeLocal;
			}

			internal static string ShortDateText(DateTime a)
			{
				return Units.ToStringDateShort(a);
			}

			internal static string EllipsizeText(string a, int b, bool c, bool d)
			{
				return Extensions.Ellipse(a, b, c, d);
			}

			internal static int GetMapwindowIndex(ProjectItem a)
			{
				return a.MapwindowIndex;
			}

			internal static int GetPosition(ProjectItem a)
			{
				return a.Pos;
			}

			internal static string FormatString(string a, object b, object c)
			{
				return string.Format(a, b, c);
			}
		}

		private sealed class ColumnNameFilter
		{
			public string sqlcolumnname;

			internal bool MatchesSortColumn(GridColumn c)
			{
				// Matches on the column's sort column, not its header.
				return Extensions.EqualCaseInvariant((c as PresenterGridColumn).SortColumn, sqlcolumnname);
			}
		}

		/// <summary>
		/// Depth-first search from startitem, pruned by UID ancestry. Returns null when the UID is
		/// not under startitem, or when only_expanded_node is set and a collapsed node lies on the
		/// path. Any exception also ends the search with null.
		/// </summary>
		public static async Task<ListPresenterItem> FindItemAsync(this ListPresenterItem startitem, UID uid, bool only_expanded_node, ListPresenter parent)
		{
			try
			{
				bool shouldExpand = false;
				if (uid.IsEqual(startitem.Uid))
				{
					return startitem;
				}
				if (!uid.IsChildOf(startitem.Uid))
				{
					return null;
				}
				bool shouldCollapse = false;
				// Collapsed nodes are loaded and opened only for the search, and are put back as
				// they were if the target is not beneath them.
				if (!startitem.Expanded)
				{
					if (only_expanded_node)
					{
						return null;
					}
					// Children must be loaded before setting Expanded, or the loop below has
					// nothing to walk.
					await (startitem as ListPresenterTreeItem).EnsureChildrenAsync();
					startitem.Expanded = true;
					shouldExpand = true;
					shouldCollapse = true;
				}
				foreach (ITreeGridItem child in startitem.Children)
				{
					ListPresenterItem found = await FindItemAsync(child as ListPresenterItem, uid, only_expanded_node, parent);
					if (found != null)
					{
						// Only a node this call opened itself is passed to EtoHelper.RefreshItem on the
						// way back up.
						if (shouldExpand)
						{
							EtoHelper.RefreshItem(parent, startitem, true);
						}
						return found;
					}
				}
				if (shouldCollapse)
				{
					startitem.Expanded = false;
				}
			}
			catch (Exception)
			{
			}
			return null;
		}

		public enum ColumnSortOrder
		{
			None = 0,
			Ascending = 1,
			Descending = 2
		}
	}
}
