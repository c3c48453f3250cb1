/*
 * Binds a FlagsPicker to a property of the settings object. The selectable values are read from a
 * second property on the same object, named by valuesproperty.
 */
using Eto.Forms;
using BelviVo.UI;
using System;
using System.Collections.Generic;
using System.Data;

namespace BelviVo.Settings.Controls
{
    internal class FlagsSettingControl<T> : FlagsPicker<T> where T : struct, IConvertible
    {
        public Action<ISettingsControl, object> ValueChangedAction { private get; set; }

        public FlagsSettingControl(string text, object settingsclass, string property, string valuesproperty)
            : base(text, 0, 0)
        {
            var prop = settingsclass.GetType().GetProperty(property);
            var val = (T)prop.GetValue(settingsclass);
            // The property named by valuesproperty must hold a List<T>, or this cast throws.
            base.Values = (List <T>)settingsclass.GetType().GetProperty(valuesproperty).GetValue(settingsclass);
            Value = val;
             OnNewValue += (v) =>
                   {
                       prop.SetValue(settingsclass, v);
                       // The control argument passed to the callback is null, so callbacks must
                       // not depend on it.
                       ValueChangedAction?.Invoke(null, v);
                   };
        }
    }
}
