/*
 * Binds a checkbox to a bool property through reflection: the constructor reads the property once
 * for the starting state, and every toggle writes the new value back before calling the optional
 * ValueChangedAction.
 */
using System;
using Eto.Forms;

namespace BelviVo.Settings.Controls {
    internal class BoolSettingControl : Panel, ISettingsControl {
        public CheckBox Checkbox;
        private Action<ISettingsControl, object> _valueChangedAction;
        public Action<ISettingsControl, object> ValueChangedAction { private get => _valueChangedAction; set => _valueChangedAction = value; }

        /// <summary>
        /// A checkbox bound to one bool property of the settings object.
        /// </summary>
        public BoolSettingControl(string text, object settingsclass, string property, int width = 0) {
            var prop = settingsclass.GetType().GetProperty(property);
            Checkbox = new CheckBox { Text = text, Checked = (bool)prop.GetValue(settingsclass) };
            if (width > 0) {
                Checkbox.Width = width;
            }
            Checkbox.CheckedChanged += (s, e) => {
                // Checked is a nullable bool, so this maps an indeterminate null state to false
                // before it is stored.
                var val = Checkbox.Checked == true;
                prop.SetValue(settingsclass, val);
                ValueChangedAction?.Invoke(this, val);
            };
            Content = Checkbox;
        }
    }
}
