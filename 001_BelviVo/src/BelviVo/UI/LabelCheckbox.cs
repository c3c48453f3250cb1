/*
 * Pairs a text label with a three-state check box in one horizontal row and forwards user changes
 * through OnNewValue, passing the inner check box as sender. Programmatic updates go through
 * SetFromBools or SetValueSilently, which raise _noevent while they change the box so the handler
 * stays quiet.
 */
using System;
using System.Collections.Generic;
using Eto.Drawing;
using Eto.Forms;

namespace BelviVo.UI
{
    public class LabelCheckbox : StackLayout
    {
        private CheckBox _check;
        private bool _noevent;
        public delegate void ValueChangedDelegate(Control sender);
        public event ValueChangedDelegate OnNewValue;
        public bool? Value { get { return _check.Checked; } set { _check.Checked = value; } }
        /// <summary>
        /// Treats the indeterminate (null) state as unchecked.
        /// </summary>
        public bool IsChecked { get { if (Value == null) return false; return Value.Value; } }

        public LabelCheckbox(string title, int width = 0, bool pack = false)
        {
            var layout = StandardLayouts.CreateTextLabel(title);
            if (width > 0) layout.Width = width;
            _check = new CheckBox();
            _check.CheckedChanged += F_checkedChanged;
            Padding = 0;
            Orientation = Orientation.Horizontal;
            Spacing = 6;
            VerticalContentAlignment = VerticalAlignment.Top;
            // With pack the box sits before the label; otherwise it follows the label.
            if (pack) { Items.Add(_check); Items.Add(layout); }
            else { Items.Add(layout); Items.Add(_check); }
        }
        public bool HasValue { get { return _check.Checked.HasValue; } }

        /// <summary>
        /// Leaves the box indeterminate when the list is empty or its values differ; e.g. [true,
        /// true] gives true, while [true, false] gives null.
        /// </summary>
        public void SetFromBools(List<bool> values)
        {
            _noevent = true;
            bool? multi = null;
            Value = multi;
            for (var i = 0; i < values.Count; i++)
            {
                if (i == 0) { Value = values[i]; continue; }
                if (Value != values[i]) { multi = null; Value = multi; break; }
            }
            _noevent = false;
        }
        public void SetValueSilently(bool value)
        {
            _noevent = true;
            Value = value;
            _noevent = false;
        }
        private void F_checkedChanged(object sender, EventArgs e)
        {
            // Skips notifying while SetFromBools or SetValueSilently is changing the box.
            if (_noevent) return;
            ValueChangedDelegate tmp = OnNewValue;
            if (tmp == null) return; tmp(_check);
        }
    }
}
