/*
 * Display formatting helpers sit in a nested cache class and mostly forward to Units, Ratings and
 * Extensions with fixed flags, so callers get one shared style for distances, durations, sizes,
 * ratings, coordinates, mark times and project items. A small filter class matches grid columns by
 * their sort column name. FindItemAsync searches a tree of list presenter items for a UID, depth
 * first. When allowed, it loads and opens closed nodes on the way, then closes again those whose
 * subtree held no match.
 */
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
			/// <summary>
			/// All four flags are false, so the unit is shown, the value is not exact, no larger
			/// unit is forced and decimals are kept.
			/// </summary>
			internal string FormatDistance2(double d)
			{
				return FormatDistanceDetailed(d, false, false, false, false);
			}

			internal string FormatDuration(double d)
			{
				return DurationText(d, true);
			}

			internal string FormatMemorySize(long bytes)
			{
				// This ends in the same Units.FormatSizeMem call as FormatSize below, with the
				// default unit and short form.
				return FormatSizeWithUnit(bytes, default(Units.eSizeUnit), true);
			}

			internal string FormatSize(long bytes)
			{
				return Units.FormatSizeMem(bytes, default(Units.eSizeUnit), true);
			}

			internal string FormatRating(int rating)
			{
				return RatingText(rating);
			}

			internal string FormatCoordinate(Coordinate coordinate)
			{
				return CoordinateText(coordinate);
			}

			internal string FormatMarkDate(IMark mark)
			{
				// Date and time below both read the mark's DatetimeLocal through GetMarkDateTime.
				return ShortDateText(GetMarkDateTime(mark));
			}

			internal string FormatMarkTime(IMark mark)
			{
				return GetMarkDateTime(mark).ToLongTimeString();
			}

			internal string FormatCalibration(CalibrationInfo calibration)
			{
				// A missing calibration gives null, not an empty string.
				if (calibration == null)
				{
					return null;
				}
				// The text is cut to 30 characters, with dots marking the cut.
				return EllipsizeText(calibration.ToString(), 30, false, true);
			}

			internal string FormatProjectItem(ProjectItem item)
			{
				// The map window index is shifted by one, so index 0 is shown as 1, next to the
				// item's position.
				return FormatString(Imaging.StringResources.aJl2(29928), GetMapwindowIndex(item) + 1, GetPosition(item));
			}

			internal string FormatShortDate(DateTime date)
			{
				// Dates before 1990, such as default(DateTime) with year 1, are shown as an empty
				// string.
				if (date.Year < 1990)
				{
					return string.Empty;
				}
				return date.ToShortDateString();
			}

			internal static string FormatAlt(double meters, bool nounit, bool sign)
			{
				return Units.ToStringAlt(meters, nounit, sign);
			}

			internal static string FormatDistanceDetailed(double meters, bool nounit, bool exact, bool bigunit, bool nodecimals)
			{
				return Units.ToStringDist(meters, nounit, exact, bigunit, nodecimals);
			}

			internal static string DurationText(double seconds, bool shortform)
			{
				return Units.ToStringDuration(seconds, shortform);
			}

			internal static string FormatSpeed(double kmh, bool nounit, bool exact)
			{
				return Units.ToStringSpeed(kmh, nounit, exact);
			}

			internal static double ParseSpeed(string s)
			{
				return Units.ParseSpeed(s);
			}

			internal static string FormatPace(double kmh)
			{
				return Units.ToStringPace(kmh);
			}

			internal static string FormatArea(double squaremeters, bool nounit)
			{
				return Units.ToStringArea(squaremeters, nounit);
			}

			internal static string FormatCourse(double course)
			{
				return Units.ToStringCourse(course);
			}

			internal static string FormatSizeWithUnit(long bytes, Units.eSizeUnit unit, bool shortform)
			{
				return Units.FormatSizeMem(bytes, unit, shortform);
			}

			internal static string RatingText(int rating)
			{
				return Ratings.RatingToString(rating);
			}

			internal static string CoordinateText(Coordinate coordinate)
			{
				return Units.ToStringCoo(coordinate);
			}

			internal static DateTime GetMarkDateTime(IMark mark)
			{
				return mark.DatetimeLocal;
			}

			internal static string ShortDateText(DateTime date)
			{
				return Units.ToStringDateShort(date);
			}

			internal static string EllipsizeText(string text, int length, bool oneline, bool dots)
			{
				return Extensions.Ellipse(text, length, oneline, dots);
			}

			internal static int GetMapwindowIndex(ProjectItem item)
			{
				return item.MapwindowIndex;
			}

			internal static int GetPosition(ProjectItem item)
			{
				return item.Pos;
			}

			internal static string FormatString(string format, object arg0, object arg1)
			{
				return string.Format(format, arg0, arg1);
			}
		}

		private sealed class ColumnNameFilter
		{
			public string sqlcolumnname;

			internal bool MatchesSortColumn(GridColumn c)
			{
				// The column's SortColumn and the stored SQL name are compared through
				// EqualCaseInvariant.
				return Extensions.EqualCaseInvariant((c as PresenterGridColumn).SortColumn, sqlcolumnname);
			}
		}

		public static async Task<ListPresenterItem> FindItemAsync(this ListPresenterItem startitem, UID uid, bool only_expanded_node, ListPresenter parent)
		{
			try
			{
				bool shouldExpand = false;
				// An exact match returns the start item before any node is loaded or opened.
				if (uid.IsEqual(startitem.Uid))
				{
					return startitem;
				}
				// A UID that IsChildOf does not place under this item stops the search in this
				// branch.
				if (!uid.IsChildOf(startitem.Uid))
				{
					return null;
				}
				bool shouldCollapse = false;
				// A closed node ends the search when only opened nodes may be searched. Otherwise
				// its children are loaded, it is opened, and it is marked both for refresh on a
				// match and for closing on a miss.
				if (!startitem.Expanded)
				{
					if (only_expanded_node)
					{
						return null;
					}
					await (startitem as ListPresenterTreeItem).EnsureChildrenAsync();
					startitem.Expanded = true;
					shouldExpand = true;
					shouldCollapse = true;
				}
				foreach (ITreeGridItem child in startitem.Children)
				{
					// Children are searched in order, and the first match returned is used.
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
					// Closing the node again leaves the tree as it was before this fruitless
					// search.
					startitem.Expanded = false;
				}
			}
			catch (Exception)
			{
			}
			// Any exception, such as one from loading children, is caught and also ends in null.
			return null;
		}

		/// <summary>
		/// None is 0, so a default value means unsorted.
		/// </summary>
		public enum ColumnSortOrder
		{
			None = 0,
			Ascending = 1,
			Descending = 2
		}
	}
}
