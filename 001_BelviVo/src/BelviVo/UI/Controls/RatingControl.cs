using LanraVia.Localization;
using System;
using System.Runtime.CompilerServices;

// ReSharper disable All

namespace BelviVo.UI.Controls
{
	/// <summary>
	/// A horizontal row of star buttons. The rating may be -1 for "no common value"; HasValue is
	/// true for any value from 0 up.
	/// </summary>
	public class RatingControl : Eto.Forms.StackLayout
	{
		public delegate void ValueChangedDelegate(int value);

		StatusButtonEx r0;
		StatusButtonEx r1;
		StatusButtonEx r2;
		StatusButtonEx r3;
		StatusButtonEx r4;
		StatusButtonEx r5;

		int _rating;

		public event ValueChangedDelegate OnNewValue;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public RatingControl()
		{
			Imaging.Bootstrap.Initialize();

			string strRating;
			// Read once so that every button shares the same tooltip text.
			strRating = (string)GetRatingText();

			r0 = new StatusButtonEx(r4Click);
			SetButtonText(r0, Imaging.StringResources.GetString(35024));
			SetToolTip(r0, strRating);
			r0.Tag = 0;
			SetEnabled(r0, true);
			SetToolbarGroup(r0, "");

			r1 = new StatusButtonEx(r4Click);
			SetButtonText(r1, LanraVia.Db.Ratings.whitestar);
			SetToolTip(r1, strRating);
			SetTag(r1, 1);
			SetEnabled(r1, true);
			SetToolbarGroup(r1, "");

			r2 = new StatusButtonEx(r4Click);
			SetButtonText(r2, LanraVia.Db.Ratings.whitestar);
			SetToolTip(r2, strRating);
			SetTag(r2, 2);
			SetEnabled(r2, true);
			SetToolbarGroup(r2, "");

			r3 = new StatusButtonEx(r4Click);
			SetButtonText(r3, LanraVia.Db.Ratings.whitestar);
			SetToolTip(r3, strRating);
			r3.Tag = 3;
			SetEnabled(r3, true);
			SetToolbarGroup(r3, "");

			r4 = new StatusButtonEx(r4Click)
			{
				Text = LanraVia.Db.Ratings.whitestar,
				ToolTip = strRating
			};
			SetTag(r4, 4);
			SetEnabled(r4, true);
			r4.ToolbarGroup = "";

			r5 = new StatusButtonEx(r4Click)
			{
				Text = LanraVia.Db.Ratings.whitestar
			};
			SetToolTip(r5, strRating);
			SetTag(r5, 5);
			SetEnabled(r5, true);
			SetToolbarGroup(r5, "");

			// Zero spacing and padding keep the stars together as one strip.
			Orientation = Eto.Forms.Orientation.Horizontal;
			Spacing = 0;
			SetPadding(this, ToPadding(0));

			// Items show left to right in the order they are added, so this order sets the star
			// order.
			Items.Add((Eto.Forms.StackLayoutItem)(Eto.Forms.Control)GetButton(r1));
			Items.Add((Eto.Forms.StackLayoutItem)ToStackLayoutItem(GetButton(r2)));
			Items.Add((Eto.Forms.StackLayoutItem)ToStackLayoutItem(GetButton(r3)));
			Items.Add((Eto.Forms.StackLayoutItem)(Eto.Forms.Control)GetButton(r4));
			Items.Add((Eto.Forms.StackLayoutItem)(Eto.Forms.Control)GetButton(r5));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void r4Click(object sender, EventArgs e)
		{
			int newValue;
			// The tag is the star's value. Clicking the current star lowers the rating by one: at
			// 3, star 3 gives 2; at 1, star 1 gives 0.
			newValue = (int)GetTag(sender as StatusButtonEx);
			if (newValue == _rating)
				--newValue;

			// The local copy keeps a listener that leaves between the check and the call from
			// causing a null call. Listeners run before UpdateStars, so SelectedItem still holds
			// the old rating inside them.
			var handler = OnNewValue;
			if (handler is not null)
				InvokeValueChanged(handler, newValue);

			UpdateStars(newValue);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void UpdateStars(int _r)
		{
			// The value is stored unclamped. Stars compare with >=, so 0 or -1 shows all white and
			// 3 fills stars 1 to 3.
			_rating = _r;
			SetTextValue(GetButton(r1), _r >= 1 ? LanraVia.Db.Ratings.blackstar : LanraVia.Db.Ratings.whitestar);
			SetTextValue(GetButton(r2), _r >= 2 ? LanraVia.Db.Ratings.blackstar : LanraVia.Db.Ratings.whitestar);
			SetTextValue(r3.Button, _r >= 3 ? LanraVia.Db.Ratings.blackstar : LanraVia.Db.Ratings.whitestar);
			SetTextValue(GetButton(r4), _r >= 4 ? LanraVia.Db.Ratings.blackstar : LanraVia.Db.Ratings.whitestar);
			SetTextValue(GetButton(r5), _r >= 5 ? LanraVia.Db.Ratings.blackstar : LanraVia.Db.Ratings.whitestar);
		}

		public int SelectedItem
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => _rating;
			// This redraws the stars but does not raise OnNewValue.
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				UpdateStars(value);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SelectCommonValue(System.Collections.Generic.List<int> Ratings)
		{
			// Keeps the first value if all match, else -1: [4,4] gives 4, [4,4,2] gives -1. An
			// empty list leaves the rating unchanged.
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

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Eto.Drawing.Padding ToPadding(int value)
		{
			// Eto turns an int into equal padding on all four sides.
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
