/*
 * Shows a horizontal row of five star buttons that display and edit an integer rating. Each button
 * carries its star number in its command Tag. A click reads that number, reports it through
 * OnNewValue, and then UpdateStars stores it in _rating and fills the stars up to it. SelectedItem
 * and SelectCommonValue set the rating from code without raising the event. A rating of -1 marks a
 * mixed or absent value, which HasValue reports as false.
 */
using LanraVia.Localization;
using System;
using System.Runtime.CompilerServices;

// ReSharper disable All

namespace BelviVo.UI.Controls
{
	public class RatingControl : Eto.Forms.StackLayout
	{
		public delegate void ValueChangedDelegate(int value);

		StatusButtonEx star0;
		StatusButtonEx star1;
		StatusButtonEx star2;
		StatusButtonEx star3;
		StatusButtonEx star4;
		StatusButtonEx star5;

		/// <summary>
		/// Current rating. It starts at 0, which matches the all-white star text set in the
		/// constructor, and UpdateStars is its only writer.
		/// </summary>
		int _rating;

		/// <summary>
		/// Raised only for user clicks, with the new rating; setting SelectedItem in code does not
		/// raise it.
		/// </summary>
		public event ValueChangedDelegate OnNewValue;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public RatingControl()
		{
			// Runs before any star button is created.
			Imaging.Bootstrap.Initialize();

			string strRating;
			strRating = (string)GetRatingText();

			star0 = new StatusButtonEx(OnStarClick);
			SetButtonText(star0, Imaging.StringResources.GetString(35024));
			SetToolTip(star0, strRating);
			star0.Tag = 0;
			SetEnabled(star0, true);
			SetToolbarGroup(star0, "");

			star1 = new StatusButtonEx(OnStarClick);
			SetButtonText(star1, LanraVia.Db.Ratings.whitestar);
			SetToolTip(star1, strRating);
			SetTag(star1, 1);
			SetEnabled(star1, true);
			SetToolbarGroup(star1, "");

			star2 = new StatusButtonEx(OnStarClick);
			SetButtonText(star2, LanraVia.Db.Ratings.whitestar);
			SetToolTip(star2, strRating);
			SetTag(star2, 2);
			SetEnabled(star2, true);
			SetToolbarGroup(star2, "");

			star3 = new StatusButtonEx(OnStarClick);
			SetButtonText(star3, LanraVia.Db.Ratings.whitestar);
			SetToolTip(star3, strRating);
			star3.Tag = 3;
			SetEnabled(star3, true);
			SetToolbarGroup(star3, "");

			star4 = new StatusButtonEx(OnStarClick)
			{
				Text = LanraVia.Db.Ratings.whitestar,
				ToolTip = strRating
			};
			SetTag(star4, 4);
			SetEnabled(star4, true);
			star4.ToolbarGroup = "";

			star5 = new StatusButtonEx(OnStarClick)
			{
				Text = LanraVia.Db.Ratings.whitestar
			};
			SetToolTip(star5, strRating);
			SetTag(star5, 5);
			SetEnabled(star5, true);
			SetToolbarGroup(star5, "");

			// Zero spacing and zero padding keep the stars packed edge to edge.
			Orientation = Eto.Forms.Orientation.Horizontal;
			Spacing = 0;
			SetPadding(this, ToPadding(0));

			// Stars 1 to 5 are added left to right, and each inner Button becomes a
			// StackLayoutItem through the Control cast.
			Items.Add((Eto.Forms.StackLayoutItem)(Eto.Forms.Control)GetButton(star1));
			Items.Add((Eto.Forms.StackLayoutItem)ToStackLayoutItem(GetButton(star2)));
			Items.Add((Eto.Forms.StackLayoutItem)ToStackLayoutItem(GetButton(star3)));
			Items.Add((Eto.Forms.StackLayoutItem)(Eto.Forms.Control)GetButton(star4));
			Items.Add((Eto.Forms.StackLayoutItem)(Eto.Forms.Control)GetButton(star5));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void OnStarClick(object sender, EventArgs e)
		{
			int newValue;
			// The Tag is unboxed straight to int, so every star must carry an int Tag. Clicking
			// the star equal to the current rating lowers it by one: at rating 3, clicking star 3
			// gives 2, and at rating 1, clicking star 1 gives 0.
			newValue = (int)GetTag(sender as StatusButtonEx);
			if (newValue == _rating)
				--newValue;

			// Handlers run before UpdateStars, so reading SelectedItem inside a handler still
			// returns the previous rating.
			var handler = OnNewValue;
			if (handler is not null)
				InvokeValueChanged(handler, newValue);

			UpdateStars(newValue);
		}

		/// <summary>
		/// Star n gets the black glyph when rating &gt;= n and the white one otherwise. A rating of
		/// 0 or -1 leaves all stars white, and any value above 5 fills all five while _rating keeps
		/// the raw number.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void UpdateStars(int rating)
		{
			_rating = rating;
			SetTextValue(GetButton(star1), rating >= 1 ? LanraVia.Db.Ratings.blackstar : LanraVia.Db.Ratings.whitestar);
			SetTextValue(GetButton(star2), rating >= 2 ? LanraVia.Db.Ratings.blackstar : LanraVia.Db.Ratings.whitestar);
			SetTextValue(star3.Button, rating >= 3 ? LanraVia.Db.Ratings.blackstar : LanraVia.Db.Ratings.whitestar);
			SetTextValue(GetButton(star4), rating >= 4 ? LanraVia.Db.Ratings.blackstar : LanraVia.Db.Ratings.whitestar);
			SetTextValue(GetButton(star5), rating >= 5 ? LanraVia.Db.Ratings.blackstar : LanraVia.Db.Ratings.whitestar);
		}

		/// <summary>
		/// Setting goes straight to UpdateStars, with no range check and no event.
		/// </summary>
		public int SelectedItem
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => _rating;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				UpdateStars(value);
			}
		}

		/// <summary>
		/// Keeps the first rating while every later one equals it, and otherwise sets -1: [4, 4]
		/// gives 4 and [4, 4, 2] gives -1. An empty list leaves the rating unchanged, and each
		/// assignment redraws the stars.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SelectCommonValue(System.Collections.Generic.List<int> Ratings)
		{
			for (var x = 0; x < Ratings.Count; x++)
			{
				if (x == 0)
				{
					SelectedItem = Ratings[x];
					continue;
				}

				if (SelectedItem.Equals(Ratings[x]))
					continue;
				SelectedItem = -1;
				break;
			}
		}

		/// <summary>
		/// A rating of 0 still counts as a value; only negative ratings report false.
		/// </summary>
		public bool HasValue
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => SelectedItem > -1;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetRatingText()
		{
			return AppResources.Rating;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetButtonText(object button, object text)
		{
			((StatusButtonEx)button).Text = (string)text;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetToolTip(object button, object toolTip)
		{
			((StatusButtonEx)button).ToolTip = (string)toolTip;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetEnabled(object button, bool enabled)
		{
			((StatusButtonEx)button).Enabled = enabled;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetToolbarGroup(object button, object group)
		{
			((StatusButtonEx)button).ToolbarGroup = (string)group;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetTag(object command, object tag)
		{
			((Eto.Forms.Command)command).Tag = tag;
		}

		/// <summary>
		/// Relies on Eto's implicit int-to-Padding conversion, which gives the same value on all
		/// four sides.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Eto.Drawing.Padding ToPadding(int value)
		{
			return value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetPadding(object panel, Eto.Drawing.Padding padding)
		{
			((Eto.Forms.Panel)panel).Padding = padding;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetButton(object button)
		{
			return ((StatusButtonEx)button).Button;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ToStackLayoutItem(object control)
		{
			return (Eto.Forms.StackLayoutItem)(Eto.Forms.Control)control;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetTag(object command)
		{
			return ((Eto.Forms.Command)command).Tag;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void InvokeValueChanged(object handler, int value)
		{
			((ValueChangedDelegate)handler).Invoke(value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetTextValue(object control, object text)
		{
			((Eto.Forms.TextControl)control).Text = (string)text;
		}
	}
}
