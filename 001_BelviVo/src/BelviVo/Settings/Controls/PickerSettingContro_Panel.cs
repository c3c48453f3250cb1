/*
 * Wraps an OptionPicker in a panel instead of inheriting from it, so the picker can be indented.
 * The picker is bound to a settings property through reflection. Changes are written back and then
 * forwarded to the callback.
 */
using Eto.Forms;
using BelviVo.Settings.Controls;
using BelviVo.UI;
using System;
using System.Collections.Generic;
using System.Data;

namespace BelviVo.Settings.Controls
{
    internal class PickerSettingContro_Panel<T> : Eto.Forms.Panel, ISettingsControl
    {
        public Action<ISettingsControl, object> ValueChangedAction { private get; set; }

        public PickerSettingContro_Panel(
            string text,
            object settingsclass,
            string property,
            List<T> values,
            List<string> labels,
            int paddingLeft = 0,
            int minvalue = 0,
            int maxvalue = 0,
            Action<object, object> valueChangedAction = null
             ) 
            {
            // Only the left side is padded, and only when a positive amount is given.
            if (paddingLeft > 0) Padding = new Eto.Drawing.Padding(paddingLeft, 0, 0, 0);
            var prop = settingsclass.GetType().GetProperty(property);
            var val = (T)prop.GetValue(settingsclass);
            
            // A label width of 0 is always passed, so the caller cannot set it here.
            var pick = new OptionPicker<T>(text, minvalue, maxvalue, 0)
            {
                ValueLabels = labels,
                Values = values,
                SelectedItem = val
             };
            ValueChangedAction = valueChangedAction;
            // Unlike the inheriting variant, this initial callback always runs, with the stored
            // value, and before the change handler exists.
            ValueChangedAction?.Invoke(this, val);
            pick.OnNewValue += (v) =>
            {
                prop.SetValue(settingsclass, v);
                ValueChangedAction?.Invoke(this, v);
            };
            this.Content = pick;
        }
    }
}
