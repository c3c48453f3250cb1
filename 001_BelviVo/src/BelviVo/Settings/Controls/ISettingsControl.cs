using System;

namespace BelviVo.Settings.Controls
{
    /// <summary>
    /// A control of the settings pages: it reports its new value to the action set here.
    /// </summary>
    internal interface ISettingsControl
    {
        Action<ISettingsControl, object> ValueChangedAction { set; }
    }
}
