namespace BelviVo.UI.Calibration
{
    /// <summary>
    /// Tells that a projection picker now holds the given value.
    /// </summary>
    public delegate void ProjParamsChangedDelegate<T>(T value);
}
