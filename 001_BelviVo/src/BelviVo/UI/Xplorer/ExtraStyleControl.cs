/*
 * Edits one extra style of the selected marks, picked by a MarkStyleEx.WhichExtra value: a size
 * stepper and two checkbox color pickers, plus, for breaks, a shortest and a longest duration and
 * a unit picker. The constructor builds these into one vertical StackLayout, and every value
 * change calls the caller's callback. ApplySelection loads the distinct values found across a
 * selection into the controls. ApplyChanges writes back, to each mark in the DetailsControl's
 * selection, only the controls that hold a value.
 */
using System.Linq;
using Eto.Forms;
using LanraVia.Db;
using LanraVia.Db.Style;
using Eto.Drawing;
using LanraVia.Localization;

namespace BelviVo.UI.Xplorer
{
	public class ExtraStyleControl
	{
		DetailsControl _details;
		LabelNumericStepper _size1;
		LabelNumericStepper _breakDurationMin;
		LabelNumericStepper _breakDurationMax;
		LabelCheckboxColorpicker _color1;
		LabelCheckboxColorpicker _color2;
		/// <summary>
		/// Decides which extra style of each mark is read and written, and whether the three break
		/// controls are created; for any other kind they stay null.
		/// </summary>
		MarkStyleEx.WhichExtra _whichExtra;
		OptionPicker<int> _unitPicker;

		Control _control;
		public Control Control
		{
			get { return _control; }
			private set { _control = value; }
		}


		/// <summary>
		/// The size and the two colors of one extra style of the marks; the breaks also get their
		/// shortest and longest duration and its unit. The controls are indented by indent.
		/// </summary>
		public ExtraStyleControl(DetailsControl details, System.Action onnewvalueaction, MarkStyleEx.WhichExtra whichextra, int indent)
		{
			_details = details;
			_whichExtra = whichextra;
			_size1 = new LabelNumericStepper(AppResources.TextSize, 100, 0, 1000, 10);
			_size1.OnNewValue += (e) => onnewvalueaction();
			_color1 = new LabelCheckboxColorpicker(null, 0, true);
			_color1.OnNewValue += (e) => onnewvalueaction();
			_color2 = new LabelCheckboxColorpicker(AppResources.TextOutline, 0, true);
			_color2.OnNewValue += (e) => onnewvalueaction();
			// The indent only becomes left padding, so the whole block sits shifted right under
			// its heading.
			var layout = new StackLayout { Orientation = Orientation.Vertical, Padding = new Padding(indent, 0, 0, 0), Spacing = 3 };
			// The break controls are added before size and colors, so they sit at the top of the
			// stack.
			if (_whichExtra == MarkStyleEx.WhichExtra.Breaks)
			{
				_breakDurationMin = new LabelNumericStepper(AppResources.MinDuration, 6, 0);
				_breakDurationMin.OnNewValue += (e) => onnewvalueaction();
				_breakDurationMax = new LabelNumericStepper(AppResources.MaxDuration, 0, 0);
				_breakDurationMax.OnNewValue += (e) => onnewvalueaction();
				// The unit values are those of BreaksStyle.Unit: minutes, hours, days.
				_unitPicker = new OptionPicker<int>(null, 0, 0, 0);
				_unitPicker.ValueLabels = new System.Collections.Generic.List<string> { AppResources.UnitsMinutes, AppResources.UnitsHours, AppResources.UnitsDays };
				_unitPicker.Values = new System.Collections.Generic.List<int> { 0, 1, 2 };
				_unitPicker.OnNewValue += (v) => onnewvalueaction();
				layout.Items.Add(_breakDurationMin);
				layout.Items.Add(_breakDurationMax);
				layout.Items.Add(_unitPicker);
			}
			layout.Items.Add(_size1);
			layout.Items.Add(_color1);
			layout.Items.Add(_color2);
			Control = layout;
		}

		/// <summary>
		/// Despite the name this only shows or hides the whole layout; enabling is not touched.
		/// </summary>
		public bool IsEnabledOrVisible
		{
			get
			{
				return Control.Visible;
			}
			set
			{
				Control.Visible = value;
			}
		}
		/// <summary>
		/// Reaches the extra style through the mark's IMarkStyle, so a mark whose Mark is not one
		/// cannot be handled here.
		/// </summary>
		MarkStyleEx.ExtraStyle getExtraStyle(IMarkEx mark)
		{
			return (mark.Mark as IMarkStyle).MarkStyleEx.GetExtraStyle(_whichExtra);
		}
		public void ApplySelection(Selection selection)
		{
			#region extrastyle-specific stuff
			if (_whichExtra == MarkStyleEx.WhichExtra.Breaks)
			{

				// Distinct leaves one entry per different value, e.g. durations 5, 5 and 10 give
				// the list [5, 10], so the stepper is told whether the marks agree.
				var durations = selection.Select(m => (double)(getExtraStyle(m) as MarkStyleEx.BreaksStyle).Duration).Distinct().ToList();
				_breakDurationMin.SetFromValues(durations);

				var maxDurations = selection.Select(m => (double)(getExtraStyle(m) as MarkStyleEx.BreaksStyle).DurationMax).Distinct().ToList();
				_breakDurationMax.SetFromValues(maxDurations);

				var units = selection.Select(m => (getExtraStyle(m) as MarkStyleEx.BreaksStyle).Unit).Distinct().ToList();
				_unitPicker.SetSelectedValues(units);
			}
			#endregion

			// Size1 is read through the same MarkStyle cast that ApplyChanges uses to write it.
			var sizes = selection.Select(m => (double)((MarkStyle)getExtraStyle(m).MarkStyle).Size1).Distinct().ToList();
			_size1.SetFromValues(sizes);

			// The distinct results of GetColorAndUse for slot 1; slot 2 below goes to the outline
			// picker.
			var col1s = selection.Select(m => getExtraStyle(m).MarkStyle.GetColorAndUse(1)).Distinct().ToList();
			_color1.SetValues(col1s);

			var col2s = selection.Select(m => ((MarkStyleEx.ExtraStyle)getExtraStyle(m)).MarkStyle.GetColorAndUse(2)).Distinct().ToList();
			_color2.SetValues(col2s);
		}

		/// <summary>
		/// Works on the DetailsControl's current selection, not on a selection passed in.
		/// </summary>
		public void ApplyChanges(ref WhatsChanging changing)
		{
			// get new extra style
			for (int a = 0; a < _details._selection.Count; a++)
			{
				var extraStyle = getExtraStyle(_details._selection[a]);
				var extraMarkStyle = (MarkStyle)extraStyle.MarkStyle;
				#region extrastyle-specific stuff
				if (_whichExtra == MarkStyleEx.WhichExtra.Breaks)
				{
					var breaks = extraStyle as MarkStyleEx.BreaksStyle;
					// A value is written only when its control has one, so marks keep their own
					// values in every field the user left undecided.
					if (_breakDurationMin.HasValue)
					{
						// The stepper value is cast to int, so any fraction is cut off.
						breaks.Duration = (int)_breakDurationMin.Value;
					}
					if (_breakDurationMax.HasValue)
					{
						breaks.DurationMax = (int)_breakDurationMax.Value;
					}
					if (_unitPicker.HasValue)
					{
						breaks.Unit = _unitPicker.SelectedItem;
					}
				}
				#endregion
				if (_size1.HasValue)
				{
					extraMarkStyle.Size1 = (int)_size1.Value;
				}
				if (_color1.HasValue)
				{
					extraMarkStyle.SetColorAndUSe(1, _color1.Value);
				}
				if (_color2.HasValue)
				{
					extraMarkStyle.SetColorAndUSe(2, _color2.Value);
				}
			}
		}
	}
}
