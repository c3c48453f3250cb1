/*
 * Binds a LabelSlider to a numeric settings property, converting through Convert.ToInt32 when
 * reading the property and again when writing it back. Each change stores the slider value as an
 * int and then passes it to the callback.
 */
using Eto.Forms;
using BelviVo.UI;
using System;
using System.Data;

namespace BelviVo.Settings.Controls
{
    internal class SliderSettingControl : LabelSlider, ISettingsControl
    {
        public Action<ISettingsControl, object> ValueChangedAction { private get; set; }
        public SliderSettingControl(string text, object settingsclass, string property, int minvalue, int maxvalue, bool ticks, int tickFrequency, int labelwidth = 0, int sliderwidth = 0)
             : base(text, minvalue, minvalue, maxvalue, tickFrequency, ticks, false, labelwidth, sliderwidth)
        {
            var prop = settingsclass.GetType().GetProperty(property);
            {
                var val = prop.GetValue(settingsclass);
                // Convert.ToInt32 rounds fractional values half to even, so a stored 2.5 shows as
                // 2 and 3.5 shows as 4.
                Value = Convert.ToInt32(val);
            }
            this.OnNewValue += s => WriteSetting(s);

            void WriteSetting(Control s)

            {
                // The slider's own Value is read here; the control passed to WriteSetting is
                // ignored.
                int val = Convert.ToInt32(Value);
                // A boxed int is written, so the property must accept int.
                prop.SetValue(settingsclass, val);
                ValueChangedAction?.Invoke(this, val);
            }
        }
    }
}
