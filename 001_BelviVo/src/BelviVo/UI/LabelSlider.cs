/*
 * Stacks an optional caption and a value text in a row above an Eto Slider. Value can be inverted,
 * reading max minus the slider position. A multi state records that differing values were loaded.
 * SetValues and SetValueSilently raise _noevent, so while they load a value the slider's change
 * handler returns before it refreshes the text or raises OnNewValue.
 */
using Eto.Forms;
using System;
using System.Collections.Generic;
using LanraVia.Localization;

namespace BelviVo.UI
{
	public class LabelSlider: StackLayout
	{
		Label label;
		Label valueLabel;
		Slider _numeric;
		bool _isMulti = false;
		bool _noevent = false;
        public enum ValueMode
        {
            None, Value, Percent
        }


		public delegate void ValueChangedDelegate(Control sender);
		public event ValueChangedDelegate OnNewValue;

		/// <summary>
		/// With invert and max 100, a slider at 30 reads as 70, and setting 70 moves the slider
		/// back to 30.
		/// </summary>
		public int Value {
			get {
                if (_invert)
                {
                    return _max - _numeric.Value;
                }
				return _numeric.Value;
			}
			set {
				_numeric.Value = _invert ? _max - value : value;
			}
		}

		public bool HasValue {
			get {
				return !_isMulti;
			}
		}

        
		/// <summary>
		/// Loads the first value and stops at the first one that differs: [5, 5, 7] leaves Value 5
		/// with _isMulti true, so HasValue is false. An empty list leaves Value at 0 and _isMulti
		/// unchanged.
		/// </summary>
		public void SetValues(List<int> values)
		{
			_noevent = true;
			Value = 0;
			for (int i = 0; i < values.Count; i++) {
				if (i == 0) {
					this.Value = values [i];
					_isMulti = false;
				} else if (this.Value != values [i]) {
					_isMulti = true;
                    break;
				}
			}
			_noevent = false;
		}

		public void SetValueSilently(int value)
		{
			_noevent = true;
			Value = value;
			_noevent = false;
		}
        bool _invert;
        int _max;
		/// <summary>
		/// A slider from min to max at value, with ticks every tickfrequency when ticks is set;
		/// labelwidth and sliderwidth size the caption and the slider when above 0.
		/// </summary>
		public LabelSlider (string label, int value, int min, int max, int tickfrequency, bool ticks, bool snaptoticks, int labelwidth, int sliderwidth, ValueMode showvalue = ValueMode.Value)
			: this (label, showvalue, min, max, ticks ? tickfrequency : value, ticks, snaptoticks)
		{
			// When ticks is set, the chained constructor received tickfrequency in place of value,
			// so the real start value is applied here. For example, ticks with frequency 10 and
			// value 40 sets Value to 10 there, then to 40.
			_numeric.MaxValue = max;
			Value = value;
			if (labelwidth > 0 && this.label != null)
				this.label.Width = labelwidth;
			if (sliderwidth > 0)
				_numeric.Width = sliderwidth;
		}

		public LabelSlider (string label,ValueMode showvalue,int min, int max, int value, bool ticks = false, bool snaptoticks = false, bool invert = false)
		{
            _max = max;
            _invert = invert;
			if (ticks) {
				_numeric = new Slider { 
					MinValue = min,
					MaxValue = max,
					TickFrequency = value,
                    SnapToTick = snaptoticks
				};
			} else {
				_numeric = new Slider { MaxValue = max };
			}

			this.valueLabel = new Label { Text = "" };
			// A blank caption creates no label, so this.label stays null and the width check above
			// skips it.
			if (label.Trim () != "") {
				this.label = new Label() { Text = label };
			}
			Value = value;

			var valuelabelaction = new Action (() => {
                switch (showvalue)
                {
                    case ValueMode.Value:
                        // The text shows the raw slider position, not the inverted Value.
                        valueLabel.Text = _numeric.Value.ToString();
                        break;
                    case ValueMode.Percent:
                        // The "%" format multiplies by 100: a position of 25 with max 200 gives
                        // 0.125, shown as 12.50 %.
                        valueLabel.Text = ((float)_numeric.Value / (float)max).ToString("0.00 %");
                        break;
                    default:
                        valueLabel.Text = ""; break;

                }
			});
            // The value text is only filled when a value is shown; the change handler is attached
            // in every mode, so with None, OnNewValue is raised too.
            if (showvalue != ValueMode.None)
                valuelabelaction.Invoke();
            _numeric.ValueChanged += (s, e) =>
            {
                if (_noevent)
                {
                    return;
                }
                // Moving the slider by hand ends the multi state, so HasValue becomes true again.
                if (_isMulti)
                {
                    _isMulti = false;
                }
                valuelabelaction.Invoke();
                if (OnNewValue == null)
                    return;
                // Listeners receive the inner slider as sender, not this LabelSlider.
                OnNewValue(_numeric);
            };

			var layout = new StackLayout ();
			layout.Orientation = Orientation.Horizontal;
			var labelitem = new StackLayoutItem (label == null ? null : this.label) { Expand = false };
			var valuelabelitem = new StackLayoutItem (showvalue == ValueMode.None ? null : this.valueLabel) {Expand = false};

			layout.Padding = 0;
			layout.Spacing = 0;
			layout.Items.Add (labelitem);
			layout.Items.Add (valuelabelitem);
			var numericitem = new StackLayoutItem (this._numeric, true);

			this.Padding = 0;
			this.Orientation = Orientation.Vertical;
			this.Items.Add (layout);
			this.Items.Add (numericitem);
		}
	}
}
