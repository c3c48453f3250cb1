/*
 * Binds an OptionPicker to a named property of a settings object through reflection. The
 * constructor reads the current value and shows it as the selected item. Each later pick is
 * written back to the property and then passed to the optional callback. The callback can also run
 * once during construction, so dependent UI starts out matching the stored value.
 */
using Eto.Forms;
using BelviVo.UI;
using System;
using System.Collections.Generic;
using System.Data;

namespace BelviVo
{
    namespace Settings.Controls
    {
        internal class PickerSettingControl<T> : OptionPicker<T>, ISettingsControl
        {
            public Action<ISettingsControl, object> ValueChangedAction { private get; set; }

            public PickerSettingControl(
                string text,
                object settingsclass,
                string property,
                List<T> values,
                List<string> labels,
                int labelwidth = 0,
                int minvalue = 0,
                int maxvalue = 0,
                Action<object, object> valueChangedAction = null,
                bool runinittrigger = true,
                List<string> imageresources = null) : base(text, minvalue, maxvalue, labelwidth)
            {
               
                var prop = settingsclass.GetType().GetProperty(property);
                // The property's runtime value must be castable to T, or this cast throws.
                var val = (T)prop.GetValue(settingsclass);
                this.ValueImageRecource = imageresources;
                this.ValueLabels = labels;
                Values = values;
                SelectedItem = val;
                ValueChangedAction = valueChangedAction;
                // This runs before the OnNewValue handler is attached, so it only reports the
                // stored value and writes nothing back.
                if (runinittrigger) ValueChangedAction?.Invoke(this, val);
                OnNewValue += (v) =>
                {
                    // The property is written before the callback runs, so the callback already
                    // sees the updated setting.
                    prop.SetValue(settingsclass, v);
                    ValueChangedAction?.Invoke(this, v);
                };
            }
        }
    }
}
