using Eto.Forms;

namespace BelviVo.UI.Calibration
{
    /// <summary>
    /// A picker of projection parameters: its control, the value it shows, and the event it raises
    /// when the user picks another value.
    /// </summary>
    public interface IProjParamsPicker<T>
    {
        Control PickerControl { get; }
        T Value { get; set; }
        event ProjParamsChangedDelegate<T> OnNewValue;
    }
}
