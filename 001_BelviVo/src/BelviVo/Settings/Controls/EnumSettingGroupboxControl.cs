using System;
using System.Collections.Generic;
using Eto.Forms;

namespace BelviVo.Settings.Controls {
    internal class EnumSettingGroupboxControl<T> : GroupBox, ISettingsControl
    {
        /// <summary>
        /// Outside code can set the listener but only this class can read it.
        /// </summary>
        private Action<ISettingsControl, object> _valueChangedAction;
        public Action<ISettingsControl, object> ValueChangedAction { private get => _valueChangedAction; set => _valueChangedAction = value; }

        /// <summary>
        /// One radio button per value, labelled by the label of the same index, for an enum
        /// property of the settings object; the property may be a path ("ShowInMap.WhichWin").
        /// enabled, when given, enables the options by index. valueChangedAction gets the stored
        /// value once at the start and each new one.
        /// </summary>
        public EnumSettingGroupboxControl(string text, object settingsclass, string property, List<T> values, List<string> labels,
            List<bool> enabled = null, Orientation orientation = Orientation.Vertical, Action<object, object> valueChangedAction = null) {
            Text = text;
            var path = property.Split('.');
            for (int i = 0; i < path.Length - 1; i++)
                settingsclass = settingsclass.GetType().GetProperty(path[i]).GetValue(settingsclass);
            var prop = settingsclass.GetType().GetProperty(path[path.Length - 1]);
            var val = (T)prop.GetValue(settingsclass);

            var stack = new StackLayout { Orientation = orientation, Spacing = 6, Padding = 6 };
            RadioButton first = null;
            for (int i = 0; i < values.Count; i++) {
                var value = values[i];
                var radio = new RadioButton(first) { Text = labels[i], Checked = Equals(value, val) };
                if (enabled != null && i < enabled.Count)
                    radio.Enabled = enabled[i];
                first = first ?? radio;
                radio.CheckedChanged += (s, e) => {
                    if (!radio.Checked)
                        return;
                    prop.SetValue(settingsclass, value);
                    valueChangedAction?.Invoke(this, value);
                    ValueChangedAction?.Invoke(this, value);
                };
                stack.Items.Add(radio);
            }
            Content = stack;
            valueChangedAction?.Invoke(this, val);
        }
    }
}
