/*
 * Shows a label, a numeric stepper and an optional unit label in one horizontal row, forwarding
 * user edits through OnNewValue with the stepper as sender. SetFromValues marks a mixed set of
 * values by painting the stepper text in its background colour and setting _isMulti. The next user
 * edit restores the colour captured at construction and clears the mixed state. Programmatic sets
 * toggle _noevent so the ValueChanged handler raises nothing.
 */
using System;
using System.Collections.Generic;
using Eto.Drawing;
using Eto.Forms;

namespace BelviVo.UI
{
    public class LabelNumericStepper : StackLayout
    {
        private Label label;
        private NumericStepper _numeric;
        /// <summary>
        /// Stepper text colour as built, used to make a hidden mixed value visible again.
        /// </summary>
        private Color _textColor;
        private bool _isMulti, _noevent;
        public delegate void ValueChangedDelegate(Control sender);
        public event ValueChangedDelegate OnNewValue;
        public double Value { get { return _numeric.Value; } set { _numeric.Value = value; } }

        public LabelNumericStepper(string labelText, double value, double minValue = double.MinValue, 
            double maxValue = double.MaxValue, double incrementValue = 1, int labelWidth = 0, int width = 0, string unit = "", int decimals = 0,
            string displayFormat = null)
        {
            var layout = StandardLayouts.CreateTextLabel(labelText);
            label = layout;
            if (labelWidth > 0) label.Width = labelWidth;
            // Steps below one need at least one decimal place to be shown; e.g. increment 0.5 with
            // decimals 0 becomes one decimal place.
            if (incrementValue < 1 && decimals == 0) decimals = 1;
            _numeric = new NumericStepper()
            {
                Value = value, MinValue = minValue, MaxValue = maxValue, Increment = incrementValue,
                DecimalPlaces = decimals, FormatString = displayFormat
            };
            _numeric.ValueChanged += F_ValueChanged;
            if (width > 0) _numeric.Width = width;
            _textColor = _numeric.TextColor;
            Padding = 0;
            Spacing = 6;
            Orientation = Orientation.Horizontal;
            VerticalContentAlignment = VerticalAlignment.Top;
            Items.Add(layout);
            Items.Add(_numeric);
            if (!string.IsNullOrEmpty(unit))
                Items.Add(new Label() { Text = unit });
        }
        /// <summary>
        /// False only while a mixed set of values is being shown.
        /// </summary>
        public bool HasValue { get { return !_isMulti; } }

        public void SetFromValues(List<double> values)
        {
            _noevent = true;
            // An empty list leaves 0 shown and keeps the previous _isMulti and text colour.
            Value = 0;
            for (var i = 0; i < values.Count; i++)
            {
                if (i == 0) { Value = values[i]; _numeric.TextColor = _textColor; _isMulti = false; continue; }
                // A differing value keeps the first one in the stepper but hides it; e.g. [2, 2,
                // 5] holds 2, drawn in the background colour.
                if (Value != values[i])
                { _numeric.TextColor = _numeric.BackgroundColor; _isMulti = true; break; }
            }
            _noevent = false;
        }
        public void SetValueSilently(double value)
        {
            _noevent = true;
            Value = value;
            _noevent = false;
        }

        private void F_ValueChanged(object sender, EventArgs e)
        {
            if (_noevent) return;
            if (_isMulti)
                _numeric.TextColor = _textColor; /* in case it was hidden for multiple values */
            // Any user edit ends the mixed state before listeners are told.
            _isMulti = false;
            ValueChangedDelegate tmp = OnNewValue;
            if (tmp == null) return;
            tmp(_numeric);
        }
    }
}
