/*
 * Pairs a checkbox with an alpha-enabled color picker and exposes both as one (checked, ARGB)
 * value, raising OnNewValue when either part changes. The picker is usable only while the checkbox
 * is checked. SetValues loads a shared value from several sources with events suppressed.
 * WrappingStacklayout places controls in horizontal rows of a fixed count, stacked vertically.
 */
using System;
using System.Collections.Generic;

using Eto.Drawing;
using Eto.Forms;

using BelviVo.Gps;
using BelviVo.UI;

namespace BelviVo.UI
{
    public class LabelCheckboxColorpicker: StackLayout
    {
        LabelCheckbox _checkbox;
        ColorPicker _colPicker;
        /// <summary>
        /// Set by SetValues so its own writes to Value raise no OnNewValue.
        /// </summary>
        bool _noevent;

        public delegate void ValueChangedDelegate(Control sender);
        public event ValueChangedDelegate OnNewValue;

        public Tuple<bool, int> Value
        {
            get { return new Tuple<bool, int>(_checkbox.Value.Value, _colPicker.Value.ToArgb()); }
            set
            {
                _checkbox.Value = value?.Item1;
                // A null value clears the checkbox and sets the picker to ARGB 0.
                _colPicker.Value = Eto.Drawing.Color.FromArgb((value!=null)? value.Item2 : 0);
            }
        }

        public LabelCheckboxColorpicker(string title, int age = 0, bool savestate = false)
        {
            _checkbox = new LabelCheckbox(title, age, savestate);
            _colPicker = new ColorPicker { AllowAlpha = true };
            _colPicker.ValueChanged += OnColorChanged;
            _checkbox.OnNewValue += OnCheckboxChanged;

            this.Padding = 0;
            this.Spacing = 0;
            this.Orientation = Orientation.Horizontal;
            this.VerticalContentAlignment = VerticalAlignment.Center;
            this.Items.Add(_checkbox);

            this.Items.Add(_colPicker);
        }

        public override bool Enabled
        {
            get
            {
                return _checkbox.Enabled;
            }
            set
            {
                _checkbox.Enabled = value;
                // The picker follows the checkbox, so enabling this control with the box unchecked
                // still leaves the picker disabled.
                _colPicker.Enabled = (value)? _checkbox.IsChecked : false;
            }
        }
        public bool HasValue
        {
            get { return _checkbox.HasValue; }
        }

        /// <summary>
        /// Shows the common value only if every entry matches the first; for example
        /// [(true,5),(true,5)] shows (true,5), while [(true,5),(false,5)] clears to null. An empty
        /// list leaves Value null.
        /// </summary>
        public void SetValues(List<Tuple<bool, int>> list)
        {
            _noevent = true;
            Value = null;
            for (int i = 0; i < list.Count; i++)
            {
                if (i == 0) Value = list[i];
                else if (!Equals(Value, list[i]))
                {
                    Value = null;
                    break;
                }
            }
            _noevent = false;
        }

        void OnColorChanged(object sender, EventArgs e)
        {
            if (_noevent) return;
            var ev = OnNewValue;
            // The picker is passed as sender for both color and checkbox changes.
            if (ev!=null) ev(_colPicker);
        }

        void OnCheckboxChanged(Control sender)
        {
            // Runs before the _noevent check so the picker's enabled state stays in sync during
            // SetValues; an unset checkbox disables it.
            _colPicker.Enabled = (_checkbox.Value.HasValue)? _checkbox.Value.Value : false;
            if (_noevent) return;
            var ev = OnNewValue;
            if (ev != null) ev(_colPicker);
        }
    }

    /// <summary>
    /// Items mirrors added controls in order; the visible rows live in _layout.
    /// </summary>
    public class WrappingStacklayout : Panel
    {
        public List<Control> Items { get; set; }
        int _controlsPerLine;
        StackLayout _layout;
        StackLayout _row;
        public WrappingStacklayout(int controlsPerLine)
        {
            Items = new List<Control>();
            _layout = new StackLayout { Orientation = Orientation.Vertical };
            _layout.Padding = 0;
            _layout.Spacing = 6;
            _controlsPerLine = controlsPerLine;
            this.Content = _layout;
        }

        public void AddControl(Control item)
        {
                // Starts a new row when none exists or the current one is full; with
                // controlsPerLine 3, seven controls give rows of 3, 3 and 1.
                if (_row == null || _row.Items.Count == _controlsPerLine)
                {
                    _row = new StackLayout { Orientation = Orientation.Horizontal };
                    _row.Padding = 0;
                    _row.Spacing = 6;

                    _layout.Items.Add(_row);

                }
                _row.Items.Add(item);

            Items.Add(item);
        }

        public void ClearAll()
        {
            _layout.Items.Clear();
            // Dropping the row reference makes the next AddControl start a fresh row instead of
            // filling a cleared one.
            _row = null;

            Items.Clear();
        }
    }
}
