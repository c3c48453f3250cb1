using System;
using Eto.Forms;

namespace BelviVo.Settings.Controls {
    internal class EnumSettingGroupboxControl<T> : GroupBox, ISettingsControl
    {
        /// <summary>
        /// Outside code can set the listener but only this class can read it.
        /// </summary>
        private Action<ISettingsControl, object> _valueChangedAction;
        public Action<ISettingsControl, object> ValueChangedAction { private get => _valueChangedAction; set => _valueChangedAction = value; }
    }
}
