/*
 * A labeled color picker laid out horizontally that exposes its color as an ARGB integer and
 * forwards user changes through OnNewValue. SetValues shows the shared color of several items, or
 * a marker value when they differ, without raising the change event.
 */
namespace BelviVo.UI
{
    using Eto.Drawing;
    using Eto.Forms;
    using System.Collections.Generic;

    public class LabelColorpicker:StackLayout
    {
        public delegate void ValueChangedDelegate(Eto.Forms.Control sender);
        public event ValueChangedDelegate OnNewValue;

        private Eto.Forms.Label label;
        private Eto.Forms.ColorPicker _colPicker;
        /// <summary>
        /// True while SetValues updates the picker, so programmatic color changes raise no
        /// OnNewValue.
        /// </summary>
        private bool _noevent;

        public LabelColorpicker(string label, int width=0, int colWidth=0)
        {
            this.label = new Eto.Forms.Label { Text = label };
            _colPicker = new Eto.Forms.ColorPicker() { AllowAlpha = true };
            _colPicker.ValueChanged += OnColorPickerValueChanged;
            Items.Add(this.label);
            Items.Add(_colPicker);
            Spacing = 6;
            Orientation = Orientation.Horizontal;
            VerticalContentAlignment = VerticalAlignment.Center;
            if (width > 0) this.label.Width = width;
            if (colWidth > 0) _colPicker.Width = colWidth;
            Padding = 0;

        }
        public int Value { get => _colPicker.Value.ToArgb(); set => _colPicker.Value = Color.FromArgb(value); }
        public override bool Enabled { get => label.Enabled; set {_colPicker.Enabled = value;  label.Enabled=value; } }

        int _multi;
        /// <summary>
        /// False when the picker shows the marker value that SetValues uses for differing colors.
        /// </summary>
        public bool HasValue { get => Value != _multi ; }
        /// <summary>
        /// Example: [red, red] shows red, [red, blue] shows the marker, and an empty list leaves
        /// Value at the 0 it was reset to.
        /// </summary>
        public void SetValues(List<int> colorList)
        {
            _noevent = true;
            Value = 0;
            for(int i = 0; i< colorList.Count; i++)
            {
                if (i == 0) Value = colorList[i];
                else if (Value != colorList[i]) { Value = _multi; break; }
            }
            _noevent = false;
        }
        private void OnColorPickerValueChanged(object sender, System.EventArgs e)
        {
            if (!_noevent)
                if (OnNewValue != null) OnNewValue(_colPicker);
        }
    }
}
