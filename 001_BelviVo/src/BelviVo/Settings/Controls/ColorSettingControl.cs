/*
 * Shows a label and a color picker side by side, bound to an int property that holds a packed ARGB
 * color. Picker changes are turned back into the same int form, stored on the settings object and
 * passed to the optional callback.
 */
using Eto.Drawing;
using Eto.Forms;
using System;
using System.Data;

namespace BelviVo.Settings.Controls
{
    internal class ColorSettingControl : StackLayout, ISettingsControl
    {
        public Action<ISettingsControl, object> ValueChangedAction { private get; set; }
        public ColorSettingControl(string text, object settingsclass, string property, int stretch = 0, int width = 0)
        {
            var colpicker = new ColorPicker() { AllowAlpha = true };
            var prop = settingsclass.GetType().GetProperty(property);
            var val = prop.GetValue(settingsclass);
            // Unboxing with (int) requires the property to hold an int; any other boxed type
            // throws.
            colpicker.Value = Color.FromArgb((int)val);
            colpicker.ValueChanged += (s, e) =>
            {
                // ToArgb packs the color back into one int, so the value round-trips in the same
                // format it was read in.
                var argb = colpicker.Value.ToArgb();
                prop.SetValue(settingsclass, argb);
                ValueChangedAction?.Invoke(this, argb);
            };
            Label label = new Label() { Text = text + ":" };
            // A width of zero or less leaves the label at its natural size.
            if (width > 0)
            {
                label.Width = width;
            }
            this.Orientation = Orientation.Horizontal;
            this.Padding = 0;
            this.Spacing = 6;
            // Both items are centered vertically so the label lines up with the picker.
            this.Items.Add(new StackLayoutItem() { Control = label, VerticalAlignment = VerticalAlignment.Center, });
            this.Items.Add(new StackLayoutItem() { Control = colpicker, VerticalAlignment = VerticalAlignment.Center, });
        }
    }
}
