using System;
using Eto.Forms;

namespace BelviVo.Settings.Controls {
    internal class BoolSettingControl : Panel, ISettingsControl {
        /// <summary>
        /// A public field, so callers reach the checkbox directly.
        /// </summary>
        public CheckBox Checkbox;
        private Action<ISettingsControl, object> _valueChangedAction;
        public Action<ISettingsControl, object> ValueChangedAction { private get => _valueChangedAction; set => _valueChangedAction = value; }
    }
}
