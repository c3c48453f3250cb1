/*
 * Converts sort modes to localized menu labels and back, to SQL ORDER BY clauses, and to in-memory
 * orderings of mark lists. ModeLabel and TryParse work from the same AppResources strings, and
 * TryParse tests whether a label contains each one, so a label that ModeLabel wrapped in SortBy or
 * prefixed with a checkmark still parses. Position and the two distance modes have no ORDER BY
 * clause, and the in-memory sorts leave list order unchanged for None and the distance modes.
 */
using LanraVia.Localization;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LanraVia.Db
{
	public class Sorting
	{
		public enum Mode : int
		{
			None = 0,
			NameAZ = 1,
			NameZA = 2,
			TimeNewest = 3,
			TimerOldest = 4,
			DistanceToMe = 5,
			Position = 6,
			Rating = 7,
			DistanceToMapCenter = 8
		}

		public static string ModeLabel(Mode mode, Mode current)
		{
			string label = "";

			switch (mode)
			{
				case Mode.NameAZ:
					label = AppResources.SortAZ;
					break;
				case Mode.NameZA:
					label = AppResources.SortZA;
					break;
				case Mode.TimeNewest:
					label = AppResources.SortNewer;
					break;
				case Mode.TimerOldest:
					label = AppResources.SortOlder;
					break;
				case Mode.Rating:
					label = AppResources.Rating;
					break;
				case Mode.DistanceToMe:
					label = AppResources.NaviDistanceMe;
					break;
				case Mode.DistanceToMapCenter:
					label = AppResources.NaviDistanceMapcenter;
					break;
			}

			// A resource that already holds a "{0}" placeholder is used as is. Any other label,
			// such as SortAZ, is inserted into the SortBy format. None and Position match no case,
			// so they format an empty label.
			if (!label.ContainsCaseInvariant("{0}"))
			{
				label = String.Format(AppResources.SortBy, label);
			}

			// The checkmark prefix marks the active mode in the menu.
			if (mode == current)
			{
				label = Ratings.checkmark + " " + label;
			}

			return label;
		}

		/// <summary>
		/// The checks run in a fixed order and the first resource found wins, so if one resource
		/// string contains another, the earlier check takes the label. A label that matches none
		/// gives None and false.
		/// </summary>
		public static bool TryParse(string modelabel, out Mode mode)
		{
			if (modelabel.ContainsCaseInvariant(AppResources.SortAZ))
				mode = Mode.NameAZ;
			else if (modelabel.ContainsCaseInvariant(AppResources.SortZA))
				mode = Mode.NameZA;
			else if (modelabel.ContainsCaseInvariant(AppResources.SortNewer))
				mode = Mode.TimeNewest;
			else if (modelabel.ContainsCaseInvariant(AppResources.SortOlder))
				mode = Mode.TimerOldest;
			else if (modelabel.ContainsCaseInvariant(AppResources.Rating))
				mode = Mode.Rating;
			else if (modelabel.ContainsCaseInvariant(AppResources.NaviDistanceMe))
				mode = Mode.DistanceToMe;
			else if (modelabel.ContainsCaseInvariant(AppResources.NaviDistanceMapcenter))
				mode = Mode.DistanceToMapCenter;
			else
			{
				mode = Mode.None;
				return false;
			}
			return true;
		}

		/// <summary>
		/// None, Position and both distance modes return an empty string, which callers must
		/// handle. The rating and time clauses break ties by Name.
		/// </summary>
		public static string OrderBy(Mode sort)
		{
			if (sort == Mode.NameAZ)
			{
				return "Name ASC";
			}
			else if (sort == Mode.NameZA)
			{
				return "Name DESC";
			}
			else if (sort == Mode.Rating)
			{
				return "Rating DESC, Name ASC";
			}
			else if (sort == Mode.TimeNewest)
			{
				return "Datetime DESC, Created DESC, Name ASC";
			}
			else if (sort == Mode.TimerOldest)
			{
				return "Datetime ASC, Created ASC, Name ASC";
			}
			return String.Empty;
		}

		/// <summary>
		/// Any value outside the enum leaves temp null. None and the distance modes return the
		/// caller's own list instance, not a copy.
		/// </summary>
		public static List<IMarkEx> GetSortedList(List<IMarkEx> _data, Mode _sortMode)
		{
			List<IMarkEx> temp = null;
			if (_sortMode == Mode.NameAZ)
			{
				temp = _data.OrderBy(m => m.Mark.Name).ToList();
			}
			else if (_sortMode == Mode.NameZA)
			{
				temp = _data.OrderByDescending(m => m.Mark.Name).ToList();
			}
			else if (_sortMode == Mode.Rating)
			{
				temp = _data.OrderByDescending(m => m.Mark.Rating).ThenBy(m => m.Mark.Name).ToList();
			}
			else if (_sortMode == Mode.TimerOldest)
			{
				// Unlike the ORDER BY form, there is no Created or Name tiebreak here. LINQ
				// OrderBy is stable, so equal times keep their input order.
				temp = _data.OrderBy(m => m.Mark.DatetimeLocal).ToList();
			}
			else if (_sortMode == Mode.TimeNewest)
			{
				temp = _data.OrderByDescending(m => m.Mark.DatetimeLocal).ToList();
			}
			else if (_sortMode == Mode.Position) //positon
			{
				// Marks that are not IMarkPoint give a null key.
				temp = _data.OrderBy(m => (m.Mark as IMarkPoint)?.Pos).ToList();
			}
			else if (_sortMode == Mode.None || _sortMode == Mode.DistanceToMe || _sortMode == Mode.DistanceToMapCenter)
			{
				temp = _data;
			}

			return temp;
		}


		public static List<IMark> GetSortedList(IEnumerable<IMark> _data, Mode _sortMode)
		{
			List<IMark> temp = null;
			if (_sortMode == Mode.NameAZ)
			{
				temp = _data.OrderBy(m => m.Name).ToList();
			}
			else if (_sortMode == Mode.NameZA)
			{
				temp = _data.OrderByDescending(m => m.Name).ToList();
			}
			else if (_sortMode == Mode.Rating)
			{
				temp = _data.OrderByDescending(m => m.Rating).ThenBy(m => m.Name).ToList();
			}
			else if (_sortMode == Mode.TimerOldest)
			{
				temp = _data.OrderBy(m => m.DatetimeLocal).ToList();
			}
			else if (_sortMode == Mode.TimeNewest)
			{
				temp = _data.OrderByDescending(m => m.DatetimeLocal).ToList();
			}
			else if (_sortMode == Mode.Position) //positon
			{
				temp = _data.OrderBy(m => (m as IMarkPoint)?.Pos).ToList();
			}
			else if (_sortMode == Mode.None || _sortMode == Mode.DistanceToMe || _sortMode == Mode.DistanceToMapCenter)
			{
				// Unlike the IMarkEx overload, this branch always returns a new list.
				temp = _data.ToList();
			}

			return temp;
		}

	} // class
} // ns
